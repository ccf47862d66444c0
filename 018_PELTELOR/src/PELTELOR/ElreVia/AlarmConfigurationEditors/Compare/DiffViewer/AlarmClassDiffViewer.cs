using System;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.ContentProvider;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.DiffViewer
{
    /// <summary>
    /// Diff viewer for alarm classes
    /// </summary>
    [TypeGuid("{B1A8A09D-5E41-45D6-9600-A15F2EF76963}")]
    public class AlarmClassDiffViewer : IEmbeddedDiffViewerFactory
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
            // Only plain alarm class objects are taken; a request that carries embedded object
            // types is left to other factories, while a null or empty array counts as none.
            return 
                objectType != null &&
                typeof(IAlarmClassObject).IsAssignableFrom(objectType) &&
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
            // The viewer comes from the environment's generic diff view, so only the content
            // provider decides what is compared and what can be taken over.
            var diffViewer = APEnvironment.CreateGenericDiffView();
            // The provider receives both project handles, so left and right may come from
            // different projects.
            var provider = new AlarmClassDiffContentProvider(
                nLeftProjectHandle,
                leftObjectGuid,
                nRightProjectHandle,
                rightObjectGuid);

            // Initialize must run before the viewer is returned, because the provider is only
            // attached to the viewer here.
            diffViewer.Initialize(provider, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);

            return diffViewer;
        }
        #endregion
    }
}
