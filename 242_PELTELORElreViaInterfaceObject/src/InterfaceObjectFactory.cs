/*
 * Creates interface objects either from batch arguments or from the factory's own wizard page.
 * Create() turns the page into a two-element argument array and passes it to Create(string[]).
 * That method checks the array, takes element 1 as the declaration header and writes it into the
 * text document of the new object's embedded declaration. AssignBatchArgumentsToWizardPage runs
 * the other way and parses the header back into the page. Each factory instance owns one wizard
 * page, and ObjectNameControl and WizardPage both expose it.
 */
namespace PELTELOR.ElreVia.InterfaceObject
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Resources;
	
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.VarDeclObject;
	

	#region class InterfaceObjectFactory
	[TypeGuidAttribute("{BA500454-239A-4e1c-91E7-B63C8126B31B}")]
	public class InterfaceObjectFactory
		: IObjectFactory2, IObjectFactory
	{
		#region Construction

		public InterfaceObjectFactory ()
		{}

		#endregion
		
		#region IObjectFactory2 Members

		public Control ObjectNameControl
		{
			get {return this._wizardPage.ObjectNameControl;}
		}

		public Icon LargeIcon
		{
			// The large icon reuses the small one.
			get {return this.SmallIcon;}
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString (typeof (Strings), "InterfaceObjectDescription"); }
		}

		public Guid Namespace
		{
			get {return InterfaceObject.NamespaceGuid;}
		}

		public string ObjectBaseName
		{
			get {return "ITF";}
		}

		public IObject Create (string[] stBatchArguments)
		{
			// Throws on a null array or one with fewer than two elements.
			CheckBatchArguments (stBatchArguments);

			// Element 0 is not read here. A null header becomes empty text.
			string stInterfaceText = stBatchArguments[1] == null ? String.Empty : stBatchArguments[1];

			InterfaceObject ifaceObject = new InterfaceObject ();
			
			// The cast relies on Interface being a text declaration object. In release builds the
			// assert is gone, so any other type throws InvalidCastException on the cast.
			System.Diagnostics.Debug.Assert (ifaceObject.Interface is ITextVarDeclObject);
			((ITextVarDeclObject) ifaceObject.Interface).TextDocument.Text = stInterfaceText;

			return ifaceObject;
		}

		public IObject Create ()
		{
			// Goes through the batch path so wizard creation gets the same argument checks.
			return ((IObjectFactory2) this).Create (this.CreateBatchArgumentsFromWizardPage (this._wizardPage));
		}

		public void ObjectCreated (int nProjectHandle,
											Guid guidObject)
		{}

		public string Name
		{
			get {return APEnvironment.Engine.ResourceManager.GetString (typeof (Strings), "InterfaceObjectName");}
		}

		public Icon SmallIcon
		{
			get {return APEnvironment.Engine.ResourceManager.GetIcon (this.GetType (), "PELTELOR.ElreVia.InterfaceObject.Resources.InterfaceSmall.ico");}
		}

		public Control WizardPage
		{
			get { return this._wizardPage; }
		}

		public bool AcceptsParentObject (IObject parentObject)
		{
			// Passing false marks the object as new, so the feature-setting gate in Common
			// applies.
			return Common.AcceptsParentObject (parentObject, false);
		}

		public Type ObjectType
		{
			get {return typeof (InterfaceObject);}
		}

		public Type[] EmbeddedObjectTypes
		{
			get {return new Type[]{typeof (IVarDeclObject)};}
		}

		public string[] CreateBatchArgumentsFromWizardPage (Control wizardPage)
		{
			if (wizardPage == null)
				throw new ArgumentNullException ("wizardPage");

			// The cast throws if a control other than this factory's page type is passed.
			InterfaceWizardPage ifaceWizardPage = (InterfaceWizardPage) wizardPage;
			
			// Element 0 holds the text of Guid.Empty and element 1 the header, e.g. "INTERFACE
			// IFoo\n".
			return new string[] {Guid.Empty.ToString (), ifaceWizardPage.InterfaceText};
		}

		public void AssignBatchArgumentsToWizardPage (Control wizardPage, string[] stsArguments)
		{
			if (wizardPage == null)
				throw new ArgumentNullException ("wizardPage");
			CheckBatchArguments (stsArguments);

			InterfaceWizardPage ifaceWizardPage = (InterfaceWizardPage) wizardPage;

			// A null header is parsed as empty text.
			string stInterfaceText = stsArguments[1] == null ? String.Empty : stsArguments[1];

			ifaceWizardPage.FillFromInterfaceText (stInterfaceText);
		}

		public void ObjectCreated (int nProjectHandle,
											Guid guidObject,
											string[] stsArguments)
		{}
		
		#endregion

		#region Helpers

		/// <summary>
		/// Throws BatchTooFewArgumentsException with the actual count and the required count of 2.
		/// </summary>
		private void CheckBatchArguments (string[] stBatchArguments)
		{
			if (stBatchArguments == null)
				throw new ArgumentNullException ("stBatchArguments");
			if (stBatchArguments.Length < 2)
				throw new BatchTooFewArgumentsException (new string[]{}, stBatchArguments.Length, 2);
		}
		
		#endregion
		
		#region Instance Data

		private InterfaceWizardPage		_wizardPage = new InterfaceWizardPage ();

		#endregion 
	}
	#endregion


}
