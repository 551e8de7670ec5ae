// Stand-in for CommunityToolkit.Maui's DockLayout: children docked at the top stack down in order, the Fill ones take the rest.
using Microsoft.Maui.Layouts;

namespace CommunityToolkit.Maui.Layouts;

/// <summary>
/// This stub docks only at the top, whereas the toolkit's DockPosition also offers Bottom, Left and
/// Right.
/// </summary>
public enum DockPosition
{
    Fill,
    Top
}

/// <summary>
/// Unlike the toolkit's DockLayout, this stub has no HorizontalSpacing or VerticalSpacing, so
/// children touch with no gap between them.
/// </summary>
public class DockLayout : Layout
{
    public static readonly BindableProperty DockPositionProperty =
        BindableProperty.CreateAttached("DockPosition", typeof(DockPosition), typeof(DockLayout), DockPosition.Fill,
            propertyChanged: (view, _, _) => ((view as Element)?.Parent as DockLayout)?.InvalidateMeasure());

    public static DockPosition GetDockPosition(BindableObject view) => (DockPosition)view.GetValue(DockPositionProperty);

    public static void SetDockPosition(BindableObject view, DockPosition value) => view.SetValue(DockPositionProperty, value);

    protected override ILayoutManager CreateLayoutManager() => new DockLayoutManager(this);

    sealed class DockLayoutManager(DockLayout layout) : ILayoutManager
    {
        IEnumerable<IView> Visible => layout.Where(child => child.Visibility != Visibility.Collapsed);

        static bool IsTop(IView child) => child is BindableObject view && GetDockPosition(view) == DockPosition.Top;

        public Size Measure(double widthConstraint, double heightConstraint)
        {
            var padding = layout.Padding;
            var width = widthConstraint - padding.HorizontalThickness;
            var remaining = heightConstraint - padding.VerticalThickness;
            double top = 0, fill = 0, widest = 0;
            foreach (var child in Visible.Where(IsTop))
            {
                var size = child.Measure(width, Math.Max(0, remaining - top));
                top += size.Height;
                widest = Math.Max(widest, size.Width);
            }
            foreach (var child in Visible.Where(child => !IsTop(child)))
            {
                var size = child.Measure(width, Math.Max(0, remaining - top));
                fill = Math.Max(fill, size.Height);
                widest = Math.Max(widest, size.Width);
            }
            return new Size(widest + padding.HorizontalThickness, top + fill + padding.VerticalThickness);
        }

        public Size ArrangeChildren(Rect bounds)
        {
            var padding = layout.Padding;
            var x = bounds.X + padding.Left;
            var y = bounds.Y + padding.Top;
            var width = Math.Max(0, bounds.Width - padding.HorizontalThickness);
            var bottom = bounds.Bottom - padding.Bottom;
            foreach (var child in Visible.Where(IsTop))
            {
                var height = Math.Min(child.DesiredSize.Height, Math.Max(0, bottom - y));
                child.Arrange(new Rect(x, y, width, height));
                y += height;
            }
            foreach (var child in Visible.Where(child => !IsTop(child)))
                child.Arrange(new Rect(x, y, width, Math.Max(0, bottom - y)));
            return bounds.Size;
        }
    }
}
