/*
 * A list of compensation requests with a Total count, each item carrying its status, requested
 * date, calculated amount and invoices.
 */
using System;
using System.Collections.Generic;

namespace ZALREVIA.Shared.Networking.Models.Compensations.ResponseModels
{
    public class CompensationStatusResponse
    {
        public List<CompensationItem> Items { get; set; }
        public int Total { get; set; }
    }

    public class CompensationItem
    {
        public string RequestNumber { get; set; }
        public string RequestorCompanyName { get; set; }
        public string Iban { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// The status reason may be absent, so it is nullable.
        /// </summary>
        public string? StatusReason { get; set; }
        public DateTime RequestedDate { get; set; }
        /// <summary>
        /// Held as decimal, so the amount is kept in base 10 without binary floating-point
        /// rounding.
        /// </summary>
        public decimal CalculatedCompensation { get; set; }
        public List<CompensationInvoice> Invoices { get; set; }
    }
}
