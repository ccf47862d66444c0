/*
 * Command category for the localization commands. TYPEGUID holds the same value as the TypeGuid
 * attribute, and AbstractLocalizationCommand.Category returns it to place its commands here.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.ProjectLocalization
{
    [TypeGuid("{2A491184-C7C5-4794-8E34-F2C1642FCA4C}")]
    public class LocalizeProjectCommandCategory : ICommandCategory
	{
        /// <summary>
        /// Must keep the same value as the attribute above, or the commands would name a different
        /// category.
        /// </summary>
        internal static readonly Guid TYPEGUID = new Guid("{2A491184-C7C5-4794-8E34-F2C1642FCA4C}");

        public string Description
        {
            get { return Strings.LocalizeProjectCommandCategory_Description; }
        }

        public string Text
        {
            get { return Strings.LocalizeProjectCommandCategory_Name; }
        }
    }
}
