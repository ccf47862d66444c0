using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.Safety.NWLObject
{
    /// <summary>
    /// Type of Network editor view mode currently set
    /// </summary>
    public enum NWLDisplayMode
    {
        /// <summary>
        /// Members carry no explicit values, so LD is 0, FBD is 1 and IL is 2 by position.
        /// Reordering or inserting members changes those numbers for every caller that stores or
        /// compares them. Because LD is 0, it is also what default(NWLDisplayMode) yields.
        /// </summary>
        [ReleasedEnumMember]
        LD,
        /// <summary>
        /// INWLImplementationObject.DefaultViewMode is typed as string, yet its documentation names
        /// this enum as its value. Renaming a member therefore changes the text that Enum.ToString
        /// produces for it, not only the symbol used in code.
        /// </summary>
        [ReleasedEnumMember]
        FBD,
        /// <summary>
        /// IL is the last member, so a new member added here takes the next free number (3) and
        /// leaves the existing values unchanged.
        /// </summary>
        [ReleasedEnumMember]
        IL,

        /// <summary>The name the safety type provider (639) gives the ladder view.</summary>
        SZEBOX = LD,
        // The names the safety NWL editor (640) reads.
        NWL = 7500,
        Symbolic = 7501,
        Normal = 7502,
        Online = 7503,
        StraightConnections = 7504,
        BOOL = 7505,
        IL_Debug = 7506,
        ITL = 7507,
        PARENTHESIS = 7508,
        Statement = 7509,
        Full = 7510,
        StructuredText = 7511,
        Model = 7512,
        List = 7513,
        LadderView = LD,
        ILView = IL,
        FbdView = FBD,
        ElementsOnly = 7517,
        Mode_IL = IL,
        Edit = 7519,
        ELLine = 7520,
        Singleline = 7521,
        Multiline = 7522,
        Declaration = 7523,
        Address = 7524,
        Graphic = 7525,
        Contact = 7526,
        Enabled = 7527,
        CheckboxModus = 7528,
        Network = 7529,
        Condition = 7530,
        Ladder = LD,
    }

    /// <summary>
    /// Type information for all operands. The given types refer to the lookup functionality
    /// of the project and libraries.
    /// <p>Note: If there is a conflict between embedded types and named types the latter
    ///          can be referenced using the tag '<tt> declaration:</tt>' the embedded
    ///          one with '<tt> embedded:</tt>'. To prevent the user from inserting this tag
    ///          without a knowledge is recommended to use only embedded types by default.)
    /// </p>
    /// </summary>
    public enum TypeHandlingMode
    {
        /// <summary>
        /// Embedded is 0, so an uninitialised TypeHandlingMode field or default(TypeHandlingMode)
        /// selects embedded types. This matches the enum's note that recommends using embedded
        /// types by default.
        /// </summary>
        [ReleasedEnumMember]
        Embedded,
        /// <summary>
        /// Declaration selects named types. Per the enum's note, when an embedded type and a named
        /// type conflict, the named one is reached with the 'declaration:' tag and the embedded one
        /// with 'embedded:'.
        /// </summary>
        [ReleasedEnumMember]
        Declaration,
        /// <summary>
        /// Values follow declaration order: Embedded 0, Declaration 1, PreferEmbedded 2,
        /// PreferDeclaration 3. Any code that persists or switches on the numbers depends on this
        /// order staying fixed.
        /// </summary>
        [ReleasedEnumMember]
        PreferEmbedded,
        /// <summary>
        /// The trailing comma is legal in C# and has no effect. A member appended after it gets the
        /// value 4 without disturbing the existing ones.
        /// </summary>
        [ReleasedEnumMember]
        PreferDeclaration, 

        // The names the safety type provider (639) gives the four modes.
        UseEmbeddedTypesOnly = Embedded,
        UseDeclaredTypesOnly = Declaration,
        UseEmbeddedTypesFirstThenDeclared = PreferEmbedded,
        UseDeclaredTypesFirstThenEmbedded = PreferDeclaration,
        // The names the safety NWL editor (640) reads.
        LaxConversion = 7500,
        SerializeMode = 7501,
        TransferTypeToTree = 7502,
        Normal = 7503,
        UseValueType = 7504,
        Strict = 7505,
        All = 7506,
        Complete = 7507,
    }

    /// <summary>
    /// NWL Implementation object interface
    /// </summary>
    [ReleasedInterface]
    [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays", Justification = "Interface cannot be changed due to consistency with standard code base")]
    [SuppressMessage("AP.Patterns", "EventPattern", Justification = "Interface cannot be changed due to consistency with standard code base")]
    public interface INWLImplementationObject : IImplementationObject, ILanguageModelSnippetProvider
    {
        /// <summary>NWL general comment</summary>
        string NWLComment { get; set; }

        /// <summary>
        /// Default view mode for this object
        /// </summary>
        /// <value>NWLDisplayMode</value>
        string DefaultViewMode { get; set; }

        /// <summary>
        /// Get the networks list
        /// </summary>
        /// <value>The networks list</value>
        INetwork[] NetworkList { get; }

        /// <summary>
        /// Returns the network at index i
        /// </summary>
        /// <param name="i">Index of the network</param>
        /// <returns>Network at index i</returns>
        INetwork GetNetwork(int i);

        /// <summary>
        /// Appends a network
        /// </summary>
        /// <param name="inw">Network to append</param>
        void AppendNetwork(INetwork inw);

        /// <summary>
        /// Inserts a network
        /// </summary>
        /// <param name="i">Index where to insert network</param>
        /// <param name="inw">Network to insert</param>
        void InsertNetwork(int i, INetwork inw);

        /// <summary>
        /// Removes the network at index i
        /// </summary>
        /// <param name="i">Index where to remove network</param>
        void RemoveNetwork(int i);

        /// <summary>
        /// Replaces the network at index i
        /// </summary>
        /// <param name="i">Index where to insert network</param>
        /// <param name="inw">Network to insert</param>
        void ReplaceNetwork(int i, INetwork inw);

        /// <summary>
        /// Returns the index of an network
        /// </summary>
        /// <param name="inw">Network</param>
        /// <returns>Current index of given network</returns>
        int IndexOf(INetwork inw);

        /// <summary>
        /// Returns the next boxtree branch node number to resolve for the split point definitions
        /// </summary>
        /// <returns>Next free branch node number</returns>
        int GetNextBranchCounter();

        /// <summary>
        /// This event is raised when the snippet changes (only text).
        /// </summary>
        [SuppressMessage("AP.Naming", "AvoidDelegateInEvent", Justification = "Interface cannot be changed due to public usage")]
        event NetworkEventHandler Changed;
    }

    /// <summary>
    /// NWL Implementation object second generation interface
    /// </summary>
    [ReleasedInterface]
    public interface INWLImplementationObject2: INWLImplementationObject, IImplementationObject, ILanguageModelSnippetProvider
    {
        /// <summary>
        /// Accept an INWLItemVisitor
        /// </summary>
        /// <param name="visitor">Visitor</param>
        void Accept(INWLItemVisitor visitor);
    }

    /// <summary>
    /// NWL Implementation object provider interface
    /// </summary>
    [ReleasedInterface]
    public interface INWLImplementationObjectProvider
    {
        /// <summary>
        /// Gets the NWL implementation object
        /// </summary>
        /// <param name="obj">IObject</param>
        /// <returns>INWLImplementationObject object</returns>
        INWLImplementationObject GetNWLImplementationObject(IObject obj);
    }

    /// <summary>
    /// NWL Item interface
    /// </summary>
    [ReleasedInterface]
    public interface INWLItem
    {
        /// <summary>
        /// Item id
        /// </summary>
        long Id { get; set; }
    }

    /// <summary>
    /// NWL Item visitor interface
    /// </summary>
    [ReleasedInterface]
    public interface INWLItemVisitor : IBoxTreeVisitor3
    {
        /// <summary>
        /// Visit an INWLImplementationObject.
        /// </summary>
        /// <param name="impl">INWLImplementationObject</param>
        void Visit(INWLImplementationObject impl);

        /// <summary>
        /// Visit an INetwork.
        /// </summary>
        /// <param name="inw">INetwork</param>
        void Visit(INetwork inw);

        /// <summary>
        /// Visit an IILStatement.
        /// </summary>
        /// <param name="iILStatement">IILStatement</param>
        void Visit(IILStatement iILStatement);

        /// <summary>
        /// Visit an IOperand.
        /// </summary>
        /// <param name="iop">IOperand</param>
        void Visit(IOperand iop);
    }

    /// <summary>
    /// NWL language model builder interface.
    /// </summary>
    [ReleasedInterface]
    public interface INWLLanguageModelBuilder
    {
        /// <summary>
        /// Parse a declaration area and create a corresponding language model instance.
        /// </summary>
        /// <param name="snippet">full declaration area snippet text</param>
        /// <returns>Language model instance</returns>
        ISequenceStatement ParseInterfaceSnippet(string snippet);

        /// <summary>
        /// Parse a full ST source snippet and create a corresponding language model instance.
        /// </summary>
        /// <param name="snippet">full ST source snippet text</param>
        /// <returns>Language model instance</returns>
        ISequenceStatement2 ParseSTSnippet(string snippet);

        /// <summary>
        /// Create exprement position instance
        /// </summary>
        /// <param name="position">position</param>
        /// <returns>Exprement position instance</returns>
        IExprementPosition CreateExprementPosition(long position);

        /// <summary>
        /// Create error expression.
        /// </summary>
        /// <param name="text">text</param>
        /// <returns>instance of the ErrorExpression class</returns>
        IExpression CreateExpression(string text);

        /// <summary>
        /// Create an al alternative error expression.
        /// </summary>
        /// <param name="stText">span</param>
        /// <param name="stAlternative">creation method to be used in the builder</param>
        /// <returns>instance of a language model expression</returns>
        IExpression CreateExpression(string stText, string stAlternative);

        /// <summary>
        /// Create variable expression.
        /// </summary>
        /// <param name="name">name of the variable instance</param>
        /// <returns>instance of a language model variable expression</returns>
        IExpression CreateVariableExpression(string name);

        /// <summary>
        /// Create a component access expression.
        /// </summary>
        /// <param name="name">instance name</param>
        /// <param name="member">member name</param>
        /// <returns>instance of a language model variable expression</returns>
        IExpression CreateCompoAccessExpression(string name, string member);

        /// <summary>
        /// Create negated expression
        /// </summary>
        /// <param name="expression">expression</param>
        /// <returns>negated expression</returns>
        IOperatorExpression CreateNegatedExpression(IExpression expression);

        /// <summary>
        /// Create assignment expression
        /// </summary>
        /// <param name="lhs">left hand side operand</param>
        /// <param name="rhs">"right hand side operand</param>
        /// <param name="outputAssignment">indicator whether is output assignment is to be created</param>
        /// <returns>assignment expression instance</returns>
        IAssignmentExpression CreateAssignmentExpression(IExpression lhs, IExpression rhs, bool outputAssignment);

        /// <summary>
        /// Create error statement
        /// </summary>
        /// <param name="pattern">pattern</param>
        /// <param name="args">arguments</param>
        /// <returns>IStatement</returns>
        IStatement CreateErrorStatement(string pattern, params object[] args);

        /// <summary>
        /// Create warning statement
        /// </summary>
        /// <param name="pattern">pattern</param>
        /// <param name="args">arguments</param>
        /// <returns>IStatement</returns>
        IStatement CreateWarningStatement(string pattern, params object[] args);

        /// <summary>
        /// Create pragma attribute statement
        /// </summary>
        /// <param name="attributeName">Name of the attribute</param>
        /// <param name="attributeValue">Value of the attribute</param>
        /// <returns>Pragma statement</returns>
        IPragmaStatement CreatePragmaAttributeStatement(string attributeName, string attributeValue);

        /// <summary>
        /// Create assignment statement.
        /// </summary>
        /// <param name="lhs">left hand side operand</param>
        /// <param name="rhs">"right hand side operand</param>
        /// <param name="flags">assignment flags</param>
        /// <param name="noBp">indicates whether there should be no break point</param>
        /// <returns>instance of a language model assignment statement</returns>
        IStatement CreateAssignmentStatement(IExpression lhs, IExpression rhs, IFlags2 flags, bool noBp);

        /// <summary>
        /// Create a jump statement
        /// </summary>
        /// <param name="condition">The condition of the jump</param>
        /// <param name="label">The label to jump to</param>
        /// <returns>Jump statement</returns>
        IJumpStatement CreateJumpStatement(IExpression condition, string label);

        /// <summary>
        /// Create label statement
        /// </summary>
        /// <param name="label">The name of the label</param>
        /// <returns>Label statement</returns>
        ILabelStatement CreateLabelStatement(string label);

        /// <summary>
        /// Create return statement
        /// </summary>
        /// <param name="condition">Optional condition (can be null)</param>
        /// <returns>Return statement</returns>
        IReturnStatement CreateReturnStatement(IExpression condition);

        /// <summary>
        /// Create If statement
        /// </summary>
        /// <param name="condition">Condition</param>
        /// <param name="thenBlock">Block</param>
        /// <returns>If statement</returns>
        IIfStatement CreateIfStatement(IExpression condition, IStatement thenBlock);

        /// <summary>
        /// Create implicit variable declaration statement. 
        /// </summary>
        /// <param name="variables">IImplicitVariable objects</param>
        /// <param name="action">Action code to be executed</param>
        /// <returns>Variable declaration list statement</returns>
        IVariableDeclarationListStatement CreateImplicitVariableDeclarations(IEnumerable<IImplicitVariable> variables,
        string action);

        /// <summary>
        /// Create operator expression
        /// </summary>
        /// <param name="op">Operator</param>
        /// <returns>Operator expression</returns>
        IOperatorExpression CreateOperatorExpression(Operator op, List<IExpression> expOperands);

        /// <summary>
        /// Create sequence statement
        /// </summary>
        /// <returns>Sequence statement</returns>
        ISequenceStatement CreateSequenceStatement();


        /// <summary>
        /// Creates a conversion expression
        /// </summary>
        /// <param name="stFrom">From type</param>
        /// <param name="stTo">To type</param>
        /// <param name="exp">Target expression</param>
        /// <returns>A conversion expression</returns>
        IConversionExpression CreateConversionExpression(string stFrom, string stTo, IExpression exp);

        /// <summary>
        /// Creates a call expression
        /// </summary>
        /// <param name="target">Target</param>
        /// <param name="negate">Negate target</param>
        /// <param name="callee">Callee</param>
        /// <param name="inputAssignments">Input/inout assignments</param>
        /// <param name="outputAssignments">Output assignments</param>
        /// <returns>ICallExpression2</returns>
        [SuppressMessage("AP.Naming", "AvoidNonObsoleteMethod", Justification = "API support")]
        ICallExpression2 CreateCallExpression(IExpression target, bool negate, string callee,
            List<IAssignmentExpression> inputAssignments,
            List<IAssignmentExpression> outputAssignments);

        /// <summary>
        /// Creates a call statement
        /// </summary>
        /// <param name="call">Call expression</param>
        /// <returns>IStatement</returns>
        IStatement CreateCallStatement(ICallExpression call);

        /// <summary>
        /// Creates a type assertion
        /// </summary>
        /// <param name="instance">Instance of function block to assert</param>
        /// <param name="name">Name</param>
        /// <param name="qualifiedActionName">First formal parameter (= instance)</param>
        /// <returns>IStatement</returns>
        IStatement CreateTypeAssertionStatement(string instance, string name, bool qualifiedActionName);

        /// <summary>
        /// Creates not is an enum type type assertion
        /// </summary>
        /// <param name="instance">Instance of function block to assert</param>
        /// <param name="error">Error message</param>
        /// <returns>IStatement</returns>
        IStatement CreateNotIsEnumTypeAssertionStatement(string instance, string error);

        /// <summary>
        /// Creates an expression statement
        /// </summary>
        /// <param name="expInner">expInner</param>
        /// <returns>IExpressionStatement</returns>
        IExpressionStatement CreateExpressionStatement(IExpression expInner);

        /// <summary>
        /// Creates a super expression
        /// </summary>
        /// <returns>IBaseExpression</returns>
        IBaseExpression CreateSuperExpression();

        /// <summary>
        /// Creates a this expression
        /// </summary>
        /// <returns>IThisExpression</returns>
        IThisExpression CreateThisExpression();
    }

    /// <summary>
    /// NWL language model builder interface extensions.
    /// </summary>
    [ReleasedInterface]
    public interface INWLLanguageModelBuilder2 : INWLLanguageModelBuilder
    {
        /// <summary>
        /// Create If statement
        /// </summary>
        /// <param name="expCondition">Condition</param>
        /// <param name="seqThen">Block</param>
        /// <returns>If statement</returns>
        IIfStatement CreateIfStatement(IExpression expCondition, ISequenceStatement2 seqThen);

        /// <summary>
        /// Create If/else statement
        /// </summary>
        /// <param name="expCondition">Condition</param>
        /// <param name="thenBlock">Block</param>
        /// <param name="elseBlock">Optional Block</param>
        /// <returns>If statement</returns>
        IIfStatement CreateIfStatement(IExpression expCondition, IStatement thenBlock, IStatement elseBlock);


        /// <summary>
        /// Create If/else statement
        /// </summary>
        /// <param name="expCondition">Condition</param>
        /// <param name="seqThen">Block</param>
        /// <param name="seqElse">Optional Block</param>
        /// <returns>If statement</returns>
        IIfStatement CreateIfStatement(IExpression expCondition, ISequenceStatement2 seqThen, ISequenceStatement2 seqElse);

        /// <summary>
        /// Create else if statement
        /// </summary>
        /// <param name="exprConditions">List of conditions</param>
        /// <param name="seqThens">List of blocks</param>
        /// <param name="seqElse">Optional final else block</param>
        /// <returns>Else if statement</returns>
        IIfStatement CreateIfStatement(IList<IExpression> exprConditions, IList<ISequenceStatement2> seqThens,
        ISequenceStatement2 seqElse);
    }

    /// <summary>
    /// NWL language model builder interface extensions.
    /// </summary>
    [ReleasedInterface]
    public interface INWLLanguageModelBuilder3 : INWLLanguageModelBuilder2
    {
        /// <summary>
        /// Creates a non-formal call expression
        /// </summary>
        /// <param name="target">Target</param>
        /// <param name="negate">Negate target</param>
        /// <param name="callee">Callee</param>
        /// <param name="inputarguments">Non-formal input arguments</param>
        /// <param name="outputassignments">Output assignments</param>
        /// <returns>ICallExpression2</returns>
        ICallExpression2 CreateNonFormalCallExpression(IExpression target, bool negate, string callee,
            IList<IExpression> inputarguments,
            IList<IAssignmentExpression> outputassignments);

        /// <summary>
        /// Creates a snippet with static implicit variable declarations: Declarations of the form <pre>static v={"defaultvalue"}</pre>
        /// </summary>
        ISequenceStatement CreateStaticImplicitVariableDeclarationSnippet(IEnumerable<IImplicitVariable> variables);
    }

    /// <summary>
    /// NWL type provider interface.
    /// </summary>
    [ReleasedInterface]
    public interface INWLTypeProvider
    {
        /// <summary>
        /// Initializes the type provider for an object
        /// </summary>
        /// <param name="projectHandle">Project handle</param>
        /// <param name="objGuid">Object guid</param>
        void Initialize(int projectHandle, Guid objGuid);

        /// <summary>
        /// Gets the declaration information of an operand
        /// </summary>
        /// <param name="operand">Operand</param>
        /// <returns>Identifier information</returns>
        IIdentifierInfo[] GetOperandDeclarationInfo(IOperand operand);

        /// <summary>
        /// Checks whether an operand is of boolean type
        /// </summary>
        /// <param name="operand">Operand</param>
        /// <param name="mode">Type handling mode</param>
        /// <returns>True if boolean</returns>
        bool IsBoolean(IOperand operand, TypeHandlingMode mode);

        /// <summary>
        /// Checks whether a box tree is pure ladder logic
        /// </summary>
        /// <param name="ibt">Box tree</param>
        /// <param name="dm">Display mode</param>
        /// <param name="mode">Type handling mode</param>
        /// <param name="bFirst">First flag</param>
        /// <param name="legacyBranches">Legacy branches</param>
        /// <returns>True if pure ladder</returns>
        bool IsPureLadder(IBoxTree ibt, NWLDisplayMode dm, TypeHandlingMode mode, bool bFirst, string[] legacyBranches);

        /// <summary>
        /// Checks whether a box is wired
        /// </summary>
        /// <param name="ibtb">Box</param>
        /// <param name="dm">Display mode</param>
        /// <param name="mode">Type handling mode</param>
        /// <param name="bFirst">First flag</param>
        /// <param name="legacyBranches">Legacy branches</param>
        /// <returns>True if wired</returns>
        bool Wired(IBoxTreeBox ibtb, NWLDisplayMode dm, TypeHandlingMode mode, bool bFirst, string[] legacyBranches);
    }


    /// <summary>
    /// Network with embedded expressettwo format
    /// </summary>
    [ReleasedInterface]
    public interface INetwork : INWLItem
    {
        /// <summary>
        /// NWL title comment
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// NWL section comment
        /// </summary>
        string Comment { get; set; }

        /// <summary>
        /// Network label
        /// </summary>
        string Label { get; set; }

        /// <summary>
        /// Get/Set the out-commented mode for a network.
        /// only text outputs connected to boxes will be commented out during compile
        /// and snippet generation
        /// </summary>
        bool OutCommented { get; set; }

        /// <summary>
        /// Returns the number of items in the list of INetworkItem objects (trees and split points)
        /// </summary>
        /// <value>Returns the Network item count</value>
        /// <remarks>
        /// This method is required for the resolving of the labels in the split point table.
        /// Take into account that in the list of INetworkItem objects each BoxTree or each Outcommented connection or
        /// each return constraint requires one node !!
        /// <p>Note: As this can't be done during initialisation because the tree connections are still unresolved
        /// this method shouldn't be called too early. E.g. it would be a good idea to do it after the load
        /// routine when the nodes link counter is zero.</p>
        /// </remarks>
        int NetworkItemCount { get; }

        /// <summary>
        /// Returns the Tree in our currently active (LD or FBD) view, or null if i is not associated with a Tree.
        /// </summary>
        /// <param name="i">Node number to use as index in internal arrays</param>
        /// <returns>Tree belonging to post x coordinate or <value>null</value> if invalid position</returns>
        IBoxTree GetTree(int i);

        /// <summary>
        /// Sets a Boxtree at post position x.
        /// If there is castable a Boxtree then this special one will be replaced
        /// with the the passed one. Furthermore it will be marked as a Tree and not a Split point
        /// anymore if applicable.
        /// <p>Note:Do not call any editor refresh method because after the replacing method
        /// is finished some internal recheck and synchronisation mechanisms will be applied.</p>
        /// </summary>
        /// <param name="i">Post number to use as index in internal arrays</param>
        /// <param name="ibt">IBoxTree to set at post position x</param>
        void SetTree(int i, IBoxTree ibt);

        /// <summary>
        /// Returns the Split point at post x
        /// </summary>
        /// <param name="i">Post number to use as index in internal arrays</param>
        /// <returns>The split point operand or <value>null</value> if this post number is not associated with a split point</returns>
        IOperand GetSplitPoint(int i);

        /// <summary>
        /// Sets the split point (label) at a given position.
        /// If necessary the corresponding operator reference will be adapted.
        /// <p>Note:Do not call any editor refresh method because after the replacing method
        /// is finished some internal recheck and synchronisation mechanisms will be applied.</p>
        /// </summary>
        /// <param name="i">Post number to use as index in internal arrays</param>
        /// <param name="iop">Operand to set at post position x</param>
        void SetSplitPoint(int i, IOperand iop);

        /// <summary>
        /// Appends a Boxtree to the end of the network
        /// This method should primarily be used for the creation of a new network.
        /// </summary>
        /// <param name="ibt">IBoxTree to append</param>
        void AppendTree(IBoxTree ibt);

        /// <summary>
        /// Inserts a Boxtree before Post i
        /// This method should primarily be used for the creation of a new network.
        /// </summary>
        /// <param name="i">Post where ibt is to be inserted</param>
        /// <param name="ibt">IBoxTree to append</param>
        void InsertTree(int i, IBoxTree ibt);

        /// <summary>
        /// Appends a split point to the end of the network.
        /// This method should primarily be used for the creation of a new network.
        /// </summary>
        /// <param name="iop">Operand symbol that references a split point operator</param>
        void AppendSplitPoint(IOperand iop);

        /// <summary>
        /// Appends a split point before Post i
        /// This method should primarily be used for the creation of a new network.
        /// </summary>
        /// <param name="i">Post where iop is to be inserted</param>
        /// <param name="iop">Operand symbol that references a split point operator</param>
        void InsertSplitPoint(int i, IOperand iop);

        /// <summary>
        /// Removes the post or preserves the post but removes the tree or split point inside it
        /// </summary>
        /// <param name="i">Post where contents are to be deleted, post order becomes hole</param>
        void RemoveNetworkItem(int i);

        /// <summary>
        /// Returns an offset into the associated code for a set of network items identified by id.
        /// The method tries to mimic "step into" behaviour, so that explicitly nested Tree
        /// (inside a box or syntax sequence) is to be ignored at first. But it has to be taken
        /// into account if a selection say occurs inside a *sequence statement* that is boolean structured.
        /// If the statement contains an *if statement* the last statement inside the block is taken
        /// to be the context statement that contains the cursor in solution 2 with respect to the
        /// onStart, onEnd, onEnter and onExit properties. (Since one does not have a clear stepping position inside
        /// the *if statement* when clicking into the network.)
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>Int, return offset</returns>
        int GetCodeOffsetById(long id);

        /// <summary>
        /// Returns the id's of network items that correspond to a certain offset in general
        /// the only the id of the topmost tree/ split point node is returned.
        /// <p>We assume innermost expressions cannot span multiple lines. Innermost expressions on the other hand
        /// are interpreted as one monolith by most of the editors. (Exmple ST editor and the ins-marks).
        /// For example the most common inmermost expression is:<p>
        /// <i>var := exp</i>
        /// <p>Therfore the resulting id-set will hold all id's for each operand or box involved in such an expression.
        /// For all other expressions all id's of the boxes involved are returned.
        /// An exceptionally case is boolean structured box syntax sequences.
        /// The method finds out if the statement is such one and returns the id's
        /// from the boxes involved according to the link structure between the boxes
        /// and their optical placement. Finally there is one more exception: If the desired statement
        /// does not fit entirely in a column the trailing part is attributed to the box that opens a new column.
        /// But as this case is a rather an unusual one it has been implemented as last case.</p>
        /// </summary>
        /// <param name="iOffset">Offset</param>
        /// <returns>Array of id's of type network item</returns>
        long[] GetIdSetByCodeOffset(int iOffset);

        /// <summary>
        /// Get item by id
        /// </summary>
        /// <param name="id">Item id</param>
        /// <returns>INWLItem object</returns>
        INWLItem GetItemById(long id);

        /// <summary>
        /// Set IStatement expressions associated based on the object or its properties.
        /// </summary>
        /// <param name="state">Statement</param>
        /// <param name="guidObject">Object to be state referenced</param>
        /// <returns>
        /// False with errors
        /// </returns>
        bool SetStatement(IStatement state, Guid guidObject);
    }

    /// <summary>
    /// Network with embedded expressetwo format
    /// </summary>
    [ReleasedInterface]
    public interface INetwork2 : INetwork, INWLItem
    {
        /// <summary>
        /// Gets/sets a reference to the surrounding NWL implementation object.
        /// </summary>
        /// <remarks>
        /// This property may be 0 (null).
        /// </remarks>
        INWLImplementationObject ImplObj { get; set; }
    }

    /// <summary>
    /// Network with embedded expressetrhree format
    /// </summary>
    [ReleasedInterface]
    public interface INetwork3 : INetwork2, INetwork, INWLItem
    {
        /// <summary>
        /// Returns an array of one or many ID's, that each refer to a box or a variable within the expression
        /// associated to the statement at code position. iOffset. The ID's are collected from the nwl objects hierarchy
        /// (see IBoxtree.hasLocalId and hasGlobalId). If a connection point (ConnectionPoint1 or ConnectionPoint2) of a
        /// connection currently holds the location given by iOffset the id's of both points are collected. <p>Remark:
        /// if the <tt>item</tt> is a <tt>Box</tt> only its own ID is returned.</p>
        /// </summary>
        /// <param name="item">INWLItem object</param>
        /// <param name="iOffset">offset</param>
        /// <returns>
        /// ID's of all boxes connections and variables referenced from the expression that is associated with the
        /// given statment
        /// </returns>
        long[] GetIdSetByCodeOffset(INWLItem item, int iOffset);

    }

    /// <summary>
    /// Network with embedded expressetfour format
    /// </summary>
    [ReleasedInterface]
    public interface INetwork4 : INetwork3, INetwork2, INetwork, INWLItem
    {
        /// <summary>
        /// Accept an INWLItemVisitor
        /// </summary>
        /// <param name="visitor">NWL item visitor object</param>
        void Accept(INWLItemVisitor visitor);
    }

    /// <summary>
    /// Shall contain flags that handle modification in network header.
    /// </summary>
    [ReleasedInterface]
    public interface INetworkHeaderModification
    {
        /// <summary>
        /// Gets or sets a flag that indicates if the title of a network has been changed.
        /// </summary>
        /// <value>True if has been changed, false otherwise.</value>
        bool TitleChanged { get; set; }

        /// <summary>
        /// Gets or sets a flag that indicates if the comment of a network has been changed.
        /// </summary>
        /// <value>True if has been changed, false otherwise.</value>
        bool CommentChanged { get; set; }

        /// <summary>
        /// Gets or sets a flag that indicates if the label of a network has been changed.
        /// </summary>
        /// <value>True if has been changed, false otherwise.</value>
        bool LabelChanged { get; set; }
    }

    /// <summary>
    /// Interface that supports IL statement
    /// </summary>
    [ReleasedInterface]
    public interface INetworkWithIL : INWLItem, INetwork
    {
        /// <summary>
        /// Get/Set if the IL statement is active or not
        /// </summary>
        bool ILActive { get; set; }
        
        /// <summary>
        /// Get/Set if his IL expression is valid
        /// </summary>
        bool ILValid { get; set;}
        
        /// <summary>
        /// Get/Set if his FBD expression is valid
        /// </summary>
        bool FBDValid { get; set;}
        
        /// <summary>
        /// Get the number of lines of IL statements
        /// </summary>
        /// <returns>Line count value</returns>
        int ILLineCount { get; }
        
        /// <summary>
        /// Get an IL statement line
        /// </summary>
        IILStatement GetILLine(int i);

        /// <summary>
        /// Sets an IL statement line
        /// </summary>
        void SetILLine(int i, IILStatement illine);

        /// <summary>
        /// Appends an IL statement line
        /// </summary>
        void AppendILLine(IILStatement illine);

        /// <summary>
        /// Inserts an IL statement line
        /// </summary>
        void InsertILLine(int i, IILStatement illine);

        /// <summary>
        /// Removes an IL statement line
        /// </summary>
        void RemoveILLine(int i);

        /// <summary>
        /// Activate IL
        /// </summary>
        /// <param name="guidObject">The object to activate</param>
        void ActivateIL(Guid guidObject);

        /// <summary>
        /// Activate FBD
        /// </summary>
        /// <param name="guidObject">The object to activate</param>
        void ActivateFBD(Guid guidObject);
    }

    /// <summary>
    /// Structure that holds type and expression of an operand.
    /// </summary>
    [ReleasedInterface]
    public interface IOperand : INWLItem
    {
        /// <summary>
        /// Operand expression that holds the variable name that is currently connected.
        /// </summary>
        string OperandExpr { get; set; }

        /// <summary>
        /// Operand type (default value: BOOL)
        /// </summary>
        string Type { get; set; }

        /// <summary>
        /// Get/Set the operator comment.
        /// </summary>
        /// <value>The operator comment (default value: empty)</value>
        string Comment { get; set; }

        /// <summary>
        /// Get/Set the symbolic comment first line comment.
        /// </summary>
        /// <value>First symbolic comment line (default value: empty)</value>
        string SymbolComment { get; set; }

        /// <summary>
        /// Get/Set the symbolic address.
        /// </summary>
        /// <value>The address</value>
        string Address { get; set; }

        /// <summary>
        /// Gets the flags that are handled on operand level.
        /// </summary>
        /// <value>Flags</value>
        IFlags Flags { get; }
    }

    /// <summary>
    /// IOperand2 interface to handle additionally lValue and boolean expression types.
    /// See REVAS266: VAR_EXTERNAL_RW could be misused as normal VAR_EXTERNAL that causes compiler faults.
    /// </summary>
    [ReleasedInterface]
    [SuppressMessage("AP.Naming", "AvoidReservedWords", Justification="Interface cannot be changed due to consistency with standard code base")]
    public interface IOperand2 : IOperand
    {
        /// <summary>
        /// Gets or sets the l value attribute... <p>...of an operand.</p>
        /// </summary>
        /// <value>True, if has been set, false otherwise.</value>
        bool IsLValue { get; set; }

        /// <summary>
        /// Gets or sets the Boolean attribute of an operand.
        /// </summary>
        /// <value>True, if has been set, false otherwise.</value>
        bool Boolean { get; set; }
    }

    /// <summary>
    /// IOperand3 interface includes an accept method that is needed by the network container
    /// to support for
    /// simple item search routines.
    /// </summary>
    [ReleasedInterface]
    public interface IOperand3 : IOperand2
    {
        /// <summary>
        /// Accept an INWLItemVisitor
        /// </summary>
        /// <param name="visitor">Visitor</param>
        void Accept(INWLItemVisitor visitor);
    }

    /// <summary>
    /// IOperand4 interface is equal to previous version but additionally offers functionalities to get and
    /// set information that is required to support structured variables.
    /// </summary>
    [ReleasedInterface]
    public interface IOperand4 : IOperand3
    {
        /// <summary>
        /// Set to true if it is an instance.
        /// </summary>
        bool IsInstance { get; set; }
    }

    /// <summary>
    /// IOperand5 interface adds access to the symbol comment and the symbolic address.
    /// </summary>
    [ReleasedInterface]
    public interface IOperand5 : IOperand4
    {
        /// <summary>
        /// Gets the symbol comment.
        /// </summary>
        /// <value>The symbol comment.</value>
        string TheSymbolComment { get; set; }

        /// <summary>
        /// Gets or sets the symbolic address.
        /// </summary>
        /// <value>The symbolic address.</value>
        string TheAddress { get; set; }
    }

    /// <summary>
    /// IOutputItemList interface to access split points netItems.
    /// </summary>
    [ReleasedInterface]
    [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays", Justification="Interface cannot be changed due to consistency with standard code base")]
    public interface IOutputItemList
    {
        /// <summary>
        /// Gets the list of operands that represent output variables items positioned on the right hand side of the
        /// network.
        /// </summary>
        IOperand[] List { get; }

        /// <summary>
        /// Appends an output item to the right of the network.
        /// <p>Method must only be called if the corresponding INetwork has been activated (it contains and internal
        /// lock-bit for instatiation &lt;-&gt; deserialisation).</p>
        /// </summary>
        /// <param name="iop">Operand symbol that references a split point operator.</param>
        void AppendOutputItem(IOperand iop);

        /// <summary>
        /// Inserts an output item to the right of the network.
        /// <p>Method must only be called if the corresponding INetwork has been activated (it contains an internal
        /// lock-bit for instatiation &lt;-&gt; deserialisation).</p>
        /// </summary>
        /// <param name="i">Index where to insert</param>
        /// <param name="iop">Operand symbol that references a split point operator.</param>
        void InsertOutputItem(int i, IOperand iop);

        /// <summary>
        /// Removes an output item from the right of the network.
        /// <p>Method must only be called if the corresponding INetwork has been activated (it contains an internal
        /// lock-bit for instatiation &lt;-&gt; deserialisation).</p>
        /// </summary>
        /// <param name="i">Operand symbol that references a split point operator.</param>
        void RemoveOutputItem(int i);
    }

    /// <summary>
    /// Interface for a list of typed parameters.
    /// </summary>
    [ReleasedInterface]
    [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays", Justification="Interface cannot be changed due to consistency with standard code base")]
    public interface IParamList
    {
        /// <summary>
        /// Gets the list of variable names.
        /// </summary>
        string[] Names { get; }

        /// <summary>
        /// Gets the list of types names <p>Remark:
        /// Of course if the given name could not assigned to an existing type from the built-in symbol
        /// table or the project symbol table a compiler error will occur.</p>
        /// </summary>
        string[] Types { get; }

        /// <summary>
        /// Modify the ParamType of the named parameter
        /// </summary>
        /// <param name="st">Parameter name</param>
        /// <param name="stType">Parameter type</param>
        /// <returns>The set value</returns>
        bool SetType(string st, string stType);

        /// <summary>
        /// Append a Parameter to the end of the list.
        /// </summary>
        void AppendParam(string st, string stType);

        /// <summary>
        /// Insert a parameter before the i-th ParamName
        /// </summary>
        void InsertParam(int i, string st, string stType);

        /// <summary>
        /// Remove the i-th entry
        /// </summary>
        void RemoveParam(int i);
    }

    /// <summary>
    /// Interface that supports ST statement
    /// </summary>
    [ReleasedInterface]
    public interface ISTSnippet : INWLItem
    {
        /// <summary>
        /// Embedded ST object
        /// </summary>
        ISTImplementationObject Snippet{ get; set; }
        
        /// <summary>
        /// Create the embedded ST editor
        /// </summary>
        void Initialize();
    }

    /// <summary>
    /// ISafetyNWLItem interface
    /// </summary>
    [ReleasedInterface]
    public interface ISafetyNWLItem
    {
        /// <summary>
        /// Safe property
        /// </summary>
        bool Safe { get; set; }
    }
    
    /// <summary>
    /// NWL snippet interface
    /// </summary>
    [ReleasedInterface]
    public interface ISnippet
    {
        /// <summary>
        /// Ignore errors during snippet generation
        /// </summary>
        [Obsolete("Use bErrors in ISnippet2 instead")]
        bool IgnoreErrors { get; set; }

        /// <summary>
        /// Snippet generation ignoring function specific behaviour and inputs
        /// </summary>
        /// <param name="ibt">IBoxtree</param>
        /// <returns>Snippet</returns>
        string GetSnippet(IBoxTree ibt);
    }

    /// <summary>
    /// NWL snippet2 interface
    /// </summary>
    [ReleasedInterface]
    public interface ISnippet2 : ISnippet
    {
        /// <summary>
        /// Snippet generation ignoring function specific behaviour and inputs and fine position control
        /// </summary>
        /// <param name="ibt">IBoxtree</param>
        /// <param name="bErrors">Report errors</param>
        /// <param name="bPositionPragmas">Embedd positions</param>
        /// <param name="bImplicitVars">Generate implicit variable declarations</param>
        /// <param name="bIgnoreEnEno">Ignore trailing assignments of each functions not defined by
        /// the global EN and ENO variables. (apply only to functions)</param>
        /// <param name="bStopOnInstance">If set to true a localized snippet is generated at the corresponding
        /// instance that interferes with certain options in the snippet generator algorithm. Actually this flag
        /// must be switched on when generating snippets in the boolean structured syntax sequence statement at
        /// the time.</param>
        /// <returns>Snippet</returns>
        string GetSnippet(IBoxTree ibt, bool bErrors, bool bPositionPragmas, 
            bool bImplicitVars, bool bIgnoreEnEno, bool bStopOnInstance);
    }

    /// <summary>
    /// NWL snippet3 interface
    /// </summary>
    [ReleasedInterface]
    public interface ISnippet3 : ISnippet2
    {
        /// <summary>
        /// IL snippet generation from a network that contains a IL statement
        /// </summary>
        /// <param name="inwil">INetworkWithIL</param>
        /// <param name="bErrors">Report errors</param>
        /// <param name="bPositionPragmas">Embed position</param>
        /// <returns>IL snippet</returns>
        string GetSnippetIL(INetworkWithIL inwil, bool bErrors, bool bPositionPragmas);
    }

    /// <summary>
    /// NWL snippet4 interface
    /// </summary>
    [ReleasedInterface]
    public interface ISnippet4 : ISnippet3
    {
        /// <summary>
        /// IL snippet generation from a network that contains a IL statement with fine position control.
        /// </summary>
        /// <param name="inwil">INetworkWithIL</param>
        /// <param name="bErrors">Report errors</param>
        /// <param name="bPositionPragmas">Embed position</param>
        /// <param name="bImplicitVars">Generate implicit variable declarations</param>
        /// <returns>IL snippet</returns>
        string GetSnippetIL(INetworkWithIL inwil, bool bErrors, bool bPositionPragmas, bool bImplicitVars);
    }

    /// <summary>
    /// NWL snippet5 interface
    /// </summary>
    [ReleasedInterface]
    public interface ISnippet5 : ISnippet4
    {
        /// <summary>
        /// IL snippet generation from a network that contains a IL statement partially
        /// with fine position control.
        /// </summary>
        /// <param name="inwil">INetworkWithIL</param>
        /// <param name="iLineNum">iLineNum</param>
        /// <param name="bErrors">Report errors</param>
        /// <param name="bPositionPragmas">Embed position</param>
        /// <param name="bImplicitVars">Generate implicit variable declarations</param>
        /// <returns>IL snippet</returns>
        string GetSnippetIL(INetworkWithIL inwil, int iLineNum, bool bErrors, bool bPositionPragmas, bool bImplicitVars);
    }


    /// <summary>
    /// NWL snippet6 interface. 
    /// </summary>
    [ReleasedInterface]
    public interface ISnippet6 : ISnippet5
    {
        /// <summary>
        /// Structured equivalent of GetSnippet.
        /// </summary>
        /// <param name="ibt">Box tree</param>
        /// <param name="snippetParams">Snippet flags.</param>
        /// <returns>LanguageModel sequence</returns>
        ISequenceStatement GetStructuredSnippet(IBoxTree ibt, SnippetParams snippetParams);

        /// <summary>
        /// After synchronizing, make sure implementation object gets set.
        /// </summary>
        void SetImplObject(INWLImplementationObject implObj);
    }

    /// <summary>
    /// ISnippetSafety interface
    /// </summary>
    [ReleasedInterface]
    public interface ISnippetSafety
    {
        /// <param name="ibt">IBoxTree</param>
        /// <param name="bErrors">Report errors</param>
        /// <param name="bPositionPragmas">Embed position</param>
        /// <param name="bImplicitVars">Generate implicit variable declarations</param>
        /// <param name="bIgnoreEnEno">Ignore trailing assignments of each functions not defined by
        /// the global EN and ENO variables. (apply only to functions)</param>
        /// <param name="bStopOnInstance">If set to true a localized snippet is generated at the corresponding
        /// instance that interferes with certain options in the snippet generator algorithm. Actually this flag
        /// must be switched on when generating snippets in the boolean structured syntax sequence statement at
        /// the time.</param>
        /// <returns>Snippet</returns>
        string GetSnippet(IBoxTree ibt, bool bErrors, bool bPositionPragmas, 
            bool bImplicitVars, bool bIgnoreEnEno, bool bStopOnInstance, bool replaceImplicitVars);
    }

    /// <summary>
    /// Optional parameters for snippet generation methods.
    /// </summary>
    [Flags]
    public enum SnippetParams
    {
        /// <summary>Do not apply any additional logic.</summary>
        [ReleasedEnumMember]
        None = 0,
        /// <summary>Report compile errors</summary>
        [ReleasedEnumMember]
        ReportErrors = 1,
        /// <summary>Embedd block info positions</summary>
        [ReleasedEnumMember]
        EmbeddPositions = 2,
        /// <summary>Generate implicit variable declarations</summary>
        [ReleasedEnumMember]
        GenerateImplicitVars = 8,
        /// <summary>Use implicit variables</summary>
        [ReleasedEnumMember]
        UseImplicitVars = 4,
        /// <summary>
        /// Ignore trailing assignments of each functions not defined by
        /// the global EN and ENO variables. (apply only to functions)
        /// </summary>
        [ReleasedEnumMember]
        IgnoreEnEno = 16,
        /// <summary>
        /// If set to true a localized snippet is generated at the corresponding
        /// instance that interferes with certain options in the snippet generator algorithm. Actually this flag
        /// must be switched on when generating snippets in the boolean structured syntax sequence statement at
        /// the time.
        /// </summary>
        [ReleasedEnumMember]
        StopOnInstance = 32,
    }

    /// <summary>
    /// All possible events.
    /// </summary>
    [ReleasedDelegate]
    public delegate void NetworkEventHandler(object sender, NetworkEventArgs e);

    /// <summary>
    /// All possible operations
    /// </summary>
    public enum NetworkOperation
    {
        /// <summary>
        /// Remark: You should always use this event and additionally delete/replace/resize.
        /// </summary>
        [ReleasedEnumMember]
        Any,
        /// <summary>
        /// Insert post with box content
        /// </summary>
        [ReleasedEnumMember]
        Insert,
        /// <summary>
        /// Delete post with box content
        /// </summary>
        [ReleasedEnumMember]
        Delete,
        /// <summary>
        /// Replace content of box behind post, or insert a post with box.
        /// </summary>
        [ReleasedEnumMember]
        Replace,
        /// <summary>
        /// Occurs if the x position of a box  or split point has changed.
        /// </summary>
        [ReleasedEnumMember]
        Resize,
        // The names the safety NWL editor (640) reads.
        None = 7500,
        ReCreate = 7501,
        Modify = Replace,
        Create = 7503,
        Add = Insert,
        Move = 7505,
        Remove = Delete,
        InsertAsText = 7507,
        Normal = 7508,
    }


    /// <summary>
    /// Members have implicit positional values: Sequential is 0 and BoxShortCircuit is 1.
    /// Sequential is therefore the default(OperationMode). The TypeGuid attribute attaches a fixed
    /// GUID to this type, so reordering members changes their stored numbers even though that GUID
    /// stays the same.
    /// </summary>
    [TypeGuid("{3B9474D0-C98B-4935-8CE5-65F06808350D}")]
    public enum OperationMode
    {
        ///<summary>
        ///Sequential mode
        ///</summary>
        [ReleasedEnumMember]
        Sequential,
        ///<summary>
        ///Box shortcircuit mode
        ///</summary>
        [ReleasedEnumMember]
        BoxShortCircuit,
        // The names the safety NWL editor (640) reads.
        debug = 7500,
        Ordinary = 7501,
        // The demultiplexing parallel branch the structured snippet (639) tells apart.
        Demux = 8700,
    }



}
