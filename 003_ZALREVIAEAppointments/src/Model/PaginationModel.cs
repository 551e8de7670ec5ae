/*
 * Wraps one page of results of any item type with its page number, page size and overall totals.
 */
using System.Collections.Generic;

namespace ZALREVIA.EAppointments.Model
{
    public class PaginationModel<ObjecType>
    {
        public int CurrentPage { get; set; }

        public int PageSize { get; set; }

        public int TotalPages { get; set; }

        public int TotalCount { get; set; }

        public List<ObjecType> Items { get; set; }
    }
}
