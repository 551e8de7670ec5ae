/*
 * One record of a data access: legal entity, legal basis and reason, and time. Its properties
 * raise no change notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ZALREVIA.Shared.Models.API.Profile;

public class HistoryAccessDataModel : ObservableObject
{
    public string Id { get; set; }
    public string LegalEntity { get; set; }
    public string LegalBasis { get; set; }
    public string LegalReason { get; set; }
    public DateTime Time { get; set; }
}
