/*
 * Answers platform and release questions from the engine's Application.platform and
 * Debug.isDebugBuild, so a release build is any build that is not a debug build.
 */
using UnityEngine;

namespace Titan
{
    public static class BuildInfo
    {
        public static bool IsAndroid()
        {
            return Application.platform == RuntimePlatform.Android;
        }

        public static bool IsIos()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer;
        }

        public static bool IsRelease()
        {
            return !Debug.isDebugBuild;
        }
    }
}
