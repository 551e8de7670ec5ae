/*
 * Describes one form field with the same display, id, visibility, editability, requirement, type,
 * value and PropId members as CustomizedProp, plus a list of CustomizedProp options and a
 * CustomType string.
 */
using System.Collections.Generic;

namespace ZALREVIA.Payments.Models.Forms
{
    public class Prop
    {
        public string DisplayName { get; set; }
        public int DisplayOrder { get; set; }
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
        /// <summary>
        /// Options to pick from are CustomizedProp items, which carry no nested list of their own.
        /// </summary>
        public List<CustomizedProp> ListToSelect { get; set; }
        public string CustomType { get; set; }
        /// <summary>
        /// Typed as object, so any reader must cast it to whatever was stored.
        /// </summary>
        public object MainProp { get; set; }
    }
}
