/*
 * Names of three Postgres layouts: one database per wallet, or a shared multi-wallet table with or
 * without a shared pool.
 */
namespace MWallet.Contract.Constants
{
    public class PostgresDbTypes
    {
        public const string DatabasePerWallet = "DatabasePerWallet";
        public const string MultiWalletSingleTable = "MultiWalletSingleTable";
        public const string MultiWalletSingleTableSharedPool = "MultiWalletSingleTableSharedPool";
    }
}
