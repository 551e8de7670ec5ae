/*
 * Describes one invoice property kept with a payment template: display name and order, ids, name,
 * type and value. The visible, modifiable and required flags each come with a nullable Specified
 * companion. It also carries a list of CustomizedProp choices, a custom type and an untyped main
 * property.
 */
using ZALREVIA.Payments.Models.Forms;

namespace ZALREVIA.Payments.Models.Templates;

public class InvoiceProperty
{
    public int Id { get; set; }
    public string DisplayName { get; set; }
    public int? DisplayOrder { get; set; }
    public bool? DisplayOrderSpecified { get; set; }
    public string PropId { get; set; }
    public bool IsVisible { get; set; }
    public bool? IsVisibleSpecified { get; set; }
    public bool Modifiable { get; set; }
    public bool? ModifiableSpecified { get; set; }
    public string Name { get; set; }
    public bool Required { get; set; }
    public bool? RequiredSpecified { get; set; }
    public string Type { get; set; }
    public string Value { get; set; }
    public string PaymentTemplateId { get; set; }
    public string CreatedAt { get; set; }

    public List<CustomizedProp> ListToSelect { get; set; }
    public string CustomType { get; set; }
    public object MainProp { get; set; }
}
