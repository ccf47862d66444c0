/*
 * Contract for search filters that fill a SearchSet from an object stub, a meta object or no
 * source, and unfill it by project handle and object GUID.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.FindReplace {
    public interface ISearchFilter {
        /// <summary>
        /// Settable, unlike the read-only DisplayName.
        /// </summary>
        string PersistentName { get; set; }
        string DisplayName { get; }
        void Fill( IMetaObjectStub mos, SearchSet searchSet );
        void Fill( IMetaObject metaObject, SearchSet searchSet );
        void Fill( SearchSet searchSet );
        void Unfill( int nProjectHandle, Guid objectGuid, SearchSet searchSet );
    }
}
