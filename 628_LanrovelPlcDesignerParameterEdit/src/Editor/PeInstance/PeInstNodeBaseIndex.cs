/*
 * Models one parameter-instance row of the instances table: a variable found with a
 * LanrovelParamInst attribute, shown under its POU/GVL root with its parameter entries as
 * children. Cells read from and write to the shared LanrovelParamInst. Edits to the instance name
 * or base index are written back with WriteNewPragma before the model is told to refresh. Column
 * numbers arrive in view form: the instance-name column is handled first, and every other column
 * goes through GetAdaptedColIndex. PeInstNodeParamVar is a plain PeTypeNodeVar subclass built with
 * an instances model.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.PeType;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Model;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.PeInstance
{
    class PeInstNodeBaseIndex : ITreeTableNode, IPeNode
    {
        /// <summary>
        /// Owning model; it supplies the online flag, the column mapping, the base-index list and
        /// the change notifications.
        /// </summary>
        private PeInstModel model;
        public LanrovelParamInst ParamInst { get; }
        public List<PeTypeNodeVar> Children { get; } = new List<PeTypeNodeVar>();

        public PeInstNodeBaseIndex(ITreeTableNode parent, PeInstModel model, LanrovelParamInst paramInst)
        {
            Parent = parent;
            this.model = model;
            ParamInst = paramInst;
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return Children[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            int i = 0;
            foreach (PeTypeNodeVar child in Children)
            {
                if (child == node)
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

        /// <summary>
        /// Nothing is editable while the model is online. Offline, the instance name and every base
        /// column except the type are editable.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            if (model.IsOnline)
            {
                return false;
            }

            if (nColumnIndex == PeInstModel.ColIndexInstanceName)
            {
                return true;
            }
            nColumnIndex = model.GetAdaptedColIndex(nColumnIndex);
            return nColumnIndex != (int)PeTypeModel.ColTypeIndex.Type;
        }

        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == PeInstModel.ColIndexInstanceName)
            {
                return string.IsNullOrEmpty(ParamInst.InstName) ? string.Empty : ParamInst.InstName;
            }

            nColumnIndex = model.GetAdaptedColIndex(nColumnIndex);
            switch ((PeTypeModel.ColTypeIndex) nColumnIndex)
            {
                case PeTypeModel.ColTypeIndex.Edit:
                    return this;
                case PeTypeModel.ColTypeIndex.Var:
                    return (new CellVariableData(ResourcesEditor.Resources_VarSmall, ParamInst.VariableName ?? string.Empty,
                        SystemColors.ControlText, false));
                case PeTypeModel.ColTypeIndex.Index:
                    return ParamInst.BaseIndex ?? string.Empty;
                case PeTypeModel.ColTypeIndex.Type:
                    return ParamInst.OriginalTypeName ?? string.Empty;
                default:
                    return string.Empty;
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            // A non-string value becomes null here; the instance-name branch then stores null as
            // the new name whenever the current name differs.
            string text = value as string;

            if (nColumnIndex == PeInstModel.ColIndexInstanceName && ParamInst.InstName != text)
            {
                ParamInst.InstName = text;
                ParamInst.WriteNewPragma();
            }
            else
            {
                nColumnIndex = model.GetAdaptedColIndex(nColumnIndex);

                switch ((PeTypeModel.ColTypeIndex)nColumnIndex)
                {
                    case PeTypeModel.ColTypeIndex.Edit:
                        break;
                    case PeTypeModel.ColTypeIndex.Index:
                    {
                        // Input that doesn't convert as Word is ignored with no message and no
                        // refresh.
                        if (Helper.ConvertStringValue(TypeClass.Word, text, out var valueValue, out _))
                        {
                            try
                            {
                                Int32 valueInt = Convert.ToInt32(valueValue);

                                // Re-entering the current index returns early, which also keeps
                                // this node's own value from being reported as a duplicate below.
                                if (ParamInst.BaseIndex != null && Helper.ConvertStringValue(TypeClass.Word, ParamInst.BaseIndex, out var oldValue, out _))
                                {
                                    if (Convert.ToInt32(oldValue) == valueInt)
                                        return;
                                }

                                if (valueInt < Helper.MinUserIndex || valueInt > Helper.MaxUserIndex)
                                {
                                    APEnvironment.Engine.MessageService.Error(String.Format(ResourcesEditor.ErrNewBaseIndexOutOfLimits, text, Helper.MinUserIndex, Helper.MaxUserIndex));
                                    return;
                                }

                                // The list covers every instance under every root, including this
                                // one, so a duplicate is rejected across the whole loaded tree.
                                int[] baseIndexes = model.GetBaseIndexList();

                                foreach (int baseIndex in baseIndexes)
                                {
                                    if (valueInt == baseIndex)
                                    {
                                        APEnvironment.Engine.MessageService.Error(String.Format(ResourcesEditor.ErrNewBaseIndexAlreadyUsed, text));
                                        return;
                                    }
                                }
                                // Stored in IEC hex form with at least four uppercase digits, e.g.
                                // 4096 becomes 16#1000 and 42 becomes 16#002A.
                                ParamInst.BaseIndex = string.Format("16#{0:X4}", valueInt);
                                ParamInst.WriteNewPragma();

                                // Update all children that show their effective index (which is baseIndex + offset)
                                for (var i = 0; i < ChildCount; i++)
                                {
                                    model.RaiseValueChanged(new TreeTableModelEventArgs(null, -1, GetChild(i)));
                                }
                            }
                            catch
                            {
                                APEnvironment.Engine.MessageService.Error(String.Format(ResourcesEditor.ErrNewBaseIndexOutOfLimits, text, Helper.MinUserIndex, Helper.MaxUserIndex));
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }

                        break;
                    }
                }
            }
            // Refreshes this row after every edit that reaches this point, including columns that
            // no case above handles.
            model.RaiseValueChanged(new TreeTableModelEventArgs(null, GetIndex(this), this));
        }
        
        /// <summary>
        /// Swaps two children in place; an index outside the list makes the List indexer throw.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            PeTypeNodeVar temp = Children[nIndex1];
            Children[nIndex1] = Children[nIndex2];
            Children[nIndex2] = temp;
        }

        public bool HasChildren => Children.Count > 0;

        public int ChildCount => Children.Count;

        public ITreeTableNode Parent { get; }

        /// <summary>
        /// Identified by the instance's variable name, or an empty string when there is no
        /// instance.
        /// </summary>
        public string Id => ParamInst == null ? string.Empty : ParamInst.VariableName;
    }

    class PeInstNodeParamVar : PeTypeNodeVar
    {
        public PeInstNodeParamVar(ITreeTableNode parent, PeInstModel model, LanrovelParamTemplateExt parTemplExt)
            : base(parent, model, parTemplExt)
        {
        }
    }
}
