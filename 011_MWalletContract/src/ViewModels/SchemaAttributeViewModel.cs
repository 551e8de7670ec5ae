/*
 * Attribute of a schema: id, attribute name and translated display names.
 */
using System;
using System.Collections.Generic;
using MWallet.Contract.Models.Translation;

namespace MWallet.Contract.ViewModels
{
    public class SchemaAttributeViewModel
    {
        public Guid Id { get; set; }
        public string AttributeName { get; set; }
        public IEnumerable<TranslationViewModel> NameTranslations { get; set; }
    }
}
