using CommunityToolkit.Mvvm.ComponentModel;

namespace ZALREVIA.Shared.Models.API.Notifications;

public partial class ProfileMessage : ObservableObject
{
    public string MessageId { get; set; }
    public string SenderIDNO { get; set; }
    public string ServiceName { get; set; }
    public string Subject { get; set; }
    public bool Read { get; set; }
    public bool HasAttachements { get; set; }
    public DateTime? CreatedAt { get; set; }

    /// <summary>
    /// With no CreatedAt, local now is passed as if it were UTC, so the shown time is shifted by
    /// the local offset.
    /// </summary>
    public DateTime? DisplayDate
    {
        get => TimeZoneInfo.ConvertTimeFromUtc(CreatedAt ?? DateTime.Now, TimeZoneInfo.Local);
    }

    public DateTime? LastUpdatedAt { get; set; }
    public string CreatedBy { get; set; }
    public string LastUpdatedBy { get; set; }
    [ObservableProperty] public string iconSource = "icon_message_unread_notification.png";
}
