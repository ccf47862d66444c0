/*
 * Keeps a data set drop-down in step with a data set collection in both directions.
 * InitializeControl subscribes to two events on the collection: a list change rebuilds the items,
 * and an active-set change selects the matching item. A user's choice writes the active set back
 * to the collection. SetSession should come first, because every error path reports through the
 * session's exception service.
 */
using Lanrovel.Datalogger.Core.HelperClasses;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DataLogger.Contracts.Services;
using Lanrovel.Engineering.DataLogger.Contracts.Session;
using System;
using System.Windows.Forms;
using ActiveDataSet = Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IDataSet;

namespace Lanrovel.Datalogger.Core.Controls
{
    public partial class DataSetControl : UserControl {
        private DataSets dataSetCollection;
        /// <summary>
        /// Created once in the constructor, so the same instances are added and removed.
        /// </summary>
        private EventHandler<DataSetCollectionUpdatedEventArgs> dataSetCollectionUpdatedHandler;
        private EventHandler<ActiveDataSetChangedEventArgs> activeDataSetChangedHandler;
        private ISession currentSession;

        private ToolTip toolTipActiveDataSet = new ToolTip();

        public DataSetControl() {
            InitializeComponent();
            dataSetCollectionUpdatedHandler = new EventHandler<DataSetCollectionUpdatedEventArgs>(OnDataSetCollectionChangedEvent);
            activeDataSetChangedHandler = new EventHandler<ActiveDataSetChangedEventArgs>(OnActiveDataSetChangedEvent);
        }

        /// <summary>
        /// Detaches from any previous collection first, so a re-initialized control does not react
        /// to events from both. A null argument throws on subscribe and is reported as an error.
        /// </summary>
        public void InitializeControl(DataSets dataSetCollection) {
            try
            {
                if (null != this.dataSetCollection) {
                    this.dataSetCollection.DataSetCollectionChangedEvent -= this.dataSetCollectionUpdatedHandler;
                    this.dataSetCollection.ActiveDataSetChangedEvent -= this.activeDataSetChangedHandler;
                }
                this.dataSetCollection = dataSetCollection;
                this.dataSetCollection.DataSetCollectionChangedEvent += this.dataSetCollectionUpdatedHandler;
                this.dataSetCollection.ActiveDataSetChangedEvent += this.activeDataSetChangedHandler;
            }
            catch (Exception)
            {
                currentSession.GetSystemService<IExceptionService>().ShowDataLoggerError("Error in initializing dataset collection UI.");
            }
        }
        /// <summary>
        /// A null session is ignored and the previous one is kept.
        /// </summary>
        public void SetSession(ISession session) {
            if (null != session) {
                currentSession = session;
            }
        }
        /// <summary>
        /// Items are listed in this order: the online set numbered 1 and uppercased in dashes, then
        /// the other sets from GetDataSet(0), GetDataSet(1)… until null, then the merge set with no
        /// number. For example, online live, files a and b, and merge m give 1:-LIVE-, 2: a, 3: b,
        /// -M-.
        /// </summary>
        private void OnDataSetCollectionChangedEvent(object sender, DataSetCollectionUpdatedEventArgs e) {
            try
            {
                cmbBxDataSets.Items.Clear();
                if (dataSetCollection.OnlineDataSet != null) {
                    cmbBxDataSets.Items.Add(new ComboBoxItem(dataSetCollection.OnlineDataSet, string.Format(CultureSettings.RegionalSettings, "{0}:-{1}-", 1, dataSetCollection.OnlineDataSet.DisplayName.ToUpper(CultureSettings.RegionalSettings))));
                }
                int dsIndex = 0;
                // Incremented before use, so regular sets are numbered from 2 even when there is
                // no online set.
                int comboindex = 1;
                ActiveDataSet dataSet = null;
                do {
                    dataSet = dataSetCollection.GetDataSet(dsIndex);
                    if (dataSet != null)
                    {
                        if (!(dataSet is MergeDataSet) && !(dataSet is OnlineDataSet))
                        {
                            comboindex++;
                            cmbBxDataSets.Items.Add(new ComboBoxItem(dataSet, comboindex + ": " + dataSet.DisplayName));
                        }
                        dsIndex++;
                    }

                } while (null != dataSet);
                if (dataSetCollection.MergeDataSet != null) {
                    cmbBxDataSets.Items.Add(new ComboBoxItem(dataSetCollection.MergeDataSet, string.Format(CultureSettings.RegionalSettings, "-{0}-", dataSetCollection.MergeDataSet.DisplayName.ToUpper(CultureSettings.RegionalSettings))));
                }
                if (0 == dataSetCollection.Count) {
                    cmbBxDataSets.Items.Clear();
                    this.cmbBxDataSets.Enabled = false;
                }
                else {
                    this.cmbBxDataSets.Enabled = true;
                }
            }
            catch (Exception)
            {
                currentSession.GetSystemService<IExceptionService>().ShowDataLoggerError("Error occured in add/remove dataset.");
            }
        }
        /// <summary>
        /// Selects by reference and uses the set's name as the tooltip; the merge set gets an empty
        /// tooltip. With no match, the selection is left unchanged.
        /// </summary>
        private void OnActiveDataSetChangedEvent(object sender, ActiveDataSetChangedEventArgs e) {
            
            try
            {
                foreach (ComboBoxItem item in cmbBxDataSets.Items)
                {
                    ActiveDataSet dataSet = (ActiveDataSet)item.Value;
                    if (dataSet == dataSetCollection.ActiveDataSet)
                    {
                        // This raises the selection handler, which returns at once because the
                        // value is already active.
                        cmbBxDataSets.SelectedItem = item;
                        if (dataSet is MergeDataSet)
                        {
                            toolTipActiveDataSet.SetToolTip(this.cmbBxDataSets, string.Empty);
                        }
                        else
                        {
                            toolTipActiveDataSet.SetToolTip(this.cmbBxDataSets, dataSet.DisplayName);
                        }
                        return;
                    }
                }
            }
            catch (Exception)
            {
                currentSession.GetSystemService<IExceptionService>().ShowDataLoggerError(Strings.ActiveDataSetError);
            }
        }
        private void cmbBxDataSets_SelectedIndexChanged(object sender, EventArgs e) {
            ComboBoxItem combItem = (ComboBoxItem)cmbBxDataSets.SelectedItem;
            // Skipping an unchanged choice stops the selection made in OnActiveDataSetChangedEvent
            // from assigning ActiveDataSet again.
            if (dataSetCollection.ActiveDataSet == combItem.Value) {
                return;
            }
            dataSetCollection.ActiveDataSet = (ActiveDataSet)combItem.Value;
        }
        

    }

}
