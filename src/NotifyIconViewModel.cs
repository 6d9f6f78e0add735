/*
 * Exposes menu commands that open the terms, preferences or registration windows modally, or shut
 * the application down, plus a register item that is visible only without a valid licence. Each
 * command property builds a fresh DelegateCommand on every read, and the visibility is also
 * recomputed on every read.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using GalvoDor.Licensing;
using Microsoft.AppCenter.Analytics;

namespace GalvoDor
{
    public class NotifyIconViewModel
    {
        public Visibility RegisterMenuItemVisibility => LicenseProvider.HasValidLicense() ? Visibility.Collapsed : Visibility.Visible;

        public ICommand ShowTermsCommand => new DelegateCommand()
        {
            CommandAction = () =>
            {
                TermsAndConditionsWindow termsAndConditionsWindow = new TermsAndConditionsWindow();
                termsAndConditionsWindow.ShowDialog();
            }
        };

        public ICommand ShowPreferencesCommand => new DelegateCommand()
        {
            CommandAction = () =>
            {
                PreferencesWindow preferencesWindow = new PreferencesWindow();
                preferencesWindow.ShowDialog();
            }
        };
        
        /// <summary>
        /// Records the same Register Link Clicked event that the main window's link sends, before
        /// the dialog opens.
        /// </summary>
        public ICommand ShowRegisterCommand => new DelegateCommand()
        {
            CommandAction = () =>
            {
                var evaluationDialog = new EvaluationDialog();

                var version = Assembly.GetExecutingAssembly().GetName().Version;
                Analytics.TrackEvent("Register Link Clicked", new System.Collections.Generic.Dictionary<string, string>
                {
                    {"Version", $"{version.Major}.{version.Minor}.{version.Build}"},
                    {"License", LicenseProvider.LicenseId ?? "TRIAL"},
                    {"DaysUsed", LicenseProvider.GetTrialDaysUsed().ToString()}
                });

                evaluationDialog.ShowDialog();
            },
        };

        public ICommand ExitApplicationCommand => new DelegateCommand
        {
            CommandAction = () => Application.Current.Shutdown(),
        };
    }

    /// <summary>
    /// Simplistic delegate command for the demo.
    /// </summary>
    public class DelegateCommand : ICommand
    {

        /// <summary>
        /// Execute ignores its parameter and calls this action directly.
        /// </summary>
        public Action CommandAction { get; set; }
        public Func<bool> CanExecuteFunc { get; set; }

        public void Execute(object parameter)
        {
            CommandAction();
        }

        /// <summary>
        /// With no CanExecuteFunc set, the command is always enabled.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return CanExecuteFunc == null || CanExecuteFunc();
        }

        /// <summary>
        /// Handlers are attached to CommandManager.RequerySuggested, so WPF asks CanExecute again
        /// on its own input and focus changes rather than when this class raises anything.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
