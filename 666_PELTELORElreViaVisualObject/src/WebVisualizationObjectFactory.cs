using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// <see cref="IObjectFactory"/> for web visualization objects.
	/// </summary>
	[TypeGuid("{00C1D27B-9568-43bd-A700-F52CA5155D5F}")]
	public class WebVisualizationObjectFactory : IObjectFactory
	{
		#region IObjectFactory Members
		/// <summary>
		/// Gets the namespace.
		/// </summary>
		/// <value>
		/// The <see cref="Guid"/> value.
		/// </value>
		public Guid Namespace { get { return Guids.VisualNamespace; } }
		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>
		/// The <see cref="System.String"/> value.
		/// </value>
		public string Name { get { return Strings.WebVisualizationObjectName; } }
		/// <summary>
		/// Gets the description.
		/// </summary>
		/// <value>
		/// The <see cref="System.String"/> value.
		/// </value>
		public string Description { get { return Strings.WebVisualizationObjectDescription; } }
		/// <summary>
		/// Gets the small icon.
		/// </summary>
		/// <value>
		/// The <see cref="System.Drawing.Icon"/> value.
		/// </value>
		public Icon SmallIcon
		{
			get { return ((IEngine)(APEnvironment.Engine)).ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualObject.Resources.WebVisualizationSmall.ico"); }
		}
		/// <summary>
		/// Gets the large icon.
		/// </summary>
		/// <value>
		/// The <see cref="System.Drawing.Icon"/> value.
		/// </value>
		public Icon LargeIcon { get { return SmallIcon; } }
		/// <summary>
		/// Gets the wizard page.
		/// </summary>
		/// <value>
		/// The <see cref="System.Windows.Forms.Control"/> value.
		/// </value>
		public Control WizardPage { get { return _wizard; } }
		/// <summary>
		/// Gets the object name control.
		/// </summary>
		/// <value>
		/// The <see cref="System.Windows.Forms.Control"/> value.
		/// </value>
		public Control ObjectNameControl { get { return _wizard.ObjectNameControl; } }
		/// <summary>
		/// Gets the object base name.
		/// </summary>
		/// <value>
		/// The <see cref="System.String"/> value.
		/// </value>
		public string ObjectBaseName { get { return String.Intern("WebVisu"); } }
		/// <summary>
		/// Creates this instance.
		/// </summary>
		/// <returns></returns>
		public IObject Create()
		{
			IObject ret = new WebVisualizationObject();
			// The cast to WebVisualizationObject is unconditional. The as-check only covers
			// ViewSettings not implementing the version 5 interface, in which case the
			// dialog-scaling flag keeps its default of false.
			ICommonVisualizationClientViewSettings5 vs5 = (((WebVisualizationObject)ret).ViewSettings) as ICommonVisualizationClientViewSettings5;
			if (vs5 != null)
			{
				vs5.UseScalingOptionsForDialogs = true;
			}
			return ret;
		}
		/// <summary>
		/// Creates the specified st batch arguments.
		/// </summary>
		/// <param name="stBatchArguments">The st batch arguments.</param>
		/// <returns></returns>
		public IObject Create(string[] stBatchArguments)
		{
			// The batch arguments are ignored, so batch creation gives the same defaults as
			// interactive creation.
			return Create();
		}
		/// <summary>
		/// Objects the created.
		/// </summary>
		/// <param name="nProjectHandle">The n project handle.</param>
		/// <param name="guidObject">The unique guid object.</param>
		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
			// The factory may be called for objects of other types. Those are left unchanged.
			if (typeof(WebVisualizationObject).IsAssignableFrom(mos.ObjectType))
			{
				// Device settings are read from the stub before the object is opened for
				// modification. They supply the default update rate.
				VisualizationTargetsettings ts = new VisualizationTargetsettings(mos);
				IMetaObject mo = null;
				try
				{
					// The object is opened for modification. It must be handed back through
					// SetObject in the finally block, even when a later step throws.
					mo = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
					WebVisualizationViewSettings vs = (WebVisualizationViewSettings)((WebVisualizationObject)mo.Object).ViewSettings;
					IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mos.ParentObjectGuid);
					// The start screen comes from the parent object, so a new web client starts on
					// the same visualization as its parent.
					string stParent = Utilities.GetStartVisualization(mosParent);

					vs.StartVisu = stParent;
					vs.UpdateRate = ts.WebvisuUpdaterateByDefault;
                    // The main start htm flag depends on both the parent and this object's GUID.
                    vs.MainStartHtm = Utilities.GetMainStartHtmSetting(mosParent, guidObject);
					vs.FillBackground = true;
					vs.UseBrowserLanguage = true;
				}
				catch { }
				finally
				{
					// mo stays null only if GetObjectToModify failed. In that case there is
					// nothing to hand back.
					if (mo != null)
						APEnvironment.ObjectMgr.SetObject(mo, true, null);
				}
			}
		}
		/// <summary>
		/// Accepts the parent object.
		/// </summary>
		/// <param name="parentObject">The parent object.</param>
		/// <returns></returns>
		public bool AcceptsParentObject(IObject parentObject)
		{
			return WebVisualizationCommon.AcceptsParentObject(parentObject);
		}
		#endregion

		/// <summary>
		/// A single wizard page instance is created per factory and shared by WizardPage and
		/// ObjectNameControl.
		/// </summary>
		WebVisualizationWizardPage _wizard = new WebVisualizationWizardPage();

		#region IObjectFactory Members


		/// <summary>
		/// Gets the type of the object.
		/// </summary>
		/// <value>
		/// The <see cref="System.Type"/> value.
		/// </value>
		public Type ObjectType
		{
			get { return typeof(WebVisualizationObject); }
		}

		/// <summary>
		/// Gets the embedded object types.
		/// </summary>
		/// <value>
		/// The <see cref="System.Type"/> value.
		/// </value>
		public Type[] EmbeddedObjectTypes
		{
			// Null means this object type embeds no other object types.
			get { return null; }
		}

		#endregion
	}
}
