// Stands in for renderer plug-ins that draw only: PigeonCoopToolkit Better Trails (TrailRenderer_Base,
// concrete here so a placeholder can carry it) and Unity Standard Assets camera image effects. Plain components.
namespace PigeonCoopToolkit.Effects.Trails
{
    public class TrailRenderer_Base : UnityEngine.MonoBehaviour { }
}

namespace UnityStandardAssets.ImageEffects
{
    public class ContrastEnhance : UnityEngine.MonoBehaviour { }
    public class VignetteAndChromaticAberration : UnityEngine.MonoBehaviour { }
    public class BloomOptimized : UnityEngine.MonoBehaviour { }
}
