using UnityEngine;

namespace peldador.Skyfish.Effects
{
    /// <summary>
    /// The application of the shader modifier will ignore GameObject which 
    /// contains this class and also all its descendants.
    /// </summary>
    public class IgnoreThisAndChildrenFromShaderChanger : MonoBehaviour
    {
    }
}
