/*
 * Empty marker attribute that carries no data and sets no AttributeUsage limits.
 */
using System;

namespace MWallet.Contract.Attributes
{
    public class FilteredProperty : Attribute { }
}
