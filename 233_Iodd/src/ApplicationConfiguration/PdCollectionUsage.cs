using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Iodd.ApplicationConfiguration
{
    /// <summary>
    /// Holds the process data usages keyed by Id, plus the Id of the active one. The active Id is
    /// kept separately and is checked against the dictionary whenever it is read.
    /// </summary>
    public class PdCollectionUsage
    {
        public const string ConstProcessDataCollectionUsage = "ProcessDataCollectionUsage";

        string idOfActivePdUsage = null;
        private Dictionary<string, PdUsage> processDataUsageList = null;

        /// <summary>
        /// Initializes an empty ProcessDataCollectionUsage
        /// </summary>
        public PdCollectionUsage() { }

        /// <summary>
        /// Creates a "deep" clone instance from the specified original instance
        /// </summary>
        /// <param name="original">Original instance</param>
        internal PdCollectionUsage(PdCollectionUsage original)
        {
            if (original == null) { return; }

            // The active Id is copied even when the original has no usages; ActivePdUsage then
            // returns null.
            idOfActivePdUsage = original.idOfActivePdUsage;
            if (original.processDataUsageList == null) { return; }
            processDataUsageList = new Dictionary<string, PdUsage>();
            foreach (KeyValuePair<string, PdUsage> kvp in original.processDataUsageList)
            {
                processDataUsageList.Add(kvp.Key, new PdUsage(kvp.Value));
            }
        }

        /// <summary>
        /// Reads and prepares a PdCollectionUsage from XML. Returns null if no ProcessDataUsage sections are found.
        /// </summary>
        /// <param name="xmlProcessDataCollectionUsage">IODD among XML document part PdCollectionUsage (including XML tags <PdCollectionUsage> and </PdCollectionUsage></param>
        /// <returns>PdCollectionUsage read from XML or null</returns>
        public static PdCollectionUsage Read(XmlElement xmlProcessDataCollectionUsage)
        {
            // Returns null, not an empty instance, when there is no usable usage. Callers must
            // handle null.
            XmlNodeList xmlPdUsageList = xmlProcessDataCollectionUsage?.SelectNodes("ProcessDataUsage");
            if (xmlPdUsageList == null || xmlPdUsageList.Count == 0)
            {
                return null;
            }

            PdCollectionUsage pdCollectionUsage = new PdCollectionUsage();

            foreach (object objXmlPdUsage in xmlPdUsageList)
            {
                XmlElement xmlPdUsage = objXmlPdUsage as XmlElement;
                if (xmlPdUsage == null)
                {
                    continue;
                }

                PdUsage pdUsage = PdUsage.Read(xmlPdUsage);
                if (pdUsage == null)
                {
                    continue;
                }

                pdCollectionUsage.AddPdUsage(pdUsage);
            }

            if (pdCollectionUsage.PdUsageCount == 0)
            {
                return null;
            }

            // The active usage after reading is the first value in dictionary enumeration order.
            // Dictionary order is not guaranteed, so this is not strictly document order.
            pdCollectionUsage.SetActivePdUsage(pdCollectionUsage.ProcessDataUsages.First());
            return pdCollectionUsage;
        }

        /// <summary>
        /// Adds a new PdUsage to this PdCollectionUsage. 
        /// Throws ArgumentNullException if no valid PdUsage is given.
        /// </summary>
        /// <param name="pdUsage">New Pd Usage to add</param>
        public void AddPdUsage(PdUsage pdUsage)
        {
            // A usage without an Id cannot be keyed, so it counts as invalid.
            if (pdUsage?.Id == null)
            {
                throw new ArgumentNullException(nameof(pdUsage));
            }

            if (processDataUsageList == null)
            {
                processDataUsageList = new Dictionary<string, PdUsage>();
            }

            // A later usage with the same Id replaces the earlier one, and the active Id stays
            // pointing at the new instance.
            if (processDataUsageList.ContainsKey(pdUsage.Id)) // already known; remove
            {
                processDataUsageList.Remove(pdUsage.Id);
            }

            processDataUsageList.Add(pdUsage.Id, pdUsage);
        }

        /// <summary>
        /// Removes a PdUsage from this PdCollectionUsage. 
        /// Throws ArgumentNullException if no valid PdUsage is given.
        /// </summary>
        /// <param name="pdUsage">PdUsage to remove</param>
        public void RemovePdUsage(PdUsage pdUsage)
        {
            if (pdUsage == null)
            {
                throw new ArgumentNullException(nameof(pdUsage));
            }

            RemovePdUsage(pdUsage.Id);
        }

        /// <summary>
        /// Removes a PdUsage from this PdCollectionUsage using the specified process data ID. 
        /// Throws ArgumentNullException if invalid ID is used.
        /// If no process data usage is found for the specified ID or the list of known process data usages is empty, nothing happens
        /// </summary>
        /// <param name="id"></param>
        public void RemovePdUsage(string id)
        {
            if (id == null)
            {
                throw new ArgumentNullException(nameof(id));
            }

            if (processDataUsageList == null || !processDataUsageList.ContainsKey(id))
            {
                return;
            }

            processDataUsageList.Remove(id);
            // Clearing the active Id keeps ActivePdUsage from pointing at a usage that has been
            // removed.
            if (id.Equals(idOfActivePdUsage))
            {
                idOfActivePdUsage = null;
            }
        }

        /// <summary>
        /// Sets the active process data usage (if no ID or valid PdUsage is specified for this PdCollectionUsage instance an ArgumentNullException is thrown)
        /// </summary>
        /// <param name="pdUsage">PdUsage to set as active</param>
        public void SetActivePdUsage(PdUsage pdUsage)
        {
            if (pdUsage == null)
            {
                throw new ArgumentNullException(nameof(pdUsage));
            }

            SetActivePdUsage(pdUsage.Id);
        }

        /// <summary>
        /// Sets the PdUsage to be used as active for this PdCollectionUsage using its unique ID.
        /// ArgumentNullException is thrown if no valid ID or PdUsage is specified for this PdCollectionUsage instance. 
        /// ArgumentException is thrown if no PdUsages are known. 
        /// ArgumentException is thrown if the specified ID is not known.
        /// </summary>
        /// <param name="id"></param>
        public void SetActivePdUsage(string id)
        {
            if (id == null)
            {
                throw new ArgumentNullException(nameof(id));
            }

            // An empty collection gets its own message so it can be told apart from an unknown Id.
            if (processDataUsageList == null || 0 == processDataUsageList.Count)
            {
                throw new ArgumentException("Cannot set active process data usage because no process data usages are known at all");
            }

            if (!processDataUsageList.ContainsKey(id))
            {
                throw new ArgumentException("Cannot set active process data usage because of unknown id");
            }

            idOfActivePdUsage = id;
        }

        /// <summary>
        /// Returns the currently active PdUsage or null if not set or none is known.
        /// </summary>
        public PdUsage ActivePdUsage
        {
            get
            {
                if (idOfActivePdUsage == null || processDataUsageList == null)
                {
                    return null;
                }

                if (!processDataUsageList.TryGetValue(idOfActivePdUsage, out PdUsage pdUsage))
                {
                    return null;
                }
                return pdUsage;
            }
        }

        /// <summary>
        /// Returns the PdUsage with the specified ID of this PdCollectionUsage. 
        /// Returns null if no valid ID is given or if no process data usage is known or none for the specified ID is known.
        /// </summary>
        /// <param name="id">Unique ID of the ProcessDataUsageToGet.</param>
        /// <returns>ProcessDataUsage with the specified ID</returns>
        public PdUsage GetPdUsage(string id)
        {
            if (id == null || processDataUsageList == null || 0 == processDataUsageList.Count || !processDataUsageList.ContainsKey(id))
            {
                return null;
            }

            return processDataUsageList[id];
        }

        /// <summary>
        /// Returns the number of known ProcessDataUsage instances.
        /// </summary>
        public int PdUsageCount
        {
            get
            {
                return processDataUsageList?.Count ?? 0;
            }
        }

        /// <summary>
        /// Returns an IEnumerable of all known ProcessDataUsage instances
        /// </summary>
        public IEnumerable<PdUsage> ProcessDataUsages
        {
            get
            {
                // This is null, not an empty sequence, when nothing has been added. Write checks
                // for that.
                return processDataUsageList?.Values;
            }
        }

        /// <summary>
        /// Validate this PdCollectionUsage instance. Returns a non-empty string if this instance contains no plausible data; returns null otherwise. 
        /// The passed ProcessDataCollectionDescription is used for validation of all signal flows.
        /// If this PdCollectionUsage is meant to be used independently of a corresponding PdCollectionDescription, a null ProcessDataCollectionDescription can be specified.
        /// If no instance is passed, this method tries to validate this PdCollectionUsage instance standalone. i.e. no validation against PdCollectionDescription takes place.
        /// </summary>
        /// <param name="pdCollectionDescription">Corresponding ProcessDataCollectionDescription or null to validate this instance standalone</param>
        public string Validate(Abstractions.PdCollectionDescription pdCollectionDescription)
        {
            // An empty collection counts as valid.
            if (processDataUsageList == null || 0 == processDataUsageList.Count)
            {
                return null;
            }

            foreach (string processDataId in processDataUsageList.Keys)
            {
                PdUsage pdUsage = processDataUsageList[processDataId];
                if (pdUsage == null)
                {
                    continue;
                }

                Abstractions.PdDescription pdDescription = null;

                // With a description present, every usage Id must have a matching process data
                // description.
                if (pdCollectionDescription != null)
                {
                    pdDescription = pdCollectionDescription.GetPdDescription(processDataId);
                    if (pdDescription == null)
                    {
                        return GetType().Name + @": Missing process data description for PdUsage " + pdUsage.Id;
                    }
                }

                string sValidate = pdUsage.Validate(pdDescription);
                if (sValidate != null)
                {
                    return GetType().Name + @": " + sValidate;
                }
            }
            return null;
        }

        internal static void Write(PdCollectionUsage pdCollectionUsage, XmlDocument cfgXmlDocument, XmlElement parentElement)
        {
            XmlElement xmlPdCollectionUsage = cfgXmlDocument.CreateElement(ConstProcessDataCollectionUsage);
            parentElement.AppendChild(xmlPdCollectionUsage);

            // Even an empty collection writes its element, so the output always contains
            // ProcessDataCollectionUsage.
            if (pdCollectionUsage.ProcessDataUsages == null)
            {
                return;
            }

            foreach (PdUsage pdUsage in pdCollectionUsage.ProcessDataUsages)
            {
                PdUsage.Write(pdUsage, cfgXmlDocument, xmlPdCollectionUsage);
            }
        }

        public void ReInitializeGenericData()
        {
            // Only the active usage is reinitialized; the others keep their settings.
            ActivePdUsage?.ReInitializeGenericData();
        }
    }
}
