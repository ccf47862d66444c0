/*
 * Keeps ComponentInfo objects keyed by component id in a Hashtable. Add creates one object per id,
 * and ClearEvents detaches name-change listeners from all of them.
 */
using System;
using System.Collections;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    class ComponentList
    {
        public void Clear()
        {
            _htComponents.Clear();
        }

        public bool Contains( uint uiCmpId )
        {
            return _htComponents.Contains( uiCmpId );
        }

        /// <summary>
        /// Hashtable.Add throws on an id that is already present, so check Contains before adding
        /// an id again.
        /// </summary>
        public ComponentInfo Add( uint uiCmpId )
        {
            ComponentInfo cmpInfo = new ComponentInfo( uiCmpId );
            _htComponents.Add( uiCmpId, cmpInfo );
            return cmpInfo;
        }

        public ComponentInfo this[ uint uiCmpId ]
        {
            get
            {
                // Returns null when the id has never been added.
                return (ComponentInfo)_htComponents[ uiCmpId ];
            }
        }

        public ICollection Keys
        {
            get
            {
                return _htComponents.Keys;
            }
        }

        public void ClearEvents()
        {
            foreach( ComponentInfo cmpInfo in _htComponents.Values )
            {
                cmpInfo.ClearEvents();
            }
        }

        readonly Hashtable _htComponents = new Hashtable();
    }
}
