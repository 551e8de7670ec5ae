/*
 * Subclasses Entry with an empty constructor and adds no members of its own.
 */
namespace ZALREVIA.Payments.Components;

public class BorderlessEntry : Entry
{
    public BorderlessEntry()
    {
       
    }
}
