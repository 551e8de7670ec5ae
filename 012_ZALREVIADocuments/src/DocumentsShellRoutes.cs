namespace ZALREVIA.Documents;

public class DocumentsShellRoutes
{
    /// <summary>
    /// Registers routes for all routable pages in the Documents module. Its one page is the
    /// Shell's Documents tab (route MainDocumentsPage), so no detail route is needed.
    /// </summary>
    public static void RegisterRoutes()
    {
    }
}
