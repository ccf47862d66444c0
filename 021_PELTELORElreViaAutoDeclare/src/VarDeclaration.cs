using System;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.AutoDeclare;

internal class VarDeclaration : IVarDeclaration4
{
    private readonly AutoDeclare _autoDeclare;

    public VarDeclaration(AutoDeclare autoDeclare)
    {
        if (autoDeclare == null)
        {
            throw new ArgumentNullException("autoDeclare");
        }

        _autoDeclare = autoDeclare;
    }

    public string Comment => _autoDeclare.Comment;

    public string Address => _autoDeclare.Address;

    public VarDeclarationFlags Flags => _autoDeclare.Flags;

    public string Name => _autoDeclare.Name;

    public string InitValue => _autoDeclare.InitValue;

    public VarDeclarationScope Scope => _autoDeclare.Scope;

    public string Type
    {
        get
        {
            // Parameters are appended only when the list is non-null and has at least one item.
            // For type FB_A with a=1 and b=2, the result is FB_A(a := 1, b := 2).
            if (_autoDeclare.AdditionalFBInitParameters != null && _autoDeclare.AdditionalFBInitParameters.Any())
            {
                var stBuilder = new StringBuilder();
                stBuilder.Append(_autoDeclare.Type).Append("(");

                // Stays false until the first parameter is written, so the comma goes only between
                // items.
                var bFirst = false;
                foreach (var item in _autoDeclare.AdditionalFBInitParameters)
                {
                    if (bFirst)
                    {
                        stBuilder.Append(", ");
                    }
                    stBuilder.Append(item.Name + " := " + item.Initial);
                    bFirst = true;
                }
                stBuilder.Append(")");
                return stBuilder.ToString();
            }
            return _autoDeclare.Type;
        }
    }

    public VarDeclarationScope2 Scope2 => _autoDeclare.Scope2;

    public bool Implicit => false;

    public bool InstancePath => false;

    public string[] Pragmas => [];
}
