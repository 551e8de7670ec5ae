/*
 * Shapes the result of the public-info search in SearchPublicServiceAPI: the matched services in
 * Items plus TotalCount, with each item's Ro/Ru/En texts, owner organization, beneficiary flags
 * and free/paid flags.
 */
using System.Collections.Generic;

namespace ZALREVIA.PublicServices.ServicesAPI.Models;

public class SearchedServiceModel
{
    public List<Item> Items { get; set; }
    /// <summary>
    /// TotalCount is read from the response as a value of its own and is not computed from Items.
    /// </summary>
    public int TotalCount { get; set; }
}

public class TitleService
{
    public string Ro { get; set; }
    public string Ru { get; set; }
    public string En { get; set; }
}

public class OwnerOrganizationService
{
    public string Ro { get; set; }
    public string Ru { get; set; }
    public string En { get; set; }
}

public class BeneficiaryTypesService
{
    /// <summary>
    /// G2C and G2B are the same codes that PublicMainServicesAPI sends as its beneficiaries query
    /// value.
    /// </summary>
    public bool L2C { get; set; }
    public bool G2C { get; set; }
    public bool G2B { get; set; }
    public bool G2F { get; set; }
    public bool G2G { get; set; }
    public bool G2D { get; set; }
}

public class PaymentsService
{
    public bool Free { get; set; }
    public bool Paid { get; set; }
}

public class Item
{
    public string Id { get; set; }
    public string Code { get; set; }
    public TitleService Title { get; set; }
    /// <summary>
    /// Description reuses TitleService, so it holds the same Ro/Ru/En strings as Title.
    /// </summary>
    public TitleService Description { get; set; }
    public string Type { get; set; }
    public int TypeInt { get; set; }
    public string IconClass { get; set; }
    public OwnerOrganizationService OwnerOrganization { get; set; }
    public bool EService { get; set; }
    public bool IsDisabled { get; set; }
    public BeneficiaryTypesService BeneficiaryTypes { get; set; }
    public PaymentsService Payments { get; set; }
}
