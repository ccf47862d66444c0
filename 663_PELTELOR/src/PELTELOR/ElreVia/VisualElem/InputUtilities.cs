using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.ApplicationObject;
using System.Windows.Forms.Design;
using System.Reflection;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Utilities for input actions
    /// </summary>
    abstract class InputUtilities
    {
        #region public constants
        public const string SetVisuIndexMethod = "SETVISUINDEX";
        public const string GetVisuIndexMethod = "GetVisuIndex";
        public const string VisualizationCountProperty = "VisualizationCount";
        #endregion

        #region public methods

        /// <summary>
        /// Converts an element type to an instance of the element.
        /// </summary>
        /// <param name="stElemType">Specifies the element type that should be converted 
        /// into an instance of the element.</param>
        /// <param name="stSubElem">Specifies a sub element</param>
        /// <param name="stIdentifier">Specifies the name of the element in the visualization list.</param>
        /// <param name="owningObjectGuid">Guid of the visualization.</param>
        /// <param name="bInitByDefault">Determines what properties will be initialized.</param>
        /// <returns>The generic visual element</returns>
        public static IVisualElem GetObjectByType(string stElemType, string stSubElem, string stIdentifier, 
            Guid owningObjectGuid, bool bInitByDefault)
        {
            // An element type that is not installed fails with a localised ArgumentException
            // instead of returning null.
            IVisualElementIdentification identification = APEnvironment.VisualElementRepository.FindInstalledElement(stElemType);
            if (identification == null)
            {
                string stError = string.Format(
                    APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ElementNotInstalled_Pattern"),
                    stElemType);
                throw new ArgumentException(stError);
            }

            SubElementType subElementType = null;
            // A sub-element is recorded only when the repository lists sub-element types;
            // otherwise stSubElem is ignored and SubElementType stays null.
            if (identification.SubElementTypes.Length != 0)
            {
                subElementType = new SubElementType(identification.SubElementMember, stSubElem);
            }
            
            IVisualElem visualElem = APEnvironment.CreateGenericVisualElem();
            VisualElemInitData veInitData = new VisualElemInitDataWithRepository(identification.TypeName, 
                stIdentifier, owningObjectGuid, bInitByDefault, subElementType);
            
            visualElem.Init(veInitData);
            return visualElem;
        }


        /// <summary>
        /// Determines whether a visualization contains a frame elem.
        /// </summary>
        /// <param name="iProjectHandle">The project handle where visu and frame are contained.</param>
        /// <param name="gdObject">The visu guid.</param>
        /// <returns>True, if the visu contains a frame elem.</returns>
        public static bool IsVisuContainingAFrame(int iProjectHandle, Guid gdObject)
        {
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, gdObject);
            // The direct cast assumes the object at gdObject is a visual object; any other type
            // throws InvalidCastException.
            foreach (IVisualElem visuElem in GetElementListFlatIfPossible((IVisualObject)metaObject.Object))
            {
                if (visuElem.IsFrame)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Get a a flat-linear list of visual elements of visual object.
        /// </summary>
        /// <param name="vo">Visual object.</param>
        /// <returns>VisualElemList or FlatVisualElementList</returns>
        public static IEnumerable GetElementListFlatIfPossible(IVisualObject vo)
        {
            if (vo == null)
                throw new ArgumentNullException("vo");

            // If the flat wrapper cannot be created or initialised, the plain element list is
            // returned, so callers must accept either kind of enumerable.
            try
            {
                IFlatVisualElementList vel = APEnvironment.CreateFlatVisualElementWrapper();
                vel.Initialize(vo.VisualElemList);
                return vel;
            }
            catch { return vo.VisualElemList; }
        }



        /// <summary>
        /// Returns the text message in case of error info returned by <code>ExpressionHasErrorResult</code>
        /// otherwise returns null.
        /// </summary>
        /// <param name="stExpression">current expression</param>
        /// <param name="inputVars">variables to check</param>
        /// <returns>null or message text</returns>
        public static string GetOptionalInputVariableErrorMsg(string stExpression, IVisualInterfaceVariable[] inputVars)
        {			
            try
            {
                // The expression is upper-cased before scanning, and only its first token is
                // checked. Example: "pClientData.x" is compared as "PCLIENTDATA.X" against each
                // input variable name, ignoring case.
                IScanner scan = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(stExpression.ToUpperInvariant(), false, false, false, false);
                IToken varToken;
                TokenType tokenType;

                if ((tokenType = scan.GetNext(out varToken)) == TokenType.QUALIFIED_IDENTIFIER)
                {
                    foreach (IVisualInterfaceVariable var in inputVars)
                    {
                        if (string.Compare(
                            var.Name,
                            scan.GetTokenText(varToken), StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            return String.Format(Strings.ExpressionPartOfInputVar, var.Name);
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
				// A scanner failure, or a null expression or list, is treated as "no error" and
				// gives null.
				Debug.WriteLine(ex);
                return null;
            }
        }

		internal static void ConvertOldReferencesDuringLoad(string stDialogOld, ref string stDialog)
		{			
			if (stDialog == null && stDialogOld != null)
			{
				// Exactly three dot-separated parts count as the qualified form and only the last
				// part is kept; for example "A.B.Keypad" becomes "Keypad". Any other count keeps
				// the string whole. An existing stDialog is never overwritten.
				string[] dialogs = stDialogOld.Split(new char[] { '.' });
				if (dialogs.Length == 3)
				{
					// New format
					stDialog = dialogs[2];
				}
				else
				{
					// Old format
					stDialog = stDialogOld;
				}
			}
		}


		/// <summary>
		/// Try to load the visu dialogs library into the environment if it is not there yet.
		/// </summary>
		/// <param name="nProjectHandle">The project of the visu referring to the visu dialogs</param>
		/// <param name="gdObject">Object which refers to the visu dialogs.</param>
		public static void AddVisuDialogsLibrary(int nProjectHandle, Guid gdObject)
		{
			IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);
			Guid gdApp = Guid.Empty;
			// Walks up the parents until the first application object is found; if none exists,
			// gdApp stays Guid.Empty and is passed on like that.
			while (metaObjectStub.ParentObjectGuid != Guid.Empty)
			{
				metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, metaObjectStub.ParentObjectGuid);
				if (typeof(IApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType))
				{
					gdApp = metaObjectStub.ObjectGuid;
					break;
				}
			}
			string stReferenceToVisuDialogsLibrary = "VisuDialogs, * (System)";
			// The last argument is false here but true for the user-management library, so the two
			// loads differ in that flag.
			APEnvironment.LibraryLoader.LoadPlaceholderLibrary("VisuDialogs", stReferenceToVisuDialogsLibrary, nProjectHandle, gdApp, Guid.Empty, false);
		}

		/// <summary>
		/// Try to load the visu user mgmt library into the environment if it is not there yet.
		/// </summary>
		/// <param name="nProjectHandle">The project of the visu referring to the visu user management</param>
		/// <param name="gdObject">Object which refers to the visu user management.</param>
		public static void AddVisuUserMgmtLibrary(int nProjectHandle, Guid gdObject)
		{
			IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);
			Guid gdApp = Guid.Empty;
			while (metaObjectStub.ParentObjectGuid != Guid.Empty)
			{
				metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, metaObjectStub.ParentObjectGuid);
				if (typeof(IApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType))
				{
					gdApp = metaObjectStub.ObjectGuid;
					break;
				}
			}
			string stReferenceToVisuUserMgmtLibrary = "VisuUserMgmt, * (System)";
			APEnvironment.LibraryLoader.LoadPlaceholderLibrary("VisuUserManagement",
				stReferenceToVisuUserMgmtLibrary, nProjectHandle, gdApp, Guid.Empty, true);
		}


		/// <summary>
		/// Returns the input variables of the first dialog-type visualisation whose identifier
		/// equals stDialog with case-sensitive matching, or null if none matches.
		/// </summary>
		private static IVisualInterfaceVariable[] GetNumpadKeypadParameters(
			IMetaObjectStub[] visus, string stDialog, int iProjectHandleApplication, Guid gdApplication, bool bCheckFullVisuName)
		{
			IVisualInterfaceVariable[] vars = null;
			// determine name of ST structure if not set
			foreach (IMetaObjectStub visuMo in visus)
			{
				IVisualProperty visuProp = visuMo.GetProperty(Utilities.VisualPropertyGuid) as IVisualProperty;
				if (visuProp == null)
					continue;
				if (VisualUsageType.Dialog == visuProp.UsageType)
				{
					string stVisuIdentifier = null;
					if (bCheckFullVisuName)
					{
						// With bCheckFullVisuName the full name relative to the application is
						// compared; otherwise only the plain object name is.
						stVisuIdentifier = Utilities.GetFullVisuname(visuMo, iProjectHandleApplication, gdApplication);
					}
					else
					{
						stVisuIdentifier = visuMo.Name;
					}
					if (stDialog.Equals(stVisuIdentifier))
					{
						IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(visuMo.ProjectHandle, visuMo.ObjectGuid);
						IVisualInterfaceService2 vis = APEnvironment.CreateVisualInterfaceService();
						vis.Initialize((IVisualObject)mo.Object);
						vars = vis.GetVariables(GetVariablesRequest.InputVariables);
						break;
					}
				}
			}
			return vars;
		}

		internal static IVisualInterfaceVariable[] GetNumpadKeypadParameters(string stDialog, int iProjectHandleApplication, Guid gdApplication)
		{
			IVisualInterfaceVariable[] vars = null;
			IMetaObjectStub[] visuStubs = PELTELOR.ElreVia.VisualObject.Utilities.GetAllVisualizationStubs().ToArray();
			// first check only the standard dialogs defined within same application
			vars = GetNumpadKeypadParameters(visuStubs, stDialog, iProjectHandleApplication, gdApplication, true);
			if (vars == null)
			{
				// second check all dialogs defines outside of this application
				vars = GetNumpadKeypadParameters(visuStubs, stDialog, iProjectHandleApplication, gdApplication, false);
			}
			return vars;
		}

		internal static void SetDialogPositionValue(string value, Control textControl, ISingleLineIECTextEditor7 iecTextEditor)
		{
			// A null value is shown as an empty string, and the editor is then filled from the
			// control's text.
			textControl.Text = value ?? "";
			if (iecTextEditor != null)
			{
				// The editor is made writable only for this assignment, and the finally block
				// restores its original ReadOnly state even if setting Text throws.
				bool bOldReadOnly = iecTextEditor.ReadOnly;
				try
				{
					iecTextEditor.ReadOnly = false;
					iecTextEditor.Text = textControl.Text;
				}
				finally
				{
					iecTextEditor.ReadOnly = bOldReadOnly;
				}
			}
		}

        #endregion
    }
}
