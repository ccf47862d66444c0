/*
 * A tree table node that exposes the library profile entry behind it.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
	internal interface IProfileEntryNode : ITreeTableNode
	{
		ILibraryProfileEntry Entry { get; }
	}
}
