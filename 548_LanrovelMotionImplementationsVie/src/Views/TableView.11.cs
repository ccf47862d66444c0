using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Factories;
using Lanrovel.Motion.Contracts.Presenter.GraphComponents;
using Lanrovel.Motion.Contracts.Presenter.Services;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Gui.TableControl;
using Lanrovel.Motion.Gui.TableControl.Contracts;
using Lanrovel.Motion.Gui.TableControl.Implementation;
using Lanrovel.Motion.Gui.TableControl.Implementation.Data;
using Lanrovel.Motion.Gui.TableControl.Implementation.TableInitializing;
using NLog;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Lanrovel.Motion.Implementations.View.Views
{
    public partial class TableView : ViewBase, IContextMenuSupported
    {
        #region Private Methods
        /// <summary>
        /// Boundary columns of a segment become read-only: X0 on the first segment and X1 on the
        /// last, or both on every segment while segments are locked. Calling this again after a
        /// lock toggle recomputes every flag, so nothing left over from an earlier state survives.
        /// </summary>
        private void SetRowPropertyOnLockUnlockSegments()
        {
            // Iterates over a snapshot from ToList, so the loop sees a fixed set of image
            // adapters.
            foreach (var imageAdapter in _graphAdapter.GetGraphicalObjectAdapters<IImageAdapter>().ToList())
            {
                Row row = _tableManager.GetData(imageAdapter.ComponentId);
                int segmentId = _graphAdapter.GetSegmentIdByComponentId(imageAdapter.ComponentId);
                row["X0"].ReadOnly = _graphAdapter.IsFirstSegment(segmentId) || _graphAdapter.IsSegmentLocked;
                row["X1"].ReadOnly = _graphAdapter.IsLastSegment(segmentId) || _graphAdapter.IsSegmentLocked;
            }
        }

        /// <summary>
        /// Compares two cell texts as numbers parsed in the current culture, so "10" sorts after
        /// "9" and decimal separators follow the user's locale.
        /// </summary>
        private int SortOrderForTable(string firstValue, string secondValue)
        {
            INumber firstNumber = _numberFactory.CreateNumber(firstValue, CultureInfo.CurrentCulture);
            INumber secondNumber = _numberFactory.CreateNumber(secondValue, CultureInfo.CurrentCulture);

            int sortResult = _numberComparer.Compare(firstNumber, secondNumber);
            return sortResult;
        }
        #endregion
        #region Interface IContextMenuSupported
        public void CloseContextMenu()
        {
            // Does nothing while no table manager exists.
            _tableManager?.CloseContextMenu();
        }

        #endregion

        public void UpdateTableView(int columnList)
        {
            _tableManager.UpdateTableView(columnList);
        }

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TableView));
            SuspendLayout();
            // 
            // TableView
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            ForeColor = System.Drawing.SystemColors.ControlText;
            Name = "TableView";
            ResumeLayout(false);
        }

        #endregion
    }
}
