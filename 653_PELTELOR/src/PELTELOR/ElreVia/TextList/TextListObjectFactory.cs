using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// Factory to create text lists.
	/// </summary>
	[TypeGuid("{7A60005B-E690-45b3-8ACA-CD15950A3E73}")]
	public class TextListObjectFactory : IObjectFactory
	{
		public Guid Namespace
		{
			get { return TextListObject.NamespaceGuid; }
		}

		public string Name
		{
			get { return _resourceMgr.GetString("TextListFactory_Name"); }
		}

		public string Description
		{
			get { return _resourceMgr.GetString("TextListFactory_Description"); }
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.TextList.Resources.TextListSmall.ico"); }
		}

		public Icon LargeIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.TextList.Resources.TextListLarge.ico"); }
		}

		public Control WizardPage
		{
			get { return _wizardPage; }
		}

		public Control ObjectNameControl
		{
			get { return _wizardPage.ObjectNameControl; }
		}

		public string ObjectBaseName
		{
			get { return "TextList"; }
		}

		public IObject Create()
		{
			// Batch arguments are ignored; batch creation yields the same empty list as
			// interactive creation.
			return new TextListObject();
		}

		public IObject Create(string[] stBatchArguments)
		{
			return Create();
		}
		
		/// <summary>
		/// Additional configuration after the new textlist is created
		/// --> add the necessary libraries and the text list properties
		/// </summary>
		/// <param name="nProjectHandle">Project handle</param>
		/// <param name="guidObject">Guid of the created object</param>
		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
			IMetaObject moTextList = null;
			try
			{
				// The object is locked here and must always be released in the finally block, even
				// when adding libraries or the property fails.
				moTextList = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidObject);

				// Create the TextListPropertiesObject
				TextListPropertiesObject config = new TextListPropertiesObject();
				// New lists are downloaded with the application but not with the visualization by
				// default.
				config.DownloadForApplication = true;
				config.DownloadForVisu = false;

				// Insert the necessary libraries to be able to compile the code in the text list
				LibraryUtilities.InsertNecessaryLibraries(moTextList.ObjectGuid);

				// Set the TextListPropertiesObject to the TextList
				moTextList.AddProperty(config);
			}
			finally
			{
				// Release the locked object
				if (moTextList != null)
					APEnvironment.ObjectMgr.SetObject(moTextList, true, null);
			}
		}

		/// <summary>
		/// A text list is allowed to be added to an application and to an alarm configuration
		/// </summary>
		/// <param name="parentObject">Parent to where to insert this new object</param>
		/// <returns>True if insert is allowed</returns>
		public bool AcceptsParentObject(IObject parentObject)
		{
			// The feature setting is checked before the parent, so a disabled feature rejects
			// every parent.
			if (!SupportsTextList)
				return false;

			return Relationships.AcceptsParentObject(parentObject);
		}

		/// <summary>
		/// Indicates if the feature 'TextList' is supported
		/// </summary>
		private static bool SupportsTextList
		{
			get
			{
				IFeatureSettingsManager fsm = APEnvironment.FeatureSettingsMgrOrNull;
				// With no feature settings manager the feature counts as supported; the default
				// passed for a missing setting is also true.
				return fsm == null || fsm.GetFeatureSettingValue("create-object", "text-list", true);
			}
		}

		public Type ObjectType
		{
			get { return typeof(TextListObject); }
		}

		public Type[] EmbeddedObjectTypes
		{
			// Rows are stored as ArrayList, so that type must be declared as embedded for
			// serialization.
			get { return new Type[] { typeof(ArrayList) }; }
		}

		private TextListWizardPage _wizardPage = new TextListWizardPage();

		private ResourceManager _resourceMgr = new ResourceManager(typeof(Strings));
	}
}
