namespace ZALREVIA.MPower
{
    public class Resource : global::_Microsoft.Android.Resource.Designer.Resource
    {
    }
}
