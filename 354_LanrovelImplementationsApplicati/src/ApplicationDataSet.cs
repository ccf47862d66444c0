using System;
using System.Collections;
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Engineering.Compression.FileSystem;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;

namespace Lanrovel.Implementations.ApplicationData {
    /// <summary>
    /// Keeps each file twice: in a list for ordered enumeration and in a hashtable keyed by full
    /// file name for lookup and duplicate rejection. Both must be updated together.
    /// </summary>
    public class ApplicationDataSet : IApplicationDataSet {
        private readonly IList<IApplicationDataFile> content = new List<IApplicationDataFile>();

        private readonly Hashtable management = new Hashtable();

        /// <summary>
        /// Remembers whether something can be added (for all content set)
        /// </summary>
        public bool Extendable {
            // True for an empty set; false as soon as any stored file reports that nothing more
            // can be added.
            get {
                foreach (var applicationDataFile in content) {
                    if (!applicationDataFile.SomethingAddable(this)) {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Adds a data file if single addable
        /// </summary>
        /// <param name="applicationDataFile">File to add</param>
        /// <returns>True if file added</returns>
        public bool AddDataFile(IApplicationDataFile applicationDataFile) {
            try {
                // Adding to the hashtable first makes a duplicate or null name throw here, so the
                // list is never touched for a rejected file.
                management.Add(applicationDataFile.FullFileName, applicationDataFile);
            } catch (ArgumentNullException) {
                return false;
            } catch (ArgumentException) {
                return false;
            } catch (NullReferenceException) {
                return false;
            }

            content.Add(applicationDataFile);

            return true;
        }

        /// <summary>
        /// Removes a specific data file
        /// </summary>
        /// <param name="applicationDataFile">File to remove</param>
        /// <returns>True if file removed</returns>
        public bool RemoveDataFile(IApplicationDataFile applicationDataFile) {
            try {
                // Removing an unknown key from a Hashtable does not throw, so this returns true
                // even if the file was never in the set.
                management.Remove(applicationDataFile.FullFileName);
            } catch (ArgumentNullException) {
                return false;
            }

            content.Remove(applicationDataFile);

            return true;
        }

        /// <summary>
        /// Removes a specific data file
        /// </summary>
        /// <param name="applicationDataFileName">Full file name of file to remove</param>
        /// <returns>True if file removed</returns>
        /// <remarks>Suppresses non-existing file because of problems from anybody designs</remarks>
        public bool RemoveDataFile(string applicationDataFileName) {
            IApplicationDataFile applicationDataFile = null;

            try {
                // An unknown name is silently accepted and still returns true; only a null name
                // returns false.
                if (management.ContainsKey(applicationDataFileName)) {
                    applicationDataFile = management[applicationDataFileName] as IApplicationDataFile;
                    management.Remove(applicationDataFileName);
                }
            } catch (ArgumentNullException) {
                return false;
            }

            if (applicationDataFile != null) {
                content.Remove(applicationDataFile);
            }

            return true;
        }

        /// <summary>
        /// Returns a specific AData file
        /// </summary>
        /// <param name="applicationDataFileName">Full file name of file</param>
        /// <returns>IApplicationDataFile if found</returns>
        public IApplicationDataFile GetDataFile(string applicationDataFileName) {
            IApplicationDataFile applicationDataFile = null;
            // ContainsKey throws ArgumentNullException for a null name; this method does not catch
            // it.
            if (management.ContainsKey(applicationDataFileName)) {
                applicationDataFile = management[applicationDataFileName] as IApplicationDataFile;
            }

            return applicationDataFile;
        }

        /// <summary>
        /// Returns the stored content array of the AData set
        /// </summary>
        public Engineering.IReadOnlyCollection<IApplicationDataFile> Content => new ReadOnlyCollection<IApplicationDataFile>(content);

        System.Collections.Generic.IReadOnlyCollection<IApplicationDataFile> IApplicationDataSet.Content => new List<IApplicationDataFile>(content).AsReadOnly();

        /// <summary>
        /// Returns if added a ApplicationDataFile with an specific type
        /// </summary>
        /// <param name="index">Type of Application Data</param>
        /// <returns>true - if a ApplicationDataFile with type exists</returns>
        public bool ContainsApplicationType(ApplicationIndexes index) {
            foreach (var applicationDataFile in Content) {
                if (applicationDataFile.DataType.Index == index) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the file of the specified application ID
        /// </summary>
        /// <param name="index">Application ID</param>
        /// <returns>The file with the specific application</returns>
        public IApplicationDataFile GetApplicationDataFile(ApplicationIndexes index) {
            // Returns the first file in insertion order with that type; later files of the same
            // type are not reachable here.
            foreach (var applicationDataFile in Content) {
                if (applicationDataFile.DataType.Index == index) {
                    return applicationDataFile;
                }
            }

            return null;
        }
    }
}
