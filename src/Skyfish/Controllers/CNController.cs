/*
 * Input controller backed by the CnControls virtual joystick library, reading walk and fishing
 * sticks and an attack button. Both offsets are fetched fresh from CnInputManager on each access.
 */
using CnControls;
using UnityEngine;

namespace peldador.Skyfish.Controllers {
    public class CNController: BaseController, IWalkJoystickOwner, IFishingJoystickOwner {
        public Vector2 WalkJoystickOffset {
            get {
                float xAxis = CnInputManager.GetAxis("Horizontal");
                float yAxis = CnInputManager.GetAxis("Vertical");

                return new Vector2(xAxis, yAxis);
            }
        }

        public Vector2 FishingJoystickOffset {
            get {
                float xAxis = CnInputManager.GetAxis("HorizontalFishing");
                float yAxis = CnInputManager.GetAxis("VerticalFishing");

                return new Vector2(xAxis, yAxis);
            }
        }

        /// <summary>
        /// Held and released queries always return false, so callers see only the press reported by
        /// IsMakingCommandDown.
        /// </summary>
        public override bool IsMakingCommand(string commandName) {
            return false;
        }

        public override bool IsMakingCommandUp(string commandName) {
            return false;
        }

        /// <summary>
        /// Only the exact, case-sensitive string ATTACK is mapped, to the Attack button; every
        /// other command name returns false.
        /// </summary>
        public override bool IsMakingCommandDown(string commandName) {
            switch (commandName) {
            case "ATTACK":
                return CnInputManager.GetButtonDown("Attack");
            }

            return false;
        }

        public override bool IsMakingAnyCommandUp(bool ignoreMouse) {
            return false;
        }
    }
}
