/*
 * Supplies the two categories that group the edit commands: one for undo and redo, one for
 * clipboard and selection commands. Each exposes its Guid, read from its TypeGuid attribute, for
 * commands to return as their Category. Each reads its localized text through the engine's
 * resource manager on every access.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.EditCommands
{
	[TypeGuid("{5B8B9130-D935-4c5b-A7B8-C2C0A10FFD52}")]
	public class EditUndoRedoCommandCategory : ICommandCategory
    {
        /// <summary>
        /// Read by reflection on each access and taken by index, so the class must keep its
        /// TypeGuid attribute or this getter throws.
        /// </summary>
        public static Guid Guid
        { get { return ((TypeGuidAttribute)typeof(EditUndoRedoCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; } }

        public string Description
        {
            get
            {
                // Goes through APEnvironment.Engine, so it works only after the engine provider
                // has been injected.
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditUndoRedoCategoryDescription");
            }
        }

        public string Text
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditUndoRedoCategoryText");
            }
        }
    }

	[TypeGuid("{0E4FE93E-CEDA-46d8-ABE8-4CFA20D57EC5}")]
	public class EditClipboardCommandCategory : ICommandCategory
    {
        public static Guid Guid
        { get { return ((TypeGuidAttribute)typeof(EditClipboardCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; } }

        public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditClipboardCategoryDescription");
            }
        }

        public string Text
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditClipboardCategoryText");
            }
        }
    }
}
