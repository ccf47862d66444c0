/*
 * Exposes a ProgressControl through IProgressCallback by explicit interface implementation, where
 * each interface member forwards straight to the matching base member, so code holding only the
 * callback can drive the control's task display, progress and abort state.
 */
#region Using Directives

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;

#endregion

namespace PELTELOR.ElreVia.VisualElemRepository
{
    class LocalProgressControl : PELTELOR.ElreVia.Controls.Controls.ProgressControl, IProgressCallback
    {
        public LocalProgressControl()
            : base()
        {
        }

        #region IProgressCallback Members

        /// <summary>
        /// Explicit members are reachable only through an IProgressCallback reference, not on the
        /// control itself.
        /// </summary>
        bool IProgressCallback.Abortable
        {
            get { return base.Abortable; }
            set { base.Abortable = value; }
        }

        bool IProgressCallback.Aborting
        {
            get { return base.Aborting; }
        }

        void IProgressCallback.NextTask(string stTask, int nItemsTotal, string stItemsUnit)
        {
            base.NextTask(stTask, nItemsTotal, stItemsUnit);
        }

        void IProgressCallback.TaskProgress(string stItem)
        {
            base.TaskProgress(stItem);
        }

        void IProgressCallback.TaskProgress(string stItem, int nItemsCompletedIncrement)
        {
            base.TaskProgress(stItem, nItemsCompletedIncrement);    
        }

        void IProgressCallback.Finish()
        {
            base.Finish();
        }

        #endregion
    }
}
