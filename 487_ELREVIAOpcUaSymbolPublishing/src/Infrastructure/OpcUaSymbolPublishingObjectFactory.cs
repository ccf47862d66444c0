/*
 * Implements the object factory that the host calls to offer, create and set up the symbol
 * publishing object. It supplies display data, and it accepts a parent only if the relationship
 * checks pass and the owning device's target settings report OPC UA server support. It builds the
 * object from the information model id chosen on the wizard page, or from a model URI passed as a
 * batch argument. ObjectCreated then writes default values into the stored object before adding a
 * child information model object. One wizard page instance backs WizardPage, ObjectNameControl and
 * Create().
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaInformationModelRepository;
using ELREVIA.OpcUaSymbolPublishing.UI.View;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.OpcUaSymbolPublishing.Infrastructure
{
    [TypeGuid("{048244E1-3D15-415A-9949-20DAE0B04F08}")]
    public class OpcUaSymbolPublishingObjectFactory: IObjectFactory
    {
        /// <summary>
        /// Returned by Namespace.
        /// </summary>
        internal static readonly Guid POU_NAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

        public Guid Namespace
        {
            get { return POU_NAMESPACE; }
        }

        public string Name
        {
            get { return Strings.ObjectFactory_Name; }
        }

        public string Description
        {
            get { return String.Empty; }
        }

        public Icon SmallIcon
        {
            get { return Icons.Cloud; }
        }

        public Icon LargeIcon
        {
            // The large icon is the same icon as the small one.
            get { return SmallIcon; }
        }

        public Control WizardPage
        {
            get { return _wizard; }
        }
    
    
        public Control ObjectNameControl
        {
            get { return _wizard.NameControl; }
        }
    
    
        public string ObjectBaseName
        {
            get { return Strings.Object_BaseName; }
        }
    
        public Type ObjectType
        {
            get { return typeof(OpcUaSymbolPublishingObject); }
        }
    
    
        public Type[] EmbeddedObjectTypes
        {
            // No embedded object types
            get { return Array.Empty<Type>(); }
        }

        /// <summary>
        /// Because &amp;&amp; short-circuits, the target settings lookup runs only for parents that
        /// already pass the relationship check, and it reads the settings of the device that owns
        /// parentObject.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            return ObjectRelationshipChecks.AcceptsParentObject(parentObject) &&
                   TargetSettingsAccessService.Instance.IsOpcUaSeverSupportedByDevice(
                       parentObject.MetaObject.ProjectHandle,
                       parentObject.MetaObject.ObjectGuid);
        }

        public IObject Create()
        {
            // Create() is the "fallback", when Create(string[]) cannot be called, e.g. because the dialog "New POU" is cancelled or closed with X.
            // To avoid degenerated objects without a valid InformationModelId, we use the default value, which may still be null, though.
            return new OpcUaSymbolPublishingObject(_wizard.InformationModelId);
        }
    
        /// <summary>
        /// Only the first argument is read, as a model URI, and any further ones are ignored; a URI
        /// that no repository source knows makes GetIdForUri return null, so the object is built
        /// with a null id.
        /// </summary>
        public IObject Create(string[] stBatchArguments)
        {
            if (stBatchArguments == null)
            {
                throw new ArgumentNullException("stBatchArguments");
            }
            if (stBatchArguments.Length < 1)
            {
                // Passes an empty name list, the count actually given and the minimum of 1.
                throw new BatchTooFewArgumentsException(
                    new string[0], stBatchArguments.Length, 1);
            }
            return new OpcUaSymbolPublishingObject(GetIdForUri(stBatchArguments[0]));
        }


        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            // Add default content ...
            IMetaObject moNewObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidObject);
            // SetObject sits in finally, so the object fetched for modification is always handed
            // back, even when the cast or the initialisation throws; in that case the exception
            // propagates and no information model child is added.
            try
            {
                // Throws InvalidCastException if the new object is of another type.
                OpcUaSymbolPublishingObject symPubObj = (OpcUaSymbolPublishingObject) moNewObject.Object;
                InitWithDefaultValues(symPubObj);
            }
            finally
            {
                APEnvironment.ObjectMgr.SetObject(moNewObject, true, null);
            }

            // ... and its information model child object
            AddInformationModelChild(nProjectHandle, guidObject);
        }

        private static void InitWithDefaultValues(OpcUaSymbolPublishingObject symPubObj)
        {
            var im = APEnvironment.InformationModelService.LoadForUri(symPubObj.InformationModelId);
            IAddressSpaceNode possibleRoot;
            // Only the out parameter is used; the returned candidates are discarded.
            APEnvironment.InformationModelService.AllFolderCandidates(im, out possibleRoot);
            // With no root candidate the root node identification is stored as an empty string.
            symPubObj.RootNodeIdentification = possibleRoot?.NodeIdFormatted ?? String.Empty;
            symPubObj.CreateDefaultNamespace();
            symPubObj.UseUsermanagmentForAccessRights = true;
        }

        private static void AddInformationModelChild(int nProjectHandle, Guid guidObject)
        {
            IObjectFactory infomodelFactory = APEnvironment.CreateInformationModelObjectFactoryOrNull();
            // Without that factory the object is created with no information model child.
            if (infomodelFactory == null)
            {
                // The worst-case scenario: The infomodel plugin is not installed.
                return;
            }
            // The child factory receives the project handle and parent guid as text, e.g. handle 3
            // becomes "3".
            string[] arguments = new string[]{nProjectHandle.ToString(), guidObject.ToString()};
            IObject infomodelObject = infomodelFactory.Create(arguments);
            // The child gets a fresh random guid, is placed under guidObject and is named after
            // the child factory's base name.
            APEnvironment.ObjectMgr.AddObject(
                nProjectHandle, guidObject, Guid.NewGuid(),
                infomodelObject, infomodelFactory.ObjectBaseName, -1);
        }

        /// <summary>
        /// Scans every source and every model in it and returns the first whose ModelUri equals
        /// modelUri, ignoring letter case; it returns null if none match or modelUri is null.
        /// </summary>
        private static IOpcUaInformationModelIdentification GetIdForUri(string modelUri)
        {
            foreach (IRepositorySource source in APEnvironment.OpcUaInformationModelRepository.Sources)
            {
                foreach (IOpcUaInformationModelIdentification informationModelId in APEnvironment.OpcUaInformationModelRepository.GetAllInformationModels(source))
                {
                    if (informationModelId.ModelUri.Equals(modelUri, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return informationModelId;
                    }
                }
            }
            return null;
        }
        
        /// <summary>
        /// Created with the factory, so every wizard-related member of one factory shares this
        /// page.
        /// </summary>
        readonly OpcUaSymbolPublishingObjectWizardPage _wizard = new OpcUaSymbolPublishingObjectWizardPage();
    }
}
