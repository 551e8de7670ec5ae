/*
 * Describes a chip item with a title, filter count and identifier.
 */
namespace ZALREVIA.Shared.Views.ModelComponents;

public interface IChipsItemModel
{
    string Title { get; set; }
    int FilterCount { get; set; }
    string Id { get; set; }
}
