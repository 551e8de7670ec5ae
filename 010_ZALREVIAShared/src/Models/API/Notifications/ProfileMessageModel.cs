/*
 * List-item form of a profile message. Here MessageId is a string and CreatedAt is nullable.
 * DisplayDate yields a local time for views. The icon file name is observable, so setting
 * IconSource notifies bindings.
 */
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
    /// CreatedAt is taken as UTC unless it is already local; with no CreatedAt, now is shown.
    /// </summary>
    public DateTime? DisplayDate
    {
        // The Local check is needed because ConvertTimeFromUtc throws for a value whose Kind is
        // Local. An Unspecified value is shifted as if it were UTC.
        get => CreatedAt?.Kind == DateTimeKind.Local ? CreatedAt : TimeZoneInfo.ConvertTimeFromUtc(CreatedAt ?? DateTime.UtcNow, TimeZoneInfo.Local);
    }

    public DateTime? LastUpdatedAt { get; set; }
    public string CreatedBy { get; set; }
    public string LastUpdatedBy { get; set; }
    /// <summary>
    /// Starts as the unread icon. Setting the generated IconSource property raises change
    /// notifications.
    /// </summary>
    [ObservableProperty] public string iconSource = "icon_message_unread_notification.png";
}
