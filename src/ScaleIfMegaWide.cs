using UnityEngine;

/// <summary>
/// Amplía o reduce la escala de un elemento si se está corriendo en una pantalla tipo MegaWide
/// </summary>
public class ScaleIfMegaWide : MonoBehaviour
{
    /// <summary>
    /// Down divides the scale and Up multiplies it.
    /// </summary>
    private enum eScaleType
    {
        Up,
        Down
    }
    #region Inspector Variables
    [SerializeField]
    private eScaleType _scaleType = eScaleType.Down;

    [SerializeField]
    [Range(0.01f, 2f)]
    private float _resizingFactorMultiplier = 1f;
    #endregion

    #region Events handlers

    void Awake()
    {
        if (MegaWideCompatibility.IsMegaWide())
        {
            // The multiplier scales the factor itself. For example, a factor of 1.2 with a
            // multiplier of 0.5 becomes 0.6, so Down then enlarges the object.
            float megawideResizingFactor = MegaWideCompatibility.GetResizingFactor() * _resizingFactorMultiplier;
            transform.localScale = (_scaleType == eScaleType.Down) ? transform.localScale / megawideResizingFactor : transform.localScale * megawideResizingFactor;
        }
    }
    #endregion
}
