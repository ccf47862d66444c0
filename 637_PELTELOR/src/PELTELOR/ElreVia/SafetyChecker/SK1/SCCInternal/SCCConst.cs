// The checker's constants that its language service passes on: the message key given when a name meant for a
// static variable is no identifier.
namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
   internal static class SCCConst
   {
      internal const string BASTYP_STATIC = "BASTYP_STATIC";
   }
}
