using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.MessageStorage;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.PropertyObject
{
	#region AbstractPropertyObjectFactory

	/// <summary>
	/// Abstract base class for the factories of the propertyobject itself.
	/// </summary>
	public abstract class AbstractPropertyObjectFactory : IObjectFactory2
	{
		#region Fields

		/// <summary>
		/// The own wizard page.
		/// </summary>
		protected PropertyWizardPage _wizardPage = null;
		
		#endregion

		#region Methods

		/// <summary>
		/// Implemented by each concrete factory to add the accessor children below the newly
		/// created property object; the wizard-free overload further down forwards here with
		/// arguments built from the own wizard page.
		/// </summary>
		public abstract void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsBatchArguments);

		/// <summary>
		/// Creates batch arguments from the given wizard page.
		/// <seealso cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.CreateBatchArgumentsFromWizardPage"/>
		/// </summary>
		/// <param name="wizardPage">The wizard page.</param>
		/// <returns>The batch arguments.</returns>
		public abstract string[] CreateBatchArgumentsFromWizardPage(Control wizardPage);

		#endregion

		#region Properties

		/// <summary>
		/// Gets the name of the factory.
		/// </summary>
		public abstract string Name { get; }

		/// <summary>
		/// Checks whether this factory can create an object as child object of the given
		/// object.
		/// </summary>
		/// <param name="parentObject">The object to check.</param>
		/// <returns>True if this factory can create an object below the given object,
		/// otherwise false.</returns>
		public abstract bool AcceptsParentObject(IObject parentObject);

		/// <summary>
		/// Gets the control for setting the object name during creation.
		/// </summary>
		public Control ObjectNameControl
		{
			get
			{
				return _wizardPage.ObjectNameControl;
			}
		}

		/// <summary>
		/// Gets the large icon for the factory.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.PropertyObject.Resources.PropertySmall.ico");
			}
		}

		/// <summary>
		/// Gets the description of the factory.
		/// </summary>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), "PropertyObjectDescription");
			}
		}

		/// <summary>
		/// Gets the namespace of the factory.
		/// </summary>
		public Guid Namespace
		{
			get
			{
				return PropertyObject.NamespaceGuid;
			}
		}

		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
			// The arguments come from the current state of the own wizard page, so this overload
			// only makes sense after the page has been shown and filled.
			ObjectCreated(nProjectHandle, guidObject, CreateBatchArgumentsFromWizardPage(_wizardPage));
		}

		/// <summary>
		/// Creates an object with the given batch arguments.
		/// <seealso cref="PELTELOR.ElreVia.Core.Commands.IBatchCommand"/>
		/// </summary>
		/// <param name="stBatchArguments">The batch arguments.</param>
		/// <returns>The created object.</returns>
		public IObject Create(string[] stBatchArguments)
		{
			// Throws for a null array or one shorter than NecessaryBatchArguments, so the read of
			// index 1 below cannot go out of range.
			CheckBatchArguments(stBatchArguments);

			// A null interface text is taken as empty, so the declaration document of the new
			// property never receives null.
			string stInterface = (stBatchArguments[1] != null) ? stBatchArguments[1] : string.Empty;

			PropertyObject obj = new PropertyObject();

			// The property's interface must be text based; the cast on the next line depends on it
			// and would throw an invalid cast or null reference otherwise.
			Debug.Assert(obj.Interface is ITextVarDeclObject);

			((ITextVarDeclObject)obj.Interface).TextDocument.Text = stInterface;

			return obj;
		}

		/// <summary>
		/// Creates an object with the state of the wizard page to create an object.
		/// <seealso cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.Create()"/>
		/// </summary>
		/// <returns>The created object.</returns>
		public IObject Create()
		{
			// Uses the concrete factory's argument layout, so the interface text always sits at
			// index 1 whatever use case the page builds for.
			return Create(CreateBatchArgumentsFromWizardPage(_wizardPage));
		}

		/// <summary>
		/// Gets the base name for the naming dialog.
		/// </summary>
		public string ObjectBaseName
		{
			get
			{
				return "Prop";
			}
		}

		/// <summary>
		/// Gets the object type for the obsolete property IObjectFactory.ObjectType.
		/// <seealso cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory"/>
		/// </summary>
		public Type ObjectType
		{
			get
			{
				return typeof (PropertyObject);
			}
		}
		
		public Type[] EmbeddedObjectTypes
		{
			get
			{
				return new Type[] { typeof(IVarDeclObject) };
			}
		}
		
		/// <summary>
		/// Gets the icon for listboxes.
		/// <seealso cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.SmallIcon"/>
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.PropertyObject.Resources.PropertySmall.ico");
			}
		}
		
		/// <summary>
		/// Gets the wizard page for the object.
		/// <seealso cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.WizardPage"/>
		/// </summary>
		public Control WizardPage
		{
			get
			{
				_wizardPage.AllowAbstract(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0));
				return _wizardPage;
			}
		}
		
		/// <summary>
		/// Inits the given wizard page from the batch arguments.
		/// <seealso cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.AssignBatchArgumentsToWizardPage"/>
		/// </summary>
		/// <param name="wizardPage">The page to init.</param>
		/// <param name="arguments">The batch arguments.</param>
		public void AssignBatchArgumentsToWizardPage(Control wizardPage, string[] arguments)
		{
			if (wizardPage == null)
			{
				throw new ArgumentNullException("wizardPage");
			}

			CheckBatchArguments(arguments);
			
			PropertyWizardPage propertyWizardPage = (PropertyWizardPage)wizardPage;

			if (arguments.Length >= 3)
			{
				// Index 2 carries the guid of the implementation language factory; a malformed
				// guid string makes the Guid constructor throw a FormatException.
				ImplObjectFactoryEntry entry = new ImplObjectFactoryEntry(APEnvironment.CreateImplementationObjectFactory(new Guid(arguments[2])));
				propertyWizardPage.SelectLanguage(entry.TypeGuidString);
			}

			// Null interface text is turned into an empty string before the page parses it.
			string stInterface = (arguments[1] != null) ? arguments[1] : string.Empty;
			propertyWizardPage.FillFromInterfaceText(stInterface);
		}		
		
		/// <summary>
		/// Checks the batch arguments.
		/// </summary>
		/// <param name="stsArguments">The batch arguments.</param>
		protected void CheckBatchArguments(string[] stsArguments)
		{
			if (stsArguments == null)
			{
				throw new ArgumentNullException("stsArguments");
			}
			
			// Each subclass sets its own minimum: 2 for interface properties (guid and interface
			// text), 3 for implementation properties (adds the language guid).
			if (stsArguments.Length < NecessaryBatchArguments)
			{
				throw new BatchTooFewArgumentsException(new string[]{}, stsArguments.Length, NecessaryBatchArguments);
			}
		}
		
		#endregion

		#region Properties
		
		/// <summary>
		/// Gets the number of necessary batch arguments for this class.
		/// </summary>
		/// <seealso cref="PELTELOR.ElreVia.PropertyObject.AbstractPropertyObjectFactory.AssignBatchArgumentsToWizardPage"/>
		protected abstract int NecessaryBatchArguments { get; }

		#endregion
	}

	#endregion

	#region InterfacePropertyObjectFactory

	/// <summary>
	/// Class for the factory of interface properties, which create the child interface accessors
	/// as well.
	/// </summary>
	[TypeGuid("{6f3f0bf8-38de-4ed8-81f4-7129e604770d}")]
	public class InterfacePropertyObjectFactory : AbstractPropertyObjectFactory
	{
		#region Constructors
		
		/// <summary>
		/// Creates an instance of class InterfacePropertyObjectFactory.
		/// </summary>
		public InterfacePropertyObjectFactory()
		{
			_wizardPage = new PropertyWizardPage(false/*impl*/, false/*destroys content*/);
			// Properties inside an interface are never abstract, so the option stays off for this
			// factory regardless of compiler version.
			_wizardPage.AllowAbstract(false);
		}
		
		#endregion

		#region Methods

		/// <summary>
		/// Gets called when the given object was created. For more information look at the
		/// help for AddObject of IObjectManager.
		/// </summary>
		/// <param name="nProjectHandle">The handle of the project.</param>
		/// <param name="guidObject">The guid of the created object.</param>
		/// <param name="stBatchArguments">Additional arguments.</param>
		/// <seealso cref="PELTELOR.ElreVia.Core.Objects.IObjectManager.AddObject"/>
		public override void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stBatchArguments)
		{
			// An interface property always gets both a get and a set accessor; the batch arguments
			// are not consulted here.
			InterfacePropertyAccessorObject interfaceGetPropertyAccessor = new InterfacePropertyAccessorObject();
			interfaceGetPropertyAccessor.IsGetAccessor = true;

			InterfacePropertyAccessorObject interfaceSetPropertyAccessor = new InterfacePropertyAccessorObject();
			interfaceSetPropertyAccessor.IsGetAccessor = false;
			
			try
			{
				//Ensure to have the same order of children as in the old versions
				//So always create the set accessor first and then the get accessor
				APEnvironment.ObjectMgr.AddObject(nProjectHandle, guidObject, Guid.NewGuid(), interfaceSetPropertyAccessor, "Set", -1);
				// The set accessor is added before the get accessor so the child order stays the
				// same for projects that rely on it.
				APEnvironment.ObjectMgr.AddObject(nProjectHandle, guidObject, Guid.NewGuid(), interfaceGetPropertyAccessor, "Get", -1);
			}

			catch (Exception ex)
			{
				// Failures while adding children are only asserted in debug builds; the property
				// itself stays created even if an accessor is missing.
				Debug.Assert(false, ex.ToString());
			}
		}
		
		/// <summary>
		/// Overriden in derived classes to check whether the object can be inserted below the
		/// given parent object.
		/// <seealso cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.AcceptsParentObject"/>
		/// </summary>
		/// <param name="parentObject">The parent object to check.</param>
		/// <returns>True if an object may be inserted below the given parent object, 
		/// otherwise false.</returns>
		public override bool AcceptsParentObject(IObject parentObject)
		{
			if (!Common.SupportsExtendedProgrammingFeatures)
			{
				return false;
			}

			// Only interface objects may hold interface properties; the check is done by interface
			// name through reflection rather than a type test.
			if (parentObject == null || !ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IInterfaceObject).FullName))
			{
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// Creates batch arguments from the given wizard page for creating an interface
		/// property object with its two interface accessors.
		/// <seealso cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.CreateBatchArgumentsFromWizardPage"/>
		/// </summary>
		/// <param name="wizardPage">The wizard page.</param>
		/// <returns>The batch arguments.</returns>
		public override string[] CreateBatchArgumentsFromWizardPage(Control wizardPage)
		{
			if (wizardPage == null)
			{
				throw new ArgumentNullException("wizardPage");
			}

			return ((PropertyWizardPage)wizardPage).CreateBatchArgumentsForObjectCreation(EObjectCreationUsecase.CompleteInterfaceProperty);
		}
		
		#endregion

		#region Properties
		
		/// <summary>
		/// Gets the number of necessary batch arguments to create an interface property.
		/// <seealso cref="PELTELOR.ElreVia.PropertyObject.AbstractPropertyObjectFactory.NecessaryBatchArguments"/>
		/// </summary>
		protected override int NecessaryBatchArguments
		{
			get
			{
				return 2;
			}
		}

		/// <summary>
		/// Gets the name of the factory.
		/// </summary>
		public override string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyObjectNameItf");
			}
		}
		
		#endregion
	}

	#endregion

	#region PropertyObjectFactory

	/// <summary>
	/// Class for the factory of implementation properties, which create the child
	/// implementation accessors as well.
	/// </summary>
	[TypeGuid("{60a0a79c-2599-4f02-8d16-43fb48c0a702}")]
	public class PropertyObjectFactory : AbstractPropertyObjectFactory
	{
		#region Constructors
		
		/// <summary>
		/// Creates an instance of class PropertyObjectFactory.
		/// </summary>
		public PropertyObjectFactory()
		{
			_wizardPage = new PropertyWizardPage(true/*impl*/, false/*destroys content*/);
		}
		
		#endregion

		#region Methods
		
		/// <summary>
		/// Returns the default when the position is beyond the array; a present but unparsable
		/// value yields false, since TryParse sets the output to false on failure. For example,
		/// with 4 arguments, position 5 returns the default, while "yes" at position 3 returns
		/// false.
		/// </summary>
		private bool TryGetBatchArgument(string[] stsBatchArguments, int iPosition, bool bDefaultValue)
		{
			bool bValue = bDefaultValue;
			if (iPosition < stsBatchArguments.Length)
			{
				bool.TryParse(stsBatchArguments[iPosition], out bValue);
			}
			
			return bValue;
		}

		private PropertyAccessorObject CreateAccessor(IImplementationObjectFactory factory, bool bCreateAccessor, bool bGetAccessor)
		{
			// The wizard can deselect an accessor; null here tells AddAccessor to skip it.
			if (!bCreateAccessor)
			{
				return null;
			}
			
			PropertyAccessorObject accessor = new PropertyAccessorObject();
			
			accessor.IsGetAccessor = bGetAccessor;
			
			// If the language factory yields no implementation, the accessor is returned without
			// implementation and without the default VAR block.
			IImplementationObject impl = factory.Create();
			  
			if (impl != null)
			{
				accessor.Implementation = impl;
				(accessor.Interface as ITextVarDeclObject).TextDocument.Text = "VAR\r\nEND_VAR\r\n";				
			}
			
			return accessor;
			
		}
		
		private void AddAccessor(IObject accessor, IImplementationObjectFactory factory, int nProjectHandle, Guid guidPropertyObject, string stGetOrSet)
		{
			if (accessor == null)
			{
				return;
			}
			
			// The guid returned by the object manager is used for the follow-up notification, not
			// the one passed in.
			Guid guidObject = APEnvironment.ObjectMgr.AddObject(nProjectHandle, guidPropertyObject, Guid.NewGuid(), accessor, stGetOrSet, -1);

			// Only language factories implementing IImplementationObjectFactory3 get the
			// post-creation call; older ones are skipped silently.
			IImplementationObjectFactory3 fac3 = factory as IImplementationObjectFactory3;
			if (fac3 == null)
			{
				return;
			}

			fac3.ObjectCreated(nProjectHandle, guidObject);
		}

		/// <summary>
		/// Gets called when the given object was created. 
		/// <seealso cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory2.ObjectCreated"/>
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="guidObject">The object guid.</param>
		/// <param name="stsBatchArguments">Arguments to access and change the object.</param>
		/// <seealso cref="PELTELOR.ElreVia.PropertyObject.PropertyObjectFactory">PropertyObjectFactory</seealso>
		/// <seealso cref="PELTELOR.ElreVia.PropertyObject.InterfacePropertyObjectFactory">InterfacePropertyObjectFactory</seealso>
		/// <seealso cref="PELTELOR.ElreVia.PropertyObject.ImplObjectFactory">ImplObjectFactory</seealso>
		/// <seealso cref="PELTELOR.ElreVia.PropertyObject.InterfaceAccessorFactory">InterfaceAccessorFactory</seealso>
		/// <seealso cref="PELTELOR.ElreVia.PropertyObject.GetAccessorFactory">GetAccessorFactory</seealso>
		/// <seealso cref="PELTELOR.ElreVia.PropertyObject.SetAccessorFactory">SetAccessorFactory</seealso>
		public override void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsBatchArguments)
		{
			CheckBatchArguments(stsBatchArguments);
			
			// Optional flags at positions 3 to 5: interface only defaults to false, create get and
			// create set default to true, so a three-argument call creates both implementation
			// accessors.
			bool bInterfaceOnly = TryGetBatchArgument(stsBatchArguments, 3, false);
			bool bCreateGet = TryGetBatchArgument(stsBatchArguments, 4, true);
			bool bCreateSet = TryGetBatchArgument(stsBatchArguments, 5, true);
			
			IObject interfaceGetPropertyAccessor = null;
			IObject interfaceSetPropertyAccessor = null;
			IImplementationObjectFactory factory = null;
			
			// In interface-only mode both accessors are always created and have no implementation,
			// so the get and set flags are ignored and no language factory is needed.
			if (bInterfaceOnly)
			{
				InterfacePropertyAccessorObject interfacePropertyGetAccessor = new InterfacePropertyAccessorObject();
				interfacePropertyGetAccessor.IsGetAccessor = true;
				
				InterfacePropertyAccessorObject interfacePropertySetAccessor = new InterfacePropertyAccessorObject();
				interfacePropertySetAccessor.IsGetAccessor = false;

				interfaceGetPropertyAccessor = interfacePropertyGetAccessor;
				interfaceSetPropertyAccessor = interfacePropertySetAccessor;
			}
			else
			{
				// Only in this branch is index 2 read; NecessaryBatchArguments of 3 guarantees it
				// exists.
				factory = APEnvironment.CreateImplementationObjectFactory(new Guid(stsBatchArguments[2]));
				
				interfaceGetPropertyAccessor = CreateAccessor(factory, bCreateGet, true);
				interfaceSetPropertyAccessor = CreateAccessor(factory, bCreateSet, false);
			}
			
			try
			{
				// Set before get, matching the child order used by the interface property factory.
				AddAccessor(interfaceSetPropertyAccessor, factory, nProjectHandle, guidObject, "Set");
				AddAccessor(interfaceGetPropertyAccessor, factory, nProjectHandle, guidObject, "Get");
			}
			catch (System.Exception ex)
			{
				// Errors are reported to the user instead of thrown; an accessor added before the
				// failure stays in the project.
				APEnvironment.MessageService.Error(ex.Message, "CreatePropertyObjectError", ex);
			}
		}
		
		/// <summary>
		/// Overriden in derived classes to check whether the object can be inserted below the
		/// given parent object.
		/// <seealso cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.AcceptsParentObject"/>
		/// </summary>
		/// <param name="parentObject">The parent object to check.</param>
		/// <returns>True if an object may be inserted below the given parent object, 
		/// otherwise false.</returns>
		public override bool AcceptsParentObject(IObject parentObject)
		{
			if (!Common.SupportsExtendedProgrammingFeatures)
			{
				return false;
			}

			if (parentObject == null)
			{
				return false;
			}

			// Global variable lists accept properties without any further check of their content.
			if (parentObject is IGVLObject)
			{
				return true;
			}

			IPOUObject pou = parentObject as IPOUObject;
			if (pou == null)
			{
				return false;
			}

			// The first operator token of the declaration decides: a function declaration rejects
			// the property, any other POU kind is accepted.
			string declarationText = pou.Interface.GetDeclarationSnippet();
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(declarationText, false, false, false, false);
			IToken token;
			while (scanner.GetNext(out token) != TokenType.EndOfFile)
			{
				if (token.Type == TokenType.Operator)
				{
					if (scanner.GetOperator(token) == Operator.Function)
					{
						return false;
					}
					else
					{
						return true;
					}
				}
			}
			// A declaration without any operator token is accepted.
			return true;
		}
		
		/// <summary>
		/// Creates batch arguments from the given wizard page for creating an property
		/// object with its two accessors.
		/// <seealso cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.CreateBatchArgumentsFromWizardPage"/>
		/// </summary>
		/// <param name="wizardPage">The wizard page.</param>
		/// <returns>The batch arguments.</returns>
		public override string[] CreateBatchArgumentsFromWizardPage(Control wizardPage)
		{
			if (wizardPage == null)
			{
				throw new ArgumentNullException("wizardPage");
			}

			return ((PropertyWizardPage)wizardPage).CreateBatchArgumentsForObjectCreation(EObjectCreationUsecase.CompletePouProperty);
		}
		
		#endregion

		#region Properties
		
		/// <summary>
		/// Gets the number of necessary batch arguments to create a property.
		/// <seealso cref="PELTELOR.ElreVia.PropertyObject.AbstractPropertyObjectFactory.NecessaryBatchArguments"/>
		/// </summary>
		protected override int NecessaryBatchArguments
		{
			get
			{
				// Guid, interface text and implementation language guid are required; the flags
				// behind them are optional.
				return 3;
			}
		}
		
		/// <summary>
		/// Gets the name of the factory.
		/// </summary>
		public override string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyObjectNameImpl");
			}
		}

		#endregion
	}

	#endregion
}
