/*
 * Plugs the task-configuration comparison into the generic embedded diff viewer. It accepts only
 * task configuration object types with no embedded types. Create builds a generic diff view from
 * the environment, initialized with a TaskConfigDiffContentProvider for the two objects plus the
 * caller's ignore flags and side labels.
 */
using PELTELOR.ElreVia.Core.Components;
using _3S.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TaskConfig;
using System;

namespace PELTELOR.ElreVia.TaskConfigEditor.TaskConfigDiffViewer
{
    [TypeGuid("{903298DD-49A9-4C4F-9FBA-A0BEA7785F56}")]
    class TaskDiffViewerFactory : IEmbeddedDiffViewerFactory
    {
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // embeddedObjectTypes must be null or empty; any embedded type makes the factory
            // decline.
            return (objectType != null && typeof(ITaskConfigObject4).IsAssignableFrom(objectType))
                && (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);
        }

        public IEmbeddedDiffViewer Create(
            int             nLeftProjectHandle,
            Guid            leftObjectGuid,
            int             nRightProjectHandle,
            Guid            rightObjectGuid,
            bool            bIgnoreWhitespace,
            bool            bIgnoreComments,
            bool            bIgnoreProperties,
            string          stLeftLabel,
            string          stRightLabel)
        {
            var result = APEnvironment.CreateGenericDiffView();

            var contentProvider = new TaskConfigDiffContentProvider(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid);

            result.Initialize(
                contentProvider,
                bIgnoreWhitespace,
                bIgnoreComments,
                bIgnoreProperties,
                stLeftLabel,
                stRightLabel
                );

            return result;
        }
    }
}
