// Stand-in for the host application: the detail view of one file at a time. The workshop view shows the
// selected file; the control view steps through the files, deletes the shown one and closes the view. Each change is reported
// to the add-on through the settings' call backs with the current file in the context.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Selnevel.VeinApp.Helper.DetailView
{
    public class DetailViewFrame
    {
        private Image image;

        private bool isPersonRegist;

        public DetailViewSettings Settings { get; private set; }

        public Dictionary<string, FrameworkElement> CreateDetailView(DetailViewSettings settings)
        {
            Settings = settings;
            image = new Image { ContextMenu = settings.ContextMenu };
            var previous = new Button { Content = "<" };
            var next = new Button { Content = ">" };
            var close = new Button { Content = "X" };
            var delete = new Button { Content = "Delete" };
            previous.Click += (s, e) => Move(-1);
            next.Click += (s, e) => Move(1);
            close.Click += (s, e) => Call(Settings.CloseAction);
            delete.Click += (s, e) => Call(Settings.DeleteAction);
            var control = new StackPanel { Orientation = Orientation.Horizontal };
            control.Children.Add(previous);
            control.Children.Add(next);
            control.Children.Add(delete);
            control.Children.Add(close);
            if (settings.ActionButtonView != null)
            {
                control.Children.Add(settings.ActionButtonView);
            }

            UpdateDetailView();
            return new Dictionary<string, FrameworkElement>
            {
                { DetailViewConstants.DetailViewWorkshopViewKey, image },
                { DetailViewConstants.DetailViewControlViewKey, control },
            };
        }

        public void UpdateDetailView()
        {
            string path = CurrentPath();
            if (image != null)
            {
                image.Source = string.IsNullOrEmpty(path) ? null : new BitmapImage(new Uri(path));
            }
        }

        public void UpdateWorkshopView()
        {
            UpdateDetailView();
        }

        public DetailViewErrorCode DeleteCurrentView()
        {
            if (Settings == null || CurrentPath() == null)
            {
                return DetailViewErrorCode.Failed;
            }

            // The add-on has deleted the file: the frame drops it and shows the next one (or the last).
            Settings.PathList.RemoveAt(Settings.SelectedIndex);
            Settings.SelectedIndex = Math.Min(Settings.SelectedIndex, Settings.PathList.Count - 1);
            UpdateDetailView();
            return DetailViewErrorCode.Ok;
        }

        public void DestroyDetailView()
        {
            image = null;
            Settings = null;
        }

        public bool CanPersonRegist()
        {
            return Settings != null && !isPersonRegist;
        }

        public void ChangeModePersonRegist(bool isRegist)
        {
            isPersonRegist = isRegist;
        }

        private void Move(int step)
        {
            if (Settings == null || Settings.PathList.Count == 0)
            {
                return;
            }

            Settings.SelectedIndex = Math.Max(0, Math.Min(Settings.PathList.Count - 1, Settings.SelectedIndex + step));
            UpdateDetailView();
            Call(Settings.UpdateAction);
        }

        private void Call(DetailViewCallback callback)
        {
            if (callback == null || Settings == null)
            {
                return;
            }

            var context = new Dictionary<string, object>();
            if (0 <= Settings.SelectedIndex && Settings.SelectedIndex < Settings.PathList.Count)
            {
                context[DetailViewConstants.DetailViewCurrentDictionaryKey] = Settings.PathList[Settings.SelectedIndex];
            }

            callback(context);
        }

        private string CurrentPath()
        {
            if (Settings == null || Settings.SelectedIndex < 0 || Settings.SelectedIndex >= Settings.PathList.Count)
            {
                return null;
            }

            object path;
            return Settings.PathList[Settings.SelectedIndex].TryGetValue(DetailViewConstants.DetailViewFileFullPathKey, out path) ? path as string : null;
        }
    }
}
