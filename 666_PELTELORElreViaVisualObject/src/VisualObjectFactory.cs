using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.OnlineWin;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System;

namespace PELTELOR.ElreVia.VisualObject
{
	///<summary>
	///<para>A factory for creating VisualObject instances.</para>
	///</summary>
	[TypeGuid("{C351E8A2-C063-47de-A429-EE0BED555955}")]
	public class VisualObjectFactory : IObjectFactory2
	{
		/// <summary>
		/// <para>The VisualObject nspace guid.</para>
		/// </summary>
		public System.Guid Namespace
		{
			get { return VisualObject.NamespaceGuid; }
		}

		/// <summary>
		/// <para>The object type name.</para>
		/// </summary>
		public string Name
		{
			get { return _resourceMgr.GetString("VisualObjectName"); }
		}

		/// <summary>
		/// <para>The object type description.</para>
		/// </summary>
		public string Description
		{
			get { return _resourceMgr.GetString("VisualObjectDescription"); }
		}

		/// <summary>
		/// <para>The pou small icon.</para>
		/// </summary>
		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualObject.Resources.VisualSmall.ico"); }
		}

		/// <summary>
		/// <para>The pou large icon.</para>
		/// </summary>
		public Icon LargeIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualObject.Resources.VisualLarge.ico"); }
		}

		/// <summary>
		/// Replaced by a new page each time WizardPage is read; ObjectNameControl and ObjectCreated
		/// use the most recently created page.
		/// </summary>
		private VisualWizardPage _wizardPage = new VisualWizardPage();

		/// <summary>
		/// <para>The wizard page.</para>
		/// </summary>
		public Control WizardPage
		{
			get
			{
				_wizardPage = new VisualWizardPage();
				return _wizardPage;
			}
		}

		/// <summary>
		/// <para>The object name control.</para>
		/// </summary>
		public Control ObjectNameControl
		{
			get { return _wizardPage.ObjectNameControl; }
		}

		/// <summary>
		/// <para>The object base name.</para>
		/// </summary>
		public string ObjectBaseName
		{
			get { return "Visualization"; }
		}

		/// <summary>
		/// <para>The factory method to create a visual object.</para>
		/// </summary>
		public IObject Create()
		{
			return new VisualObject(VisualObjectSizeManager.CreateNewestVersion());
		}

		/// <summary>
		///<para>Can be used to create an object in batch-mode with either
		///command-line supplied options or, in the future, an options file.</para>
		/// </summary>
		/// <param name="stBatchArguments">The batch arguments.</param>
		/// <returns>The batch-created object.</returns>
		public IObject Create(string[] stBatchArguments)
		{
			return this.Create();
		}

		private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

		/// <summary>
		/// <para>Called after the object has been created: sets the size properties, adds the visu manager and task if needed and merges the selected symbol libraries.</para>
		/// </summary>
		public void ObjectCreated(System.Int32 nProjectHandle, System.Guid guidObject)
		{
			IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidObject);
            
			//set all properties to use parent size
			VisualPropertyUtils.SetUseParentSizeProperties(metaObject, true);

			// The change is stored before the task updater runs, so the updater works on the saved
			// object.
			APEnvironment.ObjectMgr.SetObject(metaObject, true, null);

			VisuTaskUpdater visuTaskUpdater = new VisuTaskUpdater(nProjectHandle, guidObject);

			// The manager is added before the task.
			visuTaskUpdater.AddVisualManagerIfNeeded();
			visuTaskUpdater.AddVisuTaskIfNeeded();


			// Libraries chosen on the wizard page are merged only when that selection control was
			// shown.
			if (_wizardPage.IsAvailableSymbolLibrariesControlVisible)
			{
				Common.MergeSymbolLibrarysInLibraryManager(_wizardPage.VisuSymbolLibraryInfos, true);
			}
		}

        /// <summary>
        /// <para>Checks if this factory accepts a parent object.</para>
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
		{
			// A null parent is accepted, which allows the object at the top level; otherwise the
			// parent must be an application object.
			if (parentObject == null)
				return true;
			if( ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IApplicationObject).FullName) )
				return true;
			return false;
		}

		/// <summary>
		/// Creates the batch arguments for the visual object
		/// </summary>
		/// <remarks>
		/// The batch arguments to create the visual object are not necessary, since on 
		/// 'ObjectCreated' the object is not linked into a device yet.
		/// Additionally the 'ObjectCreated' is call with empty string array in batch mode.
		/// </remarks>
		/// <param name="wizardPage">The wizard page (currently not necessary for the visual object)</param>
		/// <returns>Empty string array</returns>
		string[] IObjectFactory2.CreateBatchArgumentsFromWizardPage(Control wizardPage)
		{
			// Batch creation needs no arguments, because ObjectCreated ignores them.
			return new string[] { };
		}

		/// <summary>
		/// Assigns the batch arguments to the wizard page. This method is not used for the
		/// visual object.
		/// </summary>
		/// <remarks>
		/// The assigning is not necessary, since it is not called on ObjectManager CreateObject
		/// in batch mode.
		/// </remarks>
		/// <param name="wizardPage">Visual objects wizard page (currently not necessary)</param>
		/// <param name="stsArguments">The batch arguments</param>
		void IObjectFactory2.AssignBatchArgumentsToWizardPage(Control wizardPage, string[] stsArguments) { }

		/// <summary>
		/// Calls the <code>ObjectCreated(int, Guid)</code> method.
		/// </summary>
		/// <param name="nProjectHandle">The project handle</param>
		/// <param name="guidObject">The object guid</param>
		/// <param name="stsArguments">Not necessary for visual objects</param>
		void IObjectFactory2.ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsArguments)
		{
			this.ObjectCreated(nProjectHandle, guidObject);
		}

		/// <summary>
		/// The object type that is supported
		/// </summary>
		public Type ObjectType
		{
			get { return typeof(VisualObject); }
		}

		/// <summary>
		/// <para> Types of embedded objects.</para>
		/// </summary>
		public Type[] EmbeddedObjectTypes
		{
			// The only embedded object type is the visual element.
			get { return new Type[] { typeof(IVisualElem) }; }
		}
	}
}
