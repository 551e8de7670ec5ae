/*
 * Declares an empty class with no members.
 */
namespace PublicServices;

public class PlatformClass1
{
}
