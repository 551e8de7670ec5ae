/*
 * Pairs a code with its translated value; the schema and template view models use it for names.
 */
namespace MWallet.Contract.Models.Translation
{
    public class TranslationViewModel
    {
        public string Code { get; set; }
        public string Value { get; set; }
    }
}
