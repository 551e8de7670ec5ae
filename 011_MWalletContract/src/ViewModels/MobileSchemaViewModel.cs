/*
 * Schema as sent to mobile clients: a string id, translated names, per-attribute name translations
 * keyed by attribute name, a design held as one string, and keywords.
 */
using System.Collections.Generic;
using MWallet.Contract.Models.Translation;

namespace MWallet.Contract.ViewModels
{
    public class MobileSchemaViewModel
    {
        public string Id { get; set; }
        public IEnumerable<TranslationViewModel> NameTranslations { get; set; }
        public IEnumerable<AttributeTranslationViewModel> Attributes { get; set; }
        public string Design { get; set; }
        public string[] Keywords { get; set; }
    }

    public class AttributeTranslationViewModel
    {
        public string AttributeName { get; set; }
        public IEnumerable<TranslationViewModel> NameTranslations { get; set; }
    }
}
