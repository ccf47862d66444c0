/*
 * Declares the libraries that OPC UA symbol publishing objects require. Four interface libraries
 * are named by display strings whose version part is "*". Two placeholders take their defaults
 * from the IecVarAccessSecondLevelResolution table. Two alarm placeholders are added only when the
 * environment reports alarms-and-events support.
 */
using System;
using System.Collections.Generic;
using ELREVIA.OpcUaSymbolPublishing.Infrastructure;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.PreCompile
{
    [TypeGuid("{7CDB8717-3246-46E3-8FB2-DC54F3B503C6}")]
    public class RequiredLibraryConsumer : IRequiredLibraryConsumer
    {
        public string Consumer
        {
            get { return "OPC UA Information Model Lm Provider"; }
        }

        public Type ManagedObjectType
        {
            get { return typeof(IOpcUaSymbolPublishingObject); }
        }

        /// <summary>
        /// An iterator, so the feature flag is read on each enumeration. It yields six libraries,
        /// or eight with alarms and events.
        /// </summary>
        public IEnumerable<IRequiredLibrary> RequiredLibraries
        {
            get
            {
                yield return OPCUAServerInterfaces();
                yield return OPCUAStackInterfaces();
                yield return IecVarAccessInterfaces();
                yield return IecVarAccessOpcUaMetadaInterfaces();
                yield return IecVarAccess();
                yield return SymbolicVarsBase();
                if (APEnvironment.SupportedFeatures.AlarmsAndEvents)
                {
                    yield return AlarmManager();
                    yield return CmpOPCUAProviderAlarmConfiguration();
                }
            }
        }

        private IRequiredInterfaceLibrary OPCUAServerInterfaces()
        {
            var reqLib = APEnvironment.CreateRequiredInterfaceLibrary();
            // The version part is "*" rather than a number.
            reqLib.DisplayName = "CmpOPCUAServer Interfaces, * (System)";
            return reqLib;
        }

        private IRequiredInterfaceLibrary OPCUAStackInterfaces()
        {
            var reqLib = APEnvironment.CreateRequiredInterfaceLibrary();
            reqLib.DisplayName = "CmpOPCUAStack Interfaces, * (System)";
            return reqLib;
        }

        private IRequiredInterfaceLibrary IecVarAccessInterfaces()
        {
            var reqLib = APEnvironment.CreateRequiredInterfaceLibrary();
            reqLib.DisplayName = "IecVarAccess3 Interfaces, * (System)";
            return reqLib;
        }

        private IRequiredInterfaceLibrary IecVarAccessOpcUaMetadaInterfaces()
        {
            var reqLib = APEnvironment.CreateRequiredInterfaceLibrary();
            reqLib.DisplayName = "IecVarAccessOpcUaMetaData Interfaces, * (System)";
            return reqLib;
        }

        private IRequiredPlaceholderLibrary IecVarAccess()
        {
            // Uses the shared Resolutions table, so this default matches what the second-level
            // resolver returns later.
            return IecVarAccessSecondLevelResolution.ResolvePlaceholder("IecVarAccess");
        }

        private IRequiredPlaceholderLibrary SymbolicVarsBase()
        {
            return IecVarAccessSecondLevelResolution.ResolvePlaceholder("SymbolicVarsBase");
        }

        /// <summary>
        /// Built with a literal default here, not through the Resolutions table, so the
        /// second-level resolver does not pin this placeholder.
        /// </summary>
        private IRequiredPlaceholderLibrary AlarmManager()
        {
            const string placeholder = "AlarmManager";
            var reqStdLib = APEnvironment.CreateRequiredPlaceholderLibrary();
            reqStdLib.Placeholder = placeholder;
            reqStdLib.DefaultResolution = "AlarmManager, 3.5.17.0 (Intern)";
            
            return reqStdLib;
        }

        /// <summary>
        /// Same pattern as AlarmManager: a literal default outside the Resolutions table.
        /// </summary>
        private IRequiredPlaceholderLibrary CmpOPCUAProviderAlarmConfiguration()
        {
            const string placeholder = "CmpOPCUAProviderAlarmConfiguration";
            var reqStdLib = APEnvironment.CreateRequiredPlaceholderLibrary();
            reqStdLib.Placeholder = placeholder;
            reqStdLib.DefaultResolution = "CmpOPCUAProviderAlarmConfiguration, 3.5.17.0 (System)";
            
            return reqStdLib;
        }
    }
}
