/*
 * Creates mapping types and mapping instances for one DataSourceObject, giving each new object the
 * next id from its owner's unique id generator. IdHandling lets callers overwrite the id of an
 * existing mapping type or instance afterwards, as long as it is one of this assembly's concrete
 * base classes.
 */
using System;
using System.Collections.Generic;
using _3CS = PELTELOR.ElreVia;
using _CG = System.Collections.Generic;

namespace PELTELOR.ElreVia.DataSourcesObject {
	/// <summary>
	/// Each factory belongs to one owner and draws ids from that owner's generator, so ids are
	/// unique per data source object.
	/// </summary>
	internal class MappingFactory : _3CS.DataSourcesObject.IMappingFactory3 {
		private DataSourceObject _owner;
		internal MappingFactory(DataSourceObject owner) {
			_owner = owner;
		}

		/// <summary>
		/// Each read consumes a new id and marks it as used, because it calls GetNext(true);
		/// reading it twice gives two ids.
		/// </summary>
		private long NextId {
			get {
				return _owner.UniqueIdGenerator.GetNext(true);
			}
		}

		#region IMappingFactory Members

		public IMappingTypeScalar CreateMappingTypeScalar(String localType, String remoteType) {
			return new MappingTypeScalar(localType, remoteType, NextId);
		}

		public IMappingTypeStructured CreateMappingTypeStructured(String name, String localType, String remoteType, String originalRemoteType, MapCreateType createType, bool bMappingTypeNameSet) {
			return new MappingTypeStructured(name, localType, remoteType, originalRemoteType, createType, NextId, bMappingTypeNameSet);
		}

		public IMappingInstanceToplevel CreateMappingInstanceToplevel(String mappingTypeName, String localVarName, String remoteVarName, MapCreateType createType, _3CS.DataSourcesObject.Provider.BrowseAccess accessRight, _3CS.DataSourcesObject.Provider.BrowseAccess maximalAccessRight) {
			// Toplevel instances always start with no flags, since zero is cast to
			// EMappingInstanceFlags.
			return new MappingInstanceToplevel(mappingTypeName, localVarName, remoteVarName, createType, NextId, accessRight, maximalAccessRight, (EMappingInstanceFlags)0);
		}

		public IMappingInstanceMember CreateMappingInstanceMember(string mappingTypeName, string localVarName, string remoteVarName, _3CS.DataSourcesObject.Provider.BrowseAccess accessRight, _3CS.DataSourcesObject.Provider.BrowseAccess maximalAccessRight) {
			// Delegates to the overload that takes flags, passing zero flags.
			return CreateMappingInstanceMember(mappingTypeName, localVarName, remoteVarName, accessRight, maximalAccessRight, (EMappingInstanceFlags)0);
		}

		#endregion
		#region IMappingFactory Members

		public IMappingInstanceMember CreateMappingInstanceMember(string mappingTypeName, string localVarName, string remoteVarName, _3CS.DataSourcesObject.Provider.BrowseAccess accessRight, _3CS.DataSourcesObject.Provider.BrowseAccess maximalAccessRight, EMappingInstanceFlags eFlags)
		{
			// All member-instance creation ends here, so every member gets a fresh id from NextId.
			return new MappingInstanceMember(mappingTypeName, localVarName, remoteVarName, NextId, accessRight, maximalAccessRight, eFlags);
		}

		#endregion
		#region IMappingFactory Members

		public _3CS.DataSourcesObject.IMappingTypeStructured CreateMappingTypeStructuredWithBaseType(string name, string localType, string remoteType, string originalRemoteType, MapCreateType createType, bool bMappingTypeNameSet, string baseTypeName)
		{
			// Same as CreateMappingTypeStructured, with a base type name passed to the
			// MappingTypeStructured constructor.
			return new MappingTypeStructured(name, localType, remoteType, originalRemoteType, createType, NextId, bMappingTypeNameSet, baseTypeName);
		}

		#endregion

		#region IMappingFactory2 Members

		public IMappingTypeEnumeration CreateMappingTypeEnumeration(string name, string baseTypeName, _CG.IEnumerable<PELTELOR.ElreVia.DataSourcesObject.Provider.IEnumerationValue> enumerations)
		{
			return new MappingTypeEnumeration(name, baseTypeName, enumerations, NextId);
		}

		#endregion

    }

    /// <summary>
    /// Sets ids after creation. Only objects derived from MappingTypeBase or MappingInstanceBase
    /// are accepted, because Id is set on those classes.
    /// </summary>
    internal class IdHandling : IIdHandling
    {
        public void SetMappingTypeId(IMappingTypeBase type, long id)
        {
            CheckOrThrow<MappingTypeBase>(type).Id = id;
        }

        public void SetMappingInstanceId(IMappingInstanceBase inst, long id)
        {
            CheckOrThrow<MappingInstanceBase>(inst).Id = id;
        }

        /// <summary>
        /// Casts with as; a null argument or an object of another class both give null, which is
        /// turned into an InvalidOperationException.
        /// </summary>
        T CheckOrThrow<T>(object x) where T : class
        {
            T ret = x as T;
            if (ret == null)
                throw new InvalidOperationException("Object of unexpected type passed");
            return ret;
        }
    }
}
