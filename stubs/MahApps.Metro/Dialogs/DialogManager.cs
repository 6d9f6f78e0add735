// Stand-in for the MahApps.Metro package, which no registry here serves: the members that GalvoDor
// calls, done in plain WPF.
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace MahApps.Metro.Controls.Dialogs
{
    public static class DialogManager
    {
        /// <summary>
        /// Shows the message over the window; the task completes when the user dismisses it.
        /// </summary>
        public static Task ShowMessageAsync(this MetroWindow window, string title, string message)
        {
            MessageBox.Show(window, message, title);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Shows a small window over the given one with the message and a progress bar, until the
        /// controller closes it.
        /// </summary>
        public static Task<ProgressDialogController> ShowProgressAsync(this MetroWindow window, string title, string message)
        {
            var progressBar = new ProgressBar { Maximum = 1, Height = 12, Margin = new Thickness(0, 8, 0, 0) };
            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock { Text = message });
            panel.Children.Add(progressBar);
            var dialog = new Window
            {
                Owner = window,
                Title = title,
                Content = panel,
                Width = 300,
                SizeToContent = SizeToContent.Height,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize
            };
            var controller = new ProgressDialogController(dialog, progressBar);
            dialog.Show();
            return Task.FromResult(controller);
        }
    }

    public class ProgressDialogController
    {
        private readonly Window _dialog;
        private readonly ProgressBar _progressBar;

        public bool IsOpen { get; private set; } = true;

        internal ProgressDialogController(Window dialog, ProgressBar progressBar)
        {
            _dialog = dialog;
            _progressBar = progressBar;
            _dialog.Closed += (sender, e) => IsOpen = false;
        }

        public void SetProgress(double value)
        {
            _progressBar.Value = value;
        }

        public Task CloseAsync()
        {
            _dialog.Close();
            return Task.CompletedTask;
        }
    }
}
