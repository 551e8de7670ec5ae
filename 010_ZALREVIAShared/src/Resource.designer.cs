namespace ZALREVIA.Shared;

public class Resource: _Microsoft.Android.Resource.Designer.Resource
{
}
