using System.Windows;
using MahApps.Metro.Controls;

namespace GalvoDor
{
    /// <summary>
    /// Interaction logic for TermsAndConditionsWindow.xaml
    /// </summary>
    public partial class TermsAndConditionsWindow : MetroWindow
    {
        public TermsAndConditionsWindow()
        {
            InitializeComponent();
        }

        private void AcceptButton_OnClick(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.HasAcceptedTermsAndConditions = true;
            Properties.Settings.Default.Save();
            Close();
        }
    }
}
