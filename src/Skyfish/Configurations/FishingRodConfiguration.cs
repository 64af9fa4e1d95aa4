/*
 * Per-rod damage plus a mixed array of effect settings, searched by type.
 */
using peldador.Utils;

namespace peldador.Skyfish.Configurations {
    public class FishingRodConfiguration {
        public int Damage { get; set; }

        public FishingRod.BaseFishingRodEffectConfiguration[] Effects { get; set; }

        /// <summary>
        /// Returns null when Effects is null; otherwise it picks the first element that is a T.
        /// </summary>
        public T GetEffectConfiguration<T>() where T: FishingRod.BaseFishingRodEffectConfiguration {
            if (Effects != null) {
                return (T)(object)(IEnumerableExtensions.First(Effects, (effect) => effect is T));
            }
            return null;
        }
    }
}
