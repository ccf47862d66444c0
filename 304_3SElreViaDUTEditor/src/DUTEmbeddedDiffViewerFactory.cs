/*
 * Supplies the diff viewer for DUT objects embedding a variable declaration object:
 * AcceptsObjectType tests whether a type pair fits, and Create builds a DUTEmbeddedDiffViewer
 * initialized with both sides' project handles, object GUIDs, ignore options and labels.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DUTObject;
using _3S.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VarDeclObject;

namespace _3S.ElreVia.DUTEditor
{
	[TypeGuid("{E85F5365-A6E1-4621-8A13-9F141933AED2}")]
	public class DUTEmbeddedDiffViewerFactory : IEmbeddedDiffViewerFactory
	{
		// IEmbeddedDiffViewerFactory Members

		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Matches only with exactly one embedded type that is a var-decl type; a null or empty
			// array, or two embedded types, is rejected even for a DUT.
			return typeof(IDUTObject).IsAssignableFrom(objectType)
				&& embeddedObjectTypes != null && embeddedObjectTypes.Length == 1
				&& typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]);
		}

		public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
		{
			DUTEmbeddedDiffViewer diffViewer = new DUTEmbeddedDiffViewer();
			// All arguments pass to Initialize unchanged, before the viewer is returned.
			diffViewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);

			return diffViewer;
		}
	}
}
