/*
 * Matches object types for the NVL embedded diff viewer and builds it. It accepts an NVL object
 * type whose embedded types are exactly one variable declaration type, and returns an already
 * initialized NVLEmbeddedDiffViewer.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.NVLObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.NVLEditor
{
    [TypeGuid("{679dea7b-e24b-4fb2-99fc-d9def142e603}")]
	public class NVLEmbeddedDiffViewerFactory: IEmbeddedDiffViewerFactory
	{
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// A null array, or any length other than one, is rejected. For example, an array
			// holding only a type implementing IVarDeclObject passes, and an empty array fails.
			return typeof(INVLObject).IsAssignableFrom(objectType) 
				&& embeddedObjectTypes != null 
				&& embeddedObjectTypes.Length == 1 
				&& typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]);
		}

		public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid,
			bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
		{
			// Initialize runs before the viewer is returned, so callers receive a ready viewer.
			var viewer = new NVLEmbeddedDiffViewer();
			viewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, 
			                  bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
			return viewer;
		}
	}
}
