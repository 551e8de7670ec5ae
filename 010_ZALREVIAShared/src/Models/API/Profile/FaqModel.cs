/*
 * An FAQ entry with subject and content. OpenedDetails and BackgroundColor notify bindings when
 * changed, unlike IsOpened. BackgroundColor starts white.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ZALREVIA.Shared.Models.API.Profile;

public partial class FaqModel : ObservableObject
{
    public string Id { get; set; }
    public string Subject { get; set; }
    public string Content { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime? ModifiedAt { get; set; }
    public bool IsOpened { get; set; }
    [ObservableProperty] public bool openedDetails;
    [ObservableProperty] public Color backgroundColor = Color.Parse("#FFFFFF");
}
