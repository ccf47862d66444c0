using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualObject;



namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Collection of static helpers for single line IEC text editors, input assistant and intellisense
    /// </summary>
    internal abstract class InputAssistantUtilities
    {
        #region Input assistant
        /// <summary>
        /// Turns a normal text box into a single line IEC text editor and adds an 
        /// input assistant button with enabled input assistant to it
        /// </summary>
        /// <param name="controlToReplaceWithTextEd">control which is to become a ISingleLineIECTextEditor</param>
        /// <param name="btnToAttachInputAssistant">button to show Input Assistant for the editor</param>
        /// <returns>single line IEC text editor which has replaced the control handled over 
        /// as parameter or null if the IEC text editor could not be created</returns>
        public static ISingleLineIECTextEditor ReplaceControlsWithSingleLineIecTextEditor(Control controlToReplaceWithTextEd, Button btnToAttachInputAssistant,
            IInputAssistantCategory[] categories, IntelliSenseItemsCallback intelliSenseCallback, int nProjectHandle, Guid gdApp)
        {
            // Passing an empty default text leaves the cue text untouched.
            return ReplaceControlsWithSingleLineIecTextEditor7(controlToReplaceWithTextEd, btnToAttachInputAssistant, categories,
                intelliSenseCallback, nProjectHandle, gdApp, string.Empty);
        }

        /// <summary>
        /// Turns a normal text box into a single line IEC text editor and adds an 
        /// input assistant button with enabled input assistant to it
        /// </summary>
        /// <param name="controlToReplaceWithTextEd">control which is to become a ISingleLineIECTextEditor</param>
        /// <param name="btnToAttachInputAssistant">button to show Input Assistant for the editor</param>
        /// <returns>single line IEC text editor which has replaced the control handled over 
        /// as parameter or null if the IEC text editor could not be created</returns>
        public static ISingleLineIECTextEditor7 ReplaceControlsWithSingleLineIecTextEditor7(Control controlToReplaceWithTextEd, Button btnToAttachInputAssistant,
            IInputAssistantCategory[] categories, IntelliSenseItemsCallback intelliSenseCallback, int nProjectHandle, Guid gdApp, string stDefaultText)
        {
            if (controlToReplaceWithTextEd == null)
            {
                throw new ArgumentNullException("controlToReplaceWithTextEd");
            }

            if (intelliSenseCallback == null)
            {
                throw new ArgumentNullException("intelliSenseCallback");
            }

            // Check tag of intended control - must be null
            if (controlToReplaceWithTextEd.Tag != null)
            {
                // A non-null tag is rejected because the tag of the attached button carries the
                // InputAssistantButtonInfo that OnButtonClick reads, and a caller's own tag on the
                // control signals that it is already in use.
                throw new ArgumentException("The tag of a control to be used with ReplaceControlsWithSingleLineIecTextEditor must be null", "controlToReplaceWithTextEd");
            }
       
            ISingleLineIECTextEditor ed = APEnvironment.CreateSingleLineIECTextEditor();

            ed.Control.Anchor = controlToReplaceWithTextEd.Anchor;
            // Null categories are allowed and mean the editor offers no input assistant.
            ed.InputAssistantCategories = categories; // might be null for no input assistant
            ed.Bounds = controlToReplaceWithTextEd.Bounds;
            ed.Text = controlToReplaceWithTextEd.Text;
            ed.Font = controlToReplaceWithTextEd.Font;
            ed.ForeColor = controlToReplaceWithTextEd.ForeColor;
            ed.BackColor = controlToReplaceWithTextEd.BackColor;
            ed.SetIntelliSenseItemsCallback(intelliSenseCallback);

            // Set the button for the input assistant if defined
            if (btnToAttachInputAssistant != null)
            {
                btnToAttachInputAssistant.FlatStyle = FlatStyle.Standard;
                btnToAttachInputAssistant.Text = "...";
                // Each call adds another handler, so attaching the same button twice opens the
                // input assistant twice per click.
                btnToAttachInputAssistant.Click += new EventHandler(OnButtonClick);
                // The button tag holds the editor and context so that the shared static click
                // handler can find which editor to fill.
                btnToAttachInputAssistant.Tag = new InputAssistantButtonInfo(ed, nProjectHandle, gdApp);
            }
            
            // The new editor is added to the same parent before the text box is removed, so it
            // takes the text box's place in the parent's control collection; the text box must
            // already have a parent or this throws.
            controlToReplaceWithTextEd.Parent.Controls.Add(ed.Control);
            controlToReplaceWithTextEd.Parent.Controls.Remove(controlToReplaceWithTextEd);

            // Returns null when the created editor does not implement ISingleLineIECTextEditor7,
            // even though the editor has already replaced the text box in the form.
            ISingleLineIECTextEditor7 edCueText = ed as ISingleLineIECTextEditor7;
            // The cue text is only set for a non-empty default, so an empty string leaves whatever
            // cue text the editor starts with.
            if (edCueText != null
                && !string.IsNullOrEmpty(stDefaultText))
            {
                edCueText.CueText = stDefaultText;
            }

            return edCueText;
        }

        /// <summary>
        /// Turns a normal text box into a single line IEC text editor and adds an 
        /// input assistant button with enabled input assistant to it. In this case
        /// context information for the input assistant including such
        /// for intellisense is derived from project handle and object guid of an
        /// object WITHIN the projct, it is NOT ASSUMED to be an application childobject
        /// </summary>
        /// <param name="controlToReplaceWithTextEd">control which is to become a ISingleLineIECTextEditor</param>
        /// <param name="btnToAttachInputAssistant">button to show Input Assistant for the editor</param>
        /// <returns>single line IEC text editor which has replaced the control handled over 
        /// as parameter or null if the IEC text editor could not be created</returns>
        public static ISingleLineIECTextEditor ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(Control controlToReplaceWithTextEd, Button btnToAttachInputAssistant,
            IInputAssistantCategory[] categories, IntelliSenseItemsCallback intelliSenseCallback, int nProjectHandle, Guid gdObject)
        {
            int nProjectHandleIntelli;
            Guid gdAppIntelli;
            // On failure GetIntellisenseContext yields -1 and an empty guid, which OnButtonClick
            // treats as "use the primary project".
            GetIntellisenseContext(nProjectHandle, gdObject, out nProjectHandleIntelli, out gdAppIntelli);
            return ReplaceControlsWithSingleLineIecTextEditor(controlToReplaceWithTextEd, btnToAttachInputAssistant,
                categories, intelliSenseCallback, nProjectHandleIntelli, gdAppIntelli);
        }

        /// <summary>
        /// Turns a normal text box into a single line IEC text editor and adds an 
        /// input assistant button with enabled input assistant to it. In this case
        /// context information for the input assistant including such
        /// for intellisense is derived from project handle and object guid of an
        /// object WITHIN the projct, it is NOT ASSUMED to be an application childobject
        /// </summary>
        /// <param name="controlToReplaceWithTextEd">control which is to become a ISingleLineIECTextEditor</param>
        /// <param name="btnToAttachInputAssistant">button to show Input Assistant for the editor</param>
        /// <returns>single line IEC text editor which has replaced the control handled over 
        /// as parameter or null if the IEC text editor could not be created</returns>
        public static ISingleLineIECTextEditor7 ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(Control controlToReplaceWithTextEd, Button btnToAttachInputAssistant,
            IInputAssistantCategory[] categories, IntelliSenseItemsCallback intelliSenseCallback, int nProjectHandle, Guid gdObject, string stDefaultText)
        {
            int nProjectHandleIntelli;
            Guid gdAppIntelli;
            GetIntellisenseContext(nProjectHandle, gdObject, out nProjectHandleIntelli, out gdAppIntelli);
            return ReplaceControlsWithSingleLineIecTextEditor7(controlToReplaceWithTextEd, btnToAttachInputAssistant,
                categories, intelliSenseCallback, nProjectHandleIntelli, gdAppIntelli, stDefaultText);
        }
        #endregion // Input assistant

        #region Intellisense

        /// <summary>
        /// Returns null when the project handle is unknown or the object does not exist in that
        /// project, so callers fall back to the empty-context lookup.
        /// </summary>
        private static VisualizationContext DeriveVisualizationContext(int nProjectHandle, Guid gdObject)
        {
            bool bEditedContextExists = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle) != null
                                    && (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, gdObject));
            if (bEditedContextExists)
            {
                return new VisualizationContext(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject));
            }
            return null;
        }

        internal static List<IIntellisenseItem> GetIntellisenseItems(string stAccessPath, int nProjectHandle, Guid gdObject, bool bProvideIndexPlaceholder, CallbackVariableMatchTypeData matchTypeData = new CallbackVariableMatchTypeData())
        {
            List<IIntellisenseItem> lstIntelliItems = null;
            // An empty or whitespace-only access path lists the top-level expression categories
            // instead of subelements of a path.
            if (stAccessPath == null || stAccessPath.Trim().Length == 0)
            {
                IIntelliSenseBuilder ob = APEnvironment.CreateIntelliSenseBuilder();
                ob.Categories = CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, gdObject);
                IInputAssistantItem[] iiSpecial = ob.GetItems(string.Empty, nProjectHandle, gdObject);

                lstIntelliItems = BuildIntellisensItems(iiSpecial);
            }
            else
            {
                VisualizationContext editedContext = DeriveVisualizationContext(nProjectHandle, gdObject);
                lstIntelliItems = GetIntellisenseItemsWithAccessPath(stAccessPath, editedContext, nProjectHandle, gdObject);
                // A variable type in the match data narrows the result to identifiers whose type
                // the callback helper accepts; this filter never runs for an empty access path.
                if (matchTypeData.VariableType != null)
                {
                    
                    ICallbackHelper callbackHelper = APEnvironment.CreateCallbackHelper();
                    callbackHelper.InitAndResetFromLastCallback(matchTypeData.VariableType, matchTypeData.VarInOut);

                    var list = new List<IIntellisenseItem>();
                    // Only identifier items carry a type, so any other item kind is dropped
                    // whenever the filter is active.
                    foreach (IdentifierInfoIntellisenseItem item in lstIntelliItems.OfType<IdentifierInfoIntellisenseItem>() )
                    {
                        if (callbackHelper.TypeMatchesUsedType(item.IdentifierInfo.Type.ToString()))
                        {
                            list.Add(item);
                        }
                    }

                    lstIntelliItems = list;
                }
            }

            // Both branches produce a list because BuildIntellisensItems returns an empty list for
            // null input.
            Debug.Assert(lstIntelliItems != null);
            return lstIntelliItems;
        }

        internal static List<IIntellisenseItem> GetIntellisenseItemsWithAccessPath(string stAccessPath, VisualizationContext context, int nProjectHandle, Guid gdObject)
        {
            List<IIntellisenseItem> lstIntelliItems = null;

            IPreCompileContext pc;
            Guid gdCtx;
            if (context != null)
            {
                pc = APEnvironment.LanguageModelMgr.GetPrecompileContext(context.ApplicationGuid);
                gdCtx = context.LanguageModelContextGuid;
            }
            else
            {
                pc = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty);
                gdCtx = Guid.Empty;
            }

            bool bPlausible;
            // With a language model context the subelements come straight from that context;
            // otherwise the access path is rewritten below.
            if (gdCtx != Guid.Empty)
            {
                lstIntelliItems = BuildIntellisensItems(pc.FindSubelements(gdCtx, stAccessPath,
                                                    FindSubelementsFlags.FindIdents | FindSubelementsFlags.FindFbInstances,
                                                     out bPlausible));
            }   
            else
            {
                IMetaObjectStub iMetaDataProjec = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);
                // The object stub must exist here; a missing object makes this dereference fail.
                if (typeof(IVisualObject).IsAssignableFrom(iMetaDataProjec.ObjectType))
                {
                    /*
                     * Without a language model context the access path starts with the name of an
                     * interface variable of the visualization. Replace that name by the type of the
                     * variable so that the subelements of the type can be found.
                     */
                    IVisualInterfaceService2 visuIfSrv = APEnvironment.CreateVisualInterfaceService();
                    IMetaObject iMetaDataCurrent = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gdObject);
                    visuIfSrv.Initialize((IVisualObject)iMetaDataCurrent.Object);
                    foreach (IVisualInterfaceVariable item in visuIfSrv.GetVariables(GetVariablesRequest.None))
                    {
                        // The prefix match and replacement are case-insensitive, which also
                        // upper-cases the whole path, and Replace swaps every occurrence of the
                        // variable name, not only the leading one. Several variables can match in
                        // turn, each rewriting the already rewritten path.
                        if (stAccessPath.ToUpperInvariant().StartsWith(item.Name.ToUpperInvariant()))
                        {
                            stAccessPath = stAccessPath.ToUpperInvariant().Replace(item.Name.ToUpperInvariant(), item.Type.ToUpperInvariant());
                        }
                    }
                }
                lstIntelliItems = BuildIntellisensItems(pc.FindSubelements(gdCtx, stAccessPath,
                    FindSubelementsFlags.FindIdents | FindSubelementsFlags.FindFbInstances,
                     out bPlausible));
            }
            return lstIntelliItems;

        }

        /// <summary>
        /// Delegate implementation which can be passed to IIntellisenseItemsCallback for the IECTextEditors under the 
        /// IVisualElements (or here better: for all controls that have a IECTextEditor). It simply writes the intellisense
        /// items for a given access path to the passed arrays.
        /// - For empty access paths it provides the items of the expression categories.
        /// - For non-empty access paths it provides the subelements of the given access path.
        /// Additionally an INDEX placeholder is appended if the caller indicates that, the "Container" and "Visu"
        /// variables are appended for empty access paths if the visualization uses the parent size properties,
        /// and array dimension placeholders are appended if the current editor value accesses an array.
        /// </summary>
        [SuppressMessage("Major Code Smell", "S107:Methods should not have too many parameters", Justification = "Not possible to reduce parametes as this is a callback method.")]
        public static void GeneralIntellisenseCallbackHelper(string stAccessPath, out Icon[] icons, out string[] texts,
                                                             out string[] descriptions, out bool bIncludeKeywordsIfAppropriate,
                                                             int nProjectHandle, Guid gdObject, bool bProvideIndexPlaceholder,
                                                             string stCurrentEditorValue)
        {
            // Keywords are never offered by this helper.
            bIncludeKeywordsIfAppropriate = false;

            List<IIntellisenseItem> lstIntellisense = GetIntellisenseItems(stAccessPath, nProjectHandle, gdObject, bProvideIndexPlaceholder);

            var lstIcons = new List<Icon>(lstIntellisense.Count);
            var lstTexts = new List<string>(lstIntellisense.Count);
            var lstDescriptions = new List<string>(lstIntellisense.Count);

            for (int iIdent = 0; iIdent < lstIntellisense.Count; iIdent++)
            {
                lstIcons.Add(lstIntellisense[iIdent].Icon);
                lstTexts.Add(lstIntellisense[iIdent].Name);

                lstDescriptions.Add(lstIntellisense[iIdent].Description);
            }

            // INDEX is appended after the lookup items with no icon and no description.
            if (bProvideIndexPlaceholder)
            {
                lstIcons.Add(null);
                lstTexts.Add("INDEX");
                lstDescriptions.Add(string.Empty);
            }

            // Add containerVisuSize and VisuID items if not yet accessing a member of this variable.
            AddContainerVisuSizeIntellisenseItems(stAccessPath, nProjectHandle, gdObject, lstIcons, lstTexts, lstDescriptions);

            // Array placeholders are appended last, so their order in the list is lookup items,
            // INDEX, container items, placeholders.
            AddArrayPlaceholderIntellisenseItems(nProjectHandle, gdObject, stCurrentEditorValue, lstIcons, lstTexts, lstDescriptions);

            icons = lstIcons.ToArray();
            texts = lstTexts.ToArray();
            descriptions = lstDescriptions.ToArray();
        }

        private static void AddArrayPlaceholderIntellisenseItems(int nProjectHandle, Guid gdObject, string stCurrentEditorValue, List<Icon> lstIcons, List<string> lstTexts, List<string> lstDescriptions)
        {
            // Nothing is added unless the current editor value contains an opening bracket.
            if (string.IsNullOrEmpty(stCurrentEditorValue) || !stCurrentEditorValue.Contains("["))
            {
                return;
            }

            bool bFirstDim = false;
            bool bSecondDim = false;
            int iIndex = stCurrentEditorValue.IndexOf("[");
            // The expression before the first bracket is evaluated, e.g. "arr[$FIRSTDIM$]"
            // evaluates "arr".
            string stDecl = stCurrentEditorValue.Substring(0, iIndex);
            Guid gdAppGuid = Guid.Empty;
            // The owning application must exist; FindOwningObject returning null here would throw.
            gdAppGuid = APEnvironment.ObjectMgrUtilities.FindOwningObject(nProjectHandle, gdObject, typeof(IApplicationObject2)).ObjectGuid;

            IPreCompileContext pc;
            pc = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdAppGuid);
            IExpressionInfo expressionInfo = pc.GetExpressionInfo(gdAppGuid, stDecl);
            if (expressionInfo.Type is IArrayType)
            {
                IArrayType iArrayType = expressionInfo.Type as IArrayType;
                // A one-dimensional array yields only $FIRSTDIM$, two or more dimensions yield
                // $SECONDDIM$ as well; a third dimension gets no placeholder.
                bFirstDim = iArrayType.Dimensions.Length >= 1;
                bSecondDim = iArrayType.Dimensions.Length >= 2;
            }


            if (bFirstDim)
            {
                string stPlaceholder = "$FIRSTDIM$";
                Icon ico = APEnvironment.Engine.ResourceManager.GetIcon(typeof(InputAssistantUtilities), "PELTELOR.ElreVia.VisualElem.Resources.Placeholder.ico");
                // A placeholder already present in the value is not offered again.
                if (!stCurrentEditorValue.Contains(stPlaceholder))
                {
                    lstIcons.Add(ico);
                    lstTexts.Add(stPlaceholder);
                    lstDescriptions.Add(string.Empty);
                }

                if (bSecondDim)
                {
                    stPlaceholder = "$SECONDDIM$";
                    if (!stCurrentEditorValue.Contains(stPlaceholder))
                    {
                        lstIcons.Add(ico);
                        lstTexts.Add(stPlaceholder);
                        lstDescriptions.Add(string.Empty);
                    }
                }
            }
        }

        private static void AddContainerVisuSizeIntellisenseItems(string stAccessPath, int nProjectHandle, Guid gdObject, List<Icon> lstIcons, List<string> lstTexts, List<string> lstDescriptions)
        {
            // The property is read even for a non-empty access path, where it is then unused, so
            // the object must exist in both cases.
            IObjectProperty iprop = (APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gdObject)).GetProperty(Utilities.VisualPropertyGuid);
            if (string.IsNullOrWhiteSpace(stAccessPath))
            {
                IVisualProperty5 iVisuProp = iprop as IVisualProperty5;
                if (iVisuProp != null && iVisuProp.UseParentSizeProperties)
                {
                    lstIcons.Add(InputIcons.VarSmallIcon);
                    lstTexts.Add("Container");
                    lstDescriptions.Add(Strings.ContainerVariableDesc);

                    lstIcons.Add(InputIcons.VarSmallIcon);
                    lstTexts.Add("Visu");
                    lstDescriptions.Add(Strings.VisuVariableDesc);
                }
            }
        }
        #endregion

        // -----------------------------------------------------------------
        // Helpers
        // -----------------------------------------------------------------

        /// <summary>
        /// Allows to set a single line IEC text editor enabled or disabled.
        /// In the disabled case the selection is cleared and color schemas are adjusted
        /// else.
        /// </summary>
        /// <param name="bEnable">TRUE forenable, FALSE to disable</param>
        public static void EnableIecTextEditor(bool bEnable, ISingleLineIECTextEditor editor)
        {
            if (editor == null)
            {
                throw new ArgumentNullException("editor");
            }
            
            editor.Control.Enabled = bEnable;
            if (bEnable)
            {
                editor.BackColor = SystemColors.Window;
            }
            else
            {
                // Disabling also clears the selection by putting the caret at the start with zero
                // length.
                editor.BackColor = SystemColors.Control;
                editor.Select(0, 0);
            }
        }

        #region Event handling

        /// <summary>
        /// Event handler which is called each time a TextEditorInputAssistant button is clicked.
        /// </summary>
        ///
        /// <param name="sender">sender of the event</param>
        /// <param name="e">arguments</param>
        internal static void OnButtonClick(object sender, EventArgs e)
        {
            InputAssistantButtonInfo ba = ((Control)sender).Tag as InputAssistantButtonInfo;
            // Clicks on buttons not set up by ReplaceControlsWithSingleLineIecTextEditor7 are
            // ignored.
            if (ba == null || ba.SingleLineTextEditor == null)
            {
                return;
            }

            // Check project handle (negative indicates no context project) and 
            // whether a primary project is open
            if (ba.ProjectHandle < 0 &&
                APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return;
            }

            // final project handle and app guid
            int ncProjectHandle = ba.ProjectHandle >= 0 ? ba.ProjectHandle : APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IInputAssistantService ia = APEnvironment.CreateInputAssistantService();
            Debug.Assert(ia != null);
            string stContent = ia.Invoke(
                                         ba.SingleLineTextEditor.InputAssistantCategories,
                                         null, // no need to format indexes
                                         null,   // formatting of operands
                                         null,   // formatting of operator
                                         null,   // formatting of function calls
                                         null,   // formatting declaration
                                         ncProjectHandle,
                                         ba.ApplicationGuid,
                                         (Control)sender // pass sender as parent form for the input assistant dialog
                                         );
                                            
            ISingleLineIECTextEditor control = ba.SingleLineTextEditor;
            // A null result means the dialog was cancelled, so the text stays unchanged but focus
            // still returns to the editor.
            if (stContent != null)
            {
                // append or replace chosen item text
                if (control.SelectionLength == 0 || control.SelectionStart < 0)
                {
                    // append at the end of the current text
                    control.Text = control.Text + stContent;
                    control.Select(control.Text.Length, 0);
                }
                else
                {
                    // replace selected content
                    control.Text = control.Text.Substring(0, control.SelectionStart) + stContent + control.Text.Substring(control.SelectionStart + control.SelectionLength);

                    // move the cursor just after the inserted/replaced 
                    control.Select(control.SelectionStart, stContent.Length);
                }
            }

            control.Control.Focus();
        }

        #endregion

        // -------------------------------------------
        // private methods
        // 

        /// <summary>
        /// Internal helper used by ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject to derive
        /// the project handle and app guid for intellisense from a project handle and a guid of an object
        /// within this project. The given project handle and the guid of the parent of the given object
        /// are used; if the object cannot be found, -1 and an empty guid are returned.
        /// </summary>
        public static void GetIntellisenseContext(int nProjectHandleToTry, Guid gdChildObjectToTry, out int nProjectHandleIntelli, out Guid gdAppIntelli)
        {
            // Defaults returned when the object lookup throws, matching the no-context values used
            // by OnButtonClick.
            nProjectHandleIntelli = -1;
            gdAppIntelli = Guid.Empty;
            try
            {
                // get parent
                IMetaObjectStub parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandleToTry, gdChildObjectToTry);

                nProjectHandleIntelli = nProjectHandleToTry;

                // The parent of the given object is used as the application guid, so this is only
                // right when the object sits directly below the application.
                gdAppIntelli = parentStub.ParentObjectGuid;
            }
            catch
            {
            }
        }

        private static List<IIntellisenseItem> BuildIntellisensItems(IIdentifierInfo[] iis)
        {
            if (iis == null)
            {
                return new List<IIntellisenseItem>();
            }

            var lstIntelliItems = new List<IIntellisenseItem>(iis.Length);
            foreach (var item in iis)
            {
                lstIntelliItems.Add(new IdentifierInfoIntellisenseItem(item));
            }

            return lstIntelliItems;
        }

        private static List<IIntellisenseItem> BuildIntellisensItems(IInputAssistantItem[] ias)
        {
            if (ias == null)
            {
                return new List<IIntellisenseItem>();
            }

            var lstIntelliItems = new List<IIntellisenseItem>(ias.Length);
            foreach (var item in ias)
            {
                // The cast throws when an item does not implement IInputAssistantItem2.
                lstIntelliItems.Add(new InputAssistantItemIntellisenseItem((IInputAssistantItem2)item));
            }

            return lstIntelliItems;
        }

        /// <summary>
        /// Delegate implementation which can be passed to IIntellisenseItemsCallback for the IECTextEditors under the 
        /// IVisualElements (or here better: for all controls that have a IECTextEditor). It simply writes the intellisense
        /// items for a given access path to the passed arrays. For the given categories only.
        /// In the simplest case this can be done by implementing a callback like
        /// e.g.
        /// void OnIntellisenseCallback(out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        /// {
        ///     InputAssistantUtilities.GeneralIntellisenseCallbackHelperForSpecificCategory((String)m_SingleLineIecEdit.Tag, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate,
        ///                                                            ProjectHandle,
        ///                                                            ObjectGuid,
        ///                                                            false,
        ///                                                            new IInputAssistantCategory[] {m_Category});
        /// }
        /// </summary>
        public static void GeneralIntellisenseCallbackHelperForSpecificCategory(string stAccessPath, out Icon[] icons, out string[] texts,
                                                                                out string[] descriptions, out bool bIncludeKeywordsIfAppropriate,
                                                                                int nProjectHandle, Guid gdObject, bool bProvideIndexPlaceholder,
                                                                                IInputAssistantCategory[] categories)
        {
            bIncludeKeywordsIfAppropriate = false;
            // All three arrays stay null when the builder returns no items, so callers must handle
            // null rather than empty arrays.
            icons = null;
            texts = null;
            descriptions = null;

            IIntelliSenseBuilder ob = APEnvironment.CreateIntelliSenseBuilder();
            ob.Categories = categories;

            IInputAssistantItem[] items = ob.GetItems(stAccessPath, nProjectHandle, gdObject);

            if (items != null)
            {
                var lstIcons = new List<Icon>(items.Length);
                var lstTexts = new List<string>(items.Length);
                var lstDescriptions = new List<string>(items.Length);

                // add current intellisense items
                for (int iIdent = 0; iIdent < items.Length; iIdent++)
                {
                    lstIcons.Add(items[iIdent].Icon);
                    lstTexts.Add(items[iIdent].Name);

                    // Add comment
                    string stComment = string.Empty;
                    IInputAssistantItem2 iAssistanceItem = items[iIdent] as IInputAssistantItem2;
                    // A missing comment becomes an empty description so the three arrays stay the
                    // same length.
                    if (iAssistanceItem != null && iAssistanceItem.Comment != null)
                    {
                        stComment = iAssistanceItem.Comment;
                    }
                    lstDescriptions.Add(stComment);
                }

                icons = lstIcons.ToArray();
                texts = lstTexts.ToArray();
                descriptions = lstDescriptions.ToArray();
            }
        }

        /// <summary>
        /// FillLibraryCategory with all available Library entries with UnitConversion. It means Library entry with UnitConversion can be used in conversion of one type to another.
        /// </summary>
        public static IInputAssistantCategory[] FillConversionCategory(int nProjectHandle, Guid objectGuid)
        {
            var items = new List<IInputAssistantCategory>();
            // Without a primary project there is no category at all, and null is returned rather
            // than an empty array.
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return null;
            }
            
            //get the selected application
            Guid appGuid = Guid.Empty;
            // When the object has no owning device and belongs to the primary project, the active
            // application is used instead.
            if (objectGuid != Guid.Empty
                && Common.GetDeviceGuid(nProjectHandle, objectGuid, out appGuid) == Guid.Empty
                && nProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
            {
               appGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
            }

            //Get UC objects
            IUnitConversionInputAssistantCategory uc = null;
            if (appGuid != Guid.Empty)
            {
                // With an application, its direct unit conversion children and the top-level unit
                // conversion objects of the project are listed; an object that is both may appear
                // twice.
                foreach (Guid UCGuid in APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, appGuid).SubObjectGuids)
                {
                    IMetaObjectStub iChildObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, UCGuid);

                    if (typeof(IUnitConversionObject).IsAssignableFrom(iChildObj.ObjectType))
                    {
                        uc = APEnvironment.CreateAvailableUnitConversionsInputAssistantCategory();
                        uc.SetObjectData(iChildObj.ProjectHandle, iChildObj.ObjectGuid, iChildObj.Name);
                        items.Add(uc);
                    }
                }
                foreach (Guid UCGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
                {
                    IMetaObjectStub iChildObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, UCGuid);
                    if ((iChildObj.ParentObjectGuid == Guid.Empty)
                        && typeof(IUnitConversionObject).IsAssignableFrom(iChildObj.ObjectType))
                    {
                        uc = APEnvironment.CreateAvailableUnitConversionsInputAssistantCategory();
                        uc.SetObjectData(iChildObj.ProjectHandle, iChildObj.ObjectGuid, iChildObj.Name);
                        items.Add(uc);
                    }
                }
            }
            else
            {
                // Without an application every unit conversion object in the project is listed, at
                // any depth.
                foreach (Guid UCGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
                {
                    IMetaObjectStub iChildObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, UCGuid);
                    
                    if (typeof(IUnitConversionObject).IsAssignableFrom(iChildObj.ObjectType))
                    {
                        uc = APEnvironment.CreateAvailableUnitConversionsInputAssistantCategory();
                        uc.SetObjectData(iChildObj.ProjectHandle, iChildObj.ObjectGuid, iChildObj.Name);
                        items.Add(uc);
                    }
                }
            }

            //Library UnitConversion Objects
            foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
            {
                // Objects of other open projects are listed only when they are top-level, and
                // their names are prefixed by the project id.
                if (proj.Handle != nProjectHandle)
                {
                    foreach (Guid UCGuid in APEnvironment.ObjectMgr.GetAllObjects(proj.Handle))
                    {
                        IMetaObjectStub iChildObj = APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, UCGuid);

                        // If it is a top object of TUCobject create category
                        if ((iChildObj.ParentObjectGuid == Guid.Empty)
                            && typeof(IUnitConversionObject).IsAssignableFrom(iChildObj.ObjectType))
                        {
                            uc = APEnvironment.CreateAvailableUnitConversionsInputAssistantCategory();
                            string strLibname = MakeCategorynameForLib(proj.Id, iChildObj.Name);
                            uc.SetObjectData(iChildObj.ProjectHandle, iChildObj.ObjectGuid, strLibname);
                            items.Add(uc);
                        }
                    }
                }
            }

            // Null rather than an empty array is returned when nothing was found.
            if (items.Count > 0)
            {
                return items.ToArray();
            }
            return null;
        }

        /// <summary>
        /// FillDateTimeCategory with all available DateTimeCategory entries. It means items with DateTime can be used in programming environment.
        /// </summary>
        public static IInputAssistantCategory[] FillDateTimeCategory()
        {
            IInputAssistantCategory[] iacarrDateTime = new IInputAssistantCategory[1];
            IInputAssistantCategory categoryDateTime = APEnvironment.CreateAvailableDateTimeInputAssistantCategory();
            iacarrDateTime[0] = categoryDateTime;
            return iacarrDateTime;
        }


        private static string MakeCategorynameForLib(string Id, string Name)
        {
            // Only the part of the id before the first comma is used, e.g. id "Lib, 1.0" and name
            // "UC" give "Lib.UC"; an id whose first part is empty gives just the name.
            string[] str = Id.Split(',');
            if (str != null && !string.IsNullOrEmpty(str[0]))
            {
                return string.Format("{0}.{1}", str[0], Name);
            }
            return Name;
        }

        /// <summary>
        /// This function gets the application Guid of given Element.
        /// </summary>
        public static Guid GetApplicationGuid(int nProjectHandle, Guid objectGuid)
        {
            // A negative handle or empty guid means no context, so no application is searched.
            if (nProjectHandle < 0 || objectGuid == Guid.Empty)
            {
                return Guid.Empty;
            }

            IMetaObjectStub imetaobj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            // Walks up the parent chain until an application object is found or the top level is
            // reached; reaching the top returns an empty guid.
            while (imetaobj != null)
            {
                if (typeof(IApplicationObject).IsAssignableFrom(imetaobj.ObjectType))
                {
                    return imetaobj.ObjectGuid;
                }
                else if (imetaobj.ParentObjectGuid == Guid.Empty)
                {
                    break;
                }
                else
                {
                    imetaobj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, imetaobj.ParentObjectGuid);
                }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Wraps an identifier from the language model so that its type stays reachable for the
        /// type filter in GetIntellisenseItems.
        /// </summary>
        internal class IdentifierInfoIntellisenseItem : IIntellisenseItem
        {
            private IIdentifierInfo _identInfo;

            public IdentifierInfoIntellisenseItem(IIdentifierInfo ident)
            {
                if (ident == null)
                {
                    throw new ArgumentNullException("ident");
                }

                _identInfo = ident;
            }

            public string Name
            {
                get
                {
                    return _identInfo.Name;
                }
            }

            public string Description
            {
                get
                {
                    // A null comment becomes an empty string so descriptions are never null.
                    if (_identInfo.Comment == null)
                    {
                        return string.Empty;
                    }

                    return _identInfo.Comment;
                }
            }

            public Icon Icon
            {
                get
                {
                    return IconHelper.GetIcon(_identInfo);
                }
            }

            internal IIdentifierInfo IdentifierInfo
            {
                get
                {
                    return _identInfo;
                }
            }
        }

        private class InputAssistantItemIntellisenseItem : IIntellisenseItem
        {
            private IInputAssistantItem2 _item;
            public InputAssistantItemIntellisenseItem(IInputAssistantItem2 item)
            {
                if (item == null)
                {
                    throw new ArgumentNullException("item");
                }

                _item = item;
            }

            public string Name
            {
                get
                {
                    return _item.Name;
                }
            }

            public string Description
            {
                get
                {
                    if (_item.Comment == null)
                    {
                        return string.Empty;
                    }

                    return _item.Comment;
                }
            }
            public Icon Icon
            {
                get
                {
                    return _item.Icon;
                }
            }
        }

        internal interface IIntellisenseItem
        {
            string Name
            {
                get;
            }

            string Description
            {
                get;
            }

            Icon Icon
            {
                get;
            }
        }

        /// <summary>
        /// Collect the available textlist asset for textlist inputassistant category.
        /// </summary>
        public static List<IInputAssistantCategory> CollectTextListInputAssistantCategory(int projectHandle, Guid appGuid, TextListSearchFilter filter)
        {
            var availableTextLists = new List<IInputAssistantCategory>();
            // Namespace prefixes are looked up per project id; a project without an entry gets a
            // single empty prefix, i.e. the bare text list name.
            Dictionary<string, IList<string>> projectNamespaceTable = NamespacesCache.GetNamespacesTable(appGuid);

            IEnumerable<IMetaObjectStub> textlists = TextLibSearcher.GetAllTextLists(projectHandle, appGuid, filter);

            var textListNames = new Hashtable();
            foreach (var item in textlists)
            {
                IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(item.ProjectHandle);
                IList<string> namespaces;
                if (!projectNamespaceTable.TryGetValue(project.Id, out namespaces))
                {
                    namespaces = new List<string>() { string.Empty };
                }
                foreach (string nsPrefix in namespaces)
                {
                    string textListInputAssistantName = item.Name;
                    if (!string.IsNullOrWhiteSpace(nsPrefix))
                    {
                        textListInputAssistantName = nsPrefix + "." + textListInputAssistantName;
                    }
                    // The first text list to use a given name wins; later text lists with the same
                    // qualified name are skipped.
                    if (!textListNames.ContainsKey(textListInputAssistantName))
                    {
                        availableTextLists.Add(new AvailableTextListsInputAssistantCategory(item.ProjectHandle,
                                                                                            item.ObjectGuid,
                                                                                            textListInputAssistantName
                                                                                            ));
                        textListNames.Add(textListInputAssistantName, "");
                    }
                }
            }

            return availableTextLists;
        }
    }
}
