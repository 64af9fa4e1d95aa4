/*
 * Adds pool handling and level-select shortcuts on top of LoadingManager. Both load methods pick
 * the level-select scene from the last played level and pass it to LoadingManager.
 */
using UnityEngine;
using System;
using peldador.Utils;
using peldador.Skyfish.LevelManagement;

namespace peldador.Skyfish
{
    public static class LoadingManagerAdditions
    {
        /// <summary>
        /// Each call adds another subscription, so calling it twice pushes the pools twice per
        /// load.
        /// </summary>
        public static void Initialize()
        {
            LoadingManager.OnBeginLoadingLevel += OnLoadingManagerBeginLoadingLevel;
        }

        public static void LoadLevelSelectWithAlias(string loadingSceneAlias, Action afterLoadAction = null)
        {
            string levelSelectSceneName = LevelNameManager.GetLevelSelectSceneName(SaveManager.GetLastPlayedLevel());
            LoadingManager.LoadAnotherSceneWithAlias(loadingSceneAlias, levelSelectSceneName, afterLoadAction, null);
        }

        public static void LoadLevelSelect(Action afterLoadAction = null)
        {
            string levelSelectSceneName = LevelNameManager.GetLevelSelectSceneName(SaveManager.GetLastPlayedLevel());
            LoadingManager.LoadAnotherScene(levelSelectSceneName, afterLoadAction);
        }

        private static void OnLoadingManagerBeginLoadingLevel(string loadingLevelName)
        {
            // Runs from OnBeginLoadingLevel, before the forced delay and before the pools are
            // recharged.
            PoolManager.Instance.PushAllElements();
        }
    }
}
