/*
 * Outcome of a compensation call: a success flag, a message, error text and a list of invoice
 * strings.
 */
using System.Collections.Generic;

namespace ZALREVIA.Shared.Networking.Models.Compensations.ResponseModels
{
    public class CompensationMessageResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public string Error { get; set; }
        public List<string> Invoices { get; set; }
    }
}
