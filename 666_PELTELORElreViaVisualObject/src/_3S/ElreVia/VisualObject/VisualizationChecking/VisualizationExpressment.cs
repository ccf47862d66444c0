/*
 * Defines the info objects that pair an expression string with a source position, a statement flag
 * and a context that tells where the expression came from. The sources are a type node of an
 * element, a frame parameter, a trace variable, a complex input, an input action, a hotkey, or a
 * variable with conversion. ExprementInfoBase stores the text, and each subclass supplies
 * Position, IsStatement and the context. Several subclasses pack element, event, action or hotkey
 * data into one long with VisualSourcePosition. Most contexts derive from
 * ElementExpressionContext, which holds the element reference. ExprementInfo and
 * PlaceholderExpressionInfo carry a checked expression, whether it was typed correctly, an
 * optional message and, for placeholders, the replaced expression and its positions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.MessageStorage;
using PELTELOR.ElreVia.VisuGenerated;


namespace PELTELOR.ElreVia.VisualObject.VisualizationChecking
{
    /// <summary>
    /// Abstract base that holds only the expression text; position, statement flag and context come
    /// from subclasses.
    /// </summary>
    internal abstract class ExprementInfoBase:IExprementInfo
    {
        /// <summary>
        /// eine Zeichenkette, die den Ausdruck enthält
        /// </summary>
        string _stExpr;


        /// <summary>
        /// gibt die Kennung in der sortierten Liste zurück
        /// </summary>
        /// <returns>Kennung in der sortierten Liste</returns>
        public abstract long Position { get; }

        /// <summary>
        /// gibt an, ob es sich bei dem Ausdruck um eine Anweisung handelt
        /// </summary>
        /// <returns>Returns <see langword="true"/> wenn der Ausdruck eine Anweisung ist; <see langword="false"/> andernfalls</returns>
        public abstract bool IsStatement { get; }
        public abstract IVisualizationExprementContext ExprementContext { get; }
        

        public ExprementInfoBase(string stExpr)
            : base()
        {
            // The assert only fires in debug builds; in a release build a null string would be
            // stored as is.
            Debug.Assert(stExpr != null, "stExpr != null");
            _stExpr = stExpr;
        }

        /// <summary>
        /// Defaults to 0, and none of the classes here override it.
        /// </summary>
        public virtual short PositionLength
        {
            get
            { 
                return 0;
            }
        }

        
        /// <summary>
        /// gibt den Ausdruck zurück
        /// </summary>
        /// <returns>Ausdruck</returns>
        public string Exprement
        {
            get
            {
                return _stExpr;
            }
        }

    }

    
    /// <summary>
    /// Base for expressions bound to a type node of an element; it always reports a non-statement
    /// and builds its context once in the constructor.
    /// </summary>
    internal abstract class TypeNodeExpressionInfoBase : ExprementInfoBase
    {
        TypeNodeExpressionContext _ctx;

        public TypeNodeExpressionInfoBase(string stExpr, IVisualizationElementReference elem, long lTypeNodeCRC)
            : base(stExpr)
        {
            // The same context instance is returned by every ExprementContext call.
            _ctx = new TypeNodeExpressionContext(elem, lTypeNodeCRC);
        }


        #region IVisualizationExprementInfo Members

        public override IVisualizationExprementContext ExprementContext
        {
            get
            {
                return _ctx;
            }
        }

        public override bool IsStatement
        {
            get
            {
                return false;
            }
        }

        #endregion
    }

    /// <summary>
    /// Info for one frame parameter assignment; the text is the assigned value and Parameter names
    /// the frame variable.
    /// </summary>
    internal class FrameExpressionInfo : TypeNodeExpressionInfoBase
    {
        #region Variablen

        long _lSourcePos;

        /// <summary>
        /// eine Zeichenkette, die die Rahmenparametrisierung enthält
        /// </summary>
        string _stParameter;

        #endregion

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="FrameExpressionInfo"/>-Klasse.
        /// </summary>
        /// <param name="assign">zugewiesene Rahmenparametrisierung</param>
        /// <param name="elem">Bildelement</param>
        /// <param name="iElemIndex">Index des Bildelements</param>
        public FrameExpressionInfo(FrameParameterAssignmentInfo assign, IVisualizationElementReference elem, int iElemIndex)
            : base(assign.Value, elem, assign.TypeNodeCRCId)
        {
            _stParameter = assign.Parameter;
            // Position packs the element index and TypeNodeId, while the context above got
            // TypeNodeCRCId, so the two identifiers can differ.
            VisualSourcePosition vsrc = new VisualSourcePosition();
            // The index is narrowed to short, so it must lie within the short range to be encoded
            // as given.
            vsrc.SetElementNumber((short)iElemIndex);
            vsrc.SetTypeNodeId(assign.TypeNodeId);
            _lSourcePos = vsrc.Position;
        }

        /// <summary>
        /// gibt den Namen der parametrisierten Rahmenvariablen
        /// </summary>
        /// <returns>Variablenname</returns>
        public string Parameter
        {
            get
            {
                return _stParameter;
            }
        }

        #region IVisualizationExprementInfo Members

        public override long Position
        {
            get { return _lSourcePos; }
        }

        #endregion
    }

    internal class NormalElemExpressionInfo : TypeNodeExpressionInfoBase 
    {
        long _lSourcePos;

        /// <summary>
        /// The text comes from Utilities.GetExprementString, the context's type node id is
        /// assign.Id, and the position is taken unchanged from assign.SourcePosition.
        /// </summary>
        public NormalElemExpressionInfo(IAssignment2 assign, IVisualizationElementReference elem)
            :base(Utilities.GetExprementString(assign), elem, assign.Id)
        {
            _lSourcePos = assign.SourcePosition;
        }

        #region IVisualizationExprementInfo Members

        public override long Position
        {
            get { return _lSourcePos; }
        }

        #endregion
    }

    /// <summary>
    /// Context for a trace variable that adds the editor position to the element reference.
    /// </summary>
    internal sealed class TraceVariableExperimentContext : ElementExpressionContext, IVisualizationTraceVariableExperimentContext
    {
        #region IVisualizationTraceVariableExperimentContext Members

        private EEditorPosition _ePosition;

        internal TraceVariableExperimentContext(IVisualizationElementReference elem, EEditorPosition ePosition)
            :base(elem)
        {
            _ePosition = ePosition;
        }

        public EEditorPosition Position
        {
            get { return _ePosition; }
        }
        #endregion
    }

    /// <summary>
    /// Info whose text is the traced variable name; Position is always 0, so it carries no encoded
    /// source position.
    /// </summary>
    internal sealed class TraceVariableExpressionInfo : ExprementInfoBase
    {
        private TraceVariableExperimentContext _ctx;

        #region IVisualizationExprementInfo Members

        internal TraceVariableExpressionInfo(IVisualizationElementReference elem, string stVariable, EEditorPosition eEditorPosition)
            : base(stVariable)
        {
            _ctx = new TraceVariableExperimentContext(elem, eEditorPosition);
        }

        public override IVisualizationExprementContext ExprementContext
        {
            get { return _ctx; }
        }

        public override bool IsStatement
        {
            get { return false; }
        }

        public override long Position
        {
            get { return 0; }
        }

        #endregion
    }

    internal class ComplexInputExpressionInfo : ExprementInfoBase
    {
        private long _lSourcePos;
        ComplexInputExpressionContext _ctx;

        /// <summary>
        /// The text is assign.Value rendered with ToString, and the context records the complex
        /// input name with assign.Id as its type node id.
        /// </summary>
        public ComplexInputExpressionInfo(IAssignment2 assign, IVisualizationElementReference elem, string stComplexInputName)
            : base(assign.Value.ToString())
        {
            _lSourcePos = assign.SourcePosition;
            _ctx = new ComplexInputExpressionContext(elem, stComplexInputName, assign.Id);
        }

        #region IVisualizationExprementInfo Members
        public override long Position
        {
            get { return _lSourcePos; }
        }
        public override IVisualizationExprementContext ExprementContext
        {
            get { return _ctx; }
        }

        public override bool IsStatement
        {
            get { return false; }
        }

        #endregion

        /// <summary>
        /// Context combining the element, the complex input name and the assignment id.
        /// </summary>
        private class ComplexInputExpressionContext : ElementExpressionContext, IVisualizationComplexInputExpressionTypeNodeContext
        {
            private string _stName;
            private long _lTypeNodeId;

            public ComplexInputExpressionContext(IVisualizationElementReference elem, string stName, long lTypeNodeId)
                : base(elem)
            {
                Debug.Assert(stName != null, "stName != null");
                _stName = stName;
                _lTypeNodeId = lTypeNodeId;
            }

            #region IVisualizationComplexInputExpressionContext Members

            public string ComplexInputName
            {
                get { return _stName; }
            }
            #endregion
            #region IVisualizationExpressionTypeNodeContext Members

            public long TypeNodeId
            {
                get { return _lTypeNodeId; }
            }

            #endregion
        }
    }

    internal class InputActionExprementInfo : ExprementInfoBase
    {
        #region Privater Datenbereich

        /// <summary>
        /// Der Expressioncontext für die Aktion.
        /// </summary>
        private IVisualizationInputActionExprementContext _ctx;

        /// <summary>
        /// Die aktuelle Quellpostion die durch den Ausdruck repräsentiert wird.
        /// </summary>
        private long _lSourcePos;

        /// <summary>
        /// Gibt true zurück, wenn es sich um ein Statement handelt.
        /// </summary>
        private bool _bIsStatement;

        #endregion


        public InputActionExprementInfo(IInputCodeSnippet snippet, IVisualizationElementReference elem, int iElementIndexOrID, int iInputEventNr, int iActionNr)
            : base(snippet.Code)
        {
            // The event number, action number and snippet tag are kept in the context so a
            // consumer can find the action without decoding Position.
            _ctx = new InputActionExpressionContext(elem, iInputEventNr, iActionNr, snippet.Tag);
            _bIsStatement = snippet.IsStatement;
            VisualSourcePosition vsp = new VisualSourcePosition();
            // Marks the position as a configured input, then packs the element number, event
            // number, action number and snippet tag into one long value.
            vsp.ConfiguredInput = true;
            // The element index or id is narrowed to short before it is packed.
            vsp.SetElementNumber((short)iElementIndexOrID);
            vsp.ConfiguredInputEventNr = iInputEventNr;
            vsp.ConfiguredInputActionNr = iActionNr;
            vsp.ConfiguredInputActionData = snippet.Tag;
            _lSourcePos = vsp.Position;
        }


        #region IVisualizationExprementInfo Members

        public override long Position
        {
            get
            {
                return _lSourcePos;
            }
        }

        public override IVisualizationExprementContext ExprementContext
        {
            get
            {
                return _ctx;
            }
        }

        public override bool IsStatement
        {
            get
            {
                return _bIsStatement;
            }
        }

        #endregion


        #region Klasse die den Ausdruckskontext für Eingabe aktinen umschließt

        /// <summary>
        /// Context exposing the event number, action number and snippet tag next to the element
        /// reference.
        /// </summary>
        private class InputActionExpressionContext : ElementExpressionContext, IVisualizationInputActionExprementContext
        {
            int _iEventNr;

            int _iActionNr;

            byte _btSnippet;

            public InputActionExpressionContext(IVisualizationElementReference elem, int iEventNr, int iInputActionNr, byte btSnippetTag)
                : base(elem)
            {
                _iEventNr = iEventNr;
                _iActionNr = iInputActionNr;
                _btSnippet = btSnippetTag;
            }

            #region IVisualizationInputActionExprementContext Members

            public int InputEventNr
            {
                get { return _iEventNr; }
            }

            public int InputActionNr
            {
                get { return _iActionNr; }
            }

            public byte SnippetTag
            {
                get { return _btSnippet; }
            }

            #endregion
        }

        #endregion
    }

    internal class HotkeyInputActionExprementInfo : ExprementInfoBase
    {
        public HotkeyInputActionExprementInfo(IInputCodeSnippet snippet, long lHotkeyId)
            : base(snippet.Code)
        {
            _bIsStatement = snippet.IsStatement;
            // The position starts from the hotkey id, and then gets the snippet tag and the hotkey
            // flag before Position is read.
            VisualSourcePosition vsp = new VisualSourcePosition(lHotkeyId);
            vsp.ConfiguredInputActionData = snippet.Tag;
            vsp.HotkeyPosition = true;
            _lSourcePos = vsp.Position;
            // The hotkey context holds no element reference, only the hotkey id and the tag.
            _ctx = new HotkeyInputActionExprementContext(lHotkeyId, snippet.Tag);

        }

        #region IVisualizationExprementInfo Members

        public override long Position
        {
            get
            {
                return _lSourcePos;
            }
        }

        public override bool IsStatement
        {
            get
            {
                return _bIsStatement;
            }
        }

        public override IVisualizationExprementContext ExprementContext
        {
            get
            {
                return _ctx;
            }
        }
        #endregion

        #region Klasse die den Ausdruckskontext umschließt
        /// <summary>
        /// Context that does not derive from ElementExpressionContext, so it exposes no element.
        /// </summary>
        private class HotkeyInputActionExprementContext : IVisualizationHotkeyInputActionExprementContext
        {
            private long _lId;
            private byte _btTag;
            public HotkeyInputActionExprementContext(long lId, byte btTag)
            {
                _lId = lId;
                _btTag = btTag;
            }

            #region IVisualizationHotkeyInputActionExprementContext Members

            public long HotkeyId
            {
                get { return _lId; }
            }

            public byte SnippetTag
            {
                get { return _btTag; }
            }

            #endregion
        }
        #endregion

        /// <summary>
        /// Set only in the constructor above.
        /// </summary>
        private IVisualizationExprementContext _ctx;
        private long _lSourcePos;
        private bool _bIsStatement;
    }

    /// <summary>
    /// Info whose text is the variable part of a variable with conversion.
    /// </summary>
    internal class VariableWithConversionExprementInfo : ExprementInfoBase
    {
        private IVisualizationExprementContext _ctx;
        private IVisualizationElementReference _elem;
        private long _lSourcePos;

        public VariableWithConversionExprementInfo(IVariableWithConversion var, long NodeId, IVisualizationElementReference elem,IAssignment2 assign)
            : base(var.Variable)
        {
            // The position comes from the assignment, while the context's type node id comes from
            // the separate NodeId argument.
            _lSourcePos = assign.SourcePosition;
            _elem = elem;
            _ctx = new VariableWithConversionExprementContext(NodeId, elem, var);
        }

        #region IVisualizationExprementInfo Members

        public override IVisualizationExprementContext ExprementContext
        {
            get
            {
                return _ctx;
            }
        }

        public override long Position
        {
            get
            {
                return _lSourcePos;
            } 
        }

        public override bool IsStatement
        {
            get
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Context holding the node id, the element and the variable with conversion object as
        /// passed in.
        /// </summary>
        private class VariableWithConversionExprementContext : IVisualizationVariabaleWithConversionExprementContext
        {
            private long _lId;
            private IVisualizationElementReference _elem;
            private IVariableWithConversion _var;


            public VariableWithConversionExprementContext(long nodeid, IVisualizationElementReference elem, IVariableWithConversion var)
            {
                _lId = nodeid;
                _elem = elem;
                _var = var;
            }

            #region IVisualizationVariabaleWithConvertionExprementContext Members

            public long TypeNodeId
            {
                get
                {
                    return _lId;
                }
            }

            public IVisualizationElementReference ElementReference
            {
                get
                {
                    return _elem;
                }
            }

            public IVariableWithConversion VarWithConversion
            {
                get
                {
                    return _var;
                }
            }

            #endregion
        }
    }

    /// <summary>
    /// Result of checking one expression: the expression, whether it was typed correctly, and an
    /// optional message.
    /// </summary>
    internal class ExprementInfo : IVisualizationExprementInfo
    {

        private IExprement _expr;
        private IMessage _msg;
        private bool _bCompiledCorrectly;

        public ExprementInfo(IExprement expr, bool bCompiledCorrectly, IMessage optMsg)
        {
            Debug.Assert(expr != null, "expr != null");
            _expr = expr;
            _bCompiledCorrectly = bCompiledCorrectly;
            // optMsg may be null when there is nothing to report.
            _msg = optMsg;
        }

        #region IVisualizationExprementInfo Members

        public IExprement Exprement
        {
            get
            {
                return _expr;
            }
        }

        public IMessage OptionalMessage
        {
            get { return _msg; }
        }

        public bool CorrectlyTypified
        {
            get { return _bCompiledCorrectly; }
        }

        #endregion
    }

    /// <summary>
    /// Checked replacement expression that also records the expression it replaces and the source
    /// positions where it is substituted.
    /// </summary>
    internal class PlaceholderExpressionInfo : ExprementInfo, IVisualizationPlaceholderExprementInfo
    {
        private ICollection<long> _replacedPositions;
        private IExprement _exprReplaced;

        /// <summary>
        /// Erstellt ein neues Objekt.
        /// </summary>
        /// <param name="expr">Der Ersatzausdruck</param>
        /// <param name="replacedPositions">Alle zu ersetzenden Vorkommen</param>
        /// <param name="exprReplaced">Der zu ersetzende Ausdruck</param>
        public PlaceholderExpressionInfo(IExprement expr, bool bCompiledCorrectly, IExprement exprReplaced, IMessage optMsg, ICollection<long> replacedPositions)
            : base(expr, bCompiledCorrectly, optMsg)
        {
            // Both asserts only fire in debug builds.
            Debug.Assert(replacedPositions != null, "replacedPositions != null");
            Debug.Assert(exprReplaced != null, "exprReplaced != null");
            _replacedPositions = replacedPositions;
            _exprReplaced = exprReplaced;
        }

        #region IVisualizationPlaceholderExprementInfo Members

        /// <summary>
        /// Gibt eine Liste an akzeptierten (also von der Pflegesprache **unterstützten**)
        /// Quellpostionen zurückpassend an die angegebene Ersatzexpression zurück.
        /// </summary>
        /// <remarks>
        /// Ein Element wird auch akzeptiert wenn diese Position vom System nicht unterstützt 
        /// wird und dadurch beim Code in Ausdrückese umgeschrieben wird.
        /// </remarks>
        public ICollection<long> ReplacePositions
        {
            get { return _replacedPositions; }
        }

        /// <summary>
        /// Der eigentliche zu ersetzende Ausdruck.
        /// </summary>
        public IExprement ReplacedExprement
        {
            get { return _exprReplaced; }
        }

        #endregion
    }

    /// <summary>
    /// Base context that holds the element reference shared by most of the contexts here.
    /// </summary>
    internal class ElementExpressionContext : IVisualizationElementExprementContext
    {
        private IVisualizationElementReference _elem;

        public ElementExpressionContext(IVisualizationElementReference elem)
        {
            // Debug builds require both the reference and its Element to be present.
            Debug.Assert(elem != null, "elem != null");
            Debug.Assert(elem.Element != null, "elem.Element != null");
            _elem = elem;
        }
        #region IVisualizationElementExprementContext Members

        public IVisualizationElementReference ElementReference
        {
            get { return _elem; }
        }

        #endregion
    }

    /// <summary>
    /// Context for expressions bound to a type node; TypeNodeId returns the value given as lCrc,
    /// which TypeNodeExpressionInfoBase supplies as TypeNodeCRCId for frames or as the assignment
    /// id for normal elements.
    /// </summary>
    internal class TypeNodeExpressionContext : ElementExpressionContext, IVisualizationExpressionTypeNodeContext
    {
        long _lNodeCrc;

        public TypeNodeExpressionContext(IVisualizationElementReference elem, long lCrc)
            : base(elem)
        {
            _lNodeCrc = lCrc;
        }

        #region IVisualizationExpressionTypeNodeContext Members

        public long TypeNodeId
        {
            get { return _lNodeCrc; }
        }

        #endregion
    }
}
