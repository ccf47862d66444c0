/*
 * Defines the installer integration command category, whose static Guid is read from the class's
 * TypeGuid attribute.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using ELREVIA.InstallerIntegration.Properties;
using System;

namespace ELREVIA.InstallerIntegration
{
    [TypeGuid("{AE51151D-D84C-4079-9995-5E22B45DE180}")]
    public class InstallerIntegrationCommandCategory : ICommandCategory
    {
        /// <summary>
        /// Indexing [0] throws if the TypeGuid attribute is removed from the class.
        /// </summary>
        public static Guid Guid => ((TypeGuidAttribute)typeof(InstallerIntegrationCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;

        public string Text => Strings.InstallerIntegrationCommandCategory_Text;
        public string Description => Strings.InstallerIntegrationCommandCategory_Description;
    }
}
