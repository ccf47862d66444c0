/*
 * Walks a tree of branch and variable nodes, and separate lists of type descriptions, calling the
 * injected visitor on each element before its children. Branches are handled depth-first: the
 * branch itself, then its variable nodes, then each sub-branch recursively. Type descriptions are
 * routed by TypeDescClass to typed overloads. Only struct, function block, enum and method
 * descriptions go on to their members. Arrays, variable-length arrays, strings, simple and OPC UA
 * built-in types stop at one visitor call.
 */
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription;
using System.Collections.Generic;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess
{
    internal class NodeAndTypeTreeTraverser
    {
        private readonly INodeAndTypeTreeVisitor _visitor = null;

        public NodeAndTypeTreeTraverser(INodeAndTypeTreeVisitor visitor) 
        {
            _visitor = visitor;
        }

        public void Visit(IBranchTreeNode branch) 
        {
            // The visitor sees the branch before any of its contents, so it can set up context for
            // the variable and sub-branch calls that follow.
            _visitor.Visit(branch);

            foreach (var variable in branch.VariableNodes) 
            {
                Visit(variable);
            }

            foreach (var branchNode in branch.Branches) 
            {
                Visit(branchNode);
            }
        }

        public void Visit(IVariableNode variable) 
        {
            _visitor.Visit(variable);
        }

        public void Visit(IEnumerable<IIecVarAccessTypeDesc> typeDescriptions) 
        {
            // The whole collection reaches the visitor before any single element does.
            _visitor.Visit(typeDescriptions);

            foreach (var typeDesc in typeDescriptions) 
            {
                Visit(typeDesc);
            }
        }

        public void Visit(IIecVarAccessTypeDesc typeDesc) 
        {
            // Overloads are chosen from the static type at compile time, so each case casts to the
            // matching interface to reach the right one. Classes not listed fall to default and
            // get no visitor call.
            switch (typeDesc.TypeDescClass) 
            {
                case TypeDescClass.BuiltIn:
                    // BuiltIn covers both strings and other simple types, so the string interface
                    // is tested first. Anything else goes on as ITypeDescSimple, and the as cast
                    // yields null if it does not implement that interface.
                    if (typeDesc is ITypeDescString typeDescString) 
                    {
                        Visit(typeDescString);
                    }
                    else 
                    {
                        Visit(typeDesc as ITypeDescSimple);
                    }
                    break;
                case TypeDescClass.OpcUaBuiltIn:
                    Visit(typeDesc as ITypeDescOpcUaBuiltIn);
                    break;
                case TypeDescClass.Array:
                    Visit(typeDesc as ITypeDescArray);
                    break;
                case TypeDescClass.VarLenArray:
                    Visit(typeDesc as ITypeDescVarLenArray);
                    break;
                case TypeDescClass.Struct:
                case TypeDescClass.FB:
                    Visit(typeDesc as ITypeDescUserDef);
                    break;
                case TypeDescClass.Enum:
                    Visit(typeDesc as ITypeDescEnum);
                    break;
                case TypeDescClass.Method:
                    Visit(typeDesc as ITypeDescMethod);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only the first matching case runs, in the order POU, struct, UA properties, so a
        /// description implementing more than one is visited once.
        /// </summary>
        private void Visit(ITypeDescUserDef typeDesc) 
        {
            switch (typeDesc) 
            {
                case ITypeDescPou pou:
                    Visit(pou);
                    break;
                case ITypeDescStruct structTypeDesc:
                    Visit(structTypeDesc);
                    break;
                case ITypeDescUAProperties uaProps:
                    Visit(uaProps);
                    break;
                default:
                    break;
            }

            // Members are visited even when no case matched.
            foreach (var member in typeDesc.Members) 
            {
                VisitUserDef(member);
            }
        }

        public void Visit(ITypeDescVarLenArray typeDesc) 
        {
            _visitor.Visit(typeDesc);
        }

        public void Visit(ITypeDescEnum typeDesc) 
        {
            _visitor.Visit(typeDesc);

            foreach (var member in typeDesc.Members) 
            {
                // Enum members go through VisitEnum so the visitor can tell them apart from struct
                // and method members.
                VisitEnum(member);
            }
        }

        public void Visit(ITypeDescSimple typeDesc) 
        {
            _visitor.Visit(typeDesc);
        }

        public void Visit(ITypeDescOpcUaBuiltIn typeDesc) 
        {
            _visitor.Visit(typeDesc);
        }

        public void Visit(ITypeDescUAProperties typeDesc) 
        {
            _visitor.Visit(typeDesc);
        }

        public void Visit(ITypeDescString typeDesc) 
        {
            _visitor.Visit(typeDesc);
        }

        public void Visit(ITypeDescMethod typeDesc) 
        {
            _visitor.Visit(typeDesc);

            // Method members go through VisitUserDef, like struct and function block members.
            foreach (var member in typeDesc.Members) 
            {
                VisitUserDef(member);
            }
        }

        public void Visit(ITypeDescPou typeDesc) 
        {
            _visitor.Visit(typeDesc);
        }

        public void Visit(ITypeDescStruct typeDesc) 
        {
            _visitor.Visit(typeDesc);
        }

        public void Visit(ITypeDescArray typeDesc) 
        {
            _visitor.Visit(typeDesc);
        }

        public void VisitUserDef(ITypeDescMember typeDescMember) 
        {
            _visitor.VisitUserDef(typeDescMember);
        }

        public void VisitEnum(ITypeDescMember typeDescMember) 
        {
            _visitor.VisitEnum(typeDescMember);
        }
    }
}
