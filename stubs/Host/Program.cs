// Stand-in for the host application: loads one add-on's start class by name, initializes it,
// then runs its command line (when options are given) and shows its view in a window (an edit add-on's view
// shows the project its command line opened). Given a folder, the calendar imports its pictures into the
// library, and an edit add-on's new project takes them as its material pictures. An add-on that asks the host
// for an edit add-on (the calendar's print button and workshop options) gets it opened in a window of its own.
// Usage: Host <Calendar|CalendarPrint|DiscLabelPrint|CollagePrint|CardPrint> [folder] [option [-d file]]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Helper.DBHelper;

namespace Selnevel.VeinApp.Host
{
    public static class Program
    {
        // The edit add-ons of this repository, which the host also opens for another add-on.
        private static readonly string[] EditAddOns = { "CalendarPrint", "DiscLabelPrint", "CollagePrint", "CardPrint" };

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: Host <Calendar|CalendarPrint|DiscLabelPrint|CollagePrint|CardPrint> [folder] [option [-d file]]");
                return 2;
            }

            // The application exists before Initialize: an add-on merges its resource dictionaries into it.
            var application = new Application();
            application.Resources.MergedDictionaries.Add(new ResourceDictionary
            {
                Source = new Uri("pack://application:,,,/cnmigcommoncustomcontrol;component/HostResources.xaml", UriKind.Absolute),
            });
            IList<string> pictures = null;
            if (args.Length > 1 && Directory.Exists(args[1]))
            {
                pictures = CasperHelper.GetPictures(args[1]);
                args = args.Where((arg, i) => i != 1).ToArray();
            }

