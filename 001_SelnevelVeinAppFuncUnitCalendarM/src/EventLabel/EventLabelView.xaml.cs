/*
 * Displays one event label as a user control. It tracks mouse hover and, on mouse-down, records
 * whether the press landed on the left or right dragger part. It positions itself vertically from
 * its display order and strips its content when unloaded. A static class handler for
 * PreviewMouseDown forwards to a virtual instance method, which writes the drag flags into the
 * EventLabelViewModel found in DataContext. Every handler rethrows VAException unchanged, wraps
 * OutOfMemoryException in VAOutOfMemoryException and wraps any other exception in
 * VAUnknownException.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.CommonClasses;
using Point = System.Windows.Point;
using Application = System.Windows.Application;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.EventLabel
{
	/// <summary>
	/// EventLabelView.xaml の相互作用ロジック
	/// </summary>
	public partial class EventLabelView : System.Windows.Controls.UserControl
	{
		/// <summary>
		/// The callback recomputes the top margin. The default value is 0, so setting 0 on a fresh
		/// view does not fire the callback.
		/// </summary>
		public static readonly DependencyProperty DisplayOrderProperty =
			DependencyProperty.Register("DisplayOrder", typeof(int), typeof(EventLabelView), new PropertyMetadata(OnDisplayOrderPropertyChanged));
		/// <summary>
		/// OnMouseEnter and OnMouseLeave write this flag; it defaults to false.
		/// </summary>
		public static readonly DependencyProperty IsMouseHoverProperty =
			DependencyProperty.Register("IsMouseHover", typeof(bool), typeof(EventLabelView));
		/// <summary>
		/// Nothing in this class sets Focused; it only exposes a bindable flag.
		/// </summary>
		public static readonly DependencyProperty FocusedProperty =
			DependencyProperty.Register("Focused", typeof(bool), typeof(EventLabelView));

		/// <summary>ビューの表示順序</summary>
		public int DisplayOrder
		{
			get { return (int)this.GetValue(DisplayOrderProperty); }
			set { this.SetValue(DisplayOrderProperty, value); }
		}

		/// <summary>マウスオーバーフラグ</summary>
		public bool IsMouseHover
		{
			get { return (bool)this.GetValue(IsMouseHoverProperty); }
			set { this.SetValue(IsMouseHoverProperty, value); }
		}

		/// <summary>フォーカスフラグ</summary>
		public bool Focused
		{
			get { return (bool)this.GetValue(FocusedProperty); }
			set { this.SetValue(FocusedProperty, value); }
		}

		static EventLabelView()
		{
			// The final true (handledEventsToo) makes the handler run even after a child element
			// has marked the press as handled, so the drag flags are still recorded.
			EventManager.RegisterClassHandler(typeof(EventLabelView), PreviewMouseDownEvent, new RoutedEventHandler(OnLocalPreviewMouseDown), true);
		}

		public EventLabelView()
		{
			this.InitializeComponent();

			// After ReleaseObjects runs on Unloaded, this instance no longer holds its
			// DataContext, named parts, content or resources.
			this.Unloaded += OnUnloaded;
		}

		//-------------------------------------------------------------
		#region イベント
		//-------------------------------------------------------------
		#region OnLocalPreviewMouseDown
		/// <summary>プレビューマウスダウンイベント(親要素で拾うマウスイベント用)</summary>
		/// <param name="sender">イベント発生オブジェクト</param>
		/// <param name="e">イベントパラメータ</param>
		protected static void OnLocalPreviewMouseDown(object sender, RoutedEventArgs e)
		{
			try
			{
				EventLabelView ownerElement = sender as EventLabelView;

				if (ownerElement == null)
				{
					return;
				}

				// The static handler hands off to the virtual instance method so that subclasses
				// can change what a press does.
				ownerElement.OnLocalPreviewMouseDown(e);
			}
			catch (VAException)
			{
				throw;
			}
			catch (OutOfMemoryException ex)
			{
				throw new VAOutOfMemoryException(ex.Message, ex);
			}
			catch (Exception ex)
			{
				throw new VAUnknownException(ex.Message, ex);
			}
		}

		/// <summary>プレビューマウスダウンイベント
		/// <para>アタッチイベント「OnPreviewMouseDown」から呼ばれる</para></summary>
		/// <param name="e">イベントパラメータ</param>
		protected virtual void OnLocalPreviewMouseDown(RoutedEventArgs e)
		{
			try
			{
				// If DataContext is not an EventLabelViewModel, for example after unload has
				// cleared it, the press records nothing.
				EventLabelViewModel senderViewModel = this.DataContext as EventLabelViewModel;

				if (senderViewModel == null)
				{
					return;
				}

				// ドラッグ中判定
				senderViewModel.LeftDragging = LeftDragger.IsMouseOver;
				// Both flags are overwritten on every press. A press on LeftDragger gives true and
				// false, while a press on the label body gives false for both, which clears any
				// earlier drag state.
				senderViewModel.RightDragging = RightDragger.IsMouseOver;
			}
			catch (VAException)
			{
				throw;
			}
			catch (OutOfMemoryException ex)
			{
				throw new VAOutOfMemoryException(ex.Message, ex);
			}
			catch (Exception ex)
			{
				throw new VAUnknownException(ex.Message, ex);
			}
		}
		#endregion

		#region OnMouseEnter
		protected override void OnMouseEnter(MouseEventArgs e)
		{
			try
			{
				base.OnMouseEnter(e);

				// The flag is set after the base handler so that base processing runs first.
				this.IsMouseHover = true;
			}
			catch (VAException)
			{
				throw;
			}
			catch (OutOfMemoryException ex)
			{
				throw new VAOutOfMemoryException(ex.Message, ex);
			}
			catch (Exception ex)
			{
				throw new VAUnknownException(ex.Message, ex);
			}
		}
		#endregion

		#region OnMouseLeave
		protected override void OnMouseLeave(MouseEventArgs e)
		{
			try
			{
				base.OnMouseLeave(e);

				this.IsMouseHover = false;
			}
			catch (VAException)
			{
				throw;
			}
			catch (OutOfMemoryException ex)
			{
				throw new VAOutOfMemoryException(ex.Message, ex);
			}
			catch (Exception ex)
			{
				throw new VAUnknownException(ex.Message, ex);
			}
		}
		#endregion

		#region OnUnloaded
		private void OnUnloaded(object sender, RoutedEventArgs e)
		{
			try
			{
				this.ReleaseObjects();
			}
			catch (VAException)
			{
				throw;
			}
			catch (OutOfMemoryException ex)
			{
				throw new VAOutOfMemoryException(ex.Message, ex);
			}
			catch (Exception ex)
			{
				throw new VAUnknownException(ex.Message, ex);
			}
		}
		#endregion
		#endregion

		#region リソース解放
		private void ReleaseObjects()
		{
			if (this.DataContext != null)
			{
				// DataContext is cleared first, which breaks the bindings to the view model before
				// the elements are torn down.
				this.DataContext = null;
			}

			if (this.LeftDragger != null)
			{
				this.LeftDragger = null;
			}

			if (this.RightDragger != null)
			{
				this.RightDragger = null;
			}

			if (this.EditBox != null)
			{
				// EditBox is disposed before the reference is dropped, so its own cleanup still
				// runs.
				this.EditBox.Dispose();
				this.EditBox = null;
			}

			// UISourceView
			Grid grid = this.Content as Grid;
			if (grid != null)
			{
				// The grid is emptied explicitly so that its children and definitions are
				// released, not only detached from Content.
				grid.RowDefinitions.Clear();
				grid.ColumnDefinitions.Clear();
				grid.Children.Clear();
			}

			// Content
			if (this.Content != null) this.Content = null;

			// Resources
			if (this.Resources != null)
			{
				// Merged dictionaries are cleared before the local entries, and then the property
				// itself is set to null.
				this.Resources.MergedDictionaries.Clear();
				this.Resources.Clear();
				this.Resources = null;
			}
		}
		#endregion

		//-------------------------------------------------------------
		#region 依存
		//-------------------------------------------------------------
		private static void OnDisplayOrderPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			try
			{
				// 表示順序に応じた上マージン調整
				EventLabelView view = sender as EventLabelView;
				if (view == null)
				{
					return;
				}

				// The margin formula uses the Height property, not the rendered size. With Height
				// 20, order 1 gives 22×0+2 = 2 and order 3 gives 22×2+2 = 46, while order 0 gives
				// −20. The checked subtraction throws for int.MinValue, and that exception reaches
				// the caller as VAUnknownException.
				int displayOrder = (int)e.NewValue;
				view.Margin = new Thickness(0d, ((view.Height + 2d) * checked(displayOrder - 1)) + 2, 0d, 0d);
			}
			catch (VAException)
			{
				throw;
			}
			catch (OutOfMemoryException ex)
			{
				throw new VAOutOfMemoryException(ex.Message, ex);
			}
			catch (Exception ex)
			{
				throw new VAUnknownException(ex.Message, ex);
			}
		}
		#endregion
	}
}
