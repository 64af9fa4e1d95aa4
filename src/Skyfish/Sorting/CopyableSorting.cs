/*
 * Has no behaviour: its Start and Update bodies are empty.
 */
using UnityEngine;

namespace peldador.Skyfish.Sorting
{
    public class CopyableSorting : MonoBehaviour
    {
        void Start()
        {

        }

        void Update()
        {

        }
    }
}
