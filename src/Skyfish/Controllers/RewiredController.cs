/*
 * Adapts Rewired input for player 0 to the game's command queries and to the walk and fishing
 * joystick interfaces. The constructor subscribes to Rewired events, finds a tagged custom
 * controller and decides whether touch input needs it. On each input-source update, the on-screen
 * CnControls values are copied into that custom controller, so touch input drives the same Rewired
 * actions as a gamepad. Command names map to fixed action ids in switch statements, and the
 * joystick properties read axes directly.
 */
using UnityEngine;
using Rewired;
using peldador.Utils;

namespace peldador.Skyfish.Controllers
{
    public class RewiredController : BaseController, IWalkJoystickOwner, IFishingJoystickOwner
    {
        private const int APPLE_TV_CONTROLLER_ID = 114;
        /// <summary>
        /// Substring that IsAppleTVJoystick looks for in a joystick's name.
        /// </summary>
        private const string APPLE_TV_IDENTIFIER = "Siri";
        /// <summary>
        /// Tag the constructor uses to find the custom controller that carries touch input.
        /// </summary>
        private const string CUSTOM_CONTROLLER_TAG = "TouchController";

        /// <summary>
        /// Rewired action ids. They must match the actions defined in the Rewired input manager
        /// data. Ids 5, 7 to 9 and 17 are not read by this class.
        /// </summary>
        private const int WALK_HORIZONTAL_ACTION = 0;
        private const int WALK_VERTICAL_ACTION = 1;
        private const int FISH_HORIZONTAL_ACTION = 2;
        private const int FISH_VERTICAL_ACTION = 3;
        private const int ATTACK_ACTION = 4;
        private const int AIM_ACTION = 6;
        private const int COMMIT_ACTION = 10;
        private const int BACK_ACTION = 11;
        private const int PAUSE_ACTION = 12;
        private const int UP_ACTION = 13;
        private const int DOWN_ACTION = 14;
        private const int RIGHT_ACTION = 15;
        private const int LEFT_ACTION = 16;
        private const int TAB_BACK_ACTION = 18;
        private const int TAB_NEXT_ACTION = 19;
        private const int SETTINGS_ACTION = 20;
        private const int X_TO_PLAY_ACTION = 21;
        private const int ANY_GAMEPAD_BUTTON_ACTION = 22;
        private const int CANCEL_CAST_ACTION = 23;

        /// <summary>
        /// Rewired player 0. All axes, buttons and controller assignments in this class are read
        /// from or applied to it.
        /// </summary>
        private Player mPlayer;
        /// <summary>
        /// Custom controller filled by OnInputSourceUpdateEvent, then assigned to the player or
        /// removed from it by EvaluateTouchNecessity.
        /// </summary>
        private CustomController mCustomController;

        /// <summary>
        /// ReInput must already be set up, since its players are read here. The custom controller
        /// is fetched before EvaluateTouchNecessity runs, because that method adds or removes it.
        /// </summary>
        public RewiredController()
        {
            mPlayer = ReInput.players.GetPlayer(0);

            ReInput.InputSourceUpdateEvent += OnInputSourceUpdateEvent;
            ReInput.ControllerConnectedEvent += OnControllerConnectedEvent;
            ReInput.ControllerDisconnectedEvent += OnControllerDisconnectedEvent;

            mCustomController = mPlayer.controllers.GetControllerWithTag<CustomController>(CUSTOM_CONTROLLER_TAG);

            EvaluateTouchNecessity();
        }

        /// <summary>
        /// Reads both walk axes on every access and caches nothing.
        /// </summary>
        public Vector2 WalkJoystickOffset
        {
            get
            {
                var x = mPlayer.GetAxis(WALK_HORIZONTAL_ACTION);
                var y = mPlayer.GetAxis(WALK_VERTICAL_ACTION);

                return new Vector2(x, y);
            }
        }

        public Vector2 FishingJoystickOffset
        {
            get
            {
                var x = mPlayer.GetAxis(FISH_HORIZONTAL_ACTION);
                var y = mPlayer.GetAxis(FISH_VERTICAL_ACTION);

                return new Vector2(x, y);
            }
        }

