/*
 * Lets project comparison create diff viewers for interface objects. AcceptsObjectType decides
 * which objects qualify. Create builds an InterfaceEmbeddedDiffViewer and initializes it with both
 * sides' handles, guids, ignore flags and labels before returning it.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.InterfaceEditor
{
	/// <summary>
	/// The factory of the diff viewer.
	/// <seealso cref="IEmbeddedDiffViewerFactory"/>
	/// </summary>
	[TypeGuid("{96340D72-1F83-4BC4-AE77-6AB930927125}")]
	public class InterfaceEmbeddedDiffViewerFactory : IEmbeddedDiffViewerFactory
	{
		#region IEmbeddedDiffViewerFactory Members

		/// <summary>
		/// Part of IEmbeddedDiffViewerFactory
		/// <seealso cref="IEmbeddedDiffViewerFactory"/>
		/// </summary>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Accepts only an interface object with exactly one embedded type, and that type must
			// be a var-decl object. A null embedded list or two embedded types gives false, and
			// the null check runs before Length is read.
			return typeof(IInterfaceObject).IsAssignableFrom(objectType) && embeddedObjectTypes != null && embeddedObjectTypes.Length == 1 && typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]);
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewerFactory
		/// <seealso cref="IEmbeddedDiffViewerFactory"/>
		/// </summary>
		public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
		{
			InterfaceEmbeddedDiffViewer diffViewer = new InterfaceEmbeddedDiffViewer();
			// Initialize must run before returning, because the viewer's other members delegate to
			// the inner viewer it creates.
			diffViewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
			return diffViewer;
		}
		#endregion
	}
}
