// Stands in for Unity's Social API (UnityEngine.Social: sign-in and achievements). The sign-in service is
// not available: the local user is never authenticated, and every request calls back false.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(false); }

        public static void ShowAchievementsUI() { }

        class LocalUser : ILocalUser
        {
            public bool authenticated => false;
            public void Authenticate(Action<bool> callback) { callback?.Invoke(false); }
        }
    }
}
