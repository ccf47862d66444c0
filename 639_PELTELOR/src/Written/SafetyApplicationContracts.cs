// The safety application's own contracts that its objects, editors and pages name and no part declares: written
// from their callers, with only the members they call.
namespace PELTELOR.ElreVia.Safety
{
   public interface ISafetyLogicalIOCodeManager { }
   public interface ISafetyAppearanceManager { }
   public interface ISafetyGVLObject { }
   public interface ISafetyCommunicationParametersObject { }
   public interface ISafetyLogicalIOMappingEntry { }
   public interface ISafetyLogicalIOMappingEntry3 : ISafetyLogicalIOMappingEntry { }
   public interface ISafetyLogicalIOParamEntry { }
   public interface ISafetyLogicalIOParamEntry2 : ISafetyLogicalIOParamEntry { }
   public interface ISafetyMappingObject { }
   public interface ISafetyMappingObject2 : ISafetyMappingObject { }
   public interface ISafetyMappingObject3 : ISafetyMappingObject2 { }
   public interface ISafetyMappingObject4 : ISafetyMappingObject3 { }
   public interface ISafetyMappingObject5 : ISafetyMappingObject4 { }
   public interface ISafetyMappingObject6 : ISafetyMappingObject5 { }
   public interface ILogicalObjectRequired { }
   public interface INetVarListIdentifierPair { }
   public interface INetVarNetworkConfigItem { }
   public delegate void CodeObjectChangedEventHandler(object sender, CodeObjectChangedEventArgs e);
   public class CodeObjectChangedEventArgs : System.EventArgs { }
}

namespace PELTELOR.ElreVia.SafetyChecker
{
   public interface ISafetyCodeProvider { }
   public interface ISafetyCodeProvider2 : ISafetyCodeProvider { }
}
