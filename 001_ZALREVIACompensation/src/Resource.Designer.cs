namespace ZALREVIA.Compensation {
    public class Resource : _Microsoft.Android.Resource.Designer.Resource {
    }
}
