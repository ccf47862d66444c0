// Contracts of the visual element model that the element classes implement and their callers use,
// declared by no part: written from their implementing classes and callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualElem
{
    // The XY chart's editor values (numbered as the code generation's tables read them: 666's XY chart element
    // initialization turns each value into the runtime literal); the names of other versions are aliases, where the
    // code shows the same meaning.
    public enum EXYCurveChartType
    {
        Line = 0,
        Bar = 1,
        Area = 2,
        Off = 3,
        Bars = Bar,
        XY_CURVE_CHART_TYPE_BAR = Bar,
        XY_CURVE_CHART_TYPE_LINE = Line,
        XY_CURVE_CHARTTYPE_LINE = Line,
        XY_CURVE_CHARTTYPE_BAR = Bar,
        XY_CURVE_CHARTTYPE_AREA = Area,
    }

    public enum EXYCurveFillingType
    {
        None = 0,
        Draw = 1,
        Gradient = 2,
        WithReference_FT = 3,
        XY_CURVE_AREA_PLAIN = Draw,
        XY_CURVE_AREA_GRADIENT = Gradient,
    }

    public enum EXYCurveLineType
    {
        Line = 0,
        StepL = 1,
        StepH = 2,
        Point = 3,
        None = 4,
        XY_CURVE_LINE_LINE = Line,
    }

    public enum EXYLvLLabelPosition
    {
        Inline = 0,
        Above = 1,
        Below = 2,
        Left = 3,
        Right = 4,
        XY_LVLLABEL_INLINE = Inline,
    }

    public enum EXYPointType
    {
        None = 0,
        Dot = 1,
        Cross = 2,
        SmallO = 3,
        BigO = 4,
        XY_CURVE_POINT_NONE = None,
    }

    // Variable: the chart is updated when the update variable is set (the editor's Step/Cyclic page shows and checks
    // that variable); Automatic: updated by itself, optionally enabled by a variable (PlcTask/AutoUpdate).
    public enum EXYUpdateType
    {
        Variable = 0,
        Automatic = 1,
        Standard = 2,
        UPD_VARIABLE = Variable,
        Step = Variable,
        Cyclic = Variable,
        UPD_AUTOMATIC = Automatic,
        PlcTask = Automatic,
        AutoUpdate = Automatic,
    }

    // A variable's attributes, combined as flags by the XY chart's controllers (|=, &): one bit each; Unknown, the
    // value the controllers start from, is none.
    [Flags]
    public enum EXYVariableAttrib
    {
        Unknown = 0,
        Array = 0x1,
        CONST = 0x2,
        CURVE = 0x4,
        Default = 0x8,
        IMAGEINDEX_CONST = 0x10,
        IsCAN = 0x20,
        IsDynamic = 0x40,
        IsStruct = 0x80,
        Konstant = 0x100,
        Literal = 0x200,
        NotReferenced_ATTR = 0x400,
        UserDefinied = 0x800,
        // Set where the text is an expression (written as it stands into the generated code); no editor of this
        // version sets it.
        VAR_ATTR_IS_EXPRESSION = 0x1000,
        // A number written as it stands: an axis limit (Literal) or a curve index (IMAGEINDEX_CONST).
        VAR_ATTR_IS_LITERAL = Literal | IMAGEINDEX_CONST,
        // The XY chart call's (670) names of another version: an axis limit given as a literal number, or as a
        // named constant.
        ExyAaVariable = Literal,
        ExyAaConstvalue = CONST,
    }

    public enum EZeroLineTypes
    {
        Both = 0,
        No = 1,
        X = 2,
        Y = 3,
        // The XY chart call's (670) name of another version.
        ExyZlNo = No,
    }

    public enum FrameSelectionType
    {
        // The kinds of frame selection change the script driver (184) creates.
        Local,
        Global,
    }

    public enum GlobalAssignType
    {
        // The script driver (184) casts its SwitchFrameVisualizationGloballyType (Assignment = 0,
        // AssignmentExpression) to this type; the frame selection control's AssignType has the same values.
        Directly = 0,
        Expression = 1,
    }

    [Flags]
    public enum HotkeyRaiseEvents
    {
        // The events a hotkey raises, as the visual editor (661) reads them: on key-down, on key-up, or both.
        None = 0,
        KeyDown = 1,
        KeyUp = 2,
    }

    public interface IAlarmTableComplexElementDelegate
    {
        void Initialize(IVisualElem visualElem);

        string GetAlarmGroups();

        string GetAlarmClasses();

        string GetAllValue();

        byte GetPriorityFrom();

        byte GetPriorityTo();

        string GetFilterCriterion();

        PELTELOR.ElreVia.Core.Objects.IMetaObjectStub GetApplication(Guid gdApplication, int iProjectHandle);
    }

    public interface IAlarmTableComplexElementDelegate2 : IAlarmTableComplexElementDelegate
    {
        // The members the visual object's alarm table generator calls (663's delegate holds them).
        int GetMaximumNumberOfVisibleRows();
    }

    public interface IAlarmTableComplexElementDelegate3 : IAlarmTableComplexElementDelegate2
    {
        string GetAlarmConfigurationContainingApplication();

        PELTELOR.ElreVia.Core.Objects.IMetaObjectStub GetAlarmConfigurationContainingApplication(PELTELOR.ElreVia.Core.Objects.IMetaObject moVisu);
    }

    public interface IAnimatedBitmapElementCreator
    {
    }

    public interface IAnimatedBorderedElementCreator
    {
    }

    public interface IAnimatedColoredElementCreator
    {
    }

    public interface IAnimatedColoredElementCreatorEx
    {
    }

    public interface IAnimatedElementCreator
    {
        /// <summary>The expression that deactivates the element's inputs (663's creators hold it; the editor's wizards set it).</summary>
        string DeactivateInputsExpression { get; set; }
    }

    public interface IAnimatedFilledElementCreator
    {
    }

    public interface IAnimatedRectangularElementCreator
    {
    }

    public interface IAnimatedTextElementCreator
    {
        /// <summary>The variable whose value the element's text shows (663's creators hold it; the editor's wizards set it).</summary>
        string TextVariableExpression { get; set; }
    }

    /// <summary>The application an element's data lives in (663's ApplicationConfigurationEvaluator holds it; the trace and XY chart editors, 666 and 661 ask).</summary>
    public interface IApplicationConfigurationEvaluator
    {
        /// <summary>The name of the application the element is configured for; empty when none is.</summary>
        string GetDataContainingApplication(IVisualElem visuElem);

        /// <summary>The configured application, else the one owning the visualization; null when none.</summary>
        PELTELOR.ElreVia.Core.Objects.IMetaObjectStub GetDataContainingApplication(PELTELOR.ElreVia.Core.Objects.IMetaObject moVisu, IVisualElem visuElem);
    }

    public interface IArrayBoundDescription
    {
        /// <summary>The bound as configured (a literal or a constant's name).</summary>
        string BoundIdentifier { get; }

        /// <summary>The bound's value at configuration time.</summary>
        int BoundValue { get; }
    }

    /// <summary>A bound that may be a variable (663's ArrayBound).</summary>
    public interface IArrayBoundDescription2 : IArrayBoundDescription
    {
        bool IsVariableBound { get; }
    }

    public interface IArrayDeclaration
    {
    }

    public interface IArrayInfoUpdater
    {
        // Held by the implementer (663's data array listener) and called by 665's histogram updater.
        bool IsToUpdateForWrongBorders(IVisualElemMemberProvider visualElemMemberProvider, int projectHandle, System.Guid objectGuid);

        bool UpdateArrayVarInfo(IVisualElemMemberProvider visualElemMemberProvider, int projectHandle, System.Guid objectGuid);
    }

    public interface IArrayTypeNode : ITypeNode
    {
        /// <summary>The array's lower bound.</summary>
        int LowerBound { get; }

        /// <summary>The array's upper bound.</summary>
        int UpperBound { get; }
    }

    public interface IArrayVariableDescription
    {
        IArrayBoundDescription[] ArrayBounds { get; }

        string DataArrayType { get; }

        int ColumnCount { get; }

        int RowCount { get; }

        int FirstColumnIndex { get; }

        int FirstRowIndex { get; }

        string[] ColumnNames { get; }

        PELTELOR.ElreVia.Core.LanguageModel.TypeClass[] ColumnTypes { get; }

        /// <summary>The kind of the array (663's DataVariableInformation holds it; the two-dimensional array's
        /// initialization of the textual code generation reads it).</summary>
        EArrayType ArrayType { get; }
    }

    public interface IAssignmentDescription
    {
    }

    public interface IAttachedElementSupportingElementCreator
    {
        /// <summary>The instance name of the element this one is attached to (663's creators hold it; the trend wizard sets it).</summary>
        string AttachedElementInstanceName { get; set; }
    }

    public interface IAvailableInputEvent
    {
        string EventName { get; }

        string MethodName { get; }
    }

    /// <summary>The trace element's appearance: its time axis, common value axis and diagram (663's AppearanceSettings).</summary>
    [ReleasedInterface]
    public interface IAppearanceSettings : IGenericObject
    {
        IAxisSettings TimeAxis { get; set; }

        IAxisSettings YAxisCommon { get; set; }

        IDiagramSettings Diagram { get; set; }
    }

    /// <summary>An axis of the trace element (663's AxisSettings holds the members of all versions).</summary>
    [ReleasedInterface]
    public interface IAxisSettings : IGenericObject
    {
        EAxisScaleMode Mode { get; set; }

        double MinVal { get; set; }

        double MaxVal { get; set; }

        double Range { get; set; }

        bool DrawDescription { get; set; }

        string Description { get; set; }

        Color Color { get; set; }

        IFontDesc Font { get; set; }

        bool DrawGrid { get; set; }

        Color GridColor { get; set; }
    }

    public interface IAxisSettings2 : IAxisSettings
    {
        bool TickMarkFixedSpacing { get; set; }

        double TickMarkFixedDistance { get; set; }

        int TickMarkFixedSubdivisions { get; set; }
    }

    public interface IAxisSettings3 : IAxisSettings2
    {
        INamedStyleColor GridStyleColor { get; set; }

        INamedFontDescription StyleFont { get; set; }
    }

    public interface IAxisSettings4 : IAxisSettings3
    {
        INamedStyleColor AxisStyleColor { get; set; }
    }

    public interface IAxisSettings5 : IAxisSettings4
    {
        string MinimumVariable { get; set; }

        string MaximumVariable { get; set; }
    }

    public interface IBackgroundSettings
    {
        // Set by the visual object (the static element optimizer copies them, the image pool move sets the id) and the
        // visual editor; 663's BackgroundSettings holds the setters.
        bool UseBackgroundBitmap { get; set; }

        string BackgroundBitmapId { get; set; }

        bool UseBackgroundColor { get; set; }

        int BackgroundColor { get; set; }
    }

    public interface IBackgroundSettings2 : IBackgroundSettings
    {
        /// <summary>The named colour of the style the background takes, if one is set.</summary>
        object NamedBackgroundColor { get; set; }

        // The background's gradient and whether it is used (663's BackgroundSettings holds them, 661's background
        // editor reads and writes them).
        bool UseBackgroundGradient { get; set; }

        GradientView BackgroundGradient { get; set; }
    }

    public interface IBasicTypeNode : ITypeNode
    {
        object Value { get; set; }
        void CreateValueContent();

        // Held by the implementer (663's BasicTypeNode) and read by 665's code converter and updaters.
        bool AcceptsExpression { get; }

        /// <summary>The names of the values of the node's enumeration, none where it is no enumeration.</summary>
        string[] EnumValues { get; }
    }

    public interface IBasicTypeNode2 : IBasicTypeNode
    {
        BasicTypeNodeFlags Flags { get; }

        bool HasFlag(BasicTypeNodeFlags flag);
    }

    public interface IBasicTypeNode3 : IBasicTypeNode2
    {
        // Held by the implementer (663's BasicTypeNode) and read by 665's code converter.
        /// <summary>The node's enumeration, or null.</summary>
        IEnumValueInformation EnumInfo { get; }
    }

    public interface IBasicTypeNode4 : IBasicTypeNode3
    {
        void SetValue(object value, bool bAssignToMemberIfPossible);
    }

    public interface IBitmapElementCreator
    {
    }

    public interface IBooleanElementCreator
    {
        /// <summary>The boolean variable the element shows (663's creators hold it; the editor's wizards set it).</summary>
        string Variable { get; set; }
    }

    public interface IBorderedElementCreator
    {
    }

    public interface IBorderedElementCreator2 : IBorderedElementCreator
    {
    }

    public interface IButtonActionExecuterBase
    {
    }

    public interface IButtonCreator : IVisualElemCreator, IRectangularElementCreator, ITextElementCreator, IColoredElementCreator,
        IAnimatedElementCreator, IAnimatedTextElementCreator
    {
    }

    public interface IButtonCreator2 : IButtonCreator
    {
    }

    public interface ICheckboxCreator
    {
        /// <summary>The boolean variable the checkbox shows and sets.</summary>
        string Variable { get; set; }

        /// <summary>The checkbox's text.</summary>
        string Text { get; set; }
    }

    public interface ICheckboxCreator2 : ICheckboxCreator, IVisualElemCreator, IRectangularElementCreator
    {
        /// <summary>The checkbox's position (663's CheckboxCreator holds it; the editor's wizards set it).</summary>
        System.Drawing.Rectangle Position { get; set; }
    }

    public interface IClientObjectConfiguration
    {
        /// <summary>The animation's duration, as the user wrote it (an expression), or empty.</summary>
        string AnimationDuration { get; set; }

        /// <summary>Whether the element comes to the foreground while it moves (an expression), or empty.</summary>
        string BringToForeground { get; set; }

        // The visual object's static element optimizer and client animation builder ask it (663's element configuration
        // holds it).
        bool AnimationConfigured { get; }
    }

    public interface IClientObjectConfiguration2 : IClientObjectConfiguration
    {
    }

    public interface IClippingElementCreator
    {
    }

    public interface ICodeGenContext
    {
        /// <summary>The name of the element's instance in the generated code (666's CodeGenContext holds it, the file
        /// transfer input actions' code providers ask it).</summary>
        string GetInstanceName(IVisualElem element);
    }

    public interface IColoredElementCreator
    {
    }

    public interface IColoredElementCreator2 : IColoredElementCreator
    {
    }

    public interface IComboboxArrayCreator
    {
    }

    public interface IComboboxIntegerCreator
    {
    }

    public interface ICommonInputAssistantCategories
    {
        /// <summary>The input assistant categories of an expression in the calling object's context.</summary>
        PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] GetExpressionCategoriesWithContext(int projectHandle, Guid callingObject);
    }

    public interface ICommonInputAssistantCategories2 : ICommonInputAssistantCategories
    {
        /// <summary>The categories offering the variables whose type matches the given type (in/out variables too, if asked).</summary>
        PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] GetCategoriesForVariableMatchType(int projectHandle, Guid callingObject, string stVariableType, bool bVarInOut);
    }

    public interface IComplexInput
    {
        string Name { get; }

        /// <summary>The name of the input's implementation (its function block).</summary>
        string ImplementationName { get; }

        ITypeNodeTree DescriptionTree { get; }
    }

    public interface IComplexInput2 : IComplexInput
    {
        // The member by its type node's id (663's ComplexInput holds it); the visual object looks up a position's member.
        IVisualElemMember GetVisualElemMember(long id);
    }

    public interface IComplexInput3 : IComplexInput2
    {
        /// <summary>The input's name in the user's language (its name where it has none).</summary>
        string LocalizedName { get; }
    }

    public interface IComplexInput4 : IComplexInput3
    {
        /// <summary>The property view node of the input's member with the given id (the editor selects it).</summary>
        IPropertyViewNode GetPropertyViewNode(object obj);
    }

    public interface IComplexInputCreator
    {
        // The name of the complex input it configures (663's creators hold it, the element creators key them by it).
        string ImplementationName { get; }
    }

    public interface IComplexInputCreatorFactory
    {
        /// <summary>A new creator of the complex input of that type name (Visu_ToggleInput, Visu_TapInput); other names are refused.</summary>
        IComplexInputCreator CreateInstance(string stComplexInputTypeName);
    }

    public interface IComplexInputsProvider
    {
        /// <summary>The complex inputs configured for the node (the generated visualization's type node collector holds it,
        /// the complex inputs' variable searcher asks it).</summary>
        IComplexInput[] DetermineComplexInputs(IBasicTypeNode node);
    }

    public interface IComplexInputsVariableSearcher
    {
        string DetermineReferencedVariable(IBasicTypeNode node, IComplexInputsProvider complexInputsProvider, uint uiCurrentLanguagemodelVersion);
    }

    public interface IComplexPropertyChangeListener
    {
        bool PropertyChanged(IVisualElemMemberProvider visualElemMemberProvider, Guid guidOwningObject, PELTELOR.ElreVia.PropertyView.IPropertyViewNode propertyViewNode, ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree, ref object currentValue);

        void Replace(int nPositionOffset, int nLength, string stReplacement, IVisualElemMemberProvider visualElemMemberProvider, Guid guidOwningObject, ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree);
    }

    /// <summary>A configuration dialog of an element's packet (the trace and trace appearance dialogs); disposed after use.</summary>
    public interface IConfigurationDialog : IDisposable
    {
        /// <summary>Shows the dialog and stores its position (the editor's configuration commands show it so).</summary>
        DialogResult ShowDialogAndStorePosition();
    }

    /// <summary>A configuration dialog that hands back the packet it edited (the editor takes it over on OK).</summary>
    public interface IConfigurationDialog2 : IConfigurationDialog
    {
        ITraceMgrPacket ModifiedPacket { get; }
    }

    public interface IConstantWithOptionalExpression
    {
        /// <summary>The constant value.</summary>
        object Constant { get; set; }

        /// <summary>The optional expression that gives the value instead.</summary>
        string Expression { get; set; }
    }

    public interface IConversionForVariableEditorFactory
    {
    }

    public interface IFrameCreator3
    {
    }

    /// <summary>The host's global image pool searcher (the element model initializes it and searches the pool of an image file).</summary>
    public interface IGlobalImagePoolSearcher : PELTELOR.ElreVia.ImagePool.IGlobalImagePoolSearcher
    {
    }

    public interface IGroupBoxCreator : IVisualElemCreator, IRectangularElementCreator, ITextElementCreator
    {
    }

    public interface IHtml5ElementCreator
    {
    }

    public interface IImageCreator2
    {
    }

    public interface IImagePoolSearcher2 : PELTELOR.ElreVia.ImagePool.IImagePoolSearcher
    {
        // Called by the element model (663) and the repository's image helper (665) on the searcher the host hands out.
        void Initialize(int nProjectHandle, Guid gdSearchingObject, bool bSearchingObjIsApplication);

        PELTELOR.ElreVia.ImagePool.IImagePoolObject SearchForImagePool(string stImageId);

        bool LookInGlobalImagePool { get; set; }

        bool LookInLibraries { get; set; }
    }

    public interface IImagePoolUtilities
    {
    }

    public interface IInputActionControlHasVariableSize
    {
    }

    public interface IInputActionVisuUserMgmt
    {
    }

    public interface ILineCreator2
    {
    }

    public interface IPieCreator2
    {
    }

    public interface IPolygonCreator2
    {
    }

    public interface IPolygonCreator3 : IPolygonCreator2
    {
    }

    public interface ISimpleElemCreator2 : ISimpleElemCreator
    {
    }

    public interface ISimpleElemCreator3 : ISimpleElemCreator2
    {
    }

    public interface ITextfieldCreator2
    {
    }

    /// <summary>The trace configuration dialog is the editor's configuration dialog of a trace element (663's TraceConfigDialog hands back the packet it edited).</summary>
    public interface ITraceConfigDialog4 : ITraceConfigDialog3, IConfigurationDialog2
    {
        /// <summary>Shows the dialog over its owner (the editor view).</summary>
        DialogResult ShowDialogAndStorePosition(IWin32Window owner);
    }

    public interface ITraceConfigurationUtilities
    {
        /// <summary>A duration in microseconds as text in its fitting time unit (the tick distance gives the precision).</summary>
        string TimeToStr(double dTimeInMicros, double dTickDist);

        /// <summary>Parses a duration "number(time unit)"; the result is in microseconds.</summary>
        bool ParseDuration(string stDuration, bool bMicroSeconds, out double dDurationInMicros);

        /// <summary>A duration in microseconds as an IEC long time text (the trace appearance dialogs' microsecond resolution).</summary>
        string LTimeToStr(double dTimeInMicros, double dTickDist);

        /// <summary>An axis value as text (the tick distance gives the precision).</summary>
        string ValueToStr(double dValue, double dTickDist);
    }

    public interface ITraceConfigurationUtilities2 : ITraceConfigurationUtilities
    {
        /// <summary>The cycle time of the named task of an application in microseconds; null where none can be found.</summary>
        ulong? TaskCycleTimeMicros2(int iProjectHandle, Guid gdApplication, string stTaskName, PELTELOR.ElreVia.TaskConfig.ITaskObject taskObject);

        /// <summary>Parses an IEC number literal (as the XY chart's and trace's axis limits give it) to a double.</summary>
        bool ParseIECToDouble(string stValue, out double dValue);

        /// <summary>The colour with its luminance changed by the factor (the trace preview's minor grid).</summary>
        System.Drawing.Color ChangeLuminance(System.Drawing.Color color, double dFactor);
    }

    public interface ITrendVariableSettingsControl
    {
    }

    /// <summary>The input assistant category of one unit conversion object's conversions (661's category holds it).</summary>
    public interface IUnitConversionInputAssistantCategory : PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory
    {
        void SetObjectData(int nProjectHandle, Guid objGuid, string name);
    }

    public interface IVisuUserMgmtUtilities
    {
        bool CheckRemoteUserMgmtsSettings(PELTELOR.ElreVia.VisualObject.IVisualManagerObject5 visManObjParent, out PELTELOR.ElreVia.VisualObject.IVisuUserManagement visuUserMgmtToUse);
    }

    public interface IVisualElemDelegate2
    {
        /// <summary>A child was appended to a dynamic array of the element's description (the table, trace and alarm delegates hold it).</summary>
        void DynamicArrayChildInserted(IVisualElemMemberProvider visualElemMemberProvider, IDynamicArrayNode dynamicArrayNode, ITypeNode child);

        /// <summary>The child at the index was deleted from a dynamic array of the element's description.</summary>
        void DynamicArrayChildDeleted(IVisualElemMemberProvider visualElemMemberProvider, IDynamicArrayNode dynamicArrayNode, int iDeleteIndex);
    }

    public interface IVisualElemDelegate3 : IVisualElemDelegate2
    {
        void AfterDeserialize2(IVisualElem visualElem, IVisualElemMemberProvider visualElemMemberProvider);

        void AfterSerialize2(IVisualElem visualElem, IVisualElemMemberProvider visualElemMemberProvider);
    }

    public interface IVisualElemDelegateNotifySubElements
    {
    }

    public interface IVisualElemEditState
    {
    }

    /// <summary>
    /// What an element knows of the editor it is edited in (the members its implementers, the element's own context and
    /// the multiplier's, hold and the element reads): the project, the edited object, the active style, the hotkeys
    /// (as objects: the element casts them to its hotkey contracts) and the target constraints.
    /// </summary>
    public interface IVisualElemEditiorContext
    {
        int ProjectHandle { get; }

        Guid ObjectGuid { get; }

        PELTELOR.ElreVia.VisualStyles.IVisualizationStyle CurrentlyActiveStyle { get; }

        object AvailableHotkeysProvider { get; }

        object HotkeysConfiguration { get; }

        IVisualElemTargetConstraint[] TargetConstraints { get; }
    }

    public interface IVisualElemEditiorContext2 : IVisualElemEditiorContext
    {
        /// <summary>Whether the editor shows the visualization online.</summary>
        bool Online { get; }
    }

    /// <summary>
    /// What a new element is created from (the members its implementers, the editor's and the element creators' init
    /// data, hold and the element reads).
    /// </summary>
    public interface IVisualElemInitData
    {
        ISignature Signature { get; }

        string Identifier { get; }

        Guid OwningObjectGuid { get; }

        bool InitByDefault { get; }

        ISubElementType SubElementType { get; }
    }

    public interface IVisualElemInitData2 : IVisualElemInitData
    {
        /// <summary>The element's type name in the repository.</summary>
        string TypeName { get; }
    }

    public interface IVisualElemInitData3 : IVisualElemInitData2
    {
        int Id { get; }
    }

    public interface IVisualElemInitData4 : IVisualElemInitData3
    {
        object AvailableHotkeysProvider { get; }

        object HotkeysConfiguration { get; }
    }

    public interface IVisualElemInitData5 : IVisualElemInitData4
    {
        int ProjectHandle { get; }
    }

    public interface IVisualElemList : IEnumerable
    {
        int Count { get; }

        IVisualElem this[int nIndex] { get; set; }

        int Add(IVisualElem visualElem);

        void Insert(int nIndex, IVisualElem visualElem);

        // Held by 663's element list; the script driver (184) removes elements.
        void Remove(IVisualElem visualElem);
        IVisualElem GetVisualElem(int nIndex);

        // Held by the implementer (663's VisualElemList) and called by 665's profile switch updaters and the visual
        // editor (661): the update, and the editor's selection, hit tests and element access.
        void Update(VisualUpdateFlags updateFlags);
        bool IsToUpdate(VisualUpdateFlags updateFlags);
        IVisualElem[] SelectedElements { get; }
        int SelectionCount { get; }
        void SelectAll(bool bSelect);
        bool Select(System.Windows.Forms.Control cControl, int x, int y, bool bShift, bool bCtrl);
        bool SelectRect(ref Rectangle rectArea, bool bShift);
        void OffsetSelection(int xOffset, int yOffset);
        void PaintSelection(Graphics g);
        int GetSelectionRect(ref Rectangle rect);
        int FindElement(int x, int y);
        int FindElement(IVisualElem visualElem);
        int FindToEdit(int x, int y, ref Rectangle rect);
        int FindToModify(int x, int y);
        Cursor GetCursor(int x, int y, ref CursorState csState);
        IVisualElem GetVisualElemToModify(int nIndex);
    }

    public interface IVisualElemList2 : IVisualElemList
    {
        // Called by the visual object's text list utilities (666) after a global text list changed; 663's list holds it.
        void UpdateGlobalTextList(object globalTextListIn);
    }

    public interface IVisualElemList3 : IVisualElemList2
    {
        IBackgroundSettings Background { get; }
    }

    public interface IVisualElemList4 : IVisualElemList3
    {
        // Lets the elements that paint beyond their commands do so (663's VisualElemList; the visual editor, 661, calls it).
        void DoAdditionalPainting(Graphics graphics);
    }

    public interface IVisualElemList5 : IVisualElemList4
    {
        // The element ids at a point, as 663's VisualElemList holds them and the visual editor (661) asks for them:
        // the element to modify, the one to edit (with its edit rectangle) and the one found there.
        int FindToModifyId(int x, int y);

        int FindToEditId(int x, int y, ref Rectangle rect);

        int FindElementId(int x, int y);
    }

    public interface IVisualElemList6 : IVisualElemList5
    {
        /// <summary>Whether every element of the list has a dynamic visibility (the list then draws no static background);
        /// the visual editor (661) sets it when it saves.</summary>
        bool AllElementsHaveDynamicVisibility { get; set; }
    }

    public interface IVisualElemList7 : IVisualElemList6
    {
        // Selects the elements of the top level only (663's VisualElemList; the visual editor, 661, calls it).
        void SelectAllTopLevel();
    }

    public interface IVisualElemMember
    {
        object Value { get; set; }

        /// <summary>The member's id: the checksum of its path.</summary>
        long Id { get; }
    }

    public interface IVisualElemMemberList : System.Collections.IEnumerable
    {
        int Count { get; }

        int Add(IVisualElemMember visualElemMember);

        IVisualElemMember GetVisualElemMember(int nIndex);

        // Held by the implementer (663's VisualElemMemberList) and called by the element and its type nodes.
        IVisualElemMember this[int nIndex] { get; }

        void Insert(int nIndex, IVisualElemMember visualElemMember);

        void Remove(IVisualElemMember visualElemMember);

        void RemoveByTypeNodeId(long id);

        IVisualElemMember GetVisualElemMemberByTypeNodeId(long id);
    }

    public interface IVisualElemMemberProvider
    {
        IVisualElemMember GetVisualElemMember(string stPathForCRCCalculation);

        IVisualElemMember GetVisualElemMember(string stPathForCRCCalculation, bool bCreate, object initValue);
    }

    /// <summary>
    /// The member by its type node's id (the checksum of its path), as the element (663's GenericVisualElem) holds it
    /// and 665's profile switch updaters call it.
    /// </summary>
    public interface IVisualElemMemberProvider2 : IVisualElemMemberProvider
    {
        IVisualElemMember GetVisualElemMember(long id, string stPathForDebuggingPurposesOnly, bool bCreate, object initValue);
    }

    public interface IVisualElemSpecialPainting
    {
        SpecialPaintMode PaintMode { get; }

        void Paint(SpecialPaintMode paintInfo, Graphics g);
    }

    /// <summary>
    /// A constraint of the target the visualization runs on (its name and tag), which applies to all elements or, when
    /// selective, to those its '|'-separated element list names.
    /// </summary>
    public interface IVisualElemTargetConstraint
    {
        string Name { get; }

        object Tag { get; }

        string ElementList { get; }

        VisualElemTargetContraintFlags Flag { get; }

        bool Active { get; set; }
    }

    public interface IVisualElemTransformation
    {
        /// <summary>Whether the element is drawn rotated.</summary>
        bool IsRotation { get; }

        /// <summary>Turns a point of the element's rectangle as the element's rotation turns it.</summary>
        void RotatePoint(ref System.Drawing.Point pt);
    }

    public interface IVisualElemUndoRedo
    {
        // The element's position kept for undo and given back, as 663's GenericVisualElem holds them.
        object CreatePositionInfoObject();

        void ApplyPositionInfoObject(object positionInfo);
    }

    public interface IVisualFrameInfo
    {
        /// <summary>The names of the visualizations the frame shows.</summary>
        string[] ContainedVisualizations { get; set; }
    }

    public interface IVisualFrameInfo2 : IVisualFrameInfo
    {
    }

    public interface IVisualFrameInfo3 : IVisualFrameInfo2
    {
        // Held by 663's frame information; the visual editor (661) and the script driver (184) set the frame's visualizations.
        void SetContainedVisualizations(string[] stsNewVisus, int nProjectHandle, Guid gdUsingApplication);

        // Held by 663's frame information; the visual object's project import updater renames the frame's visualizations.
        void UpdateReferenceNames(string[] stsNewNames);
    }

    public interface IVisualFrameInfo4 : IVisualFrameInfo3
    {
        // Held by the implementer (663's VisualFrameInfo) and called by 665's frame updater.
        IEnumerable<IVisualFrameReference> ReferencedVisualizations { get; }

        void SetReferencedVisualizations(IEnumerable<IVisualFrameReference> newReferencedVisualizations, int projectHandle, System.Guid usingApplication);
    }

    public interface IVisualFrameInfo5 : IVisualFrameInfo4
    {
        // The names alone, as the visual object's refactoring renames a frame's visualization (663's VisualFrameInfo holds it).
        void OnlySetContainedVisualizations(string[] stsNewVisus);
    }

    public interface IVisualFrameReference
    {
        string ReferencedVisualization { get; }

        IVisualFrameReferenceParameters Parameters { get; }
    }

    public interface IVisualFrameReferenceParameters
    {
    }

    public interface IVisualFrameReferenceParameters2 : IVisualFrameReferenceParameters
    {
        // Held by the implementers (663's VisualFrameInfo and frame selection control) and read by 665's frame updater.
        IVisualizationNode VisualizationNode { get; }
    }

    public interface IVisualFrameReferenceParameters3 : IVisualFrameReferenceParameters2
    {
        void SetNodeTab(ITypeNode node);
    }

    public interface IVisualInformationService
    {
        // Held by the implementer (666's VisualizationInformationService) and asked by the element model (663) and the
        // repository's active profile resolver (665).
        bool UsesIntegratedVisualization(int iProjectHandle, Guid gdApplication);

        PELTELOR.ElreVia.VisualObject.EDisplayVariant GetCurrentDisplayVariants(int iProjectHandle, Guid gdApplication);
    }

    public interface IVisualInformationService2 : IVisualInformationService
    {
    }

    // The visualization's interface (its VAR_INPUT/VAR_IN_OUT declarations): held by the implementer (666's
    // VisualInterfaceService and VisualInterfaceVariable) and read by the element model and the visual object.
    public interface IVisualInterfaceService
    {
        void Initialize(PELTELOR.ElreVia.VisualObject.IVisualObject vo);

        IVisualInterfaceVariable[] GetVariables(PELTELOR.ElreVia.VisualObject.GetVariablesRequest req);

        PELTELOR.ElreVia.VisualObject.IVisualInterfaceErrorMessage[] GetErrorMessages();
    }

    public interface IVisualInterfaceService2 : IVisualInterfaceService
    {
        string GetDeclarationForLanguageModel();
    }

    public interface IVisualInterfaceService3 : IVisualInterfaceService2
    {
        IVisualInterfaceVariable[] GetVariables(PELTELOR.ElreVia.VisualObject.GetVariablesRequest req, bool bWithComments);
    }

    public interface IVisualInterfaceService4 : IVisualInterfaceService3
    {
    }

    public interface IVisualInterfaceService5 : IVisualInterfaceService4
    {
        void Initialize(PELTELOR.ElreVia.VisualObject.IVisualObject vo, bool xOnlyTextualInterface);
    }

    public interface IVisualInterfaceVariable
    {
        string Name { get; }
        string Type { get; }
        bool Reference { get; }
        PELTELOR.ElreVia.Core.LanguageModel.Operator VariableType { get; }
    }

    public interface IVisualInterfaceVariable1 : IVisualInterfaceVariable
    {
        string OrgName { get; }
    }

    public interface IVisualInterfaceVariable2 : IVisualInterfaceVariable1
    {
        Dictionary<string, string> Attributes { get; }
        long SourcePosition { get; }
    }

    public interface IVisualInterfaceVariable3 : IVisualInterfaceVariable2
    {
        PELTELOR.ElreVia.Core.LanguageModel.IExpression InitialValue { get; }
        string Comment { get; }
    }

    public interface IVisualInterfaceVariable4 : IVisualInterfaceVariable3
    {
        string TypeOrgSpelling { get; }
    }

    public interface IVisualizationNode : ITypeNode
    {
        string ReferencedVisualization { get; }
    }

    public interface IVisualizationNode2 : IVisualizationNode
    {
        // The visual object's event watcher and project import updater take a frame reference's new children from a
        // duplicate (663's VisualizationNode holds it).
        void UpdateChildren(IVisualizationNode2 accordingNewNode, IVisualElem owningElem);
        // A copy with the referenced visualization's current interface as children (663's VisualizationNode).
        IVisualizationNode2 GetDuplicateWithRecentChildren();
    }

    public interface IVisualizationNode3 : IVisualizationNode2
    {
        void UpdateReferencedVisualization(string stNewName);
    }

    public interface IVisualizationNode4 : IVisualizationNode3
    {
        IVisualizationNode4 GetDuplicateWithRecentChildren(int nProjectHandleContext, System.Guid gdAppContext);
    }

    public interface IVisualizationNode5 : IVisualizationNode4
    {
        // The visual object's refactoring and the visual editor's diff rename a declaration the node references (663's VisualizationNode holds it).
        void UpdateReferencedDeclaration(long cRCIdNumber, string stReplacedExpression, IVisualElem owningElem);
    }

    public interface IWebVisualizationXmlGenerator
    {
        // The members the input actions call as they write their part of the web visualization's configuration (the
        // generator is handed in by the web visualization's file generator; no part implements it).
        /// <summary>The application the configuration is written for.</summary>
        System.Guid OnlineApplication { get; }
        /// <summary>The expression in reverse polish notation, one snippet per operand or operator.</summary>
        System.Collections.Generic.IEnumerable<IXmlSnippet> GetRPN(string stExpression);
        /// <summary>The web visualization's type name for the IEC type name in the application.</summary>
        string GetJavaTypeForIECType(string stIecType, System.Guid gdApplication);
        /// <summary>Reports an error of the generation.</summary>
        void AddError(string stMessage);
    }

    /// <summary>A piece of the web visualization's configuration XML (an operand or operator of an expression).</summary>
    public interface IXmlSnippet
    {
        void AppendXmlSnippet(System.Xml.XmlTextWriter xmlwriter);
    }

    public interface IXYChartConfigurator
    {
        /// <summary>Gives a new XY chart's properties packet the defaults of the visualization's style (the configuration dialog holds it).</summary>
        void SetDefaultPackageValues(IXYChartPropertiesPacket packet, PELTELOR.ElreVia.VisualStyles.IVisualizationStyle visualizationStyle);

        /// <summary>The code generation's position of an editor position, for the chart, a curve or an axis (index+1),
        /// and the variable types the editor allows at a position (the configuration dialog holds them; the XY chart's
        /// code generation calls them).</summary>
        ushort CalculatePosition(EXYCodeGenPosition editorPosition, int auxIndex);
        ushort CalculatePositionForCurve(EXYCodeGenPosition editorPosition, int curve);
        ushort CalculatePositionForAxis(EXYCodeGenPosition editorPosition, int axis);
        bool GetVariableTypes(EXYCodeGenPosition position, ArrayList types);
    }

    public interface IXYChartConfigurator2 : IXYChartConfigurator
    {
        /// <summary>The value of a named constant of the application (an axis limit given by name; the configuration
        /// dialog holds it).</summary>
        bool GetConstValue(string variableName, Guid guidApplication, Guid guidVisualization, out int value);

        /// <summary>The chart's variables as searchable texts, and the field and index an element position stands for
        /// (the visual object's search and refactoring call them; the configuration dialog holds them).</summary>
        IList<PELTELOR.ElreVia.Core.Objects.SearchableTextBlock> GetSearchableVariables(IXYChartPropertiesPacket packet, int iElemIndexOrID);

        EXYCodeGenPosition DetermineEditorPosition(ushort position, out int auxIndex);

        /// <summary>Marks the chart position of a compile error (the editor shows it); whether it lies in the
        /// configuration page.</summary>
        void SetPositionError(ushort position);
        bool IsInConfigPage(ushort position);

        // The visual object finds, names and replaces the variables of an XY chart at an editor position (the
        // configuration dialog holds them).
        string GetVariableNameFromPosition(IXYChartPropertiesPacket packet, ushort position);

        string GetVariablePositionPath(IXYChartPropertiesPacket packet, ushort position);

        void ReplaceVariableNameFromPosition(IXYChartPropertiesPacket packet, ushort position, int positionOffset, int length, string replacement);
    }

    public interface IXYChartElementInitialization
    {
        /// <summary>The runtime value of an editor value of one of the XY chart's enumerations (666's XY chart element
        /// initialization holds it; the XY chart call fills the chart's structures with it).</summary>
        int GetEnumValueRT(EXYEnumForConversion useEnum, int value);

        /// <summary>The number of axis option bits.</summary>
        int GetNumAxisOption();

        /// <summary>The type names of the chart's element, axis and curve structures (a variable the dialog takes for
        /// one of them must be of that type).</summary>
        string ElemStructName { get; }
        string AxisStructName { get; }
        string CurveStructName { get; }
    }

    /// <summary>The XY chart's enumerations whose editor values are converted to runtime values (in no part: written
    /// from 666's XY chart element initialization, which converts them, and the XY chart call (670), which names them
    /// as another version does).</summary>
    public enum EXYEnumForConversion
    {
        XY_ENUM_BGTYPE,
        XY_ENUM_AXBGTYPE,
        XY_ENUM_GRADIENTTYPE,
        XY_ENUM_IMAGETYPE,
        XY_ENUM_ZEROLINETYPE,
        XY_ENUM_PENSTYLE,
        XY_ENUM_GRIDTYPE,
        XY_ENUM_AXISPOS,
        XY_ENUM_OPTIONS,
        XY_ENUM_LVLLABELPOS,
        XY_ENUM_CURSORTYPE,
        ExyEnumeffBck = XY_ENUM_BGTYPE,
        ExyEnumeffAx = XY_ENUM_AXBGTYPE,
        ExyEnumGradientType = XY_ENUM_GRADIENTTYPE,
        ExyEnumImageStyle = XY_ENUM_IMAGETYPE,
        ExyEnumZeroType = XY_ENUM_ZEROLINETYPE,
        ExyEnumLineStyle = XY_ENUM_PENSTYLE,
        ExyEnumGridType = XY_ENUM_GRIDTYPE,
        ExyEnumPosition = XY_ENUM_AXISPOS,
        ExyEnumAxisOptions = XY_ENUM_OPTIONS,
        ExyEnumPositionLabel = XY_ENUM_LVLLABELPOS,
        ExyEnumCursorType = XY_ENUM_CURSORTYPE,
    }

    public interface IXYChartPacketDiffContentProvider
    {
        IXYChartPropertiesPacket Packet { get; }
        _3S.ElreVia.ProjectCompare.IDiffGenericNodePair LeftRightNodes { get; }
        IXYChartPacketDiffGenericContentProvider DiffGenericContentProvider { get; }
    }

    public interface IXYChartPacketDiffGenericContentProvider
    {
        /// <summary>The chart packet of the compared object that a merge modifies.</summary>
        IXYChartPropertiesPacket GetXYCharPacket(PELTELOR.ElreVia.Core.Objects.IObject modifiableObject);
    }

    public interface IXYChartPacketDiffGenericSnippetContext : _3S.ElreVia.ProjectCompare.IDiffGenericSnippetContext
    {
        IXYChartPropertiesPacket Packet { get; set; }
        IXYChartPacketDiffGenericContentProvider DiffGenericContentProvider { get; set; }
    }

    public interface IXYChartPropertiesArrayDesc
    {
        IXYChartPropertiesArrayDesc CloneInterface();
        string LowerBorderLit { get; set; }
        string UpperBorderLit { get; set; }
        int LowerBorder { get; set; }
        int UpperBorder { get; set; }
    }

    public interface IXYChartPropertiesAxis
    {
        IXYChartPropertiesAxis CloneInterface();
        bool Autoscale { get; set; }
        INamedStyleColor AxisColor { get; set; }
        String AxisName { get; set; }
        EXYAxisPosition AxisPosition { get; set; }
        int BackgroundAlphaColor { get; set; }
        IXYGradientViewEx BackgroundGradient { get; set; }
        String BackgroundImageID { get; set; }
        EXYBackgroundImageStyle BackgroundImageStyle { get; set; }
        INamedStyleColor BackgroundImageTranspColor { get; set; }
        INamedStyleColor BackgroundStyleColor { get; set; }
        EXYAxisBackgroundType BackgroundType { get; set; }
        bool BackgroundUseImageTranspColor { get; set; }
        IXYChartPropertiesLevelLine GetLevelLineProperties(int num);
        bool IsErrorPresent();
        INamedStyleColor LabelColor { get; set; }
        XYChart.IXYNamedFontDescription LabelFont { get; set; }
        String LabelID { get; set; }
        int LabelRotation { get; set; }
        bool LabelUseColor { get; set; }
        IXYChartPropertiesLevelLine[] LevelLines { get; set; }
        double MaxValue { get; set; }
        double MinValue { get; set; }
        int Options { get; set; }
        String VariableAxis { get; set; }
        int NodeIndex { get; set; }
    }

    public interface IXYChartPropertiesAxis2 : IXYChartPropertiesAxis
    {
        String MaxValueVar { get; set; }
        EXYVariableAttrib MaxValueVarAttrib { get; set; }
        String MinValueVar { get; set; }
        EXYVariableAttrib MinValueVarAttrib { get; set; }
    }

    public interface IXYChartPropertiesAxis3 : IXYChartPropertiesAxis2
    {
        bool RotAligned { get; set; }
        double RotAngle { get; set; }
        String TLNumRep { get; set; }
    }

    public interface IXYChartPropertiesAxis4 : IXYChartPropertiesAxis3
    {
        TypeClass AxisDataType { get; set; }
        String FormatStr { get; set; }
        bool TwoLineLabels { get; set; }
    }

    public interface IXYChartPropertiesCurve
    {
        IXYChartPropertiesCurve CloneInterface();
        int HeapSize { get; set; }
        bool IsErrorPresent();
        int Priority { get; set; }
        int ArrayDimX { get; set; }
        int ArrayDimY { get; set; }
        string AxisToUse { get; set; }
        INamedStyleColor ChartBarStyleColorAlt { get; set; }
        INamedStyleColor ChartBarStyleColorBorder { get; set; }
        INamedStyleColor ChartBarStyleColorMain { get; set; }
        EXYChartBarType ChartBarType { get; set; }
        EPenStyle ChartLineLineStyle { get; set; }
        EXYCurveLineType ChartLineLineType { get; set; }
        byte ChartLineLineWidth { get; set; }
        EXYPointType ChartLinePointType { get; set; }
        INamedStyleColor ChartLineStyleColor { get; set; }
        EXYCurveChartType ChartType { get; set; }
        bool ChartUseLineColor { get; set; }
        string CurveName { get; set; }
        string CurveVariable { get; set; }
        string DataXVariable { get; set; }
        string DataXVariableBaseType { get; set; }
        string DataXVariableElement { get; set; }
        string DataXVariablePath { get; set; }
        string DataYVariable { get; set; }
        string DataYVariableBaseType { get; set; }
        string DataYVariableElement { get; set; }
        string DataYVariablePath { get; set; }
        int LowerBorderX1 { get; set; }
        int LowerBorderX2 { get; set; }
        int LowerBorderY1 { get; set; }
        int LowerBorderY2 { get; set; }
        INamedStyleColor ReferenceCurveColor { get; set; }
        string ReferenceCurveToUse { get; set; }
        int UpperBorderX1 { get; set; }
        int UpperBorderX2 { get; set; }
        int UpperBorderY1 { get; set; }
        int UpperBorderY2 { get; set; }
        string ValueVariable { get; set; }
        int NodeIndex { get; set; }
    }

    public interface IXYChartPropertiesCurve2 : IXYChartPropertiesCurve
    {
        IXYChartPropertiesArrayDesc[] ArrayDescDataXVariable { get; set; }
        IXYChartPropertiesArrayDesc[] ArrayDescDataYVariable { get; set; }
        int ChartAreaFillAlphaColor { get; set; }
        IXYGradientViewEx ChartAreaFillGradient { get; set; }
        INamedStyleColor ChartAreaFillStyleColor { get; set; }
        EXYCurveFillingType ChartAreaFillingType { get; set; }
        bool ChartAreaUseFillColor { get; set; }
        string DataIxMaxValue { get; set; }
        EXYVariableAttrib DataIxMaxValueAttrib { get; set; }
        string DataIxMinValue { get; set; }
        EXYVariableAttrib DataIxMinValueAttrib { get; set; }
    }

    public interface IXYChartPropertiesLevelLine
    {
        IXYChartPropertiesLevelLine CloneInterface();
        Boolean IsErrorPresent();
        XYChart.IXYNamedFontDescription LabelFont { get; set; }
        String LabelID { get; set; }
        EXYLvLLabelPosition LabelPosition { get; set; }
        Int32 LabelRotation { get; set; }
        EPenStyle LineStyle { get; set; }
        Boolean LineUseColor { get; set; }
        Boolean LineUseValue { get; set; }
        Double LineValue { get; set; }
        Byte LineWidth { get; set; }
        INamedStyleColor StyleColor { get; set; }
    }

    public interface IXYChartPropertiesPacket
    {
        string AutoUpdEnaVariable { get; set; }
        IXYChartPropertiesAxis[] Axes { get; set; }
        int BackgroundAlphaColor { get; set; }
        IXYGradientViewEx BackgroundGradient { get; set; }
        string BackgroundImageID { get; set; }
        EXYBackgroundImageStyle BackgroundImageStyle { get; set; }
        INamedStyleColor BackgroundImageTranspColor { get; set; }
        INamedStyleColor BackgroundStyleColor { get; set; }
        INamedStyleColor BackgroundStyleSecondColor { get; set; }
        EXYBackgroundType BackgroundType { get; set; }
        bool BackgroundUseImageTranspColor { get; set; }
        IXYChartPropertiesCurve[] Curves { get; set; }
        EPenStyle GridLine { get; set; }
        INamedStyleColor GridStyleColor { get; set; }
        EGridTypes GridType { get; set; }
        bool IsErrorPresent();
        // The curves and axes added and removed as 663's packet holds them (the XY chart dialog's defaults).
        void AddCurve(IXYChartPropertiesCurve curve);
        void RemoveCurveAll();
        void AddAxis(IXYChartPropertiesAxis axis);
        void RemoveAxisAll();
        EPenStyle MainCursorLine { get; set; }
        string MainCursorPosVariable { get; set; }
        INamedStyleColor MainCursorStyleColor { get; set; }
        ECursorTypes MainCursorType { get; set; }
        bool NewPacket { get; set; }
        EPenStyle SecondCursorLine { get; set; }
        INamedStyleColor SecondCursorStyleColor { get; set; }
        EXYUpdateType UpdateType { get; set; }
        string VariableElement { get; set; }
        string VariableUpdate { get; set; }
        EPenStyle ZeroLineStyle { get; set; }
        byte ZeroLineWidth { get; set; }
        INamedStyleColor ZeroStyleColor { get; set; }
        EZeroLineTypes ZeroType { get; set; }
        string PacketName { get; set; }
    }

    public interface IXYChartPropertiesPacket2 : IXYChartPropertiesPacket
    {
        bool GridBack { get; set; }
        void InsertAxis(int position, IXYChartPropertiesAxis axis);
        void InsertCurve(int position, IXYChartPropertiesCurve curve);
        void RemoveAxis(IXYChartPropertiesAxis axis);
        void RemoveCurve(IXYChartPropertiesCurve curve);
        void RemoveAxis(int position);
        void RemoveCurve(int position);
    }

    public interface IXYChartPropertiesPacketContainer
    {
        IXYChartPropertiesPacket Packet { get; set; }
    }

    public interface IXYGradientViewEx
    {
        IXYGradientViewEx CloneInterface();
        int Color1 { get; set; }
        object[] NamedColor1 { get; set; }
        int Color2 { get; set; }
        object[] NamedColor2 { get; set; }
        int ColorBrightness { get; set; }
        object[] NamedColorBrightness { get; set; }
        int Angle { get; set; }
        int CenterX { get; set; }
        int CenterY { get; set; }
        int GradientType { get; set; }
        int UseTwoColors { get; set; }
        int Brightness { get; set; }
        object[][] NamedColors { get; set; }
    }

    public enum InputActionCondition
    {
        Context = 0,
        ExplicitSelection = 1,
        MouseEntered = 2,
        MouseLeft = 3,
        // The conditions under which the hotkeys editor (661) offers a keyboard action: an action that sets an
        // output variable, one usable for the whole visualization, one that needs an element.
        OutputVariable = 4,
        VisuAccessRights = 5,
        ElementAccessRights = 6,
    }

    public interface Interval
    {
    }

    public enum MessageType
    {
        DOWN = 0,
        DoubleClick = 1,
        FINAL = 2,
        MOVE = 3,
        MSG_DOWN = 4,
        MSG_ESC = 5,
        MSG_MOVE = 6,
        MSG_RIGHT = 7,
        MSG_UP = 8,
        MouseDown = 9,
        MouseMove = 10,
        MouseUp = 11,
        Remove = 12,
        UP = 13,
        // The visual editor's (661) names: a double click, the right button, and leaving the editor.
        MouseDoubleClick = DoubleClick,
        Up = UP,
        MouseRightDown = 14,
        MouseRightUp = 15,
        LeaveVisualEditor = 16,
    }

}
