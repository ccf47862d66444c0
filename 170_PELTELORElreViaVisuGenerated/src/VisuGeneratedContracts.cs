using System;

// The generated visualization's own types that its interfaces name and no part declares, written from their callers:
// the interfaces here only pass them on, so they hold no members; those that 671 reads come with it.
namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>A point of the visu library (VISU_STRUCT_POINT); IVisuStructPoint2 adds its coordinates.</summary>
    public interface IVisuStructPoint
    {
    }

    /// <summary>A rectangle of the visu library (VISU_STRUCT_SIMPLE_RECTANGLE); IVisuStructSimpleRectangle2 adds its corners.</summary>
    public interface IVisuStructSimpleRectangle
    {
    }

    public interface IVisuStructFont
    {
    }

    public interface IVisuStructTextProperties
    {
    }

    public interface IVisuStructElementTexts
    {
    }

    public interface IVisuStructDynamicTexts
    {
    }

    public interface IVisuStructElementLook
    {
    }

    public interface IVisuStructEvent
    {
    }

    /// <summary>The system time of the run-time (SysTimeRtc); ISysTimeDate3 reads what ISysTimeDate sets.</summary>
    public interface ISysTimeDate2 : ISysTimeDate
    {
    }

    /// <summary>A value assigned to an id (a member of an element's structure) in the generated code.</summary>
    public interface IAssignment
    {
        /// <summary>Set where a table's column template gets the id of its path relative to the template (670).</summary>
        long Id { get; set; }

        /// <summary>The member path the assignment sets (670's table and combo box read it).</summary>
        string CompletePath { get; }

        object Value { get; }

        /// <summary>The same assignment with another value.</summary>
        IAssignment CreateCopy(object value);
    }

    /// <summary>The initialize and update assignments a type node collection gives.</summary>
    public interface IAssignmentsBundle
    {
        IAssignment[] InitializeAssignments { get; }

        IUpdateAssignment[] UpdateAssignments { get; }
    }

    /// <summary>Turns assignments into the id-to-value tables an element's SetValuesGeneric takes (671's AssignmentTools).</summary>
    public interface IAssignmentTools
    {
        System.Collections.Hashtable GetAssignments(IAssignment[] assignments);

        /// <summary>Evaluates update assignments; lErrorCode gets the error state of the element.</summary>
        System.Collections.Hashtable GetAssignments(IUpdateAssignment[] updateAssignments, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext, IElementErrorHandling errorHandling, ref long lErrorCode);
    }

    /// <summary>Keeps the errors of the elements of a visualization and hands out the codes they are known by.</summary>
    public interface IElementErrorHandling
    {
        uint RegisterErrorMessage(string stMsg);

        uint RegisterException(Exception ex);
    }

    public interface IEventQueue
    {
        /// <summary>Queues an event of the editor for the visualization (the integrated visualization's online state posts
        /// its monitoring, invalidation and input events): its tag and parameters, the client, the rectangle to redraw and
        /// the additional data with its size.</summary>
        void PostEvent(uint dwTag, uint dwParam1, uint dwParam2, uint dwClientId, IVisuStructSimpleRectangle rect, short[] additionalData, int additionalSize, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }

    /// <summary>The interface variables of a dialog with their values (the visual editor's integrated visualization).</summary>
    public interface IDialogInterface
    {
        object GetValue(string stVariableName);

        /// <summary>Sets a variable of the dialog's interface (661's DialogInterface holds it, the input actions set the dialog's inputs).</summary>
        void SetValue(string stVariableName, object value);

        System.Collections.Generic.ICollection<string> Variables { get; }
    }

    public interface IDialogManagerBase
    {
        // The members the input actions call on the visualization's dialog manager in the integrated visualization (the
        // generated code of the library's dialog manager implements it; no part does).
        /// <summary>The dialog of the name, or null.</summary>
        IVisualisationDialogIEC GetDialog(string stDialogName, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        /// <summary>The interface of the dialog for the client.</summary>
        IDialogInterface GetClientInterface(IVisualisationDialogIEC dialog, IVisuStructClientData clientData, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        /// <summary>Opens the dialog for the client, modal or not, at the position (null: where the dialog says).</summary>
        void OpenDialog(IVisualisationDialogIEC dialog, IVisuStructClientData clientData, bool bModal, IVisuStructSimpleRectangle position, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        /// <summary>Opens the dialog and, after the results the list's flags name, writes its outputs to the list's variables.</summary>
        void OpenDialog2(IVisualisationDialogIEC dialog, IVisuStructClientData clientData, bool bModal, IVisuStructSimpleRectangle position, IVisuStructDialogOutputInfoList outputInfoList, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        /// <summary>Makes the dialog known to the manager (the integrated visualization registers the dialogs it created).</summary>
        void RegisterDialog(IVisualisationDialogIEC dialog, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }

    /// <summary>A dialog manager that opens a dialog with flags and the element it was opened from (the input actions ask for it).</summary>
    public interface IDialogManagerSupportsCallingElement : IDialogManagerBase
    {
        void OpenDialog4(IVisualisationDialogIEC dialog, IVisuStructClientData clientData, bool bModal, IVisuStructSimpleRectangle position, object positionReference, long flags, IVisualElementIEC callingElement, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }

    /// <summary>A complex input whose values are set and which is executed by name (the generated code of an element).</summary>
    public interface IComplexInputGenericAccess
    {
        void SetValuesGeneric(System.Collections.Hashtable values);

        void ExecuteGeneric(string stMethod, System.Collections.Hashtable htParameters, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }

    /// <summary>A complex input whose execution tells whether it did something.</summary>
    public interface IComplexInputGenericAccess2 : IComplexInputGenericAccess
    {
        bool ExecuteGeneric2(string stMethod, System.Collections.Hashtable htParameters, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }

    /// <summary>Creates the dynamic arrays of a type node collection and their elements.</summary>
    public interface IDynamicArrayProcessorDelegate
    {
        void Initialize(IVisualisationFactoryCreateArguments createArguments);

        object CreateArray(string stTypeName, int iChildCount);

        object CreateArrayElement(object array, int iIndex, string stTypeName);

        void InitializeArrayElement(object arrayElement, string stKey, object value);

        /// <summary>Called when all elements of the array are initialized.</summary>
        void Finished(object array);
    }

    /// <summary>Also gives the web visualization's XML generator to the element initialization.</summary>
    public interface IDynamicArrayProcessorDelegate2 : IDynamicArrayProcessorDelegate
    {
        void InitializeArrayElement(object arrayElement, string stKey, object value, PELTELOR.ElreVia.VisualElem.IWebVisualizationXmlGenerator webVisualizationXmlGenerator);
    }

    /// <summary>Initializes an element from a whole type node path component.</summary>
    public interface IDynamicArrayProcessorDelegate3 : IDynamicArrayProcessorDelegate2
    {
        void InitializeArrayElement(object arrayElement, ITypeNodePathComponent path, PELTELOR.ElreVia.VisualElem.IWebVisualizationXmlGenerator webVisualizationXmlGenerator);
    }

    /// <summary>Tells whether an object is an instance a complex element call can work with (and may replace it).</summary>
    public interface IComplexElementCallProcessorDelegate
    {
        bool IsValidInstance(ref object obj);
    }

    /// <summary>A complex element of a visualization (a table, trend, trace or alarm table) called by the generated code.</summary>
    public interface IComplexElementCall
    {
        /// <summary>A call of the generated code without parameters (670's calls answer true).</summary>
        bool ElementCall(IVisualElementIEC pVisElement, IVisualisationIEC parentVis, long dwFlags, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);

        /// <summary>A call of the generated code with its call parameters (a structure the element's kind defines).</summary>
        bool ElementCall(IVisualElementIEC pVisElement, IVisualisationIEC parentVis, object callParams, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }

    /// <summary>A generated element that gives the elements of its dynamic arrays (the converter's interface name IDynamicArrayElementGetterProvider).</summary>
    public interface IDynamicArrayElementGetterProvider
    {
        PELTELOR.ElreVia.ConvertedIECCode.IGenericSetterProvider GetDynamicArrayElementGeneric(string stArrayName, int iIndex);
    }

    /// <summary>A generated element embedded in another (the attribute UsesIEmbeddedVisualElement), which gives its owner.</summary>
    public interface IEmbeddedVisualElement
    {
        IVisualElementIEC GetOwner(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }

    /// <summary>The error an integrated visualization's input action reports (the input delegate shows its message).</summary>
    public class IntegratedVisuInputActionException : Exception
    {
        public IntegratedVisuInputActionException(string stErrorMessage)
            : base(stErrorMessage)
        {
            this.ErrorMessage = stErrorMessage;
        }

        public string ErrorMessage { get; private set; }
    }

    /// <summary>An assignment that knows its id, value and source position (the visualization checker (666) reads them).</summary>
    public interface IAssignment2 : IAssignment
    {
        long SourcePosition { get; }

        /// <summary>Whether the assigned property takes an expression (the checker checks only those).</summary>
        bool ExpressionAllowed { get; }
    }

    /// <summary>The assignment of 671's Assignment class, which it implements.</summary>
    public interface IAssignment3 : IAssignment2
    {
    }

    /// <summary>An update assignment that stands for an error found when the assignment was generated.</summary>
    public interface IErrorUpdateAssignment : IUpdateAssignment
    {
        void Initialize(uint uiErrorCode, long lSourcePosition, IVisualizationData visualizationData);
    }

    /// <summary>A frame parameter assignment of an instance path (the visualization checker (666) leaves its value unchecked).</summary>
    public interface IInstancePathFrameParameterAssignment : IFrameParameterAssignment3
    {
    }

    /// <summary>Collects the input variables of a complex input (671's input variables checker).</summary>
    public interface IComplexInputVariableCollector
    {
        void Initialize(IInputVariablesChecker inputVariablesChecker);

        void ProcessComplexInput(PELTELOR.ElreVia.VisualElem.IComplexInput complexInput, IVisualisationElement visualElement, IVariablePreprocessor variablePreprocessor);
    }

    /// <summary>The path component of an array type node (671's type node collector).</summary>
    public interface IArrayTypeNodePathComponent : ITypeNodePathComponent
    {
        string BaseClassName { get; }

        int Size { get; }
    }

    /// <summary>A complex element (a table, trend or trace) that the type node collector initializes with its parameters.</summary>
    public interface IComplexElementCallInitialized
    {
        void Initialize(IComplexElementCallInitializeParameters initParams);

        /// <summary>Hands the element the dynamic array that the collection found, once the collection is done.</summary>
        void PreprocessDynamicArray(ref object[] array);
    }

    /// <summary>A complex element that is also given the value of its type node.</summary>
    public interface IComplexElementCallInitialized2 : IComplexElementCallInitialized
    {
        void Initialize(IComplexElementCallInitializeParameters initParams, object value);
    }

    /// <summary>The parameters a complex element is initialized with (671's ComplexElementCallInitializeParameters).</summary>
    public interface IComplexElementCallInitializeParameters
    {
        Guid OnlineApplication { get; }

        int VisuContainingProjectHandle { get; }

        IGeneratedVisualizationInstance VisualizationInstance { get; }

        IGeneratedElementObjectFactory ElementObjectFactory { get; }

        PELTELOR.ElreVia.ConvertedIECCode.IGeneratedAssemblyObjectFactory AssemblyObjectFactory { get; }

        PELTELOR.ElreVia.ConvertedIECCode.IEnumValueLookup EnumValueLookup { get; }

        ITypeNodeCollector TypeNodeCollector { get; }

        IVisualizationData VisualizationData { get; }

        IVisuOnlineManagerInitialized VisuOnlineManager { get; }

        IVisuMessageManager VisuMessageManager { get; }

        int TopLevelPosition { get; }

        long SourcePosition { get; }
    }

    public interface IComplexElementCallInitializeParameters2 : IComplexElementCallInitializeParameters
    {
    }

    /// <summary>Also hands out the create arguments and the visual object (the table element (670) reads the visual object).</summary>
    public interface IComplexElementCallInitializeParameters3 : IComplexElementCallInitializeParameters2
    {
        IVisualisationFactoryCreateArguments GetCreateArguments();

        PELTELOR.ElreVia.VisualObject.IVisualObject GetVisualObject();
    }

    /// <summary>The error the generated visualization raises when a referenced visualization cannot be used.</summary>
    [Serializable]
    public class VisuGeneratedException : Exception
    {
    }

    /// <summary>What a type node collection is evaluated for (671's collectors pass these).</summary>
    public enum EvaluationType
    {
        Standard,
        STATIC,
        Compile,
        MultiSampleScreenshot,
    }

    /// <summary>The arguments of <see cref="LogMessageEventHandler"/>.</summary>
    public class LogMessageEventArgs : EventArgs
    {
        public LogMessageEventArgs(string stLogMessage, int iClassId)
        {
            LogMessage = stLogMessage;
            ClassId = iClassId;
        }

        /// <summary>The text the visualization logged.</summary>
        public string LogMessage { get; private set; }

        /// <summary>The log class of the message (1 information, 2 warning, 4 and 8 errors, as the editor maps them).</summary>
        public int ClassId { get; private set; }
    }
}

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>The web visualization's XML generator, second version; the generated visualization's element factory uses it.</summary>
    public interface IWebVisualizationXmlGenerator2 : IWebVisualizationXmlGenerator
    {
        /// <summary>The complex variable in the normalized form the configuration names it by (the input actions call it).</summary>
        string AddNormalizedComplexVariable(string stVariable);
        /// <summary>The type of the expression's result, where the typifier gives none (the dialog action's parameters).</summary>
        PELTELOR.ElreVia.Core.LanguageModel.ICompiledType DetermineResultType(string stExpression);
    }
}
