/*
 * Creates the embedded diff viewer for unit conversion objects. Create gets a generic diff view
 * from the environment and wraps the left and right objects in providers that fetch them from the
 * object manager by project handle and object Guid. It then initializes the view with the ignore
 * flags and the labels. AcceptsObjectType limits the factory to unit conversion objects with no
 * embedded object types.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.UnitConversionObject;

namespace PELTELOR.ElreVia.UnitConversionEditor.UnitConversionCompare
{
    [TypeGuid("{3650B98E-144A-409B-9EFE-31241F67F3E6}")]
	public class UnitConversionDiffViewer : IEmbeddedDiffViewerFactory
	{
		#region IEmbeddedDiffViewerFactory Members
        public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid,
                                          int nRightProjectHandle, Guid rightObjectGuid,
	                                      bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties,
	                                      string stLeftLabel, string stRightLabel)
		{
			// The view itself is the environment's generic diff view; this factory only supplies
			// the content provider.
			IDiffGenericViewer diffView = APEnvironment.CreateGenericDiffView();

		    // Each side gets its own provider, so the left and right objects may come from
		    // different projects.
		    UnitConversionDiffContentProvider diffProvider =
                new UnitConversionDiffContentProvider(
                    new ObjectMgrObjectProvider(nLeftProjectHandle, leftObjectGuid),
                    new ObjectMgrObjectProvider(nRightProjectHandle, rightObjectGuid));

			// The ignore flags and labels are passed through unchanged to the view.
			diffView.Initialize(diffProvider, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel,
								stRightLabel);

			return diffView;
		}

		/// <summary>
		/// Object provider for access to real opened project's objects.
		/// </summary>
		private class ObjectMgrObjectProvider : IObjectProvider
		{
			private readonly int _projectHandle;
			private readonly Guid _objectGuid;

			internal ObjectMgrObjectProvider(int projectHandle, Guid objectGuid)
			{
				_projectHandle = projectHandle;
				_objectGuid = objectGuid;
			}

			public IObject GetToRead()
			{
				// Fetches the object anew from the object manager on every call instead of caching
				// it.
				return APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, _objectGuid).Object;
			}

			public IObject GetToModify()
			{
				// Goes through the object manager's modify access, which is the path used when a
				// compare writes a value back into the object.
				return APEnvironment.ObjectMgr.GetObjectToModify(_projectHandle, _objectGuid).Object;
			}
		}

        /// <summary>
        /// True only for a non-null type assignable to IUnitConversionObject whose embedded type
        /// array is null or empty.
        /// </summary>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return objectType != null &&
                    typeof(IUnitConversionObject).IsAssignableFrom(objectType) &&
                    (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);
        }
		#endregion  //IEmbeddedDiffViewerFactory Members
	}
}
