/*
 * Builds method objects either for interfaces, which get only a declaration, or for POUs, which
 * get a declaration plus an implementation or are abstract with no implementation. Both the wizard
 * and batch creation share one string-array argument layout: index 1 holds the declaration text,
 * index 2 the type GUID of an implementation factory, and index 3 an optional abstract flag, while
 * index 0 is filled with the empty GUID by the wizard path. The parameterless Create turns the
 * state of the wizard page into that array and then calls the abstract Create(string[]), so both
 * paths build objects the same way. Common decides which parents may hold a method by checking the
 * compiler version and a feature setting, and by reading the first operator token of the parent
 * POU's declaration.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.MethodObject
{
	#region class LocalUniqueIdGenerator implements IUniqueIdGenerator

	/// <summary>
	/// Forwards each IUniqueIdGenerator member explicitly to the inherited DefaultUniqueIdGenerator
	/// method of the same name, so calls made through the interface reach the base behaviour.
	/// </summary>
	internal class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
	{
		#region IUniqueIdGenerator Members

		void IUniqueIdGenerator.Reset()
		{
			base.Reset();
		}

		long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
		{
			return base.GetNext(bMarkAsUsed);
		}

		void IUniqueIdGenerator.Use(long nId)
		{
			base.Use(nId);
		}

		bool IUniqueIdGenerator.IsUsed(long nId)
		{
			return base.IsUsed(nId);
		}

		void IUniqueIdGenerator.RestoreFromString(string st)
		{
			base.RestoreFromString(st);
		}

		string IUniqueIdGenerator.StoreToString()
		{
			return base.StoreToString();
		}

		#endregion
	}

	#endregion

	/// <summary>
	/// Owns one MethodWizardPage for its whole lifetime, so Create(), ObjectCreated, WizardPage and
	/// the protected properties all read the same page instance.
	/// </summary>
	public abstract class AbstractMethodObjectFactory : IObjectFactory2
	{
        #region fields

		private MethodWizardPage _wizardPage;
		
		#endregion

        /// <summary>
        /// Derived classes pass true here for POU methods and false for interface methods, and the
        /// page is initialised with that flag.
        /// </summary>
        protected AbstractMethodObjectFactory(bool bPOUMethod)
        {
            this._wizardPage = new MethodWizardPage();
            _wizardPage.Initialize(bPOUMethod);
        }

        /// <summary>
        /// Turns the current page state into batch arguments and routes them through
        /// Create(string[]), so creation from the wizard and from a batch build objects
        /// identically.
        /// </summary>
        public IObject Create()
        {
            return this.Create(CreateBatchArgumentsFromWizardPage(this._wizardPage));
        }

        #region IObjectFactory Members

        public Control ObjectNameControl
		{
			get
			{
				return this._wizardPage.ObjectNameControl;
			}
		}

		public Icon LargeIcon
		{
			get
			{
                return this.SmallIcon;
			}
		}

		public string Description
		{
			get
			{
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MethodObjectDescription");
			}
		}

		public Guid Namespace
		{
			get
			{
                return AbstractMethodObject.NamespaceGuid;
			}
		}

		public string ObjectBaseName
		{
			get
			{
                return "METH";
			}
		}

		/// <summary>
		/// Rebuilds the batch arguments from the current page state and hands them to the
		/// three-argument overload.
		/// </summary>
		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
            this.ObjectCreated(nProjectHandle, guidObject, CreateBatchArgumentsFromWizardPage(this._wizardPage));
		}

		public Icon SmallIcon
		{
			get
			{
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.MethodObject.Resources.MethodSmall.ico");
			}
		}

		public Control WizardPage
		{
			get
			{
                _wizardPage.AllowAbstract(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,13,0));
                return _wizardPage;
			}
		}

        public abstract IObject Create(string[] stBatchArguments);

        /// <summary>
        /// Passing false for bObjectIsAlreadyExisting means a new method is refused outright when
        /// the extended programming features setting is off.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
		{
            return Common.AcceptsParentObject(parentObject, this.ObjectType, /*bObjectIsAlreadyExisting*/false);
		}

		public abstract Type ObjectType
		{
			get;
		}

		public abstract Type[] EmbeddedObjectTypes
		{
			get;
		}

        #endregion

        #region IObjectFactory2 Members

        protected string InterfaceText
        {
            get
            {
                return _wizardPage.InterfaceText;
            }
        }

        protected IImplementationObjectFactory ImplementationObjectFactory
        {
            get
            {
                return _wizardPage.ImplementationObjectFactory;
            }
        }

        public abstract string[] CreateBatchArgumentsFromWizardPage(Control wizardPage);

        #endregion

        #region IBatchableWizard Members

		/// <summary>
		/// Reverses CreateBatchArgumentsFromWizardPage: index 1 is the declaration text and the
		/// optional index 2 is a GUID string for an implementation factory, while index 0 is not
		/// read.
		/// </summary>
		public void AssignBatchArgumentsToWizardPage(Control wizardPage, string[] arguments)
        {
			if (wizardPage == null)
				throw new ArgumentNullException("wizardPage");
			
			if (arguments == null)
				throw new ArgumentNullException("stsArguments");
			
            if (arguments.Length < 2)
                throw new ArgumentNullException("stsArguments", "too few arguments passed");

			MethodWizardPage methodWizardPage = (MethodWizardPage)wizardPage;

            if (arguments.Length >= 3)
            {
                // new Guid throws a FormatException when arguments[2] is not valid GUID text.
                ImplObjectFactoryEntry entry = new ImplObjectFactoryEntry( APEnvironment.CreateImplementationObjectFactory( new Guid(arguments[2])));
                methodWizardPage.SelectLanguage( entry.TypeGuidString);
            }
			
			// A null declaration is turned into an empty string, so the page is filled with empty
			// text.
			string interfaceText = arguments[1]==null ? String.Empty : arguments[1];
			methodWizardPage.FillFromInterfaceText( interfaceText);
        }
        
        public abstract string Name
		{
			get;
		}

        /// <summary>
        /// When any argument parses as a non-empty GUID, the implementation factory is created from
        /// the GUID at index 2, and only a factory implementing IImplementationObjectFactory3 is
        /// told about the new object.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsArguments)
        {
            // notify the implementation factory
            IImplementationObjectFactory factory; 

            // For example, with the wizard arguments {Guid.Empty, text, implGuid, "False"}, index
            // 0 parses but is empty, ordinary declaration text does not parse, and index 2 ends
            // the loop.
            Guid guid = Guid.Empty;
            foreach (var str in stsArguments)
            {
                if (Guid.TryParse(str, out guid) && guid != Guid.Empty)
                    break;
            }

            if (guid == Guid.Empty)
                factory = null;
            else
                factory = APEnvironment.CreateImplementationObjectFactory(new Guid(stsArguments[2]));
            
            // A null factory fails the is test, so nothing is notified when no GUID was found.
            if( factory is IImplementationObjectFactory3)
                   ((IImplementationObjectFactory3)factory).ObjectCreated(nProjectHandle, guidObject);
        }

        #endregion
    }

    #region InterfaceMethodObjectFactory

	/// <summary>
	/// Creates methods for interfaces, which have a declaration part and no implementation.
	/// </summary>
	[TypeGuid("{B97EC42F-F6F6-4807-B0D7-23504B1C801A}")]
    public class InterfaceMethodObjectFactory : AbstractMethodObjectFactory
    {
		public InterfaceMethodObjectFactory()
            : base(false)
		{
		}

		/// <summary>
		/// Needs at least two arguments; it uses only index 1, treating null as empty text, and
		/// ignores any further entries.
		/// </summary>
		public override IObject Create(string[] stBatchArguments)
		{
			if (stBatchArguments == null)
				throw new ArgumentNullException("stBatchArguments");
			
			if (stBatchArguments.Length < 2)
				throw new BatchTooFewArgumentsException(new string[0], stBatchArguments.Length, 2);
			
			string stInterfaceText = stBatchArguments[1]==null ? String.Empty : stBatchArguments[1];

			InterfaceMethodObject obj = new InterfaceMethodObject();

            // The assert runs only in debug builds, and the cast after it assumes the interface of
            // the new object is text-based.
            Debug.Assert(obj.Interface is ITextVarDeclObject);
            ((ITextVarDeclObject)obj.Interface).TextDocument.Text = stInterfaceText;

			return obj;
		}

        public override Type ObjectType
		{
			get
			{
                return typeof(InterfaceMethodObject);
			}
		}

		public override Type[] EmbeddedObjectTypes
		{
			get
			{
                return new Type[] 
				{
					typeof(IVarDeclObject),
				};
			}
		}

        /// <summary>
        /// Index 0 is the string form of Guid.Empty, which Create does not read, and index 1 is the
        /// declaration text from the page.
        /// </summary>
        public override string[] CreateBatchArgumentsFromWizardPage(Control wizardPage)
        {
			if (wizardPage == null)
				throw new ArgumentNullException("wizardPage");
			
			MethodWizardPage methodWizardPage = (MethodWizardPage)wizardPage;
			return new string[] 
			{ 
				Guid.Empty.ToString(),
				methodWizardPage.InterfaceText
			};
        }

        public override string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MethodObjectNameItf");
			}
		}
    }

	#endregion	// InterfaceMethodObjectFactory

    #region POUMethodObjectFactory

	/// <summary>
	/// Creates methods for POUs, either with an implementation in the language chosen on the page
	/// or as an abstract method with no implementation.
	/// </summary>
	[TypeGuid("{FE026DD4-7A8C-4957-8914-469AC267B966}")]
    public class POUMethodObjectFactory : AbstractMethodObjectFactory, IObjectFactory3
    {
		public POUMethodObjectFactory()
            : base(true)
		{
		}

		/// <summary>
		/// Accepts three or four arguments: [1] the declaration text, [2] the type GUID of the
		/// implementation factory, and [3] an optional abstract flag.
		/// </summary>
		public override IObject Create(string[] batchArguments)
		{
			if (batchArguments.Length < 3)
				throw new BatchTooFewArgumentsException(new string[0], batchArguments.Length, 3);
			if (batchArguments.Length > 4)
				throw new BatchTooManyArgumentsException(new string[0], batchArguments.Length, 4);

			IObject iObject = null;

            string interfaceText = batchArguments[1] == null ? String.Empty : batchArguments[1];

            // A missing, null or unparsable index 3 leaves bIsAbstract false; for example "True"
            // or "true" gives true, while "yes" gives false.
            bool bIsAbstract = false;
            if (3 < batchArguments.Length)
                bool.TryParse(batchArguments[3], out bIsAbstract);
			
			// The abstract branch never reads index 2, so its GUID is not parsed and no
			// implementation is created.
			if (bIsAbstract)
			{
				AbstractPOUMethodObject absPouMethod = new AbstractPOUMethodObject();

				Debug.Assert(absPouMethod.Interface is ITextVarDeclObject);
				((ITextVarDeclObject)absPouMethod.Interface).TextDocument.Text = interfaceText;

				iObject = absPouMethod;
			}
			else
			{
                // new Guid throws a FormatException here when index 2 is not GUID text.
                IImplementationObjectFactory implementationFactory = APEnvironment.CreateImplementationObjectFactory(new Guid(batchArguments[2]));

				POUMethodObject pouMethod = new POUMethodObject();

				Debug.Assert(pouMethod.Interface is ITextVarDeclObject);
				((ITextVarDeclObject)pouMethod.Interface).TextDocument.Text = interfaceText;

				pouMethod.Implementation = implementationFactory.Create();
				iObject = pouMethod;
			}

			return iObject;
        }

        public override Type ObjectType
		{
			get
			{
                return typeof(POUMethodObject);
			}
		}

		public override Type[] EmbeddedObjectTypes
		{
			get
			{
				return new Type[] 
				{
					typeof(IVarDeclObject),
                    typeof(IImplementationObject),
				};
			}
		}

        public override string[] CreateBatchArgumentsFromWizardPage(Control wizardPage)
        {
            if (wizardPage == null)
                throw new ArgumentNullException("wizardPage");

            MethodWizardPage methodWizardPage = (MethodWizardPage)wizardPage;
            // The four entries follow Create's layout; index 3 is "True" or "False" from
            // bool.ToString(), which bool.TryParse reads back.
            return new string[] 
			{ 
				Guid.Empty.ToString(),
                methodWizardPage.InterfaceText,
                Common.TypeGuidFromPublicObject(methodWizardPage.ImplementationObjectFactory).ToString(),
                methodWizardPage.Abstract.ToString(),
			};
        }

        public override string Name
		{
			get
			{
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MethodObjectNameImpl");
			}
		}

        #region IObjectFactory3 Members

        /// <summary>
        /// Goes through the WizardPage getter, so the abstract option is applied again, then
        /// refreshes the name combo box; projectHandle and optParentObjectGuid are not used.
        /// </summary>
        public Control GetWizardPage(int projectHandle, Guid optParentObjectGuid)
        {
            MethodWizardPage methodWizardPage = this.WizardPage as MethodWizardPage;

            methodWizardPage.UpdateNameComboBox();

            return methodWizardPage;
        }

        #endregion
    }

	#endregion // POUMethodObjectFactory

    #region Class Common

    internal abstract class Common
    {
        /// <summary>
        /// Accepts every child type, so CheckRelationships never reports a child index.
        /// </summary>
        public static bool AcceptsChildObject(Type childObjectType)
        {
            return true;
        }

        /// <summary>
        /// An interface method is accepted under an interface object, and a POU method under a POU
        /// whose declaration's first operator is FUNCTION_BLOCK or PROGRAM; a null parent gives
        /// false.
        /// </summary>
        public static bool AcceptsParentObject(IObject parentObject, Type objectType, bool bObjectIsAlreadyExisting)
        {
            // Only new objects are held to the feature setting; existing ones, for which
            // CheckRelationships passes true, are judged on the parent type alone.
            if (!bObjectIsAlreadyExisting && !Common.SupportsExtendedProgrammingFeatures)
                return false;

            if (parentObject != null)
            {
                if (typeof(IInterfaceMethodObject).IsAssignableFrom(objectType)
                 && parentObject is IInterfaceObject)
                {
                    return true;
                }

                if (typeof(IPOUMethodObject).IsAssignableFrom(objectType)
                 && parentObject is IPOUObject)
                {
                    // The & evaluates both operands, so IsFunctionBlock scans the declaration even
                    // when the object type is not abstract.
                    bool bSupportsAbstract = false;
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0))
                    {
                        bSupportsAbstract = Common.IsFunctionBlock(parentObject) & typeof(IAbstractPOUMethodObject).IsAssignableFrom(objectType); 
                    }

                    return Common.IsFunctionBlock(parentObject) 
                        || Common.IsProgram(parentObject) 
                        || bSupportsAbstract;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns -1 when the parent is rejected, 0 when everything is accepted, and otherwise the
        /// 1-based index of the first rejected child; for example, rejecting childObjects[0] gives
        /// 1. A null parent skips the parent check.
        /// </summary>
        public static int CheckRelationships(IObject parentObject, IObject[] childObjects, Type objectType)
        {
            if (parentObject != null && !Common.AcceptsParentObject(parentObject, objectType, /*bObjectIsAlreadyExisting*/true))
            {
                return -1;
            }

            if (childObjects != null)
            {
                for (int i = 0; i < childObjects.Length; i++)
                {
                    if (!Common.AcceptsChildObject(childObjects[i].GetType()))
                    {
                        return i + 1;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Reads the TypeGuid attribute declared directly on the runtime type, without inheritance,
        /// and throws an ArgumentException when it is absent.
        /// </summary>
        public static Guid TypeGuidFromPublicObject(object obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            object[] attributes = obj.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false);
            if (attributes.Length == 0)
                throw new ArgumentException("obj is no public type because there is no typeguid attribute", "obj");
            TypeGuidAttribute typeGuidAttribute = (TypeGuidAttribute)(attributes[0]);
            return typeGuidAttribute.Guid;
        }

        #region private static methods

        /// <summary>
        /// The POU kind is taken from the first operator token in its declaration snippet. For
        /// example, a snippet that starts with FUNCTION_BLOCK yields Operator.function_block.
        /// </summary>
        private static bool IsObjectType(IObject obj, Operator POUType)
        {
            IPOUObject pou = obj as IPOUObject;
            if (pou == null)
            {
                return false;
            }

            // A null declaration snippet makes the method return false.
            string stDeclSnippet = pou.Interface.GetDeclarationSnippet();
            if (stDeclSnippet != null)
            {
                // Tokens are skipped until the first Operator token; if none comes before end of
                // file, op stays None and matches only a POUType of None.
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDeclSnippet, false, false, false, false);
                Debug.Assert(scanner != null);

                IToken token;
                Operator op = Operator.None;
                while (scanner.GetNext(out token) != TokenType.EndOfFile)
                {
                    if (token.Type == TokenType.Operator)
                    {
                        op = scanner.GetOperator(token);
                        break;
                    }
                }

                return op == POUType;
            }

            return false;
        }

        private static bool IsFunctionBlock(IObject obj)
        {
            return Common.IsObjectType(obj, Operator.function_block);
        }

        private static bool IsProgram(IObject obj)
        {
            return Common.IsObjectType(obj, Operator.Program);
        }

        /// <summary>
        /// A missing feature settings manager counts as enabled; otherwise the setting's value is
        /// used, with true passed as its default.
        /// </summary>
        private static bool SupportsExtendedProgrammingFeatures
        {
            get
            {
                PELTELOR.ElreVia.Core.Options.IFeatureSettingsManager featureSettingMgr = APEnvironment.FeatureSettingsMgrOrNull;
                return featureSettingMgr == null || featureSettingMgr.GetFeatureSettingValue("language-model", "support-extended-programming-features", true);
            }
        }

        #endregion
    }

    #endregion
}
