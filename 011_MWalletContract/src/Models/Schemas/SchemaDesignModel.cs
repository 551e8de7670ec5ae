/*
 * Schema design: a colour string, card settings and an ordered array of attribute names.
 */
namespace MWallet.Contract.Models.Schemas
{
    public class SchemaDesignModel
    {
        public string Color { get; set; }
        public CardSettings CardSettings { get; set; }
        public string[] AttributesOrder { get; set; }
    }
}
