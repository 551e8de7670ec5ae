/*
 * Full form of a profile message: sender, service, subject, body, read and attachment flags, and
 * audit fields. Only lastUpdatedAt is nullable. hasAttachements and Attachements are separate
 * booleans.
 */
namespace ZALREVIA.Shared.Models.API.Notifications;

public class ProfileMessageDetails
{
    public Guid MessageId { get; set; }
    public string SenderIDNO { get; set; }
    public string ServiceName { get; set; }
    public string Subject { get; set; }
    public string Body { get; set; }
    public string UserId { get; set; }
    public bool Read { get; set; }
    public bool hasAttachements { get; set; }
    public bool Attachements { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime? lastUpdatedAt { get; set; }
    public string CreatedBy { get; set; }
    public string LastUpdatedBy { get; set; }
}
