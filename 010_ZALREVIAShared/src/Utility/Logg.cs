/*
 * Log accepts any object and returns without doing anything with it.
 */
namespace ZALREVIA.Shared.Utility
{
    public static class Logg
    {
        public static void Log(object message)
        {
        }
    }
}
