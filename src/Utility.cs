using System;
using System.Text;

using UnityEngine;

namespace Titan
{
    public static class Utility
    {
        /// <summary>
        /// Shared builder for strings made every frame; callers clear it first.
        /// </summary>
        public static StringBuilder StringBuilder { get; } = new StringBuilder();

        public static string GetAndroidUniqueDeviceId()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        /// <summary>
        /// MM:SS, seconds rounded up, e.g. 899.5 gives "15:00".
        /// </summary>
        public static string GetTimeString(float seconds)
        {
            int wholeSeconds = (int)Math.Ceiling(seconds);
            return (wholeSeconds / 60).ToString("00") + ":" + (wholeSeconds % 60).ToString("00");
        }
    }
}
