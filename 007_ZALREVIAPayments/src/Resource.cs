/*
 * Exposes the Android resource designer's members under this module's namespace.
 */
namespace ZALREVIA.Payments
{
    public class Resource : _Microsoft.Android.Resource.Designer.Resource
    {
    }

}
