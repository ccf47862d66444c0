/*
 * Leaf row of AddExtraFunctionsModel that shows one MachineModule as four columns. Those columns
 * are the module name and the read-inputs, write-outputs and multi-task flags. The node has no
 * children and returns null as its parent. Edits go straight into the MachineModule's flags, and
 * each SetValue reports the change to the model using this node's index under the model's
 * Sentinel.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace AlleTro.Extra_Functions
{
    internal class ExtraFunctionsTreeTableNode : ITreeTableNode
    {
        #region "Fields"
        AddExtraFunctionsModel _model;
        MachineModule _mm;
        #endregion

        #region "Ctor"
        /// <summary>
        /// This constructor sets no MachineModule, so the column accessors need the two-argument
        /// form.
        /// </summary>
        public ExtraFunctionsTreeTableNode(AddExtraFunctionsModel model)
        {
            _model = model;
        }

        public ExtraFunctionsTreeTableNode(AddExtraFunctionsModel model, MachineModule mm)
            : this(model)
        {
            _mm = mm;
        }
        #endregion

        #region ITreeTableNode Members

        public int ChildCount
        {
            get { return 0; }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new NotImplementedException("This node has no children.");
        }

        public int GetIndex(ITreeTableNode node)
        {
            throw new NotImplementedException("This node has no children.");
        }

        /// <summary>
        /// Column 0 is the module's full name, 1 is ReadInputs, 2 is WriteOutputs and 3 is MTCFree;
        /// any other index throws.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0: return _mm.MachineModuleName;
                case 1: return _mm.ReadInputs;
                case 2: return _mm.WriteOutputs;
                case 3: return _mm.MTCFree;
                default:
                    throw new NotImplementedException();
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0: return false;
                case 1: return true;
                case 2: return true;
                case 3: return true;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Values are cast to bool, so a non-bool value in columns 1 to 3 throws
        /// InvalidCastException before the model is notified.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case 0: break;
                case 1: _mm.ReadInputs = (bool)value; break;
                case 2: _mm.WriteOutputs = (bool)value; break;
                // One checkbox drives both multi-task flags, so MTCLogic, which WriteToProject
                // uses, always matches the MTCFree value shown.
                case 3: _mm.MTCLogic = _mm.MTCFree = (bool)value; break;
                default:
                    throw new NotImplementedException();
            }

            // Runs for column 0 as well, even though nothing changes there.
            _model.RaiseChanged(new TreeTableModelEventArgs(null, _model.Sentinel.GetIndex(this), this));
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new NotImplementedException("Swap children is not allowed.");
        }

        #endregion
    }
}
