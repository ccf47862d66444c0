/*
 * Keeps mapping instances in an in-memory list in insertion or index order. Lookup and removal by
 * Id scan the whole list.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DataSourcesObject;


namespace PELTELOR.ElreVia.DataSourcesEditor
{
    internal class MappingInstancesLazy : IMappingInstances
    {
        private List<IMappingInstanceBase> _mappingInstances = new List<IMappingInstanceBase>();

        #region Construction
        public MappingInstancesLazy()
        {
        }
        #endregion

        #region IMappingInstances Members

        public IEnumerable<IMappingInstanceBase> Mappings
        {
            get { return _mappingInstances; }
        }

        public void AddMapping(IMappingInstanceBase instance)
        {
            // Neither null nor a repeated Id is rejected here.
            _mappingInstances.Add(instance);
        }

        public void ClearMappings()
        {
            _mappingInstances.Clear();
        }

        public IMappingInstanceBase GetMappingById(long id)
        {
            // Returns the first instance with a matching Id, or null if none matches.
            foreach(IMappingInstanceBase instance in _mappingInstances)
            {
                if(instance.Id == id)
                {
                    return instance;
                }
            }

            return null;
        }

        public void InsertMapping(IMappingInstanceBase instance, int iIndex)
        {
            if (instance == null)
            {
                throw new System.ArgumentNullException("instance");
            }

            // An index equal to Count appends. For example, with Count 3, index 3 appends and
            // index 4 throws ArgumentException. A negative index gets past this check and reaches
            // List.Insert.
            if (iIndex > _mappingInstances.Count)
            {
                throw new System.ArgumentException("iIndex");
            }

            if (iIndex == _mappingInstances.Count)
            {
                _mappingInstances.Add(instance);
            }
            else
            {
                _mappingInstances.Insert(iIndex, instance);
            }
        }

        public void RemoveMappingById(long id)
        {
            // Removes every instance with the given Id, not just the first one; it does nothing
            // when there is no match.
            _mappingInstances.RemoveAll
            (
                delegate(IMappingInstanceBase instance)
                {
                    return instance.Id == id;
                }
            );
        }

        #endregion
    }
}
