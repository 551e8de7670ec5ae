/*
 * Holds the full public-service record that ServiceDetailsAPI fetches by code. It carries Ro/Ru/En
 * texts for the title, objective, complaints and sanctions, along with lists of documents,
 * categories, steps, costs and events, plus feature flags. Two computed properties split Documents
 * by their Type string into required documents and legal acts, so a view can bind to each group
 * directly.
 */
using System.Collections.Generic;
using System.Linq;
using static ZALREVIA.Shared.ViewModels.DashboardServiceDetailsViewModel;

namespace ZALREVIA.PublicServices.ServicesAPI.Models;

public class ServiceDetailsModel
{
    public string Id { get; set; }
    public string Code { get; set; }
    public TitleDetails Title { get; set; }
    public ObjectiveTitleDetails Objective { get; set; }
    public ComplaintsTitleDetails ComplaintsProcess { get; set; }
    public SanctionsTitleDetails SanctionsAndPenalties { get; set; }
    public List<Document> Documents { get; set; }
    public List<CategoryDetails> Categories { get; set; }
    public List<Step> Steps { get; set; }
    public List<SubCategoryDetails> Subcategories { get; set; }
    public List<PublicServicesDetails> PublicServices { get; set; }
    public List<Cost> Costs { get; set; }
    public List<Event> Events { get; set; }
    public bool HasDraft { get; set; }
    public bool ShowAppointment { get; set; }
    public bool ProvidedByCups { get; set; }
    public bool AllowsMPower { get; set; }
    public bool AllowsMDelivery { get; set; }

    /// <summary>
    /// A new list is built on every get, so adding to or removing from the result never changes
    /// Documents, though the Document objects themselves are shared. When Documents is null the
    /// result is an empty list, not null.
    /// </summary>
    public List<Document> DocumentsRequired
    {
        get
        {
            if (Documents == null)
            {
                return new List<Document>();
            }
            else
            {
                // string.Equals here is ordinal and case-sensitive. For documents typed
                // "Required", "Legal" and "required", only the first lands in this list, and
                // "required" lands in neither list.
                return Documents.Where(doc => string.Equals(doc.Type, "Required"))?.ToList() ?? new List<Document>();   
            }
        }
    }
    
    public List<Document> DocumentsNormative
    {
        get
        {
            if (Documents == null)
            {
                return new List<Document>();
            }
            else
            {
                // This uses the same filtering as DocumentsRequired but for the exact Type
                // "Legal"; documents of any other type are left out of both lists.
                return Documents.Where(doc => string.Equals(doc.Type, "Legal"))?.ToList() ??
                       new List<Document>();   
            }
        }
    }
}

public class TitleDetails
{
    public string Ro { get; set; }
    public string Ru { get; set; }
    public string En { get; set; }
}

public class ObjectiveTitleDetails
{
    public string Ro { get; set; }
    public string Ru { get; set; }
    public string En { get; set; }
}

public class ComplaintsTitleDetails
{
    public string Ro { get; set; }
    public string Ru { get; set; }
    public string En { get; set; }
}

public class SanctionsTitleDetails
{
    public string Ro { get; set; }
    public string Ru { get; set; }
    public string En { get; set; }
}

public class DocumentTitle
{
    public string Ro { get; set; }
    public string Ru { get; set; }
    public string En { get; set; }
}

public class AttachmentTitle
{
    public string Ro { get; set; }
    public string Ru { get; set; }
    public string En { get; set; }
}

public class Attachment
{
    public string Id { get; set; }
    public string DocumentId { get; set; }
    public string ServiceActionId { get; set; }
    public string Extension { get; set; }
    public string FileName { get; set; }
    public string ContentType { get; set; }
    public long UpdatedOn { get; set; }
    public string UpdatedBy { get; set; }
}

/// <summary>
/// Type decides which of the two filtered lists on ServiceDetailsModel contains this document.
/// </summary>
public class Document
{
    public string Id { get; set; }
    public DocumentTitle Title { get; set; }
    public string Type { get; set; }
    public string Url { get; set; }
    public string PublicServiceCode { get; set; }
    public string Details { get; set; }
    public List<Attachment> Attachments { get; set; }
}
