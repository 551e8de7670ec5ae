/*
 * Describes a service: an id and an icon, plus name, description, order key display name and
 * provider name, each as a three-language LocalizedObject.
 */
using ZALREVIA.Shared.Networking.Models.Common;

namespace ZALREVIA.Shared.Networking.Models;

public class ServiceModel
{
    public string ServiceID { get; set; }
    public LocalizedObject Name { get; set; }
    public LocalizedObject Description { get; set; }
    public string Icon { get; set; }
    public LocalizedObject OrderKeyDisplayName{ get; set; }
    public LocalizedObject ServiceProviderName{ get; set; }
}
