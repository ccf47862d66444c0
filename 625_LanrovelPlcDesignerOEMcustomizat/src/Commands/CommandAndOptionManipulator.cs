using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

using System;

using System.Collections.Generic;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin.Commands
{
    /// <summary>
   /// The CommandAndOptionManipulator class is used to hide the options defined in
   /// ExcludeElreviaOptions and the commands defined in ExcludeElreviaCommands
   /// </summary>
    [TypeGuid("{F4C24B96-9712-4020-A851-762F27DB4724}")]
    internal class CommandAndOptionManipulator : IOEMCustomizationProvider
    {
        private static readonly HashSet<string> ExcludeElreviaOptions = new HashSet<string>
        {
            "DisplayOptionEditor_0e43bf81-e078-4c3c-8913-f0b20ead4c0a",
            "DisplayOptionEditor_d57d653f-a0fa-4e63-9f26-a82920a27dc0"
        };

        private static readonly HashSet<Guid> ExcludeElreviaCommands = new HashSet<Guid>
        {
            new Guid("e50b347d-4ec8-470c-8257-e4f13227569c")
        };

        #region IOEMCustomizationProvider Methods

        /// <summary>Tests whether a value exists in the OEM defaults.
        /// <para>
        /// Only true will be used. False or NotSet means that there is no special OEM behaviour.
        /// </para>
        /// <para>This method is called by the ManagementControl.</para>
        /// </summary>
        public bool HasValue(string stSection, string stKey)
        {
            // Only listed keys in the "Frame" section report a value; every other option keeps its
            // normal behaviour.
            return stSection == "Frame" && ExcludeElreviaOptions.Contains(stKey);
        }

        /// <summary>Gets a value from the OEM defaults.</summary>
        /// <returns>Value expected from the call <seealso cref="M:_3S.ElreVia.Core.IOEMCustomizationProvider.HasValue(System.String,System.String)" /></returns>
        /// <remarks>
        /// <para>Currently all options are of type Boolean</para>
        /// <para>This method is called by the ManagementControl.</para>
        /// </remarks>
        public object GetValue(string stSection, string stKey)
        {
            // For the listed options the OEM value is always false, which is what hides them.
            bool bResult = false;

            return bResult;
        }

        #endregion

        /// <summary>
        /// Must be called once; each call adds another handler to the event.
        /// </summary>
        public static void HideElreviaOptions()
        {
            ((ICommandManager11)APEnvironment.Engine.CommandManager).QueryCommandVisible += CommandManager_QueryCommandVisible;

        }

        /// <summary>
        /// Only commands listed in ExcludeElreviaCommands are hidden; others keep whatever
        /// visibility other handlers decide.
        /// </summary>
        private static void CommandManager_QueryCommandVisible(object sender, QueryCommandVisibleEventArgs e)
        {
            if (ExcludeElreviaCommands.Contains(e.CommandGuid))
                e.SetWillBeHidden();
        }
    }
}
