/*
 * Gives the fixed path of the profile photo inside the app data directory.
 */
namespace ZALREVIA.Shared.Constants
{
    public static class FilePaths
    {
        public static readonly string PhotoPath = Path.Combine(FileSystem.AppDataDirectory, "profile_photo.png");
    }
}
