/*
 * Provides two value-provider generators built on a shared base. The plain one adds nothing. The
 * template one extends the function block declaration with inputs for the alarm definition
 * instance, its path and an alarm count, declares a local offset variable, and rebases the alarm
 * ID before the CASE in GetValue. The extra inputs and the rebase both depend on the template type
 * and instance names being non-blank, which keeps the declaration and the CASE header consistent.
 */
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Uses the base generator's output unchanged.
    /// </summary>
    class ValueProviderGenerator : ValueProviderGeneratorBase
    {
        internal ValueProviderGenerator(AlarmGroupHelperFBsContext context)
            : base(context)
        {
        }
    }

    class ValueProviderAlarmTemplateGenerator : ValueProviderGeneratorBase
    {
        internal ValueProviderAlarmTemplateGenerator(AlarmGroupHelperFBsContext context)
            : base(context)
        {
        }

        internal IAlarmGroupTemplateObject TemplateObject
        {
            get { return _context.AlarmGroup as IAlarmGroupTemplateObject; }
        }

        protected override string ValueProviderFbDeclaration
        {
            get
            {
                string stValueProviderFbDeclaration = base.ValueProviderFbDeclaration;

                string stTypeName = TemplateObject.TypeForAlarmDefinition;
                string stInstanceName = TemplateObject.InstanceForAlarmDefinition;

                // If either name is blank, the base declaration is returned as is, without the
                // count input that the rebase would need.
                if (string.IsNullOrWhiteSpace(stTypeName) ||
                    string.IsNullOrWhiteSpace(stInstanceName))
                    return stValueProviderFbDeclaration;
                
                // Adds the instance as a REFERENCE TO the type, a STRING reference named after the
                // instance with a Path suffix, and the UINT alarm count.
                stValueProviderFbDeclaration +=
                    "\r\nVAR_INPUT\r\n    " + stInstanceName + " : REFERENCE TO " + stTypeName + ";\r\n    " + stInstanceName + "Path : REFERENCE TO STRING;\r\n    " + VariableDeclarations.COUNT_ALARMS_UINT + " : UINT;\r\nEND_VAR\r\n";
                return stValueProviderFbDeclaration;
            }
        }

        protected override string MethodGetValueAdditionalDeclarations()
        {
            // Declaration of the offset variable that MethodGetValueCaseStatement assigns.
            return VariableDeclarations.OFFSET_UINT + "    : UINT;";
        }

        protected override void MethodGetValueCaseStatement(StringBuilder sb)
        {
            // Rebases the alarm ID by the count input so the CASE labels refer to the template's
            // own alarms; for example, ID 12 with a count of 10 selects offset 2.
            // Without a type and instance name the count input is not declared, so no rebase is done.
            if (string.IsNullOrWhiteSpace(TemplateObject.TypeForAlarmDefinition) ||
                string.IsNullOrWhiteSpace(TemplateObject.InstanceForAlarmDefinition))
                sb.AppendLine(VariableDeclarations.OFFSET_UINT + " := to_uint(uiID);");
            else
                sb.AppendLine(VariableDeclarations.OFFSET_UINT + " := to_uint(uiID) - " + VariableDeclarations.COUNT_ALARMS_UINT + ";");
            sb.AppendLine("CASE " + VariableDeclarations.OFFSET_UINT + " OF");
        }
    }
}
