/*
 * Keeps one static registry of input controllers and answers command queries by polling each of
 * them. A command counts as made when any registered controller reports it.
 */
using System.Collections.Generic;
using peldador.Utils;

namespace peldador.Skyfish.Controllers
{
    public static class ControllerManager
    {
        /// <summary>
        /// Shared by every caller for the program's lifetime. No member of this class removes
        /// entries, and adding the same controller twice keeps both.
        /// </summary>
        private static List<BaseController> sControllers = new List<BaseController>();

        /// <summary>
        /// Returns the first registered controller whose runtime type is T or derives from T, found
        /// with the First helper from peldador.Utils and cast to T.
        /// </summary>
        public static T GetController<T>() where T : BaseController
        {
            return (T)sControllers.First(controller => controller is T);
        }

        public static void AddController(BaseController controller)
        {
            sControllers.Add(controller);
        }

        public static bool TestCommand(string commandName)
        {
            bool isMakingCommand = false;

            // The loop does not stop at the first match, so every controller is polled on each
            // call. The result is an OR over all of them, and it is false when none are
            // registered.
            foreach(var controller in sControllers)
            {
                if(controller.IsMakingCommand(commandName))
                {
                    isMakingCommand = true;
                }
            }

            return isMakingCommand;
        }

        public static bool TestCommandUp(string commandName)
        {
            bool isMakingCommand = false;

            foreach (var controller in sControllers)
            {
                if (controller.IsMakingCommandUp(commandName))
                {
                    isMakingCommand = true;
                }
            }

            return isMakingCommand;
        }

        public static bool TestCommandDown(string commandName)
        {
            bool isMakingCommand = false;

            foreach (var controller in sControllers)
            {
                if (controller.IsMakingCommandDown(commandName))
                {
                    isMakingCommand = true;
                }
            }

            return isMakingCommand;
        }

        /// <summary>
        /// ignoreMouse is passed unchanged to each controller, which decides what counts as a mouse
        /// release.
        /// </summary>
        public static bool TestAnyCommandUp(bool ignoreMouse = false)
        {
            bool isMakingCommand = false;

            foreach (var controller in sControllers)
            {
                if (controller.IsMakingAnyCommandUp(ignoreMouse))
                {
                    isMakingCommand = true;
                }
            }

            return isMakingCommand;
        }

    }
}
