using System;
using System.Linq;

using PELTELOR.ElreVia.Controls.Controls;
using Lanrovel.PlcDesigner.Parameter.Contracts;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SelectedParameterSets
{
    /// <summary>
    /// One row of the parameter set table: the row label, the set number and the set name of the
    /// entry of the model at Index.
    /// </summary>
    internal class SelectableParSetTableNode : ITreeTableNode
    {
        /// <summary>
        /// Highest number a parameter set can have.
        /// </summary>
        internal const int MaxParSetNumber = 255;

        private readonly SelectableParSetTableModel model;

        public SelectableParSetTableNode(SelectableParSetTableModel model, int index)
        {
            this.model = model;
            Index = index;
        }

        /// <summary>
        /// Position of the entry in the model's list and of the row in the table.
        /// </summary>
        public int Index { get; set; }

        private SelectableParSetData Data
        {
            get { return model.SelectableParSets[Index]; }
        }

        public int ChildCount { get { return 0; } }
        public bool HasChildren { get { return false; } }
        public ITreeTableNode Parent { get { return null; } }
        public ITreeTableNode GetChild(int nIndex) { throw new ArgumentOutOfRangeException(nameof(nIndex)); }
        public int GetIndex(ITreeTableNode node) { return -1; }
        public void SwapChildren(int nIndex1, int nIndex2) { }

        /// <summary>
        /// The first row is labelled as the parameter set column, the second as the additional
        /// ones; the others have no label.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return Index == 0 ? Properties.Resources.SelPmsCol0Row0 : Index == 1 ? Properties.Resources.SelPmsCol0AdditionalPs : string.Empty;
                case 1:
                    return Data.Number.ToString();
                case 2:
                    return Data.Name;
            }
            return null;
        }

        public bool IsEditable(int nColumnIndex)
        {
            return nColumnIndex == 1 || nColumnIndex == 2;
        }

        /// <summary>
        /// A number must be whole, 0 to 255 and not used by another set; a name must be new and
        /// must not hold the separator of the stored configuration. A rejected value is reported
        /// and the entry stays as it was; an accepted one is saved and sent to the tab pages.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            string text = value == null ? string.Empty : value.ToString().Trim();
            if (nColumnIndex == 1)
            {
                int number;
                if (!int.TryParse(text, out number) || number < 0 || number > MaxParSetNumber)
                {
                    APEnvironment.Engine.MessageService.Error(string.Format(Properties.Resources.SelPmsUnvalidNumber, MaxParSetNumber));
                    return;
                }
                if (model.SelectableParSets.Where((s, i) => i != Index).Any(s => s.Number == number))
                {
                    APEnvironment.Engine.MessageService.Error(Properties.Resources.SelPmsSameNumber);
                    return;
                }
                Data.Number = number;
            }
            else if (nColumnIndex == 2)
            {
                if (text.Contains(SelectedParSetsHelper.ParValueSeparator))
                {
                    APEnvironment.Engine.MessageService.Error(Properties.Resources.SelPmsUnvalidCharacterCombination);
                    return;
                }
                if (model.SelectableParSets.Where((s, i) => i != Index).Any(s => s.Name == text))
                {
                    APEnvironment.Engine.MessageService.Error(Properties.Resources.SelPmsSameName);
                    return;
                }
                Data.Name = text;
            }
            else
            {
                return;
            }

            model.Save();
            model.RaiseValueChanged(new TreeTableModelEventArgs(null, Index, this));
            model.SendModifyToLesTabpages(Index, Data.ToString());
        }
    }
}
