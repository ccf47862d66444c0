using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.ApplicationObject
{
	/// <summary>
	/// Factory class to create application.
	/// </summary>
	[TypeGuid("{ECADC42E-716E-4ff3-A93C-0CD143F9743F}")]
	public class ApplicationObjectFactory : IObjectFactory
	{
        #region Fields

        /// <summary>
        /// One page instance per factory, so WizardPage, ApplicationWizardPage and
        /// ObjectNameControl all hand out the same control and the name typed there is read from
        /// it.
        /// </summary>
        readonly ApplicationWizardPage _wizardPage = new ApplicationWizardPage();

        #endregion

        #region properties

        /// <summary>
		/// The wizard page to enter the name of the application.
		/// </summary>
		protected ApplicationWizardPage ApplicationWizardPage
		{ get{ return _wizardPage; } }

        /// <summary>
		/// Gets a control which represents the name of the to be created object.
		/// </summary>
		public virtual Control ObjectNameControl
		{ get{ return _wizardPage.ObjectNameControl; } }

        /// <summary>
        /// Gets the large size icon of the object
        /// </summary>
        public virtual Icon LargeIcon
        { get{ return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.ApplicationObject.Resources.ApplicationLarge.ico"); } }

        /// <summary>
		/// Description of the object factory.
		/// </summary>
		public string Description
		{ get{ return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ApplicationObjectDescription"); } }

        /// <summary>
        /// the vendor specific facility of this factory
        /// </summary>
        public Guid Namespace
        { get { return ApplicationObject.NamespaceGuid; } }

        /// <summary>
        /// object base name without LibMask
        /// </summary>
        public virtual string ObjectBaseName
        { get { return "App"; } }

        #endregion

        #region IObjectFactory Members

        /// <summary>
        /// creates object instance. Called if object needs no WizardPage.
        /// </summary>
        /// <param name="stBatchArguments">The current batch arguments</param>
        /// <returns>Created Object.</returns>
        public virtual IObject Create(string[] stBatchArguments)
        {
            // Batch arguments are ignored; batch creation yields the same object as interactive
            // creation.
            return Create();
        }

        /// <summary>
        /// Creates an instance of <see cref="ApplicationObject"/>.
        /// </summary>
		/// <returns>The created object.</returns>
		public virtual IObject Create()
		{
			// Each new application gets a fresh NetVarGVLGuid, so two applications created by this
			// factory never share one.
			ApplicationObject applicationObject = new ApplicationObject();
            applicationObject.NetVarGVLGuid = System.Guid.NewGuid();
			return applicationObject;
		}

        /// <summary>
		/// This method is called by the framework after the object was created and added to the project structure.
        /// The method is called after every Create() method. Clone is not affected.
		/// </summary>
		/// <param name="nProjectHandle">The project containg the to be created object.</param>
		/// <param name="guidObject">The object node guid of the to be created object.</param>
        public virtual void ObjectCreated(int nProjectHandle, System.Guid guidObject)
        {
        }

        /// <summary>
		/// Name of the object.
		/// </summary>
        public virtual string Name
		{ get{ return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ApplicationObjectName"); } }

        /// <summary>
		/// Gets the small size icon of the object
		/// </summary>
        public virtual Icon SmallIcon
		{ get{ return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.ApplicationObject.Resources.ApplicationSmall.ico"); } }

        /// <summary>
        /// The wizard page to enter the name of the application.
        /// </summary>
        public virtual Control WizardPage
        { get { return _wizardPage; } }

        /// <summary>
        /// Checks if a given parentObject can be the parent of this object
        /// </summary>
        /// <param name="parentObject">The parent object to check</param>
        /// <returns>Returns true if the given parent is accepted</returns>
        public virtual bool AcceptsParentObject(IObject parentObject)
        {
            // Passes false because the factory path must not accept another application as parent;
            // that exception applies only when the object itself asks. The maximum application
            // count is still checked here.
            return Common.AcceptsParentObject(parentObject, false);
        }

        /// <summary>
        /// The type of the associated object (UICLR type)
        /// </summary>
        public virtual Type ObjectType
        { get { return typeof(ApplicationObject); } }

        #endregion

        #region IEmbeddedObjectDescription Members

        /// <summary>
        /// Returns the set of embedded object types. These types are mandatory if the containing type is selected for replacement.
        /// </summary>
        public Type[] EmbeddedObjectTypes
        { get { return null; } }

        #endregion
    }
}
