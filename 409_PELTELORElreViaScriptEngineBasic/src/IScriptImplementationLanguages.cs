using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Script object wrapping a PELTELOR.ElreVia.DeviceObject.ImplementationLanguages object with the guids of the 
    /// plugin implementing the specific implementation languages.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.9.0")]
    public interface IScriptImplementationLanguages
    {
        /// <summary>
        /// GUID of plugin implementing ST
        /// </summary>
        Guid st 
        { 
            // Pass this as the language argument of the create methods to get ST.
            get; 
        }

        /// <summary>
        /// GUID of plugin implementing CFC
        /// </summary>
        Guid cfc
        { 
            // Language GUID for CFC.
            get; 
        }

        /// <summary>
        /// GUID of plugin implementing PAG
        /// </summary>
        Guid page_oriented_cfc
        { 
            // Language GUID for page-oriented CFC.
            get; 
        }

        /// <summary>
        /// GUID of plugin implementing FBD
        /// </summary>
        Guid fbd
        {
            // Language GUID for FBD.
            get; 
        }

        /// <summary>
        /// GUID of plugin implementing IL
        /// </summary>
        Guid instruction_list
        { 
            // Language GUID for IL.
            get; 
        }

        /// <summary>
        /// GUID of plugin implementing LD
        /// </summary>
        Guid ladder
        {
            // Language GUID for LD.
            get;
        }

        /// <summary>
        /// GUID of plugin implementing SFC
        /// </summary>
        Guid sfc
        {
            // Language GUID for SFC; transitions need this language.
            get;
        }

        /// <summary>
        /// GUID of plugin implementing UML Statecharts
        /// </summary>
        Guid uml_statechart
        {
            // Language GUID for UML state charts.
            get;
        }
    }
}
