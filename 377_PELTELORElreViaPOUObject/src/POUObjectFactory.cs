/*
 * Creates POU objects and check-function POUs for the object manager, and decides where they may
 * be placed in a project. POUObjectFactory takes input either from a wizard page or from a
 * five-element batch string array. The wizard path is first converted to that array by
 * CreateBatchArgumentsFromWizardPage, so both paths go through Create(string[]) and
 * ObjectCreated(int, Guid, string[]). After a POU is created, ObjectCreated tries to complete
 * interface and abstract methods at once; when that returns false, it parks a helper that waits
 * for the language model to report the POU's signature. SpecialPOUFactory creates the first
 * selected check function directly and adds any further selections as siblings once the object
 * manager reports the first one as created. CheckerPOUObjectRelationshipChecker and Common hold
 * the parent checks and signature lookup shared by these factories.
 */
namespace PELTELOR.ElreVia.POUObject
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.ImplementationObject;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.VarDeclObject;
	using PELTELOR.ElreVia.Core.Commands;
		
	[TypeGuidAttribute("{39C4ED2B-903C-464c-9041-7DF4ECEE9609}")]
	public class POUObjectFactory: IObjectFactory2
	{
        /// <summary>
        /// Cached wizard page, created lazily by GetWizardPage and replaced only when the feature
        /// setting calls for the other page type.
        /// </summary>
        IPOUWizardPage _wizardPage;
        /// <summary>
        /// Pending helper that finishes interface methods once the new POU's signature appears; it
        /// clears this field itself when it runs.
        /// </summary>
        CompleteInterfaceHelper _itfHelper;
        /// <summary>
        /// Pending helper for abstract methods, with the same lifetime rule as the interface helper
        /// field.
        /// </summary>
        CompleteAbstractHelper _absHelper;
				
		public Guid Namespace { get { return POUObject.NamespaceGuid; } }

		public string Name { get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "POUObjectName"); } }

		public string Description { get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "POUObjectDescription"); } }

		public Icon SmallIcon
		{
			get
			{
                // Reading this icon goes through GetWizardPage, so it can create or swap the
                // cached wizard page as a side effect.
                if (GetWizardPage().SafePOU)
                {
                    return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.POUObject.Resources.SafePOUSmall.ico");
                }
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.POUObject.Resources.POUSmall.ico");
			}
		}

		public Icon LargeIcon { get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.POUObject.Resources.POULarge.ico"); } }

		public Control WizardPage { get { return GetWizardPage().Control; } }

		public Control ObjectNameControl { get { return GetWizardPage().ObjectNameControl; } }
		
		public string ObjectBaseName { get { return "POU"; } }
		
		public IObject Create()
		{
            // The wizard state is first flattened into batch arguments, so interactive and batch
            // creation share one code path.
            return Create(CreateBatchArgumentsFromWizardPage(this.GetWizardPage().Control));
		}
				
		private IObject DoCreate(string stItfText, IImplementationObjectFactory implFactory, POULevel level)
		{
			// The interface text is written into the text document of the new object's interface,
			// which is asserted to be a text declaration object; the implementation comes from the
			// chosen language factory.
			POUObject pouo = new POUObject();
			
			string strDecl = stItfText;
			IImplementationObject implo = implFactory.Create();
			System.Diagnostics.Debug.Assert(pouo.Interface is ITextVarDeclObject);
			((ITextVarDeclObject)pouo.Interface).TextDocument.Text = strDecl;
			pouo.Implementation = implo;
			pouo.Level = level;
									
			return pouo;
		}
        
        public IObject Create(string[] batchArguments)
        {
            // The expected layout is: index 0 unused here, 1 implementation factory type GUID, 2
            // optional method implementation factory GUID, 3 interface text, 4 POU level as an
            // integer. Extra elements beyond five are ignored.
            CheckBatchArguments(batchArguments);
            // new Guid throws a FormatException when index 1 is not a valid GUID string.
            IImplementationObjectFactory factory = APEnvironment.CreateImplementationObjectFactory(new Guid(batchArguments[1]));
            // A null interface text is treated as empty, so the declaration document always gets a
            // string.
            string itfText = batchArguments[3] != null ? batchArguments[3] : string.Empty;
            int n;
            // The level must parse as an int, for example "2", which is then cast straight to
            // POULevel without a range check; text such as "abc" raises the batch exception naming
            // argument index 4.
            if (!int.TryParse(batchArguments[4], out n))
            {
                throw new BatchWrongArgumentTypeException(new string[] { }, 4, "int");
            }            
            return DoCreate(itfText, factory, (POULevel)n);
        }

        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            // The wizard state is converted to the same batch layout so post-creation work is
            // identical for wizard and batch use.
            ObjectCreated(nProjectHandle, guidObject, CreateBatchArgumentsFromWizardPage(this.GetWizardPage().Control));
        }
		
        public bool AcceptsParentObject(IObject parentObject)
        {
            // Delegates to the shared rule: no parent, an application, or a POU parent is
            // accepted.
            return Common.AcceptsParentObject(parentObject);
        }
		
		public Type ObjectType { get { return typeof(POUObject); } }

		public Type[] EmbeddedObjectTypes
        {
            get { return new Type[] { typeof(IVarDeclObject), typeof(IImplementationObject) }; }
		}

        /// <summary>
        /// Collects data from wizard page to one string array to use it for later batch usage.
        /// </summary>
        /// <param name="wizardPage">The POU wizard page.</param>
        /// <returns>All arguments for a batch command.</returns>
        public string[] CreateBatchArgumentsFromWizardPage(Control wizardPage)
        {
            // The control is cast directly to IPOUWizardPage below, so passing a control of
            // another type throws InvalidCastException.
            if (wizardPage == null)
            {
                throw new ArgumentNullException("wizardPage");
            }
            IPOUWizardPage pouWizardPage = (IPOUWizardPage)wizardPage;
            // Element 0 is always the empty GUID text; element 2 is empty when the page has no
            // method language factory, which GetFactoryForArgumentOrNull later maps back to null.
            string[] results = new string[] { Guid.Empty.ToString()
                , Common.TypeGuidFromPublicObject(pouWizardPage.ImplementationObjectFactory).ToString()
                , pouWizardPage.MethodImplementationObjectFactory != null ? Common.TypeGuidFromPublicObject(pouWizardPage.MethodImplementationObjectFactory).ToString() : string.Empty
                , pouWizardPage.InterfaceText
                , ((int)pouWizardPage.Level).ToString()};
            return results;
        }

        /// <summary>
        /// Applies the arguments of a batch call to the controls of the wizard page.
        /// </summary>
        /// <remarks>This method may raise exceptions, if the arguments are not valid.</remarks>
        /// <exception cref="ArgumentNullException">Throws this exception if one of the methods arguments are null.</exception>
        /// <exception cref="BatchException">Throws this exception is one of the arguments has an invalid value.</exception>
        /// <param name="wizardPage">Wizard page which is filled in with the given arguments.</param>
        /// <param name="arguments">Arguments for filling.</param>
        public void AssignBatchArgumentsToWizardPage(Control wizardPage, string[] arguments)
        {
            if (wizardPage == null)
            {
                throw new ArgumentNullException("wizardPage");
            }
            CheckBatchArguments(arguments);
            IPOUWizardPage pouWizardPage = (IPOUWizardPage)wizardPage;
            // Order matters here: the interface text is filled first, then the language is
            // selected, then the method language when one is given.
            string itfText = arguments[3] != null ? arguments[3] : string.Empty;
            pouWizardPage.FillFromInterfaceText(itfText);
            ImplObjectFactoryEntry entry = new ImplObjectFactoryEntry(APEnvironment.CreateImplementationObjectFactory(new Guid(arguments[1])));
            pouWizardPage.SelectLanguage(entry.TypeGuidString);
            // The method language is applied only when argument 2 is non-empty and the page also
            // implements IPOUWizardPage2; otherwise it is skipped silently.
            if (!string.IsNullOrEmpty(arguments[2]) && wizardPage is IPOUWizardPage2)
            {
                entry = new ImplObjectFactoryEntry(APEnvironment.CreateImplementationObjectFactory(new Guid(arguments[2])));
                ((IPOUWizardPage2)pouWizardPage).SelectMethodLanguage(entry.TypeGuidString);
            }
        }
        
        /// <summary>
        /// Capsulates the code which should be called after a POU has been created.
        /// </summary>
        /// <param name="nProjectHandle">Project handle on which this POU has been created.</param>
        /// <param name="guidObject">GUID of the POU that has been created.</param>
        /// <param name="stsArguments">Batch arguments.</param>
        public void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsArguments)
        {
            CheckBatchArguments(stsArguments);
            // Argument 2 selects the factory used for completed interface and abstract methods;
            // null is passed on when it is empty or the empty GUID.
            IImplementationObjectFactory factory = GetFactoryForArgumentOrNull(stsArguments[2]);
            IMetaObjectStub mosPou = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
            // A null signature is passed for the first attempt; when completion returns false, a
            // helper is stored that retries once the language model inserts or changes this POU's
            // signature.
            if (!InterfaceHelper.CompleteInterfaceMethods(null, factory, mosPou))
            {
                _itfHelper = new CompleteInterfaceHelper(mosPou, factory, this);
            }
            // Abstract method completion follows the same retry rule, independently of the
            // interface completion result.
            if (!AbstractHelper.CompleteAbstractMethods(null, factory, mosPou))
            {
                _absHelper = new CompleteAbstractHelper(mosPou, factory, this);
            }

            // Post-processing uses the main implementation factory from argument 1, which may be
            // null under the same empty or empty-GUID rule.
            CommonHelper.MaybePostProcessCreatedObject(
                GetFactoryForArgumentOrNull(stsArguments[1]),
                nProjectHandle,
                guidObject);
        }

        private IImplementationObjectFactory GetFactoryForArgumentOrNull(string argument)
        {
            // An empty string and the empty GUID both mean no factory; any other text that is not
            // a valid GUID makes new Guid throw a FormatException.
            if (string.IsNullOrEmpty(argument))
            {
                return null;
            }
            Guid factoryGuid;
            factoryGuid = new Guid(argument);
            if (factoryGuid == Guid.Empty)
            {
                return null;
            }
            return 
                APEnvironment.CreateImplementationObjectFactory(factoryGuid);
        }

        /// <summary>
        /// Only null and a length below five are rejected; the element values are checked later by
        /// whichever method reads them.
        /// </summary>
        private void CheckBatchArguments(string[] stsArguments)
        {
            if (stsArguments == null)
            {
                throw new ArgumentNullException("stsArguments");
            }
            if (stsArguments.Length < 5)
            {
                throw new BatchTooFewArgumentsException(new string[]{}, stsArguments.Length, 5);
            }
        }

        private IPOUWizardPage GetWizardPage()
        {
            // The full wizard page is used when extended programming features are on; otherwise
            // the simple page is used. The page is recreated only when the cached instance has the
            // wrong type, so input on the current page survives repeated calls.
            if (SupportsExtendedProgrammingFeatures)
            {
                if (!(_wizardPage is POUWizardPage))
                {
                    _wizardPage = new POUWizardPage();
                }
                (_wizardPage as POUWizardPage).AllowAbstract(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0));
            }
            else if (!(_wizardPage is SimplePOUWizardPage))
            {
                _wizardPage = new SimplePOUWizardPage();
            }
            System.Diagnostics.Debug.Assert(_wizardPage != null);
            return _wizardPage;
        }

        private static bool SupportsExtendedProgrammingFeatures
        {
            get
            {
                PELTELOR.ElreVia.Core.Options.IFeatureSettingsManager featureSettingsMgr = APEnvironment.FeatureSettingsMgrOrNull;
                // With no feature settings manager, or when the setting is missing, the default is
                // true, so the extended page is the fallback.
                return featureSettingsMgr == null || featureSettingsMgr.GetFeatureSettingValue("language-model", "support-extended-programming-features", true);
            }
        }

        /// <summary>
        /// Subscribes to both signature events on construction and stays subscribed until a
        /// signature for its own POU arrives; the factory field keeps a reference to it while it
        /// waits.
        /// </summary>
        private class CompleteInterfaceHelper
        {
            IMetaObjectStub _mosPou;
            IImplementationObjectFactory _implFactory;
            POUObjectFactory _pouFactory;

            public CompleteInterfaceHelper(IMetaObjectStub mosPou, IImplementationObjectFactory implFactory, POUObjectFactory pouFactory)
            {
                System.Diagnostics.Debug.Assert(pouFactory != null);
                System.Diagnostics.Debug.Assert(mosPou != null);
                this._mosPou = mosPou;
                this._implFactory = implFactory;
                this._pouFactory = pouFactory;
                APEnvironment.LanguageModelMgr.SignatureInserted += SignatureInsertedOrChanged;
                APEnvironment.LanguageModelMgr.SignatureChanged += SignatureInsertedOrChanged;
            }

            private void SignatureInsertedOrChanged(object sender, SignatureChangedEventArgs e)
            {
                // Signatures of other objects are ignored, so the helper may see many events
                // before it acts.
                if (_mosPou.ObjectGuid == e.NewSignature.ObjectGuid)
                {
                    // Both handlers are removed before completion runs, so a later signature
                    // change for the same POU does not trigger a second completion.
                    APEnvironment.LanguageModelMgr.SignatureInserted -= SignatureInsertedOrChanged;
                    APEnvironment.LanguageModelMgr.SignatureChanged -= SignatureInsertedOrChanged;
                    _pouFactory._itfHelper = null;
                    // The cast yields null when the new signature is not an ISignature2, and that
                    // null is passed on unchanged.
                    InterfaceHelper.CompleteInterfaceMethods(e.NewSignature as ISignature2, _implFactory, _mosPou); 
                }
            }
        }

        /// <summary>
        /// Same wait-and-complete pattern as the interface helper, but it finishes abstract methods
        /// and clears the abstract helper field.
        /// </summary>
        private class CompleteAbstractHelper
        {
            readonly IMetaObjectStub _mosPou;
            readonly IImplementationObjectFactory _implFactory;
            readonly POUObjectFactory _pouFactory;

            public CompleteAbstractHelper(IMetaObjectStub mosPou, IImplementationObjectFactory implFactory, POUObjectFactory pouFactory)
            {
                System.Diagnostics.Debug.Assert(pouFactory != null);
                System.Diagnostics.Debug.Assert(mosPou != null);
                this._mosPou = mosPou;
                this._implFactory = implFactory;
                this._pouFactory = pouFactory;
                APEnvironment.LanguageModelMgr.SignatureInserted += SignatureInsertedOrChanged;
                APEnvironment.LanguageModelMgr.SignatureChanged += SignatureInsertedOrChanged;
            }

            private void SignatureInsertedOrChanged(object sender, SignatureChangedEventArgs e)
            {
                // Only a signature whose object GUID matches the created POU triggers the one-time
                // completion below.
                if (_mosPou.ObjectGuid == e.NewSignature.ObjectGuid)
                {
                    APEnvironment.LanguageModelMgr.SignatureInserted -= SignatureInsertedOrChanged;
                    APEnvironment.LanguageModelMgr.SignatureChanged -= SignatureInsertedOrChanged;
                    _pouFactory._absHelper = null;
                    AbstractHelper.CompleteAbstractMethods(e.NewSignature as ISignature2, _implFactory, _mosPou);
                }
            }

        }
    }

	[TypeGuidAttribute("{D4955C6E-C670-4d2e-8BDB-DD1CC034A9E4}")]
	public class SpecialPOUFactory: IObjectFactory
	{
        /// <summary>
        /// One wizard page instance is kept for the factory's lifetime, so its selection state is
        /// shared by Create, ObjectCreated and AcceptsParentObject.
        /// </summary>
        CheckPOUWizardPage _wizardPage = new CheckPOUWizardPage();

		public Guid Namespace { get { return POUObject.NamespaceGuid; } }

		public string Name { get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CheckFunctionsName"); } }

		public string Description { get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CheckFunctionsDescription"); } }

		public Icon SmallIcon { get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.POUObject.Resources.POUSmall.ico"); } }

		public Icon LargeIcon { get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.POUObject.Resources.POULarge.ico"); } }

		public Control WizardPage { get { return _wizardPage; } }

        public Control ObjectNameControl { 
            
            get 
            { 
                // Reading the name control also sets the suggested name from the first selected
                // check function when there is any selection.
                System.Collections.Generic.List<CheckFunctionSelection> list = _wizardPage.SelectedItems;
                if (list.Count > 0)
                {
                    _wizardPage.SetName(CheckPOUWizardPage.GetFunctionName(list[0]));
                }
                return _wizardPage.ObjectNameControl; 
            } 
        }
		
		public string ObjectBaseName { get { return "POU"; } }
		
		/// <summary>
		/// Selections from the last batch call; when set, ObjectCreated uses this list instead of
		/// the wizard page's current selection, and Create() resets it to null.
		/// </summary>
		private IList<CheckFunctionSelection> _checkFunctionSelectionArgs;

		private IObject CreateByCFS(CheckFunctionSelection cfs)
		{
			// Check functions always get an ST implementation; both the interface and the
			// implementation text are filled from the defaults for the chosen kind.
			POUObjectCheckFunction pouco = new POUObjectCheckFunction();
            pouco.KindOfCheckFunction = cfs;
			IImplementationObjectFactory implObjfactory = APEnvironment.TryCreateSTImplementationObjectFactory();
			System.Diagnostics.Debug.Assert(implObjfactory != null);
			pouco.Implementation = implObjfactory.Create();
			System.Diagnostics.Debug.Assert(pouco.Interface is ITextVarDeclObject);
            ((ITextVarDeclObject)pouco.Interface).TextDocument.Text = CheckPOUWizardPage.GetInterfaceText(cfs);
			System.Diagnostics.Debug.Assert(pouco.Implementation is STObject.ISTImplementationObject);
            ((STObject.ISTImplementationObject)pouco.Implementation).TextDocument.Text = CheckPOUWizardPage.GetDefaultImplementationText(cfs);
			return pouco;
		}

		public IObject Create()
		{
            // Clearing the batch selections makes the following ObjectCreated read the wizard
            // page's selection.
            _checkFunctionSelectionArgs = null;
            System.Collections.Generic.List<CheckFunctionSelection> list = _wizardPage.SelectedItems;
            // With nothing selected, no object is created and null is returned.
            if (list.Count == 0)
            {
                return null;
            }
            if (_wizardPage != null)
            {
                _wizardPage.SetName(CheckPOUWizardPage.GetFunctionName(list[0]));
            }
			// Only the first selection becomes the created object; the rest are added later in
			// ObjectCreated.
			return CreateByCFS(list[0]);
        }

        private void LookForCustomImplementation(int nProjectHandle, Guid guidObject)
        {
            // Only the first selected kind is looked up, and only when a custom check POU
            // implementation provider exists.
            if (_checkFunctionSelectionArgs != null && _checkFunctionSelectionArgs.Count >= 1)
            {
                string strIntf;
                string strImpl;
                if (APEnvironment.CustomCheckPOUImplementationOrNull != null &&
                    APEnvironment.CustomCheckPOUImplementationOrNull.TryGetCustomImplementation(nProjectHandle, guidObject,
                    _checkFunctionSelectionArgs[0], out strIntf, out strImpl))
                {
                    IMetaObject metao = null;
                    try
                    {
                        // The object is opened for modification; a non-empty custom interface or
                        // implementation text replaces the default text, and an empty one keeps
                        // it.
                        metao = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidObject);
                        IPOUObject pouo = metao.Object as IPOUObject;
                        if (!string.IsNullOrEmpty(strIntf))
                        {
                            ((ITextVarDeclObject)pouo.Interface).TextDocument.Text = strIntf;
                        }
                        if (!string.IsNullOrEmpty(strImpl))
                        {
                            ((STObject.ISTImplementationObject)pouo.Implementation).TextDocument.Text = strImpl;
                        }
                        // Passing true stores the modified object; an exception anywhere in the
                        // block is only written to the debug output.
                        APEnvironment.ObjectMgr.SetObject(metao, true, null);
                    }
                    catch (Exception e)
                    {
                        System.Diagnostics.Debug.WriteLine(e.Message);
                    }
                    finally
                    {
                        // When the object is still open for modification, for example after an
                        // exception, it is released with false so the changes are not stored.
                        if (metao != null && metao.IsToModify)
                        {
                            APEnvironment.ObjectMgr.SetObject(metao, false, null); 
                        }
                    }
                }
            }
        }
		
		/// <summary>
		/// This method is called by the object manager after creation of an object that was created by this factory.
		/// Warning: the object is call when an application is created, too. In this case the List of check
		/// functions has never been reset. That's the reason why we store the arguments in a private field that 
		/// remains unchanged.
		/// </summary>
        /// <param name="nProjectHandle">Project handle.</param>
        /// <param name="guidObject">guid of the object as created.</param>
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            IList<CheckFunctionSelection> l;
            // Batch selections take priority over the wizard page's selection.
            if (_checkFunctionSelectionArgs != null)
            {
                l = _checkFunctionSelectionArgs;
            }
            else
            {
                IList<CheckFunctionSelection> list = _wizardPage.SelectedItems;
                l = list;
            }
            // With zero or one selection nothing else is created and only a custom implementation
            // is looked for; custom implementations are not applied when several kinds are
            // selected.
            if (l.Count <= 1)
            {
                this.LookForCustomImplementation(nProjectHandle, guidObject);
                return;
            }
            // Sibling nodes can only be added through IProjectStructure6; with an older project
            // structure the extra selections are silently not created.
            IProjectStructure6 ips6 = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle) as IProjectStructure6;
            if(ips6 == null)
            {
                return;
            }
			// The extra check functions go under the same parent node as the object just created.
			IPSNode parentNode = ((IProjectStructure)ips6).FindNode(guidObject, true).ParentNode;
			if (parentNode == null)
			{
				return;
			}
			// Starts at index 1 because index 0 was already created. For example, with CheckBounds
			// and CheckPointer selected, CheckBounds is the created object and CheckPointer is
			// added here as a sibling named by GetFunctionName.
			for(int i = 1; i < l.Count; i ++)
			{
                IObject childObject = CreateByCFS(l[i]);
                if (childObject != null)
                {
                    // Each sibling gets a fresh GUID, and -1 is passed as the position.
                    parentNode.AddNode(Guid.NewGuid(), childObject, CheckPOUWizardPage.GetFunctionName(l[i]), -1);
                }
			}
		}

		private void CheckBatchArguments(string[] stsArguments)
		{
			if (stsArguments == null)
			{
				throw new ArgumentNullException("stsArguments");
			}
			// At most ten arguments are allowed, one check function kind per argument.
			if (stsArguments.Length > 10)
			{
				throw new BatchTooManyArgumentsException(new string[]{}, stsArguments.Length, 10);
			}
		}

		public IObject Create(string[] stBatchArguments)
		{
			CheckBatchArguments(stBatchArguments);
			if (_checkFunctionSelectionArgs != null)
			{
				_checkFunctionSelectionArgs.Clear();
			}

			// Each argument must be the exact name of a CheckFunctionSelection member; Enum.Parse
			// throws ArgumentException for an unknown name. The list is kept so ObjectCreated can
			// create the remaining kinds.
			_checkFunctionSelectionArgs = new List<CheckFunctionSelection>(stBatchArguments.Length);
			foreach (string strArg in stBatchArguments)
			{
				CheckFunctionSelection cms = (CheckFunctionSelection)Enum.Parse(typeof(CheckFunctionSelection), strArg);
				_checkFunctionSelectionArgs.Add(cms);
			}
			// The first parsed kind becomes the returned object.
			return CreateByCFS(_checkFunctionSelectionArgs[0]);
		}

		public Type ObjectType { get { return typeof(POUObjectCheckFunction); } }

		public Type[] EmbeddedObjectTypes
		{
			get { return new Type[] { typeof(IVarDeclObject), typeof(IImplementationObject) }; }
		}

		public bool AcceptsParentObject(IObject parentObject)
		{
            // Check functions need an ST implementation, so without an ST factory no parent is
            // accepted.
            if (!APEnvironment.ExistsSTImplementationObjectFactory)
            {
                return false;
            }

            if (parentObject is ApplicationObject.IApplicationObject)
            {
                // Under an application, the wizard page's check for that application and the
                // target settings rule must both pass.
                return _wizardPage.CheckOfCheckBoxes(parentObject.MetaObject.ObjectGuid) &&
                    Common.CheckPouAcceptsParentObject(parentObject);
            }
            else
            {
                return Common.CheckPouAcceptsParentObject(parentObject);
            }
        }
	}	

	[TypeGuidAttribute("{467144BE-DB0E-4A2A-AD55-CFBB61C7286B}")]
	internal class CheckerPOUObjectRelationshipChecker: IObjectRelationshipCheckProvider
	{
		#region IObjectRelationshipCheckProvider Members

        public void CheckParentObjectAcceptance(int projectHandle, IObject obj, IObject parentObject, out bool handled, out bool acceptable)
		{
			// The defaults, not handled and acceptable, leave the decision to other providers;
			// they are returned unchanged for anything other than a check function under an
			// application.
			handled = false;
			acceptable = true;
			if(parentObject is ApplicationObject.IApplicationObject)
			{
				if(obj is POUObjectCheckFunction)
				{
					IPreCompileContext precompCon = APEnvironment.LanguageModelMgr.GetPrecompileContext(parentObject.MetaObject.ObjectGuid);
					// Without a precompile context or its signatures, the check stays undecided
					// rather than rejecting.
					if(precompCon == null || precompCon.AllSignatures == null)
					{
						return;
					}
					POUObjectCheckFunction pouoCF = obj as POUObjectCheckFunction;
					// CheckBounds is the starting value, so a kind not listed in the switch is
					// checked against the bounds attribute.
					string strAttrib = CompileAttributes.ATTRIBUTE_CHECK_BOUNDS;
                    // Each check function kind maps to the compile attribute that marks an
                    // existing function of that kind in the application's signatures.
                    switch (pouoCF.KindOfCheckFunction)
					{
                        case CheckFunctionSelection.CheckBounds:
                            strAttrib = CompileAttributes.ATTRIBUTE_CHECK_BOUNDS;
                            break;
                        case CheckFunctionSelection.CheckDivDInt:
                            strAttrib = CompileAttributes.ATTRIBUTE_CHECK_DIV_INT32;
                            break;
                        case CheckFunctionSelection.CheckDivLInt:
                            strAttrib = CompileAttributes.ATTRIBUTE_CHECK_DIV_INT64;
                            break;
                        case CheckFunctionSelection.CheckDivReal:
                            strAttrib = CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL32;
                            break;
                        case CheckFunctionSelection.CheckDivLReal:
                            strAttrib = CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL64;
                            break;
                        case CheckFunctionSelection.CheckLRangeSigned:
                            strAttrib = CompileAttributes.ATTRIBUTE_CHECK_LRANGE_SIGNED;
                            break;
                        case CheckFunctionSelection.CheckLRangeUnsigned:
                            strAttrib = CompileAttributes.ATTRIBUTE_CHECK_LRANGE_UNSIGNED;
                            break;
                        case CheckFunctionSelection.CheckPointer:
                            strAttrib = CompileAttributes.ATTRIBUTE_CHECK_POINTER;
                            break;
                        case CheckFunctionSelection.CheckRangeSigned:
                            strAttrib = CompileAttributes.ATTRIBUTE_CHECK_RANGE_SIGNED;
                            break;
                        case CheckFunctionSelection.CheckRangeUnsigned:
                            strAttrib = CompileAttributes.ATTRIBUTE_CHECK_RANGE_UNSIGNED;
                            break;
					}
					// Any signature in the application that carries the attribute means a function
					// of this kind already exists, so the new one is rejected and the result is
					// marked as handled.
					foreach(ISignature sign in precompCon.AllSignatures)
					{
						if(sign.HasAttribute(strAttrib))
						{
							handled = true;
							acceptable = false;
							// it is enought that one check function is already present
							return;
						}
					}
				}
			}
			return;
		}

        public void CheckParentObjectAcceptance(int projectHandle, Type childObjectType, Type[] embeddedChildObjectTypes, IObject parentObject, int index, out bool handled, out bool acceptable)
		{
			// Type-based acceptance is never decided here, so other providers decide.
			handled = false;
			acceptable = true;
		}

		public void CheckRelationships(IObject obj, IObject parentObject, IObject[] childObjects, out bool handled, out int result)
		{
			// Relationship checks are never decided here either; result 0 is returned with handled
			// set to false.
			handled = false;
			result = 0;
		}

		#endregion IObjectRelationshipCheckProvider Members
	}

	/// <summary>
	/// Static rules shared by the POU and check-function factories: parent acceptance, relationship
	/// results, type GUID lookup and signature preparation.
	/// </summary>
	internal abstract class Common
	{
		/// <summary>
		/// Returns always true
		/// </summary>
		/// <param name="childObjectType"></param>
		public static bool AcceptsChildObject(Type childObjectType)
		{
			// special POUs can be inserted to a POU and vice versa
			return true;
		}


        public static bool CheckPouAcceptsParentObject(IObject parentObject)
        {
            // Any parent that is not an application is refused.
            ApplicationObject.IApplicationObject app = parentObject as ApplicationObject.IApplicationObject;
            if (app != null)
            {
                // If a device is associated with the application, its target settings decide about user check functions.
                Guid guidDevice = ((Core.Online.IOnlineApplicationObject)app).DeviceGuid;
                if (guidDevice != Guid.Empty)
                {
                    DeviceObject.IDeviceObject devObj = APEnvironment.ObjectMgr.GetObjectToRead(
                        parentObject.MetaObject.ProjectHandle, guidDevice).Object
                        as DeviceObject.IDeviceObject;
                    if (devObj != null)
                    {
                        Core.Device.IDeviceIdentification devIdentification = devObj.DeviceIdentification;
                        Core.TargetSettings.ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.
                            GetTargetSettingsById(devIdentification);

                        // The target settings of the device decide whether user check functions
                        // are supported.
                        return LocalTargetSettings.SupportUserCheckFunctions.GetBoolValue(ts);
                    }
                }
            }

            // Reached only for a non-application, which yields false, or for an application with
            // no device or an unreadable device object, which yields true.
            return app != null;
        }
		
		/// <summary>
		/// Returns true if there is no parent object or if the parent object is an application or a POU parent.
		/// </summary>
		/// <param name="parentObject"></param>
		public static bool AcceptsParentObject(IObject parentObject)
		{
			// A null parent is accepted; the interface checks go by full type name through
			// ReflectionHelper.
			if (parentObject != null)
			{
				if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(ApplicationObject.IApplicationObject).FullName))
				{
					return true;
				}
                if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IPOUObjectParent).FullName))
				{
					// userdefined POUs and check functions can be embedded in POUs
					return true;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns 0 when the relation is allowed and -1 otherwise; a null parent counts as
		/// allowed. The child objects are not inspected.
		/// </summary>
		public static int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			if (parentObject != null)
			{
				if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(ApplicationObject.IApplicationObject).FullName))
                {
                    // relocation of sth. is an application is allowed.
                    return 0;
                }
                if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(PlcLogicObject.IPlcLogicObject).FullName))
                {
                    // relocation of sth. is an application is allowed.
                    return 0;
                }
                if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IPOUObjectParent).FullName))
                {
                    // relocation of sth. is an application is allowed.
					return 0;
				}
			}
            else
			{
                return 0;
			}
			return -1;
		}
				
		/// <summary>
		/// Gets the type GUID of a public object
		/// </summary>
		public static Guid TypeGuidFromPublicObject(object obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			// Only a TypeGuidAttribute declared on the object's own type counts, because
			// inheritance is switched off; the first one found is used.
			object[] customAttributes = obj.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false);
			if (customAttributes.Length == 0)
			{
				throw new ArgumentException("obj is no public type because there is no typeguid attribute", "obj");
			}
			return ((TypeGuidAttribute)customAttributes[0]).Guid;
		}

        /// <summary>
        /// Finds the precompile context and the POU's signature needed to complete related methods.
        /// It returns false when either is missing, and fills signNew when the caller passed null.
        /// </summary>
        internal static bool PrepareRelatedObjectCreation(ref ISignature2 signNew, IMetaObjectStub mosPOUToComplete, out IPreCompileContext comconMy)
        {
            if (mosPOUToComplete == null)
            {
                throw new ArgumentNullException("mosPOUToComplete");
            }
			Guid guidAppl = Guid.Empty;
			// The context is that of the parent when the parent is an application or a PLC logic
			// object; otherwise the empty GUID is passed to the context lookup.
			if (mosPOUToComplete.ParentObjectGuid != Guid.Empty)
			{
                IMetaObjectStub moParent = APEnvironment.ObjectMgr.GetMetaObjectStub(mosPOUToComplete.ProjectHandle, mosPOUToComplete.ParentObjectGuid);
                System.Diagnostics.Debug.Assert(moParent != null);
                if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(moParent.ObjectType))
                {
                    guidAppl = moParent.ObjectGuid;
                }
                else if(typeof(PlcLogicObject.IPlcLogicObject).IsAssignableFrom(moParent.ObjectType))
                {
                    guidAppl = moParent.ObjectGuid;
                }
            }

			comconMy = APEnvironment.LanguageModelMgr.GetPrecompileContext(guidAppl);
			// Without a precompile context, comconMy is null on return and the caller must stop.
			if (comconMy == null)
			{
				return false;
			}

			// A signature supplied by the caller is kept as is; only a null one is looked up by
			// the POU's object GUID.
			if (signNew == null)
			{
                signNew = comconMy.GetSignature(mosPOUToComplete.ObjectGuid) as ISignature2;
				// The lookup also fails when the stored signature is not an ISignature2, because
				// the cast returns null.
				if (signNew == null)
				{
					return false;
				}
			}
			return true;
		}
	}
}
