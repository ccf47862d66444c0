/*
 * Resolves a typed choice-editor entry either to a variable name or to one of the offered items. A
 * non-blank name that matches an input variable of the visualization, or a variable identifier in
 * any precompile context, is returned unchanged. Otherwise, when results use apostrophes, the name
 * is wrapped in single quotes, and the quoted form is returned only if the item list contains it.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.PropertyView2
{
    public class ExtendedStringChoiceTreeTableViewEditor : StringChoiceTreeTableViewEditor
    {
        readonly int _projectHandle;
        readonly Guid _objGuid;
        public ExtendedStringChoiceTreeTableViewEditor(ICollection items, bool bResultWithApostrophe, bool bSorted, int nProjectHandle, Guid objGuid) : base(items, bResultWithApostrophe, bSorted)
        {
            // Any negative handle is stored as -1; for example, -5 becomes -1, which FindVariable
            // treats as having no project.
            _projectHandle = nProjectHandle > -1 ? nProjectHandle : -1;
            _objGuid = objGuid;
        }

        protected override string GetTextListOrVariable(string stName)
        {
            if (string.IsNullOrWhiteSpace(stName))
            {
                return string.Empty;
            }

            string stVariable = stName;
            if (FindVariable(stVariable))
            {
                return stName;
            }

            // A name is quoted only if it neither starts nor ends with an apostrophe; "On" becomes
            // "'On'".
            if(_bResultWithApostrophe && !stName.StartsWith("'") && !stName.EndsWith("'"))
            {
                stVariable = "'" + stName + "'";
            }
            
            if (_items.Contains(stVariable))
            {
                return stVariable;
            }
            // An entry that matches neither a variable nor an item comes back exactly as typed.
            return stName;
        }

        private bool FindVariable(string stTextlistItem)
        {
            // Quoted text never counts as a variable, and the lookup is skipped when there is no
            // project handle or object guid.
            if(stTextlistItem.StartsWith("'") || _projectHandle == -1 || _objGuid == Guid.Empty)
                return false;
            // The object and its interface service are fetched again on every call.
            IMetaObject curObject = APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, _objGuid);
            IVisualInterfaceService visualInterfaceService = APEnvironment.CreateVisualInterfaceService();
            visualInterfaceService.Initialize(curObject.Object as IVisualObject);
            foreach(IVisualInterfaceVariable visualInterfaceVariable in visualInterfaceService.GetVariables(GetVariablesRequest.InputVariables))
            {
                // Input variables are compared ordinally and ignore case.
                if(string.Compare(visualInterfaceVariable.Name, stTextlistItem, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }
            }
            // Any identifier with a variable, in any precompile context and looked up under that
            // context's application guid, counts as a match.
            foreach(IPreCompileContext preCompileContext in APEnvironment.LanguageModelMgr.AllPreCompileContexts(false, true))
            {
                foreach(IIdentifierInfo identifierInfo in preCompileContext.GetIdentifierInfo(preCompileContext.ApplicationGuid, stTextlistItem))
                {
                    if(identifierInfo.Variable != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
