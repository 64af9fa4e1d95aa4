/*
 * Loads the Rewired input manager prefab from Resources and instantiates it into the scene, which
 * has to happen before code such as RewiredController reads ReInput.
 */
using Rewired;
using UnityEngine;

namespace peldador.Skyfish.Controllers
{
    public static class RewiredInitializer
    {
        private static string PREFAB_PATH = "Controllers/RewiredInputManager";

        public static void Initialize()
        {
            InputManager manager = Resources.Load<InputManager>(PREFAB_PATH);

            Object.Instantiate(manager);
        }
    }
}