        /// <summary>
        /// True only when a joystick is assigned and the saved touch-movement setting is Gamepad. A
        /// connected gamepad under any other setting counts as no joystick, which pushes
        /// EvaluateTouchNecessity toward touch input.
        /// </summary>
        public bool HasJoystickAssigned
        {
            get
            {
                return mPlayer.controllers.joystickCount > 0 && SaveManager.GetCurrentTouchMovementControllerType() == TouchMovementControllerTypes.Gamepad;
            }
        }

        /// <summary>
        /// Requires exactly one joystick whose name contains the Apple TV identifier. With two
        /// joysticks it is false, even if one of them is the remote.
        /// </summary>
        public bool HasOnlyAppleTVJoystickAssigned
        {
            get { return mPlayer.controllers.joystickCount == 1 && IsAppleTVJoystick(mPlayer.controllers.Joysticks.First()); }
        }

        // While the above property returns if any joysticks were assigned, this one returns if a Custom Controller (the Touch one) was assigned
        public bool HasCustomControllerAssigned
        {
            get
            {
                return mPlayer.controllers.customControllerCount > 0;
            }
        }

        /// <summary>
        /// Needs a mouse assigned to the player and that mouse reporting as connected.
        /// </summary>
        public bool HasMouseAssigned
        {
            get 
            {
                return mPlayer.controllers.hasMouse && mPlayer.controllers.Mouse.isConnected;
            }
        }

        private bool IsAppleTVJoystick(Rewired.Joystick joystick)
        {
            return joystick.name.Contains(APPLE_TV_IDENTIFIER);
        }

        private void OnControllerConnectedEvent(ControllerStatusChangedEventArgs obj)
        {
            EvaluateTouchNecessity();
        }

        private void OnControllerDisconnectedEvent(ControllerStatusChangedEventArgs obj)
        {
            EvaluateTouchNecessity();
        }

        /// <summary>
        /// Runs on each Rewired input-source update, and only while the custom controller is
        /// connected. The element names used here must match those defined on the custom
        /// controller, or the values go nowhere.
        /// </summary>
        private void OnInputSourceUpdateEvent()
        {
            if(mCustomController.isConnected)
            {
                // The custom button receives the press-frame value of the on-screen Attack button,
                // not its held state.
                mCustomController.SetButtonValue("DefaultButton", CnControls.CnInputManager.GetButtonDown("Attack"));

                mCustomController.SetAxisValue("LeftAxisX", CnControls.CnInputManager.GetAxis("Horizontal"));
                mCustomController.SetAxisValue("LeftAxisY", CnControls.CnInputManager.GetAxis("Vertical"));
                mCustomController.SetAxisValue("RightAxisX", CnControls.CnInputManager.GetAxis("HorizontalFishing"));
                mCustomController.SetAxisValue("RightAxisY", CnControls.CnInputManager.GetAxis("VerticalFishing"));
            }
        }

        /// <summary>
        /// Handheld devices always get touch input. Other devices get it only when they have
        /// neither a mouse nor a qualifying joystick. Example: a desktop with no mouse and a
        /// gamepad whose saved setting is not Gamepad counts as a touch device. This runs from the
        /// constructor and again on every connect or disconnect.
        /// </summary>
        private void EvaluateTouchNecessity()
        {
            bool isTouchDevice = SystemInfo.deviceType == DeviceType.Handheld || (!HasMouseAssigned && !HasJoystickAssigned);

            if (isTouchDevice)
            {
                mPlayer.controllers.AddController(mCustomController, false);
            }
            else
            {
                mPlayer.controllers.RemoveController(mCustomController);
            }
        }

        /// <summary>
        /// Takes the first joystick whose name matches and reports whether any of its buttons is
        /// currently held.
        /// </summary>
        public bool IsAppleTVAiming()
        {
            var appleTVController = mPlayer.controllers.Joysticks.First(IsAppleTVJoystick);
            return appleTVController != null && appleTVController.GetAnyButton();
        }

        /// <summary>
        /// Held state is not mapped for this controller, so every command name returns false here.
        /// Only the down and up variants read Rewired.
        /// </summary>
        public override bool IsMakingCommand(string commandName)
        {
            return false;
        }

