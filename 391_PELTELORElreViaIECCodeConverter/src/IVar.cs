/*
 * Bundles a variable with its data type, name and variable kind as read-only properties;
 * IVariableDeclaration lists these.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedInterface]
    public interface IVar
    {
        IVariable Var { get; }
        IDataType Type { get; }
        string Name { get; }
        VariableType VarType { get; }
    }
}
