using System;
using System.Windows;
using Cursor = System.Windows.Forms.Cursor;
using Screen = System.Windows.Forms.Screen;

namespace GalvoDor.Util
{
    /// <summary>
    /// Screen sizes and positions in WPF's device-independent units.
    /// </summary>
    public static class ScreenUtility
    {
        /// <summary>
        /// Pixels per device-independent unit, from the primary screen.
        /// </summary>
        private static double Scale => Screen.PrimaryScreen.Bounds.Width / SystemParameters.PrimaryScreenWidth;

        public static Size GetCursorHostingScreenSize()
        {
            var bounds = Screen.FromPoint(Cursor.Position).Bounds;
            return new Size(bounds.Width / Scale, bounds.Height / Scale);
        }

        /// <summary>
        /// Shows the window centred on the mouse, kept inside the working area of the screen under
        /// it.
        /// </summary>
        public static void ShowCenteredToMouse(this Window window)
        {
            window.Show();
            var cursor = Cursor.Position;
            var area = Screen.FromPoint(cursor).WorkingArea;
            var left = cursor.X / Scale - window.ActualWidth / 2;
            var top = cursor.Y / Scale - window.ActualHeight / 2;
            window.Left = Math.Max(area.Left / Scale, Math.Min(left, area.Right / Scale - window.ActualWidth));
            window.Top = Math.Max(area.Top / Scale, Math.Min(top, area.Bottom / Scale - window.ActualHeight));
        }
    }
}
