/*
 * Published verification template: translated names, version, schema id, a flag for non-revocation
 * checking, and the template's attributes and predicates.
 */
using System;
using System.Collections.Generic;
using MWallet.Contract.Models.Translation;

namespace MWallet.Contract.ViewModels
{
    public class PublishedVerificationTemplateViewModel
    {
        public Guid Id { get; set; }
        public IEnumerable<TranslationViewModel> NameTranslations { get; set; }
        public string Version { get; set; }
        public bool CheckNonRevoked { get; set; }
        public string SchemaId { get; set; }
        public IEnumerable<VerificationTemplateAttributeViewModel> Attributes { get; set; }
        public IEnumerable<VerificationTemplatePredicateViewModel> Predicates { get; set; }
    }
}
