/*
 * Holds plain data classes for a request that adds a card, and for its response. AddCardModel
 * starts with one default InvoiceProperties entry and one default ServiceOrders entry. Fields
 * carry preset values, so a request that is only partly filled still holds every field.
 */
using System.Collections.Generic;

namespace ZALREVIA.Profile.Models
{
    public class AddCardModel
    {
        /// <summary>
        /// Preset values that stay in the request unless a caller overwrites them.
        /// </summary>
        public string clientIpAddress = "192.168.88.191";
        public string language = "rm";
        public string invoiceId = "";
        public string orderKey = "";
        public string serviceId = "";
        public string serviceProviderName = "";
        public string transactionId = "";
        public int amount;
        public string serviceName = "";
        public string serviceIcon = "";
        public string templateName = "";
        public bool saveAsTemplate;
        /// <summary>
        /// Each list starts with one default element, so code that edits the first entry finds it
        /// there without adding one.
        /// </summary>
        public List<InvoiceProperties> invoiceProperties = new List<InvoiceProperties>() { new InvoiceProperties() };
        public List<ServiceOrders> serviceOrders = new List<ServiceOrders>() { new ServiceOrders() };
        public bool IsMdCard = true;
    }


    public class InvoiceProperties
    {
        public int id;
        public string displayName = "";
        public string propId = "";
        public string name = "";
        /// <summary>
        /// isDeleted starts as true here and in ServiceOrders, unlike the other flags, which start
        /// as false.
        /// </summary>
        public bool isDeleted = true;
        public int displayOrder;
        public bool displayOrderSpecified;
        public bool isVisible;
        public bool isVisibleSpecified;
        public string type = "";
        public string value = "";
        public bool modifiable;
        public bool modifiableSpecified;
        public bool required;
        public bool requiredSpecified;
        /// <summary>
        /// These preset strings are kept as is unless a caller replaces them.
        /// </summary>
        public string paymentTemplateId = "337210e3-c950-47cc-463c-08dbe41bd417";
        public string createdAt = "2023-11-08T10:27:52.771Z";
    }

    public class ServiceOrders
    {
        public int id;
        public string serviceId = "";
        public string serviceName = "";
        public int amount;
        public bool isDeleted = true;
    }

    /// <summary>
    /// Unlike the request classes, this one exposes auto-properties, and each starts as null until
    /// it is assigned.
    /// </summary>
    public class AddCardResponse
    {
        public string TransactionID { get; set; }
        public string PaymentUrl { get; set; }
        public string Status { get; set; }
    }
}
