// Stands in for namespaces the app imports (a using line) but takes nothing from: Android.Database.Sqlite,
// Android.Gms.Ads.Formats, Android.Gms.Ads.Purchase, Android.Media, Android.Provider, Android.Renderscripts,
// Android.Support.V4.Content, Android.Text.Method, Android.Text.Style, Android.Webkit, the chart library's
// Chart.Droid and the .NET Framework's System.Web.Services. A namespace only reaches another assembly through a
// type declared in it, so each holds one internal, unused marker type; that lets each using line compile.
namespace Android.Database.Sqlite { internal static class NamespaceMarker { } }
namespace Android.Gms.Ads.Formats { internal static class NamespaceMarker { } }
namespace Android.Gms.Ads.Purchase { internal static class NamespaceMarker { } }
namespace Android.Media { internal static class NamespaceMarker { } }
namespace Android.Provider { internal static class NamespaceMarker { } }
namespace Android.Renderscripts { internal static class NamespaceMarker { } }
namespace Android.Support.V4.Content { internal static class NamespaceMarker { } }
namespace Android.Text.Method { internal static class NamespaceMarker { } }
namespace Android.Text.Style { internal static class NamespaceMarker { } }
namespace Android.Webkit { internal static class NamespaceMarker { } }
namespace Chart.Droid { internal static class NamespaceMarker { } }
namespace System.Web.Services { internal static class NamespaceMarker { } }
