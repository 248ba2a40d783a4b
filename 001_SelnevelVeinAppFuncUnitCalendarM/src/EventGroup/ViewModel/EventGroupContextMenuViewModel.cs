/*
 * Builds and manages the right-click menu for an event group. On initialization it creates a fixed
 * list of menu item view models and then initializes each one before the base class. Every item
 * uses the same shared relay command, and a gesture constant passed as the command parameter tells
 * them apart. Uninitialization works in reverse: the items are uninitialized, the list is dropped,
 * and then the base class runs. A boolean flag guards both steps, so a repeated initialize or
 * uninitialize call does nothing, and the list is non-null only between the two calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using _2ViewModelBase = Selnevel.VeinApp.Common.CommonClasses.ViewModelBase;
using _2UIElementViewModel = Selnevel.VeinApp.Common.CommonClasses.UIElementViewModel;
using _2FileMenuItemViewModel = Selnevel.VeinApp.Common.CommonClasses.FileMenuItemViewModel;
using _2CommandManager = Selnevel.VeinApp.FuncUnit.Calendar.Main.CommandManager;
using CalendarResource = Selnevel.VeinApp.FuncUnit.Calendar.Main.Properties.Resources;
using _2Constants = Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants.MyGestures;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.EventGroup.ViewModel
{
	internal class EventGroupContextMenuViewModel : _2UIElementViewModel
	{
		//-------------------------------------------------------------
		#region コンストラクタ
		//-------------------------------------------------------------
		public EventGroupContextMenuViewModel()
		{
			// 初期化済み
			this.isInitialized = false;
		}
		#endregion

		//-------------------------------------------------------------
		#region プロパティ
		//-------------------------------------------------------------
		/// <summary>ファイルメニュー項目リスト </summary>
		public IList<_2FileMenuItemViewModel> ContextMenuItemViewModels { get; private set; }
		#endregion

		//-------------------------------------------------------------
		#region 内部フィールド
		//-------------------------------------------------------------
		private bool isInitialized;
		#endregion

		//-------------------------------------------------------------
		#region 内部メソッド
		//-------------------------------------------------------------

		/// <summary>初期化イベント(サブクラスオーバーライド用) </summary>
		protected override void OnInitialize()
		{
			try
			{
				// A second initialize with no uninitialize in between returns here, so the items
				// are not built twice and the existing list is not replaced.
				if (this.isInitialized)
				{
					return;
				}

				// The items must exist before the loop below can initialize them.
				this.CreateContextMenuChildren();

				if ((this.ContextMenuItemViewModels != null))
				{
					foreach (var child in this.ContextMenuItemViewModels)
					{
						// Only top-level entries are visited, including the entries made with the
						// boolean constructor; the six rating entries nested under the
						// favorite-level item are not reached by this loop.
						child.Initialize();
					}
				}
				base.OnInitialize();

				// The flag is set last, so an exception anywhere above leaves it false and a later
				// call tries the whole build again.
				this.isInitialized = true;
			}
			catch (Exception)
			{

				// Rethrowing with a bare throw keeps the original stack trace; the catch adds no
				// handling.
				throw;
			}
		}

		/// <summary>終了処理イベント (サブクラスオーバーライド用)</summary>
		protected override void OnUninitialize()
		{
			try
			{
				if (!this.isInitialized)
				{
					return;
				}

				if ((this.ContextMenuItemViewModels != null))
				{
					foreach (var menu in this.ContextMenuItemViewModels)
					{
						menu.Uninitialize();
					}
				}
				// The list is dropped after its items are uninitialized, so the next OnInitialize
				// builds new item view models instead of reusing uninitialized ones.
				this.ContextMenuItemViewModels = null;
				base.OnUninitialize();
				this.isInitialized = false;
			}
			catch (Exception)
			{

				throw;
			}
		}

		/// <summary>コンテキストメニュー項目の作成</summary>
		private void CreateContextMenuChildren()
		{
			// Add order is display order: Open, Rename, Delete, Print, Select All, Edit Event and
			// Favorite Level, with a boolean-constructor entry between each group.
			var contextMenuItemViewModels = new List<_2FileMenuItemViewModel>();

			// The command is the same for every item; only MenuCommandParameter tells the command
			// handler which action was chosen.
			contextMenuItemViewModels.Add(new _2FileMenuItemViewModel()
			{
				Header = CalendarResource.ContextMenuOpen,
				MenuCommand = _2CommandManager.RelayCommand,
				MenuCommandParameter = _2Constants.Open,
			});

			contextMenuItemViewModels.Add(new _2FileMenuItemViewModel()
			{
				Header = CalendarResource.ContextMenuRename,
				MenuCommand = _2CommandManager.RelayCommand,
				MenuCommandParameter = _2Constants.Rename,
			});

			contextMenuItemViewModels.Add(new _2FileMenuItemViewModel()
			{
				Header = CalendarResource.ContextMenuDelete,
				MenuCommand = _2CommandManager.RelayCommand,
				MenuCommandParameter = _2Constants.Delete,
			});

			// Unlike its neighbours, this entry is built with the boolean constructor and has no
			// header, command or parameter; four such entries sit between the groups.
			contextMenuItemViewModels.Add(new _2FileMenuItemViewModel(true));

			contextMenuItemViewModels.Add(new _2FileMenuItemViewModel()
			{
				Header = CalendarResource.ContextMenuPrint,
				MenuCommand = _2CommandManager.RelayCommand,
				MenuCommandParameter = _2Constants.Print,
			});
			
			contextMenuItemViewModels.Add(new _2FileMenuItemViewModel(true));
			contextMenuItemViewModels.Add(new _2FileMenuItemViewModel()
			{
				Header = CalendarResource.ContextMenuSelectAll,
				MenuCommand = _2CommandManager.RelayCommand,
				MenuCommandParameter = _2Constants.ContextMenuSelectAll,
			});
			contextMenuItemViewModels.Add(new _2FileMenuItemViewModel(true));
			
			contextMenuItemViewModels.Add(new _2FileMenuItemViewModel()
			{
				Header = CalendarResource.ContextMenuEditEvent,
				MenuCommand = _2CommandManager.RelayCommand,
				MenuCommandParameter = _2Constants.RegisterEvent,
			});

			contextMenuItemViewModels.Add(new _2FileMenuItemViewModel(true));
			// This item carries its own command and parameter as well as a submenu of six entries
			// numbered 0 to 5. Each number is paired with the matching constant, from SetRateZero
			// to SetRateFive.
			contextMenuItemViewModels.Add(new _2FileMenuItemViewModel()
			{
				Header = CalendarResource.ContextMenuFavoriteLevel,
				MenuCommand = _2CommandManager.RelayCommand,
				MenuCommandParameter = _2Constants.SetFavorites,
				Children = new ObservableCollection<_2FileMenuItemViewModel>()
				{
					new Main.ViewModel.CalendarContextMenuItemViewModel(0)
					{
						MenuCommand = _2CommandManager.RelayCommand,
						MenuCommandParameter = _2Constants.SetRateZero,
					},
					new Main.ViewModel.CalendarContextMenuItemViewModel(1)
					{
						MenuCommand = _2CommandManager.RelayCommand,
						MenuCommandParameter = _2Constants.SetRateOne,
					},
					new Main.ViewModel.CalendarContextMenuItemViewModel(2)
					{
						MenuCommand = _2CommandManager.RelayCommand,
						MenuCommandParameter = _2Constants.SetRateTwo,
					},
					new Main.ViewModel.CalendarContextMenuItemViewModel(3)
					{
						MenuCommand = _2CommandManager.RelayCommand,
						MenuCommandParameter = _2Constants.SetRateThree,
					},
					new Main.ViewModel.CalendarContextMenuItemViewModel(4)
					{
						MenuCommand = _2CommandManager.RelayCommand,
						MenuCommandParameter = _2Constants.SetRateFour,
					},
					new Main.ViewModel.CalendarContextMenuItemViewModel(5)
					{
						MenuCommand = _2CommandManager.RelayCommand,
						MenuCommandParameter = _2Constants.SetRateFive,
					}
				}
			});
			// The property is assigned only after the whole list is filled, so readers never see a
			// partly built menu.
			this.ContextMenuItemViewModels = contextMenuItemViewModels;
		}
		#endregion
	}
}
