using UnityEngine;

/// <summary>
/// Incrementa la posición de un elemento si se está corriendo en una pantalla tipo MegaWide
/// </summary>
public class IncPositionIfMegaWide : MonoBehaviour
{
    #region Inspector Variables
    /// <summary>
    /// Se añade a la posición del objeto si estamos en una pantalla MegaWide
    /// </summary>
    [SerializeField]
    private Vector3 _positionIncrementBase;
    #endregion

    #region Events handlers

    /// <summary>
    /// A RectTransform is moved in local space and any other object in world space. The offset
    /// scales with how wide the screen is compared to the maximum factor.
    /// </summary>
    void Awake()
    {
        if (MegaWideCompatibility.IsMegaWide())
        {
            // For example, a factor of 1.21875 gives percent 1 and the full increment, while a
            // factor of 1.1 gives about 0.9 of it.
            Vector3 positionIncrement = _positionIncrementBase * MegaWideCompatibility.GetResizingFactorPercent();
            if (GetComponent<RectTransform>() != null)
            {
                RectTransform thisRect = GetComponent<RectTransform>();
                thisRect.localPosition += positionIncrement;
            }
            else
            {
                transform.position += positionIncrement;
            }

        }
    }
    #endregion
}
