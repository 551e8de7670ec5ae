/*
 * Lets a modal page receive its parameters as a dictionary of names to objects.
 */
namespace ZALREVIA.Shared.Interfaces;

public interface IModalQueryAttributable
{
    void ApplyQueryAttributes(IDictionary<string, object> query);
}
