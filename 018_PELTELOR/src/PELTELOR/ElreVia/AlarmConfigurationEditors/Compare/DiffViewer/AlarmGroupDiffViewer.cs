using System;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.ContentProvider;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.DiffViewer
{
    /// <summary>
    /// Diff viewer for alarm groups
    /// </summary>
    [TypeGuid("{7CF6668D-9079-4399-9105-0EAFD20D4886}")]
    public class AlarmGroupDiffViewer : IEmbeddedDiffViewerFactory
    {
        #region IEmbeddedDiffViewerFactory implementation
        /// <summary>
        /// Check whether or not the specified object type is accepted
        /// </summary>
        /// <param name="objectType">Type of object to check</param>
        /// <param name="embeddedObjectTypes">Collection of embedded types or <c>null</c></param>
        /// <returns>If the specified object type is accepted <c>true</c>;
        /// otherwise <c>false</c></returns>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // Only alarm group objects are taken, and only when no embedded object types are
            // given; a null or empty array counts as none.
            return
                objectType != null &&
                typeof(IAlarmGroupObject).IsAssignableFrom(objectType) &&
                (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);
        }

        /// <summary>
        /// Create diff viewer for the two specified objects
        /// </summary>
        /// <param name="nLeftProjectHandle">Handle of project which contains the left object</param>
        /// <param name="leftObjectGuid">Guid of the left object</param>
        /// <param name="nRightProjectHandle">Handle of project which contains the right object</param>
        /// <param name="rightObjectGuid">Guid of the right object</param>
        /// <param name="bIgnoreWhitespace">Ignore spaces, tabs and newlines</param>
        /// <param name="bIgnoreComments">Ignore comments</param>
        /// <param name="bIgnoreProperties">Ignore Properties</param>
        /// <param name="stLeftLabel">Label for the left object</param>
        /// <param name="stRightLabel">Label for the right object</param>
        /// <returns>Diff viewer for the two specified objects</returns>
        public IEmbeddedDiffViewer Create(
            int nLeftProjectHandle,
            Guid leftObjectGuid,
            int nRightProjectHandle,
            Guid rightObjectGuid,
            bool bIgnoreWhitespace,
            bool bIgnoreComments,
            bool bIgnoreProperties,
            string stLeftLabel,
            string stRightLabel)
        {
            // The viewer comes from the environment's generic diff view; the group-specific
            // behaviour lies entirely in the content provider.
            var diffViewer = APEnvironment.CreateGenericDiffView();
            var provider = new AlarmGroupDiffContentProvider(
                nLeftProjectHandle,
                leftObjectGuid,
                nRightProjectHandle,
                rightObjectGuid);

            // The provider is attached here, before the viewer is returned to the caller.
            diffViewer.Initialize(provider, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);

            return diffViewer;
        }
        #endregion
    }
}
