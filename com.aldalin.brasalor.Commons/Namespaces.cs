// Namespaces the callers import though they use no member of them: one internal marker type each,
// since a namespace without a type does not exist for a referencing assembly.
namespace com.aldalin.deviceservice.Loggers { internal static class NamespaceMarker { } }
namespace com.aldalin.deviceservice.Models.Services { internal static class NamespaceMarker { } }
namespace com.aldalin.deviceservice.Models.Data.DeviceChunks { internal static class NamespaceMarker { } }
namespace com.aldalin.brasalor.Commons { internal static class NamespaceMarker { } }
namespace com.aldalin.brasalor.Commons.Configuration { internal static class NamespaceMarker { } }
namespace com.aldalin.brasalor.Commons.Configuration.Settings.Providers { internal static class NamespaceMarker { } }
namespace com.aldalin.brasalor.Commons.Collections { internal static class NamespaceMarker { } }
namespace com.aldalin.brasalor.Commons.Extensions { internal static class NamespaceMarker { } }
namespace com.aldalin.brasalor.Commons.Exceptions.DeviceDrivers { internal static class NamespaceMarker { } }
namespace com.aldalin.brasalor.Commons.Helpers.Strings { internal static class NamespaceMarker { } }
namespace com.aldalin.brasalor.Commons.Helpers.System { internal static class NamespaceMarker { } }
namespace com.aldalin.brasalor.Commons.Helpers.Serialization { internal static class NamespaceMarker { } }
namespace com.aldalin.brasalor.Commons.Helpers.ExceptionHandlingHelper { internal static class NamespaceMarker { } }
namespace com.aldalin.brasalor.Commons.Reflections.PropertyValues { internal static class NamespaceMarker { } }
