// Written from its callers (in no part): a type of a native element's variable as the application declares it (the
// native element type generator, the structured type's members and the used variables context, which keys the user
// defined types by it). Two scoped variables of the same type name are equal, so each type is generated once.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.NativeElement
{
    class ScopedVariable : IScopedVariable
    {
        private readonly IType _type;

        internal ScopedVariable(IType type)
        {
            if (type == null)
                throw new ArgumentNullException("type");
            _type = type;
        }

        public IType Type
        {
            get { return _type; }
        }

        /// <summary>The type's name as the application writes it.</summary>
        public string TypeNameFromApp
        {
            get { return _type.ToString(); }
        }

        public override bool Equals(object obj)
        {
            IScopedVariable other = obj as IScopedVariable;
            return other != null && string.Equals(TypeNameFromApp, other.TypeNameFromApp, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(TypeNameFromApp);
        }
    }

    /// <summary>A scoped variable of an enumeration, with the enumeration's base type kept apart.</summary>
    class ScopedVariableBase : ScopedVariable, IScopedVariableBase
    {
        private readonly IType _baseType;

        internal ScopedVariableBase(IType type, IType baseType) : base(type)
        {
            _baseType = baseType;
        }

        public IType BaseType
        {
            get { return _baseType; }
        }
    }
}
