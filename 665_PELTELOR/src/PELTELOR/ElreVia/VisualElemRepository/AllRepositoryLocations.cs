/*
 * Represents every repository location as a single pseudo-source for `IRepositorySource`. Reads
 * return a fixed display name, and `Internal` is always true. `Content`, both `RootFolder`
 * accessors and the `Name` setter throw `InvalidOperationException` through one helper.
 */
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.VisualElemRepository;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.MessageStorage;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	public class AllRepositoryLocations : IRepositorySource
	{
        /// <summary>
        /// One shared instance; the class holds no state of its own.
        /// </summary>
        public static IRepositorySource Singleton = new AllRepositoryLocations();

        #region IRepositorySource Member

        public IRepositoryContent Content
        {
            get {
                // The helper always throws, so the following return is never reached and only
                // satisfies the compiler.
                InvalidCallException("Content");
                return null;
            }
        }

        public string RootFolder
        {
            get 
            {
                InvalidCallException("RootFolder_get");
                return null; 
            }
            set { InvalidCallException("RootFolder_set"); }
        }
	    
        public string Name
        {
            get { return Strings.AllRepositories_Name; }
            set { InvalidCallException("Name_set"); }
        }
        
        
        public bool Internal
        {
            get { return true; }
        }

        #endregion
        
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// The argument names the member and accessor, such as "RootFolder_set", and appears in the
        /// exception message.
        /// </summary>
        private void InvalidCallException(string stMethod)
        {
            throw new InvalidOperationException(String.Format("Call to {0} of AllRepositoryLocations not allowed.", stMethod));
        }
    }
}
