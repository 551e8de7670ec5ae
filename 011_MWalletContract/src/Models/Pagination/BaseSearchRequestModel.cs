namespace MWallet.Contract.Models.Pagination
{
    public abstract class BaseSearchRequestModel
    {
        public int? Start { get; set; }
        public int? Limit { get; set; }
        public string SortBy { get; set; }
        /// <summary>
        /// "ASC" or "DESC" in any case sorts that way; any other SortType falls back to the caller's default order.
        /// </summary>
        public string SortType { get; set; } = "DESC";
    }
}
