/*
 * Holds one shared record of the last model function and path that were assigned, plus a version
 * number that is captured once. Instance creates the single object on first access. Assign and
 * Matches store and compare the function and path pair. TrySetIndex and HasIndex record and test
 * the version. Reset returns all three fields to their initial values.
 */
using NLog;
using Lanrovel.Motion.Contracts.Model.Functions;


namespace Lanrovel.Motion.Implementations.Model
{
    internal class SegmentSelection
    {
        static SegmentSelection instance = null;
        /// <summary>
        /// -1 means no version has been recorded yet.
        /// </summary>
        private int factoryVersion;
        private string currentPath;
        private IModelFunction loadedItem;

        private SegmentSelection()
        {
            loadedItem = null;
            currentPath = string.Empty;
            factoryVersion = -1;
        }

        public static SegmentSelection Instance
        {
            get
            {
                if (instance == null)
                    instance = new SegmentSelection();
                return instance; 
            }
        }

        private string CurrentPath
        {
            get { return currentPath; }
            set { currentPath = value; }
        }

        IModelFunction LoadedItem
        {
            get { return loadedItem; }
            set { loadedItem = value; }
        }


        public void Assign(IModelFunction item, string path)
        {
            this.LoadedItem = item;
            this.CurrentPath = path;
        }

        public bool Matches(IModelFunction item, string path)
        {
            // item is compared by reference and path by string value, so an equal but distinct
            // function object does not match.
            if (this.LoadedItem == item && this.CurrentPath == path)
                return true;
            
            return false;
        }

        /// <summary>
        /// Only the first call after construction or Reset records a version. Later calls are
        /// ignored until Reset is called.
        /// </summary>
        public void TrySetIndex(int version)
        {
            if (this.factoryVersion == -1)
                this.factoryVersion = version;
        }

        /// <summary>
        /// Before any version is recorded, this returns true only for -1.
        /// </summary>
        public bool HasIndex(int version)
        {
            return this.factoryVersion == version;
        }


        public void Reset()
        {
            LoadedItem = null;
            CurrentPath = string.Empty;
            this.factoryVersion = -1;
        }
    }
}
