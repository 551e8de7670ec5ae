/*
 * Declares an empty public class with no members or behaviour.
 */
namespace ZALREVIA.EAppointments;

public class PlatformClass1
{
}
