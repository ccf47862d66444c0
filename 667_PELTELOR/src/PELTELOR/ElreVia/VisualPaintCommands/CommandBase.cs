/*
 * Abstract base for serializable visual paint commands: each subclass implements Execute, which
 * acts on a Graphics surface and an editor renderer.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor;
using System.Drawing;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	[TypeGuid("{A3D25B6C-767C-4925-AC1B-D35DC9140AFC}"), StorageVersion("3.3.0.0")]
	public abstract class CommandBase : GenericObject2, IVisualPaintCommand
	{
		public abstract void Execute(Graphics g, IVisualEditorRenderer rend);

		public CommandBase()
		{
		}
	}
}
