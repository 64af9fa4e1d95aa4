// Stands in for the namespaces Zios (a Unity utility framework) and S (unidentified), which
// src/Utils/GameTimeScheduler.cs and NextFrameScheduler.cs import but take no type from: a namespace
// exists only if it declares a type, so each holds one unused internal placeholder for the `using` to compile.
namespace Zios { internal static class ZiosPlaceholder { } }
namespace S { internal static class SPlaceholder { } }
