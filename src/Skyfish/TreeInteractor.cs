using UnityEngine;

namespace peldador.Skyfish
{
    /// <summary>
    /// Marks a character as one that trees react to when it walks through them; every Character
    /// adds it to itself.
    /// </summary>
    [DisallowMultipleComponent]
    public class TreeInteractor : MonoBehaviour
    {
    }
}
