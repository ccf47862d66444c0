using PELTELOR.ElreVia.Core.Components;
using System;
using System.ComponentModel;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Interface representing archive category item for project saving as archive
    /// </summary>
    [ReleasedInterface]
    public interface IScriptProjectArchiveCategory
    {
        /// <summary>
        /// GUID representing item
        /// </summary>
        Guid guid { get; }
        /// <summary>
        /// Display name of item (e.g. in dialog "Save archive")
        /// </summary>
        string name { get; }
        /// <summary>
        /// Description
        /// </summary>
        string description { get; }
        /// <summary>
        /// selected per default in save as archive dialog
        /// </summary>
        bool selected_by_default { get; }



    }
}
