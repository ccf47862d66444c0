// Written: placeholders for namespaces of this part that its files name only in using lines and that no file
// declares (a namespace exists in an assembly only through a type).
// (The using line of PELTELOR.ElreVia.SafetyOnline.SK1.Convert is dropped instead: that namespace would hide System.Convert
// in the SK1 files.)
namespace PELTELOR.ElreVia.SafetyOnline.Helpers { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.SafetyOnline.SafetyParameterEditor { internal static class NamespacePlaceholder { } }
