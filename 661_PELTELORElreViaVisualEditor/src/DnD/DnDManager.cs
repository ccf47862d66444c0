/*
 * Decides whether a visual element accepts a drag-and-drop and turns the dropped text into an
 * undoable action. ValidateDraggedValue runs a chain of checks: the text must be an identifier;
 * the drag must carry editor selection data; the source object must share an application with the
 * visualization; a source POU with a textual interface must be a function or function block. When
 * the source is a different object, the text is qualified with that object's name. SupportsDnD and
 * ModifyElement look the element up in a cache of installed element identifications keyed by name
 * and type. The cache is filled on first use and refilled when the active profile changes.
 * ModifyElement then writes the value into the property named by the DragDropTarget attribute, or
 * delegates to the IDragDropHandler whose guid is in the DragDropHandler attribute.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElem;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor.DnD
{
    internal sealed class DnDManager
    {
        /// <summary>
        /// Created on first access to Instance; that creation has no locking.
        /// </summary>
        private static DnDManager s_Instance;

        /// <summary>
        /// Key = Name+TypeName, Value = IVisualElementIdentification
        /// </summary>
        private Dictionary<string, IVisualElementIdentification> _htVisuElementsOfCurrentProfile;

        /// <summary>
        /// Null until the first lookup; once set, the cache has been filled and the profile-change
        /// handler is subscribed.
        /// </summary>
        private IVisualizationProfileManager _visualizationProfileManager;
		
		private DnDManager()
        {
		}

        internal static DnDManager Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new DnDManager();
                }

                return s_Instance;
            }
        }

        /// <summary>
        /// True when the scanner's Match call for an identifier token returns a count greater than
        /// zero.
        /// </summary>
        private bool IsIdentifier(string stString)
        {
            PELTELOR.ElreVia.Core.LanguageModel.IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stString, true, true, true, true);
            PELTELOR.ElreVia.Core.LanguageModel.IToken tokenIdentifier = null;
            bool bIdentifier = (scanner.Match(PELTELOR.ElreVia.Core.LanguageModel.TokenType.Ident, true, out tokenIdentifier) > 0);
            return bIdentifier;
        }

        /// <summary>
        /// Each check runs only if the previous ones passed, so the first failure shows exactly one
        /// error message and the remaining checks are skipped. On success the ref string may have
        /// been rewritten with a qualifying prefix.
        /// </summary>
        internal bool ValidateDraggedValue(IDataObject dataObject, IMetaObject moVisu, ref string stStringFromDataObject)
        {
            bool bValid = true;

            //**********************************************************
            // checken ob ein einfacher Bezeichner im Drag&Drop-String enthalten ist
            if (bValid)
            {
                bValid = IsIdentifier(stStringFromDataObject);
                if (!bValid)
                {
                    APEnvironment.MessageService.Error(Strings.DragDropNoIdentfier_Error, "DragDropNoIdentfier");
                }
            }
            
            // These defaults are used only if no selection data is parsed, and in that case bValid
            // is false and they are never read.
            int iAPEditorSelectionDataEditorHashCode = -1;
            Guid guidAPEditorSelectionDataMetaObjectGuid = Guid.Empty;
            if (bValid)
            {
                // Reset to false so that only recognised selection data can make the drop valid.
                bValid = false;
            	// Besondere Selektionen irgendeines Editors
            	// (hier von der ST-Einstiegsmaske bzw. vom Editor von textuellen POUs)
            	if(dataObject.GetDataPresent("AP_EditorSelectionData"))
            	{
            		string st = (string) dataObject.GetData("AP_EditorSelectionData");
            		if(!string.IsNullOrEmpty(st))
            		{
            			// The first field is read as the editor hash code and the second as the
            			// object guid, with any further fields ignored; for "42;<guid>;x" the
            			// values are 42 and that guid. Int32.Parse and the Guid constructor throw
            			// on malformed fields instead of returning false.
            			string[] stSplit = st.Split(new char[] { ';' });
            			if(stSplit != null && stSplit.Length != 0)
            			{
			            	bValid = true;		// tolerant sein gegenüber neuen Data-Inhalten
            				
            				iAPEditorSelectionDataEditorHashCode = Int32.Parse(stSplit[0]);
            				guidAPEditorSelectionDataMetaObjectGuid = new Guid(stSplit[1]);
            			}
            		}
            	}
		    	
            	if(!bValid)
            	{
        			APEnvironment.MessageService.Error(Strings.DragDropUnknownData_Error, "DragDropUnknownData");
            	}
            }

            IMetaObject moAPEditorSelectionData = null;
            if (bValid)
            {
                // Opens the source object for reading using the parsed editor hash code and guid.
                moAPEditorSelectionData = APEnvironment.ObjectMgr.GetObjectToRead(iAPEditorSelectionDataEditorHashCode, guidAPEditorSelectionDataMetaObjectGuid);

                // Requires the visualization and the source object to lie under the same
                // IApplicationObject.
                bValid = APEnvironment.ObjectMgrUtilities.HaveSameParent(moVisu, moAPEditorSelectionData, typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject));
                if (!bValid)
                {
                    APEnvironment.MessageService.Error(Strings.DragDropNotWithinApplication_Error,"DragDropNotWithinApplication");
                }
            }
            
            if (bValid)
            {
                // Only a POU whose interface is a textual declaration is parsed. Other objects,
                // and POUs with any other interface, keep bValid true; only a parsed signature
                // that is missing, or that is neither FUNCTION nor FUNCTIONBLOCK, rejects the
                // drop.
                if (typeof(PELTELOR.ElreVia.POUObject.IPOUObject).IsAssignableFrom(moAPEditorSelectionData.Object.GetType()))
                {
                    PELTELOR.ElreVia.POUObject.IPOUObject pouObject = (PELTELOR.ElreVia.POUObject.IPOUObject)moAPEditorSelectionData.Object;
                    if (pouObject.Interface is PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject)
                    {
                    	string stText = ((PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject)pouObject.Interface).TextDocument.Text;
                        PELTELOR.ElreVia.Core.LanguageModel.IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, false, false, false, false);
                        PELTELOR.ElreVia.Core.LanguageModel.IParser3 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as PELTELOR.ElreVia.Core.LanguageModel.IParser3;
                        PELTELOR.ElreVia.Core.LanguageModel.ISignature sig = parser.ParseInterface();
                        bValid = (sig != null && (PELTELOR.ElreVia.Core.LanguageModel.Operator.FUNCTION == sig.POUType || PELTELOR.ElreVia.Core.LanguageModel.Operator.FUNCTIONBLOCK == sig.POUType));
                    }
                }
                if(bValid)
                {
                	// Qualifies the name when the source is not the visualization itself; dropping
                	// "speed" from an object named "FB_Motor" gives "FB_Motor.speed".
                	if (moVisu.ObjectGuid != moAPEditorSelectionData.ObjectGuid)
                    {
                        stStringFromDataObject = moAPEditorSelectionData.Name + "." + stStringFromDataObject;
                    }
                }
                else
                {
                    APEnvironment.MessageService.Error(Strings.DragDropInvalidPOUType_Error, "DragDropInvalidPOUType");
                }
            }
            return bValid;
        }

        /// <summary>
        /// True only when the element's cached identification is an IVisualElementIdentification5
        /// carrying either attribute. Elements missing from the cache, or older identification
        /// interfaces, give false.
        /// </summary>
        internal bool SupportsDnD(IVisualElem elem)
        {
            bool bResult = false;

            DetermineAllVisuElementsOfCurrentProfile();

            string stKey = this.GetVisuElementHashtableKey(elem.ElementName, elem.TypeName);
            IVisualElementIdentification visuElem_Hash = null;
            if (_htVisuElementsOfCurrentProfile.TryGetValue(stKey, out visuElem_Hash))
            {
                IVisualElementIdentification5 elementIdentification5 = visuElem_Hash as IVisualElementIdentification5;
                if(elementIdentification5 != null)
                {
                    if (elementIdentification5.HasAttribute("DragDropTarget"))
                    {
                        bResult = true;
                    }
                    else if (elementIdentification5.HasAttribute("DragDropHandler"))
                    {
                        bResult = true;
                    }
                }
            }

            return bResult;
        }

        /// <summary>
        /// Returns null when the element is not in the cache, has neither attribute, or its handler
        /// cannot be created. When both attributes are present, the handler branch runs second and
        /// its action replaces the property action.
        /// </summary>
        internal IUndoableAction ModifyElement(VisualEditor editor, IVisualElem elem, string stValue)
        {
            IUndoableAction action = null;

            DetermineAllVisuElementsOfCurrentProfile();

            string stKey = this.GetVisuElementHashtableKey(elem.ElementName, elem.TypeName);
            IVisualElementIdentification visuElem_Hash = null;
            if (_htVisuElementsOfCurrentProfile.TryGetValue(stKey, out visuElem_Hash))
            {
                bool bFound = false;

                IVisualElementIdentification5 visuElem5 = visuElem_Hash as IVisualElementIdentification5;
                if (visuElem5 != null)
                {
                    if (visuElem5.HasAttribute("DragDropTarget"))
                    {
                        bFound = true;
                        string stPropertyPath = visuElem5.GetAttributeValue("DragDropTarget");
                        List<string> lstPropertyPaths = new List<string>();
                        List<string> lstValues = new List<string>();
                        lstPropertyPaths.Add(stPropertyPath);
                        lstValues.Add(stValue);
                        // The optional format-string property is set to "%s" only while it is
                        // empty, so an existing format is kept. Because both paths go into one
                        // action, they are undone together.
                        string stFormatStringPath = visuElem5.GetAttributeValue("DragDropTargetFormatString");
                        if (!string.IsNullOrEmpty(stFormatStringPath))
                        {
                            if (!ExistsValue(elem, stFormatStringPath))
                            {
                                lstPropertyPaths.Add(stFormatStringPath);
                                lstValues.Add("%s");
                            }
                        }

                        action = new ModifyVisualElemPropertiesAction(editor, elem, lstPropertyPaths.ToArray(), lstValues.ToArray());
                    }
                    if (visuElem5.HasAttribute("DragDropHandler"))
                    {
                        bFound = true;
                        string ststrGuidDragDropHandler = visuElem5.GetAttributeValue("DragDropHandler");

                        // The attribute holds the guid without braces, so braces are added before
                        // parsing; a malformed value makes the Guid constructor throw.
                        IDragDropHandler dragDrophandler = APEnvironment.TryCreateDragDropHandler(new Guid("{" + ststrGuidDragDropHandler + "}"));
                        if(dragDrophandler == null)
                        {
                            string stMessage =
                                string.Format
                                (
                                    Strings.DragDropNoIDragDropHandler_Message,
                                    ststrGuidDragDropHandler
                                );
                            APEnvironment.MessageService.Error(stMessage, "VisualElem_NoIPropertyViewEditorFactory_Message");
                        }
                        else
                        {
                            action = dragDrophandler.HandleDropped(editor, elem, stValue);
                        }
                    }
                }
                // The unsupported-element error appears only for a cached element without either
                // attribute; an uncached element returns null with no message.
                if(!bFound)
                {
                    APEnvironment.MessageService.Error(Strings.DragDropUnsupportedElement_Error, "DragDropUnsupportedElement");
                }
            }

            return action;
        }

        /// <summary>
        /// True only if the member exists and its value converts to a non-empty string; a missing
        /// member, a null value or "" all give false.
        /// </summary>
        private bool ExistsValue(IVisualElem elem, string stCompletePath)
        {
            bool bExists = false;
            IVisualElemMember member = elem.GetVisualElemMember(stCompletePath);
            if (member == null)
            {
                bExists = false;
            }
            else
            {
                if (member.Value == null)
                {
                    bExists = false;
                }
                else
                {
                    if (string.IsNullOrEmpty(Convert.ToString(member.Value)))
                    {
                        bExists = false;
                    }
                    else
                    {
                        bExists = true;
                    }
                }
            }
            return bExists;
        }

        /// <summary>
        /// Subscribes and fills the cache only on the first call; after that, refreshing relies on
        /// the profile-change event.
        /// </summary>
        private void DetermineAllVisuElementsOfCurrentProfile()
        {
            if (_visualizationProfileManager == null)
            {
                _visualizationProfileManager = APEnvironment.VisualProfileMgr;
                _visualizationProfileManager.AfterActiveProfileChanged += new VisualizationProfileChangedEventHandler(OnActiveVisuProfileChanged);
                FillVisuElementsHashtable();
            }
        }

        /// <summary>
        /// If the repository reports no installed elements, the existing cache is left untouched
        /// and may still be null. Dictionary.Add throws if two elements share the same name and
        /// type.
        /// </summary>
        private void FillVisuElementsHashtable()
        {
            if (APEnvironment.VisualElementRepository.AllInstalledElements != null)
            {
                IVisualElementIdentification[] visuElems = APEnvironment.VisualElementRepository.AllInstalledElements;
                if (_htVisuElementsOfCurrentProfile == null)
                {
                    _htVisuElementsOfCurrentProfile = new Dictionary<string, IVisualElementIdentification>();
                }
                else
                {
                    _htVisuElementsOfCurrentProfile.Clear();
                }
                if(visuElems != null)
                {
                    foreach (IVisualElementIdentification visuElem in visuElems)
                    {
                        _htVisuElementsOfCurrentProfile.Add(GetVisuElementHashtableKey(visuElem.Name, visuElem.TypeName), visuElem);
                    }
                }
            }
        }

        private void OnActiveVisuProfileChanged(object sender, VisualizationProfileChangedEventArgs e)
        {
            FillVisuElementsHashtable();
        } 

        /// <summary>
        /// Joins name and type with a tab, so ("Lamp", "Basic") becomes "Lamp\tBasic".
        /// </summary>
        private string GetVisuElementHashtableKey(string stName, string stTypeName)
        {
            return string.Format("{0}\t{1}", stName, stTypeName);
        }
    }
}
