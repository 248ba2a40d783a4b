/*
 * Sets up the disc label edit screen by giving the base editor two resource managers and two
 * delegates: one that creates this unit's DataManager, and one that accepts only the four disc
 * paper names.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.Common.Command;
using Selnevel.VeinApp.Common.Log;
using Selnevel.VeinApp.Helper;
using Selnevel.VeinApp.Helper.AppShortcutKeys;
using Selnevel.VeinApp.Helper.Printing;
using Selnevel.VeinApp.Helper.SecurityHelper;
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Helper;
using Selnevel.VeinApp.FuncUnit.DiscLabelPrint;
using Selnevel.VeinApp.FuncUnit.DiscLabelPrint.Main.Properties;

namespace Selnevel.VeinApp.FuncUnit.DiscLabelPrint.Main
{
	/// <summary>
	/// 編集画面のメインクラス
	/// </summary>
	public class EditView : EditViewBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public EditView(IAddOnMainAccessor addOnMainAccessor)
			: base(addOnMainAccessor, Resources.ResourceManager, DiscLabelPrintRes.Resources.ResourceManager)
		{
			// The delegate is only stored here; the constructor itself does not create the data
			// manager.
			CreateDataManager = () =>
			{
				DataManager = new DataManager();
			};

			CheckPaperSize = new CheckPaperSizeDelegate
				(
					paperSize =>
					{
						// string.Equals compares ordinally and case-sensitively, so any other
						// spelling, including an empty string, returns false.
						bool isExist = false;
						if (paperSize.Equals("Disc12cm"))
						{
							isExist = true;
						}
						else if (paperSize.Equals("Disc12cmSmall"))
						{
							isExist = true;
						}
						else if (paperSize.Equals("Disc8cm"))
						{
							isExist = true;
						}
						else if (paperSize.Equals("Disc8cmSmall"))
						{
							isExist = true;
						}

						return isExist;
					}
				);
		}

	}
}
