using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace GalvoDor
{
    /// <summary>
    /// Lays out its panels in columns of the panels' width, as many as its width holds, each next
    /// panel in the shortest column. Updated is raised after each layout pass that changed the
    /// arrangement while it holds panels, once the whole window has its new sizes.
    /// </summary>
    public class MasonryControl : ItemsControl
    {
        public event EventHandler Updated;

        private double _childActualWidth;
        private double _childActualHeight;
        private string _arrangement = "";
        private bool _updatePending;

        public MasonryControl()
        {
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(MasonryPanel)));
            LayoutUpdated += (sender, e) =>
            {
                if (_updatePending)
                {
                    _updatePending = false;
                    Updated?.Invoke(this, EventArgs.Empty);
                }
            };
        }

        public double GetChildActualWidth() => _childActualWidth;

        public double GetChildActualHeight() => _childActualHeight;

        private void OnArranged(Size size, string arrangement, bool hasPanels)
        {
            _childActualWidth = size.Width;
            _childActualHeight = size.Height;
            if (arrangement != _arrangement)
            {
                _arrangement = arrangement;
                _updatePending = hasPanels;
            }
        }

        private class MasonryPanel : Panel
        {
            protected override Size MeasureOverride(Size availableSize)
            {
                foreach (UIElement child in InternalChildren)
                {
                    child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                }
                return Layout(availableSize.Width, null);
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                var arrangement = new StringBuilder(finalSize.ToString());
                var size = Layout(finalSize.Width, arrangement);
                ((MasonryControl)ItemsControl.GetItemsOwner(this)).OnArranged(size, arrangement.ToString(), InternalChildren.Count > 0);
                return finalSize;
            }

            /// <summary>
            /// Places the children and returns the width of the columns used and the height of
            /// the tallest; with an arrangement to record, also arranges them.
            /// </summary>
            private Size Layout(double width, StringBuilder arrangement)
            {
                var children = InternalChildren.Cast<UIElement>().ToList();
                var columnWidth = children.Select(child => child.DesiredSize.Width).DefaultIfEmpty(0).Max();
                var columnCount = columnWidth > 0 && !double.IsInfinity(width) ? Math.Max(1, (int)(width / columnWidth)) : Math.Max(1, children.Count);
                var columnHeights = new double[Math.Min(columnCount, Math.Max(1, children.Count))];

                foreach (var child in children)
                {
                    var column = Array.IndexOf(columnHeights, columnHeights.Min());
                    var rect = new Rect(column * columnWidth, columnHeights[column], columnWidth, child.DesiredSize.Height);
                    columnHeights[column] += rect.Height;
                    if (arrangement != null)
                    {
                        child.Arrange(rect);
                        arrangement.Append(';').Append(rect);
                    }
                }
                return new Size(columnHeights.Length * columnWidth, columnHeights.Max());
            }
        }
    }
}
