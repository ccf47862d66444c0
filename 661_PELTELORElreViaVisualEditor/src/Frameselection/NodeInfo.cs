/*
 * Holds the immutable result of a selection: project handle, object GUID, namespace and an
 * optional parameter assignment. FilterControlBase builds it from a navigator node, which has no
 * assignment, or from a find-result stub, whose assignment may be derived from the filter text.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor.VisuNavigator;
namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
    class NodeInfo
    {
        private readonly int _projectHandle;
        private readonly Guid _objectGuid;
        private readonly string _namespace;
        private readonly FrameParameterAssignmentInfo _optAssignInfo;

        internal NodeInfo(int projectHandle, Guid objectGuid, string stNamespace, FrameParameterAssignmentInfo optAssignInfo)
        {
            _projectHandle = projectHandle;
            _objectGuid = objectGuid;
            _namespace = stNamespace;
            _optAssignInfo = optAssignInfo;
        }
        /// <summary>
        /// Takes the project handle and object GUID from the stub.
        /// </summary>
        internal NodeInfo(IMetaObjectStub mos, string stNamespace, FrameParameterAssignmentInfo optAssignInfo)
            :this(mos.ProjectHandle, mos.ObjectGuid, stNamespace, optAssignInfo)
        {
            Debug.Assert(mos != null, "mos != null");
        }

        internal int ProjectHandle { get { return _projectHandle; } }
        internal Guid ObjectGuid { get { return _objectGuid; } }
        internal string Namespace { get { return _namespace; } }
        /// <summary>
        /// Null unless the type-or-instance filter matched exactly one frame parameter.
        /// </summary>
        internal FrameParameterAssignmentInfo AssignInfo { get { return _optAssignInfo; } }
    }
}