            return application.Run(Open(args, args[0] == "Calendar" ? "Calendar" : "EditView", pictures));
        }

        /// <summary>
        /// Starts the add-on (args: its name, then its command line) with the pictures and makes its window, showing
        /// the start view; the add-on is uninitialized when the window closes.
        /// </summary>
        private static Window Open(string[] args, string startView, IList<string> pictures)
        {
            var isCalendar = args[0] == "Calendar";
            var assembly = Assembly.Load(isCalendar ? "brabenor" : "Selnevel.VeinApp.FuncUnit." + args[0] + ".Main");
            var addOnType = assembly.GetType("Selnevel.VeinApp.FuncUnit." + args[0] + ".Main." + (isCalendar ? "CalendarAddOnMain" : "AddOnMain"), true);
            var addOn = Activator.CreateInstance(addOnType);
            var application = Application.Current;
            var controller = new BaseUnitController
            {
                MaterialPictures = isCalendar ? null : pictures,
                OpenableAddOns = EditAddOns,
                AddOnOpener = (name, view, handed) =>
                {
                    Open(new[] { name }, view, handed).Show();
                    return VAResultCode.Success(VAResultCode.Module.AddOn);
                },
            };
            controller.AddOnCaller = (name, callArgs) => addOnType.GetMethods()
                .First(m => m.Name == name && m.GetParameters().Length == callArgs.Length).Invoke(addOn, callArgs);
            if (isCalendar)
            {
                NavigationTree.AddRoots(controller);
            }

            var ret = Call(addOn, "Initialize", controller);
            Console.WriteLine("Initialize: 0x{0:X8}", ret);

            var window = new Window { Title = args[0], Width = 1024, Height = 768 };
            var createView = addOnType.GetMethods().First(m => m.Name == "CreateView" && m.GetParameters().Length == 3);

            // An add-on that hands a main view model (the calendar) shows it above its control bar, and its file
            // menu above it; the view comes from the add-on's DataTemplates.
            var bar = new System.Windows.Controls.ContentControl();
            var main = new System.Windows.Controls.ContentControl();
            var panel = new System.Windows.Controls.DockPanel();
            var fileMenu = new System.Windows.Controls.Menu { ItemContainerStyle = (Style)application.FindResource("HostFileMenuItemStyle") };
            fileMenu.SetBinding(System.Windows.Controls.ItemsControl.ItemsSourceProperty, "FileMenuItemViewModels");
            System.Windows.Controls.DockPanel.SetDock(fileMenu, System.Windows.Controls.Dock.Top);
            System.Windows.Controls.DockPanel.SetDock(bar, System.Windows.Controls.Dock.Bottom);
            panel.Children.Add(fileMenu);
            panel.Children.Add(bar);
            panel.Children.Add(main);
            window.CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, (sender, e) => window.Close()));

            // Shows one view of the add-on in the window; the add-on also asks for this (DisplayView)
            // when it switches its own screens.
            string shownView = null;
            Func<string, string, uint> showView = (addOnName, viewName) =>
            {
                shownView = viewName;
                var parameters = new object[] { window, viewName, null };
                var result = (uint)createView.Invoke(addOn, parameters);
                Console.WriteLine("CreateView({0}): 0x{1:X8}", viewName, result);
                var views = (Dictionary<AddOnViewType, object>)parameters[2];
                object content = null;
                object mainViewModel = null;
                if (views != null)
                {
                    views.TryGetValue(AddOnViewType.ContentAreaControl, out content);
                    views.TryGetValue(AddOnViewType.AddOnMainViewModel, out mainViewModel);
                    object menu;
                    views.TryGetValue(AddOnViewType.FileMenuControl, out menu);
                    fileMenu.DataContext = menu;
                }

                if (mainViewModel == null)
                {
                    window.Content = content;
                    return result;
                }

                bar.Content = null;
                bar.Content = content;
                main.Content = mainViewModel;
                window.Content = panel;
                return result;
            };
            controller.ViewDisplayer = showView;

            // Shows the add-on's detail view (its workshop view above its control view) in place of its
            // screen, or goes back to the screen.
            object screen = null;
            controller.DetailViewDisplayer = show =>
            {
                if (!show)
                {
                    var left = Call(addOn, "DestroyDetailView");
                    window.Content = screen;
                    return left;
                }

                var parameters = new object[] { window, null };
                var result = (uint)addOnType.GetMethods().First(m => m.Name == "CreateDetailView" && m.GetParameters().Length == 2).Invoke(addOn, parameters);
                Console.WriteLine("CreateDetailView: 0x{0:X8}", result);
                var views = (Dictionary<AddOnViewType, object>)parameters[1];
                if (views != null)
                {
                    var detail = new System.Windows.Controls.DockPanel();
                    var control = new System.Windows.Controls.ContentControl { Content = views[AddOnViewType.DetailControlView] };
                    System.Windows.Controls.DockPanel.SetDock(control, System.Windows.Controls.Dock.Bottom);
                    detail.Children.Add(control);
                    detail.Children.Add(new System.Windows.Controls.ContentControl { Content = views[AddOnViewType.DetailWorkShopView] });
                    screen = window.Content;
                    window.Content = detail;
                }

                return result;
            };
            if (isCalendar)
            {
                // The navigation tree beside the calendar's view; the library's changes, the pictures' import first,
                // are told to the calendar.
                panel.Children.Insert(1, new NavigationTree(controller, viewName => showView(args[0], viewName), () => shownView));
                DBManager.DatabaseEventNotifier = (eventType, changes) => controller.AddOnCaller("DatabaseEventNotify", new object[] { eventType, changes });
                if (pictures != null)
                {
                    CasperHelper.ImportPictures(pictures);
                }
            }

            if (args.Length > 1)
            {
                var option = new CommandAnalyzer { OptionF = args[1] };
                for (var i = 2; i + 1 < args.Length; i += 2)
                {
                    option.Options[args[i]] = args[i + 1];
                }
                Console.WriteLine("ExecuteCommandLine: 0x{0:X8}", Call(addOn, "ExecuteCommandLine", option));
            }

            // An edit add-on's command line opens a project (a proposal): the edit screen shows it below and
            // saves it on close, as a new project. The calendar's command line may have shown its view already (its tree's current node).
            if (shownView == null)
            {
                showView(args[0], startView);
            }

            window.Closed += (s, e) => Console.WriteLine("Uninitialize: 0x{0:X8}", Call(addOn, "Uninitialize"));
            return window;
        }

        private static uint Call(object addOn, string name, params object[] args)
        {
            var method = addOn.GetType().GetMethods().First(m => m.Name == name && m.GetParameters().Length == args.Length);
            return (uint)method.Invoke(addOn, args);
        }
    }
}
