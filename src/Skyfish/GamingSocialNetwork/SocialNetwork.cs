using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Skyfish.GamingSocialNetwork
{
    /// <summary>
    /// Facade over Unity's Social API (Game Center / Play Games): sign-in, achievement reports and
    /// the platform's achievements dialog. An achievement's id on the platform is its enum name.
    /// </summary>
    public static class SocialNetwork
    {
        /// <summary>
        /// Unity's Social API takes an achievement as done at 100 percent.
        /// </summary>
        private const double ACHIEVEMENT_COMPLETE_PROGRESS = 100.0;

        /// <summary>
        /// Achievements asked for while not signed in. Several callers report an achievement only
        /// once (the capped counters, the skin collections), so they are kept here, for this run,
        /// and sent after a later sign-in succeeds.
        /// </summary>
        private static readonly HashSet<Achievements> sPendingAchievements = new HashSet<Achievements>();

        private static bool sIsAuthenticating;

        public static void Initialize()
        {
            sPendingAchievements.Clear();
            sIsAuthenticating = false;
        }

        public static void Authenticate()
        {
            Authenticate(null);
        }

        public static void ReportAchievement(Achievements achievement)
        {
            if (Social.localUser.authenticated)
            {
                SendAchievement(achievement);
            }
            else
            {
                sPendingAchievements.Add(achievement);
            }
        }

        /// <summary>
        /// Not signed in, it first tries to sign in and opens the dialog only if that succeeds.
        /// </summary>
        public static void ShowAchievementsDialog()
        {
            Authenticate(Social.ShowAchievementsUI);
        }

        private static void Authenticate(Action onAuthenticated)
        {
            if (Social.localUser.authenticated)
            {
                SendPendingAchievements();
                if (onAuthenticated != null)
                {
                    onAuthenticated();
                }
                return;
            }

            // A sign-in already running answers for this call too.
            if (sIsAuthenticating)
            {
                return;
            }

            sIsAuthenticating = true;
            Social.localUser.Authenticate((success) =>
            {
                sIsAuthenticating = false;
                if (success)
                {
                    SendPendingAchievements();
                    if (onAuthenticated != null)
                    {
                        onAuthenticated();
                    }
                }
                else
                {
                    Debug.Log("SocialNetwork: not signed in");
                }
            });
        }

        private static void SendPendingAchievements()
        {
            Achievements[] pendingAchievements = new Achievements[sPendingAchievements.Count];
            sPendingAchievements.CopyTo(pendingAchievements);
            sPendingAchievements.Clear();
            foreach (Achievements achievement in pendingAchievements)
            {
                SendAchievement(achievement);
            }
        }

        private static void SendAchievement(Achievements achievement)
        {
            Social.ReportProgress(GetAchievementId(achievement), ACHIEVEMENT_COMPLETE_PROGRESS, (success) =>
            {
                // A report the service refused is kept for the next sign-in.
                if (!success)
                {
                    sPendingAchievements.Add(achievement);
                }
            });
        }

        private static string GetAchievementId(Achievements achievement)
        {
            return achievement.ToString();
        }
    }
}
