// Written from their callers: the resource classes of the safety NWL editor's assembly, in the namespace its files
// name (PELTELOR.ElreVia.Safety), each reading its own .resx (no part held them; the texts are named after their keys,
// the icons are one blank placeholder).
namespace PELTELOR.ElreVia.Safety
{
    /// <summary>The editor's texts, read from Strings.resx.</summary>
    internal class Strings
    {
        /// <summary>
        /// Holds the one ResourceManager that every property of Strings shares. It stays null until
        /// ResourceManager is first read; after that the same instance serves every lookup, so the
        /// manager's own cache of resource sets, kept per culture, is built once and not once per
        /// property.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// The culture passed to every GetString call in this class. While it is null, each lookup
        /// uses the calling thread's CurrentUICulture instead, so the texts follow the UI language
        /// without any call to the Culture setter.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// The manager finds the embedded resources by the base name
        /// "PELTELOR.ElreVia.SafetyNWLEditor.Strings" in the assembly that holds this class, not by
        /// the class's namespace PELTELOR.ElreVia.Safety. Moving the class to another namespace
        /// changes nothing. If the resource's manifest name is renamed, this literal must change
        /// with it, or lookups throw MissingManifestResourceException because no neutral resources
        /// are found.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The manager is built only on the first read. Every later read finds the field
                // set and returns it as it is, so the manager, and the culture resource sets it
                // has loaded, stay in use for the life of the process.
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.SafetyNWLEditor.Strings", typeof(Strings).Assembly);
                // All the string getters below reach their resources only through this getter.
                // Anything that replaced the stored manager would change the source of every text
                // in the class at once.
                return resourceMan;
            }
        }

        /// <summary>
        /// Applies to Strings alone: StringsSafety and Resources each keep their own culture field.
        /// Setting Strings.Culture to fr-FR, for example, leaves the texts of StringsSafety and the
        /// icons of Resources on the thread's UI culture.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            // Each getter reads the new value on its next call, and the manager is not rebuilt.
            // Setting the value back to null returns the class to looking up by the thread's UI
            // culture.
            set { resourceCulture = value; }
        }

        /// <summary>
        /// In this class every property passes a key literal spelled exactly like its own name.
        /// Renaming a property therefore leaves its lookup unchanged. If a key exists in no culture
        /// at all, GetString returns null, and that null is what the caller receives as the text.
        /// </summary>
        internal static string NWLErrOperationFailed {
            // Fallback traced: with Culture null and a thread UI culture of de-AT, the manager
            // tries the de-AT resources, then de, then the neutral set. It returns the first entry
            // named NWLErrOperationFailed that it finds.
            get { return ResourceManager.GetString("NWLErrOperationFailed", resourceCulture); }
        }

        /// <summary>
        /// Nothing is cached in the property. Each read calls GetString again, so two reads of
        /// Accu, one before and one after a change of Culture, can return texts in two languages.
        /// </summary>
        internal static string Accu {
            get { return ResourceManager.GetString("Accu", resourceCulture); }
        }

        /// <summary>
        /// Read-only, with no setter. The text can change only through the resource entry keyed
        /// AddOutput, or through the culture used to look it up.
        /// </summary>
        internal static string AddOutput {
            get { return ResourceManager.GetString("AddOutput", resourceCulture); }
        }

        /// <summary>
        /// GetString throws InvalidOperationException when the entry under a key holds something
        /// other than a string. The AnyType entry must stay a plain string value for this getter to
        /// return.
        /// </summary>
        internal static string AnyType {
            get { return ResourceManager.GetString("AnyType", resourceCulture); }
        }

        /// <summary>
        /// Resolves the same way as every other text here: one GetString call with the class-wide
        /// culture. The result depends only on the key Constant and on which culture resource sets
        /// are present.
        /// </summary>
        internal static string Constant {
            get { return ResourceManager.GetString("Constant", resourceCulture); }
        }

        internal static string ConvertToCoil {
            get { return ResourceManager.GetString("ConvertToCoil", resourceCulture); }
        }

        internal static string ConvertToContact {
            get { return ResourceManager.GetString("ConvertToContact", resourceCulture); }
        }

        internal static string Elements {
            get { return ResourceManager.GetString("Elements", resourceCulture); }
        }

        /// <summary>
        /// The getter returns the resource text as it is and does no formatting. If the stored text
        /// carries placeholders, the caller must fill them in.
        /// </summary>
        internal static string EnumValueRepresentsRawValue {
            get { return ResourceManager.GetString("EnumValueRepresentsRawValue", resourceCulture); }
        }

        internal static string Forced {
            get { return ResourceManager.GetString("Forced", resourceCulture); }
        }

        internal static string Functionblocks {
            get { return ResourceManager.GetString("Functionblocks", resourceCulture); }
        }

        /// <summary>
        /// The Hint keys that begin here are separate resource entries, each read through its own
        /// call. A missing hint returns null without touching the others.
        /// </summary>
        internal static string HintDnDWiring {
            get { return ResourceManager.GetString("HintDnDWiring", resourceCulture); }
        }

        internal static string HintHelpCell {
            get { return ResourceManager.GetString("HintHelpCell", resourceCulture); }
        }

        /// <summary>
        /// HintOperatorLimitIn, HintOperatorLimitMn and HintOperatorLimitMx are three separate
        /// keys. Each one resolves through its own culture fallback, so one of them can come from a
        /// culture-specific set while another falls back to the neutral one.
        /// </summary>
        internal static string HintOperatorLimitIn {
            get { return ResourceManager.GetString("HintOperatorLimitIn", resourceCulture); }
        }

        internal static string HintOperatorLimitMn {
            get { return ResourceManager.GetString("HintOperatorLimitMn", resourceCulture); }
        }

        internal static string HintOperatorLimitMx {
            get { return ResourceManager.GetString("HintOperatorLimitMx", resourceCulture); }
        }

        /// <summary>
        /// Read through the shared manager like every hint text. Two reads in a row go through the
        /// manager's cached resource set and do not reload the resources.
        /// </summary>
        internal static string HintOperatorMuxK {
            get { return ResourceManager.GetString("HintOperatorMuxK", resourceCulture); }
        }

        internal static string HintOperatorSelG {
            get { return ResourceManager.GetString("HintOperatorSelG", resourceCulture); }
        }

        /// <summary>
        /// HintOperatorSelIn0 and HintOperatorSelIn1 differ only by their last character. The keys
        /// are matched exactly, so these are two unrelated entries as far as the lookup is
        /// concerned.
        /// </summary>
        internal static string HintOperatorSelIn0 {
            get { return ResourceManager.GetString("HintOperatorSelIn0", resourceCulture); }
        }

        internal static string HintOperatorSelIn1 {
            get { return ResourceManager.GetString("HintOperatorSelIn1", resourceCulture); }
        }

        internal static string HintSelectEndBranchPosition {
            get { return ResourceManager.GetString("HintSelectEndBranchPosition", resourceCulture); }
        }

        internal static string HintStartPointDefined {
            get { return ResourceManager.GetString("HintStartPointDefined", resourceCulture); }
        }

        /// <summary>
        /// InitialValue and InitialValueInstance below are distinct keys. The longer name is not
        /// made from the shorter one, and each is fetched on its own.
        /// </summary>
        internal static string InitialValue {
            get { return ResourceManager.GetString("InitialValue", resourceCulture); }
        }

        internal static string InitialValueInstance {
            get { return ResourceManager.GetString("InitialValueInstance", resourceCulture); }
        }

        /// <summary>
        /// Only _Name keys exist here for the InputAssistantCategory texts. No _Description
        /// property stands beside ConversionOperators, GlobalVariables, Keywords or LocalVariables,
        /// unlike the NWL category pairs further down.
        /// </summary>
        internal static string InputAssistantCategory_ConversionOperators_Name {
            get { return ResourceManager.GetString("InputAssistantCategory_ConversionOperators_Name", resourceCulture); }
        }

        internal static string InputAssistantCategory_GlobalVariables_Name {
            get { return ResourceManager.GetString("InputAssistantCategory_GlobalVariables_Name", resourceCulture); }
        }

        internal static string InputAssistantCategory_Keywords_Name {
            get { return ResourceManager.GetString("InputAssistantCategory_Keywords_Name", resourceCulture); }
        }

        internal static string InputAssistantCategory_LocalVariables_Name {
            get { return ResourceManager.GetString("InputAssistantCategory_LocalVariables_Name", resourceCulture); }
        }

        /// <summary>
        /// Command texts come in pairs, a _Name key and a _Description key, fetched by two separate
        /// lookups. If the _Description entry is missing it reads as null, while the _Name beside
        /// it still resolves.
        /// </summary>
        internal static string InsertAssignCommand_Description {
            get { return ResourceManager.GetString("InsertAssignCommand_Description", resourceCulture); }
        }

        internal static string InsertAssignCommand_Name {
            get { return ResourceManager.GetString("InsertAssignCommand_Name", resourceCulture); }
        }

        internal static string InsertBoxCommand_Description {
            get { return ResourceManager.GetString("InsertBoxCommand_Description", resourceCulture); }
        }

        /// <summary>
        /// For InsertBoxCommand, the name is looked up under InsertBoxCommand_Name, independently
        /// of the description above it. Translations of the two may therefore come from different
        /// cultures when one entry is missing.
        /// </summary>
        internal static string InsertBoxCommand_Name {
            get { return ResourceManager.GetString("InsertBoxCommand_Name", resourceCulture); }
        }

        internal static string InsertBoxEmptyCommand_Description {
            get { return ResourceManager.GetString("InsertBoxEmptyCommand_Description", resourceCulture); }
        }

        internal static string InsertBoxEmptyCommand_Name {
            get { return ResourceManager.GetString("InsertBoxEmptyCommand_Name", resourceCulture); }
        }

        /// <summary>
        /// InsertElement has no _Name or _Description suffix. Like the other plain keys in this
        /// class, it is a single text read on its own.
        /// </summary>
        internal static string InsertElement {
            get { return ResourceManager.GetString("InsertElement", resourceCulture); }
        }

        /// <summary>
        /// InsertExecuteBox carries no Command part in its key, unlike its neighbors. Keys are
        /// matched exactly, so any caller must use the key spelled as it stands.
        /// </summary>
        internal static string InsertExecuteBox_Description {
            get { return ResourceManager.GetString("InsertExecuteBox_Description", resourceCulture); }
        }

        internal static string InsertExecuteBox_Name {
            get { return ResourceManager.GetString("InsertExecuteBox_Name", resourceCulture); }
        }

        /// <summary>
        /// InsertInputAppendCommand has only a _Name property in this class. InsertInputCommand,
        /// just below, has both a _Name and a _Description.
        /// </summary>
        internal static string InsertInputAppendCommand_Name {
            get { return ResourceManager.GetString("InsertInputAppendCommand_Name", resourceCulture); }
        }

        internal static string InsertInputCommand_Description {
            get { return ResourceManager.GetString("InsertInputCommand_Description", resourceCulture); }
        }

        internal static string InsertInputCommand_Name {
            get { return ResourceManager.GetString("InsertInputCommand_Name", resourceCulture); }
        }

        internal static string InsertJumpCommand_Description {
            get { return ResourceManager.GetString("InsertJumpCommand_Description", resourceCulture); }
        }

        internal static string InsertJumpCommand_Name {
            get { return ResourceManager.GetString("InsertJumpCommand_Name", resourceCulture); }
        }

        internal static string InsertLabelCommand_Description {
            get { return ResourceManager.GetString("InsertLabelCommand_Description", resourceCulture); }
        }

        internal static string InsertLabelCommand_Name {
            get { return ResourceManager.GetString("InsertLabelCommand_Name", resourceCulture); }
        }

        /// <summary>
        /// InsertNetworkAfterCommand and InsertNetworkCommand are separate pairs of keys. Each pair
        /// resolves independently of the other.
        /// </summary>
        internal static string InsertNetworkAfterCommand_Description {
            get { return ResourceManager.GetString("InsertNetworkAfterCommand_Description", resourceCulture); }
        }

        internal static string InsertNetworkAfterCommand_Name {
            get { return ResourceManager.GetString("InsertNetworkAfterCommand_Name", resourceCulture); }
        }

        internal static string InsertNetworkCommand_Description {
            get { return ResourceManager.GetString("InsertNetworkCommand_Description", resourceCulture); }
        }

        internal static string InsertNetworkCommand_Name {
            get { return ResourceManager.GetString("InsertNetworkCommand_Name", resourceCulture); }
        }

        internal static string InsertReturnCommand_Description {
            get { return ResourceManager.GetString("InsertReturnCommand_Description", resourceCulture); }
        }

        internal static string InsertReturnCommand_Name {
            get { return ResourceManager.GetString("InsertReturnCommand_Name", resourceCulture); }
        }

        /// <summary>
        /// Instances, like Elements and Functionblocks above, is a single text with no pair. The
        /// resource entry holds the whole text.
        /// </summary>
        internal static string Instances {
            get { return ResourceManager.GetString("Instances", resourceCulture); }
        }

        /// <summary>
        /// Tool texts begin here. For each tool the class reads a _Description and a _Name under
        /// two keys, which the resources must both hold for the pair to show fully.
        /// </summary>
        internal static string NWLAdd2Tool_Description {
            get { return ResourceManager.GetString("NWLAdd2Tool_Description", resourceCulture); }
        }

        internal static string NWLAdd2Tool_Name {
            get { return ResourceManager.GetString("NWLAdd2Tool_Name", resourceCulture); }
        }

        /// <summary>
        /// NWLAdd3Tool is read under keys that differ from NWLAdd2Tool only by the digit. No count
        /// is computed; the digit is simply part of each key.
        /// </summary>
        internal static string NWLAdd3Tool_Description {
            get { return ResourceManager.GetString("NWLAdd3Tool_Description", resourceCulture); }
        }

        internal static string NWLAdd3Tool_Name {
            get { return ResourceManager.GetString("NWLAdd3Tool_Name", resourceCulture); }
        }

        internal static string NWLAnd2Tool_Description {
            get { return ResourceManager.GetString("NWLAnd2Tool_Description", resourceCulture); }
        }

        internal static string NWLAnd2Tool_Name {
            get { return ResourceManager.GetString("NWLAnd2Tool_Name", resourceCulture); }
        }

        internal static string NWLAnd3Tool_Description {
            get { return ResourceManager.GetString("NWLAnd3Tool_Description", resourceCulture); }
        }

        internal static string NWLAnd3Tool_Name {
            get { return ResourceManager.GetString("NWLAnd3Tool_Name", resourceCulture); }
        }

        internal static string NWLAssignTool_Description {
            get { return ResourceManager.GetString("NWLAssignTool_Description", resourceCulture); }
        }

        internal static string NWLAssignTool_Name {
            get { return ResourceManager.GetString("NWLAssignTool_Name", resourceCulture); }
        }

        /// <summary>
        /// Category texts follow the same pair pattern as the tools.
        /// NWLBooleanOperatorsCategory_Description and its _Name are fetched separately.
        /// </summary>
        internal static string NWLBooleanOperatorsCategory_Description {
            get { return ResourceManager.GetString("NWLBooleanOperatorsCategory_Description", resourceCulture); }
        }

        internal static string NWLBooleanOperatorsCategory_Name {
            get { return ResourceManager.GetString("NWLBooleanOperatorsCategory_Name", resourceCulture); }
        }

        internal static string NWLBranchPointTool_Description {
            get { return ResourceManager.GetString("NWLBranchPointTool_Description", resourceCulture); }
        }

        internal static string NWLBranchPointTool_Name {
            get { return ResourceManager.GetString("NWLBranchPointTool_Name", resourceCulture); }
        }

        internal static string NWLBranchTool_Description {
            get { return ResourceManager.GetString("NWLBranchTool_Description", resourceCulture); }
        }

        internal static string NWLBranchTool_Name {
            get { return ResourceManager.GetString("NWLBranchTool_Name", resourceCulture); }
        }

        /// <summary>
        /// NWLCmdErrConnect is a single message key. This getter only returns the message; showing
        /// or logging it is left to the caller.
        /// </summary>
        internal static string NWLCmdErrConnect {
            get { return ResourceManager.GetString("NWLCmdErrConnect", resourceCulture); }
        }

        internal static string NWLCoilResetTool_Description {
            get { return ResourceManager.GetString("NWLCoilResetTool_Description", resourceCulture); }
        }

        internal static string NWLCoilResetTool_Name {
            get { return ResourceManager.GetString("NWLCoilResetTool_Name", resourceCulture); }
        }

        internal static string NWLCoilSetTool_Description {
            get { return ResourceManager.GetString("NWLCoilSetTool_Description", resourceCulture); }
        }

        internal static string NWLCoilSetTool_Name {
            get { return ResourceManager.GetString("NWLCoilSetTool_Name", resourceCulture); }
        }

        internal static string NWLCoilTool_Description {
            get { return ResourceManager.GetString("NWLCoilTool_Description", resourceCulture); }
        }

        internal static string NWLCoilTool_Name {
            get { return ResourceManager.GetString("NWLCoilTool_Name", resourceCulture); }
        }

        /// <summary>
        /// NWLContactNegatedTool and NWLContactParallelNegatedTool are separate entries. A change
        /// to one translation leaves the other as it is.
        /// </summary>
        internal static string NWLContactNegatedTool_Description {
            get { return ResourceManager.GetString("NWLContactNegatedTool_Description", resourceCulture); }
        }

        internal static string NWLContactNegatedTool_Name {
            get { return ResourceManager.GetString("NWLContactNegatedTool_Name", resourceCulture); }
        }

        internal static string NWLContactParallelNegatedTool_Description {
            get { return ResourceManager.GetString("NWLContactParallelNegatedTool_Description", resourceCulture); }
        }

        internal static string NWLContactParallelNegatedTool_Name {
            get { return ResourceManager.GetString("NWLContactParallelNegatedTool_Name", resourceCulture); }
        }

        internal static string NWLContactParallelTool_Description {
            get { return ResourceManager.GetString("NWLContactParallelTool_Description", resourceCulture); }
        }

        internal static string NWLContactParallelTool_Name {
            get { return ResourceManager.GetString("NWLContactParallelTool_Name", resourceCulture); }
        }

        internal static string NWLContactTool_Description {
            get { return ResourceManager.GetString("NWLContactTool_Description", resourceCulture); }
        }

        internal static string NWLContactTool_Name {
            get { return ResourceManager.GetString("NWLContactTool_Name", resourceCulture); }
        }

        /// <summary>
        /// Each read goes through the same manager and the same resourceCulture, so every text of
        /// one screen comes out in one language as long as Culture is not changed between the
        /// reads.
        /// </summary>
        internal static string NWLConversionBoxTool_Description {
            get { return ResourceManager.GetString("NWLConversionBoxTool_Description", resourceCulture); }
        }

        internal static string NWLConversionBoxTool_Name {
            get { return ResourceManager.GetString("NWLConversionBoxTool_Name", resourceCulture); }
        }

        internal static string NWLCtdTool_Description {
            get { return ResourceManager.GetString("NWLCtdTool_Description", resourceCulture); }
        }

        internal static string NWLCtdTool_Name {
            get { return ResourceManager.GetString("NWLCtdTool_Name", resourceCulture); }
        }

        internal static string NWLCtuTool_Description {
            get { return ResourceManager.GetString("NWLCtuTool_Description", resourceCulture); }
        }

        internal static string NWLCtuTool_Name {
            get { return ResourceManager.GetString("NWLCtuTool_Name", resourceCulture); }
        }

        internal static string NWLDivTool_Description {
            get { return ResourceManager.GetString("NWLDivTool_Description", resourceCulture); }
        }

        internal static string NWLDivTool_Name {
            get { return ResourceManager.GetString("NWLDivTool_Name", resourceCulture); }
        }

        /// <summary>
        /// NWLEmptyBoxEnEnoTool and NWLEmptyBoxTool below are independent pairs. The longer key is
        /// not formed from the shorter one by the code.
        /// </summary>
        internal static string NWLEmptyBoxEnEnoTool_Description {
            get { return ResourceManager.GetString("NWLEmptyBoxEnEnoTool_Description", resourceCulture); }
        }

        internal static string NWLEmptyBoxEnEnoTool_Name {
            get { return ResourceManager.GetString("NWLEmptyBoxEnEnoTool_Name", resourceCulture); }
        }

        internal static string NWLEmptyBoxTool_Description {
            get { return ResourceManager.GetString("NWLEmptyBoxTool_Description", resourceCulture); }
        }

        internal static string NWLEmptyBoxTool_Name {
            get { return ResourceManager.GetString("NWLEmptyBoxTool_Name", resourceCulture); }
        }

        internal static string NWLEqTool_Description {
            get { return ResourceManager.GetString("NWLEqTool_Description", resourceCulture); }
        }

        internal static string NWLEqTool_Name {
            get { return ResourceManager.GetString("NWLEqTool_Name", resourceCulture); }
        }

        /// <summary>
        /// NWLErrCouldNotConvertFromIL and NWLErrCouldNotConvertToIL below are two separate message
        /// keys, one for each direction.
        /// </summary>
        internal static string NWLErrCouldNotConvertFromIL {
            get { return ResourceManager.GetString("NWLErrCouldNotConvertFromIL", resourceCulture); }
        }

        internal static string NWLErrCouldNotConvertToIL {
            get { return ResourceManager.GetString("NWLErrCouldNotConvertToIL", resourceCulture); }
        }

        /// <summary>
        /// The NWLErrCouldNot texts each come from their own entry. A missing entry gives null for
        /// that message only.
        /// </summary>
        internal static string NWLErrCouldNotForceEnum {
            get { return ResourceManager.GetString("NWLErrCouldNotForceEnum", resourceCulture); }
        }

        internal static string NWLErrCouldNotForceInvalid {
            get { return ResourceManager.GetString("NWLErrCouldNotForceInvalid", resourceCulture); }
        }

        internal static string NWLErrCouldNotPrepareOrForceConstants {
            get { return ResourceManager.GetString("NWLErrCouldNotPrepareOrForceConstants", resourceCulture); }
        }

        internal static string NWLErrCouldNotPrepareOrForceFlow {
            get { return ResourceManager.GetString("NWLErrCouldNotPrepareOrForceFlow", resourceCulture); }
        }

        /// <summary>
        /// NWLErrNetworkPaintError is returned as it is stored. The getter itself never throws for
        /// a missing key, since GetString returns null for an unknown name once the resource set
        /// has been found.
        /// </summary>
        internal static string NWLErrNetworkPaintError {
            get { return ResourceManager.GetString("NWLErrNetworkPaintError", resourceCulture); }
        }

        internal static string NWLFtrigTool_Description {
            get { return ResourceManager.GetString("NWLFtrigTool_Description", resourceCulture); }
        }

        internal static string NWLFtrigTool_Name {
            get { return ResourceManager.GetString("NWLFtrigTool_Name", resourceCulture); }
        }

        internal static string NWLGeTool_Description {
            get { return ResourceManager.GetString("NWLGeTool_Description", resourceCulture); }
        }

        internal static string NWLGeTool_Name {
            get { return ResourceManager.GetString("NWLGeTool_Name", resourceCulture); }
        }

        /// <summary>
        /// NWLGeneralCategory is another category pair read under two keys, like the other
        /// categories in this class.
        /// </summary>
        internal static string NWLGeneralCategory_Description {
            get { return ResourceManager.GetString("NWLGeneralCategory_Description", resourceCulture); }
        }

        internal static string NWLGeneralCategory_Name {
            get { return ResourceManager.GetString("NWLGeneralCategory_Name", resourceCulture); }
        }

        internal static string NWLGtTool_Description {
            get { return ResourceManager.GetString("NWLGtTool_Description", resourceCulture); }
        }

        internal static string NWLGtTool_Name {
            get { return ResourceManager.GetString("NWLGtTool_Name", resourceCulture); }
        }

        internal static string NWLInputTool_Description {
            get { return ResourceManager.GetString("NWLInputTool_Description", resourceCulture); }
        }

        internal static string NWLInputTool_Name {
            get { return ResourceManager.GetString("NWLInputTool_Name", resourceCulture); }
        }

        internal static string NWLJumpTool_Description {
            get { return ResourceManager.GetString("NWLJumpTool_Description", resourceCulture); }
        }

        internal static string NWLJumpTool_Name {
            get { return ResourceManager.GetString("NWLJumpTool_Name", resourceCulture); }
        }

        /// <summary>
        /// The NWLLadderElementsCategory pair resolves like the other categories. The manager looks
        /// up _Description and _Name one at a time.
        /// </summary>
        internal static string NWLLadderElementsCategory_Description {
            get { return ResourceManager.GetString("NWLLadderElementsCategory_Description", resourceCulture); }
        }

        internal static string NWLLadderElementsCategory_Name {
            get { return ResourceManager.GetString("NWLLadderElementsCategory_Name", resourceCulture); }
        }

        internal static string NWLLeTool_Description {
            get { return ResourceManager.GetString("NWLLeTool_Description", resourceCulture); }
        }

        internal static string NWLLeTool_Name {
            get { return ResourceManager.GetString("NWLLeTool_Name", resourceCulture); }
        }

        internal static string NWLLimitTool_Description {
            get { return ResourceManager.GetString("NWLLimitTool_Description", resourceCulture); }
        }

        internal static string NWLLimitTool_Name {
            get { return ResourceManager.GetString("NWLLimitTool_Name", resourceCulture); }
        }

        internal static string NWLLtTool_Description {
            get { return ResourceManager.GetString("NWLLtTool_Description", resourceCulture); }
        }

        internal static string NWLLtTool_Name {
            get { return ResourceManager.GetString("NWLLtTool_Name", resourceCulture); }
        }

        /// <summary>
        /// NWLMathOperatorsCategory, like every category pair here, has no code that ties it to its
        /// tools. Any such link lies outside these getters.
        /// </summary>
        internal static string NWLMathOperatorsCategory_Description {
            get { return ResourceManager.GetString("NWLMathOperatorsCategory_Description", resourceCulture); }
        }

        internal static string NWLMathOperatorsCategory_Name {
            get { return ResourceManager.GetString("NWLMathOperatorsCategory_Name", resourceCulture); }
        }

        internal static string NWLMoveTool_Description {
            get { return ResourceManager.GetString("NWLMoveTool_Description", resourceCulture); }
        }

        internal static string NWLMoveTool_Name {
            get { return ResourceManager.GetString("NWLMoveTool_Name", resourceCulture); }
        }

        internal static string NWLMulTool_Description {
            get { return ResourceManager.GetString("NWLMulTool_Description", resourceCulture); }
        }

        internal static string NWLMulTool_Name {
            get { return ResourceManager.GetString("NWLMulTool_Name", resourceCulture); }
        }

        internal static string NWLMuxTool_Description {
            get { return ResourceManager.GetString("NWLMuxTool_Description", resourceCulture); }
        }

        internal static string NWLMuxTool_Name {
            get { return ResourceManager.GetString("NWLMuxTool_Name", resourceCulture); }
        }

        internal static string NWLNeTool_Description {
            get { return ResourceManager.GetString("NWLNeTool_Description", resourceCulture); }
        }

        internal static string NWLNeTool_Name {
            get { return ResourceManager.GetString("NWLNeTool_Name", resourceCulture); }
        }

        /// <summary>
        /// NWLNetworkReadOnly is a single text without a _Name or _Description suffix, read like
        /// the error and warning messages.
        /// </summary>
        internal static string NWLNetworkReadOnly {
            get { return ResourceManager.GetString("NWLNetworkReadOnly", resourceCulture); }
        }

        internal static string NWLNetworkTool_Description {
            get { return ResourceManager.GetString("NWLNetworkTool_Description", resourceCulture); }
        }

        internal static string NWLNetworkTool_Name {
            get { return ResourceManager.GetString("NWLNetworkTool_Name", resourceCulture); }
        }

        /// <summary>
        /// NWLNotAllTypesLoadedInfoText is a single informational text fetched with the class-wide
        /// culture.
        /// </summary>
        internal static string NWLNotAllTypesLoadedInfoText {
            get { return ResourceManager.GetString("NWLNotAllTypesLoadedInfoText", resourceCulture); }
        }

        internal static string NWLNotTool_Description {
            get { return ResourceManager.GetString("NWLNotTool_Description", resourceCulture); }
        }

        internal static string NWLNotTool_Name {
            get { return ResourceManager.GetString("NWLNotTool_Name", resourceCulture); }
        }

        internal static string NWLOr2Tool_Description {
            get { return ResourceManager.GetString("NWLOr2Tool_Description", resourceCulture); }
        }

        internal static string NWLOr2Tool_Name {
            get { return ResourceManager.GetString("NWLOr2Tool_Name", resourceCulture); }
        }

        internal static string NWLOr3Tool_Description {
            get { return ResourceManager.GetString("NWLOr3Tool_Description", resourceCulture); }
        }

        internal static string NWLOr3Tool_Name {
            get { return ResourceManager.GetString("NWLOr3Tool_Name", resourceCulture); }
        }

        /// <summary>
        /// NWLOtherOperatorsCategory and NWLPOUsCategory below both follow the category pattern of
        /// a _Description key and a _Name key.
        /// </summary>
        internal static string NWLOtherOperatorsCategory_Description {
            get { return ResourceManager.GetString("NWLOtherOperatorsCategory_Description", resourceCulture); }
        }

        internal static string NWLOtherOperatorsCategory_Name {
            get { return ResourceManager.GetString("NWLOtherOperatorsCategory_Name", resourceCulture); }
        }

        internal static string NWLPOUsCategory_Description {
            get { return ResourceManager.GetString("NWLPOUsCategory_Description", resourceCulture); }
        }

        internal static string NWLPOUsCategory_Name {
            get { return ResourceManager.GetString("NWLPOUsCategory_Name", resourceCulture); }
        }

        internal static string NWLReturnTool_Description {
            get { return ResourceManager.GetString("NWLReturnTool_Description", resourceCulture); }
        }

        internal static string NWLReturnTool_Name {
            get { return ResourceManager.GetString("NWLReturnTool_Name", resourceCulture); }
        }

        internal static string NWLRsTool_Description {
            get { return ResourceManager.GetString("NWLRsTool_Description", resourceCulture); }
        }

        internal static string NWLRsTool_Name {
            get { return ResourceManager.GetString("NWLRsTool_Name", resourceCulture); }
        }

        internal static string NWLRtrigTool_Description {
            get { return ResourceManager.GetString("NWLRtrigTool_Description", resourceCulture); }
        }

        internal static string NWLRtrigTool_Name {
            get { return ResourceManager.GetString("NWLRtrigTool_Name", resourceCulture); }
        }

        /// <summary>
        /// The NWLSF_ tool texts begin here. They are kept in Strings and not in StringsSafety, so
        /// they follow Strings.Culture, not StringsSafety.Culture.
        /// </summary>
        internal static string NWLSF_AntivalentTool_Description {
            get { return ResourceManager.GetString("NWLSF_AntivalentTool_Description", resourceCulture); }
        }

        internal static string NWLSF_AntivalentTool_Name {
            get { return ResourceManager.GetString("NWLSF_AntivalentTool_Name", resourceCulture); }
        }

        internal static string NWLSF_CTDTool_Description {
            get { return ResourceManager.GetString("NWLSF_CTDTool_Description", resourceCulture); }
        }

        internal static string NWLSF_CTDTool_Name {
            get { return ResourceManager.GetString("NWLSF_CTDTool_Name", resourceCulture); }
        }

        /// <summary>
        /// NWLSF_CTUDTool sits between NWLSF_CTDTool and NWLSF_CTUTool, as their keys sort. Each of
        /// the three pairs is a separate lookup.
        /// </summary>
        internal static string NWLSF_CTUDTool_Description {
            get { return ResourceManager.GetString("NWLSF_CTUDTool_Description", resourceCulture); }
        }

        internal static string NWLSF_CTUDTool_Name {
            get { return ResourceManager.GetString("NWLSF_CTUDTool_Name", resourceCulture); }
        }

        internal static string NWLSF_CTUTool_Description {
            get { return ResourceManager.GetString("NWLSF_CTUTool_Description", resourceCulture); }
        }

        internal static string NWLSF_CTUTool_Name {
            get { return ResourceManager.GetString("NWLSF_CTUTool_Name", resourceCulture); }
        }

        internal static string NWLSF_EDMTool_Description {
            get { return ResourceManager.GetString("NWLSF_EDMTool_Description", resourceCulture); }
        }

        internal static string NWLSF_EDMTool_Name {
            get { return ResourceManager.GetString("NWLSF_EDMTool_Name", resourceCulture); }
        }

        internal static string NWLSF_ESPETool_Description {
            get { return ResourceManager.GetString("NWLSF_ESPETool_Description", resourceCulture); }
        }

        internal static string NWLSF_ESPETool_Name {
            get { return ResourceManager.GetString("NWLSF_ESPETool_Name", resourceCulture); }
        }

        internal static string NWLSF_EmergencyStopTool_Description {
            get { return ResourceManager.GetString("NWLSF_EmergencyStopTool_Description", resourceCulture); }
        }

        internal static string NWLSF_EmergencyStopTool_Name {
            get { return ResourceManager.GetString("NWLSF_EmergencyStopTool_Name", resourceCulture); }
        }

        internal static string NWLSF_EnableSwitchTool_Description {
            get { return ResourceManager.GetString("NWLSF_EnableSwitchTool_Description", resourceCulture); }
        }

        internal static string NWLSF_EnableSwitchTool_Name {
            get { return ResourceManager.GetString("NWLSF_EnableSwitchTool_Name", resourceCulture); }
        }

        internal static string NWLSF_EquivalentTool_Description {
            get { return ResourceManager.GetString("NWLSF_EquivalentTool_Description", resourceCulture); }
        }

        internal static string NWLSF_EquivalentTool_Name {
            get { return ResourceManager.GetString("NWLSF_EquivalentTool_Name", resourceCulture); }
        }

        internal static string NWLSF_F_TRIGTool_Description {
            get { return ResourceManager.GetString("NWLSF_F_TRIGTool_Description", resourceCulture); }
        }

        internal static string NWLSF_F_TRIGTool_Name {
            get { return ResourceManager.GetString("NWLSF_F_TRIGTool_Name", resourceCulture); }
        }

        internal static string NWLSF_GuardLockingTool_Description {
            get { return ResourceManager.GetString("NWLSF_GuardLockingTool_Description", resourceCulture); }
        }

        internal static string NWLSF_GuardLockingTool_Name {
            get { return ResourceManager.GetString("NWLSF_GuardLockingTool_Name", resourceCulture); }
        }

        internal static string NWLSF_GuardMonitoringTool_Description {
            get { return ResourceManager.GetString("NWLSF_GuardMonitoringTool_Description", resourceCulture); }
        }

        internal static string NWLSF_GuardMonitoringTool_Name {
            get { return ResourceManager.GetString("NWLSF_GuardMonitoringTool_Name", resourceCulture); }
        }

        internal static string NWLSF_ModeSelectorTool_Description {
            get { return ResourceManager.GetString("NWLSF_ModeSelectorTool_Description", resourceCulture); }
        }

        internal static string NWLSF_ModeSelectorTool_Name {
            get { return ResourceManager.GetString("NWLSF_ModeSelectorTool_Name", resourceCulture); }
        }

        internal static string NWLSF_MutingParTool_Description {
            get { return ResourceManager.GetString("NWLSF_MutingParTool_Description", resourceCulture); }
        }

        internal static string NWLSF_MutingParTool_Name {
            get { return ResourceManager.GetString("NWLSF_MutingParTool_Name", resourceCulture); }
        }

        /// <summary>
        /// NWLSF_MutingPar_2SensorTool and NWLSF_MutingParTool are distinct keys. The extra part of
        /// the name is simply part of the key string.
        /// </summary>
        internal static string NWLSF_MutingPar_2SensorTool_Description {
            get { return ResourceManager.GetString("NWLSF_MutingPar_2SensorTool_Description", resourceCulture); }
        }

        internal static string NWLSF_MutingPar_2SensorTool_Name {
            get { return ResourceManager.GetString("NWLSF_MutingPar_2SensorTool_Name", resourceCulture); }
        }

        internal static string NWLSF_MutingSeqTool_Description {
            get { return ResourceManager.GetString("NWLSF_MutingSeqTool_Description", resourceCulture); }
        }

        internal static string NWLSF_MutingSeqTool_Name {
            get { return ResourceManager.GetString("NWLSF_MutingSeqTool_Name", resourceCulture); }
        }

        internal static string NWLSF_OutControlTool_Description {
            get { return ResourceManager.GetString("NWLSF_OutControlTool_Description", resourceCulture); }
        }

        internal static string NWLSF_OutControlTool_Name {
            get { return ResourceManager.GetString("NWLSF_OutControlTool_Name", resourceCulture); }
        }

        /// <summary>
        /// NWLSF_RSTool and NWLRsTool earlier are separate keys that differ in case as well as
        /// prefix. The manager is built here without setting IgnoreCase, so lookups stay
        /// case-sensitive and the two never stand in for each other.
        /// </summary>
        internal static string NWLSF_RSTool_Description {
            get { return ResourceManager.GetString("NWLSF_RSTool_Description", resourceCulture); }
        }

        internal static string NWLSF_RSTool_Name {
            get { return ResourceManager.GetString("NWLSF_RSTool_Name", resourceCulture); }
        }

        internal static string NWLSF_R_TRIGTool_Description {
            get { return ResourceManager.GetString("NWLSF_R_TRIGTool_Description", resourceCulture); }
        }

        internal static string NWLSF_R_TRIGTool_Name {
            get { return ResourceManager.GetString("NWLSF_R_TRIGTool_Name", resourceCulture); }
        }

        /// <summary>
        /// NWLSF_SRTool here and NWLSrTool below also differ in case. Under case-sensitive lookup
        /// each reads only its own entry.
        /// </summary>
        internal static string NWLSF_SRTool_Description {
            get { return ResourceManager.GetString("NWLSF_SRTool_Description", resourceCulture); }
        }

        internal static string NWLSF_SRTool_Name {
            get { return ResourceManager.GetString("NWLSF_SRTool_Name", resourceCulture); }
        }

        internal static string NWLSF_SafetyRequestTool_Description {
            get { return ResourceManager.GetString("NWLSF_SafetyRequestTool_Description", resourceCulture); }
        }

        internal static string NWLSF_SafetyRequestTool_Name {
            get { return ResourceManager.GetString("NWLSF_SafetyRequestTool_Name", resourceCulture); }
        }

        internal static string NWLSF_TOFTool_Description {
            get { return ResourceManager.GetString("NWLSF_TOFTool_Description", resourceCulture); }
        }

        internal static string NWLSF_TOFTool_Name {
            get { return ResourceManager.GetString("NWLSF_TOFTool_Name", resourceCulture); }
        }

        internal static string NWLSF_TONTool_Description {
            get { return ResourceManager.GetString("NWLSF_TONTool_Description", resourceCulture); }
        }

        internal static string NWLSF_TONTool_Name {
            get { return ResourceManager.GetString("NWLSF_TONTool_Name", resourceCulture); }
        }

        internal static string NWLSF_TPTool_Description {
            get { return ResourceManager.GetString("NWLSF_TPTool_Description", resourceCulture); }
        }

        internal static string NWLSF_TPTool_Name {
            get { return ResourceManager.GetString("NWLSF_TPTool_Name", resourceCulture); }
        }

        internal static string NWLSF_TestableSafetySensorTool_Description {
            get { return ResourceManager.GetString("NWLSF_TestableSafetySensorTool_Description", resourceCulture); }
        }

        internal static string NWLSF_TestableSafetySensorTool_Name {
            get { return ResourceManager.GetString("NWLSF_TestableSafetySensorTool_Name", resourceCulture); }
        }

        /// <summary>
        /// NWLSF_TwoHandControlTypeIIITool and NWLSF_TwoHandControlTypeIITool below differ by one
        /// character, and each is matched exactly.
        /// </summary>
        internal static string NWLSF_TwoHandControlTypeIIITool_Description {
            get { return ResourceManager.GetString("NWLSF_TwoHandControlTypeIIITool_Description", resourceCulture); }
        }

        internal static string NWLSF_TwoHandControlTypeIIITool_Name {
            get { return ResourceManager.GetString("NWLSF_TwoHandControlTypeIIITool_Name", resourceCulture); }
        }

        internal static string NWLSF_TwoHandControlTypeIITool_Description {
            get { return ResourceManager.GetString("NWLSF_TwoHandControlTypeIITool_Description", resourceCulture); }
        }

        internal static string NWLSF_TwoHandControlTypeIITool_Name {
            get { return ResourceManager.GetString("NWLSF_TwoHandControlTypeIITool_Name", resourceCulture); }
        }

        internal static string NWLSelTool_Description {
            get { return ResourceManager.GetString("NWLSelTool_Description", resourceCulture); }
        }

        internal static string NWLSelTool_Name {
            get { return ResourceManager.GetString("NWLSelTool_Name", resourceCulture); }
        }

        internal static string NWLSrTool_Description {
            get { return ResourceManager.GetString("NWLSrTool_Description", resourceCulture); }
        }

        internal static string NWLSrTool_Name {
            get { return ResourceManager.GetString("NWLSrTool_Name", resourceCulture); }
        }

        /// <summary>
        /// NWLStSnippetCellDefaultText is a single text. Like every getter here, it returns
        /// whatever the current culture's entry holds, or the neutral entry.
        /// </summary>
        internal static string NWLStSnippetCellDefaultText {
            get { return ResourceManager.GetString("NWLStSnippetCellDefaultText", resourceCulture); }
        }

        internal static string NWLStandardFBsCategory_Description {
            get { return ResourceManager.GetString("NWLStandardFBsCategory_Description", resourceCulture); }
        }

        internal static string NWLStandardFBsCategory_Name {
            get { return ResourceManager.GetString("NWLStandardFBsCategory_Name", resourceCulture); }
        }

        internal static string NWLSubTool_Description {
            get { return ResourceManager.GetString("NWLSubTool_Description", resourceCulture); }
        }

        internal static string NWLSubTool_Name {
            get { return ResourceManager.GetString("NWLSubTool_Name", resourceCulture); }
        }

        internal static string NWLTofTool_Description {
            get { return ResourceManager.GetString("NWLTofTool_Description", resourceCulture); }
        }

        internal static string NWLTofTool_Name {
            get { return ResourceManager.GetString("NWLTofTool_Name", resourceCulture); }
        }

        internal static string NWLTonTool_Description {
            get { return ResourceManager.GetString("NWLTonTool_Description", resourceCulture); }
        }

        internal static string NWLTonTool_Name {
            get { return ResourceManager.GetString("NWLTonTool_Name", resourceCulture); }
        }

        /// <summary>
        /// The NWLWarn texts begin here. Each warning is its own key, and a missing one returns
        /// null without affecting the rest.
        /// </summary>
        internal static string NWLWarnCorruptedNetwork {
            get { return ResourceManager.GetString("NWLWarnCorruptedNetwork", resourceCulture); }
        }

        internal static string NWLWarnFragmentedBranch {
            get { return ResourceManager.GetString("NWLWarnFragmentedBranch", resourceCulture); }
        }

        internal static string NWLWarnLegacyBranchesUsage {
            get { return ResourceManager.GetString("NWLWarnLegacyBranchesUsage", resourceCulture); }
        }

        internal static string NWLWarnStandaloneBranchConnector {
            get { return ResourceManager.GetString("NWLWarnStandaloneBranchConnector", resourceCulture); }
        }

        internal static string NWLWarnStandaloneTreeInBranch {
            get { return ResourceManager.GetString("NWLWarnStandaloneTreeInBranch", resourceCulture); }
        }

        internal static string NWLXor2Tool_Description {
            get { return ResourceManager.GetString("NWLXor2Tool_Description", resourceCulture); }
        }

        internal static string NWLXor2Tool_Name {
            get { return ResourceManager.GetString("NWLXor2Tool_Name", resourceCulture); }
        }

        /// <summary>
        /// Prepared and Forced earlier are single texts. Unforce and UnforceAndRestore further down
        /// are separate keys as well.
        /// </summary>
        internal static string Prepared {
            get { return ResourceManager.GetString("Prepared", resourceCulture); }
        }

        internal static string RemoveElement {
            get { return ResourceManager.GetString("RemoveElement", resourceCulture); }
        }

        internal static string RemoveUnusedFBParamsCommand_Description {
            get { return ResourceManager.GetString("RemoveUnusedFBParamsCommand_Description", resourceCulture); }
        }

        internal static string RemoveUnusedFBParamsCommand_Name {
            get { return ResourceManager.GetString("RemoveUnusedFBParamsCommand_Name", resourceCulture); }
        }

        /// <summary>
        /// ReplaceShortCut is returned as stored. If the text holds a shortcut, it holds it as
        /// plain text; nothing here maps keys.
        /// </summary>
        internal static string ReplaceShortCut {
            get { return ResourceManager.GetString("ReplaceShortCut", resourceCulture); }
        }

        internal static string SetOutputCommand_Description {
            get { return ResourceManager.GetString("SetOutputCommand_Description", resourceCulture); }
        }

        internal static string SetOutputCommand_Name {
            get { return ResourceManager.GetString("SetOutputCommand_Name", resourceCulture); }
        }

        /// <summary>
        /// A static resource text keyed StackTrace. It is not related to Exception.StackTrace and
        /// returns only the stored string.
        /// </summary>
        internal static string StackTrace {
            get { return ResourceManager.GetString("StackTrace", resourceCulture); }
        }

        internal static string StartHere {
            get { return ResourceManager.GetString("StartHere", resourceCulture); }
        }

        /// <summary>
        /// ToggleNetworkOutCommentStateCommand is one more command pair. Its _Description and _Name
        /// resolve on their own.
        /// </summary>
        internal static string ToggleNetworkOutCommentStateCommand_Description {
            get { return ResourceManager.GetString("ToggleNetworkOutCommentStateCommand_Description", resourceCulture); }
        }

        internal static string ToggleNetworkOutCommentStateCommand_Name {
            get { return ResourceManager.GetString("ToggleNetworkOutCommentStateCommand_Name", resourceCulture); }
        }

        internal static string Unforce {
            get { return ResourceManager.GetString("Unforce", resourceCulture); }
        }

        internal static string UnforceAndRestore {
            get { return ResourceManager.GetString("UnforceAndRestore", resourceCulture); }
        }

        internal static string UpdateFBParamsCommand_Description {
            get { return ResourceManager.GetString("UpdateFBParamsCommand_Description", resourceCulture); }
        }

        internal static string UpdateFBParamsCommand_Name {
            get { return ResourceManager.GetString("UpdateFBParamsCommand_Name", resourceCulture); }
        }

        /// <summary>
        /// The last text of Strings. Like all of them, it is read through the shared manager with
        /// the class-wide culture.
        /// </summary>
        internal static string WrongValueType {
            get { return ResourceManager.GetString("WrongValueType", resourceCulture); }
        }
    }

    /// <summary>The editor's texts, read from StringsSafety.resx.</summary>
    internal class StringsSafety
    {
        /// <summary>
        /// StringsSafety keeps its own manager, separate from the one in Strings. The two are built
        /// and cached independently, each on its first use.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Separate from Strings.Culture. Setting one does not change the culture the other class
        /// uses.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Reads the base name "PELTELOR.ElreVia.SafetyNWLEditor.StringsSafety". A key held only in
        /// the Strings resources is not found through this manager and reads as null here.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Built on the first read and reused afterwards, following the same pattern as
                // Strings.
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.SafetyNWLEditor.StringsSafety", typeof(StringsSafety).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            // Assigning a culture here affects only the getters of StringsSafety, from their next
            // call onward.
            set { resourceCulture = value; }
        }

        /// <summary>
        /// This getter reads through StringsSafety's manager, so the text follows
        /// StringsSafety.Culture.
        /// </summary>
        internal static string InternalErrorOccured {
            get { return ResourceManager.GetString("InternalErrorOccured", resourceCulture); }
        }

        /// <summary>
        /// NWLCommandCategory is a pair kept in this class. The category pairs of Strings cannot
        /// serve it, because the two classes read different resource sets.
        /// </summary>
        internal static string NWLCommandCategory_Description {
            get { return ResourceManager.GetString("NWLCommandCategory_Description", resourceCulture); }
        }

        internal static string NWLCommandCategory_Name {
            get { return ResourceManager.GetString("NWLCommandCategory_Name", resourceCulture); }
        }

        /// <summary>
        /// NWLFunctionBlocksCategory is a pair held here, apart from the Functionblocks text in
        /// Strings. The two keys live in different resource sets.
        /// </summary>
        internal static string NWLFunctionBlocksCategory_Description {
            get { return ResourceManager.GetString("NWLFunctionBlocksCategory_Description", resourceCulture); }
        }

        internal static string NWLFunctionBlocksCategory_Name {
            get { return ResourceManager.GetString("NWLFunctionBlocksCategory_Name", resourceCulture); }
        }

        /// <summary>
        /// NWLPOUEditorFactory is a pair read from StringsSafety's resources under two keys.
        /// </summary>
        internal static string NWLPOUEditorFactory_Description {
            get { return ResourceManager.GetString("NWLPOUEditorFactory_Description", resourceCulture); }
        }

        internal static string NWLPOUEditorFactory_Name {
            get { return ResourceManager.GetString("NWLPOUEditorFactory_Name", resourceCulture); }
        }

        /// <summary>
        /// OptionEditor is the last pair of this class. Its _Name and _Description resolve
        /// separately.
        /// </summary>
        internal static string OptionEditor_Description {
            get { return ResourceManager.GetString("OptionEditor_Description", resourceCulture); }
        }

        internal static string OptionEditor_Name {
            get { return ResourceManager.GetString("OptionEditor_Name", resourceCulture); }
        }
    }

    /// <summary>The editor's icons, read from Resources.resx.</summary>
    internal class Resources
    {
        /// <summary>
        /// Resources keeps a third manager of its own, separate from those of Strings and
        /// StringsSafety.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// The culture for icon lookups. While it is null, icons are looked up under the thread's
        /// UI culture, the same as texts are.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Reads the base name "PELTELOR.ElreVia.SafetyNWLEditor.Resources" in this class's
        /// assembly. Only this class's getters use that resource set.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Built on the first read of any icon property and reused for every icon after
                // that.
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.SafetyNWLEditor.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            // Lets callers pick which culture's icons are read. Where a culture has no icon under
            // a key, the manager falls back to the parent culture and then to the neutral icon.
            set { resourceCulture = value; }
        }

        /// <summary>
        /// GetObject returns object, which is cast to Icon. A missing key gives null, which the
        /// cast passes through; an entry of another type, such as a Bitmap, throws
        /// InvalidCastException here.
        /// </summary>
        internal static System.Drawing.Icon ConversionOperatorSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("ConversionOperatorSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon EnumSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("EnumSmall", resourceCulture); }
        }

        /// <summary>
        /// Fallback traced: with Resources.Culture set to en-US and no en-US entry for InfoWarning,
        /// the manager tries en, then the neutral resources, and returns the first match.
        /// </summary>
        internal static System.Drawing.Icon InfoWarning {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("InfoWarning", resourceCulture); }
        }

        internal static System.Drawing.Icon KeywordsSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("KeywordsSmall", resourceCulture); }
        }

        /// <summary>
        /// NWLAdd2Small and NWLAdd3Small below are separate icon entries. The digit is part of each
        /// key and is not computed.
        /// </summary>
        internal static System.Drawing.Icon NWLAdd2Small {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLAdd2Small", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLAdd3Small {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLAdd3Small", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLAnd2Small {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLAnd2Small", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLAnd3Small {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLAnd3Small", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLAssignSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLAssignSmall", resourceCulture); }
        }

        /// <summary>
        /// Each icon property calls GetObject on every read. Nothing in this class holds the result
        /// between reads.
        /// </summary>
        internal static System.Drawing.Icon NWLBoxConversionSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLBoxConversionSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLBoxEmptyEnEnoSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLBoxEmptyEnEnoSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLBoxEmptySmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLBoxEmptySmall", resourceCulture); }
        }

        /// <summary>
        /// NWLBoxExecute has no Small suffix, unlike its neighbors. Its key is matched exactly as
        /// written.
        /// </summary>
        internal static System.Drawing.Icon NWLBoxExecute {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLBoxExecute", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLBoxSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLBoxSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLBranchPointSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLBranchPointSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLBranchSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLBranchSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLCoilResetSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLCoilResetSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLCoilSetSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLCoilSetSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLCoilSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLCoilSmall", resourceCulture); }
        }

        /// <summary>
        /// Like every icon here, this entry must hold an Icon object for the cast to succeed.
        /// </summary>
        internal static System.Drawing.Icon NWLCommentOutSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLCommentOutSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLContactNegatedSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLContactNegatedSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLContactParallelBelowSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLContactParallelBelowSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLContactParallelNegatedSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLContactParallelNegatedSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLContactSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLContactSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLCtdSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLCtdSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLCtuSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLCtuSmall", resourceCulture); }
        }

        /// <summary>
        /// NWLCtudSmall is read under its own key. Nothing here links it to any text in Strings.
        /// </summary>
        internal static System.Drawing.Icon NWLCtudSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLCtudSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLDivSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLDivSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLEqSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLEqSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLFtrigSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLFtrigSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLGeSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLGeSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLGtSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLGtSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLInsertInputSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLInsertInputSmall", resourceCulture); }
        }

        /// <summary>
        /// NWLInsertNetworkAfterSmall and NWLInsertNetworkSmall below are separate entries.
        /// </summary>
        internal static System.Drawing.Icon NWLInsertNetworkAfterSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLInsertNetworkAfterSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLInsertNetworkSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLInsertNetworkSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLJumpSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLJumpSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLLabelSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLLabelSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLLeSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLLeSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLLimitSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLLimitSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLLtSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLLtSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLMoveSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLMoveSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLMulSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLMulSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLMuxSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLMuxSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLNeSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLNeSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLNotSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLNotSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLOr2Small {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLOr2Small", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLOr3Small {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLOr3Small", resourceCulture); }
        }

        /// <summary>
        /// NWLRemoveUnusedParamSmall and NWLUpdateParamSmall further down are independent icon
        /// keys.
        /// </summary>
        internal static System.Drawing.Icon NWLRemoveUnusedParamSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLRemoveUnusedParamSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLReturnSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLReturnSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLRsSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLRsSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLRtrigSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLRtrigSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLSelSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLSelSmall", resourceCulture); }
        }

        /// <summary>
        /// NWLSetOutputSmall is looked up with the class-wide culture and cast to Icon, like the
        /// other icons.
        /// </summary>
        internal static System.Drawing.Icon NWLSetOutputSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLSetOutputSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLSrSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLSrSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLSubSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLSubSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLTofSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLTofSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLTonSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLTonSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLTpSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLTpSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLUpdateParamSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLUpdateParamSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon NWLXor2Small {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("NWLXor2Small", resourceCulture); }
        }

        /// <summary>
        /// Operator icons come in pairs: for each of Add, And, Div, Eq, Ge, Gt, Le, Lt, Mul, Ne,
        /// Or, Sub and Xor there is a Big key and a GrayBig key, each fetched by its own lookup.
        /// </summary>
        internal static System.Drawing.Icon OperatorAddBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorAddBig", resourceCulture); }
        }

        /// <summary>
        /// The GrayBig entry is read separately from OperatorAddBig. A missing gray icon returns
        /// null while the other still loads.
        /// </summary>
        internal static System.Drawing.Icon OperatorAddGrayBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorAddGrayBig", resourceCulture); }
        }

        internal static System.Drawing.Icon OperatorAndBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorAndBig", resourceCulture); }
        }

        internal static System.Drawing.Icon OperatorAndGrayBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorAndGrayBig", resourceCulture); }
        }

        internal static System.Drawing.Icon OperatorDivBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorDivBig", resourceCulture); }
        }

        internal static System.Drawing.Icon OperatorDivGrayBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorDivGrayBig", resourceCulture); }
        }

        internal static System.Drawing.Icon OperatorEqBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorEqBig", resourceCulture); }
        }

        internal static System.Drawing.Icon OperatorEqGrayBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorEqGrayBig", resourceCulture); }
        }

        internal static System.Drawing.Icon OperatorGeBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorGeBig", resourceCulture); }
        }

        internal static System.Drawing.Icon OperatorGeGrayBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorGeGrayBig", resourceCulture); }
        }

        internal static System.Drawing.Icon OperatorGtBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorGtBig", resourceCulture); }
        }

        internal static System.Drawing.Icon OperatorGtGrayBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorGtGrayBig", resourceCulture); }
        }

        internal static System.Drawing.Icon OperatorLeBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorLeBig", resourceCulture); }
        }

        internal static System.Drawing.Icon OperatorLeGrayBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorLeGrayBig", resourceCulture); }
        }

        internal static System.Drawing.Icon OperatorLtBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorLtBig", resourceCulture); }
        }

        internal static System.Drawing.Icon OperatorLtGrayBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorLtGrayBig", resourceCulture); }
        }

        /// <summary>
        /// Mul, like every operator pair here, places the GrayBig getter straight after the Big
        /// one, and the two resolve independently.
        /// </summary>
        internal static System.Drawing.Icon OperatorMulBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorMulBig", resourceCulture); }
        }

        internal static System.Drawing.Icon OperatorMulGrayBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorMulGrayBig", resourceCulture); }
        }

        internal static System.Drawing.Icon OperatorNeBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorNeBig", resourceCulture); }
        }

        internal static System.Drawing.Icon OperatorNeGrayBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorNeGrayBig", resourceCulture); }
        }

        internal static System.Drawing.Icon OperatorOrBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorOrBig", resourceCulture); }
        }

        internal static System.Drawing.Icon OperatorOrGrayBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorOrGrayBig", resourceCulture); }
        }

        internal static System.Drawing.Icon OperatorSubBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorSubBig", resourceCulture); }
        }

        internal static System.Drawing.Icon OperatorSubGrayBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorSubGrayBig", resourceCulture); }
        }

        /// <summary>
        /// The last operator pair. OperatorXorBig and OperatorXorGrayBig follow the same pattern as
        /// the others.
        /// </summary>
        internal static System.Drawing.Icon OperatorXorBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorXorBig", resourceCulture); }
        }

        internal static System.Drawing.Icon OperatorXorGrayBig {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("OperatorXorGrayBig", resourceCulture); }
        }

        /// <summary>
        /// PropertySmall and TransitionSmall below are single icons with no gray or big variant in
        /// this class.
        /// </summary>
        internal static System.Drawing.Icon PropertySmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("PropertySmall", resourceCulture); }
        }

        internal static System.Drawing.Icon TransitionSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("TransitionSmall", resourceCulture); }
        }

        /// <summary>
        /// The Var icons begin here. Each of VarInOutSmall, VarInputSmall, VarOutputSmall,
        /// VarSmall, VarStatSmall and VarTempSmall is its own key.
        /// </summary>
        internal static System.Drawing.Icon VarInOutSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("VarInOutSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon VarInputSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("VarInputSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon VarOutputSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("VarOutputSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon VarSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("VarSmall", resourceCulture); }
        }

        internal static System.Drawing.Icon VarStatSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("VarStatSmall", resourceCulture); }
        }

        /// <summary>
        /// The last icon of the class. It resolves through the shared manager with
        /// Resources.Culture, as the others do.
        /// </summary>
        internal static System.Drawing.Icon VarTempSmall {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("VarTempSmall", resourceCulture); }
        }
    }
}
