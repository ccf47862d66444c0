/*
 * Command category for the error-list commands, labelled by one resource string used as both Text
 * and Description.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;


namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
    [TypeGuid("{6EE80B79-3ACD-441A-AF8B-924A111D91E2}")]
    public class LanrovelErrorListCommandCategory : ICommandCategory
    {
		/// <summary>
		/// Read from the TypeGuid attribute by reflection, so the category's GUID is written only
		/// once, on the class.
		/// </summary>
		public static Guid Guid
		{
			get
			{
				var attributes = typeof(LanrovelErrorListCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false);
				return ((TypeGuidAttribute)attributes[0]).Guid;
			}
		}

        public string Description => Text;

        public string Text => ResourceLanrovelErrorList.CommandCategory_Name;
    }
}
