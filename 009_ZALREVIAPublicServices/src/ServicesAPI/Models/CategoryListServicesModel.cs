/*
 * Holds a category listing as Ro/Ru/En text: one category header, its subcategories and the public
 * services under it, each service with an id, code, title, description and an EService flag.
 */
using System.Collections.Generic;

namespace ZALREVIA.PublicServices.ServicesAPI.Models;

public class CategoryListServicesModel
{
    public Category Category { get; set; }
    public List<Subcategory> Subcategories { get; set; }
    public List<PublicService> PublicServices { get; set; }
}

/// <summary>
/// Category, Subcategory and PublicService all use this type for their titles, and any of the three
/// language strings may be null when the data leaves it out.
/// </summary>
public class Title
{
    public string Ro { get; set; }
    public string Ru { get; set; }
    public string En { get; set; }
}

public class DescriptionCategory
{
    public string Ro { get; set; }
    public string Ru { get; set; }
    public string En { get; set; }
}

public class Category
{
    public Title Title { get; set; } 
    public DescriptionCategory Description { get; set; }
}

public class Subcategory
{
    public string Id { get; set; }
    public Title Title { get; set; }
}

public class PublicService
{
    public string Id { get; set; }
    public string Code { get; set; }
    public Title Title { get; set; }
    public DescriptionCategory Description { get; set; }
    public bool EService { get; set; }
}
