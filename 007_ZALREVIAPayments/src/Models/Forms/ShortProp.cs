using System.Collections.Generic;

namespace ZALREVIA.Payments.Models.Forms
{
    /// <summary>
    /// What a form field keeps of its Prop, to build the Prop back with the typed value.
    /// </summary>
    public class ShortProp
    {
        public string DisplayName { get; set; }
        public string FieldName { get; set; }
        public string PropId { get; set; }
        public string FieldId { get; set; }
        public string FieldType { get; set; }
        public string CustomType { get; set; }
        public List<CustomizedProp> ListToSelect { get; set; }
        public object MainProp { get; set; }
    }
}
