/*
 * Models a page of the user's submitted service requests: a named list with a total count, where
 * each item links an order number and status to its service, an optional estimated response date
 * and whether a document is attached.
 */
using System;
using System.Collections.Generic;

namespace ZALREVIA.PublicServices.ServicesAPI.Models;

public class MyRequestModel
{
    public string Name { get; set; }
    public int TotalItems { get; set; }
    public List<ItemRequest> Items { get; set; }
}

public class ItemRequest
{
    public string Id { get; set; }
    public string OrderNumber { get; set; }
    public string ServiceName { get; set; }
    public int Status { get; set; }
    public string StatusName { get; set; }
    /// <summary>
    /// Null for a request that has no estimated date yet.
    /// </summary>
    public DateTime? EstimateResponseDate { get; set; }
    public object ServiceRequestResponseDataId { get; set; }
    public string ContextName { get; set; }
    public bool HasDocument { get; set; }
    public string ServiceId { get; set; }
}
