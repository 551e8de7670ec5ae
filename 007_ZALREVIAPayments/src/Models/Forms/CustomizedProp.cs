/*
 * Holds one form property option: display name and order, id, visibility, editability,
 * requirement, type, value and PropId. Prop uses these as the items of its ListToSelect.
 */
namespace ZALREVIA.Payments.Models.Forms
{
    public class CustomizedProp
    {
        public string DisplayName { get; set; }
        public int DisplayOrder { get; set; }
        /// <summary>
        /// Each "Specified" boolean sits beside the value it is named after; nothing here ties them
        /// together.
        /// </summary>
        public bool DisplayOrderSpecified { get; set; }
        public string Id { get; set; }
        public bool IsVisible { get; set; }
        public bool IsVisibleSpecified { get; set; }
        public bool Modifiable { get; set; }
        public bool ModifiableSpecified { get; set; }
        public string Name { get; set; }
        public bool Required { get; set; }
        public bool RequiredSpecified { get; set; }
        public string Type { get; set; }
        public string Value { get; set; }
        public string PropId { get; set; }
    }
}
