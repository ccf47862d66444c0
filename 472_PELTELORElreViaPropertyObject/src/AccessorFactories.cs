using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.PropertyObject
{
	#region AbstractAccessorFactory

	/// <summary>
	/// Base class for accesspr manipulate factories.
	/// </summary>
	public abstract class AbstractAccessorFactory : IObjectFactory2
	{
		#region Constants

		/// <summary>
		/// The default interface text for an interface acccessor.
		/// </summary>
		protected const string DefaultInterfaceText = "VAR\r\nEND_VAR\r\n";

		#endregion

		#region Fields

		/// <summary>
		/// The own wizard page.
		/// </summary>
		protected PropertyWizardPage _wizardPage = null;

		#endregion

		#region Properties

		/// <summary>
		/// Gets if this is a get accessor or a set accessor manipulate factory.
		/// </summary>
		public abstract bool IsGet { get; }

		/// <summary>
		/// Creates an object with the given batch arguments.
		/// <seealso cref="PELTELOR.ElreVia.Core.Commands.IBatchCommand"/>
		/// </summary>
		/// <param name="stBatchArguments">The batch arguments.</param>
		/// <returns>The created object.</returns>
		public abstract IObject Create(string[] stBatchArguments);

		/// <summary>
		/// Gets the name of the factory.
		/// </summary>
		public abstract string Name { get; }

		/// <summary>
		/// Gets the object type for the obsolete property IObjectFactory.ObjectType.
		/// <seealso cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory"/>
		/// </summary>
		public abstract Type ObjectType { get; }

		/// <summary>
		/// The object types embedded in the created accessor, overridden per accessor kind.
		/// </summary>
		public abstract Type[] EmbeddedObjectTypes { get; }

		/// <summary>
		/// Gets the icon for listboxes.
		/// <seealso cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.SmallIcon"/>
		/// </summary>
		public abstract Icon SmallIcon { get; }

		/// <summary>
		/// Checks whether the factory can create an object below the given parent object.
		/// <seealso cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.AcceptsParentObject"/>
		/// </summary>
		/// <param name="parentObject">The parent object.</param>
		/// <returns>True if the object can be inserted below the given parent object, 
		/// otherwise false.</returns>
		public abstract bool AcceptsParentObject(IObject parentObject);

		#endregion

		#region Methods

		/// <summary>
		/// Creates batch arguments from the given wizard page.
		/// <seealso cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.CreateBatchArgumentsFromWizardPage"/>
		/// </summary>
		/// <param name="wizardPage">The wizard page.</param>
		/// <returns>The batch arguments.</returns>
		public abstract string[] CreateBatchArgumentsFromWizardPage(Control wizardPage);

		/// <summary>
		/// Gets called when the given object was created. 
		/// <seealso cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory2.ObjectCreated"/>
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="guidObject">The object guid.</param>
		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
		}

		/// <summary>
		/// Gets called when the given object was created.
		/// <seealso cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory2.ObjectCreated"/>
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="guidObject">The object guid.</param>
		/// <param name="stsBatchArguments">Arguments to access and change the object.</param>
		public void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsBatchArguments)
		{
		}

		#endregion

		#region IObjectFactory-Implementation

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
		public virtual Icon LargeIcon
		{
			get
			{
				return this.SmallIcon;
			}
		}

		/// <summary>
		/// Gets the description of the factory.
		/// </summary>
		public string Description
		{
			get
			{
				if (this.IsGet)
				{
					return APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), "GetAccessorDescription");
				}
				else
				{
					return APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), "SetAccessorDescription");
				}
			}
		}

		/// <summary>
		/// Gets the namespace of the factory.
		/// </summary>
		public Guid Namespace
		{
			get
			{
				return Guid.Empty;
			}
		}
		
		/// <summary>
		/// Creates an object with the state of the wizard page to create an object.
		/// <seealso cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.Create()"/>
		/// </summary>
		/// <returns>The created object.</returns>
		public IObject Create()
		{
			return Create(CreateBatchArgumentsFromWizardPage(_wizardPage));
		}

		/// <summary>
		/// Gets the base name for the naming dialog.
		/// </summary>
		public string ObjectBaseName
		{
			get
			{
				if (this.IsGet)
				{
					return "Get";
				}
				else
				{
					return "Set";
				}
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

			if (arguments == null)
			{
				throw new ArgumentNullException("stsArguments");
			}

			if (arguments.Length  < 2)
			{
				// The message and the parameter name are passed as arguments to
				// ArgumentNullException.
				throw new ArgumentNullException("too few arguments passed", "stsArguments");
			}

			PropertyWizardPage propertyWizardPage = (PropertyWizardPage)wizardPage;

			// Only the language selection is taken from the arguments here; the interface text at
			// index 1 is not passed on to the page.
			if (arguments.Length >= 3)
			{
				ImplObjectFactoryEntry entry = new ImplObjectFactoryEntry(APEnvironment.CreateImplementationObjectFactory(new Guid(arguments[2])));
				propertyWizardPage.SelectLanguage(entry.TypeGuidString);
			}
		}		

		#endregion

		#region Methods

		protected bool IsAbstractProperty(IObject obj)
		{
			IPropertyObject property = obj as IPropertyObject;
			if (property != null)
			{
				string declarationText = property.Interface.GetDeclarationSnippet();
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(declarationText, false, false, false, false);
				bool bAbstract = false;
				IToken token = null;
				TokenType tokenType = scanner.GetNext(out token);
				// The scan stops at the first Abstract operator or at the end of the declaration;
				// other operators are skipped.
				while (tokenType != TokenType.EndOfFile && !bAbstract)
				{
					if (tokenType == TokenType.Operator)
					{
						bAbstract = Operator.Abstract == scanner.GetOperator(token);
					}
					tokenType = scanner.GetNext(out token);
				}
				return bAbstract;
			}

			return false;
		}

		#endregion
	}

	#endregion

	#region ImplAccessorFactory

	/// <summary>
	/// Base class for implementation accesspr manipulate factories.
	/// </summary>
	public abstract class ImplAccessorFactory : AbstractAccessorFactory
	{
		#region Constructors
		
		/// <summary>
		/// Creates an instance of class ImplAccessorFactory.
		/// </summary>
		public ImplAccessorFactory()
		{
			// Implementation accessors are never abstract, so the option is always off.
			_wizardPage = new PropertyWizardPage(true/*impl*/, true/*accessor only*/);
			_wizardPage.AllowAbstract(false);
		}
		
		#endregion
		
		#region Properties
		
		/// <summary>
		/// Gets the object type for the obsolete property IObjectFactory.ObjectType.
		/// <seealso cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory"/>
		/// </summary>
		public override Type ObjectType
		{
			get
			{
				return typeof(PropertyAccessorObject);
			}
		}
		
		public override Type[] EmbeddedObjectTypes
		{
			get
			{
				return new Type[] { typeof(IVarDeclObject), typeof(IImplementationObject) };
			}
		}
		
		/// <summary>
		/// Gets the icon for listboxes.
		/// <seealso cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.SmallIcon"/>
		/// </summary>
		public override Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.PropertyObject.Resources.PropertySmall.ico");
			}
		}
		
		#endregion
		
		#region Methods
		
		/// <summary>
		/// Creates an object with the given batch arguments.
		/// <seealso cref="PELTELOR.ElreVia.Core.Commands.IBatchCommand"/>
		/// </summary>
		/// <param name="batchArguments">The batch arguments.</param>
		/// <returns>The created object.</returns>
		public override IObject Create(string[] batchArguments)
		{
			// Unlike the property factories, a null array here throws a NullReferenceException
			// rather than ArgumentNullException.
			if (batchArguments.Length < 3)
			{
				throw new BatchTooFewArgumentsException(new string[]{}, batchArguments.Length, 3);
			}
			
			string stInterface = (batchArguments[1] != null) ? batchArguments[1] : string.Empty;
			
			// Index 2 must be a valid guid string, or the Guid constructor throws.
			IImplementationObjectFactory factory = APEnvironment.CreateImplementationObjectFactory(new Guid(batchArguments[2]));
			
			PropertyAccessorObject accessor = new PropertyAccessorObject();
			
			if (this.IsGet)
			{
				accessor.IsGetAccessor = true;
			}
			else
			{
				accessor.IsGetAccessor = false;
			}
			
			if (factory != null)
			{
				IImplementationObject impl = factory.Create();
				  
				// The interface text is set only when an implementation exists; otherwise the
				// accessor keeps its default declaration.
				if (impl != null)
				{
					accessor.Implementation = impl;
					(accessor.Interface as ITextVarDeclObject).TextDocument.Text = stInterface;
				}
			}
			
			return accessor;
		}
		
		/// <summary>
		/// Checks whether the factory can create an object below the given parent object.
		/// <seealso cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.AcceptsParentObject"/>
		/// </summary>
		/// <param name="parentObject">The parent object.</param>
		/// <returns>True if the object can be inserted below the given parent object, 
		/// otherwise false.</returns>
		public override bool AcceptsParentObject(IObject parentObject)
		{
			if (parentObject != null)
			{
				if (!ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IPropertyObject).FullName))
				{
					return false;
				}
				// A property holds at most one get and one set accessor: with one child only the
				// opposite kind may be added, with two none. Other counts pass this check.
				Guid[] childs = parentObject.MetaObject.SubObjectGuids;
				if (childs.Length == 1)
				{
					IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, childs[0]);
					if (stub == null)
					{
						return false;
					}
					if (!ReflectionHelper.CheckImplementsInterface(stub.ObjectType, typeof(IPropertyAccessorObject).FullName))
					{
						return false;
					}
					IObjectHandle handle = APEnvironment.ObjectMgr.GetObjectToRead(parentObject.MetaObject.ProjectHandle, childs[0]);
					IPropertyAccessorObject accessorObject = handle.Object as IPropertyAccessorObject;
					// Rejects a second accessor of the same kind, for example a second get
					// accessor next to an existing one.
					if (accessorObject == null || accessorObject.IsGetAccessor == this.IsGet)
					{
						return false;
					}
				}
				/*
				 * should be 0 anyway (other cases are several children which must already be tested)
				 */
				else if (childs.Length == 2)
				{
					return false;
				}
				
				Guid guidParent = parentObject.MetaObject.ParentObjectGuid;
				// A property with no parent, such as a top-level one, cannot receive an accessor.
				if (guidParent != Guid.Empty)
				{
					IMetaObjectStub stubParentObject = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, guidParent);
					if (stubParentObject == null )
					{
						return false;
					}
					/*
					 * An implementation object must be a child of a POU
					 */
					if (!ReflectionHelper.CheckImplementsInterface(stubParentObject.ObjectType, typeof(IPOUObject).FullName))
					{
						return false;
					}
					// Abstract properties have no implementation, so implementation accessors are
					// rejected.
					if (this.IsAbstractProperty(parentObject))
					{
						return false;
					}
					return true;
				}
				return false;
			}
			return false;
			
		}
		
		/// <summary>
		/// Creates batch arguments from the given wizard page for creating an accessor.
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

			return ((PropertyWizardPage)wizardPage).CreateBatchArgumentsForObjectCreation(EObjectCreationUsecase.Accessor);
		}
		
		#endregion
	}

	#endregion

	#region InterfaceAccessorFactory

	/// <summary>
	/// Base class for interface accesspr manipulate factories.
	/// </summary>
	public abstract class InterfaceAccessorFactory : AbstractAccessorFactory
	{
		#region Constructors
		
		/// <summary>
		/// Creates an instance of class InterfaceAccessorFactory.
		/// </summary>
		public InterfaceAccessorFactory()
		{
			// The constructor turns the option off; the subclass property CanCreateAbstract
			// decides where these accessors are accepted.
			_wizardPage = new PropertyWizardPage(false/*impl*/, true/*accessor only*/);
			_wizardPage.AllowAbstract(false);
		}
		
		#endregion

		#region Properties
		
		/// <summary>
		/// Gets the object type for the obsolete property IObjectFactory.ObjectType.
		/// <seealso cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory"/>
		/// </summary>
		public override Type ObjectType
		{
			get
			{
				return typeof(InterfacePropertyAccessorObject);
			}
		}
		
		public override Type[] EmbeddedObjectTypes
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
		public override Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.PropertyObject.Resources.PropertySmall.ico");
			}
		}
		
		#endregion

		#region Methods
		
		/// <summary>
		/// Creates an object with the given batch arguments.
		/// <seealso cref="PELTELOR.ElreVia.Core.Commands.IBatchCommand"/>
		/// </summary>
		/// <param name="stBatchArguments">The batch arguments.</param>
		/// <returns>The created object.</returns>
		public override IObject Create(string[] stBatchArguments)
		{
			// The language guid is not needed because interface accessors have no implementation.
			if (stBatchArguments.Length < 2)
			{
				throw new BatchTooFewArgumentsException(new string[]{}, stBatchArguments.Length, 2);
			}
			
			string stInterface = (stBatchArguments[1] != null) ? stBatchArguments[1] : string.Empty;
			
			InterfacePropertyAccessorObject accessor = new InterfacePropertyAccessorObject();
			
			if (this.IsGet)
			{
				accessor.IsGetAccessor = true;
			}
			else
			{
				accessor.IsGetAccessor = false;
			}
			
			(accessor.Interface as ITextVarDeclObject).TextDocument.Text = stInterface;
			
			return accessor;
		}
		
		/// <summary>
		/// Checks whether the factory can create an object below the given parent object.
		/// <seealso cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.AcceptsParentObject"/>
		/// </summary>
		/// <param name="parentObject">The parent object.</param>
		/// <returns>True if the object can be inserted below the given parent object, 
		/// otherwise false.</returns>
		public override bool AcceptsParentObject(IObject parentObject)
		{
			if (parentObject != null)
			{
				if (!ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IPropertyObject).FullName))
				{
					return false;
				}
				Guid[] childs = parentObject.MetaObject.SubObjectGuids;
				if (childs.Length == 1)
				{
					IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, childs[0]);
					if (stub == null)
					{
						return false;
					}
					if (!ReflectionHelper.CheckImplementsInterface(stub.ObjectType, typeof(IInterfacePropertyAccessorObject).FullName))
					{
						return false;
					}
					IObjectHandle handle = APEnvironment.ObjectMgr.GetObjectToRead(parentObject.MetaObject.ProjectHandle, childs[0]);
					IInterfacePropertyAccessorObject accessorObject = handle.Object as IInterfacePropertyAccessorObject;
					if (accessorObject == null || accessorObject.IsGetAccessor == this.IsGet)
					{
						return false;
					}
				}
				/*
				 * should be 0 anyway (other cases are several children which must already be tested)
				 */
				else if (childs.Length == 2)
				{
					return false;
				}
				
				Guid guidParent = parentObject.MetaObject.ParentObjectGuid;
				if (guidParent != Guid.Empty)
				{
					IMetaObjectStub stubParentObject = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, guidParent);
					if (stubParentObject == null )
					{
						return false;
					}

					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0))
					{
						if (ReflectionHelper.CheckImplementsInterface(stubParentObject.ObjectType, typeof(IPOUObject).FullName))
						{
							// In a POU, interface accessors serve only abstract properties and
							// only for factories that can create abstract accessors.
							if (!this.CanCreateAbstract)
							{
								return false;
							}

							if (!this.IsAbstractProperty(parentObject))
							{
								return false;
							}

							// Check if the pou type is FunctionBlock
							PELTELOR.ElreVia.Core.Objects.IObjectHandle handle = APEnvironment.ObjectMgr.GetObjectToRead(stubParentObject.ProjectHandle, stubParentObject.ObjectGuid);
							IPOUObject pou = handle?.Object as IPOUObject;
							if (pou != null)
							{
								ITextVarDeclObject textInterface = pou.Interface as ITextVarDeclObject;
								if (textInterface != null)
								{
									string text = textInterface.TextDocument?.Text;
									if (!string.IsNullOrEmpty(text))
									{
										IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(text, false, false, false, false);
										IParser3 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser3;
										if (parser != null)
										{
											PELTELOR.ElreVia.Core.LanguageModel.ISignature signature = parser.ParseInterface();
											if (signature != null)
											{
												// Accepted only if the declaration parses as a
												// function block; a program, or any parse failure,
												// falls through to the interface check below and
												// then to false.
												return Operator.function_block == signature.POUType;
											}
										}
									}
								}
							}
						}
					}

					if (ReflectionHelper.CheckImplementsInterface(stubParentObject.ObjectType, typeof(IInterfaceObject).FullName))
					{
						// Factories that create abstract accessors are kept out of interfaces, and
						// the others out of POUs, so the two kinds never share a parent.
						if (this.CanCreateAbstract)
						{
							return false;
						}
						return true;
					}
					return false;
				}
				return false;
			}
			return false;
		}
		
		/// <summary>
		/// Creates batch arguments from the given wizard page for creating an accessor.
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

			// The cast fails with an invalid cast exception for a foreign page type; the page
			// content itself is not used.
			_ = (PropertyWizardPage)wizardPage;

			// Always an empty guid and the default VAR block, two arguments, the minimum that
			// Create accepts.
			string[] arguments = new string[] { Guid.Empty.ToString(), DefaultInterfaceText };
			return arguments;
		}
		
		#endregion

		#region Properties
		
		/// <summary>
		/// Gets if this factory can create abstract property accessors.
		/// </summary>
		/// <remarks>Look at overrides for details.</remarks>
		protected abstract bool CanCreateAbstract { get; }

		#endregion
	}

	#endregion

	#region GetAccessorFactory

	/// <summary>
	/// Factory for implemenation get accessors.
	/// </summary>
	[TypeGuid("{1f5a3429-d3f1-4aaf-b546-4ce655c6cee9}")]
	public class GetAccessorFactory : ImplAccessorFactory
	{
		#region Properties
		
		/// <summary>
		/// Gets if this class manipulates only get accessors. The value is true here.
		/// </summary>
		public override bool IsGet
		{
			get
			{
				return true;
			}
		}
		
		/// <summary>
		/// Gets the name of the factory.
		/// </summary>
		public override string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GetAccessorNameImpl");
			}
		}
		
		#endregion
	}

	#endregion
	
	#region SetAccessorFactory

	/// <summary>
	/// Factory for implemenation set accessors.
	/// </summary>
	[TypeGuid("{295d4b01-0a66-4d5c-8b17-65a8fcf91232}")]
	public class SetAccessorFactory : ImplAccessorFactory
	{
		#region Properties
		
		/// <summary>
		/// Gets if this class manipulates only get accessors. The value is false here.
		/// </summary>
		public override bool IsGet
		{
			get
			{
				return false;
			}
		}
		
		/// <summary>
		/// Gets the name of the factory.
		/// </summary>
		public override string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SetAccessorNameImpl");
			}
		}
		
		#endregion
	}

	#endregion
}
