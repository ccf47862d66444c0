/*
 * Defines the static analysis command category. Its guid is read by reflection from the class's
 * own TypeGuid attribute, and its description and text come from the Strings resources.
 */
using System;
using System.Reflection;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StaticAnalysisManager.Commands
{
    [TypeGuid("{B8586CD8-C056-4b29-98BD-7CCC6AD80521}")]
    public class StaticAnalysisCommandCategory: PELTELOR.ElreVia.Core.Commands.ICommandCategory
	{
        public static System.Guid Guid
        {
            get
            {
                // Reflects on every access. Index 0 relies on the TypeGuid attribute declared on
                // this class, whose value matches the constant in AbstractMetricsCommand.
                TypeGuidAttribute[] guids = (TypeGuidAttribute[])typeof(StaticAnalysisCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false);
                return guids[0].Guid;
            }
        }
        

		public string Description
		{
            get
            {
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StaticAnalysisCategory_Description");
            }
		}
		
		public string Text
		{
            get
            {
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StaticAnalysisCategory_Text");
            }
		}
	}
}
