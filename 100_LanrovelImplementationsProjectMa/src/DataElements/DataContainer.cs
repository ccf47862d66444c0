using System;

using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Implementations.ProjectManager.DataElements
{
    /// <summary>
    /// Container used by the project manager to associate serializable data elements with
    /// project elements.
    /// </summary>
    public class DataContainer
    {
        /// <summary>
        /// Standard constructor a new container
        /// </summary>
        /// <param name="key">The key for the data element this container simulates to hold</param>
        public DataContainer(string key)
        {
            Key = key;
            // A newly created container has format version 0.0 and no raw data.
            FormatVersion = new Version(0,0);
        }

        /// <summary>
        /// De-serialisation constructor for a new container
        /// </summary>
        /// <param name="key">The unique key identifying the type of data held in this container</param>
        /// <param name="formatVersion">The version of this data type</param>
        /// <param name="data">The raw data held in the container</param>
        public DataContainer(string key, Version formatVersion, byte[] data)
        {
            Key = key;
            FormatVersion = formatVersion;
            Data = data;
        }

        /// <summary>
        /// Unique key identifying the type of data held in this container
        /// </summary>
        public string Key { get; private set; }
        /// <summary>
        /// Version of the data that is held within
        /// </summary>
        public Version FormatVersion { get;  private set; }
        /// <summary>
        /// Raw data held
        /// </summary>
        public byte[] Data { get;  private set; }
        /// <summary>
        /// Flags if the data has been modified
        /// </summary>
        public bool IsModified { get; set; }
        /// <summary>
        /// The exported data element for this data container
        /// </summary>
        public IDataElement DataElement { get; private set; }


        /// <summary>
        /// Initializes the data container instance.
        /// </summary>
        /// <param name="dataElement">The data element to be contained.</param>
        public void Initialize(IDataElement dataElement)
        {
            DataElement = dataElement;
        }
    }
}
