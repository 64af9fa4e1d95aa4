using peldador.Skyfish.Traps;
using UnityEngine;

namespace peldador.Skyfish.Characters.Bosses
{
    /// <summary>
    /// A group of spiked traps of the final boss arena that the boss raises or lowers together.
    /// </summary>
    public class SkyfishTrapGroup : MonoBehaviour
    {
        private SkyfishSpikedTrap[] mTraps;

        private void Awake()
        {
            mTraps = GetComponentsInChildren<SkyfishSpikedTrap>(true);
        }

        /// <summary>
        /// Raises (true) or lowers (false) the group's spikes one after another over time seconds,
        /// the first at once, so the change runs through the group as a wave.
        /// </summary>
        public void SetActivated(bool activated, float time)
        {
            for (int i = 0; i < mTraps.Length; i++)
            {
                mTraps[i].SetSpiked(activated, time * i / mTraps.Length);
            }
        }
    }
}
