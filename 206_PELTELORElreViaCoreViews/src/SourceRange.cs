/*
 * A value type of a long position and an int length with sequential layout, matching IEditorView's
 * position and length pairs and serving as the element of ISupportsMultiSelection's selections.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedClass]
	[StructLayout(LayoutKind.Sequential)]
	public struct SourceRange
	{
		public long Position;
		public int Length;

		public SourceRange(long position, int length)
		{
			Position = position;
			Length = length;
		}
	}
}
