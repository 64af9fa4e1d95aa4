/*
 * Plays a path dot's appear sound when that dot's scale animation starts.
 */
using UnityEngine;

namespace peldador.Skyfish.Views.LevelSelect
{
    public class PathDot : MonoBehaviour
    {
        public void OnScalingAnimationBegan()
        {
            SoundManager.PlayLevelSelectPathDotAppear();
        }
    }
}
