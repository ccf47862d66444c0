/*
 * Holds one registry group, made of a path and its name/value entries, and builds it in two
 * stages. Entries are first added to the mutable ListRegistryData, and CopyRegistryData then
 * publishes them as RegistryData, which the report writer and the list view read. Groups loaded
 * from a report set RegistryData directly and leave ListRegistryData empty.
 */
using Lanrovel.Engineering;
using System.Collections.Generic;

namespace Lanrovel.EASYPCDiagnostics.Sections.RegistryLanrovel
{
    public class RegistryList
    {
        private ReadOnlyCollection<RegistryCollectionRegistryData> registryData;
        private string path;

        public ReadOnlyCollection<RegistryCollectionRegistryData> RegistryData
        {
            get
            {
                return this.registryData;
            }
            set
            {
                this.registryData = value;
            }
        }

        public IList<RegistryCollectionRegistryData> ListRegistryData { get; private set; }

        public string Path
        {
            get
            {
                return this.path;
            }
            set
            {
                this.path = value;
            }
        }

        /// <summary>
        /// Calling it again after more entries are added replaces RegistryData with a new
        /// collection built from the current list.
        /// </summary>
        public void CopyRegistryData()
        {
            this.RegistryData = new ReadOnlyCollection<RegistryCollectionRegistryData>(this.ListRegistryData);
        }

        public RegistryList()
        {
            this.ListRegistryData = new List<RegistryCollectionRegistryData>();
        }
    }    

    /// <summary>
    /// One entry of a group, holding the entry name as RegistryKey and its text as RegistryValue.
    /// </summary>
    public class RegistryCollectionRegistryData
    {
        private string registryKey;
        private string registryValue;

        public string RegistryKey
        {
            get
            {
                return this.registryKey;
            }
            set
            {
                this.registryKey = value;
            }
        }

        public string RegistryValue
        {
            get
            {
                return this.registryValue;
            }
            set
            {
                this.registryValue = value;
            }
        }
    }
}
