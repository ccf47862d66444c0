/*
 * Provides the compare view for trend recording objects: it accepts types that implement
 * ITrendRecordingObject2 and embed no other object types. It then creates a generic diff viewer
 * fed by a content provider for the two objects. The ignore flags and side labels go straight to
 * the viewer, while the content provider only receives the project handles and GUIDs.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TrendRecordingObjects;

namespace PELTELOR.ElreVia.TrendRecordingEditors.Compare {
    [TypeGuid("{54047696-57AE-453E-B304-1123894D3399}")]
    public class TrendRecordingObjectDiffViewer : IEmbeddedDiffViewerFactory {
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes) {
            // A null embedded-type array counts as empty, and a null object type is refused.
            return (objectType != null) &&
                   typeof(ITrendRecordingObject2).IsAssignableFrom(objectType) &&
                   ((embeddedObjectTypes == null) || embeddedObjectTypes.Length == 0);
        }

        public IEmbeddedDiffViewer Create(
            int nLeftProjectHandle, Guid leftObjectGuid, 
            int nRightProjectHandle, Guid rightObjectGuid,
            bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, 
            String stLeftLabel, String stRightLabel) {
            IDiffGenericViewer viewer = APEnvironment.CreateGenericDiffView();
            TrendRecordingObjectDiffContentProvider contentProvider =
                new TrendRecordingObjectDiffContentProvider(
                    nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid);
            viewer.Initialize(contentProvider, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
            return viewer;
        }
    }
}
