using System.Collections.Generic;

namespace ZALREVIA.Shared.Views.ModelComponents;

/// <summary>
/// Members shared by every chip group, independent of option type.
/// </summary>
public interface IModelComponent
{
    string Title { get; set; }
    int FilterCount { get; set; }
    string Id { get; set; }
   
}

public interface IChipsItemModel : IModelComponent
{

}

/// <summary>
/// Children are typed by T while the interfaces expose only Title, FilterCount and Id, so code
/// holding an IChipsItemModel cannot reach Childrens.
/// </summary>
public class ChipsItemModel<T> : IChipsItemModel
{
    /// <summary>
    /// Title of filter
    /// </summary>
    public string Title { get; set; }
    /// <summary>
    /// To count selected filter
    /// </summary>
    public int FilterCount { get; set; } = 0;
    /// <summary>
    /// Id
    /// </summary>
    public string Id { get; set; }
    /// <summary>
    /// Item
    /// </summary>
    public List<T> Childrens { get; set; }
}
