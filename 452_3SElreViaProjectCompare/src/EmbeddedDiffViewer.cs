using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.ProjectCompare
{
	#region LocalEmbeddedDiffViewers
	/// <summary>
	/// Local interface for <see cref="EmbeddedDiffViewer"/> delegation.<br/>
	/// A wrapping <see cref="EmbeddedDiffViewer"/> casts the wrapped viewer into <see cref="ISpecificEmbeddedDiffViewer"/> 
	/// in case,the wrapped viewer is an instance of this interface.
	/// </summary>
	internal interface ISpecificEmbeddedDiffViewer
	{
		/// <summary>
		/// To implement the listener interface for an <see cref="EmbeddedDiffViewer"/> that is beeing wrapped.
		/// </summary>
		void EmbeddedObjectsSaved(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid);
	}
	#endregion
}
