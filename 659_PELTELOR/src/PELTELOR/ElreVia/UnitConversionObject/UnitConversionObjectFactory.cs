/*
 * Registers the unit conversion object with the object manager: namespace, name, description,
 * icons, base name and a wizard page for naming. Create returns a new UnitConversionObject, with
 * or without batch arguments. After the object is inserted, ObjectCreated loads the interface
 * library into its parent. The parent rule matches Relationships: null or an application object.
 */
namespace PELTELOR.ElreVia.UnitConversionObject
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.InputAssistant;
	using PELTELOR.ElreVia.PlcLogicObject;
	using PELTELOR.ElreVia.Utilities;

	[TypeGuid("{3017336F-46C2-4D41-B1B6-6D15D5EC4C1E}")]
	class UnitConversionObjectFactory : IObjectFactory
	{
		#region Fields

		/// <summary>
		/// One wizard page is created per factory and reused; WizardPage returns it, and
		/// ObjectNameControl returns its name text box.
		/// </summary>
		UnitConversionWizardPage _wizardPage = new UnitConversionWizardPage();
		#endregion

		#region IObjectFactory Members

		public Guid Namespace { get { return PELTELOR.ElreVia.UnitConversionObject.Guids.NamespaceGuid; } }
		public string Name { get { return Strings.UnitConversion; } }
		public string Description { get { return Strings.UnitConversionDescription; } }

		public Icon SmallIcon
		{
			get
			{
				// Unit Conversion Objekt icon
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.UnitConversionObject.Resources.UnitConversion_Editor.ico");
			}
		}

		public Icon LargeIcon
		{
			get
			{
				// Unit Conversion Objekt large icon
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.UnitConversionObject.Resources.UnitConversion_EditorLarge.ico");
			}
		}

		public Control WizardPage { get { return _wizardPage; } }

		public Control ObjectNameControl { get { return _wizardPage.ObjectNameControl; } }

		public string ObjectBaseName
		{
			get { return "UnitConversion"; }
		}

		public IObject Create()
		{
			return new UnitConversionObject();
		}
		/// <summary>
		/// Looks up the new object's stub and, if the stub exists and has a parent, loads the
		/// interface library into that parent. With no stub or no parent GUID, nothing is loaded.
		/// </summary>
		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
			Guid guidApp = Guid.Empty;
			IMetaObjectStub metaChild = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
			if (metaChild != null && metaChild.ParentObjectGuid != Guid.Empty)			// Special case UnitConversion
				guidApp = metaChild.ParentObjectGuid;

			if (guidApp != Guid.Empty)
				Utilities.LoadUnitConversionInterfaceLibrary(nProjectHandle, guidApp);
		}
		
		/// <summary>
		/// The batch arguments are ignored; batch creation builds the same default object as
		/// Create().
		/// </summary>
		public IObject Create(string[] stBatchArguments)
		{
			return Create();
		}

		public Type ObjectType
		{
			get { return typeof(UnitConversionObject); }
		}

		/// <summary>
		/// The only embedded type is a list of IUnitConversionBase, which holds the object's
		/// conversion rules.
		/// </summary>
		public Type[] EmbeddedObjectTypes
		{
			get
			{
				return new Type[]
					{
						// UnitConversion is of type ConversionBaseObject (including ConversionBaseObjects, ConversionNoneObject, ConversionSimpleMathObject, ConversionLookUpObject, ...)
						typeof(List<IUnitConversionBase>),
					};
			}
		}

		/// <summary>
		/// A null parent is accepted for the generic project structure; otherwise the parent must
		/// implement IApplicationObject.
		/// </summary>
		public bool AcceptsParentObject(IObject parentObject)
		{
			if (parentObject != null)
			{
				if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IApplicationObject).FullName))
					return true;
			}
			else
				return true;					// generic project structure

			return false;
		}
		#endregion
	}
}
