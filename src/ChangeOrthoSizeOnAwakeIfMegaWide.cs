using UnityEngine;

/// <summary>
/// Modifica el Ortho Size de una cámara si se está corriendo en una pantalla tipo MegaWide
/// </summary>
public class ChangeOrthoSizeOnAwakeIfMegaWide : MonoBehaviour
{
    #region Events handlers

    /// <summary>
    /// The camera's ortho size is divided once, in Awake. A camera without a Camera component fails
    /// here.
    /// </summary>
    void Awake()
    {
        if (MegaWideCompatibility.IsMegaWide())
        {
            Camera camera = GetComponent<Camera>();
            MegaWideCompatibility.ChangeOrthoSizeIfMegaWide(camera);
        }
    }
    #endregion
}
