/*
 * Holds two expression strings that name alarm counter variables in a PLC application, one for
 * active alarm transitions and one for stored historic alarms. The internal constructor fills both
 * from an application name, while the public one leaves both empty until they are set.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
   [TypeGuid("{D7F8591A-EF3F-46FD-BDF0-C41F4B929E14}")]
   [StorageVersion("3.5.16.0")]
   public class SymbolicTrasnsitionInfo : GenericObject2, IAlarmStateTransitionInfo
   {
      private const string GLOBAL_TRANSITION_COUNTER_VARIABLE = "{0}.AlarmManager.AlarmGlobals.g_diAlarmStateTransitionCounter";
      private const string ALARM_STORAGE_COUNTER_VARIABLE = "{0}.AlarmManager.AlarmGlobals.g_diAlarmStorageCounter";

      public SymbolicTrasnsitionInfo() { }

      /// <summary>
      /// Inserts appName at {0}. For appName "App", ExprHistoric becomes
      /// App.AlarmManager.AlarmGlobals.g_diAlarmStorageCounter and ExprActive becomes the matching
      /// g_diAlarmStateTransitionCounter path.
      /// </summary>
      internal SymbolicTrasnsitionInfo(string appName)
      {
         _stExprHistoric = string.Format(ALARM_STORAGE_COUNTER_VARIABLE, appName);
         _stExprActive   = string.Format(GLOBAL_TRANSITION_COUNTER_VARIABLE, appName);
      }

      [DefaultDuplicationAttribute(DuplicationMethod.Reset), 
      DefaultSerializationAttribute("ExprActive"), 
      StorageVersion("3.5.16.0"), StorageDefaultValue("")]
      private string _stExprActive = string.Empty;

      public string ExprActive
      {
         get
         {
            return _stExprActive;
         }
         set
         {
            _stExprActive = value;
         }
      }

      [DefaultDuplicationAttribute(DuplicationMethod.Reset), 
      DefaultSerializationAttribute("ExprHistoric"), 
      StorageVersion("3.5.16.0"), StorageDefaultValue("")]
      private string _stExprHistoric = string.Empty;
      
      public string ExprHistoric
      {
         get
         {
            return _stExprHistoric;
         }
         set
         {
            _stExprHistoric = value;
         }
      }
   }
}
