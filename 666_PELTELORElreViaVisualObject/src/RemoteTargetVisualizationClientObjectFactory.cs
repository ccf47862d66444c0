using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Implementation of the object factory interface for the
	/// RemoteTargetVisualization object
	/// </summary>
	[TypeGuid("{DDD3A0BA-9CE0-4d7f-AEAF-9ED787831D07}")]
	public class RemoteTargetVisualizationClientObjectFactory : IObjectFactory
	{
		/// <summary>
		/// Returns the namespace of the object factory
		/// </summary>
		public Guid Namespace
		{
			get { return Guids.VisualNamespace; }
		}

		/// <summary>
		/// Returns the object type name
		/// </summary>
		public String Name
		{
			get { return Strings.RemoteTargetVisuClientObjectName; }
		}

		/// <summary>
		/// Returns the object type description
		/// </summary>
		public String Description
		{
			get { return Strings.RemoteTargetVisuClientObjectDescription; }
		}

		/// <summary>
		/// Returns the object type small icon
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				// The icon is loaded from an embedded resource of this assembly by its full
				// resource name.
				return ((PELTELOR.ElreVia.Core.IEngine)(APEnvironment.Engine)).ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualObject.Resources.HMITargetVisualizationSmall.ico");
			}
		}

		/// <summary>
		/// Returns the object type large icon
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				// Only one icon exists, so the large icon is the small one.
				return SmallIcon;
			}
		}

		/// <summary>
		/// Returns the wizard page control
		/// </summary>
		public System.Windows.Forms.Control WizardPage
		{
			// The same wizard instance is returned for the whole life of the factory.
			get { return _wizard; }
		}

		/// <summary>
		/// Returns the control for editing the name of the object
		/// </summary>
		public System.Windows.Forms.Control ObjectNameControl
		{
			get { return _wizard.ObjectNameControl; }
		}

		/// <summary>
		/// Returns the base name to be used as default value of object name
		/// </summary>
		public string ObjectBaseName
		{
			// Default name offered for a new object before the user edits it.
			get { return "RemoteTargetVisu"; }
		}

		/// <summary>
		/// Creates a new instance of RemoteTargetVisualization
		/// </summary>
		public IObject Create()
		{
			return new RemoteTargetVisualizationClientObject();
		}

		/// <summary>
		/// Creates a new instance of RemoteTargetVisualization
		/// </summary>
		public IObject Create(string[] stBatchArguments)
		{
			// Batch arguments are ignored; batch creation gives the same object as interactive
			// creation.
			return Create();
		}


		/// <summary>
		/// Complete the creation of the given object
		/// This method is called after the object has been assigned to the
		/// device tree and all required object information has been set
		/// </summary>
		public void ObjectCreated(int nProjectHandle, System.Guid guidObject)
		{
		}

		/// <summary>
		/// Checks if this instance accepts being a child object of the given object.
		/// </summary>
		public System.Boolean AcceptsParentObject(IObject parentObject)
		{
			// Uses the same parent rules as the object itself, so an object the factory may add
			// also passes its own check.
			return RemoteTargetVisuCommon.AcceptsParentObject(parentObject);
		}

		/// <summary>
		/// Returns the object type
		/// </summary>
		public System.Type ObjectType
		{
			get { return typeof(RemoteTargetVisualizationClientObject); }
		}

		/// <summary>
		/// Returns a list of type of objects embedded by a object
		/// </summary>
		public System.Type[] EmbeddedObjectTypes
		{
			// Null means this object type embeds no other objects.
			get { return null; }
		}

		private RemoteTargetVisualizationClientWizardPage _wizard = new RemoteTargetVisualizationClientWizardPage();
	}
}
