/*
 * Suppresses a trimmed TextBlock's tooltip unless its full text, measured on one line in the
 * current font, is wider than the control.
 */
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GalvoDor
{
    // TextBlockEx is a TextBlock that only shows a tooltip if the text is trimmed
    public class TextBlockEx : TextBlock
    {
        protected override void OnToolTipOpening(ToolTipEventArgs e)
        {
            if (TextTrimming != TextTrimming.None)
            {
                e.Handled = ! IsTextTrimmed();
            }
        }

        private bool IsTextTrimmed()
        {
            var typeface = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
            var formattedText = new FormattedText(Text, Thread.CurrentThread.CurrentCulture, FlowDirection, typeface, FontSize, Foreground);
            // E.g. text measuring 180 units in a 150-wide block counts as trimmed, so the tooltip
            // shows.
            return formattedText.Width > ActualWidth;
        }
    }
}
