/*
 * Issuer view of a schema and its credential definition: ids, name, version, external id,
 * processor type, definition and application statuses, revocability, and translated names.
 * Attributes come in two lists of different view model types, SchemaAttributes and Attributes.
 */
using System;
using System.Collections.Generic;
using MWallet.Contract.Enums;
using MWallet.Contract.Models.Translation;

namespace MWallet.Contract.ViewModels
{
    public class IssuerSchemaViewModel
    {
        public Guid Id { get; set; }
        public Guid SchemaId { get; set; }
        public string SchemaName { get; set; }
        public string SchemaVersion { get; set; }
        public string SchemaExternalId { get; set; }
        public string CredentialDefinitionId { get; set; }
        public ProcessorTypes ProcessorType { get; set; }
        public CredentialDefinitionStatusEnum Status { get; set; }
        public CredentialDefinitionApplicationStatusEnum ApplicationStatus { get; set; }

        public IEnumerable<IssuerSchemaAttributeViewModel> SchemaAttributes { get; set; }
        public IEnumerable<TranslationViewModel> NameTranslations { get; set; }
        public IEnumerable<SchemaAttributeViewModel> Attributes { get; set; }
        public bool IsRevocable { get; set; }
    }
}
