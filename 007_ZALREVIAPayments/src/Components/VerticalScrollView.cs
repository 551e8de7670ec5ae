namespace ZALREVIA.Payments.Components;

/// <summary>
/// A scroll view that scrolls up and down only, without a scroll bar.
/// </summary>
public class VerticalScrollView : ScrollView
{
    public VerticalScrollView()
    {
        Orientation = ScrollOrientation.Vertical;
        VerticalScrollBarVisibility = ScrollBarVisibility.Never;
    }
}
