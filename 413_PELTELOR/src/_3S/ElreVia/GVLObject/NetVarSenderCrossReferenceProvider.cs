/*
 * VariableVisitor turns each visited variable expression that its scope can resolve into a
 * cross-reference node. It appends that node to a list the caller supplies and keeps. Each node's
 * source position sits in the object given by the message GUID, at the GVLObject reserved
 * position, with the expression's offset and length, inside the primary project. The access info
 * links the application and message GUIDs.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

namespace _3S.ElreVia.GVLObject
{
    [TypeGuid("{540c7c09-119b-49d0-b128-440da414a467}")]
    public class NetVarSenderCrossReferenceProvider : ISimpleAdditionalCrossReferenceProvider
    {
    }

    internal class VariableVisitor : IVariableVisitor
    {
        LList<ICrossReferenceNode> _nodes;
        Guid _appGuid, _messageGuid;

        public VariableVisitor(Guid appGuid, Guid messageGuid, LList<ICrossReferenceNode> nodes)
        {
            _appGuid = appGuid;
            _messageGuid = messageGuid;
            _nodes = nodes;
        }

        public void visit(IVariableExpression variableExpr, AccessFlag access, IPrecompileScope5 scope)
        {
            IVariable variable;
            ISignature signature;
            IPrecompileScope parentScope;
            // Names that the scope cannot resolve produce no node.
            if(scope.FindDeclaration(variableExpr.Name, out variable, out signature, out parentScope))
            {
                var pos = APEnvironment.CrossReferenceService.CreateSourcePosition(APEnvironment.Engine.Projects.PrimaryProject.Handle, _messageGuid, PELTELOR.ElreVia.GVLObject.GVLObject.RESERVED_POSITION_FOR_NETVAR_EVENT, variableExpr.Position.PositionOffset, variableExpr.Position.Length);

                var info = APEnvironment.CrossReferenceService.CreateAccessInfo(pos, access, _appGuid, _messageGuid);

                var node = APEnvironment.CrossReferenceService.CreateNode(variableExpr.Name, info, variable, signature, CrossRefSearchType.Identifiers, CrossRefOccurence.SameProject, CrossReferenceMatchType.ExactName);
                // The list is shared with the caller, so nodes accumulate across visits.
                _nodes.Add(node);
            }
        }
    }
}
