namespace ZALREVIA.Profile.Models;

/// <summary>
/// A picked screenshot: its file name and bytes, sent with the report, and the image shown.
/// </summary>
public class ScreenshotModel
{
    public string ScreenshotName { get; set; }
    public byte[] Source { get; set; }
    public ImageSource Screenshot { get; set; }
}
