/*
 * Shows a named group of hotkey definitions by binding to its own plain properties, which do not
 * notify, so set them before bindings read them.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace GalvoDor
{
    /// <summary>
    /// Interaction logic for GroupControl.xaml
    /// </summary>
    public partial class GroupControl : UserControl
    {
        public string GroupName { get; set; }
        public List<HotkeyDefinition> Hotkeys { get; set; }

        public GroupControl()
        {
            InitializeComponent();
            DataContext = this;
        }
    }
}
