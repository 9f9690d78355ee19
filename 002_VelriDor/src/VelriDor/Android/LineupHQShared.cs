// ParlayIQ's names for the classes it shares with LineupHQ (the referenced JallaTra.Android project): one class each,
// LineupHQ's, so that a login, the user and the analytics are the same in both apps.
global using DataManager = JallaTra.Android.DataManager;
global using EventLogger = JallaTra.Android.EventLogger;
global using LoginFragment = JallaTra.Android.Login.LoginFragment;
global using WebViewFragment = JallaTra.Android.WebViewFragment;

// Namespaces the files import whose classes are LineupHQ's (above) or not used: one internal type each, so that `using X;` compiles.
namespace VelriDor.Android.DataLib { internal static class NamespaceMarker { } }

namespace VelriDor.Android.Classes.UI.WebView { internal static class NamespaceMarker { } }

namespace VelriDor.Android.Extensions { internal static class NamespaceMarker { } }
