// Stand-in for Unity's UI and the engine namespaces that the scripts import but do not use.
namespace UnityEngine.UI
{
    public class Button : MonoBehaviour { }
}

namespace UnityEngine.Events
{
    /// <summary>Placeholder so that the namespace exists.</summary>
    internal static class EventsNamespace { }
}

namespace UnityEngine.Assertions
{
    /// <summary>Placeholder so that the namespace exists.</summary>
    internal static class AssertionsNamespace { }
}
