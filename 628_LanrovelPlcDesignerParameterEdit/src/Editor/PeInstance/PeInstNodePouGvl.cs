/*
 * Provides the top and bottom levels of the instances tree. PeInstNodePouGvl is the root row for
 * one POU or GVL. It hangs directly off the model's sentinel and holds the instance nodes found in
 * that object. It shows its name with a POU or GVL icon and returns itself for the Edit cell.
 * PeInstNodeVar is a parameter entry under an instance: it reuses the type-model leaf, but blanks
 * the instance-name column and shows its effective index, the parent's base index plus its own
 * offset, in hex.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.PeType;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Model;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.PeInstance
{
    class PeInstNodePouGvl : ITreeTableNode, IPeNode
    {
        private PeInstModel model;

        public List<PeInstNodeBaseIndex> Children { get; }
        public NodeType EntryType { get; }
        public string PouOrGvlName { get; set; }
        public Guid ObjectGuid { get; }

        public PeInstNodePouGvl(PeInstModel model, NodeType entryType, Guid objectGuid, string pouOrGvlName)
        {
            this.model = model;
            PouOrGvlName = pouOrGvlName;
            EntryType = entryType;
            ObjectGuid = objectGuid;
            Children = new List<PeInstNodeBaseIndex>();
        }

        /// <summary>
        /// Position among the root rows, used when announcing a change to this node.
        /// </summary>
        int Index => model.Sentinel.GetIndex(this);

        public ITreeTableNode GetChild(int nIndex)
        {
            return Children[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            int i = 0;
            foreach (PeInstNodeBaseIndex child in Children)
            {
                if (child == node)
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

        public bool IsEditable(int nColumnIndex)
        {
            nColumnIndex = model.GetAdaptedColIndex(nColumnIndex);

            return true;
        }

        public object GetValue(int nColumnIndex)
        {
            nColumnIndex = model.GetAdaptedColIndex(nColumnIndex);

            switch ((PeTypeModel.ColTypeIndex)nColumnIndex)
            {
                case PeTypeModel.ColTypeIndex.Var:
                    return new CellVariableData(EntryType == NodeType.POU ? ResourcesEditor.Resources_STSmall : ResourcesEditor.Resources_GVLSmall, PouOrGvlName ?? string.Empty, SystemColors.ControlText, false);
                case PeTypeModel.ColTypeIndex.Edit:
                    return this;
                default:
                    return "";
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            nColumnIndex = model.GetAdaptedColIndex(nColumnIndex);
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            if (nColumnIndex == (int)PeTypeModel.ColTypeIndex.Var)
            {
                // A non-string value sets the name to null, which GetValue shows as an empty name.
                PouOrGvlName = value as string;
            }
            // Every SetValue call refreshes the row, even when the column is not the variable
            // column.
            model.RaiseValueChanged(new TreeTableModelEventArgs(null, Index, this));
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            PeInstNodeBaseIndex temp = Children[nIndex1];
            Children[nIndex1] = Children[nIndex2];
            Children[nIndex2] = temp;
        }

        public bool HasChildren => Children.Count > 0;

        public int ChildCount => Children.Count;

        /// <summary>
        /// Roots hang directly off the sentinel, which is also where Index looks up their position.
        /// </summary>
        public ITreeTableNode Parent => model.Sentinel;

        /// <summary>
        /// Identified by the object GUID text rather than the displayed name, so renaming the row
        /// leaves its id unchanged.
        /// </summary>
        public string Id => (ObjectGuid.ToString());

        /// <summary>
        /// Chosen per object when the tree is built: Gvl for objects found by the GVL query, POU
        /// for objects found only by the POU query.
        /// </summary>
        public enum NodeType
        {
            Gvl = 0,
            POU = 1
        }
    }

    class PeInstNodeVar : PeTypeNodeVar
    {
        public PeInstNodeVar(ITreeTableNode parent, PeInstModel model, LanrovelParamTemplateExt parTemplExt)
            : base(parent,  model,  parTemplExt)
        {
        }

        public override object GetValue(int nColumnIndex)
        {
            // Parameter entries carry no instance name of their own.
            if (nColumnIndex == PeInstModel.ColIndexInstanceName)
                return String.Empty;

            try
            {
                var value = base.GetValue(nColumnIndex);
                // Adapted column 3 holds the leaf's offset text; here that text is parsed as a
                // decimal integer and turned into the absolute index.
                if (model.GetAdaptedColIndex(nColumnIndex) == 3)
                {
                    // Effective index is shown as baseIndex + offset
                    string offsetText = value as string;

                    if (offsetText != null && Int32.TryParse(offsetText, out int offsetInt))
                    {
                        var parentBaseIndex = parent as PeInstNodeBaseIndex;

                        // Without a parent instance or a base index, the raw offset is shown.
                        if (parentBaseIndex?.ParamInst?.BaseIndex == null)
                        {
                            return value;
                        }

                        object baseIndexValue;
                        string baseIndexText;

                        if (Helper.ConvertStringValue(TypeClass.Int, parentBaseIndex.ParamInst?.BaseIndex, out baseIndexValue, out baseIndexText))
                        {
                            // Example: offset "5" with a base index converting to 4096 yields
                            // 4101, shown as 16#1005. The cast unboxes, so it needs a boxed long;
                            // any other boxed type throws and the cell shows WrongValue.
                            return String.Format("16#{0:X4}", offsetInt + (long)baseIndexValue);
                        }
                    }
                }
                return value;
            }
            catch
            {
                // Any failure while reading or computing the cell shows the WrongValue text
                // instead of throwing into the view.
                return ResourcesEditor.WrongValue;
            }
        }

        /// <summary>
        /// The instance-name column is never editable here. Of the adapted columns, only the
        /// variable column and adapted column 2, which view column 3 maps to, are editable.
        /// </summary>
        public override bool IsEditable(int nColumnIndex)
        {
            if (nColumnIndex == PeInstModel.ColIndexInstanceName)
                return false;

            nColumnIndex = model.GetAdaptedColIndex(nColumnIndex);
            return ((nColumnIndex == (int)PeTypeModel.ColTypeIndex.Var) ||
                    (nColumnIndex == PeInstModel.ColIndexInstanceName));
        }
    }
}
