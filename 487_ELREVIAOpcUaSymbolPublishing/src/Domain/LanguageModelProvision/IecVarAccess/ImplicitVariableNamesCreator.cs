/*
 * Visitor that gives tree nodes and type descriptions IEC-legal implicit variable names. Display
 * and type names are escaped, then made unique through the shared declarations. User-defined types
 * pass their final name down to each of their members. Simple, OPC UA built-in and string types
 * get fixed names that skip the uniqueness step, so equal types end up with equal names.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.LanguageModel;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription;
using ELREVIA.OpcUaSymbolPublishing.Infrastructure;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess
{
    internal class ImplicitVariableNamesCreator: INodeAndTypeTreeVisitor
    {
        /// <summary>
        /// The children name is the unique name plus "_Vars", and that suffix is not checked for
        /// uniqueness. For example, "Motor 1" escapes to "Motor_1", which gives "Motor_1_Vars" if
        /// no clash occurs.
        /// </summary>
        public void Visit(IBranchTreeNode branch)
        {
            var uniqueVarName = _declarations.UniqueImplicitVariableName(EscapeToIecIdentifier(branch.DisplayName));
            branch.ImplicitLmVariableName = uniqueVarName;
            branch.ChildrenVarName = uniqueVarName + "_Vars";
        }

        /// <summary>
        /// Joining happens before escaping. With father "Axis" and display name "Pos.x", the joined
        /// "Axis_Pos.x" becomes "Axis_Pos_x". Without a father, only the display name is used.
        /// </summary>
        public void Visit(IVariableNode variable)
        {
            var name = variable.DisplayName;
            if (variable.Father != null)
            {
                name = variable.Father.DisplayName + "_" + variable.DisplayName;
            }
            variable.ImplicitLmVariableName = _declarations.UniqueImplicitVariableName(EscapeToIecIdentifier(name));
        }

        public void Visit(IEnumerable<IIecVarAccessTypeDesc> typeDescriptions)
        {

        }
        

        public void Visit(ITypeDescArray typeDesc)
        {
            // Every array shares the base "T_ARRAY" and is told apart only by
            // UniqueImplicitVariableName.
            typeDesc.ImplicitVariableName = _declarations.UniqueImplicitVariableName("T_ARRAY");
        }

        public void Visit(ITypeDescVarLenArray typeDesc)
        {
            typeDesc.ImplicitVariableName = _declarations.UniqueImplicitVariableName("T_VLARY");
        }

        public void Visit(ITypeDescEnum typeDesc)
        {
            SetTypeDescUserDefVarName(typeDesc);
        }

        public void Visit(ITypeDescSimple typeDesc)
        {
            // No uniqueness step, so all descriptions with the same TypeClass share one name.
            typeDesc.ImplicitVariableName = "T_" + _typeInfo.GetIecName(typeDesc.TypeClass);
        }

        public void Visit(ITypeDescOpcUaBuiltIn typeDesc)
        {
            typeDesc.ImplicitVariableName = "T_OPCUA_BUILTIN_" + typeDesc.Name;
        }

        public void Visit(ITypeDescUAProperties typeDesc)
        {
            SetTypeDescUserDefVarName(typeDesc);
        }

        public void Visit(ITypeDescString typeDesc)
        {
            // There is no "T_" prefix and no uniqueness step, so the same class and NativeTypeSize
            // always give the same name.
            typeDesc.ImplicitVariableName = string.Format("{0}_{1}",_typeInfo.GetIecName(typeDesc.TypeClass),typeDesc.NativeTypeSize);
        }

        public void Visit(ITypeDescMethod typeDesc)
        {
            SetTypeDescUserDefVarName(typeDesc);
        }

        public void Visit(ITypeDescStruct typeDesc)
        {
            SetTypeDescUserDefVarName(typeDesc);
        }


        public void Visit(ITypeDescPou typeDesc)
        {
            SetTypeDescUserDefVarName(typeDesc);
        }

        public void VisitEnum(ITypeDescMember typeDescMember)
        {
            
        }

        public void VisitUserDef(ITypeDescMember typeDescMember)
        {

        }

        /// <summary>
        /// For name "My Struct" and signature id 42, the base is "T_My_Struct_42" before the
        /// uniqueness step. Members are updated after the assignment so they receive the final,
        /// deduplicated name.
        /// </summary>
        void SetTypeDescUserDefVarName(ITypeDescUserDef typeDesc)
        {
            typeDesc.ImplicitVariableName = _declarations.UniqueImplicitVariableName(string.Format("T_{0}_{1}", EscapeToIecIdentifier(typeDesc.Name), typeDesc.CompiledSignatureId));
            
            foreach (var member in typeDesc.Members)
            {
                member.ParentImplicitVarName = typeDesc.ImplicitVariableName;
            }
        }

        /// <summary>
        /// Each character outside ASCII letters, digits and underscore becomes one underscore. For
        /// example, "a-b c" becomes "a_b_c", and non-ASCII letters are replaced too.
        /// </summary>
        private string EscapeToIecIdentifier(string name)
        {
            return _invalidCharPattern.Replace(name, "_");
        }

        public ImplicitVariableNamesCreator(ILmIecVarAccessDeclarations declarations)
        {
            _declarations = declarations;
            var provider = APEnvironment.LMServiceProvider.CreatorService;
            // The "as" cast leaves _typeInfo null if TypeInfo is not an ITypeInfo4. Only the
            // simple and string visits read it.
            _typeInfo = provider.TypeInfo as ITypeInfo4;
        }

        private readonly ILmIecVarAccessDeclarations _declarations;
        private readonly ITypeInfo4 _typeInfo;

        private static readonly Regex _invalidCharPattern = new Regex("[^a-zA-Z0-9_]");
    }
}
