/*
 * Abstract input contract: subclasses answer per-command queries by name, and whether any command
 * was released, optionally ignoring mouse input.
 */
namespace peldador.Skyfish.Controllers {
    public abstract class BaseController {
        public abstract bool IsMakingCommand(string commandName);

        public abstract bool IsMakingCommandUp(string commandName);

        public abstract bool IsMakingCommandDown(string commandName);

        public abstract bool IsMakingAnyCommandUp(bool ignoreMouse);
    }
}
