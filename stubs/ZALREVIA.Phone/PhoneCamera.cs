// Stand-in for the phone's camera: what it reads goes to the scanner views on the screen.
namespace ZALREVIA.Phone;

static class PhoneCamera
{
    public static void Scan(string text) => throw new NotSupportedException("no camera view reports scans yet");
}
