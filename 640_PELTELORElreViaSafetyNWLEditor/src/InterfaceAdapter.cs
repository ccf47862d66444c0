namespace PELTELOR.ElreVia.SafetyNWLEditor {
	using System;
	using System.Drawing;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows.Forms;

    using PELTELOR.ElreVia.AutoDeclare;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.InputAssistant;
    using PELTELOR.ElreVia.OnlineUI;
	using PELTELOR.ElreVia.Safety.NWLObject;

    /// <summary>
	/// Adapter Interface for partner implementations. Used that these could be used inside the safetyFBDeditor or the SILFBDEditor.
	/// </summary>
	public interface IAdapter : IAdapterSafetyObjectType, IAdapterObjectUpdateEvents, IAdapterInputAssistant,
            IAdapterColors, IAdapterSafetyOperand, IAdapterAutodeclare, IAdapterUpdate, IAdapterExceptions,
            IAdapterDebugBehavior, IAdapterAppearance, IAdapterOnlineHelp, IAdapterStandardCommands,
            IAdapterEditBehavior, IAdapterClipboardFormat, IAdapterMonitoring2, IAdapterMonitoring, IAdapterVisibility,
            IAdapterSafetyChange, IAdapterEditorState, IAdapterCommands, IAdapterSTSnippets,
            IAdapterUpdateSpecificBehavior, IAdapterPaint, IAdapterBoxes, IAdapterToggleNetworkComment,
            IAdapterEnlargeDropTarget, IAdapterSymbolUpdate, IAdapterVanguard, IAdapterNetworkChange {

		/// <summary>
		/// Initializes the adapter.
		/// </summary>
		/// <param name="editor">
		/// The editor of which this is the adapter.
		/// </param>
		/// <param name="pouEditor">
		/// The pou editor.
		/// </param>
		/// <param name="implObjProvider">
		/// The <see cref="IImplementationObjectProvider"/> to access the implementation object.
		/// </param>
		void Initialize(NWLEditor editor, object pouEditor, object implObjProvider);

		/// <summary>
		/// Gets the implementation object.
		/// </summary>
		/// <param name="bToModify">
		/// Determines if the <see cref="IImplementationObjectMutator"/> should be returned, 
		/// otherwise <see cref="IImplementationObjectAccessor"/> will be.
		/// </param>
		/// <returns>
		/// The implementation object.
		/// </returns>
		object GetImplementationObject(bool bToModify);

		/// <summary>
		/// Creates the nwl implementation object.
		/// </summary>
		/// <returns>
		/// A new instance of an <see cref="INWLImplementationObject"/>.
		/// </returns>
		object CreateNWLImplementationObject();

		/// <summary>
		/// Saves the implementation object.
		/// </summary>
		/// <param name="bCommit"><c>True</c> to commit, otherwise <c>false</c>.</param>
		void Save(bool bCommit);
	}
    
    /// <summary>
    /// The editor's icon is provided by the adapter implementation.
    /// </summary>
    public interface IAdapterAppearance {
        /// <summary>
        /// Gets the editor's icon.
        /// </summary>
        /// <value>
        /// The editor's icon.
        /// </value>
        Icon EditorIcon { get; }

    } // interface IAdapterAppearance

    /// <summary>
    /// Adapter interface for AutoDeclare
    /// </summary>
    public interface IAdapterAutodeclare {

        /// <summary>
        /// Create an Autodeclare service
        /// </summary>
        /// <returns>An instance of an Autodeclare service</returns>
        IAutoDeclareService CreateAutoDeclareService();

        /// <summary>
        /// Invoke the Autodeclare assistant
        /// </summary>
        /// <param name="service">The Autodeclare service</param>
        /// <param name="stContent">A wrapper to hold return information in case of success</param>
        /// <param name="bInvokedByCommand">Whether or not this autodeclare has been invoked by command</param>
        /// <param name="stPreselectedType">Preselected data type, if any</param>
        /// <param name="stExpression">The name of the symbol, which needs to be declared</param>
        /// <returns>A string in case of success; an empty string otherwise</returns>
        string InvokeAutoDeclare(IAutoDeclareService service,
            string stContent,
            bool bInvokedByCommand,
            string stPreselectedType,
            string stExpression);
    } // interface IAdapterAutodeclare

    /// <summary>
    /// Box operations whose behaviour depends on the adapter.
    /// </summary>
    public interface IAdapterBoxes {

        /// <summary>
        /// Returns a value indicating if the given <see cref="IBoxTreeBox"/> is an extensible box.
        /// </summary>
        /// <param name="ibtb">The box to test.</param>
        /// <returns>True if the box is extensible; otherwise, false.</returns>
        bool IsExtensibleBox(IBoxTreeBox ibtb);

        /// <summary>
        /// Sets an <see cref="IUniqueIdGenerator"/>, which generates unique identifiers
        /// for the given <see cref="IBoxTreeBox"/>.
        /// </summary>
        /// <param name="ibtb">The box.</param>
        /// <param name="gen">The generator to set.</param>
        void SetIDGenerator(IBoxTreeBox ibtb, IUniqueIdGenerator gen);


        /// <summary>
        /// The snippet text is read and written per box through the adapter.
        /// </summary>
        string GetSnippetText(IBoxTreeBox ibtb);
        void SetSnippetText(IBoxTreeBox ibtb, string stText);
    }

    /// <summary>
    /// The clipboard format names used by the editor's copy and paste.
    /// </summary>
    public interface IAdapterClipboardFormat {
        #region Properties
        /// <summary>
        /// Gets the the clipboard format .. maximum is one clipboard selection
        /// </summary>
        /// <value>
        /// A <see cref="string"/>.
        /// </value>
        string ClipboardNetworkList { get;}

        /// <summary>
        /// Gets the cut clipboard format
        /// </summary>        
        /// <value>
        /// A <see cref="string"/>.
        /// </value>
        string ClipboardNetwork { get;}

        /// <summary>
        /// Gets the string clipboard format
        /// </summary>        
        /// <value>
        /// A <see cref="string"/>.
        /// </value>
        string ClipboardTree { get;}

        /// <summary>
        /// Gets the in-line string clipboard format
        /// </summary>        
        /// <value>
        /// A <see cref="string"/>.
        /// </value>
        string ClipboardTreeInLine { get;}

        /// <summary>
        /// Gets the operand string clipboard format
        /// </summary>        
        /// <value>
        /// A <see cref="string"/>.
        /// </value>
        string ClipboardOperand { get;}
        #endregion
    } // interface IAdapterClipboardFormat

	/// <summary>
	/// The colors that mark added, changed, deleted and inserted elements.
	/// </summary>
	public interface IAdapterColors {
		#region Properties
        /// <summary>
		/// Gets the color added.
		/// </summary>
		/// <value>
		/// The color added.
		/// </value>
        Color ColorAdded { get;}

		/// <summary>
		/// Gets the color changed.
		/// </summary>
		/// <value>
		/// The color changed.
		/// </value>
		Color ColorChanged { get;}

		/// <summary>
		/// Gets the color deleted.
		/// </summary>
		/// <value>
		/// The color deleted.
		/// </value>
		Color ColorDeleted { get;}

		/// <summary>
		/// Gets the color inserted.
		/// </summary>
		/// <value>
		/// The color inserted.
		/// </value>
		Color ColorInserted { get;}
		#endregion
	} // interface IAdapterColors

    /// <summary>
    /// Interface that all Commands should implement
    /// </summary>
    public interface IAdapterCommands {
        /// <summary>
        /// Executes Negate Command
        /// </summary>
        void ExecuteCommandNegate(params string[] args);

        /// <summary>
        /// Executes Set/Reset Command
        /// </summary>
        void ExecuteCommandSetReset(params string[] args);

        /// <summary>
        /// Executes Trigger Command
        /// </summary>
        void ExecuteCommandTrigger(params string[] args);

        /// <summary>
        /// Method to add contact or coil immediately prior
        /// to the selected item when the add command is invoked
        /// </summary>
        void ExecuteCommandInsertContact(params string[] args);

        /// <summary>
        /// Method to add contact or coil parallel to
        /// the selected item when the add command is invoked
        /// </summary>
        void ExecuteCommandInsertContactParallel(params string[] args);

        /// <summary>
        /// Method to add Newline when the add command is invoked
        /// </summary>
        void ExecuteCommandInsertILLine(params string[] args);
    }

    ///<summary>
    /// This interface describes the FBD variance of methods related to debugging
    /// behavior. Most of these methods are called from Safety Editor.
    ///</summary>
    public interface IAdapterDebugBehavior {
        #region Methods - Public instance
        /// <summary>
        /// Attach breakpoint manager events, e.g. a call back if a breakpoint
        /// is removed or inserted into a breakpoint manager.
        /// </summary>
        void AttachBreakpointManagerEvents();

        /// <summary>
        /// Detach breakpoint manager events, e.g. a call back if a breakpoint
        /// is removed or inserted into a breakpoint manager.
        /// </summary>
        void DetachBreakpointManagerEvents();

        /// <summary>
        /// Attach online manager events, i.e., hook monitoring functionality to 
        /// the rest of the infrastructure
        /// </summary>
        void AttachOnlineManagerEvents();

        /// <summary>
        /// Detach online manager events, i.e., unhook monitoring functionality
        /// from the rest of the infrastructure
        /// </summary>
        void DetachOnlineManagerEvents();

        ///<summary>
        /// Puts breakpoints in all networks in which there are a breakpoints
        /// <param name="onlineState">Online state</param>
        ///</summary>
        void PickBreakpoints(OnlineState onlineState);

        /// <summary>
        /// Show breakpoint if the network is in breakpoint list
        /// </summary>
        /// <param name="inw">Network</param>
        void ShowBreakpoint(INetwork inw);

        /// <summary>
        /// Show position of the implicit exit return statement (which is an empty statement)
        /// </summary>
        /// <param name="cellNetwork">Grafical cell of the Network representing empty statement</param>
        void ShowImplicitReturnPosition(GfxCell cellNetwork);

        /// <summary>
        /// Show the position of current statement in simulation mode
        /// </summary>
        void ShowCurrentStatement();

        #endregion
    }

	/// <summary>
	/// Editing operations on box trees and networks delegated to the adapter. MainInput and
	/// PreferableInput return -1 when no input qualifies.
	/// </summary>
	public interface IAdapterEditBehavior {

        /// <summary>
        /// Finds the input of the box which is declared as main input
        /// </summary>
        /// <param name="ibtb">The IBoxTreeBox for which to find the main input</param>
        /// <returns>The index of the MainInput in the InputItemList or -1 if none was found</returns>
        int MainInput(IBoxTreeBox ibtb);

        /// <summary>
        /// Finds the preferable input of the box which can be passed conservatively in `SmartDelete`.
        /// This is the main input, or if that does not exist the input of an extensible box with the minimum input count.
        /// </summary>
        /// <param name="ibtb">The IBoxTreeBox for which to find the preferable input</param>
        /// <returns>The index of the preferable input in the InputItemList or -1 if none was found</returns>
        int PreferableInput(IBoxTreeBox ibtb);

        /// <summary>
        /// Tries to delete a box conservatively.
        /// If the box has a main input or an input of an extensible box (or an extensible box VARIABLEINPUT pragma),
        /// the input can be passed through the deleted box.
        /// </summary>
        /// <param name="ibtb">The box that should be deleted</param>
        /// <returns>The selectable subtree count or -1 in case smart delete failed</returns>
        int SmartDelete(IBoxTreeBox ibtb);

		/// <summary>
		/// Places the tree in the current selection, either appending it or setting it.
		/// </summary>
		void AppendOrSetTree(NWLCurrentSelection curSel, IBoxTree ibt);

        /// <summary>
        /// Replaces the given tree by the given new tree
        /// </summary>
        /// <param name="curSel">The current selection</param>
        /// <param name="nIndex">The position at which to insert the tree</param>
        /// <param name="ibt">The new tree</param>
        void ReplaceOrSetTree(NWLCurrentSelection curSel, int nIndex, IBoxTree ibt);

        ///<summary>
		/// Appends the box to the Network.
		/// </summary>
		/// <param name="curSel">The current selection </param>
		/// <param name="ibtb">The ibtb.</param>
        void AppendBoxToNetwork(NWLCurrentSelection curSel, IBoxTreeBox ibtb);

        /// <summary>
        /// Returns a visitor that applies the modification to a tree. The tree passed in ibtToSkip
        /// is left out.
        /// </summary>
        IBoxTreeVisitor CreateTreeModificationProcessor(IModification2 modification, IBoxTree ibtToSkip);

        /// <summary>
        /// Returns a visitor that applies safety settings from a signature in a precompile context.
        /// </summary>
        IBoxTreeVisitor CreateSafetySetter(ISignature signature, IPreCompileContext precom);

        /// <summary>
        /// Runs a processor created above over the given tree.
        /// </summary>
        void AcceptModificationProcessor(IBoxTree ibt, IBoxTreeVisitor processor);

		/// <summary>
		/// Inserts an execute box into the current network.
		/// </summary>
		void InsertExecuteBox();

        /// <summary>
        /// Repairs the implementation object.
        /// </summary>
        void RepairImplementation();

        ///<summary>
        /// Suggests one specific deletion action
        /// </summary>
        /// <param name="curSel">The current selection</param>
        ///<returns>The  selectable subtree count. &lt;0 if not caught</returns>
        long TrySpecificDelete(NWLCurrentSelection curSel);
    } // interface IAdapterEditBehavior

    /// <summary>
    /// State flags shared between the editor and its adapter.
    /// </summary>
    public interface IAdapterEditorState {

        ///<summary>
        /// Sets a flag to determine that all dependant libraries are being 
        /// loaded or unloaded. Used to avoid online ST-compile-checks. 
        ///</summary>
        bool AllLibrariesLoaded { get;set; }
    }

    /// <summary>
    /// Hit-test helpers that widen drop targets while dragging.
    /// </summary>
    public interface IAdapterEnlargeDropTarget {

        /// <summary>
        /// Reassign current target point to the last putative hit point.
        /// This is done to prevent incremental enlargement of the area
        /// of putative hit points without moving the mouse.
        /// </summary>
        /// <param name="oldPoint">Current mouse position</param>
        /// <returns>putative hit point representing current mouse position</returns>
        Point ReassignDropPoint(Point oldPoint);

        /// <summary>
        /// Clears the stored hit point, so that the next ReassignDropPoint starts again from the
        /// mouse position.
        /// </summary>
        void ResetLastHitPoint();

        /// <summary>
        /// Check whether the rectangle contains (hit test) a putative hit point
        /// </summary>
        /// <param name="rect">Target rectangle</param>
        /// <param name="p">Putative hit point</param>
        /// <param name="position">GfxCell position i.e., left or right</param>
        /// <returns>true if we have a putative hit</returns>
        bool ContainsExpanded(Rectangle rect, Point p, Pos position);

        /// <summary>
        /// Recalculate putative hit point to compensate for area that will never be hit
        /// </summary>
        /// <param name="p0">Point of the triangle located high on the left side of the line</param>
        /// <param name="p1">Common point of the lines (triangles)</param>
        /// <param name="p2">Point of the triangle located low on the left side of the line</param>
        /// <param name="position">GfxCell position i.e., left or right</param>
        void ModifyTriangle(ref Point p0, ref Point p1, ref Point p2, Pos position);

        /// <summary>
        /// Recalculate putative hit point to compensate for area that will never be hit
        /// </summary>
        /// <param name="p0">Starting point of the rhombus (west tip)</param>
        /// <param name="p1">North tip of the rhombus</param>
        /// <param name="p2">South tip of the rhombus</param>
        /// <param name="p3">East tip of the rhombus</param>
        void ModifyRhombus(ref Point p0, ref Point p1, ref Point p2, ref Point p3);

    }

    /// <summary>
    /// The adapter creates the exception that the editor throws when it is used before
    /// initialization.
    /// </summary>
    public interface IAdapterExceptions {
        ///<summary>
        /// Exception creator.
        ///</summary>
        Exception EditorNotInitializedException();
    }

    /// <summary>
    /// Adapter interface for InputAssistant
    /// </summary>
    public interface IAdapterInputAssistant {
        #region Properties

        /// <summary>
        /// EditorPart_InputAssistant_EnableWithNamespace_field_in_namespace
        /// </summary>
        bool InputAssistantEnableWithNamespace {get;}

        /// <summary>
        /// Whether the input assistant shows a category for POUs.
        /// </summary>
        bool InputAssistantAddPOUsCategory {get;}

        /// <summary>
        /// An array is returned here even though the coding rule warns against array properties.
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        Operator[] InputAssistantTypes {get;}

        /// <summary>
        /// Whether the input assistant shows an address column.
        /// </summary>
        bool InputAssistantShowAddressColumn {get;}

        /// <summary>
        /// EditorPart_InputAssistant_EnableWithNamespace_EditorLanguageCategory
        /// </summary>
        IFBDImplementationKeywordsInputAssistantCategory InputAssistantKeywordsCategory {get;}

        /// <summary>
        /// EditorPart_InputAssistant_EnableWithNamespace_LibRefCategory
        /// </summary>
        IConversionOperatorsInputAssistantCategory InputAssistantConversionOperatorsCategory {get;}

        /// <summary>
        /// EditorPart_InputAssistant_EnableWithNamespace_VarCategory_annotation_variables_local
        /// </summary>
        bool InputAssistantSeparateLocalAndGlobalVars {get;}

        /// <summary>
        /// EditorPart_InputAssistant_EnableWithNamespace_VarCategory_attribute_variables_local
        /// </summary>
        PELTELOR.ElreVia.InputAssistant.AcceptSignatureEventHandler InputAssistantCallbackSignatureOnlyLocal {get;}

        /// <summary>
        /// EditorPart_InputAssistant_EnableWithNamespace_VarCategory_VAR_variables_local
        /// </summary>
        PELTELOR.ElreVia.InputAssistant.AcceptVariableEventHandler InputAssistantCallbackVariableOnlyLocal {get;}

        /// <summary>
        /// EditorPart_InputAssistant_EnableWithNamespace_VarCategory_VAR_variables_global
        /// </summary>
        PELTELOR.ElreVia.InputAssistant.AcceptSignatureEventHandler InputAssistantCallbackSignatureOnlyGlobal {get;}

        /// <summary>
        /// EditorPart_InputAssistant_EnableWithNamespace_useKeywordsInVariables
        /// </summary>
        bool InputAssistantUseKeywordsInVariables {get;}

        /// <summary>
        /// Whether the input assistant button is hidden.
        /// </summary>
        bool HideInputAssistantButton {get;}
        #endregion
    }

    /// <summary>
    /// Switches between online and offline monitoring.
    /// </summary>
    public interface IAdapterMonitoring {
        /// <summary>
        /// Check whether the safety editor is in online mode
        /// </summary>
        /// <param name="onlineState">
        /// </param>
        /// A <see cref="OnlineState"/> representing the validity of an online state
        /// <returns>True if safety editor is online</returns>
        bool InOnlineMode(OnlineState onlineState);

        ///<summary>
        /// Restart monitoring after "unseen" going online.
        ///</summary>
        void GoingOnline();

        /// <summary>
        /// Stop monitoring of network fields and stop flow indication for boolean lines
        /// </summary>
        void GoingOffline();

        /// <summary>
        /// Stops monitoring without going offline.
        /// </summary>
        void StopMonitoring();

        /// <summary>
        /// Clear monitoring tabels and unregister gfxEdControl from monitoring manager
        /// </summary>
        /// <param name="gfxEdControl">GdxEditorControl</param>
        void ClearTablesAndUnregister(GfxEdControl gfxEdControl);

        /// <summary>
        /// Called from the 'MonitoringEvent' to re-connect the monitoring
        /// after the implementation has been changed and the editor has
        /// been reloaded.
        /// </summary>
        /// <param name="bDisconnectOnly">Used during the unload process</param>
        void ReconnectMonitoringEvent(bool bDisconnectOnly);

        ///<summary>
        /// Fills value of input of a SFC box according to actual online state
        /// ie presents value of corresponding variabl (pauseAll before Monitoring) or current passed index, if set in I/O config
        ///</summary>
        string MonitorValueToDisplay(IOnlineVarRef onlineVarRef, GfxCell cellMonitoring,
                    IConverterToIEC converter,ulong ulCurrentCycle,ref bool bMonitoredValueShorten,
                    bool flowEnabled);

    }
	/// <summary>
	/// Adapter Interface for partner implementations. Interface extends the 
	/// interface <see cref="IAdapterMonitoring"/> and is used to support online change.
	/// That methods have been added to support ST syntax checks during online change.
    /// Adapter Interface for partner implementations. Used that these could be used inside
    /// the safetyFBDeditor or the SILFBDEditor.
	/// </summary>
	public interface IAdapterMonitoring2 : IAdapterMonitoring {
        ///<summary>
        /// Color value of (=true) values for boolean lines while monitoring FBD networks
        ///</summary>
        Color GetBooleanLinesTrueMonitoringColor();

        ///<summary>
        /// Color value of (=true) values for boolean lines while monitoring FBD networks
        ///</summary>
        Color GetBooleanLinesFalseMonitoringColor();

        ///<summary>
        /// Get the flag for monitoring allowing existing variables
        ///</summary>
        bool GetNoDeclarationMonitoring();

        ///<summary>
        /// Get the flag for monitoring allowing existing variables
        ///</summary>
        bool ReplaceImplicitVarsWithExistingVars();
    }

    /// <summary>
    /// Handles changes to a network's title, comment and label. HandleLabelChanged reports whether
    /// the label change was handled.
    /// </summary>
    public interface IAdapterNetworkChange {
        void ProcessTitleChanged(INetwork inw, GfxCell text);
        void ProcessCommentChanged(INetwork inw, GfxCell text);
        void ProcessLabelChanged(INetwork inw, GfxCell text);
        bool HandleLabelChanged(INetwork inw);
    }

    /// <summary>
    /// These calls come in pairs. Each attach should have a matching detach so that handlers are
    /// not registered twice.
    /// </summary>
    public interface IAdapterObjectUpdateEvents {
        void AttachObjectUpdateEvents();
        void DetachObjectUpdateEvents();
    }

    /// <summary>
    /// Online help lookup used by the editor.
    /// </summary>
    public interface IAdapterOnlineHelp {
        /// <summary>
        /// Gets the online help keyword.
        /// </summary>
        /// <returns>The online help keyword.</returns>
        string GetOnlineHelpKeyword();

        /// <summary>
        /// Gets the URL to the onlinehelp.
        /// </summary>
        /// <returns>The URL to the onlinehelp.</returns>
        string GetOnlineHelpUrl();
    }
}
