using UnityEngine;

namespace peldador.Skyfish
{
    /// <summary>
    /// Marks a character as one that bushes react to when it walks through them; every Character
    /// adds it to itself.
    /// </summary>
    [DisallowMultipleComponent]
    public class BushInteractor : MonoBehaviour
    {
    }
}
