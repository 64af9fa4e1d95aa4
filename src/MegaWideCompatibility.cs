using UnityEngine;

/// <summary>
/// Compares the screen aspect with 16:9. For example, a 2340x1080 screen has aspect 2.1667, which
/// gives a factor of about 1.219.
/// </summary>
public static class MegaWideCompatibility
{
    #region Constants
    /// <summary>
    /// Es el factor de resizing máximo que tenemos en nuestro juego (un pocillo más grande de lo que tenemos)
    /// </summary>
    public const float MAX_RESIZING_FACTOR = 1.21875f;
    #endregion

    #region Methods

    public static void ChangeOrthoSizeIfMegaWide(Camera camera)
    {
        if (MegaWideCompatibility.IsMegaWide())
        {
            // A factor above 1 shrinks the ortho size, for example 5 becomes about 4.1 at a factor
            // of 1.219.
            camera.orthographicSize /= MegaWideCompatibility.GetResizingFactor();
        }
    }

    public static float GetResizingFactor()
    {
        const float WIDESCREEN_ASPECT = 1.7777778f;
        return ((float)Screen.width / Screen.height) / WIDESCREEN_ASPECT;
    }

    public static float GetResizingFactorPercent()
    {
        return GetResizingFactor() / MAX_RESIZING_FACTOR;
    }

    /// <summary>
    /// Dice si la pantalla del terminal es MegaWide o no
    /// </summary>
    /// <returns></returns>
    public static bool IsMegaWide()
    {
        // Screens up to 1% wider than 16:9, and every narrower screen, count as not MegaWide.
        return ((GetResizingFactor() - 1) > 0.01f);
    }
    #endregion
}
