using System.Drawing;
using System.Windows;
using GalvoDor.Licensing;
using GalvoDor.Util;
using H.NotifyIcon;

namespace GalvoDor
{
    /// <summary>
    /// Interaction logic for App.xaml: the terms and evaluation gates, then the tray icon and the
    /// hotkey watcher over a hidden MainWindow.
    /// </summary>
    public partial class App : Application
    {
        public enum ShowWindowStatus
        {
            Ready,
            Holding,
            Cancelled,
            Shown
        }

        public static ShowWindowStatus showWindowStatus = ShowWindowStatus.Ready;

        private TaskbarIcon _notifyIcon;
        private HotkeyWatcher _hotkeyWatcher;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            AppSettingsUtility.RestoreSettings();

            if (!GalvoDor.Properties.Settings.Default.HasAcceptedTermsAndConditions)
            {
                new TermsAndConditionsWindow().ShowDialog();
                if (!GalvoDor.Properties.Settings.Default.HasAcceptedTermsAndConditions)
                {
                    Shutdown();
                    return;
                }
            }

            if (!LicenseProvider.HasValidLicense() && new EvaluationDialog().ShowDialog() != EvaluationDialogResult.Continue)
            {
                Shutdown();
                return;
            }

            var mainWindow = new MainWindow();
            MainWindow = mainWindow;

            _notifyIcon = (TaskbarIcon)FindResource("NotifyIcon");
            _notifyIcon.Icon = SystemIcons.Application;
            _notifyIcon.ForceCreate(false);

            _hotkeyWatcher = new HotkeyWatcher(mainWindow);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            _hotkeyWatcher?.Dispose();
            _notifyIcon?.Dispose();
            AppSettingsUtility.BackupSettings();
            base.OnExit(e);
        }
    }
}
