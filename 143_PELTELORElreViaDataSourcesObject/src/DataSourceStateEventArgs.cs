namespace PELTELOR.ElreVia.DataSourcesObject
{
    using System;

    /// <summary>
    /// Event args of the datasource state changed event
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedClass]
    public class DataSourceStateEventArgs : EventArgs
    {
        /// <summary>
        /// Fields are assigned only in the constructor, so a handler sees the same project handle,
        /// object guid and application guid for the whole lifetime of the event args.
        /// </summary>
        private int _nProjectHandle;
        private Guid _guidObject;
        private Guid _guidApplication;
        
        /// <summary>
        /// No argument is checked: an empty guid or any handle value is stored as given.
        /// </summary>
        public DataSourceStateEventArgs(int nProjectHandle, Guid guidObject, Guid guidApplication)
        {
            _nProjectHandle = nProjectHandle;
            _guidObject = guidObject;
            _guidApplication = guidApplication;
        }

        /// <summary>Project handle of the datasource</summary>
        public int ProjectHandle { get { return _nProjectHandle; } }
        /// <summary>Object guid of the datasource</summary>
        public Guid ObjectGuid { get { return _guidObject; } }
        /// <summary>Guid of application containing the datasource</summary>
        public Guid ApplicationGuid { get { return _guidApplication; } }
    }
}
