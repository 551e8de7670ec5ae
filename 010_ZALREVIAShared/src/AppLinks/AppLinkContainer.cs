/*
 * Keeps at most one pending app link in a static slot; a new link replaces the old one, and
 * dequeuing returns it and empties the slot.
 */
namespace ZALREVIA.Shared.AppLinks;

public static class AppLinkContainer
{
    private static string link;

    public static void EnqueueLink(string appLink)
    {
        link = appLink;
    }

    public static string DequeueLink()
    {
        var value = link;
        link = null;
        return value;
    }

    public static bool ContainsLink()
    {
        return link is not null;
    }
}
