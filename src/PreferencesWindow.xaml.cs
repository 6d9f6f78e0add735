/*
 * Edits two user settings, the global hotkey and the hold time, and saves each change to
 * Properties.Settings immediately, so closing the window needs no save step. The constructor loads
 * the stored values into properties that the XAML reaches through DataContext.
 */
using System;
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

            // The stored text must name a GlobalHotkey member, such as the default CTRL, or
            // Enum.Parse throws; the combo index is that member's numeric value.
            GlobalHotkey = (GlobalHotkey)Enum.Parse(typeof(GlobalHotkey), Properties.Settings.Default.GlobalHotkey);
            GlobalHotkeySelectedIndex = (int)GlobalHotkey;

            HotkeyHoldTime = Properties.Settings.Default.HotkeyHoldTime;
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void GlobalHotkey_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GlobalHotkey = (GlobalHotkey)((ComboBox)sender).SelectedItem;
            Properties.Settings.Default.GlobalHotkey = GlobalHotkey.ToString();
            Properties.Settings.Default.Save();
        }

        private void HotkeyHoldTime_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            // The cast truncates, so 500.7 is stored as 500, and a null value throws.
            HotkeyHoldTime = (int)e.NewValue;
            Properties.Settings.Default.HotkeyHoldTime = HotkeyHoldTime;
            Properties.Settings.Default.Save();
        }
    }
}
