/*
 * Declares an empty public class in the Android platform namespace.
 */
namespace ZALREVIA.MyData.Platforms.Android
{
    public class PlatformClass1 {}
}
