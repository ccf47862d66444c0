/*
 * Command category for the GVL editor commands. Its TheGuid matches its TypeGuid and is returned
 * as Category by AddAllInstancePathsVarConfig, while its text and description are read from the
 * resources on each access.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.GVLEditor
{
    [TypeGuid("{82CBBA3F-6998-4468-BD65-97E38F6006FA}")]
    internal class GVLCommonCommands : ICommandCategory
    {
        internal static readonly Guid TheGuid = new Guid("{82CBBA3F-6998-4468-BD65-97E38F6006FA}");

        public string Text
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Command_GVLCategory"); }
        }

        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Command_GVLDescription"); }
        }
    }
}
