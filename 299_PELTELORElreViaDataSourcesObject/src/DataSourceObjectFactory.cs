using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject.Provider;


namespace PELTELOR.ElreVia.DataSourcesObject
{
	/// <summary>
	/// class providing the methods required to create a data source object.
	/// </summary>
	[TypeGuid("{E55383C9-2A31-4EE4-923E-25D4862D8F41}")]
	public class DataSourceObjectFactory : IObjectFactory3
	{
		#region IObjectFactory Members

		/// <summary>
		/// Gets the namespace of the object.
		/// </summary>
		/// <value>The namespace.</value>
		public Guid Namespace
		{
			get { return Common.Namespace; }
		}

		/// <summary>
		/// Gets the name of the object.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get { return Strings.DataSourceObject_Name; }
		}

		/// <summary>
		/// Gets the description of the object.
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get { return Strings.DataSourceObject_Description; }
		}

		/// <summary>
		/// Gets the icon of the object (used in the Object Organizer).
		/// </summary>
		/// <value>The icon.</value>
		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DataSourcesObject.Resources.DataSourceSmall.ico"); }
		}

		/// <summary>
		/// Gets the icon of the object (used in the Add Object dialog).
		/// </summary>
		/// <value>The icon.</value>
		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		/// <summary>
		/// Set by WizardPage or GetWizardPage; ObjectNameControl and ObjectCreated read it, so one
		/// of those getters must run first or they hit a null reference.
		/// </summary>
		private Wizard _wizard; // stores the wizard, so that it can be accessed in Create() or ObjectCreated
		/// <summary>
		/// Gets an instance of a *new* control for configuring the object
		/// (e.g. a wizard page to be used in the Add Object dialog). 
		/// </summary>
		/// <value>The wizard page.</value>
		public Control WizardPage
		{
			get
			{
                // Each access builds a new wizard and replaces the stored one, so the name control
                // and the chosen provider always come from the latest page.
                _wizard = new Wizard();
                _wizard.InitializeDataSourceProviders(Common.ProviderFactories);
                return _wizard;
			}
		}

		/// <summary>
		/// Gets the control for entering the object's name (is placed on the wizard page by the Add Object dialog).
		/// </summary>
		/// <value>The object name control.</value>
		public Control ObjectNameControl
		{
			get
			{
				return _wizard.NameControl;
			}
		}

		/// <summary>
		/// Gets the name suggested when creating a new instance of the object.
		/// </summary>
		/// <value>The name of the object base.</value>
		public string ObjectBaseName
		{
			get { return "Datasource"; }
		}

		/// <summary>
		/// Creates a new instance of the object.
		/// </summary>
		/// <returns>See <see cref="IObject"/>.</returns>
		public IObject Create()
		{
			return new DataSourceObject();
		}

		/// <summary>
		/// Called to store the Guid of a newly created object.
		/// </summary>
		/// <param name="nProjectHandle">Handle of the current project.</param>
		/// <param name="guidObject">Guid of the created object.</param>
		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
			// Declared outside the try so the finally block can decide between committing and
			// removing the object.
			IMetaObject mo = null;
			bool bCommit = false;
			try
			{
				mo = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidObject);
				// Nothing is changed unless the object manager confirms the object is open for
				// modification; otherwise the finally block removes it.
				if (mo != null && APEnvironment.ObjectMgr.IsObjectToModify(mo))
				{
					DataSourceObject dso = mo.Object as DataSourceObject;
					// initialize provider
					IProviderFactory providerFactory = Common.FindProviderByName(_wizard.DataSourceProvider);
					if (providerFactory != null)
					{
						IProvider provider = providerFactory.Create();
						// show dialog to get provider specific settings
						InitializeDataSourceWizard InitializeDataSourceWizard = new InitializeDataSourceWizard();
						InitializeDataSourceWizard.Initialize(dso, provider, nProjectHandle, guidObject);
                        // Fixed key under which the dialog's size and position are stored and
                        // restored between uses.
                        Guid guidInitializeDataSourceWizard = new Guid("{8F12ED69-DC0C-4B36-A29D-6283C7B62E6F}");
                        DialogHelper.RestoreStateWithPosition(InitializeDataSourceWizard, guidInitializeDataSourceWizard);
						if (InitializeDataSourceWizard.ShowDialog() == DialogResult.OK)
						{
                            // Dialog state is stored only when the user confirms; a cancelled
                            // dialog leaves the previous layout.
                            DialogHelper.StoreState(InitializeDataSourceWizard, guidInitializeDataSourceWizard);
							//Determine library info, needed if an object of type object data source is used.
							bCommit = true;
							// Set before the library loop so that an exception while inserting
							// libraries still commits the object.
							foreach (ILibraryInfo lib in provider.NecessaryLibraryInfos)
							{
								Common.InsertLibraryInfo(lib, nProjectHandle, guidObject);
							}
							// update additional browse info
							dso.LastAdditionalBrowseInfoResult = provider.AdditionalBrowseInfo;

							// update text lists and referenced images
							dso.AlarmConfigTextListInfo = provider.TextListsInfo;
							dso.AlarmConfigReferencedImages = provider.ReferencedImages;

							// update alwaysUpdate
							dso.AfterBrowse = true;
							// The always-update flag is set after the browse results and text
							// lists are copied into the object.
							UpdateByDefaultHelperService updateHelper = new UpdateByDefaultHelperService();
							updateHelper.SetUpdateAlwaysActive(dso);
						}
					}
				}
			}
			catch { }
			finally
			{
				if (mo != null && bCommit)
				{
					// Committing is the only path that keeps the object; cancelling, a missing
					// provider or an early failure all lead to removal.
					APEnvironment.ObjectMgr.SetObject(mo, bCommit, null);
				}
				else
				{
					// object added, but not modified --> object manager does not know anything about this object (for "undo"), therefore call RemoveObject
					APEnvironment.ObjectMgr.RemoveObject(nProjectHandle, guidObject);
				}
			}
		}

		#endregion

		#region IObjectFactory2 Members

		/// <summary>
		/// Creates anew instance of the object taking batch arguments.
		/// </summary>
		/// <param name="stBatchArguments">The batch arguments.</param>
		/// <returns>See <see cref="IObject"/>.</returns>
		public IObject Create(string[] stBatchArguments)
		{
			// Batch arguments are ignored, so a batch-created object is the same as an interactive
			// one.
			return Create();
		}

		/// <summary>
		/// Gets the type of the object.
		/// </summary>
		/// <value>The type of the object.</value>
		public Type ObjectType
		{
			get { return typeof(DataSourceObject); }
		}

		/// <summary>
		/// Gets an array of embedded object types (maybe null).
		/// </summary>
		/// <value>The embedded object types.</value>
		public Type[] EmbeddedObjectTypes
		{
			get { return null; }
		}
		/// <summary>
		/// Determines whether this object is valid as a child object of the specified parent.
		/// </summary>
		/// <param name="parentObject">The parent object.</param>
		/// <returns>
		/// <c>true</c> if this object can be a child of the specified parent object; otherwise, <c>false</c>.
		/// </returns>
		public bool AcceptsParentObject(IObject parentObject)
		{
			return Common.AcceptsParentObjectDataSource(parentObject);
		}

		/// <summary>
		/// Creates anew batch arguments from wizard page.
		/// </summary>
		/// <param name="wizardPage">The wizard page.</param>
		/// <returns>A string array with batch arguments.</returns>
		public string[] CreateBatchArgumentsFromWizardPage(Control wizardPage)
		{
			return null;
		}

		/// <summary>
		/// Assigns the batch arguments to wizard page.
		/// </summary>
		/// <param name="wizardPage">The wizard page.</param>
		/// <param name="stsArguments">The string array of batch arguments.</param>
		public void AssignBatchArgumentsToWizardPage(Control wizardPage, string[] stsArguments)
		{
		}

		/// <summary>
		/// Called to store the GUID of a newly created object; arguments are derived from the WizardPage.
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="guidObject">The GUID of the object.</param>
		/// <param name="stsArguments">Arguments from the <see cref="IObjectFactory.ObjectCreated">IObjectFactory2.WizardPage</see>.</param>
		public void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsArguments)
		{
			ObjectCreated(nProjectHandle, guidObject);
		}
		#endregion

		#region IObjectFactory3 Members

		/// <summary>
		/// Gets the control to add object to project using object organizer.
		/// </summary>
		/// <param name="projectHandle">The project handle.</param>
		/// <param name="optParentObjectGuid">The parent object GUID.</param>
		/// <returns>The instance of the control.</returns>
		public Control GetWizardPage(int projectHandle, Guid optParentObjectGuid)
		{
			// check if provider is supported by project version
            _wizard = new Wizard();
			List<IProviderFactory> supportedProviderFactories = new List<IProviderFactory>();
			// An empty application GUID means no application was found, and then every provider is
			// offered unchecked.
			Guid guidApplication = Common.GetApplicationGuid(projectHandle, optParentObjectGuid);
			foreach (IProviderFactory provFac in Common.ProviderFactories)
			{
				bool bSupported = true;
				if (guidApplication != Guid.Empty)
				{
					bSupported = provFac.IsSupported(projectHandle, guidApplication);
				}
				if (bSupported)
				{
					supportedProviderFactories.Add(provFac);
				}
			}
            // Only providers that passed the check are offered, unlike WizardPage, which offers
            // all of them.
            _wizard.InitializeDataSourceProviders(supportedProviderFactories);
			return _wizard;
		}
		#endregion

	}
}