        /// <summary>
        /// Maps a command name to its action id and returns Rewired's press for this frame. Names
        /// are case-sensitive, and an unknown name returns false.
        /// </summary>
        public override bool IsMakingCommandDown(string commandName)
        {
            switch (commandName)
            {
                case "ATTACK":
                    return mPlayer.GetButtonDown(ATTACK_ACTION);
                case "AIM":
                    return mPlayer.GetButtonDown(AIM_ACTION);
                case "PAUSE":
                    return mPlayer.GetButtonDown(PAUSE_ACTION);
                case "BACK":
                    return mPlayer.GetButtonDown(BACK_ACTION);
                case "COMMIT":
                    return mPlayer.GetButtonDown(COMMIT_ACTION);

                case "UP":
                    return mPlayer.GetButtonDown(UP_ACTION);
                case "DOWN":
                    return mPlayer.GetButtonDown(DOWN_ACTION);
                case "RIGHT":
                    return mPlayer.GetButtonDown(RIGHT_ACTION);
                case "LEFT":
                    return mPlayer.GetButtonDown(LEFT_ACTION);
                case "TAB_BACK":
                    return mPlayer.GetButtonDown(TAB_BACK_ACTION);
                case "TAB_NEXT":
                    return mPlayer.GetButtonDown(TAB_NEXT_ACTION);
                case "SETTINGS":
                    return mPlayer.GetButtonDown(SETTINGS_ACTION);

                case "X_TO_PLAY":
                    return mPlayer.GetButtonDown(X_TO_PLAY_ACTION);
                case "ANY_GAMEPAD_BTN":
                    return mPlayer.GetButtonDown(ANY_GAMEPAD_BUTTON_ACTION);
                case "CANCEL_CAST":
                    return mPlayer.GetButtonDown(CANCEL_CAST_ACTION);
            }

            return false;
        }

        /// <summary>
        /// Uses the same mapping as IsMakingCommandDown but for release. ATTACK has no case here,
        /// so its release reads false.
        /// </summary>
        public override bool IsMakingCommandUp(string commandName)
        {
            switch (commandName)
            {
                case "AIM":
                    return mPlayer.GetButtonUp(AIM_ACTION);
                case "PAUSE":
                    return mPlayer.GetButtonUp(PAUSE_ACTION);
                case "BACK":
                    return mPlayer.GetButtonUp(BACK_ACTION);
                case "COMMIT":
                    return mPlayer.GetButtonUp(COMMIT_ACTION);

                case "UP":
                    return mPlayer.GetButtonUp(UP_ACTION);
                case "DOWN":
                    return mPlayer.GetButtonUp(DOWN_ACTION);
                case "RIGHT":
                    return mPlayer.GetButtonUp(RIGHT_ACTION);
                case "LEFT":
                    return mPlayer.GetButtonUp(LEFT_ACTION);
                case "TAB_BACK":
                    return mPlayer.GetButtonUp(TAB_BACK_ACTION);
                case "TAB_NEXT":
                    return mPlayer.GetButtonUp(TAB_NEXT_ACTION);
                case "SETTINGS":
                    return mPlayer.GetButtonUp(SETTINGS_ACTION);

                case "X_TO_PLAY":
                    return mPlayer.GetButtonUp(X_TO_PLAY_ACTION);
                case "ANY_GAMEPAD_BTN":
                    return mPlayer.GetButtonUp(ANY_GAMEPAD_BUTTON_ACTION);
                case "CANCEL_CAST":
                    return mPlayer.GetButtonUp(CANCEL_CAST_ACTION);
            }

            return false;
        }

        /// <summary>
        /// With ignoreMouse set, a release counts only when no Unity mouse button 0, 1 or 2 was
        /// released in the same frame. A key released in the same frame as a mouse click is
        /// therefore ignored as well.
        /// </summary>
        public override bool IsMakingAnyCommandUp(bool ignoreMouse)
        {
            if (ignoreMouse)
            {
                return mPlayer.GetAnyButtonUp() && 
                    !Input.GetMouseButtonUp(0) && 
                    !Input.GetMouseButtonUp(1) && 
                    !Input.GetMouseButtonUp(2);
            }

            return mPlayer.GetAnyButtonUp();
        }
    }
}
