/*
 * Holds a name, a description and a divider flag, which is on unless the caller passes false; all
 * three stay settable after construction.
 */
namespace ZALREVIA.MyData.Src.Models;

public class MoreInfoItem
{
    public MoreInfoItem(string name, string description, bool showDivider = true)
    {
        Name = name;
        Description = description;
        ShowDivider = showDivider;
    }

    public string Name
    {
        get;
        set;
    }

    public string Description
    {
        get;
        set;
    }

    public bool ShowDivider
    {
        get;
        set;
    }
}
