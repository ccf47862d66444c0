/*
 * Describes how multicore settings objects are created and shown. It supplies fixed names, 16 and
 * 32 pixel icons taken from one resource, and a Create that builds a fresh
 * MulticoreSettingsObject. It offers no wizard page or name control. Placement is allowed only at
 * the root or under a task configuration object, which matches the check in the object itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Properties;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore
{
	/// <summary>Object factory for multicore settings</summary>
	[TypeGuid("{44702C42-6D10-43FE-AA29-CA3C4A209E4D}")]  //Do not use IDE Guid generator
	public class MulticoreSettingsObjectFactory
		: IObjectFactory
	{
		/// <summary>Small icon of the multicore settings object</summary>
		static private readonly Icon _smallIcon = new Icon(Resources.MulticoreSettings, new Size(16, 16));

		/// <summary>Large icon of the multicore settings object</summary>
		static private readonly Icon _largeIcon = new Icon(Resources.MulticoreSettings, new Size(32, 32));

		/// <summary>
		/// Same GUID as the factory's TypeGuid; MulticoreSettingsObject returns it as its
		/// Namespace, which ties the object to this factory.
		/// </summary>
		internal static readonly Guid NAMESPACE = new Guid("{44702C42-6D10-43FE-AA29-CA3C4A209E4D}");
		public Guid Namespace
		{
			get { return NAMESPACE; }
		}

		/// <inherited/>
		public string Name
		{
			get { return "MulticoreSettingsObjectFactory"; }
		}

		/// <inherited/>
		public string Description
		{
			get { return Name; }
		}

		/// <inherited/>
		public Icon SmallIcon
		{
			get { return _smallIcon; }
		}

		/// <inherited/>
		public Icon LargeIcon
		{
			get { return _largeIcon; }
		}

		/// <inherited/>
		public Control WizardPage
		{
			get { return null; }
		}

		/// <inherited/>
		public Control ObjectNameControl
		{
			get { return null; }
		}

		/// <inherited/>
		public string ObjectBaseName
		{
			get { return "MulticoreSettingsObject"; }
		}

		/// <inherited/>
		public Type ObjectType
		{
			get { return typeof(MulticoreSettingsObject); }
		}

		/// <inherited/>
		public Type[] EmbeddedObjectTypes
		{
			get { return new Type[0]; }
		}

		/// <inherited/>
		public bool AcceptsParentObject(IObject parentObject)
		{
			// A null parent counts as allowed, the same as in
			// MulticoreSettingsObject.AcceptsParentObject.
			if (parentObject == null || parentObject is ITaskConfigObject)
				return true;

			else
				return false;
		}

		/// <inherited/>
		public IObject Create()
		{
			return new MulticoreSettingsObject();
		}

		/// <inherited/>
		public IObject Create(string[] stBatchArguments)
		{
			// Batch arguments are ignored, so batch creation gives the same object as the plain
			// Create.
			return Create();
		}

		/// <inherited/>
		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
			//Do nothing
		}
	}
}
