/*
 * Shows a popup of hotkey groups for the application that has focus, and sizes it to fit before
 * making it visible. LoadDataAndShow reads the focused app and shows the window near the mouse at
 * zero opacity. It then fills GroupPanels with one GroupControl per group. Each masonry update
 * either shrinks the column container to its content or widens it by one column at the screen's
 * aspect ratio, until it fits or can grow no further; only then does ShowWindow raise opacity to
 * 1. ClearDataAndHide sets a flag that the next layout update turns into a Hide.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using GalvoDor.Licensing;
using LicenseProvider = GalvoDor.Licensing.LicenseProvider;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.AppCenter.Analytics;
using Serilog;
using Task = System.Threading.Tasks.Task;
using DrawingColor = System.Drawing.Color;
using MediaColor = System.Windows.Media.Color;
using System.Windows.Controls;
using GalvoDor.Util;

namespace GalvoDor
{
    /// <summary>
    /// Details of an application as returned by AppInspector.GetFocusedAppDetail; the window treats
    /// each string as possibly null and substitutes a fallback before display or analytics.
    /// </summary>
    public class AppDetail
    {
        public string AppName { get; set; }
        public string SubAppName { get; set; }
        public System.Drawing.Icon Icon { get; set; }
        public int ProcessId { get; set; }
        public string FileName { get; set; }
        public string FileDescription { get; set; }
        public string Version { get; set; }
    }
    
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Width of one column: the container starts one column wide and grows by this much per
        /// step, and the logged column count is the window width divided by it.
        /// </summary>
        public int PanelWidth => 400;
        public static int DefaultColumnContainerHeight => 170;
        /// <summary>
        /// Pixels kept below the content when the container is shrunk to the content height; the
        /// same sum is the target for deciding that the heights match.
        /// </summary>
        private int _columnHeightBuffer = 10;
        /// <summary>
        /// Pixels kept beside the content when the container is shrunk to the width of its columns.
        /// </summary>
        private int _columnWidthBuffer = 5;
        /// <summary>
        /// Extra width added with each new column, so from 400 wide the next width is 400 + 400 +
        /// 10 = 810.
        /// </summary>
        private int _verticalScrollbarWidth = 10;
        /// <summary>
        /// Size of the screen under the cursor, read on each display; it caps growth and gives the
        /// aspect ratio for new heights.
        /// </summary>
        private Size _screenSize;
        /// <summary>
        /// Set by ClearDataAndHide and used up by the next ColumnContainer layout update; cleared
        /// on each show so an earlier pending hide can't hide a new display.
        /// </summary>
        private bool _hideInProgress = false;
        private AppDetail _appDetail;
        /// <summary>
        /// True while the support request or the registration dialog is running, and reset when
        /// each one completes.
        /// </summary>
        public bool requestInProgress = false;
        
        public string AssemblyVersion { get; set;  }
        public string ApplicationName { get; set; }
        public string ApplicationVersion { get; set; }
        public BitmapFrame ApplicationIcon { get; set; }
        
        public ObservableCollection<KeyValuePair<string, List<HotkeyDefinition>>> Columns { get; set; }
        public ObservableCollection<FrameworkElement> GroupPanels { get; set; }
        public string MainWindowTitle { get; set; }

        /// <summary>
        /// Creates the collections, sets the title and licence panels once, then binds the window
        /// to itself so the XAML resolves these properties.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            
            Columns = new ObservableCollection<KeyValuePair<string, List<HotkeyDefinition>>>();
            GroupPanels = new ObservableCollection<FrameworkElement>();

            // look up app version
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            AssemblyVersion = $"v{version.Major}.{version.Minor}.{version.Build} beta";
            
            // set Window title (and if evaluation, alter)
            MainWindowTitle = "GalvoDor";
            if (LicenseProvider.HasValidLicense())
            {
                EvaluationPanel.Visibility = Visibility.Collapsed;
                RegisteredPanel.Visibility = Visibility.Visible;
                LicensedText.Text = "Licensed to " + LicenseProvider.CustomerName;
            }
            else
            {
                EvaluationPanel.Visibility = Visibility.Visible;
                RegisteredPanel.Visibility = Visibility.Collapsed;
                MainWindowTitle += " (UNLICENSED)";
            }
            
            DataContext = this;
        }

        /// <summary>
        /// Entry point for each display; the hide flag is cleared and the window is shown invisibly
        /// before any groups are added, so the sizing passes that follow run on a shown window.
        /// </summary>
        public void LoadDataAndShow()
        {
            _appDetail = AppInspector.GetFocusedAppDetail();
            // The display name falls back to a fixed phrase when the app has no name, while the
            // analytics below send an empty string instead.
            ApplicationName = _appDetail.AppName ?? "This application";
            ApplicationVersion = _appDetail.Version;
            
            Log.Information("---");
            Log.Information("Show requested for app: {AppName} v{AppVersion}", ApplicationName, ApplicationVersion);
            var version = Assembly.GetExecutingAssembly().GetName().Version;

            Analytics.TrackEvent("Display Shortcuts", new Dictionary<string, string>
            { 
                { "AppName", _appDetail.AppName ?? "" },
                { "SubAppName", _appDetail.SubAppName ?? "" },
                { "Filename", _appDetail.FileName ?? "" },
                { "FileDescription", _appDetail.FileDescription ?? "" },
                { "AppVersion", _appDetail.Version ?? "" },
                { "Version", $"{version.Major}.{version.Minor}.{version.Build}" },
                { "License", LicenseProvider.LicenseId ?? "TRIAL"},
                { "DaysUsed", LicenseProvider.GetTrialDaysUsed().ToString() }
            });

            ApplicationIcon = GetIconImageSource( _appDetail.Icon );
            
            // Each display starts from a single container 400 wide and 170 high;
            // MasonryControl_OnUpdated grows or shrinks it from there.
            ColumnContainer.Width = PanelWidth;
            ColumnContainer.Height = DefaultColumnContainerHeight;

            _hideInProgress = false;
            
            // These are plain auto-properties, so bindings only see the new values through these
            // explicit notifications.
            OnPropertyChanged(nameof(ApplicationName));
            OnPropertyChanged(nameof(ApplicationVersion));
            OnPropertyChanged(nameof(ApplicationIcon));

            ShowHidden();

            // Read before any sizing, since CanIncreaseWindowSize and GetHeightForWidth depend on
            // it.
            _screenSize = ScreenUtility.GetCursorHostingScreenSize();
            Log.Information("ScreenSize height: {height} width: {width}", _screenSize.Height, _screenSize.Width);
            
            GroupPanels.Clear();

            if (DataProvider.TryGetGroupsForApp(_appDetail, out Dictionary<string, List<HotkeyDefinition>> groups))
            {
                foreach (var group in groups)
                {
                    // Each group becomes one panel of column width; the masonry container arranges
                    // them.
                    GroupControl groupPanel = new GroupControl {
                        GroupName = group.Key,
                        Hotkeys = group.Value,
                        Width = PanelWidth
                    };
                    GroupPanels.Add(groupPanel);
                }
                ColumnContainer.Visibility = Visibility.Visible;
                AppInfoContainer.Visibility = Visibility.Visible;
                MissingDataContainer.Visibility = Visibility.Hidden;
            }
            else
            {
                ColumnContainer.Visibility = Visibility.Hidden;
                AppInfoContainer.Visibility = Visibility.Hidden;
                MissingDataContainer.Visibility = Visibility.Visible;
                Console.WriteLine($"Can't find data for: {_appDetail.AppName} {_appDetail.Version}");
                // No group is added, so no sizing pass will show the window: the request is shown now.
                ShowWindow();
            }
        }
        
        /// <summary>
        /// Makes the window invisible at once through opacity, drops its panels, and leaves the
        /// Hide call to the next ColumnContainer layout update.
        /// </summary>
        public void ClearDataAndHide()
        {
            Opacity = 0;
            
            GroupPanels.Clear();
            
            _hideInProgress = true;
            Console.WriteLine("ClearDataAndHide");
        }

        /// <summary>
        /// Shows the window at zero opacity so it can be positioned and laid out without being
        /// seen.
        /// </summary>
        private void ShowHidden()
        {
            Opacity = 0;
            this.ShowCenteredToMouse();
        }

        /// <summary>
        /// Height that keeps the screen's aspect ratio for a given width; on a 1920x1080 screen, a
        /// width of 810 gives 810 / 1.778 ≈ 455.6.
        /// </summary>
        private double GetHeightForWidth(double width)
        {
            var screenRatio = (_screenSize.Width / _screenSize.Height);
            return width / screenRatio;
        }

        /// <summary>
        /// Converts a System.Drawing icon to a WPF image by saving it as PNG into memory and
        /// decoding the first frame.
        /// </summary>
        private static BitmapFrame GetIconImageSource(System.Drawing.Icon icon)
        {
            using (System.Drawing.Bitmap bmp = icon.ToBitmap())
            {
                MemoryStream strm = new MemoryStream();
                bmp.Save(strm, System.Drawing.Imaging.ImageFormat.Png);
                // Rewinds the stream, because saving leaves the position at the end and the
                // decoder reads from the current position.
                strm.Seek(0, SeekOrigin.Begin);
                return new PngBitmapDecoder(strm, BitmapCreateOptions.None, BitmapCacheOption.Default).Frames[0];
            }
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        
        #region Window Sizing

        private void ResizeComplete()
        {
            ShowWindow();
        }

        /// <summary>
        /// Re-centres the window on the mouse now that its final size is known, then waits 50 ms
        /// before making it visible.
        /// </summary>
        private async void ShowWindow()
        {
            this.ShowCenteredToMouse();

            await Task.Delay(50);

            Opacity = 1;

            Log.Information("Final window size: w{WindowWidth} h{WindowHeight}.", ActualWidth, ActualHeight);
            // For example, a width of 1230 logs round(3.075) = 3 columns.
            Log.Information("Columns rendered: {ColumnCount}.", Math.Round(this.ActualWidth / PanelWidth));
            Log.Information("Window show complete.");
        }

        /// <summary>
        /// Makes one sizing decision per layout update, in this order: shrink the height to the
        /// content, shrink the width to the content, finish when the heights match or no room is
        /// left, otherwise add a column. Only the finish branch makes the window visible.
        /// </summary>
        private void MasonryControl_OnUpdated(object sender, EventArgs e)
        {
            Console.WriteLine("MasonryControl_OnUpdated");
            var containerHeight = this.ColumnContainer.ActualHeight;
            var containerWidth = this.ColumnContainer.ActualWidth;
            var contentHeight = MasonryContainer.GetChildActualHeight();
            var contentWidth = MasonryContainer.GetChildActualWidth();
            
            // For example, a container 170 high with content 120 high is set to 130.
            if (containerHeight > contentHeight + _columnHeightBuffer)
            {
                Console.WriteLine("MasonryControl_OnUpdated triggering a match height size");
                this.ColumnContainer.Height = contentHeight + _columnHeightBuffer;
            }
            else if (containerWidth > contentWidth + _columnWidthBuffer)
            {
                Console.WriteLine("MasonryControl_OnUpdated triggering a match width size");
                this.ColumnContainer.Width = contentWidth + _columnWidthBuffer;
            }
            else if (Math.Abs(containerHeight - (contentHeight + _columnHeightBuffer)) < 0.1  || CanIncreaseWindowSize() == false)
            {
                Console.WriteLine("MasonryControl_OnUpdated - triggering a complete since we match or have no space");
                Console.WriteLine($"containerHeight: {containerHeight}, contentHeight: {contentHeight}");
                ResizeComplete();
            }
            else if (contentHeight + _columnHeightBuffer > containerHeight && CanIncreaseWindowSize() == true)
            {
                Console.WriteLine("MasonryControl_OnUpdated - triggering a increase size");
                IncreaseWindowSize();
            }
            else
            {
                throw new Exception("Not sure why we're here");
            }
        }

        /// <summary>
        /// Checks whether one more column fits on the screen; on a 1920x1080 screen the widths go
        /// 810, 1220 and 1630, and the next one, 2040, is refused.
        /// </summary>
        private bool CanIncreaseWindowSize()
        {
            // we don't want to measure MasonryContainer.ActualWidth because we don't want to go to the next screen just set
            var newWidth = this.ColumnContainer.ActualWidth + PanelWidth + _verticalScrollbarWidth;
            var newHeight = GetHeightForWidth(newWidth);
            
            return (newWidth < _screenSize.Width && newHeight < _screenSize.Height);
        }

        /// <summary>
        /// Adds one column and takes the height from the screen ratio, using the same bounds as
        /// CanIncreaseWindowSize; if the new size would not fit, it finishes instead.
        /// </summary>
        private void IncreaseWindowSize()
        {
            // we don't want to measure MasonryContainer.ActualWidth because we don't want to go to the next screen just set
            var newWidth = this.ColumnContainer.ActualWidth + PanelWidth + _verticalScrollbarWidth;
            var newHeight = GetHeightForWidth(newWidth);
            
            if (newWidth >= _screenSize.Width || newHeight >= _screenSize.Height)
            {
                ResizeComplete();
            }
            else
            {
                this.ColumnContainer.Width = newWidth;
                this.ColumnContainer.Height = newHeight;
            }
        }

        /// <summary>
        /// The short await lets the calling event handler return before Hide runs on the UI thread.
        /// </summary>
        public async void HideAfterDelay()
        {
            await Task.Delay(1);
            Hide();
        }
        
        #endregion
        #region Events
        /// <summary>
        /// Turns a hide requested by ClearDataAndHide into one Hide call, then clears the flag so
        /// later layout updates do nothing.
        /// </summary>
        private void ColumnContainer_OnLayoutUpdated(object sender, EventArgs e)
        {
            if (_hideInProgress)
            {
                this.HideAfterDelay();
                _hideInProgress = false;
            }
        }
        /// <summary>
        /// Posts the focused app's details, joined into one labelled string, to the configured
        /// request URL behind a progress dialog.
        /// </summary>
        private async void RequestApp_OnClick(object sender, RoutedEventArgs e)
        {
            requestInProgress = true;
            // The window stops sizing to its content while the dialog runs, and is set back to
            // WidthAndHeight when the response arrives.
            this.SizeToContent = SizeToContent.Manual;
            
            var controller = await this.ShowProgressAsync("Please wait...", "Submitting request...");
            controller.SetProgress(0);
            
            // The SubmitAppRequestUrl setting is a format string whose {0} receives the licence
            // id, or TRIAL when there is none.
            string url = String.Format(ConfigurationManager.AppSettings.Get("SubmitAppRequestUrl"), LicenseProvider.LicenseId ?? "TRIAL");

            using (var client = new HttpClient())
            {
                // Only a success status counts as received; the body is not read.
                using (var response = await client.PostAsJsonOrUnavailableAsync(url, new DataWrapper<string>($"aname-{_appDetail.AppName}, subname-{_appDetail.SubAppName}, filename-{_appDetail.FileName}, filedesc-{_appDetail.FileDescription}, ver-{_appDetail.Version}")))
                {
                    controller.SetProgress(1);
                    
                    this.SizeToContent = SizeToContent.WidthAndHeight;
                    requestInProgress = false;

                    // The message, and after a success the hide and the analytics, run only if the
                    // progress dialog is still open when the response arrives. After a failure the
                    // window stays, so the request can be sent again.
                    if (controller.IsOpen)
                    {
                        await controller.CloseAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            await this.ShowMessageAsync("Request failed", "Your request could not be sent. Please try again later.");
                            return;
                        }
                        await this.ShowMessageAsync("Thank you!", "Your request was received and will be included in a future update.");
                        this.ClearDataAndHide();
                        App.showWindowStatus = App.ShowWindowStatus.Ready;
                        
                        var version = Assembly.GetExecutingAssembly().GetName().Version;
                        Analytics.TrackEvent("App Support Requested", new Dictionary<string, string>
                        {
                            { "Version", $"{version.Major}.{version.Minor}.{version.Build}" },
                            { "License", LicenseProvider.LicenseId ?? "TRIAL"},
                            { "DaysUsed", LicenseProvider.GetTrialDaysUsed().ToString() }
                        });
                    }
                }
            }
        }
        /// <summary>
        /// Opens the registration dialog modally and waits for it to close, then hides this window
        /// and marks App.showWindowStatus as Ready.
        /// </summary>
        private void RegisterLink_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            requestInProgress = true;
            var evaluationDialog = new EvaluationDialog();
            evaluationDialog.Topmost = true;
            
            // send analytics
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            Analytics.TrackEvent("Register Link Clicked", new Dictionary<string, string>
            {
                { "Version", $"{version.Major}.{version.Minor}.{version.Build}" },
                { "License", LicenseProvider.LicenseId ?? "TRIAL"},
                { "DaysUsed", LicenseProvider.GetTrialDaysUsed().ToString() }
            });
            
            evaluationDialog.ShowDialog();
            
            requestInProgress = false;
            ClearDataAndHide();
            App.showWindowStatus = App.ShowWindowStatus.Ready;
        }
        #endregion
    }
}
