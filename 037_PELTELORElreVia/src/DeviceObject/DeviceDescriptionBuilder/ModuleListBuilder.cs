using System;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	/// <summary>
	/// Class is used to add module list in a XML Device Description.
	/// </summary>
	internal class ModuleListBuilder : LockAbleBuilderBase, IBuilderModuleList
	{
		/// <summary>
		/// Creates an object of ModuleList.
		/// </summary>
		/// <param name="context">Builder context object.</param>
		/// <param name="modul">The module which will be insert.</param>
		public ModuleListBuilder(BuilderContext context, IBuilderModule modul)
			: base(context)
		{
			// The list is never empty, because the constructor requires the first module.
			_xmlElement = new NodeBuilder("ModuleList");

			// Only ModuleBuilder instances are accepted; the module's node is attached directly
			// and is not copied.
			_xmlElement.AppendChild(((ModuleBuilder)modul).Value);
		}

		/// <summary>
		/// Adds an insertable modul to the list of permitted modules.
		/// </summary>
		/// <param name="module">The module which should add.</param>
		public void AddModule(IBuilderModule module)
		{
			// The lock is set when a slot adapter takes this list; modules can only be added
			// before that.
			if (_bLock)
			{
				throw new System.ArgumentException("IBuilderModuleList is not allowed to change");
			}
			else
			{
				_xmlElement.AppendChild(((ModuleBuilder)module).Value);
			}
		}
	}
}
