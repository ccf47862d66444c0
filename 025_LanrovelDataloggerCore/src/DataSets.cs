/*
 * Keeps the datasets shown in one trend control: a single online dataset built from the device
 * service, offline datasets loaded from a project or a file, and a merge dataset that is created
 * automatically when the collection first reaches two entries. Each Create method builds its
 * dataset with the device's channel limit and its timing and trigger specifications, then loads
 * configuration through the configuration service. On success it calls AddDataSet, which
 * subscribes the dataset and raises the collection-changed event. Property changes from the
 * online, merge and active offline datasets all pass through one handler. That handler trims merge
 * channels when online channels are deleted and re-raises the event with the sender attached.
 * Dispose detaches that handler from the online and merge datasets and disposes the merge dataset.
 */
namespace Lanrovel.Datalogger.Core
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using Engineering.DataLogger.Contracts.Model;
    using Engineering.DataLogger.Contracts.Model.DomainModel;
    using Engineering.DataLogger.Contracts.Services;
    using Engineering.DataLogger.Contracts.Session;
    using Datalogger.Core.View;

    /// <summary>
    /// DataSets class having collection of datasets.
    /// </summary>
    public class DataSets : IDisposable
    {

        #region private variables

        /// <summary>
        /// Starts as null; the setter rejects null, so once assigned it stays non-null.
        /// </summary>
        private IDataSet activeDataSet;
        private OnlineDataSet onlineDataSet;
        private MergeDataSet mergeDataSet;
        /// <summary>
        /// Insertion order is kept, and the merge dataset is appended right after the second
        /// dataset, so with online then offline added the indices are online 0, offline 1, merge 2.
        /// </summary>
        private List<IDataSet> dataSetCollection = new List<IDataSet>();
        private TrendControl trendControl;
        /// <summary>
        /// Incremented before each offline load, so failed loads are counted as well.
        /// </summary>
        private int offlineDataSetCount;
        #endregion

        #region ctors
        /// <summary>
        /// The trend control is handed to every dataset this class constructs.
        /// </summary>
        public DataSets(TrendControl trendControl)
        {
            this.trendControl = trendControl;
        }
        #endregion

        #region events
        public event EventHandler<ActiveDataSetChangedEventArgs> ActiveDataSetChangedEvent;
        public event EventHandler<DataSetCollectionUpdatedEventArgs> DataSetCollectionChangedEvent;
        public event EventHandler<PropertyChangedEventArgs> DataSetPropertyChanged;
        #endregion

        #region public variables
        /// <summary>
        /// Gets or sets an IDataSet object by default when any DataSet is added will be active. Will set by user explicitly also.
        /// </summary>
        public IDataSet ActiveDataSet
        {
            get
            {
                return this.activeDataSet;
            }

            set
            {
                // Assigning the instance that is already active does nothing: no resubscription
                // and no event.
                if (value != this.activeDataSet)
                {
                    // Null throws only when it differs from the current value; assigning null
                    // while nothing is active passes the check above unchanged and is ignored.
                    if (value == null)
                    {
                        throw new DataloggerException(Strings.ErrorInSettingActiveDataSet);
                    }

                    // Only offline datasets are subscribed here; online and merge datasets get the
                    // handler in AddDataSet, so handling them here too would subscribe them twice
                    // or cut them off.
                    if (this.activeDataSet is OfflineDataSet)
                    {
                        this.activeDataSet.DataSetPropertyChanged -= this.OnDataSetPropertyChanged;
                    }

                    this.activeDataSet = value;

                    if (this.activeDataSet is OfflineDataSet)
                    {
                        this.activeDataSet.DataSetPropertyChanged += OnDataSetPropertyChanged;
                    }

                    // Raised after the subscription switch, carrying the new active dataset.
                    if (this.ActiveDataSetChangedEvent != null)
                    {
                        this.ActiveDataSetChangedEvent(this, new ActiveDataSetChangedEventArgs(this.activeDataSet));
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// AsReadOnly wraps the live list, so later additions and removals show through the
        /// returned collection.
        /// </summary>
        public ReadOnlyCollection<IDataSet> ToList()
        {
            return this.dataSetCollection.AsReadOnly();
        }

        /// <summary>
        /// Gets onlineDataSet
        /// </summary>
        public OnlineDataSet OnlineDataSet
        {
            get
            {
                return this.onlineDataSet;
            }
        }

        /// <summary>
        /// Gets MergeDataSet
        /// </summary>
        public MergeDataSet MergeDataSet
        {
            get
            {
                return this.mergeDataSet;
            }
        }

        /// <summary>
        /// Gets count of DataSet
        /// </summary>
        public int Count
        {
            // Includes the merge dataset once it exists.
            get { return this.dataSetCollection.Count; }
        }

        /// <summary>
        /// Get the DataSet using dataSetName.
        /// </summary>
        /// <param name="dataSetName">Name of the file</param>
        /// <returns>Returns the matched DataSet for the given name.</returns>
        public IDataSet GetDataSet(string dataSetName)
        {
            // A null or empty name throws, whereas a name that matches nothing returns null.
            if (string.IsNullOrEmpty(dataSetName))
            {
                throw new DataloggerException(@"Invalid data set name.");
            }

            // Linear scan with exact string equality; if two datasets share a display name, the
            // earlier one in the list wins.
            foreach (IDataSet dataSet in this.dataSetCollection)
            {
                if (dataSet.DisplayName == dataSetName)
                {
                    return dataSet;
                }
            }

            return null;
        }

        /// <summary>
        /// Get the DataSet using dataSetIndex.
        /// </summary>
        /// <param name="dataSetIndex">Index of the dataset</param>
        /// <returns>Returns data set for a given index.</returns>
        public IDataSet GetDataSet(int dataSetIndex)
        {
            // int.MaxValue is answered with null rather than an index lookup.
            if (dataSetIndex == int.MaxValue)
            {
                return null;
            }

            // Equivalent to index >= Count: with Count 3, index 3 gives 4 > 3 and returns null. A
            // negative index passes this check and reaches the list indexer, which throws
            // ArgumentOutOfRangeException.
            if ((dataSetIndex + 1) > this.dataSetCollection.Count)
            {
                return null;
            }

            return this.dataSetCollection[dataSetIndex];
        }

        /// <summary>
        /// Returns false for null or a dataset not in the collection. Removing the online dataset
        /// detaches its handler and clears the field, which lets CreateOnlineDataSet build a new
        /// one later. Channels are emptied before the dataset leaves the list, and the Removed
        /// event comes last.
        /// </summary>
        public bool RemoveDataSet(IDataSet dataSet)
        {
            if (dataSet != null && this.dataSetCollection.Contains(dataSet))
            {
                var onlineDataSet = dataSet as OnlineDataSet;
                if (onlineDataSet != null)
                {
                    onlineDataSet.DataSetPropertyChanged -= this.OnDataSetPropertyChanged;
                    this.onlineDataSet = null;
                }

                dataSet.Channels.RemoveAll();
                this.dataSetCollection.Remove(dataSet);
                this.OnDataSetCollectionUpdatedEvent(DataSetCollectionOperation.Removed, dataSet);
                return true;
            }

            return false;
        }

        private void OnDataSetCollectionUpdatedEvent(DataSetCollectionOperation operation, IDataSet dataSet)
        {
            // Skips raising when nobody has subscribed.
            if (this.DataSetCollectionChangedEvent != null)
            {
                this.DataSetCollectionChangedEvent(this, new DataSetCollectionUpdatedEventArgs(operation, dataSet));
            }
        }

        /// <summary>
        /// Order matters. The dataset is appended first, so the count check below sees it. For the
        /// second dataset, Added(merge) is raised before Added for the dataset that triggered it.
        /// Example: online added, count 1, no merge; offline added, count 2, merge created and
        /// appended, count 3.
        /// </summary>
        private void AddDataSet(IDataSet dataSet, ISession session)
        {
            this.dataSetCollection.Add(dataSet);
            var onlineDataSet = dataSet as OnlineDataSet;
            if (onlineDataSet != null)
            {
                // When an online dataset replaces an earlier one, the old one is detached so its
                // events stop reaching this class.
                if (this.OnlineDataSet != null)
                {
                    this.onlineDataSet.DataSetPropertyChanged -= this.OnDataSetPropertyChanged;
                }

                this.onlineDataSet = onlineDataSet;
                this.onlineDataSet.DataSetPropertyChanged += OnDataSetPropertyChanged;
            }

            // mergeDataSet is never reset to null in this class, so the merge dataset is built at
            // most once per instance.
            if (this.MergeDataSet == null && this.dataSetCollection.Count == 2)
            {
                this.mergeDataSet = new MergeDataSet(this.trendControl, session.GetSystemService<IDeviceOperations>().TimingSpecifications, session.GetSystemService<IDeviceOperations>().TriggerSpecifications);
                // Curve points come from the current online dataset field, which is still null
                // when both datasets are offline.
                this.mergeDataSet.LoadCurvePoints(this.onlineDataSet);
                this.dataSetCollection.Add(this.mergeDataSet);
                this.mergeDataSet.DataSetPropertyChanged += this.OnDataSetPropertyChanged;
                this.OnDataSetCollectionUpdatedEvent(DataSetCollectionOperation.Added, this.mergeDataSet);
            }

            this.OnDataSetCollectionUpdatedEvent(DataSetCollectionOperation.Added, dataSet);
        }

        private void OnDataSetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Delete and DeleteAll channel operations from the online dataset reach the merge
            // dataset, which drops the channels that depend on the deleted ones.
            var onlineDatasetSender = sender as OnlineDataSet;
            if (onlineDatasetSender != null && e != null && e.Value != null && e.Property == Property.Channels)
            {
                ChannelsUpdatedEventArgs channelsUpdated = (ChannelsUpdatedEventArgs)e.Value;
                if (channelsUpdated.Action == ChannelOperation.Delete || channelsUpdated.Action == ChannelOperation.DeleteAll)
                {
                    if (this.mergeDataSet != null)
                    {
                        this.mergeDataSet.DeleteDependentChannels(onlineDatasetSender, channelsUpdated.ChannelsUpdated);
                    }
                }
            }

            if (this.DataSetPropertyChanged != null)
            {
                // The event args are changed in place so subscribers can tell which dataset raised
                // the change; nothing is forwarded when there are no subscribers.
                e.DataSet = sender as IDataSet;
                this.DataSetPropertyChanged(this, e);
            }
        }

        /// <summary>
        /// Creates online dataset.
        /// </summary>
        /// <returns>Returns onlineDataSet</returns>
        public OnlineDataSet CreateOnlineDataSet(ISession session)
        {
            // Returns null without creating anything when the device service is missing or an
            // online dataset already exists.
            var device = session.GetSystemService<IDeviceOperations>();
            OnlineDataSet onlineDataSet = null;
            if (device != null && this.onlineDataSet == null)
            {
                const long TimeDefaultValue = 2;
                const long DefaultSamplingTimeInMilliSeconds = 100;
                onlineDataSet = new OnlineDataSet(session, new DataloggerChannels(session.GetSystemService<IDeviceOperations>().MaximumChannels), device.TimingSpecifications, device.TriggerSpecifications, this.trendControl);
                onlineDataSet.InitializeDefaultChannels();
                // The arguments work out to 2 × 1,000,000 = 2,000,000 and 100 × 1,000 = 100,000.
                onlineDataSet.SetDefaultValueForTimingSpecification((TimeDefaultValue * 1000000), (DefaultSamplingTimeInMilliSeconds * 1000));

                // Default channels and timing are set before AddDataSet, so Added subscribers
                // receive a fully initialised dataset.
                this.AddDataSet(onlineDataSet, session);
            }

            return onlineDataSet;
        }

        /// <summary>
        /// Saves dataset to file.
        /// </summary>
        public void SaveDataSetToFile(ISession session, IDataSet dataSet, string filePath, bool saveCurveValues)
        {
            // The guard looks at the active dataset, but the dataset that is written is the one
            // passed in.
            if (this.ActiveDataSet == null)
            {
                return;
            }

            var configurationService = session.GetSystemService<IConfigurationService>();
            var engineerService = session.GetSystemService<IEngineerService>();

            // The dataset is serialised to XML by the configuration service, and the engineer
            // service writes it together with the dataset's comment.
            string xmlDataSet = configurationService.CreateDataLoggerDataSetConfiguration(dataSet, saveCurveValues);
            engineerService.SaveDataSetXmlToFile(xmlDataSet, filePath, dataSet.Comment);
        }

        /// <summary>
        /// Saves dataset to project.
        /// </summary>
        public static void SaveDataSetToProject(ISession session, IDataSet dataSet, string fileDisplayName, bool saveCurveValues)
        {
            // Does nothing and reports nothing when the project feature is unsupported.
            if (session.GetSystemService<IEngineerService>().IsProjectFeatureSupported)
            {
                string xmlDataSet = session.GetSystemService<IConfigurationService>().CreateDataLoggerDataSetConfiguration(dataSet, saveCurveValues);
                session.GetSystemService<IEngineerService>().SaveDataLoggerDataSetXmlToProject(xmlDataSet, fileDisplayName);
            }
        }

        /// <summary>
        /// Creates offline dataset from the project
        /// </summary>
        /// <param name="session">Current session object</param>
        /// <param name="fileDisplayName">selected offline dataset name</param>
        /// <param name="setActive">flag to update ActiveDataSet reference in Datasets</param>
        public ErrorInfo CreateOfflineDataSetFromProject(ISession session, string fileDisplayName, bool setActive)
        {
            // There is no catch here: exceptions propagate to the caller after the finally block
            // has run.
            ErrorInfo errorInfo = ErrorInfo.NoError;
            OfflineDataSet offlineDataSet = null;
            var configurationFilePath = string.Empty;
            try
            {
                var device = session.GetSystemService<IDeviceOperations>();
                var engineerService = session.GetSystemService<IEngineerService>();

                this.offlineDataSetCount++;
                offlineDataSet = new OfflineDataSet(fileDisplayName, this.trendControl, new DataloggerChannels(session.GetSystemService<IDeviceOperations>().MaximumChannels), device.TimingSpecifications, device.TriggerSpecifications, FileType.Project);
                if (session.GetSystemService<IEngineerService>().IsProjectFeatureSupported)
                {
                    // When the project feature is unsupported, the path stays empty and the load
                    // below still runs with it.
                    configurationFilePath = engineerService.GetDataLoggerFileFromProject(fileDisplayName);
                }

                errorInfo = session.GetSystemService<IConfigurationService>().LoadOfflineDataSetFromConfiguration(configurationFilePath, offlineDataSet);
                // Success is judged by an empty ErrorMessage, not by the error code.
                if (string.IsNullOrEmpty(errorInfo.ErrorMessage))
                {
                    this.AddDataSet(offlineDataSet, session);
                    if (offlineDataSet != null & setActive)
                    {
                        this.ActiveDataSet = offlineDataSet;
                    }
                }
            }
            finally
            {
                // Deletes the whole directory holding the configuration file obtained from the
                // project, recursively, whether the load succeeded, failed or threw; this is
                // skipped when no path was obtained.
                if (!string.IsNullOrEmpty(configurationFilePath) && Directory.Exists(Path.GetDirectoryName(configurationFilePath)))
                {
                    Directory.Delete(Path.GetDirectoryName(configurationFilePath), true);
                }
            }

            return errorInfo;
        }

        /// <summary>
        /// create offline dataset from local file
        /// </summary>
        /// <param name="session">Current session object</param>
        /// <param name="filePath">selected offline dataset file path</param>
        /// <param name="setActive">flag to update ActiveDataSet reference in Datasets</param>
        public ErrorInfo CreateOfflineDataSetFromFile(ISession session, string filePath, bool setActive)
        {
            OfflineDataSet offlineDataSet = null;
            var device = session.GetSystemService<IDeviceOperations>();
            this.offlineDataSetCount++;
            // Same construction as the project path, but marked External, and the file is left in
            // place after loading.
            offlineDataSet = new OfflineDataSet(filePath, this.trendControl, new DataloggerChannels(session.GetSystemService<IDeviceOperations>().MaximumChannels), device.TimingSpecifications, device.TriggerSpecifications, FileType.External);
            ErrorInfo result = session.GetSystemService<IConfigurationService>().LoadOfflineDataSetFromConfiguration(filePath, offlineDataSet);
            if (string.IsNullOrEmpty(result.ErrorMessage))
            {
                this.AddDataSet(offlineDataSet, session);
                if (setActive)
                {
                    this.ActiveDataSet = offlineDataSet;
                }
            }

            return result;
        }

        /// <summary>
        /// Create online dataset from project
        /// </summary>
        /// <param name="session">current session</param>
        /// <param name="onlineDataSet">online dataset object</param>
        /// <param name="fileDisplayName">file name</param>
        public static ErrorInfo CreateOnlineDataSetFromProject(ISession session, IDataSet onlineDataSet, string fileDisplayName)
        {
            // Static: it works only on the dataset passed in and never touches this instance's
            // fields.
            var result = ErrorInfo.NoError;
            var configurationFilePath = string.Empty;
            try
            {
                // A null dataset returns error code 12 before any service is called.
                if (onlineDataSet == null)
                {
                    result = new ErrorInfo()
                    {
                        ErrorCode = 12
                    };
                    return result;
                }

                // Channels are cleared before the load, so a failed load leaves the dataset with
                // no channels.
                onlineDataSet.Channels.RemoveAll();
                if (session.GetSystemService<IEngineerService>().IsProjectFeatureSupported)
                {
                    configurationFilePath = session.GetSystemService<IEngineerService>().GetDataLoggerFileFromProject(fileDisplayName);
                }

                result = session.GetSystemService<IConfigurationService>().LoadOnlineDataSetFromConfiguration(configurationFilePath, onlineDataSet);
                // The temporary directory is removed only when the load returns normally.
                if (Directory.Exists(Path.GetDirectoryName(configurationFilePath)))
                {
                    Directory.Delete(Path.GetDirectoryName(configurationFilePath), true);
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes error code 10 and is shown through the exception service
                // instead of being rethrown.
                result = new ErrorInfo()
                {
                    ErrorCode = 10
                };

                session.GetSystemService<IExceptionService>().ShowDataLoggerError(Strings.CouldNotLoadConfiguration, ex);
            }

            return result;
        }

        public ErrorInfo CreateOnlineDataSetFromFile(ISession session, string filePath)
        {
            var device = session.GetSystemService<IDeviceOperations>();
            OnlineDataSet onlineDataSet;
            // Reuses the existing online dataset after clearing its channels. A new one gets
            // neither default channels nor default timing, unlike CreateOnlineDataSet.
            if (this.OnlineDataSet == null)
            {
                onlineDataSet = new OnlineDataSet(session, new DataloggerChannels(session.GetSystemService<IDeviceOperations>().MaximumChannels), device.TimingSpecifications, device.TriggerSpecifications, this.trendControl);
            }
            else
            {
                onlineDataSet = this.OnlineDataSet;
                onlineDataSet.Channels.RemoveAll();
            }

            ErrorInfo result = session.GetSystemService<IConfigurationService>().LoadOnlineDataSetFromConfiguration(filePath, onlineDataSet);
            // The field is still null only when a new dataset was built above; that dataset is
            // added whatever the load result was.
            if (this.OnlineDataSet == null)
            {
                this.AddDataSet(onlineDataSet, session);
            }

            return result;
        }

        protected virtual void Dispose(bool disposing)
        {
            // With disposing true, the online dataset is only detached, while the merge dataset,
            // created by this class, is detached and disposed.
            if (disposing)
            {
                if (this.OnlineDataSet != null)
                {
                    this.onlineDataSet.DataSetPropertyChanged -= this.OnDataSetPropertyChanged;
                }

                if (mergeDataSet != null)
                {
                    this.mergeDataSet.DataSetPropertyChanged -= this.OnDataSetPropertyChanged;
                    mergeDataSet.Dispose();
                }
            }
        }

        /// <summary>
        /// Disposing all the system resources which are declared(Common implementation of IDispose interface)
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // With cleanup already done, the runtime does not need to finalize this object.
            GC.SuppressFinalize(this);
        }
    }
}
