/*
 * Builds the shared display styles and small helpers for a network editor. A static class creates
 * every cell attribute set once and gives most of them fixed colors. Its Update method then
 * defines fonts and any option-dependent colors from Options.Singleton, and other code in the
 * assembly may call it again to rebuild them. A helper class pairs a text-changed handler with a
 * double-click handler, and another keeps a left list and a right list of cell sets. A factory
 * turns a context type into a text cell context and initialises it with the adapter, project
 * handle and object guid it was built with.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.EngineWin;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.OptionStorage;
using PELTELOR.ElreVia.Controls.Controls;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    ///////////////////////////////////////////////////
    // Attrs -- holds all attributes
    //

    internal static class Attrs
    {
        /// <summary>
        /// Each attribute set is created here and given its fixed colors, but no font. Update runs
        /// last, so every property already holds an object before Update calls Define on it. Moving
        /// the Update call above these assignments would call Define on null properties and throw.
        /// </summary>
        static Attrs()
        {
            // Title gets only its colors here. Its italic, underlined font is defined in Update.
            Title = new GfxCellAttributes();
            Title.Define(StandardCellAttributes.FORE_COLOR, Color.Black);
            Title.Define(StandardCellAttributes.BACK_COLOR, Color.Transparent);

            Label = new GfxCellAttributes();
            Label.Define(StandardCellAttributes.FORE_COLOR, Color.Black);
            Label.Define(StandardCellAttributes.BACK_COLOR, Color.Transparent);

            Operand = new GfxCellAttributes();
            Operand.Define(StandardCellAttributes.FORE_COLOR, Color.Black);
            Operand.Define(StandardCellAttributes.BACK_COLOR, Color.Transparent);

            ILOperand = new GfxCellAttributes();
            ILOperand.Define(StandardCellAttributes.FORE_COLOR, Color.Black);
            // IL operands and operators share the WhiteSmoke background. Their online variants
            // further down use a transparent background instead.
            ILOperand.Define(StandardCellAttributes.BACK_COLOR, Color.WhiteSmoke);

            Operator = new GfxCellAttributes();
            Operator.Define(StandardCellAttributes.FORE_COLOR, Color.Blue);
            Operator.Define(StandardCellAttributes.BACK_COLOR, Color.WhiteSmoke);

            OnlineILOperand = new GfxCellAttributes();
            OnlineILOperand.Define(StandardCellAttributes.FORE_COLOR, Color.Black);
            OnlineILOperand.Define(StandardCellAttributes.BACK_COLOR, Color.Transparent);

            OnlineILOperator = new GfxCellAttributes();
            OnlineILOperator.Define(StandardCellAttributes.FORE_COLOR, Color.Blue);
            OnlineILOperator.Define(StandardCellAttributes.BACK_COLOR, Color.Transparent);

            Error = new GfxCellAttributes();
            Error.Define(StandardCellAttributes.FORE_COLOR, Color.Black);
            // Error and CriticalError differ only in background: light pink versus full red.
            Error.Define(StandardCellAttributes.BACK_COLOR, Color.LightPink);

            CriticalError = new GfxCellAttributes();
            CriticalError.Define(StandardCellAttributes.FORE_COLOR, Color.Black);
            CriticalError.Define(StandardCellAttributes.BACK_COLOR, Color.Red);

            BoxType = new GfxCellAttributes();
            BoxType.Define(StandardCellAttributes.FORE_COLOR, Color.Black);
            BoxType.Define(StandardCellAttributes.BACK_COLOR, Color.Transparent);


            PinGroupName = new GfxCellAttributes();
            PinGroupName.Define(StandardCellAttributes.FORE_COLOR, Color.Blue);
            PinGroupName.Define(StandardCellAttributes.BACK_COLOR, Color.Transparent);

            SafeOperand = new GfxCellAttributes();
            SafeOperand.Define(StandardCellAttributes.FORE_COLOR, Color.Black);
            // The safety palette is read from APEnvironment only once, when the class is first
            // used. Update never redefines these safety colors, so later palette changes are not
            // picked up.
            SafeOperand.Define(StandardCellAttributes.BACK_COLOR, APEnvironment.SafetyColors.Colors.SafetyColorStandard);

            SafeOperandIncorrect = new GfxCellAttributes();
            // Here the light safety color is used as text color over the invalid-assignment
            // background. Other safe sets use the light safety color as background.
            SafeOperandIncorrect.Define(StandardCellAttributes.FORE_COLOR, APEnvironment.SafetyColors.Colors.SafetyColorLight);
            SafeOperandIncorrect.Define(StandardCellAttributes.BACK_COLOR, APEnvironment.SafetyColors.Colors.SafetyColorInvalidAssignment);

            IllegalOperand = new GfxCellAttributes();
            IllegalOperand.Define(StandardCellAttributes.FORE_COLOR, Color.Black);
            IllegalOperand.Define(StandardCellAttributes.BACK_COLOR, Color.Red);

            Connector = new GfxCellAttributes();
            Connector.Define(StandardCellAttributes.FORE_COLOR, Color.Black);
            Connector.Define(StandardCellAttributes.BACK_COLOR, Color.Transparent);

            SafeConnector = new GfxCellAttributes();
            SafeConnector.Define(StandardCellAttributes.FORE_COLOR, APEnvironment.SafetyColors.Colors.SafetyColorStandard);
            // SafeConnector draws standard safety-colored text on the darkest safety background.
            SafeConnector.Define(StandardCellAttributes.BACK_COLOR, APEnvironment.SafetyColors.Colors.SafetyColorDarkDark);

            Box = new GfxCellAttributes();
            Box.Define(StandardCellAttributes.FORE_COLOR, Color.Black);
            // Box uses a fixed light-blue RGB background. SafeBox uses the light safety color
            // instead.
            Box.Define(StandardCellAttributes.BACK_COLOR, Color.FromArgb(226, 234, 247));

            SafeBox = new GfxCellAttributes();
            SafeBox.Define(StandardCellAttributes.FORE_COLOR, Color.Black);
            SafeBox.Define(StandardCellAttributes.BACK_COLOR, APEnvironment.SafetyColors.Colors.SafetyColorLight);

            OperandContainer = new GfxCellAttributes();
            // Both colors are transparent, so this attribute set paints no color of its own.
            OperandContainer.Define(StandardCellAttributes.FORE_COLOR, Color.Transparent);
            OperandContainer.Define(StandardCellAttributes.BACK_COLOR, Color.Transparent);

            Address = new GfxCellAttributes();
            Address.Define(StandardCellAttributes.FORE_COLOR, Color.Black);
            Address.Define(StandardCellAttributes.BACK_COLOR, Color.LightGray);

            // True and False share white text and differ in background: blue versus black. Active
            // uses the same colors as True, but Update gives it the larger network font.
            True = new GfxCellAttributes();
            True.Define(StandardCellAttributes.FORE_COLOR, Color.White);
            True.Define(StandardCellAttributes.BACK_COLOR, Color.Blue);

            False = new GfxCellAttributes();
            False.Define(StandardCellAttributes.FORE_COLOR, Color.White);
            False.Define(StandardCellAttributes.BACK_COLOR, Color.Black);

            White = new GfxCellAttributes();
            White.Define(StandardCellAttributes.FORE_COLOR, Color.White);
            White.Define(StandardCellAttributes.BACK_COLOR, Color.White);

            Active = new GfxCellAttributes();
            Active.Define(StandardCellAttributes.FORE_COLOR, Color.White);
            Active.Define(StandardCellAttributes.BACK_COLOR, Color.Blue);

            Inactive = new GfxCellAttributes();
            Inactive.Define(StandardCellAttributes.FORE_COLOR, Color.Gray);
            Inactive.Define(StandardCellAttributes.BACK_COLOR, Color.Transparent);

            Gray = new GfxCellAttributes();
            Gray.Define(StandardCellAttributes.FORE_COLOR, Color.DarkGray);
            Gray.Define(StandardCellAttributes.BACK_COLOR, Color.WhiteSmoke);

            // MonitoringBox and FlowControlBox start empty. Both their fonts and colors are set in
            // Update.
            MonitoringBox = new GfxCellAttributes();
            FlowControlBox = new GfxCellAttributes();

            // BooleanLiteral gets only a transparent background here. Its font and text color come
            // from the options in Update.
            BooleanLiteral = new GfxCellAttributes();
            BooleanLiteral.Define(StandardCellAttributes.BACK_COLOR, Color.Transparent);

            SafeBooleanLiteral = new GfxCellAttributes();
            SafeBooleanLiteral.Define(StandardCellAttributes.FORE_COLOR, Color.Black);
            SafeBooleanLiteral.Define(StandardCellAttributes.BACK_COLOR, APEnvironment.SafetyColors.Colors.SafetyColorStandard);

            // These sets start with no definitions at all, because every value they need depends
            // on the options. Update fills them in.
            Network = new GfxCellAttributes();
            Comment = new GfxCellAttributes();

            ILComment = new GfxCellAttributes();
            SymbolComment = new GfxCellAttributes();

            TrueReached = new GfxCellAttributes();
            FalseReached = new GfxCellAttributes();

            STSnippet = new GfxCellAttributes();
            STSnippet.Define(StandardCellAttributes.FORE_COLOR, Color.Black);
            STSnippet.Define(StandardCellAttributes.BACK_COLOR, Color.White);

            // Fonts and option-dependent colors are applied here.
            Update();
        }

        /// <summary>
        /// Each call builds new Font instances from the current options and redefines the FONT
        /// entries, plus the colors that depend on options. Fixed colors set in the constructor are
        /// left untouched. Many sets receive the same font instance; for example, Label, Operand,
        /// Box and several others all share FontNetwork.
        /// </summary>
        internal static void Update()
        {
            // FontNetwork is the base font. FontOperator and FontMonitoring copy its family, size
            // and style before changing them.
            FontNetwork = new Font(Options.Singleton.Font, Options.Singleton.FontSize);
            // Bold is added on top of the base style. For example, an Italic base font gives an
            // Italic plus Bold operator font.
            FontOperator = new Font(FontNetwork.FontFamily, FontNetwork.Size, FontNetwork.Style | FontStyle.Bold);
            // Monitoring text is drawn at 90 percent of the base size. For example, a 10 pt
            // network font gives a 9 pt monitoring font.
            FontMonitoring = new Font(FontNetwork.FontFamily, FontNetwork.Size * 0.9f, FontNetwork.Style);
            // This font takes the configured font name and base size, but its style comes from
            // BooleanFontStyle rather than the network font's style.
            FontBooleanLiteral = new Font(Options.Singleton.Font, FontNetwork.Size, Options.Singleton.BooleanFontStyle);

            // Addresses use the comment font style at the normal font size.
            s_fontAddress = new Font(Options.Singleton.Font, Options.Singleton.FontSize, Options.Singleton.CommentFontStyle);
            // This has the same family, size and bold style as FontOperator, but it is a separate
            // instance used only for BoxType.
            s_fontBoxType = new Font(FontNetwork.FontFamily, FontNetwork.Size, FontNetwork.Style | FontStyle.Bold);

            // The network margin cell takes its font from the separate margin settings, not from
            // the main editor font.
            Network.Define(StandardCellAttributes.FONT,
                new Font(Options.Singleton.MarginFont,
                         Options.Singleton.MarginFontSize,
                         Options.Singleton.MarginFontStyle));

            // The margin's text color is the margin focus border color, and its background is the
            // line highlight color.
            Network.Define(StandardCellAttributes.FORE_COLOR, Options.Singleton.MarginFocusBorderColor);
            Network.Define(StandardCellAttributes.BACK_COLOR, Options.Singleton.LineHighlightColor);

            Comment.Define(StandardCellAttributes.FONT,
                           new Font(Options.Singleton.Font,
                                    Options.Singleton.FontSize,
                                    Options.Singleton.CommentFontStyle));

            Comment.Define(StandardCellAttributes.FORE_COLOR,
                 Options.Singleton.CommentForegroundColor);
           

            // The configured comment background applies only when CommentHasBackgroundColor is
            // set. Otherwise comments are transparent.
            Comment.Define(StandardCellAttributes.BACK_COLOR,
                           Options.Singleton.CommentHasBackgroundColor ?
                                Options.Singleton.CommentBackgroundColor : Color.Transparent);


            ILComment.Define(StandardCellAttributes.FONT,
                             new Font(Options.Singleton.Font,
                                      Options.Singleton.FontSize,
                                      Options.Singleton.CommentFontStyle));

            ILComment.Define(StandardCellAttributes.FORE_COLOR,
                 Options.Singleton.CommentForegroundColor);


            // With no comment background configured, IL comments fall back to WhiteSmoke, the same
            // background as IL operands and operators.
            ILComment.Define(StandardCellAttributes.BACK_COLOR,
                             Options.Singleton.CommentHasBackgroundColor ?
                                  Options.Singleton.CommentBackgroundColor : Color.WhiteSmoke);


            // Title always uses italic with underline, whatever comment or font style is
            // configured.
            Title.Define(StandardCellAttributes.FONT,
                new Font(Options.Singleton.Font, Options.Singleton.FontSize,
                        FontStyle.Italic | FontStyle.Underline));

            PinGroupName.Define(StandardCellAttributes.FONT,
                new Font(Options.Singleton.Font, Options.Singleton.FontSize, FontStyle.Italic));

            // ST snippets use the configured font name and size with the default style, so they
            // are not bold like operators.
            STSnippet.Define(StandardCellAttributes.FONT,
                new Font(Options.Singleton.Font, Options.Singleton.FontSize));

            Label.Define(StandardCellAttributes.FONT, FontNetwork);
            Operand.Define(StandardCellAttributes.FONT, FontNetwork);
            Operator.Define(StandardCellAttributes.FONT, FontOperator);
            // ILOperand gets the bold operator font, while OnlineILOperand below uses the plain
            // network font.
            ILOperand.Define(StandardCellAttributes.FONT, FontOperator);
            OnlineILOperand.Define(StandardCellAttributes.FONT, FontNetwork);
            OnlineILOperator.Define(StandardCellAttributes.FONT, FontOperator);
            BoxType.Define(StandardCellAttributes.FONT, s_fontBoxType);
            SafeOperand.Define(StandardCellAttributes.FONT, FontNetwork);
            SafeOperandIncorrect.Define(StandardCellAttributes.FONT, FontNetwork);
            IllegalOperand.Define(StandardCellAttributes.FONT, FontNetwork);
            Connector.Define(StandardCellAttributes.FONT, FontNetwork);
            SafeConnector.Define(StandardCellAttributes.FONT, FontNetwork);
            Box.Define(StandardCellAttributes.FONT, FontNetwork);
            SafeBox.Define(StandardCellAttributes.FONT, FontNetwork);
            Address.Define(StandardCellAttributes.FONT, s_fontAddress);
            // SymbolComment follows the same pattern as Comment, except that its fallback
            // background is LightGray, matching Address.
            SymbolComment.Define(StandardCellAttributes.FONT,
                                 new Font(Options.Singleton.Font,
                                          Options.Singleton.FontSize,
                                          Options.Singleton.CommentFontStyle));

            SymbolComment.Define(StandardCellAttributes.FORE_COLOR,
                                 Options.Singleton.CommentForegroundColor);


            SymbolComment.Define(StandardCellAttributes.BACK_COLOR,
                           Options.Singleton.CommentHasBackgroundColor ?
                                Options.Singleton.CommentBackgroundColor : Color.LightGray);


            // Errors use the normal network font, so an error cell differs from a plain operand
            // only by its background.
            Error.Define(StandardCellAttributes.FONT, FontNetwork);
            CriticalError.Define(StandardCellAttributes.FONT, FontNetwork);
            // The monitoring and flow-control boxes use the smaller monitoring font. They are told
            // apart by a peach background versus a pale green one.
            MonitoringBox.Define(StandardCellAttributes.FONT, FontMonitoring);
            FlowControlBox.Define(StandardCellAttributes.FONT, FontMonitoring);

            MonitoringBox.Define(StandardCellAttributes.FORE_COLOR, Color.Black);
            MonitoringBox.Define(StandardCellAttributes.BACK_COLOR, Color.PeachPuff);

            FlowControlBox.Define(StandardCellAttributes.FORE_COLOR, Color.Black);
            FlowControlBox.Define(StandardCellAttributes.BACK_COLOR, Color.PaleGreen);


            // TrueReached and FalseReached differ only in text color, blue versus black. Both take
            // the configured flow-control background.
            TrueReached.Define(StandardCellAttributes.FONT, FontMonitoring);
            TrueReached.Define(StandardCellAttributes.FORE_COLOR, Color.Blue);
            TrueReached.Define(StandardCellAttributes.BACK_COLOR,
                               Options.Singleton.FlowControlBackgroundColor);


            FalseReached.Define(StandardCellAttributes.FONT, FontMonitoring);
            FalseReached.Define(StandardCellAttributes.FORE_COLOR, Color.Black);
            FalseReached.Define(StandardCellAttributes.BACK_COLOR,
                                Options.Singleton.FlowControlBackgroundColor);


            BooleanLiteral.Define(StandardCellAttributes.FONT, FontBooleanLiteral);
            // The boolean literal's text color comes from the options.
            BooleanLiteral.Define(StandardCellAttributes.FORE_COLOR,
                                  Options.Singleton.BooleanForegroundColor);

            // SafeBooleanLiteral shares the boolean font but keeps the fixed black text and safety
            // background from the constructor.
            SafeBooleanLiteral.Define(StandardCellAttributes.FONT, FontBooleanLiteral);

            // True, False, White and Gray are monitoring value cells in the smaller font. Active
            // and Inactive use the full network font.
            True.Define(StandardCellAttributes.FONT, FontMonitoring);
            False.Define(StandardCellAttributes.FONT, FontMonitoring);
            White.Define(StandardCellAttributes.FONT, FontMonitoring);
            Active.Define(StandardCellAttributes.FONT, FontNetwork);
            Inactive.Define(StandardCellAttributes.FONT, FontNetwork);
            Gray.Define(StandardCellAttributes.FONT, FontMonitoring);
        }

        /// <summary>
        /// The setters are internal, so code in this assembly can swap an attribute set. Update
        /// would then define fonts on the replacement, but the constructor's colors would not be
        /// reapplied to it.
        /// </summary>
        internal static GfxCellAttributes Network { get; set; }
        internal static GfxCellAttributes Comment { get; set; }
        internal static GfxCellAttributes ILComment { get; set; }

        internal static GfxCellAttributes Title { get; set; }
        internal static GfxCellAttributes Label { get; set; }
        internal static GfxCellAttributes Operand { get; set; }
        internal static GfxCellAttributes Operator { get; set; }
        internal static GfxCellAttributes ILOperand { get; set; }
        internal static GfxCellAttributes OnlineILOperand { get; set; }
        internal static GfxCellAttributes OnlineILOperator { get; set; }

        /// <summary>
        /// A naming rule is suppressed because Error, True and False match reserved or common type
        /// names.
        /// </summary>
        [SuppressMessage("AP.Naming", "AvoidReservedWords")]
        internal static GfxCellAttributes Error { get; set; }
        
        internal static GfxCellAttributes CriticalError { get; set; }
        internal static GfxCellAttributes MonitoringBox { get; set; }
        internal static GfxCellAttributes FlowControlBox { get; set; }

        internal static GfxCellAttributes Connector { get; set; }
        internal static GfxCellAttributes OperandContainer { get; set; }
        internal static GfxCellAttributes SymbolComment { get; set; }
        internal static GfxCellAttributes Address { get; set; }

        internal static GfxCellAttributes SafeOperand { get; set; }
        internal static GfxCellAttributes SafeConnector { get; set; }
        internal static GfxCellAttributes SafeOperandIncorrect { get; set; }

        internal static GfxCellAttributes Box { get; set; }
        internal static GfxCellAttributes BoxType { get; set; }
        internal static GfxCellAttributes IllegalOperand { get; set; }
        internal static GfxCellAttributes SafeBox { get; set; }
        [SuppressMessage("AP.Naming", "AvoidReservedWords")]
        internal static GfxCellAttributes True { get; set; }
        [SuppressMessage("AP.Naming", "AvoidReservedWords")]
        internal static GfxCellAttributes False { get; set; }
        internal static GfxCellAttributes White { get; set; }
        internal static GfxCellAttributes Active { get; set; }
        internal static GfxCellAttributes Inactive { get; set; }
        internal static GfxCellAttributes Gray { get; set; }

        internal static GfxCellAttributes TrueReached { get; set; }
        internal static GfxCellAttributes FalseReached { get; set; }

        internal static GfxCellAttributes BooleanLiteral { get; set; }
        internal static GfxCellAttributes SafeBooleanLiteral { get; set; }

        internal static GfxCellAttributes PinGroupName { get; set; }

        internal static GfxCellAttributes STSnippet { get; set; }

        /// <summary>
        /// These fonts are exposed so that other drawing code can reuse the same instances. Each
        /// Update call replaces them with new objects.
        /// </summary>
        internal static Font FontNetwork { get; set; }
        internal static Font FontOperator { get; set; }
        internal static Font FontMonitoring { get; set; }
        internal static Font FontBooleanLiteral { get; set; }

        /// <summary>
        /// These two fonts are only built in Update, for Address and BoxType. They are kept private
        /// because nothing outside this class reads them.
        /// </summary>
        static Font s_fontAddress;
        static Font s_fontBoxType;
    }

    /// <summary>
    /// Carries a text-changed handler and a double-click handler together, so one object can be
    /// passed around instead of two delegates. Both are fixed at construction and stored without
    /// null checks.
    /// </summary>
    public class EventsHandlerHelper
    {
        public EventsHandlerHelper(EventHandler<GfxCellTextChangedEventArgs> ehTextChanged,
                                    EventHandler ehDoubleClick)
        {
            _ehTextChanged = ehTextChanged;
            _ehDoubleClick = ehDoubleClick;
        }

        /// <summary>
        /// Returns the handler exactly as given to the constructor, which may be null.
        /// </summary>
        public EventHandler<GfxCellTextChangedEventArgs> TextChangedHandler
        {
            get { return _ehTextChanged; }
        }

        public EventHandler DoubleClickHandler
        {
            get { return _ehDoubleClick; }
        }

        private EventHandler<GfxCellTextChangedEventArgs> _ehTextChanged;
        private EventHandler _ehDoubleClick;
    }

    /// <summary>
    /// Keeps two lists of cell sets, one for left alignments and one for right alignments. Both
    /// lists are created empty, so they are non-null unless a caller assigns null through the
    /// setters.
    /// </summary>
    class Alignments
    {
        #region Construction
        public Alignments()
        {
            _leftAlignments = new LList<CellSet>();
            _rightAlignments = new LList<CellSet>();
        }
        #endregion

        #region Alignments
        /// <summary>
        /// The setter replaces the whole list instead of copying its contents, so the caller's list
        /// instance is kept.
        /// </summary>
        public LList<CellSet> Left
        {
            get { return _leftAlignments; }
            set { _leftAlignments = value; }
        }

        public LList<CellSet> Right
        {
            get { return _rightAlignments; }
            set { _rightAlignments = value; }
        }
        #endregion

        #region Alignments
        private LList<CellSet> _leftAlignments;
        private LList<CellSet> _rightAlignments;
        #endregion
    }

    ////////////////////////////////////
    //TextContextFactory
    //
    public class TextContextFactory
    {
        /// <summary>
        /// These three values are captured once and passed to every context this factory creates.
        /// </summary>
        private int _nProjectHandle;
        private Guid _objectGuid;
        private IAdapter _adapter;

        public TextContextFactory(IAdapter adapter, int nProjectHandle, Guid objectGuid)
        {
            _adapter = adapter;
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
        }

        /// <summary>
        /// Maps the requested context type to a new context instance. Types without a case of their
        /// own, including any values added later, fall back to an empty context, like
        /// ContextType.Empty. Each call returns a fresh, initialised instance.
        /// </summary>
        public AbstractTextCellContext Create(ContextType type)
        {
            AbstractTextCellContext context = null;

            switch (type)
            {
                case ContextType.Empty:
                    context = new EmptyTextCellContext();
                    break;

                case ContextType.ILOperand:
                    context = new ILOperandTextCellContext();
                    // Help is turned off for IL operand and IL operator contexts before Initialize
                    // runs. The other types keep their default setting.
                    context.HelpButtonDisabled = true;
                    break;

                case ContextType.ILOperator:
                    context = new ILOperatorTextCellContext();
                    context.HelpButtonDisabled = true;
                    break;

                case ContextType.Variable:
                    context = new VariableTextCellContext();
                    break;

                case ContextType.BoxType:
                    context = new BoxTypeTextCellContext();
                    break;

                case ContextType.BoxInstance:
                    context = new BoxInstanceTextCellContext();
                    break;

                case ContextType.Label:
                    context = new LabelTextCellContext();
                    break;

                default:
                    context = new EmptyTextCellContext();
                    break;
            }

            // Every context from the same factory is initialised with the same adapter, project
            // handle and object guid.
            if (context != null)
                context.Initialize(_adapter, _nProjectHandle, _objectGuid);

            return context;
        }
    }
}
