// Namespaces the callers import though they use no member of them: one internal marker type each,
// since a namespace without a type does not exist for a referencing assembly.
namespace com.aldalin.neofiscaldriver.ApplicationCommons.Helpers.Converting { internal static class NamespaceMarker { } }
