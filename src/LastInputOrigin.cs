/*
 * Keeps one persistent object that records whether the last input came from a gamepad. The
 * starting value depends on whether a joystick is assigned, and the value switches to gamepad
 * whenever any gamepad button is released, which also saves that choice.
 */
using peldador.Skyfish;
using peldador.Skyfish.Controllers;
using UnityEngine;

public class LastInputOrigin : MonoBehaviour {
    public enum eInputOrigin {
        Gamepad,
        Mouse,
        Touch,
    }

    /// <summary>
    /// Runs on first access to any static member, so Instance exists before it is read.
    /// </summary>
    static LastInputOrigin() {
        Instance = new GameObject("LastInputOrigin").AddComponent<LastInputOrigin>();
    }

    public static LastInputOrigin Instance { get; private set; }

    public eInputOrigin LastInput { get; private set; }

    private void Awake() {
        DontDestroyOnLoad(this);

        LastInput = ControllerManager.GetController<RewiredController>().HasJoystickAssigned ? eInputOrigin.Gamepad : eInputOrigin.Touch;
    }
    
    private void Update() {
        if (ControllerManager.TestCommandUp("ANY_GAMEPAD_BTN")) {
            LastInput = eInputOrigin.Gamepad;
            SaveManager.SetCurrentTouchMovementControllerType(TouchMovementControllerTypes.Gamepad);
        }
        
    }
}
