namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// This class organizes definitions of all variable names used in VISU.StFb
    /// so that generating code does not need to instnatiate a LMBuilder and ReferenceExpression but can simply get strings from
    /// these definitions.
    /// </summary>
    static class VisuFbVariables
    {
        /// <summary>
        /// These names must match the variables declared in the generated code exactly.
        /// </summary>
        internal const string VISU_CLIENT_OBJECT_MGR = "_visuClientObjectMgr";
        internal const string INTERFACEARRAY = "IElemArray";

        /// <summary>
        /// The name of the variable array containing the visu interface elements with pwsUserInstName set.
        /// </summary>
        internal const string INTERFACEARRAY_USERINSTNAME_FB = "IElemArrayWithUserName"; 
        
        /// <summary>
        /// The name of the variable array containing the visu interface elements with pwsUserInstName set as it is stored
        /// into the persistent object file.
        /// </summary>
        internal const string INTERFACEARRAY_USERINSTNAME_NAME = "pwsElemArrayWithUserName"; 
        
        internal const string CLIENTOBJECTARRAY = "_clientObjectArray";
        internal const string ELEMINDEXOFFSETARRAY = "_elemIndexOffsetArray";
        internal const string ELEMIDARRAY = "ElemIdArray";



        /// <summary>
        /// Changing any of these strings changes generated identifiers and must match any code that
        /// refers to them.
        /// </summary>
        internal const string INPUTINSTANCE = "GenInp";
        internal const string INIT_ELEMINFOVAR = "_visu_elementinfo_locvar";
        internal const string HANDLEMOUSEDOWN_VISU_ARRAY = "HandleMousedownInfoToplevel";
        private const string HANDLEMOUSEDOWN_NESTEDPREFIX_ARRAY = "HandleMousedownInfoNested";
        /// <summary>
        /// Builds a per-instance name by keeping only letters and digits, e.g. "a.b[1]" gives
        /// "HandleMousedownInfoNestedab1"; different instance names can collide after stripping.
        /// </summary>
        internal static string HandleMouseDownNestedVariable(string orgInstanceName)
        {
            System.Diagnostics.Debug.Assert(orgInstanceName != null);
            System.Text.StringBuilder sb = new System.Text.StringBuilder(HANDLEMOUSEDOWN_NESTEDPREFIX_ARRAY);
            foreach (var ch in orgInstanceName)
            {
                if (char.IsLetterOrDigit(ch))
                    sb.Append(ch);
            }
            return sb.ToString();
        }
        /// <summary>
        /// The string spelling is used as-is in generated code and must not be corrected without
        /// updating all users.
        /// </summary>
        internal const string ANTIALIASINGARRAY = "_axGenAntialisingInactive";

        internal const string VISU_ARRAY_CURRENT_ADDITIONAL_LOCALUSERGROUPIDS = "_arrCurrentAdditionalLocalUserGroupIds";
        internal const string VISU_CURRENT_ADDITIONAL_USERGROUPCOUNT = "_iCurrentAdditionalUserGroupCount";

        internal const string TABORDERID_ARRAY = "tabOrderIdArray";       
    }
}
