using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualElemRepository;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Manages local variables of generated visualization code, that have a name one can reference in STEditor code.
    /// Can add these local variables to POUs, check for duplicate local instance variables, and translate local instance variable names
    /// to something that can be used by the code of the Textual Editor in FBD/CFC and LD.
    /// </summary>
    public class ElementInstanceNameHelper : IInstanceNameHelper
    {
        private LanguageModelHelper _lmHelp;

        /// <summary>
        /// Maps each instance name to its array access, both as text and as an expression.
        /// </summary>
        private Dictionary<string, KeyValuePair<string,IExpression>> _dictInstanceName2ArrayAccess =
            new Dictionary<string, KeyValuePair<string,IExpression>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// The case-insensitive sorted keys fix the order of the generated array declarations per
        /// type.
        /// </summary>
        private SortedDictionary<string, List<string>> _dictVisualElemTypeList = new SortedDictionary<string,List<string>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Contains error statements resulting from collecting instance names and detecting duplicate instance names.
        /// </summary>
        private List<IStatement> _errors = new List<IStatement>(); 
        
        public ElementInstanceNameHelper(LanguageModelHelper lmHelp, FlatVisualElementList visualElemList)
        {
            if (lmHelp == null)
                throw new ArgumentNullException("lmHelp");
            if (visualElemList == null)
                throw new ArgumentNullException("visualElemList");

            _lmHelp = lmHelp;
            // Native elements share one counter across all their types, so they all index into the
            // single _nativeelements array.
            int iNativeElemID = 0;
            for (int i = 0; i < visualElemList.Count; i++)
            {
                VisualElem.IVisualElem ive = visualElemList[i].Element;
                // The type is lowered, so array names such as _visufbgroup do not depend on the
                // casing of the type name.
                string type = ive.TypeName.ToLowerInvariant();
                IVisualElementIdentification iVEI = APEnvironment.VisualElementRepository?.FindInstalledElement(ive.TypeName);
                if (iVEI is IVisualElementIdentification5 iVEI5 && iVEI5.HasAttribute("NativeElement"))
                {
                    type = "nativeelements";
                    // A duplicate gets an error and no index, so the array sizes count only unique
                    // names.
                    if (_dictInstanceName2ArrayAccess.ContainsKey(ive.InstanceName))
                    {
                        HandleDuplicateInstance(visualElemList, i, ive);
                        continue;
                    }
                    // Example: the third native element becomes "_nativeelements[2]".
                    string stArrayExpr = string.Format("_{0}[{1}]", type, iNativeElemID); // generate index with string.Format to assure using '[' and not '('
                    IExpression indexIdent = _lmHelp.CreateLiteralArrayAccess("_" + type, iNativeElemID);
                    _dictInstanceName2ArrayAccess.Add(ive.InstanceName, new KeyValuePair<string, IExpression>(stArrayExpr, indexIdent));
                    iNativeElemID++;
                    continue;
                }

                Debug.Assert(!string.IsNullOrEmpty(type), "!string.IsNullOrEmpty(type)");
                if (Utilities.GenerateOverlayVisu && type.Equals("visufbgroup", System.StringComparison.OrdinalIgnoreCase) && Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 14, 0))
                    type = "visufbgroupoverlay";
                List<string> visualElementTypeList = null;
                // The type list is created before the duplicate check, so a type whose only
                // elements are duplicates still gets an entry with Count 0. GetDeclarationType
                // would then write ARRAY [0..-1].
                if (!_dictVisualElemTypeList.TryGetValue(type, out visualElementTypeList))
                {
                    visualElementTypeList = new List<string>();
                    _dictVisualElemTypeList.Add(type, visualElementTypeList);
                }
                // The lookup here is case-insensitive, like the search in HandleDuplicateInstance.
                if (_dictInstanceName2ArrayAccess.ContainsKey(ive.InstanceName))
                {
                    HandleDuplicateInstance(visualElemList, i, ive);
                    continue;
                }
                visualElementTypeList.Add(ive.InstanceName);
                // The index is the position in this type's list, e.g. the second button becomes
                // "_button[1]".
                string stArrayExpr2 = string.Format("_{0}[{1}]", type, visualElementTypeList.Count - 1); // generate index with string.Format to assure using '[' and not '('
                IExpression indexIdent2 = _lmHelp.CreateLiteralArrayAccess("_" + type,
                                                                    visualElementTypeList.Count - 1);
                _dictInstanceName2ArrayAccess.Add(ive.InstanceName, new KeyValuePair<string, IExpression>(stArrayExpr2, indexIdent2));
            }
        }

        private void HandleDuplicateInstance(FlatVisualElementList visualElemList, int i, VisualElem.IVisualElem ive)
        {
            int iFirst = 0;
            // Finds the index of the first element with the same name, ignoring case, for the
            // error message. If none matches, 0 is reported.
            for (int j = 0; j < visualElemList.Count; j++)
            {
                if (visualElemList[j].Element.InstanceName.Equals(ive.InstanceName,
                    System.StringComparison.OrdinalIgnoreCase))
                {
                    iFirst = j;
                    break;
                }
            }
            visualElemList[i].ElementIndexAll = i; // here our nativ element index is identical to the all elements index, therefore change it.
            AddDuplicateInstanceNameError(ive.InstanceName, iFirst, visualElemList[i].ElementIndexOrID);
        }

        private void AddDuplicateInstanceNameError(string stInstanceName, int iFirst, VisualElemIndexOrID iCurrentIndexOrID)
        {
            VisualSourcePosition vsp = VisualSourcePosition.GetCompilePositionForElement(iCurrentIndexOrID);
            string stMessage = string.Format(Strings.DuplicateInstanceNameFound_Error, stInstanceName, iFirst);
            _errors.Add(_lmHelp.CreateMessageStatement(stMessage, Severity.Error, vsp, true));
        }

        private string GetDeclarationVar(string stType, List<string> visualElementTypeList)
        {
            return string.Format("_{0}", stType);
        }

        private string GetDeclarationType(string stType, List<string> visualElementTypeList)
        {
            // The upper bound is Count-1, e.g. 3 elements give ARRAY [0..2].
            return string.Format("ARRAY [0..{0}] OF {1}", visualElementTypeList.Count-1, stType);
        }

        /// <summary>
        /// Adds the variable declarations that are neccesary to assign instance names only once via preprocessor
        /// code.
        /// </summary>
        internal void AddDeclarations(GeneralPOU pou)
        {
            foreach (KeyValuePair<string, List<string>> pair in this._dictVisualElemTypeList)
            {
                var varInfo = VarInfo.Create();
                varInfo.vartype = Operator.ReturnVar;
                varInfo.type = GetDeclarationType(pair.Key, pair.Value);
                varInfo.name = GetDeclarationVar(pair.Key, pair.Value);
                // Marked no-copy, so online change does not copy these arrays.
                varInfo.AddAttribute(CompileAttributes.ATTRIBUTE_NO_COPY);
                pou.DeclareVariable(varInfo);
            }
        }

        /// <summary>
        /// Gets the expression parameter to use in references to instance names.
        /// If the instance is a visu element, it returns an array access expression,
        /// else it returns an identifier expression, equal to the instancename passed as parameter.
        /// </summary>
        public IExpression GetArrayInstanceNameExpr(string stInstanceName)
        {
            KeyValuePair<string, IExpression> val;
            if (_dictInstanceName2ArrayAccess.TryGetValue(stInstanceName, out val))
                return _lmHelp.Duplicate(val.Value);

            // Names that are not element instances are parsed as ordinary expressions.
            return _lmHelp.Builder.ParseExpression(stInstanceName, true);
        }

        /// <summary>
        /// Gets the expression string to use in references to instance names.
        /// If the instance is a visu element, it returns an array access expression
        /// else it returns an identifier expression.
        /// </summary>
        public string GetArrayInstanceName(string stInstanceName)
        {
            KeyValuePair<string, IExpression> val;
            if (_dictInstanceName2ArrayAccess.TryGetValue(stInstanceName, out val))
                return val.Key;

            return stInstanceName;
        }

        /// <summary>
        /// If compile errors are encountered in this object, these error statements can be retrived
        /// with this property.
        /// </summary>
        public IEnumerable<IStatement> ErrorMessages
        {
            get
            {
                // Copies are returned, so the stored error statements can be read more than once.
                return Array.ConvertAll(_errors.ToArray(), src => _lmHelp.Duplicate(src));
            }
        }

        /// <summary>
        /// Returns true, when compile errors are encountered in this object and are available through
        /// the 'ErrorMessages' property.
        /// </summary>
        public bool HasErrors
        {
            get
            {
                return this._errors.Count > 0;
            }
        }
    }
}
