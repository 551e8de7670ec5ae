/*
 * Predicate of a verification template: id, name, an integer Value, a Type string, and translated
 * descriptions.
 */
using System;
using System.Collections.Generic;
using MWallet.Contract.Models.Translation;

namespace MWallet.Contract.ViewModels
{
    public class VerificationTemplatePredicateViewModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public int Value { get; set; }
        public string Type { get; set; }
        public IEnumerable<TranslationViewModel> DescriptionTranslations { get; set; }
    }
}
