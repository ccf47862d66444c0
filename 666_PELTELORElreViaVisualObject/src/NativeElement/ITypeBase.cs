/*
 * Type descriptions for native elements. Every type has a name, a variable name and two settable
 * names; arrays add a base type and dimensions, structured types add a member collection, and
 * scoped variables expose a language model type.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.NativeElement
{
    interface ITypeBase
    {
        String TypeName { get;}
        String VariableName { get; }

        String TypeVariableName { get; set; }
        String TypeNameFromApp { get; set; }
    }
    interface IArrayType : ITypeBase
    {
        ITypeBase BaseType { get; }
        ArrayDimension[] Dimensions { get; }
    }
    interface IScalarType : ITypeBase
    {
    }
    interface IStructuredType : ITypeBase
    {
        System.Collections.Generic.ICollection<ITypeBase> Members { get; }
    }

    interface IScopedVariable
    {
        IType Type { get; }
        String TypeNameFromApp { get; }
    }
    interface IScopedVariableBase : IScopedVariable
    {
        IType BaseType { get; }
    }
}
