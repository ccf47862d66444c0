using System;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem
{
    // The tables of the open-dialog action's control (InputOpenDialogControl), in no part: written from the control, which
    // shows the chosen dialog's parameters with the values the action passes and the dialog results after which the
    // action writes the dialog's outputs back, and keeps both per dialog while another one is chosen.

    /// <summary>The parameters and result values configured for one dialog, kept while another dialog is chosen.</summary>
    internal sealed class DialogConfiguration
    {
        internal Hashtable Parameters { get; set; }

        internal Hashtable ResultValues { get; set; }
    }

    /// <summary>
    /// The dialog's interface variables (name, type, value): the value, an IEC expression edited in the value column,
    /// is what the action passes to the dialog (an in-out or output parameter's value is the variable the dialog's result
    /// is written to).
    /// </summary>
    internal sealed class DialogParameterTreeTableModel : AbstractTreeTableModel
    {
        internal const int COLUMN_NAME = 0;
        internal const int COLUMN_TYPE = 1;
        internal const int COLUMN_VALUE = 2;

        internal DialogParameterTreeTableModel(IVisualInterfaceVariable[] dialogParameters, Guid gdCallingObject, int nProjectHandle)
        {
            SingleLineIECCellEditor valueEditor = new SingleLineIECCellEditor();
            valueEditor.Initialize(gdCallingObject, nProjectHandle);
            UnderlyingModel.AddColumn(Strings.DialogParameterName_Label, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, null, false);
            UnderlyingModel.AddColumn(Strings.DialogParameterType_Label, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, null, false);
            UnderlyingModel.AddColumn(Strings.DialogParameterValue_Label, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, valueEditor, true);
            foreach (IVisualInterfaceVariable parameter in dialogParameters)
            {
                UnderlyingModel.AddRootNode(new ParameterNode(parameter));
            }
        }

        internal int RowCount
        {
            get { return GetRootCount(); }
        }

        /// <summary>The parameters given a value: name to value.</summary>
        internal Hashtable Parameters
        {
            get
            {
                Hashtable parameters = new Hashtable();
                foreach (ParameterNode node in Nodes())
                {
                    if (!string.IsNullOrEmpty(node.Value))
                        parameters[node.Parameter.Name] = node.Value;
                }
                return parameters;
            }
            set
            {
                foreach (ParameterNode node in Nodes())
                {
                    node.Value = value != null ? value[node.Parameter.Name] as string : null;
                }
                RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
            }
        }

        /// <summary>Whether the dialog has parameters it gives back (in-out or output).</summary>
        internal bool HasOutputParameters
        {
            get
            {
                foreach (ParameterNode node in Nodes())
                {
                    if (node.IsOutput)
                        return true;
                }
                return false;
            }
        }

        /// <summary>Whether a parameter the dialog gives back has been given the variable it is written to.</summary>
        internal bool OutputParametersConfigured
        {
            get
            {
                foreach (ParameterNode node in Nodes())
                {
                    if (node.IsOutput && !string.IsNullOrEmpty(node.Value))
                        return true;
                }
                return false;
            }
        }

        private System.Collections.Generic.IEnumerable<ParameterNode> Nodes()
        {
            for (int i = 0; i < GetRootCount(); i++)
            {
                yield return (ParameterNode)GetRoot(i);
            }
        }

        private sealed class ParameterNode : ITreeTableNode
        {
            internal ParameterNode(IVisualInterfaceVariable parameter)
            {
                Parameter = parameter;
            }

            internal IVisualInterfaceVariable Parameter { get; }

            internal string Value { get; set; }

            internal bool IsOutput
            {
                get { return Parameter.VariableType == Operator.VarInOut || Parameter.VariableType == Operator.VarOutput; }
            }

            public int ChildCount { get { return 0; } }
            public ITreeTableNode GetChild(int nIndex) { throw new ArgumentOutOfRangeException("nIndex"); }
            public int GetIndex(ITreeTableNode node) { return -1; }
            public bool HasChildren { get { return false; } }
            public ITreeTableNode Parent { get { return null; } }
            public void SwapChildren(int nIndex1, int nIndex2) { throw new InvalidOperationException(); }

            public object GetValue(int nColumnIndex)
            {
                switch (nColumnIndex)
                {
                    case COLUMN_NAME: return Parameter.Name;
                    case COLUMN_TYPE: return Parameter.Type;
                    default: return Value;
                }
            }

            public bool IsEditable(int nColumnIndex)
            {
                return nColumnIndex == COLUMN_VALUE;
            }

            public void SetValue(int nColumnIndex, object value)
            {
                if (nColumnIndex == COLUMN_VALUE)
                    Value = value as string;
            }
        }
    }

    /// <summary>
    /// The dialog results (the labels of Strings.InputDialog_Result, numbered by their place) with a check box each: after
    /// a checked result the action writes the dialog's outputs back.
    /// </summary>
    internal sealed class ResultTreeTableModel : AbstractTreeTableModel
    {
        internal ResultTreeTableModel()
        {
            UnderlyingModel.AddColumn(Strings.ResultUse_Label, HorizontalAlignment.Center, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
            UnderlyingModel.AddColumn(Strings.ResultValue_Label, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, null, false);
            string[] results = Strings.InputDialog_Result.Split(';');
            for (int i = 0; i < results.Length; i++)
            {
                UnderlyingModel.AddRootNode(new ResultNode(i, results[i]));
            }
        }

        /// <summary>The checked results: their numbers as keys.</summary>
        internal Hashtable Selected
        {
            get
            {
                Hashtable selected = new Hashtable();
                for (int i = 0; i < GetRootCount(); i++)
                {
                    ResultNode node = (ResultNode)GetRoot(i);
                    if (node.Use)
                        selected[node.Result] = null;
                }
                return selected;
            }
            set
            {
                for (int i = 0; i < GetRootCount(); i++)
                {
                    ResultNode node = (ResultNode)GetRoot(i);
                    node.Use = value != null && value.ContainsKey(node.Result);
                }
                RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
            }
        }

        private sealed class ResultNode : ITreeTableNode
        {
            private readonly string _stLabel;

            internal ResultNode(int nResult, string stLabel)
            {
                Result = nResult;
                _stLabel = stLabel;
            }

            internal int Result { get; }

            internal bool Use { get; set; }

            public int ChildCount { get { return 0; } }
            public ITreeTableNode GetChild(int nIndex) { throw new ArgumentOutOfRangeException("nIndex"); }
            public int GetIndex(ITreeTableNode node) { return -1; }
            public bool HasChildren { get { return false; } }
            public ITreeTableNode Parent { get { return null; } }
            public void SwapChildren(int nIndex1, int nIndex2) { throw new InvalidOperationException(); }
            public object GetValue(int nColumnIndex) { return nColumnIndex == 0 ? (object)Use : _stLabel; }
            public bool IsEditable(int nColumnIndex) { return nColumnIndex == 0; }

            public void SetValue(int nColumnIndex, object value)
            {
                if (nColumnIndex == 0)
                    Use = Convert.ToBoolean(value);
            }
        }
    }

    /// <summary>
    /// The value column's editor: the text of an IEC expression, for the project and object the control was initialized
    /// with (the plainest form: a text box).
    /// </summary>
    internal sealed class SingleLineIECCellEditor : TextBoxTreeTableViewEditor
    {
        internal Guid ObjectGuid { get; private set; }

        internal int ProjectHandle { get; private set; }

        internal void Initialize(Guid gdObject, int nProjectHandle)
        {
            ObjectGuid = gdObject;
            ProjectHandle = nProjectHandle;
        }
    }
}
