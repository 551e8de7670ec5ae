/*
 * Generic page envelope: the page's number and size, totals, the links to the first, last, next
 * and previous pages as strings, and the items of this page.
 */
using System.Text.Json.Serialization;

namespace ZALREVIA.Shared.Networking.Models.Common;

public class PaginatedList<ObjecType>
{
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
    public string FirstPage { get; set; }
    public string LastPage { get; set; }
    public int TotalPages { get; set; }
    public int TotalRecords { get; set; }
    public string NextPage { get; set; }
    public string PreviousPage { get; set; }
    
    public List<ObjecType> Data { get; set; }
}
