/*
 * Describes a payable service whose name, description, order-key label and provider name arrive as
 * LocalizedObject values. Each Translated getter passes its field to
 * TranslationUtils.GetTranslatedField, so binding to these yields one text per field.
 */
using Newtonsoft.Json.Linq;

namespace ZALREVIA.Payments.Models;

public class ServiceModel
{
    public string ServiceID { get; set; }
    public LocalizedObject Name { get; set; }
    public LocalizedObject Description { get; set; }
    public string Icon { get; set; }
    public LocalizedObject OrderKeyDisplayName { get; set; }
    public LocalizedObject ServiceProviderName { get; set; }
    public bool EnableMultilineOrder { get; set; }

    public string TranslatedName => Utils.TranslationUtils.GetTranslatedField(Name);
    public string TranslatedServiceProviderName => Utils.TranslationUtils.GetTranslatedField(ServiceProviderName);
    public string TranslatedDescription => Utils.TranslationUtils.GetTranslatedField(Description);
    public string TranslatedOrderKeyDisplayName => Utils.TranslationUtils.GetTranslatedField(OrderKeyDisplayName);
}
