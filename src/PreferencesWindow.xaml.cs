using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace GalvoDor
{
    /// <summary>
    /// Interaction logic for PreferencesWindow.xaml
    /// </summary>
    public partial class PreferencesWindow : MahApps.Metro.Controls.MetroWindow
    {
        public int GlobalHotkeySelectedIndex { get; set; }
        public int HotkeyHoldTime { get; set; }
        public GlobalHotkey GlobalHotkey { get; set; }
        
        public PreferencesWindow()
        {
            InitializeComponent();
            DataContext = this;

            // Blanks the stored GlobalHotkey in the in-memory settings every time this window
            // opens; nothing here calls Save.
            Properties.Settings.Default.GlobalHotkey = "";
            GlobalHotkey = GlobalHotkey.CTRL;

            // Fixed at 500 and not read from Settings.HotkeyHoldTime.
            HotkeyHoldTime = 500;
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void GlobalHotkey_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void HotkeyHoldTime_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
        }
    }
}
