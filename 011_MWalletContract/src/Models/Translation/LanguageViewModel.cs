/*
 * Language entry that pairs an id with its code.
 */
using System;

namespace MWallet.Contract.Models.Translation
{
    public class LanguageViewModel
    {
        public Guid Id { get; set; }
        public string Code { get; set; }
    }
}
