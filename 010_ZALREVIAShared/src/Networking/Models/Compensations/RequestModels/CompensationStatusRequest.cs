/*
 * Query body for listing compensation requests: page and page size, sort direction, a keyword
 * searched over the named columns, and a Filter limiting results to an IdnoList.
 */
using System.Collections.Generic;

namespace ZALREVIA.Shared.Networking.Models.Compensations.RequestModels
{
    public class CompensationStatusRequest
    {
        public int Page { get; set; }
        public int PageSize { get; set; }
        public int SortDirection { get; set; }
        public string Keyword { get; set; }
        public List<string> SearchableColumns { get; set; }
        public Filter Filter { get; set; }
    }

    public class Filter
    {
        public List<string> IdnoList { get; set; }
    }
}
