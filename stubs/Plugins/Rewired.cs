// Stands in for Rewired (input system): ReInput, Player and its controller helper, controllers, and the
// InputManager prefab component. No devices: actions hold what the host or a test sets, plus what the
// touch custom controller feeds in; each player's state is sampled once per frame by ReInput.UpdateInputSources().
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        static readonly List<Player> sPlayers = new List<Player>();
        static readonly List<CustomController> sCustomControllers = new List<CustomController>();

        public static PlayerHelper players { get; } = new PlayerHelper();
        public static event Action InputSourceUpdateEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

        public class PlayerHelper
        {
            /// <summary>Null while no InputManager is awake, or for an unknown id.</summary>
            public Player GetPlayer(int playerId) => playerId >= 0 && playerId < sPlayers.Count ? sPlayers[playerId] : null;
        }

        /// <summary>
        /// Stand-in: the host calls this once per frame, after Time.frameCount has advanced and before
        /// the scripts' Update. It raises InputSourceUpdateEvent, then samples every player's actions, so
        /// GetButtonDown/Up are the edges between two calls.
        /// </summary>
        public static void UpdateInputSources()
        {
            if (sPlayers.Count == 0) return;
            InputSourceUpdateEvent?.Invoke();
            foreach (var p in sPlayers) p.Sample();
        }

        /// <summary>Stand-in: plugs in a gamepad, assigns it to player 0 and raises ControllerConnectedEvent.</summary>
        public static Joystick ConnectJoystick(string name) => Connect(new Joystick(name));

        /// <summary>Stand-in: plugs in the mouse, assigns it to player 0 and raises ControllerConnectedEvent.</summary>
        public static Mouse ConnectMouse() => Connect(new Mouse());

        /// <summary>Stand-in: unplugs a controller (isConnected false, removed from every player) and raises ControllerDisconnectedEvent.</summary>
        public static void DisconnectController(Controller controller)
        {
            controller.isConnected = false;
            foreach (var p in sPlayers) p.controllers.RemoveController(controller);
            ControllerDisconnectedEvent?.Invoke(new ControllerStatusChangedEventArgs());
        }

        static T Connect<T>(T controller) where T : Controller
        {
            players.GetPlayer(0)?.controllers.AddController(controller, true);
            ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs());
            return controller;
        }

        internal static void Start(CustomController touchController)
        {
            var player = new Player();
            sPlayers.Add(player);
            sCustomControllers.Add(touchController);
            player.controllers.AddController(touchController, false);
        }

        internal static void Stop()
        {
            sPlayers.Clear();
            sCustomControllers.Clear();
            InputSourceUpdateEvent = null;
            ControllerConnectedEvent = null;
            ControllerDisconnectedEvent = null;
        }

        internal static IEnumerable<Player> AllPlayers => sPlayers;
        internal static IEnumerable<CustomController> AllCustomControllers => sCustomControllers;
    }

    public class Player
    {
        readonly Dictionary<int, float> mSetAxes = new Dictionary<int, float>();
        readonly HashSet<int> mSetButtons = new HashSet<int>();
        Dictionary<int, float> mAxes = new Dictionary<int, float>();
        HashSet<int> mHeld = new HashSet<int>(), mPrevHeld = new HashSet<int>();

        public ControllerHelper controllers { get; }

        internal Player() { controllers = new ControllerHelper(this); }

        public float GetAxis(int actionId) => mAxes.TryGetValue(actionId, out float v) ? v : 0f;
        public bool GetButtonDown(int actionId) => mHeld.Contains(actionId) && !mPrevHeld.Contains(actionId);
        public bool GetButtonUp(int actionId) => !mHeld.Contains(actionId) && mPrevHeld.Contains(actionId);
        public bool GetAnyButtonUp() => mPrevHeld.Any(id => !mHeld.Contains(id));

        /// <summary>Stand-in: holds an action's axis value from the next sample on, until set again.</summary>
        public void SetAxis(int actionId, float value) { mSetAxes[actionId] = value; }

        /// <summary>Stand-in: holds an action's button pressed (or released) from the next sample on, until set again.</summary>
        public void SetButton(int actionId, bool pressed) { if (pressed) mSetButtons.Add(actionId); else mSetButtons.Remove(actionId); }

        internal void Sample()
        {
            mPrevHeld = mHeld;
            mHeld = new HashSet<int>(mSetButtons);
            mAxes = new Dictionary<int, float>(mSetAxes);
            // Assigned custom controllers feed their mapped elements; the largest deflection wins.
            foreach (var c in controllers.All.OfType<CustomController>())
            {
                foreach (var a in c.Axes)
                    if (c.Map.TryGetValue(a.Key, out int id) && (!mAxes.TryGetValue(id, out float v) || Math.Abs(a.Value) > Math.Abs(v)))
                        mAxes[id] = a.Value;
                foreach (var b in c.Buttons)
                    if (b.Value && c.Map.TryGetValue(b.Key, out int id)) mHeld.Add(id);
            }
        }

        public class ControllerHelper
        {
            readonly Player mOwner;
            readonly List<Controller> mControllers = new List<Controller>();

            internal ControllerHelper(Player owner) { mOwner = owner; }
            internal IEnumerable<Controller> All => mControllers;

            public int joystickCount => mControllers.OfType<Joystick>().Count();
            public int customControllerCount => mControllers.OfType<CustomController>().Count();
            public bool hasMouse => Mouse != null;
            public IList<Joystick> Joysticks => mControllers.OfType<Joystick>().ToList().AsReadOnly();
            public Mouse Mouse => mControllers.OfType<Mouse>().FirstOrDefault();

            /// <summary>First controller of type T with the tag assigned to this player, else any custom controller of ReInput's with it.</summary>
            public T GetControllerWithTag<T>(string tag) where T : Controller =>
                mControllers.OfType<T>().FirstOrDefault(c => c.tag == tag) ?? ReInput.AllCustomControllers.OfType<T>().FirstOrDefault(c => c.tag == tag);

            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                if (controller == null) return;
                if (removeFromOtherPlayers)
                    foreach (var p in ReInput.AllPlayers) if (p != mOwner) p.controllers.RemoveController(controller);
                if (!mControllers.Contains(controller)) mControllers.Add(controller);
            }

            public void RemoveController(Controller controller) { mControllers.Remove(controller); }
        }
    }

    public class Controller
    {
        public string name { get; }
        public string tag { get; }
        public bool isConnected { get; internal set; } = true;

        internal Controller(string name, string tag) { this.name = name; this.tag = tag; }
    }

    public class Joystick : Controller
    {
        bool mAnyButton;
        internal Joystick(string name) : base(name, null) { }

        public bool GetAnyButton() => mAnyButton;

        /// <summary>Stand-in: holds whether any of the gamepad's buttons is pressed.</summary>
        public void SetAnyButton(bool pressed) { mAnyButton = pressed; }
    }

    public class Mouse : Controller
    {
        internal Mouse() : base("Mouse", null) { }
    }

    public class CustomController : Controller
    {
        internal readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        internal readonly Dictionary<string, bool> Buttons = new Dictionary<string, bool>();
        internal readonly Dictionary<string, int> Map;

        internal CustomController(string name, string tag, Dictionary<string, int> elementToAction) : base(name, tag) { Map = elementToAction; }

        public void SetAxisValue(string axisName, float value) { Axes[axisName] = value; }
        public void SetButtonValue(string buttonName, bool value) { Buttons[buttonName] = value; }
    }

    public class ControllerStatusChangedEventArgs : EventArgs { }

    /// <summary>
    /// The Rewired Input Manager prefab's component: when it awakes it starts ReInput with the prefab's
    /// setup (player 0, holding the touch custom controller), is kept across scene loads, and a second one
    /// destroys itself. Destroying the live one shuts ReInput down (players, controllers and event handlers).
    /// </summary>
    public class InputManager : MonoBehaviour
    {
        static InputManager sLive;

        // The prefab's custom controller: element names as RewiredController writes them, mapped to the
        // action ids it reads (walk 0/1, fishing 2/3, attack 4).
        static Dictionary<string, int> TouchMap() => new Dictionary<string, int>
            { { "LeftAxisX", 0 }, { "LeftAxisY", 1 }, { "RightAxisX", 2 }, { "RightAxisY", 3 }, { "DefaultButton", 4 } };

        void Awake()
        {
            if (sLive != null) { Destroy(gameObject); return; }
            sLive = this;
            DontDestroyOnLoad(gameObject);
            ReInput.Start(new CustomController("Touch Controller", "TouchController", TouchMap()));
        }

        void OnDestroy()
        {
            if (!ReferenceEquals(sLive, this)) return;
            sLive = null;
            ReInput.Stop();
        }
    }
}
