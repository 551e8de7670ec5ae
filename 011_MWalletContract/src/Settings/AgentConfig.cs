/*
 * Settings for an agent: host and name, pool and wallet configuration, revocation registry size,
 * and file paths for pool transactions and the Indy client. It also holds a key seed, Pg
 * connection details with separate admin credentials and a connection cap, and whether the
 * transaction author agreement is accepted.
 */
namespace MWallet.Contract.Settings
{
    public class AgentConfig
    {
        public string Host { get; set; }
        public string AgentName { get; set; }
        public string PoolName { get; set; }
        public string WalletConfigName { get; set; }
        public string WalletCredentialsKey { get; set; }
        public int RevocationRegistrySize { get; set; }
        public string PoolTransactionsFilePath { get; set; }
        public string AgentKeySeed { get; set; }
        public string IndyClientPath { get; set; }
        public string PgUrl { get; set; }
        public string PgDbName { get; set; }
        public string PgUser { get; set; }
        public string PgPassword { get; set; }
        public string PgAdminUser { get; set; }
        public string PgAdminPassword { get; set; }
        public int PgMaxConnections { get; set; }
        public bool AcceptTxnAuthorAgreement { get; set; }
    }
}
