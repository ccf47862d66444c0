using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	/// <summary>
	/// Base for factories of alarm child objects; all of them share one wizard page instance per
	/// factory.
	/// </summary>
	internal abstract class AlarmConfigurationChildObjectFactory
	{
        /// <summary>Creates a default object.</summary>
        /// <returns>The newly created default object.</returns>
        public abstract IObject Create();

        /// <summary>
		/// Create a specialized <see cref="IGenericObject"/>-object.<br/>
		/// Just forwards to <see cref="Create()"/>.
		/// </summary>
		/// <param name="stBatchArguments">Batch arguments for object creation.</param>
		/// <returns>Created <see cref="IGenericObject"/>.</returns>
		public IObject Create(string[] stBatchArguments)
		{
			// Batch arguments are ignored, so batch creation and normal creation give the same
			// default object.
			return Create();
		}

        /// <summary>
        /// The wizard page.
        /// </summary>
        public virtual Control WizardPage
        {
            get { return _wizard; }
        }

        /// <summary>
        /// Control for the object name, taken from the wizard page.
        /// </summary>
        public virtual Control ObjectNameControl
        {
            // This fails if a subclass replaces _wizard with null.
            get { return _wizard.ObjectNameControl; }
        }

        /// <summary>
        /// Access to the small object icon.
        /// </summary>
        public abstract Icon SmallIcon
        {
            get;
        }
        
        /// <summary>
        /// Access to the large object icon, same as the small one.
        /// </summary>
        public Icon LargeIcon
        {
            // Both sizes return the same icon, so a derived factory only has to supply SmallIcon.
            get { return SmallIcon; }
        }

        /// <summary>
        /// No Error handling, no returns
        /// </summary>
        /// <param name="nProjectHandle">Handle of project the just installed object belongs to.</param>
        /// <param name="guidObject">GUID of the just installed object.</param>
        public virtual void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
        }

        /// <summary>
		/// Returns types of predefined embedded objects.
		/// NULL means no predefined fb objects.
		/// </summary>
		public Type[] EmbeddedObjectTypes
		{
			// This property is not virtual, so derived factories cannot declare predefined
			// embedded types.
			get { return null; }
		}

        /// <summary>
        /// Determines whether the object can be a child object of the object <paramref name="parentObject"/>.
        /// </summary>
        /// <param name="parentObject">The object to check.</param>
        /// <returns><c>true</c>, if this object can be embedded in the object; <c>false</c> otherwise.</returns>
        public virtual bool AcceptsParentObject(IObject parentObject)
        {
            // This uses the same parent rule as the objects themselves, so factory and object
            // agree unless one of them overrides it.
            return AlarmCommon.AcceptsParentObject(parentObject);
        }

        #region Reused Wizard Page
        /// <summary>
        /// The wizard page that backs <see cref="WizardPage"/> and <see cref="ObjectNameControl"/>.
        /// </summary>
        protected AlarmConfigurationChildWizardPage _wizard = new AlarmConfigurationChildWizardPage();
        #endregion Reused Wizard Page
    }
}
