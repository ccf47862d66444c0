/*
 * Creates OPC UA data model objects and supplies the wizard page and naming used when adding one.
 * Interactive creation calls Create() and then ObjectCreated. ObjectCreated reads the new object's
 * parent as a symbol publishing object, binds the model to that parent's information model id, and
 * saves the change. Batch creation binds at once from a project handle and an object guid passed
 * as arguments. Both paths need the relevant object to be an IOpcUaSymbolPublishingObject, or the
 * cast fails.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ELREVIA.OpcUaDataModel.UI.View;
using ELREVIA.OpcUaSymbolPublishing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.OpcUaDataModel.Infrastructure
{
    [TypeGuid( "{8BCABBAE-A040-47EA-87D0-528EE2A73B19}" )]
    public class OpcUaDataModelObjectFactory : IObjectFactory
    {
        /// <summary>
        /// Shared with OpcUaDataModelObject.Namespace so that objects and factory report the same
        /// namespace.
        /// </summary>
        internal static readonly Guid NAMESPACE = new Guid("{BA080D66-1FF0-49F4-BE1B-04D2517191C2}");
        /// <summary>
        /// One wizard page per factory, and ObjectNameControl and WizardPage both come from this
        /// instance.
        /// </summary>
        private readonly OpcUaDataModelObjectWizardPage _wizard = new OpcUaDataModelObjectWizardPage();

		public string Description
		{
			get { return string.Empty; }
		}

		public Type[] EmbeddedObjectTypes
		{
			get { return Array.Empty<Type>(); }
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Name
		{
			get { return Strings.OpcUaDataModelObject_FactoryName; }
		}

		public Guid Namespace
		{
			get { return NAMESPACE; }
		}

		public string ObjectBaseName
		{
			get { return Strings.OpcUaDataModelObject_BaseName; }
		}

		public Control ObjectNameControl
		{
			get { return _wizard.NameControl; }
		}

		public Control WizardPage
		{
			get { return _wizard; }
		}

		public Type ObjectType
		{
			get { return typeof(OpcUaDataModelObject); }
		}

		public Icon SmallIcon
		{
			get { return Icons.SymbolConfiguration; }
		}

		public bool AcceptsParentObject(IObject parentObject)
		{
			return ObjectRelationshipChecks.AcceptsParentObject(parentObject);
		}

        public IObject Create()
        {
            // Returns an unbound object with a null model. ObjectCreated binds it once it is
            // placed in the project.
            return new OpcUaDataModelObject();
        }

        public IObject Create(string[] stBatchArguments)
        {
            // Expects element 0 to be the integer project handle and element 1 the guid of the
            // symbol publishing object. Any failure here, such as a missing element, an unparsable
            // value or the wrong object type, is replaced by an ArgumentException.
            try
            {
                var projectHandle = int.Parse(stBatchArguments[0]);
                var symbolPublishingObjectGuid = new Guid(stBatchArguments[1]);
                var symbolPublishingObject = (IOpcUaSymbolPublishingObject)
                    APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, symbolPublishingObjectGuid)
                                 .Object;
                var dataModelObject = new OpcUaDataModelObject();
                dataModelObject.BindToInformationModel(symbolPublishingObject.InformationModelId);
                return dataModelObject;
            }
            catch
            {
                throw new ArgumentException("Could not create Information Model Object: Invalid arguments passed.");
            }
        }
        
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            var metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidObject);
            var symbolPublishingObject = (IOpcUaSymbolPublishingObject)
                APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, metaObject.ParentObjectGuid)
                             .Object;

            ((OpcUaDataModelObject)metaObject.Object).BindToInformationModel(symbolPublishingObject.InformationModelId);
            // Writes the modified meta object back so the binding made on it persists.
            APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
        }
	}
}
