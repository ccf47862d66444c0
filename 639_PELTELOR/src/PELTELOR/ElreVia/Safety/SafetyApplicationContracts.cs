// The safety application's own contracts that its objects, editors and pages name and no part declares: written
// from their callers, with only the members they call (the logical I/O mapping and parameter objects and their
// entries, the NVL network configuration, the application's logical I/O code manager).
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.Safety
{
   public interface ISafetyLogicalIOCodeManager
   {
      ISafetyMappingObject GetSafetyMappingObject(System.Guid guidDevObject);
      ISafetyMappingObject SetSafetyMappingObject(ISafetyMappingObject mappingObj, System.Guid guidDevObject);
      ISafetyCommunicationParametersObject GetSafetyCommParameterObject(System.Guid guidDevObject);
      ISafetyCommunicationParametersObject SetSafetyCommParameterObject(ISafetyCommunicationParametersObject paramObj, System.Guid guidDevObject);
   }
   public interface ISafetyAppearanceManager { }
   public interface ISafetyGVLObject : ISafetyCodeObject, System.ICloneable
   {
      ISafetyVarDeclObject Interface { get; }
      void CommitObjectChange();
      event EmbeddedObjectChangedEventHandler IFChanged;
   }

   /// <summary>The communication (protocol) parameters of a logical I/O object.</summary>
   public interface ISafetyCommunicationParametersObject
   {
      List<ISafetyLogicalIOParamEntry> TableEntries { get; }
   }

   /// <summary>One line of a logical I/O object's mapping table.</summary>
   public interface ISafetyLogicalIOMappingEntry : ISafetyTableEntry
   {

      bool IsRootEntry { get; }

      List<ISafetyLogicalIOMappingEntry> Children { get; }

      string MappingVariable { get; }

      string MappingChannel { get; }

      string MappingType { get; }
   }

   public interface ISafetyLogicalIOMappingEntry3 : ISafetyLogicalIOMappingEntry
   {
      string MappingUnit { get; }

      string MappingComment { get; }

      string MappingUserComment { get; }
   }

   /// <summary>One line of a logical I/O object's parameter table.</summary>
   public interface ISafetyLogicalIOParamEntry : ISafetyTableEntry
   {

      string ParameterName { get; }

      string ParameterValue { get; }

      bool ShowEntry { get; }

      bool ReadOnly { get; }

      string ParameterSymbolicValue { get; }

      List<string> SymbolicValues { get; }

      string ParameterComment { get; }

      string ParameterUnit { get; }
   }

   public interface ISafetyLogicalIOParamEntry2 : ISafetyLogicalIOParamEntry { }

   /// <summary>The mapping of a logical I/O object: its stack, instances and mapping table.</summary>
   public interface ISafetyMappingObject : ISafetyCodeObject, System.ICloneable
   {
      string StackName { get; }

      string StackType { get; }

      List<string> InstanceTypes { get; }

      List<string> InstanceNames { get; }

      List<ISafetyLogicalIOMappingEntry> TableEntries { get; }
   }

   public interface ISafetyMappingObject2 : ISafetyMappingObject { }
   public interface ISafetyMappingObject3 : ISafetyMappingObject2 { }
   public interface ISafetyMappingObject4 : ISafetyMappingObject3 { }

   public interface ISafetyMappingObject5 : ISafetyMappingObject4
   {
      void SetNewMappingType(long lEntryId, string newType);
   }

   public interface ISafetyMappingObject6 : ISafetyMappingObject5, ISafetyCodeObject
   {
      IConnectorEditor ConnEditor { get; set; }

      void CreateMapping(long lEntryId, string stMappingVariable);

      void RemoveMapping(long lEntryId);

      void ResetMapping();

      void SetMappingTypeSafeUnsafe(long lEntryId, bool safe);

      void SetMappingUserComment(long lEntryId, string stUserComment);

      List<List<string>> MappingForPrinting { get; }

      List<List<string>> InstancesForPrinting { get; }
   }

   public interface ILogicalObjectRequired { }

   /// <summary>The even and odd list identifiers of a safety network variable list.</summary>
   public interface INetVarListIdentifierPair
   {
      string ListIdentifierEven { get; }

      string ListIdentifierOdd { get; }
   }

   public interface INetVarNetworkConfigItem { }
   public delegate void CodeObjectChangedEventHandler(object sender, CodeObjectChangedEventArgs e);
   public class CodeObjectChangedEventArgs : System.EventArgs
   {
      public CodeObjectChangedEventArgs(ISafetyCodeObject oldCodeObject, bool bErrorOccured)
      {
         OldCodeObject = oldCodeObject;
         ErrorOccured = bErrorOccured;
      }

      /// <summary>The object as it was before the change.</summary>
      public ISafetyCodeObject OldCodeObject { get; private set; }

      /// <summary>Whether the change failed.</summary>
      public bool ErrorOccured { get; private set; }
   }
}

namespace PELTELOR.ElreVia.SafetyChecker
{
   public interface ISafetyCodeProvider { }
   public interface ISafetyCodeProvider2 : ISafetyCodeProvider { }
}
