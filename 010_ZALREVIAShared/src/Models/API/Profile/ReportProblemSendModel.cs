/*
 * Payload for a problem report: the problem code, subject, reply e-mail, platform, device and app
 * details, and attached files carried as a name plus Base64 text. AttachmentFiles starts null, not
 * empty.
 */
namespace ZALREVIA.Shared.Models.API.Profile;

public class ReportProblemSendModel
{
    public int TypeOfProblem { get; set; }
    public string Subject { get; set; }
    public string ResponseEmail { get; set; }
    public string Platform { get; set; }
    public string VersionOC { get; set; }
    public string DeviceModel { get; set; }
    public string DeviceManufactured { get; set; }
    public string DeviceName { get; set; }
    public string AppVersion { get; set; }
    public string BuildNumber { get; set; }
    public List<AttachmentFile> AttachmentFiles { get; set; }
}

public class AttachmentFile
{
    public string FileName { get; set; }
    public string Base64Content { get; set; }
}
