/*
 * Decides what may be dropped onto a network input or output terminator, leaving painting and
 * hit-testing to the base class. Every accepted case requires the Inside position. The Accepts
 * flags, IsBoolean and Input then select which toolbox items, library tree entries or typed
 * variable names fit.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LibraryManager;
using PELTELOR.ElreVia.Core.References;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.ToolBox;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    /// <summary>
    ///  an input or output of a network.
    /// </summary>
    internal class NWLTerminatorConnectorCell : AbstractNWLConnectorCell
    {
        public NWLTerminatorConnectorCell()
        {
        }

        public NWLTerminatorConnectorCell(long lItemId)
            : base(lItemId)
        {
        }
        
        public override bool AcceptDropAt(object o, Pos pos)
        {
            if (o != null)
            {
                // The editor is looked up once, but only text drops use it.
                var nwlEditor = this.Control.Parent as NWLEditor;
                if (o is IToolBoxItem)
                {
                    var item = o as NWLToolBoxItem;
                    if (item == null)
                    {
                        return false;
                    }

                    // && binds tighter than ||, so each alternative checks Inside on its own.
                    // Branches also need a writable network, an output terminator and
                    // AcceptsBranch, while contacts need IsBoolean to be known and true.
                    if (pos == Pos.Inside && 
                        ((item == NWLToolBoxItem.Branch || item == NWLToolBoxItem.LDBranch) && (this.TopLevelParent as NWLNetworkCell).IsReadOnly == false && this.Input == false && this.AcceptsBranch) ||
                         (pos == Pos.Inside && this.AcceptsBox && item.IsBox) ||
                         (pos == Pos.Inside && this.AcceptsAssignment && item == NWLToolBoxItem.Assignment) ||
                         (pos == Pos.Inside && this.AcceptsCoil && (item == NWLToolBoxItem.Coil || item == NWLToolBoxItem.CoilReset || item == NWLToolBoxItem.CoilSet)) ||
                         (pos == Pos.Inside && this.AcceptsContact && this.IsBoolean.HasValue && this.IsBoolean.Value && (item == NWLToolBoxItem.Contact || item == NWLToolBoxItem.ContactNegated)))
                    {
                        return true;
                    }
                }
                else if (o is IBoxTree)
                {
                    var tree = o as IBoxTree;
                    // Tree operands are accepted wherever contacts are, without checking their
                    // type.
                    if (tree is IBoxTreeOperand) // variable
                    {
                        if (pos == Pos.Inside && this.AcceptsContact)
                        {
                            return true;
                        }
                    }
                    else if (tree is IBoxTreeBox)
                    {
                        if (pos == Pos.Inside && this.AcceptsBox)
                        {
                            return true;
                        }
                    }
                }
                else if (o is string)
                {
                    IType type;
                    // Text resolves to a variable that would need declaring: user-defined types
                    // are accepted where boxes are, boolean ones only on input terminators, and
                    // every other type class is rejected.
                    string stVarToCreate = Common.GetVariableToDeclare(nwlEditor == null ? Guid.Empty : nwlEditor.ObjectGuid, (string)o, out type);
                    if (!string.IsNullOrEmpty(stVarToCreate) && type != null)
                    {
                        if (type.Class == TypeClass.Userdef)
                        {
                            if (pos == Pos.Inside && this.AcceptsBox)
                            {
                                return true;
                            }
                        }
                        else if (type.Class == TypeClass.Bool)
                        {
                            if (this.Input && pos == Pos.Inside)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }
    }
}
