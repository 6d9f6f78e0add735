/*
 * Runs the trial gate shown before the main program: the constructor reads the days used from
 * LicenseProvider and either offers Continue or, once the trial has expired, only registration.
 * ShowDialog blocks until the window closes and returns the enum result set by Continue_Click or a
 * successful registration. Register_Click posts the typed key to the configured register URL and
 * then either stores the returned license and restarts the program, or maps the failure status to
 * a message.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using GalvoDor.Annotations;
using GalvoDor.Licensing;
using GalvoDor.Util;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.AppCenter.Analytics;
using Application = System.Windows.Application;

namespace GalvoDor
{
    public partial class EvaluationDialog : MetroWindow, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Hides Window.DialogResult with this enum-typed value; a window closed any other way
        /// keeps whatever was last assigned, and that is what ShowDialog returns.
        /// </summary>
        public EvaluationDialogResult DialogResult { get; set; }
        public string EvaluationDaysText { get; set; }
        /// <summary>
        /// Plain auto-property without notification, so every change must be followed by
        /// OnPropertyChanged for the binding to show it.
        /// </summary>
        public string AuthenticationStatus { get; set; }
        private readonly string _registerUrl = ConfigurationManager.AppSettings.Get("RegisterUrl");

        public EvaluationDialog()
        {
            InitializeComponent();
            DataContext = this;

            var daysUsed = LicenseProvider.GetTrialDaysUsed();

            // Day 14 still counts as within the trial; from day 15 the Continue button is
            // disabled, so only a successful registration can set Continue.
            if (daysUsed > 14)
            {
                EvaluationDaysText = "Your 14 day evaluation period has expired";
                EvalIntro.Visibility = Visibility.Hidden;
                ExpiredIntro.Visibility = Visibility.Visible;
                continueButton.IsEnabled = false;
            }
            else
            {
                EvaluationDaysText = string.Format("You are on day {0} of your 14 day evaluation", daysUsed);
                EvalIntro.Visibility = Visibility.Visible;
                ExpiredIntro.Visibility = Visibility.Hidden;
                continueButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Replaces Window.ShowDialog's bool? result: the base call blocks until Close, then the
        /// enum set by the handlers is returned.
        /// </summary>
        public new EvaluationDialogResult ShowDialog()
        {
            base.ShowDialog();
            return DialogResult;
        }

        // Event handlers
        private void PricingButton_Click(object sender, RoutedEventArgs e)
        {
            // Opens the purchase page through the shell, then records the click with the same
            // version, license and day properties used by the other events.
            Process.Start(new ProcessStartInfo("https://vendor.example/purchase"));

            var version = Assembly.GetExecutingAssembly().GetName().Version;
            Analytics.TrackEvent("Pricing Button Clicked", new Dictionary<string, string>
            {
                { "Version", $"{version.Major}.{version.Minor}.{version.Build}" },
                { "License", LicenseProvider.LicenseId ?? "TRIAL" },
                { "DaysUsed", LicenseProvider.GetTrialDaysUsed().ToString() },
            });
        }

        private async void Register_Click(object sender, RoutedEventArgs e)
        {
            // Both inputs stay disabled while the request is in flight and are re-enabled after
            // either outcome, so a second click cannot post again meanwhile.
            LicenseKey.IsEnabled = false;
            RegisterButton.IsEnabled = false;

            AuthenticationStatus = "Authenticating...";
            OnPropertyChanged(nameof(AuthenticationStatus));

            // Removes every hyphen before trimming outer whitespace, so "  ABCD-EFGH " becomes
            // "ABCDEFGH"; spaces inside the key are kept.
            var cleanKey = LicenseKey.Text.Replace("-", "").Trim();

            var version = Assembly.GetExecutingAssembly().GetName().Version;
            Analytics.TrackEvent("Register Button Clicked", new Dictionary<string, string>
            {
                { "LicenseKey", cleanKey ?? "" },
                { "computerName", Environment.MachineName ?? "" },
                { "Version", $"{version.Major}.{version.Minor}.{version.Build}" },
                { "License", LicenseProvider.LicenseId ?? "TRIAL" },
                { "DaysUsed", LicenseProvider.GetTrialDaysUsed().ToString() },
            });

            // Posts the key together with this machine's name as the activation value. A server
            // that cannot be reached gets the generic failure message below.
            using (var client = new HttpClient())
            using (var response = await client.PostAsJsonOrUnavailableAsync(_registerUrl, new
            {
                license = cleanKey,
                activation = Environment.MachineName
            }))
            using (var content = response.Content)
            {
                if (response.IsSuccessStatusCode)
                {
                    // The response body is the license text itself, handed to
                    // LicenseProvider.StoreLicense unchanged.
                    var licenseKey = await content.ReadAsStringAsync();

                    AuthenticationStatus = "Success.";

                    LicenseProvider.StoreLicense(licenseKey);

                    await this.ShowMessageAsync("Success", "Your license has been successfully applied.");

                    DialogResult = EvaluationDialogResult.Continue;

                    Analytics.TrackEvent("Registration Successful", new Dictionary<string, string>
                    {
                        { "LicenseKey", cleanKey ?? "" },
                        { "computerName", Environment.MachineName ?? "" },
                        { "Version", $"{version.Major}.{version.Minor}.{version.Build}" },
                        { "License", LicenseProvider.LicenseId ?? "TRIAL" },
                        {"DaysUsed", LicenseProvider.GetTrialDaysUsed().ToString()},
                    });

                    // After closing, a new process is started from the program's own assembly
                    // location and the current application is shut down, so the program starts
                    // over in a fresh process once the license is stored.
                    Close();
                    Process.Start(Application.ResourceAssembly.Location);
                    Application.Current.Shutdown();
                }
                else
                {

                    // Only 401 and 403 get specific messages; every other non-success code falls
                    // through to the generic server-problem message, which is also recorded as the
                    // Status property.
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            AuthenticationStatus = "Invalid license key.";
                            break;
                        case HttpStatusCode.Forbidden:
                            AuthenticationStatus = "License usage limit reached.";
                            break;
                        default:
                            AuthenticationStatus = "There was a problem contacting the server. Please email support@vendor.example for assistance.";
                            break;
                    }

                    Analytics.TrackEvent("Registration Unsuccessful", new Dictionary<string, string>
                    {
                        { "Status", AuthenticationStatus ?? "" },
                        { "LicenseKey", cleanKey ?? "" },
                        { "computerName", Environment.MachineName ?? "" },
                        { "Version", $"{version.Major}.{version.Minor}.{version.Build}" },
                        { "License", LicenseProvider.LicenseId ?? "TRIAL" },
                        {"DaysUsed", LicenseProvider.GetTrialDaysUsed().ToString()},
                    });
                }

                LicenseKey.IsEnabled = true;
                RegisterButton.IsEnabled = true;
                // Raised once at the end so the status chosen in either branch reaches the UI.
                OnPropertyChanged(nameof(AuthenticationStatus));
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        private void Continue_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = EvaluationDialogResult.Continue;
            Close();
        }

        private void LicenseKey_OnTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Any non-empty text enables Register, whitespace-only included; the key is cleaned
            // only when clicked.
            RegisterButton.IsEnabled = ! string.IsNullOrEmpty(LicenseKey.Text);
        }
    }
}
