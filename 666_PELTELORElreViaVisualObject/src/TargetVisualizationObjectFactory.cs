using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using guid = System.Guid;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// IObjectfactory for objects of type ITargetVisualizationObject
	/// </summary>
	[TypeGuid("{54C59D46-4440-4b31-95BF-CFA8CA9765C6}")]    
	public class TargetVisualizationObjectFactory : IObjectFactory
	{
		#region IObjectFactory Members

        /// <summary>
        /// One page per factory; WizardPage and ObjectNameControl both come from it, so the name
        /// box always belongs to the returned page.
        /// </summary>
        TargetVisualizationWizardPage _wizard = new TargetVisualizationWizardPage();

        /// <summary>
		/// Returns the object type's namespace
		/// </summary>
        public guid Namespace
        {
            get { return TargetVisualizationObject.NamespaceGuid; }
        }

		/// <summary>
		/// Returns the object type's name
		/// </summary>
		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TargetVisualizationObjectName"); }
		}

		/// <summary>
		/// Returns the object type's description
		/// </summary>
		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TargetVisualizationObjectDescription"); }
		}
	
		/// <summary>
		/// Returns the object type's small icon
		/// </summary>
        public System.Drawing.Icon SmallIcon
		{
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualObject.Resources.TargetVisualizationSmall.ico"); }
		}

		/// <summary>
		/// Returns the object type's large icon
		/// </summary>
        public System.Drawing.Icon LargeIcon
		{
            // The same icon serves both sizes.
            get { return this.SmallIcon; }
		}

		/// <summary>
		/// Returns the 2 page necessary for creation wizard 
		/// </summary>
		public System.Windows.Forms.Control WizardPage
		{
			get { return _wizard; }
		}

		/// <summary>
		/// Returns the 1 input control necessary for creation wizard
		/// </summary>
		public System.Windows.Forms.Control ObjectNameControl
		{
			get { return _wizard.ObjectNameControl; }
		}

		/// <summary>
		/// The suggested base name of the objects
		/// </summary>
		public string ObjectBaseName
		{
			get { return "TargetVisu"; }
		}

		/// <summary>
		/// Create a new empty object of the specific type
		/// </summary>
		/// <returns> The new empty object </returns>
		public IObject Create()
		{
            TargetVisualizationObject obj = new TargetVisualizationObject();
			// Only view settings that implement the version 5 interface get dialog scaling; others
			// keep their defaults.
			ICommonVisualizationClientViewSettings5 settings = obj.ViewSettings as ICommonVisualizationClientViewSettings5;

			if (settings != null)
			{
				settings.UseScalingOptionsForDialogs = true;
			}
			return obj;
		}

		/// <summary>
		/// Create a new object of the specific type from a string
		/// </summary>
		/// <returns> The new object </returns>
		public IObject Create(string[] stBatchArguments)
		{
            // Batch arguments are ignored; the result equals a plain Create().
            return this.Create ();
		}

		/// <summary>
		/// A new object has been created
		/// </summary>
		/// <param name="nProjectHandle"> The project handle of the created object </param>
		/// <param name="guidObject"> The guid of the created object </param>
		public void ObjectCreated(int nProjectHandle, guid guidObject)
		{
			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
			// Other object types created under this factory are left untouched.
			if (typeof(TargetVisualizationObject).IsAssignableFrom(stub.ObjectType))
			{
				// Built outside the try, so a failure here propagates instead of being swallowed.
				VisualizationTargetsettings helper = new VisualizationTargetsettings(stub);

                // Get TargetVisu data (startvisu) from parent TargetVisuManager
                IMetaObject metaObject = null;
                try
                {

                    // The object is taken for modification here and written back in finally, so
                    // settings made before a failure are still stored.
                    metaObject = APEnvironment.ObjectMgr.GetObjectToModify(stub.ProjectHandle, stub.ObjectGuid);

                    TargetVisualizationViewSettings viewSettings = (TargetVisualizationViewSettings)((TargetVisualizationObject)metaObject.Object).ViewSettings;

                    // Device defaults are set before the parent lookup, so they survive if reading
                    // the start visualization throws.
                    viewSettings.AntiAliasing = helper.AntialiasingByDefault;
                    viewSettings.UpdateRate = helper.TargetvisuUpdaterateByDefault;

                    IMetaObjectStub parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, stub.ParentObjectGuid);
                    string stTvStartVisu = Utilities.GetStartVisualization(parentStub);
                    viewSettings.StartVisu = stTvStartVisu;

                    // Keyboard is chosen only when the device reports keyboard support; every
                    // other device gets touch.
                    if (helper.TargetvisuSupportsKeyboard)
                    {
                        viewSettings.ClientOperationType = eDefaultInputSetting.Keyboard;
                    }
                    else
                    {
                        viewSettings.ClientOperationType = eDefaultInputSetting.Touchscreen;
                    }

                    // Size.Empty is 0 by 0; in that case the client keeps its default size.
                    if (helper.TargetDisplaySize != System.Drawing.Size.Empty)
                    {
                        viewSettings.ClientSize = helper.TargetDisplaySize;
                    }

                    viewSettings.FillBackground = true;
                }
                catch
                { }
                finally
                {
                        if (null != metaObject)
                        {
                            // Runs even after an exception, which the empty catch above swallows.
                            APEnvironment.ObjectMgr.SetObject(metaObject, true);
                        }
                    
                }
			}
		}

        /// <summary>
        /// Determines whether a given object may act as parent for a new object of the given object type.
        /// </summary>
        /// <param name="parentObject">Specifies the parent object</param>
        /// <returns>true if the given object may act as parent; false otherwise</returns>
        public bool AcceptsParentObject(IObject parentObject)
        {
            // check whether specified device supports target visualization 
            return TargetClientCommon.AcceptsParentObject(parentObject);
        }

        /// <summary>
        /// Retrieve the type of object that is created by the factory when calling IObjectFactory.Create().
        /// </summary>
        public Type ObjectType
        {
            get { return (typeof(TargetVisualizationObject)); }
        }

        /// <summary>
        /// Retrieves an array with the object types, that are embedded into the instance
        /// of the type handled by the factory when calling IObjectFactory.CreateObject().
        /// </summary>
        public Type[] EmbeddedObjectTypes
        {
            // Null here means no embedded object types.
            get { return (null); }
        }                

		#endregion
	}
}
