/*
 * Decides whether the app must lock: more than three minutes of UTC time since the last recorded
 * activity.
 */
using Microsoft.Extensions.DependencyInjection;

namespace ZALREVIA.Core.Helpers.AppLock
{
    internal static class AppLockHelper
    {
        private static readonly TimeSpan LockInterval = new TimeSpan(0, 3, 0);
        /// <summary>
        /// Starts as DateTime.MinValue, so MustLockApp is true until the first refresh.
        /// </summary>
        private static DateTime lastActiveTime;

        public static bool MustLockApp => DateTime.UtcNow - lastActiveTime > LockInterval;

        public static void RefreshLastActiveTime()
        {
            lastActiveTime = DateTime.UtcNow;
        }
    }
}
