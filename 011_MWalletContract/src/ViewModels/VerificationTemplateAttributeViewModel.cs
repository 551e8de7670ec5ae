/*
 * Attribute of a verification template, given by id and name.
 */
using System;

namespace MWallet.Contract.ViewModels
{
    public class VerificationTemplateAttributeViewModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }
}
