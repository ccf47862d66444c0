using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.ProjectLanguageModelProvider
{
    /// <summary>
    /// The system instance through which other plug-ins (task object, library loader) have the
    /// project's objects put into the language model; served by ProjectLanguageModelProvider.
    /// </summary>
    [ReleasedInterface]
    public interface IProjectLanguageModelProvider
    {
        void HandlePrimaryProjectSwitched(IProject oldProject, IProject newProject);

        void BeginCleanAll();

        void EndCleanAll();

        void UpdateLanguageModel(int nProjectHandle);

        void UpdateLanguageModel(int nProjectHandle, Guid objectGuid);

        void UpdateLanguageModel(int nProjectHandle, Guid objectGuid, bool bShowSyntaxErrors);

        void UpdateLanguageModel(IMetaObject metaObject, bool bShowSyntaxErrors);

        void RemoveLanguageModel(int nProjectHandle, Guid objectGuid);

        void RemoveLanguageModel(int nProjectHandle);

        void BeginSuppressUpdateLanguageModel();

        void EndSuppressUpdateLanguageModel();

        bool IsUpdateLanguageModelSuppressed { get; }

        bool IsExcludedFromBuild(int projectHandle, Guid objectGuid, out bool inherited);
    }
}
