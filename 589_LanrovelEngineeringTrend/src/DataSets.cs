using Lanrovel.Engineering.Trend.Contracts.Model;
using Lanrovel.Engineering.Trend.Contracts.Model.DomainModel;
using Lanrovel.Engineering.Trend.Contracts.Model.Specification;
using Lanrovel.Engineering.Trend.Session.Services.ConfigurationService;
using Lanrovel.Engineering.Trend.Session.Services.ExceptionHandling;
using Lanrovel.Engineering.Trend.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Lanrovel.Engineering.Trend
{
    /// <summary>
    /// This class is manage all datasets to store curves and channels for Trend.
    /// </summary>
    public class DataSets : IDisposable
    {
        /// <summary>
        /// Holds every data set in the order it was added; the merge set is inserted right after
        /// the second data set, so index positions depend on that order.
        /// </summary>
        private List<Contracts.Model.DomainModel.IDataSet> dataSetCollection = new List<Contracts.Model.DomainModel.IDataSet>();
        private Contracts.Model.DomainModel.IDataSet activeDataSet;
        private OnlineDataSet onlineDataSet;
        private MergeDataSet mergeDataSet;
        private TrendControl trendControl;

        /// <summary>
        /// Incremented for each offline data set created from a file or project, including loads
        /// that later fail.
        /// </summary>
        private int offlineDataSetCount; //it is used (Instancename of DataSetName)

        public DataSets(TrendControl trendControl)
        {
            this.trendControl = trendControl;
        }

        /// <summary>
        /// This is fired when DataSet property is changed.
        /// </summary>
        public event EventHandler<ActiveDataSetChangedEventArgs> ActiveDataSetChangedEvent;

        /// <summary>
        /// This event is fired when DataSet get added or removed.
        /// </summary>
        public event EventHandler<DataSetCollectionUpdatedEventArgs> DataSetCollectionChangedEvent;

        /// <summary>
        /// This is fired when DisaplayName is changed and others' proeprty updated when active DataSet is changed.
        /// </summary>
        public event EventHandler<PropertyChangedEventArgs> DataSetPropertyChanged;

        /// <summary>
        /// This is to get and set the currently DataSet on Trend control.
        /// </summary>
        public IDataSet ActiveDataSet
        {
            get { return activeDataSet; }
            set
            {
                // Setting the same instance again does nothing and raises no event.
                if (value != this.activeDataSet)
                {
                    if (value == null)
                    {
                        throw new DataloggerException(Strings.ErrorInSettingActiveDataSet);
                    }

                    // Only offline sets are subscribed here, because online and merge sets are
                    // subscribed once when they are added; unsubscribing them here would cut their
                    // events.
                    if (this.activeDataSet is OfflineDataSet)
                    {
                        this.activeDataSet.DataSetPropertyChanged -= OnDataSetPropertyChanged;
                    }

                    this.activeDataSet = value;

                    // The handler is attached before the event fires, so listeners to the active
                    // change already get property updates from the new set.
                    if (this.activeDataSet is OfflineDataSet)
                    {
                        //offline dataset's property changed handled by trendcontrol
                        this.activeDataSet.DataSetPropertyChanged += OnDataSetPropertyChanged;
                    }

                    //Invoke the event if it is not null
                    ActiveDataSetChangedEvent?.Invoke(this, new ActiveDataSetChangedEventArgs(this.activeDataSet));
                }
            }
        }

        /// <summary>
        /// This is to get available datasets
        /// </summary>
        public ReadOnlyCollection<Contracts.Model.DomainModel.IDataSet> ToList()
        {
            return this.dataSetCollection.AsReadOnly();
        }

        /// <summary>
        /// return OnlineDataset
        /// </summary>
        public OnlineDataSet OnlineDataSet
        {
            get { return this.onlineDataSet; }
        }

        /// <summary>
        /// return mergedataset
        /// </summary>
        public MergeDataSet MergeDataSet
        {
            get { return this.mergeDataSet; }
        }

        /// <summary>
        /// Returns the number of available datasets
        /// </summary>
        public int Count
        {
            get { return this.dataSetCollection.Count; }
        }

        /// <summary>
        /// Returns the DataSet if exists already in the available datasets,
        /// else returns null.
        /// </summary>
        /// <param name="dataSetName"></param>
        public Contracts.Model.DomainModel.IDataSet GetDataSet(string dataSetName)
        {
            if (string.IsNullOrEmpty(dataSetName))
            {
                throw new DataloggerException("Invalid data set name.");
            }

            foreach (Contracts.Model.DomainModel.IDataSet dataSet in dataSetCollection)
            {
                // The first set whose display name matches exactly wins, so duplicate names hide
                // later sets.
                if (dataSet.DisplayName == dataSetName)
                {
                    return dataSet;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the DataSet from dataset index, else returns null.
        /// </summary>
        /// <param name="dataSetIndex"></param>
        public Contracts.Model.DomainModel.IDataSet GetDataSet(int dataSetIndex)
        {
            // int.MaxValue is treated as "no index" and yields null; a negative index is not
            // caught here and makes the list indexer throw.
            if (dataSetIndex != int.MaxValue)
            {
                // Written as index + 1 <= Count, so index Count returns null instead of throwing;
                // for example, with 3 sets, index 2 is the last valid one.
                if ((dataSetIndex + 1) <= this.dataSetCollection.Count)
                {
                    return this.dataSetCollection[dataSetIndex];
                }
            }

            return null;
        }

        /// <summary>
        /// Removes the specified DataSet (object) from the list of DataSets.
        /// </summary>
        /// <param name="dataSet">DataSet to be removed from the list of datasets.</param>
        public bool RemoveDataSet(Contracts.Model.DomainModel.IDataSet dataSet)
        {
            //dataSet should not be null and it should contain in dataSetCollection
            if ((dataSet != null)
                && (this.dataSetCollection.Contains(dataSet)))
            {
                //to remove online dataset firsttime
                OnlineDataSet onlineDataSet = dataSet as OnlineDataSet;
                // Clearing the field lets CreateOnlineDataSet build a new online set later; the
                // merge set keeps its own reference and is not reset.
                if (onlineDataSet != null)
                {
                    onlineDataSet.DataSetPropertyChanged -= OnDataSetPropertyChanged;
                    this.onlineDataSet = null;
                }

                //removal of channels when dataset is removed.
                dataSet.Channels.RemoveAll();

                //removal of dataset
                this.dataSetCollection.Remove(dataSet);

                //dataset collection changed event
                this.OnDataSetCollectionUpdatedEvent(DataSetCollectionOperation.Removed, dataSet);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Raises the dataset collection changed event.
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="dataSet"></param>
        private void OnDataSetCollectionUpdatedEvent(DataSetCollectionOperation operation, Contracts.Model.DomainModel.IDataSet dataSet)
        {
            DataSetCollectionChangedEvent?.Invoke(this, new DataSetCollectionUpdatedEventArgs(operation, dataSet));
        }

        /// <summary>
        /// This is used when a dataset is added.
        /// The merge dataset is created once two datasets are available.
        /// </summary>
        /// <param name="dataSet"></param>
        private void AddDataSet(Contracts.Model.DomainModel.IDataSet dataSet, Contracts.Session.ISession session)
        {
            //add and event registration for online dataset
            this.dataSetCollection.Add(dataSet);
            // A new online set replaces the old one in the field, and the old handler is detached
            // first so it is not attached twice.
            OnlineDataSet onlineDataSet = dataSet as OnlineDataSet;
            if (onlineDataSet != null)
            {
                if (this.OnlineDataSet != null)
                {
                    this.onlineDataSet.DataSetPropertyChanged -= OnDataSetPropertyChanged;
                }

                this.onlineDataSet = onlineDataSet;
                this.onlineDataSet.DataSetPropertyChanged += OnDataSetPropertyChanged;
            }

            //create mergedataset already two datasets exists and not created previously
             if (MergeDataSet == null
                && this.dataSetCollection.Count == 2)
            {
                //loading mergedatset
                this.mergeDataSet = new MergeDataSet(this.trendControl,
                    session.GetSystemService<Contracts.Services.IDeviceOperations>().TimingSpecifications,
                    session.GetSystemService<Contracts.Services.IDeviceOperations>().TriggerSpecifications);
                // this.onlineDataSet may be null here, for example when two offline sets are
                // loaded first.
                this.mergeDataSet.LoadCurvePoints(this.onlineDataSet);

                //Add Merge DataSet to dataset collection
                this.dataSetCollection.Add(this.mergeDataSet); //not under dataSetCollection.Add(dataSet) since order of data needs to be maintained

                //mergedatatset event registration
                this.mergeDataSet.DataSetPropertyChanged += OnDataSetPropertyChanged;

                //Merge dataset collection changed event
                OnDataSetCollectionUpdatedEvent(DataSetCollectionOperation.Added, this.mergeDataSet);
            }

            //dataset collection changed event
            OnDataSetCollectionUpdatedEvent(DataSetCollectionOperation.Added, dataSet);
        }

        /// <summary>
        /// This is fired when property is changed.
        /// ex: when channel added to onlinedataset,
        /// online dataset will raise data changed event
        /// and this also raises property changed event, the same will be listened from here.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDataSetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnlineDataSet dataSet = sender as OnlineDataSet;

            // For channel removals on the online set, matching merge channels are dropped first so
            // that the merge set never points at a removed source channel.
            if (dataSet != null
                && e != null
                && e.Value != null && e.Property == Property.Channels) //done in case of channel updated from onlinedatset... i.e selection from treeview
            {
                ChannelsUpdatedEventArgs updatedChannel = (ChannelsUpdatedEventArgs)e.Value;

                if (updatedChannel.Action == ChannelOperation.Removed
                        || updatedChannel.Action == ChannelOperation.RemovedAll)
                {
                    if (this.mergeDataSet != null)
                    {
                        this.mergeDataSet.DeleteDependentChannels(dataSet, updatedChannel.ChannelsUpdated);
                    }
                }
            }

            //invoking trendcontrol datapropertychanged event if it is not null
            if (DataSetPropertyChanged != null)
            {
                // Sets the sender data set on the shared event args before forwarding, which
                // overwrites any DataSet it already held.
                e.DataSet = sender as IDataSet;
                DataSetPropertyChanged.Invoke(this, e);
            }
        }

        /// <summary>
        /// Creates an instance of online DataSet.
        /// This is always single instance and raises only "Online" event using OnDataSetCollectionUpdatedEvent.
        /// </summary>
        public OnlineDataSet CreateOnlineDataSet(Contracts.Session.ISession session)
        {
            Contracts.Services.IDeviceOperations ideviceOperations = session.GetSystemService<Contracts.Services.IDeviceOperations>();

            OnlineDataSet onlineDataSet = null;

            // Only one online set exists; a second call returns null instead of the existing
            // instance.
            if (ideviceOperations != null && this.onlineDataSet == null)
            {
                long defaultTimeBaseSec = 2; //2s
                long defaultSampletimeMSec = 100; //100ms

                //default maximumChannels used initially
                onlineDataSet = new OnlineDataSet(session,
                        new DataloggerChannels(session.GetSystemService<Contracts.Services.IDeviceOperations>().MaximumChannels),
                        ideviceOperations.TimingSpecifications,
                        ideviceOperations.TriggerSpecifications,
                        this.trendControl);
                onlineDataSet.InitializeDefaultChannels();
                // The timing values are in microseconds: 2 s × 1,000,000 = 2,000,000 µs and 100 ms
                // × 1000 = 100,000 µs.
                onlineDataSet.SetDefaultValueForTimingSpecification(defaultTimeBaseSec * 1000000, defaultSampletimeMSec * 1000);
                AddDataSet(onlineDataSet, session);
            }

            return onlineDataSet;
        }

        /// <summary>
        /// Saves the data logger configuration of the specified dataset to a file,
        /// as long as an active dataset exists.
        /// </summary>
        /// <param name="filePath">The full file path with extended file name where the configuration file needs to be saved.</param>
        /// <param name="saveCurveValues">Indicate whether curve have to be saved along with data logger configuration.</param>
        public void SaveDataSetToFile(Contracts.Session.ISession session, IDataSet dataSet, string filePath, bool saveCurveValues)
        {
            // The save is skipped when no set is active, even if dataSet is non-null.
            if (this.ActiveDataSet == null)
            {
                return;
            }

            session.GetSystemService<Contracts.Services.IEngineerService>().SaveDataSetXmlToFile(
                session.GetSystemService<Contracts.Services.IConfigurationService>().CreateDataLoggerDataSetConfiguration(dataSet, saveCurveValues), filePath, dataSet.Comment);
        }

        /// <summary>
        /// Saves the data logger configuration from the specified dataset to project.
        /// </summary>
        /// <param name="session"><see cref="ISession"/></param>
        /// <param name="dataSet"><see cref="IDataSet"/></param>
        /// <param name="fileDisplayName">File display name in Engineer</param>
        /// <param name="saveCurveValues">Indicate whether curve have to be saved along with data logger configuration.</param>
        public static void SaveDataSetToProject(Contracts.Session.ISession session, IDataSet dataSet, string fileDisplayName, bool saveCurveValues)
        {
            if (session.GetSystemService<Contracts.Services.IEngineerService>().IsProjectFeatureSupported)
            {
                session.GetSystemService<Contracts.Services.IEngineerService>().SaveDataLoggerDataSetXmlToProject(
                    session.GetSystemService<Contracts.Services.IConfigurationService>().CreateDataLoggerDataSetConfiguration(dataSet, saveCurveValues), fileDisplayName);
            }
        }

        /// <summary>
        /// Creates the offline dataset with the data from the xml file and raises event about new available dataset.
        /// </summary>
        /// <param name="session"> <see cref="ISession"/></param>
        /// <param name="fileDisplayName">File display name in Engineer</param>
        /// <param name="setActive">Show the dataset after load</param>
        public ErrorInfo CreateOfflineDataSetFromProject(Contracts.Session.ISession session, string fileDisplayName, bool setActive)
        {
            ErrorInfo errorInfo = ErrorInfo.NoError;
            OfflineDataSet offlineDataSet = null;
            string filePath = string.Empty;

            try
            {
                Contracts.Services.IDeviceOperations ideviceOperations = session.GetSystemService<Contracts.Services.IDeviceOperations>();
                Contracts.Services.IEngineerService ieSessionService = session.GetSystemService<Contracts.Services.IEngineerService>();

                //offline dataset creation
                this.offlineDataSetCount++;

                //default maximumChannels used initially
                offlineDataSet = new OfflineDataSet(fileDisplayName,
                    this.trendControl,
                    new DataloggerChannels(session.GetSystemService<Contracts.Services.IDeviceOperations>().MaximumChannels),
                    ideviceOperations.TimingSpecifications, ideviceOperations.TriggerSpecifications,
                    FileType.Project);
                if (session.GetSystemService<Contracts.Services.IEngineerService>().IsProjectFeatureSupported)
                {
                    // When project features are unsupported, filePath stays empty and the load is
                    // given an empty path.
                    filePath = ieSessionService.GetDataLoggerFileFromProject(fileDisplayName);
                }

                errorInfo = session.GetSystemService<Contracts.Services.IConfigurationService>().LoadOfflineDataSetFromConfiguration(filePath, offlineDataSet);
                if (string.IsNullOrEmpty(errorInfo.ErrorMessage))
                {
                    AddDataSet(offlineDataSet, session);

                    // The single & evaluates both operands; offlineDataSet is always non-null at
                    // this point.
                    if (offlineDataSet != null & setActive)
                    {
                        this.ActiveDataSet = offlineDataSet;
                    }
                }
            }
            finally
            {
                //delete existing directory if it exsists
                if (!string.IsNullOrEmpty(filePath) && Directory.Exists(System.IO.Path.GetDirectoryName(filePath)))
                {
                    Directory.Delete(System.IO.Path.GetDirectoryName(filePath), true);
                }
            }

            return errorInfo;
        }

        /// <summary>
        /// Creates or Updates the dataset and Raised the event of event about new available dataset.
        /// </summary>
        /// <param name="session">ISession session</param>
        /// <param name="filePath">File path where the configuration is available.</param>
        /// <param name="setActive">Show the dataset after load</param>
        public ErrorInfo CreateOfflineDataSetFromFile(Contracts.Session.ISession session, string filePath, bool setActive)
        {
            OfflineDataSet offlineDataSet = null;

            Contracts.Services.IDeviceOperations ideviceOperations = session.GetSystemService<Contracts.Services.IDeviceOperations>();
            this.offlineDataSetCount++;

            //default maximumChannels used initially
            offlineDataSet = new OfflineDataSet(filePath,
                this.trendControl,
                new DataloggerChannels(session.GetSystemService<Contracts.Services.IDeviceOperations>().MaximumChannels),
                ideviceOperations.TimingSpecifications, ideviceOperations.TriggerSpecifications,
                FileType.External);

            ErrorInfo errorInfo = session.GetSystemService<Contracts.Services.IConfigurationService>().LoadOfflineDataSetFromConfiguration(filePath, offlineDataSet);
            // The set is added only when errorInfo reports no failure, as in the project load.
            if (offlineDataSet != null && string.IsNullOrEmpty(errorInfo.ErrorMessage))
            {
                //add and event registration
                AddDataSet(offlineDataSet, session);

                if (setActive)
                {
                    this.ActiveDataSet = offlineDataSet;
                }
            }
            return errorInfo;
        }

        /// <summary>
        /// Loads the DataSetFile from the engineer project  to recovery Online DataSet.
        /// </summary>
        /// <param name="session"><see cref="ISession"/></param>
        /// <param name="fileDisplayName">File display name in Engineer</param>
        /// <param name="onlineDataSet">DataSet</param>
        public static ErrorInfo CreateOnlineDataSetFromProject(Contracts.Session.ISession session, IDataSet onlineDataSet, string fileDisplayName)
        {
            ErrorInfo errorInfo = ErrorInfo.NoError;
            string filePath = string.Empty;

            try
            {
                // Error code 12 means no target set was given; the finally-free path means no
                // folder cleanup is needed yet.
                if (onlineDataSet == null)
                {
                    errorInfo = new ErrorInfo() { ErrorCode = 12 };
                    return errorInfo;
                }

                // Channels are cleared before loading, so a failed load leaves the online set
                // empty.
                onlineDataSet.Channels.RemoveAll();
                Contracts.Services.IEngineerService ieSessionService = session.GetSystemService<Contracts.Services.IEngineerService>();
                if (session.GetSystemService<Contracts.Services.IEngineerService>().IsProjectFeatureSupported)
                {
                    filePath = ieSessionService.GetDataLoggerFileFromProject(fileDisplayName);
                }

                errorInfo = session.GetSystemService<Contracts.Services.IConfigurationService>().LoadOnlineDataSetFromConfiguration(filePath, onlineDataSet);

                //delete existing directory if it exsists
                if (Directory.Exists(System.IO.Path.GetDirectoryName(filePath)))
                {
                    Directory.Delete(System.IO.Path.GetDirectoryName(filePath), true);
                }
            }
            catch (Exception exception)
            {
                // Any failure, including from the folder delete, is reported as error code 10 and
                // shown to the user.
                errorInfo = new ErrorInfo() { ErrorCode = 10 };
                session.GetSystemService<Contracts.Services.IExceptionService>().ShowDataLoggerError(Strings.CouldNotLoadConfiguration, exception);
            }

            return errorInfo;
        }

        /// <summary>
        /// Loads the onlinedataset configuration file into the onlinedataset.
        /// </summary>
        /// <param name="filePath">File path where the configuration is available.</param>
        public ErrorInfo CreateOnlineDataSetFromFile(Contracts.Session.ISession session, string filePath)
        {
            Contracts.Services.IDeviceOperations ideviceOperations = session.GetSystemService<Contracts.Services.IDeviceOperations>();

            OnlineDataSet onlineDataSet;
            // A newly created online set is added to the collection and stored in the field
            // before it is loaded.
            if (this.OnlineDataSet == null)
            {
                //default maximumChannels used initially
                onlineDataSet = new OnlineDataSet(session,
                        new DataloggerChannels(session.GetSystemService<Contracts.Services.IDeviceOperations>().MaximumChannels),
                        ideviceOperations.TimingSpecifications,
                        ideviceOperations.TriggerSpecifications,
                        this.trendControl);
                AddDataSet(onlineDataSet, session);
            }
            else
            {
                onlineDataSet = this.OnlineDataSet;
                onlineDataSet.Channels.RemoveAll();
            }

            return session.GetSystemService<Contracts.Services.IConfigurationService>().LoadOnlineDataSetFromConfiguration(filePath, onlineDataSet);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.OnlineDataSet != null)
                {
                    this.onlineDataSet.DataSetPropertyChanged -= OnDataSetPropertyChanged;
                }

                // Only the merge set is disposed here; the online and offline sets are left to
                // their owners.
                if (this.mergeDataSet != null)
                {
                    this.mergeDataSet.DataSetPropertyChanged -= OnDataSetPropertyChanged;
                    this.mergeDataSet.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
