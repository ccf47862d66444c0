/*
 * Base for named user-defined type descriptions identified by a TypeDescUserDefId, whose two
 * fields are forwarded as CompiledSignatureId and ExportedTypeId. Members are appended through the
 * internal AddMember and read back as ITypeDescMember. Two virtual hooks give a member variable's
 * type and memory offset, taken directly from the variable unless a subclass overrides them.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
    public abstract class TypeDescUserDef : TypeDescAbstract, ITypeDescUserDef
    {
        public string Name { get; }

        public bool IsUnion { get; }

        public TypeDescUserDefId TypeDescId { get; }

        public int CompiledSignatureId => TypeDescId.LmSignatureId;

        public string ExportedTypeId => TypeDescId.ExportedTypeId;

        private readonly LList<TypeDescMember> _members = new LList<TypeDescMember>();

        protected TypeDescUserDef(string name, TypeDescUserDefId typeDescId, bool isUnion = false)
        {
            Name = name;
            IsUnion = isUnion;
            TypeDescId = typeDescId;
            // A subclass constructor runs after this one and may overwrite it, as TypeDescMethod
            // does.
            TypeClass = TypeClass.TYPE_USERDEF;
        }

        internal void AddMember(TypeDescMember memberDesc)
        {
            _members.Add(memberDesc);
        }

        public IEnumerable<ITypeDescMember> Members => _members;

        /// <summary>
        /// Yields TYPE_POU_UNION when IsUnion is set, otherwise TYPE_POU_STRUCTURE; TypeDescPou and
        /// TypeDescMethod override it.
        /// </summary>
        public virtual string POUTypeClass => (IsUnion) ? "TYPE_POU_UNION" :   "TYPE_POU_STRUCTURE";
        
       
        internal virtual ICompiledType GetMemberType(_IVariable var)
        {
            return var.CompiledType;
        }

        internal virtual int GetMemoryOffset(_IVariable var)
        {
            return var.DataLocation.Offset;
        }
    }
}
