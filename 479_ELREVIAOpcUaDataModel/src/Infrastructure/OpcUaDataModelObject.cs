/*
 * Project object that holds one PlcInformationModel, persisted under that name and deep-copied on
 * duplication. The model starts null and is set only by BindToInformationModel, which the factory
 * calls with the information model id of the parent symbol publishing object. Parent and child
 * rules come from ObjectRelationshipChecks, which the factory shares. Renaming is refused, every
 * name check passes, and there are no embedded objects, content text or id generator.
 */
using System;
using ELREVIA.OpcUaDataModel.Domain.PlcInformationModel;
using ELREVIA.OpcUaInformationModelRepository;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.OpcUaDataModel.Infrastructure
{
	[TypeGuid("{8EC9B36F-E964-4381-A2BB-370ACD325118}")]
    [StorageVersion("4.0.0.0")]
	public class OpcUaDataModelObject : GenericObject2, IObject, IGenericObject, IArchivable, ICloneable, IComparable, IOpcUaDataModelObject
    {
		[StorageDefaultValue(null)]
		[StorageVersion("4.0.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("PlcInformationModel")]
        public PlcInformationModel PlcInformationModel { get; private set; }

        public OpcUaDataModelObject()
        { }

        /// <summary>
        /// Replaces any previously bound model with a new instance built from the given id.
        /// </summary>
        internal void BindToInformationModel(IOpcUaInformationModelIdentification informationModelId)
        {
            PlcInformationModel = new PlcInformationModel(informationModelId); 
        }

		public bool CanRename
		{
			get { return false; }
		}

		public IEmbeddedObject[] EmbeddedObjects
		{
			get { return Array.Empty<IEmbeddedObject>(); }
		}

		public IMetaObject MetaObject { get; set; }

		public Guid Namespace
		{
			// Same value the factory returns, so object and factory report one namespace.
			get { return OpcUaDataModelObjectFactory.NAMESPACE; }
		}

		public IUniqueIdGenerator UniqueIdGenerator
		{
			get { return null; }
		}

		public bool AcceptsChildObject(Type childObjectType)
		{
			return ObjectRelationshipChecks.AcceptsChildObject(childObjectType);
		}

		public bool AcceptsParentObject(IObject parentObject)
		{
			return ObjectRelationshipChecks.AcceptsParentObject(parentObject);
		}

		public bool CheckName(string stName)
		{
			return true;
		}

		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			return 0;
		}

		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			return string.Empty;
		}

		public string GetPositionText(long nPosition)
		{
			return string.Empty;
		}

		public void HandleRenamed()
		{ }
	}
}
