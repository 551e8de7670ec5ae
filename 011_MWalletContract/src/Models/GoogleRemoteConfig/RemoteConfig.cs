/*
 * Shape of a remote-configuration template: parameters keyed by name, each with a value-type
 * string and a default value that is held as a string.
 */
using System.Collections.Generic;

namespace MWallet.Contract.Models.GoogleRemoteConfig
{
    public class RemoteConfig
    {
        public Dictionary<string, RemoteConfigParameter> Parameters { get; set; }
    }

    public class RemoteConfigParameter
    {
        public string ValueType { get; set; }
        public RemoteConfigParameterValue DefaultValue { get; set; }
    }

    public class RemoteConfigParameterValue
    {
        public string Value { get; set; }
    }
}
