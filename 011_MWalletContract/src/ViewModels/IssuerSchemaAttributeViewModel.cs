/*
 * One schema attribute as shown for an issuer: id, name and its name translations.
 */
using System;
using System.Collections.Generic;
using MWallet.Contract.Models.Translation;

namespace MWallet.Contract.ViewModels
{
    public class IssuerSchemaAttributeViewModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public IEnumerable<TranslationViewModel> NameTranslations { get; set; }
    }
}
