/*
 * Maps each visual element's instance name to a slot in an array variable for its type, and
 * produces the declarations for those arrays. The constructor walks the flat element list once. It
 * groups names by lowercased type name and gives each new name the next index in its type's list.
 * A repeated name gets no slot and adds a compile error message instead. AddDeclarations then
 * declares one array per collected type, sized by that type's list, and GetArrayInstanceName
 * rewrites names to their array element.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using PELTELOR.ElreVia.VisualElem;
using System.Diagnostics;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
    public class ElementInstanceNameHelper_Textual : IInstanceNameHelper
    {
        /// <summary>
        /// Maps an instance name, compared case-sensitively, to its array element text, such as
        /// "_button[1]".
        /// </summary>
        private Dictionary<string, string> _dictArrayInstanceName = new Dictionary<string,string>();
        /// <summary>
        /// Maps a lowercased type name to the instance names given slots of that type, in list
        /// order, so a name's position is its array index.
        /// </summary>
        private Dictionary<string, List<string>> _dictVisualElemTypeList = new Dictionary<string, List<string>>();
        private List<string> _lstErrorMessages = new List<string>();
        public ElementInstanceNameHelper_Textual(FlatVisualElementList visualElemList)
        {
            if (visualElemList == null)
            {
                throw new ArgumentNullException("visualElemList");
            }

            List<string> lstCurrentInstanceNames = null;
            for (int iIdx = 0; iIdx < visualElemList.Count; iIdx++)
            {
                IVisualElem iVisualElem = visualElemList[iIdx].Element;
                string stTypeName = iVisualElem.TypeName.ToLowerInvariant();
                Debug.Assert(stTypeName != null && stTypeName.Length > 0);

                // The type key is registered even when the current element turns out to be a
                // duplicate.
                if (_dictVisualElemTypeList.ContainsKey(stTypeName))
                {
                    lstCurrentInstanceNames = _dictVisualElemTypeList[stTypeName];
                }
                else
                {
                    lstCurrentInstanceNames = new List<string>();
                    _dictVisualElemTypeList.Add(stTypeName, lstCurrentInstanceNames);
                }
                string stInstanceName = iVisualElem.InstanceName;
                if(_dictArrayInstanceName.ContainsKey(stInstanceName))
                {
                    // Searches from the start, ignoring case, for the first element carrying this
                    // name; that index goes into the message and stays 0 if none matches.
                    int iFirst = 0;
                    for (int i = 0; i < visualElemList.Count; i++)
                    {
                        if (string.Compare(visualElemList[i].Element.InstanceName, stInstanceName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            iFirst = i;
                            break;
                        }
                    }
                    visualElemList[iIdx].ElementIndexAll = iIdx;
                    AddDuplicateInstanceNameError(stInstanceName, iFirst, visualElemList[iIdx].ElementIndexOrID);
                }
                else
                {
                    lstCurrentInstanceNames.Add(stInstanceName);
                    // Example: elements Button "a", Lamp "c", Button "b" give "_button[0]",
                    // "_lamp[0]" and "_button[1]".
                    _dictArrayInstanceName.Add(stInstanceName, string.Format("_{0}[{1}]", stTypeName, lstCurrentInstanceNames.Count - 1));
                }
            }
        }

        private void AddDuplicateInstanceNameError(string stInstanceName, int iFirst, VisualElemIndexOrID iCurrent)
        {
            VisualSourcePosition sourcePosition = VisualSourcePosition.GetCompilePositionForElement(iCurrent);
            string stErrorMessage = string.Format(Strings.DuplicateInstanceNameFound_Error, stInstanceName, iFirst);
            // Doubled braces yield literal braces, so the result reads {error '...' show_compile}.
            string stFullMessage = string.Format("{{error '{0}' show_compile}}", stErrorMessage);
            string stTotal = string.Format("{0}\n{1}", sourcePosition.PositionPragma, stFullMessage);
            _lstErrorMessages.Add(stTotal);
        }

        //transform element type (lowercase) to the corresponding variable (_type) 
        private string GetDeclarationVar(string stType, List<string> visualElementTypeList)
        {
            return string.Format("_{0}", stType);
        }

        //transform element type (lowercase) to the corresponding array typename (ARRAY [0..x] OF type)                    
        private string GetDeclarationType(string stType, List<string> visualElementTypeList)
        {                        
            // With two names collected for button, this yields "ARRAY [0..1] OF button".
            return string.Format("ARRAY [0..{0}] OF {1}", visualElementTypeList.Count - 1, stType);
        }

        public void AddDeclarations(DeclarationHelper decl)
        {
            foreach (string stType in _dictVisualElemTypeList.Keys)
            {
                // When this flag is set, the variable is declared through a VarInfo with an empty
                // initial value and the no-copy attribute; otherwise only type and name are
                // passed.
                if (CompilerVersions.GE_V34_4)
                {
                    VarInfo varInfo = VarInfo.Create();
                    varInfo.vartype = Operator.Var;
                    varInfo.type = GetDeclarationType(stType, _dictVisualElemTypeList[stType]);
                    varInfo.name = GetDeclarationVar(stType, _dictVisualElemTypeList[stType]);
                    varInfo.InitValueString = ""; // suppress output of ":="
                    if (CompilerVersions.GE_V34_4)
                    {
                        varInfo.AddAttribute(CompileAttributes.ATTRIBUTE_NO_COPY);
                    }
                    decl.AddVariable(varInfo);
                }
                else
                {
                    decl.AddVariable(GetDeclarationType(stType, _dictVisualElemTypeList[stType]), GetDeclarationVar(stType, _dictVisualElemTypeList[stType]));
                }
            }
        }

        /// <summary>
        /// Returns the array element text for a name recorded by the constructor, or the name
        /// unchanged when it has no slot, as with duplicates and unknown names.
        /// </summary>
        public string GetArrayInstanceName(string stInstanceName)
        {
            if(_dictArrayInstanceName.ContainsKey(stInstanceName))
            {
                return _dictArrayInstanceName[stInstanceName];
            }
            return stInstanceName;
        }

        public string[] ErrorMessages
        {
            // Returns a new array, so callers cannot change the internal list through it.
            get { return _lstErrorMessages.ToArray(); }
        }

        public bool HasErrors
        {
            get { return _lstErrorMessages.Count > 0; }
        }
    }
}
