/*
 * Lays out a graphical network editor view from a box tree: the class implements four box-tree
 * visitor interfaces and collects drawing cells into a container cell. The constructor captures
 * the rendering context once, and every later method reads it from fields: metrics, display and
 * online flags, the id table and the type provider. In online view, the helpers resolve an operand
 * text to a variable reference, filter it by its flags, create a watch for it, and build a
 * monitoring cell. That cell is sized by measuring a placeholder string of zeros whose length
 * depends on the operand's data type and display mode. AddCell registers each cell with its
 * container, the optional formation and the id table. The static helpers chain the connector cells
 * of expanded pin groups vertically, so there is an upper and a lower neighbour to move between.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Text;
using System.Reflection;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineUI;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

using PELTELOR.ElreVia.Safety.NWLObject;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    internal partial class BoxTreePainter : IBoxTreeVisitor4, IBoxTreeVisitor3, IBoxTreeVisitor2, IBoxTreeVisitor
    {
        private bool _bNoBoxDrop = false;

        private string _stMonitoringComponent = null;

        /// <summary>
        /// The constructor copies every argument into a field and derives the pixel sizes from
        /// metrics, which must be non-null because it is read directly. legacyBranchCellsInfo and
        /// the Options and Common settings decide which optional state gets set up.
        /// </summary>
        public BoxTreePainter(IAdapter adapter, 
                              GfxCell gfxBox, 
                              int nProjectHandle, 
                              Guid guidObject,
                              INWLImplementationObject implObj, 
                              IBoxTree ibt, 
                              MetricsHelper metrics, 
                              EventsHandlerHelper ehHelper, 
                              LList<LegacyBranchCellsInfo> legacyBranchCellsInfo, 
                              NWLDisplayMode dm, 
                              OnlineState onlineState, 
                              bool bInOnlineView, 
                              bool bFlowControlEnabled, 
                              MonitoringHelper monitor,
                              OnlineValuesTable ovTable,
                              TextContextFactory contexts, 
                              string stActionName, 
                              INWLOnlineValue onlinePowerRail,
                              LDictionary<int, BranchInformation> branches,
                              SubNetworkInfo sni,
                              Hashtable table, 
                              NWLCurrentSelection startPoint,
                              bool bAllowBranchEnd,
                              bool bInitialSubnetwork,
                              bool bPrint,
                              bool bReadOnly,
                              bool bOutCommented,
                              LDictionary<long, BoxPinGroups> pinGroupsOfObject)
        {
            _adapter = adapter;
            _containerCell = gfxBox;
            _ibt = ibt;
            _implObj = implObj;
            _guidObject = guidObject;
            _metrics = metrics;
            _iHeight = metrics.StandardHeight;
            _iVariableOperandHeight = metrics.VariableOperandHeight;
            _iOtherOperandHeight = metrics.OtherOperandHeight;
            _iHeight2 = metrics.StandardHeight / 2;
            // Adds 1 when the standard height is even, then subtracts 4. For a height of 16 this
            // gives 16 + 1 - 4 = 13, and for a height of 15 it gives 15 + 0 - 4 = 11.
            _iConnectorHeight = _iHeight + (_iHeight - 1) % 2 - 4;
            // Rounds half the height up to an odd number: 8 becomes 8 + 1 = 9, while 7 stays 7.
            _iConnectorWidth = _iHeight2 + (_iHeight2 - 1) % 2;
            // The label width is four standard heights, for example 4 * 16 = 64.
            _iNetworkLabelWidth = 4 * _iHeight;

            // The bounds start as an empty rectangle at the origin, and the Bounds property
            // returns them.
            _rect.X = 0;
            _rect.Y = 0;
            _rect.Width = 0;
            _rect.Height = 0;

            _bTopLevel = true;
            _font = Attrs.FontNetwork;

            _ehHelper = ehHelper;

            // Straight connections are used if either the global option is on or the display mode
            // requests them.
            _bStraightConnections = Options.Singleton.DisplayStraightConnections || 
                dm == NWLDisplayMode.StraightConnections;
            _legacyBranchCellsInfo = legacyBranchCellsInfo;
            // The name array is only built when a list is given, so _stLegacyBranches stays null
            // otherwise. It holds the names in list order.
            if (legacyBranchCellsInfo != null)
            {
                _stLegacyBranches = new string[_legacyBranchCellsInfo.Count];
                for (int i = 0; i < _legacyBranchCellsInfo.Count; i++)
                {
                    _stLegacyBranches[i] = _legacyBranchCellsInfo[i].Name;
                }
            }

            _dm = dm;

            _onlineState = onlineState;
            _bInOnlineView = bInOnlineView;
            _bFlowControlEnabled = bFlowControlEnabled;
            _monitor = monitor;
            _ovTable = ovTable;

            _contexts = contexts;

            // A value of -1 means no fixed operand width. Otherwise the width is OperandWidth *
            // height / 2, multiplied before the integer division; an option of 10 with height 16
            // gives 80.
            _iFixedOperandWidth = -1;
            if (Options.Singleton.FixedSizeOperand)
            {
                _iFixedOperandWidth = Options.Singleton.OperandWidth * _iHeight / 2;
            }

            _bInLadder = false;
            _bNoBoxDrop = false;

            _bFirstAnd = true;

            _stActionName = stActionName;

            _onlinePowerRail = onlinePowerRail;
            // The predecessor value starts out equal to the power rail value.
            _onlinePredecessor = onlinePowerRail;

            _branches = branches;
            _sni = sni;
            _table = table;

            _startPoint = startPoint;

            _bAllowBranchEnd = bAllowBranchEnd;
            _bInitialSubnetwork = bInitialSubnetwork;

            _bPrint = bPrint;
            _bReadOnly = bReadOnly;

            _bOutCommented = bOutCommented;

            // _bNewSemantics only ever becomes true here; its field default is false.
            if (Common.NewSemantics)
            {
                _bNewSemantics = true;
            }

            // A new type provider is created for each painter and must be initialized with the
            // project handle and object guid before use.
            _typeProvider = APEnvironment.CreateTypeProvider();
            _typeProvider.Initialize(nProjectHandle, guidObject);

            _pinGroupsOfObject = pinGroupsOfObject;
        }

        /// <summary>
        /// Returns the character count of the widest text a value of this type can show in the
        /// chosen display mode. Callers turn it into a string of zeros to measure a cell. Type
        /// classes with no case, including Subrange over an unhandled class, fall through the
        /// switch and return 0.
        /// </summary>
        private int GetMaxNumberOfChars(ICompiledType ctype, IOnlineVarRef varRef, Guid onlineApplication)
        {
            int nMaxChars = 0;
            TypeClass nClass = ctype.Class;

            // A subrange is measured by the class of the type it refers to, dereferenced one level
            // only.
            if (nClass == TypeClass.Subrange)
            {
                nClass = ctype.DeRefType.Class;
            }

            DisplayMode displayMode = DisplayMode.Decimal;

            // The global display mode is used only when there is no watch and no application guid.
            // If either one is present, the per-variable mode is looked up.
            if (varRef == null && onlineApplication == Guid.Empty)
            {
                displayMode = ConverterTable.Singleton.GetGlobalDisplayMode();
            }
            else
            {
                displayMode = ConverterTable.Singleton.GetDisplayMode(varRef, onlineApplication);
            }

            switch (nClass)
            {
                case TypeClass.Bool:
                case TypeClass.Bit:
                    // This counts 6 characters, including the trailing blank.
                    nMaxChars = "FALSE ".Length;
                    break;

                case TypeClass.Byte:
                case TypeClass.USInt:
                    switch (displayMode)
                    {
                        case DisplayMode.Binary:
                            // A Byte or USInt needs 10 characters in binary, 5 in hexadecimal and
                            // 3 in decimal. Any other display mode also takes the decimal width.
                            nMaxChars = "2#11111111".Length;
                            break;
                        case DisplayMode.Hexadecimal:
                            nMaxChars = "16#FF".Length;
                            break;
                        case DisplayMode.Decimal:
                        default:
                            nMaxChars = "255".Length;
                            break;
                    }
                    break;

                case TypeClass.Date:
                    nMaxChars = "D#2004-08-13".Length;
                    break;

                case TypeClass.DateAndTime:
                    nMaxChars = "DT#2004-08-13-10:34:57.999".Length;
                    break;

                case TypeClass.DWord:
                case TypeClass.DInt:
                    switch (displayMode)
                    {
                        case DisplayMode.Binary:
                            nMaxChars = "2#11111111111111111111111111111111".Length;
                            break;
                        case DisplayMode.Hexadecimal:
                            nMaxChars = "16#FFFFFFFF".Length;
                            break;
                        case DisplayMode.Decimal:
                        default:
                            nMaxChars = "-2147483647".Length;
                            break;
                    }
                    break;

                // Enumerations have no fixed width and use the configured monitoring string
                // length.
                case TypeClass.Enum:
                    nMaxChars = Options.Singleton.MonitoringStringLength;
                    break;

                case TypeClass.Int:
                    switch (displayMode)
                    {
                        case DisplayMode.Binary:
                            nMaxChars = "2#1111111111111111".Length;
                            break;
                        case DisplayMode.Hexadecimal:
                            nMaxChars = "16#FFFF".Length;
                            break;
                        case DisplayMode.Decimal:
                        default:
                            nMaxChars = "-32767".Length;
                            break;
                    }
                    break;

                case TypeClass.LWord:
                case TypeClass.LInt:
                    switch (displayMode)
                    {
                        case DisplayMode.Binary:
                            nMaxChars = "2#1111111111111111111111111111111111111111111111111111111111111111".Length;
                            break;
                        case DisplayMode.Hexadecimal:
                            nMaxChars = "16#FFFFFFFFFFFFFFFF".Length;
                            break;
                        case DisplayMode.Decimal:
                        default:
                            nMaxChars = "-18446744073709551615".Length;
                            break;
                    }
                    break;

                case TypeClass.Real:
                case TypeClass.LReal:
                    // don't use display mode to determine an upper border for display format. At the moment the display format for floating
                    // point variables is always decimal.
                    nMaxChars = Options.Singleton.MonitoringFloatPrecision + "-.E-308 ".Length;
                    break;

                case TypeClass.Pointer:
                case TypeClass.Interface:
                case TypeClass.Reference:
                    // Pointers, interfaces and references always use 11 characters, whatever the
                    // display mode.
                    nMaxChars = "16#FFFFFFFF".Length;
                    break;

                case TypeClass.SInt:
                    switch (displayMode)
                    {
                        case DisplayMode.Binary:
                            nMaxChars = "2#11111111".Length;
                            break;
                        case DisplayMode.Hexadecimal:
                            nMaxChars = "16#FF".Length;
                            break;
                        case DisplayMode.Decimal:
                        default:
                            nMaxChars = "-127".Length;
                            break;
                    }
                    break;

                case TypeClass.String:
                case TypeClass.WString:
                    // With a string length option of 40 this gives 40 + 3 = 43 characters.
                    nMaxChars = Options.Singleton.MonitoringStringLength + "'' ".Length; // add length of delimiters (' and ") and one trailing blank
                    break;

                case TypeClass.Time:
                    // Time-based classes use a fixed literal width and ignore the display mode.
                    nMaxChars = "T#4h60m60s999ms".Length;
                    break;
                
                case TypeClass.LTime:
                    nMaxChars = "LTIME#1000d15h23m12s34ms2us44ns".Length;
                    break;

                case TypeClass.TimeOfDay:
                    nMaxChars = "TOD#23:59:59.999".Length;
                    break;

                case TypeClass.UDInt:
                    switch (displayMode)
                    {
                        case DisplayMode.Binary:
                            nMaxChars = "2#11111111111111111111111111111111".Length;
                            break;
                        case DisplayMode.Hexadecimal:
                            nMaxChars = "16#FFFFFFFF".Length;
                            break;
                        case DisplayMode.Decimal:
                        default:
                            nMaxChars = "4294967295".Length;
                            break;
                    }
                    break;

                case TypeClass.Word:
                case TypeClass.UInt:
                    switch (displayMode)
                    {
                        case DisplayMode.Binary:
                            nMaxChars = "2#1111111111111111".Length;
                            break;
                        case DisplayMode.Hexadecimal:
                            nMaxChars = "16#FFFF".Length;
                            break;
                        case DisplayMode.Decimal:
                        default:
                            nMaxChars = "65535".Length;
                            break;
                    }
                    break;

                case TypeClass.ULInt:
                    switch (displayMode)
                    {
                        case DisplayMode.Binary:
                            nMaxChars = "2#1111111111111111111111111111111111111111111111111111111111111111".Length;
                            break;
                        case DisplayMode.Hexadecimal:
                            nMaxChars = "16#FFFFFFFFFFFFFFFF".Length;
                            break;
                        case DisplayMode.Decimal:
                        default:
                            nMaxChars = "18446744073709551615".Length;
                            break;
                    }
                    break;
            }

            return nMaxChars;
        }

        /// <summary>
        /// Builds a read-only monitoring cell for an operand whose width also reserves
        /// nNumberOfRemainingChars. It returns null unless the view is online with flow control
        /// disabled, and null if the reference is missing, has no address or has a syntax error. It
        /// also returns null for a rejected flow-control variable, a plain expression, or when the
        /// watch cannot be created.
        /// </summary>
        private NWLComplexMonitoringTextCell GetComplexMonitoringTextCell(string stOperand, long lPosition, int nNumberOfRemainingChars)
        {
            NWLComplexMonitoringTextCell cell = null;
            if (_bInOnlineView && !_bFlowControlEnabled)
            {
                IVarRef varRef = GetVarRef(_onlineState, stOperand, lPosition);

                if (varRef != null)
                {
                    // no value, if we have no address or a syntax error
                    if (varRef.AddressInfo == null
                        || varRef.GetFlag(VarRefFlag.IsSyntaxError))
                        return null;

                    // Überprüfung, ob es sich bei der Referenz um eine Online-Variable 
                    // für Flow-Control handelt. Wenn ja, dann dürfen nur Konstanten zugelassen werden!
                    if (varRef.GetFlag(VarRefFlag.FlowControlVar)
                        && varRef.WatchExpression.Type.Class != TypeClass.Pointer
                        && (!_bFlowControlEnabled || !varRef.GetFlag(VarRefFlag.FlowControlConstant)))
                        return null;

                    // Expressions are rejected unless the reference is a type or a function call.
                    if (varRef.GetFlag(VarRefFlag.IsExpression)
                        && !varRef.GetFlag(VarRefFlag.IsType)
                        && !varRef.GetFlag(VarRefFlag.IsFunctionCall))
                        return null;

                    // A null watch, for instance after a swallowed exception, leaves the cell
                    // null.
                    IOnlineVarRef onlineVarRef = GetOnlineVarRef(varRef);
                    if (onlineVarRef != null)
                    {
                        INWLOnlineValue value = new NWLVarRefOnlineValue(varRef, onlineVarRef);

                        cell = new NWLComplexMonitoringTextCell(value);
                        cell.Attributes = Attrs.MonitoringBox;
                        cell.Editable = false;

                        // bei einem real ergeben sich im Online-Betrieb noch ewwas längere Strings, wie zum Beispiel: '-1,013684E-32 '
                        // im ungünstigsten Fall stellt die Breite von '-1,013684E-32 ' die Breite von '-800,000000' dar ( + 5 Zeichen).
                        int iNumberOfChars = 1;
                        // The initial 1 is overwritten. For example, 3 remaining characters plus
                        // an INT in decimal (6) plus 4 gives 13.
                        iNumberOfChars = nNumberOfRemainingChars + GetMaxNumberOfChars(onlineVarRef.Expression.Type, onlineVarRef, _onlineState.OnlineApplication) + 4;
                        
                        if (varRef.GetFlag(VarRefFlag.IsConst))
                        {
                            cell.Constant = true;
                        }
                        // The zeros only serve to measure a size. Both SizeOriginal and Size take
                        // that measured size.
                        cell.Text = new string('0', iNumberOfChars);
                        cell.SizeOriginal = _metrics.GetSize(cell);
                        cell.Size = cell.SizeOriginal;
                        cell.Online = value;
                    }
                }
            }
            return cell;
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name that returns the first match or null. It
        /// needs _legacyBranchCellsInfo to be non-null, because the list is read without a check.
        /// </summary>
        private LegacyBranchCellsInfo FindByName(string st)
        {
            for (int i = 0; i < _legacyBranchCellsInfo.Count; ++i )
            {
                if (_legacyBranchCellsInfo[i].Name == st)
                    return _legacyBranchCellsInfo[i];
            }
            return null;
        }



        #region IBoxTreeVisitor Members 

        /// <summary>
        /// Rectangle is a struct, so callers get a copy and cannot change _rect through this
        /// property.
        /// </summary>
        public Rectangle Bounds
        {
            get
            {
                return _rect;
            }
        }

        #endregion

        /// <summary>
        /// Qualifies a parameter name with the box's owner. For a CallPOU box of type X and
        /// parameter IN the result is "X.IN". For an FB call it is the instance expression plus
        /// ".IN", or "THIS.IN" when that expression is null or blank. Any other call type returns
        /// null.
        /// </summary>
        private string GetBoxComponent(IBoxTreeBox ibtb, string parameter)
        {
            string compo = null;
            if (ibtb.CallType == Operator.CallPOU)
            {
                compo = ibtb.BoxType + "." + parameter;
            }
            // the instance of an FB box is mapped to the fbcall in the tree: CallType = Operator.CallFB
            else if (ibtb.CallType == Operator.CallFB || ibtb.CallType == Operator.Call)
            {
                // For FB calls ibtb.Instance is read without a null check, so it must be set.
                if (ibtb.Instance.OperandExpr == null || ibtb.Instance.OperandExpr.Trim().Length == 0)
                {
                    compo = "THIS." + parameter;
                }
                else
                {
                    compo = ibtb.Instance.OperandExpr + "." + parameter;
                }
            }
            return compo;
        }

        /// <summary>
        /// Appends the cell to the container. When a formation is given, the cell is wrapped in a
        /// Particle and added to it. When an item is given and the cell is an AbstractNWLCell, the
        /// cell is recorded in _table under the item's Id.
        /// </summary>
        private void AddCell(GfxCell cell, GfxCell container, IFormation parentFormation = null, INWLItem nwlItem = null)
        {
            container.Cells.Add(cell);
            if (parentFormation != null)
            {
                parentFormation.AddElement(new Particle(cell));
            }
            //For some reason, identifier containing the GUID is duplicate in the hashtable _table. 
            //Although cause of this problem is not found as it doesn't happen always but rare case, for safety this check is introduced.
            if (nwlItem != null && cell is AbstractNWLCell)
            {
                // This assert only fires in debug builds. In release builds a duplicate Id replaces
                // the earlier entry in the table.
                Debug.Assert(!_table.ContainsKey(nwlItem.Id));
                _table[nwlItem.Id] = cell as AbstractNWLCell;
            }
        }

        public IFormation Formation
        {
            // _formationLast is not set by the constructor, so this can return null.
            get { return this._formationLast; }
        }

        /// <summary>
        /// Resolves an operand to a reference and a watch, returned through out parameters. After
        /// an early return, varRef can be non-null while onlineVarRef is null, so callers must
        /// check both.
        /// </summary>
        internal void GetOnlineVarRef(string stOperand, long lPosition, out IVarRef varRef, out IOnlineVarRef onlineVarRef)
        {
            onlineVarRef = null;

            varRef = GetVarRef(_onlineState, stOperand, lPosition);

            if (varRef != null)
            {
                // no value, if we have no address or a syntax error
                if (varRef.AddressInfo == null
                    || varRef.GetFlag(VarRefFlag.IsSyntaxError))
                    return;

                // Unlike the cell builders, this check rejects every non-pointer flow-control
                // variable and makes no exception for flow-control constants.
                if (varRef.GetFlag(VarRefFlag.FlowControlVar)
                    && varRef.WatchExpression.Type.Class != TypeClass.Pointer)
                    return;

                if (varRef.GetFlag(VarRefFlag.IsExpression)
                    && !varRef.GetFlag(VarRefFlag.IsType)
                    && !varRef.GetFlag(VarRefFlag.IsFunctionCall))
                    return;

                onlineVarRef = GetOnlineVarRef(varRef);
            }
        }
        
        /// <summary>
        /// Wraps CreateWatch and swallows any exception, so a failure shows up only as a null
        /// result.
        /// </summary>
        internal IOnlineVarRef GetOnlineVarRef(IVarRef varRef)
        {
            IOnlineVarRef onlineVarRef = null;

            try
            {
                onlineVarRef = APEnvironment.OnlineMgr.CreateWatch(varRef);
            }
            catch
            {
            }
            return onlineVarRef;
        }

        /// <summary>
        /// Resolves an expression in two stages and returns null when the expression is null or
        /// empty, or when there is no instance path. The first stage works relative to the
        /// instance; the second falls back to the application context. Each stage swallows its own
        /// exceptions, so a failure in the first stage simply moves on to the second.
        /// </summary>
        internal IVarRef GetVarRef(OnlineState onlineState, string stExpression, long lPosition)
        {
            IVarRef variableReference;
            string stInstancePath;

            if (string.IsNullOrEmpty(stExpression))
            {
                return null;
            }
            if (onlineState.InstancePath == null)
            {
                return null;
            }

            variableReference = null;

            // Zunaechst im Online-Dictionary der Applikation suchen
            stInstancePath = onlineState.InstancePath + "." + stExpression;

            // check if reference is flow control reference
            IOnlineApplication12 iOnlineApplication12;
            try
            {
                // The as cast yields null when the application does not implement
                // IOnlineApplication12, and then the else branch resolves the reference the
                // ordinary way.
                iOnlineApplication12 = APEnvironment.OnlineMgr.GetApplication(onlineState.OnlineApplication) as IOnlineApplication12;
                if (iOnlineApplication12 != null &&
                    iOnlineApplication12.FlowControlEnabled)
                {
                    // get online flow var ref
                    variableReference = (APEnvironment.LanguageModelMgr as ILanguageModelManager12).GetFlowVarReference(stExpression, onlineState.InstancePath, lPosition);
                }
                else
                {
                    // try to resolve it directly, perhaps it has no memory address:
                    variableReference = APEnvironment.LanguageModelMgr.GetVarReference(stInstancePath);
                    if (variableReference != null &&
                        variableReference.GetFlag(VarRefFlag.IsSyntaxError))
                    {
                        // it is possible to watch symbols
                        // but not static variables of a POU that is not part of the current project
                        // try globally:
                        variableReference = APEnvironment.LanguageModelMgr.GetVarReference(stExpression, onlineState.InstancePath);
                    }
                }

                // do not accept symbols only with names, e.g. TON, if TON is BOOL PLC-Runtime returns [0, TON] 
                if (variableReference != null &&
                    variableReference.GetFlag(VarRefFlag.IsSyntaxError))
                {
                    variableReference = null;
                }
            }
            catch 
            {
            }

            // A usable first-stage result is returned at once, without trying the application
            // context.
            if (variableReference != null)
            {
                return variableReference;
            }

            // Globale Variablen im Applikations-Kontext suchen
            try
            {
                // This global lookup passes the application guid and the bare expression. A result
                // with a syntax error is discarded, so null is possible here as well.
                variableReference = APEnvironment.LanguageModelMgr.GetVarReference(onlineState.OnlineApplication, stExpression);
                if (variableReference != null && 
                    variableReference.GetFlag(VarRefFlag.IsSyntaxError))
                {
                    variableReference = null; // do not accept symbols only by name. PLC-Runtime always returns [0, TON] if TON is an enum member and a bool
                }
            }
            catch 
            {
            }
            return variableReference;
        }

        /// <summary>
        /// Builds the monitoring cell shown beside an operand. This happens only in online view,
        /// and never for commented-out networks or printing. A literal TRUE or FALSE on a contact
        /// or coil gets a constant value without any lookup. Every other operand is resolved,
        /// filtered, registered with the adapter and watched. The result is null whenever one of
        /// these steps fails.
        /// </summary>
        private NWLMonitoringTextCell GetMonitoringTextCell(string stOperand, 
            StringAlignment align, bool bNegation, bool bContactOrCoil, bool bPreparable, long lPosition)
        {
            // ganze Kram nur, wenn im Online
            NWLMonitoringTextCell cell = null;
            if (_bInOnlineView && !_bOutCommented && !_bPrint)
            {
                // The comparisons trim the operand and ignore case, so " true " counts as TRUE.
                bool bTrueVariable = stOperand.Trim().ToUpperInvariant() == "TRUE";
                bool bFalseVariable = stOperand.Trim().ToUpperInvariant() == "FALSE";
                // Only contacts and coils treat TRUE and FALSE as literals; for other operands
                // those words are resolved like any other name.
                bool bTrueOrFalse = bContactOrCoil && (bTrueVariable | bFalseVariable);
                
                bool bFlowControlVariable = false;
                IVarRef varRef = null;
                if (!bTrueOrFalse)
                {
                    varRef = GetVarRef(_onlineState, stOperand, lPosition);
                }
                if (varRef != null)
                {
                    // no value, if we have no address or a syntax error
                    if (varRef.AddressInfo == null
                        || varRef.GetFlag(VarRefFlag.IsSyntaxError))
                        return null;

                    // Überprüfung, ob es sich bei der Referenz um eine Online-Variable 
                    // für Flow-Control handelt. Wenn ja, dann dürfen nur Konstanten zugelassen werden!
                    if (varRef.GetFlag(VarRefFlag.FlowControlVar)
                        && varRef.WatchExpression.Type.Class != TypeClass.Pointer
                        && (!_bFlowControlEnabled || !varRef.GetFlag(VarRefFlag.FlowControlConstant)))
                        return null;

                    // A flow-control constant passes the filter above only while flow control is
                    // enabled, and here it is marked so that it becomes ReachedOnly.
                    if (_bFlowControlEnabled && varRef.GetFlag(VarRefFlag.FlowControlConstant))
                    {
                        bFlowControlVariable = true;
                    }

                    if (varRef.GetFlag(VarRefFlag.IsExpression)
                        && !varRef.GetFlag(VarRefFlag.IsType)
                        && !varRef.GetFlag(VarRefFlag.IsFunctionCall))
                        return null;

                    // The reference is registered before the watch is created, and the handle l is
                    // later used with StoreVarRef. Registration happens even if the watch cannot
                    // be created.
                    long l = -1;
                    _adapter.RegisterVarRef(varRef.AddressInfo, out l);

                    IOnlineVarRef onlineVarRef = null;
                    onlineVarRef = GetOnlineVarRef(varRef);

                    if (onlineVarRef != null)
                    {
                        INWLOnlineValue value = new NWLVarRefOnlineValue(varRef, onlineVarRef);
                        // Negation wraps the value rather than changing the reference, so the cell
                        // shows the inverted value.
                        if (bNegation)
                        {
                            value = new NWLNegatedOnlineValue(value);
                        }

                        cell = new NWLMonitoringTextCell(value);
					
					
                        _adapter.StoreVarRef(onlineVarRef as IOnlineVarRef6, l);

                        // A flow-control reference with a complex address is also stored with the
                        // adapter as a complex flow reference.
                        bool mapped = varRef.AddressInfo is IComplexAddressInfo;
                        if (mapped && (varRef is IFlowVarRef)) 
                        {
                            _adapter.StoreComplexFlowVarRef(onlineVarRef);
                        }

                        // Flow-control references get their own attributes, and all others get the
                        // standard monitoring attributes.
                        if (varRef is IFlowVarRef) 
                        {
                            cell.Attributes = Attrs.FlowControlBox;
                        }
                        else 
                        {
                            cell.Attributes = Attrs.MonitoringBox;						
                        }
                        cell.Editable = false;

                        int iNumberOfChars = 1;
                        // Unlike the complex cell, no remaining characters and no extra 4 are
                        // added here.
                        iNumberOfChars = GetMaxNumberOfChars(onlineVarRef.Expression.Type, onlineVarRef, _onlineState.OnlineApplication);
                        if (varRef.GetFlag(VarRefFlag.IsConst))
                        {
                            cell.Constant = true;
                        }
                        cell.Text = new string('0', iNumberOfChars);
                        cell.SizeOriginal = _metrics.GetSize(cell);
                        cell.Size = cell.SizeOriginal;

                        // Contacts and coils get an extra cell whose width is measured from a
                        // fixed placeholder text.
                        if (bContactOrCoil)
                        {
                            NWLAuxMonitoringTextCell auxCell = new NWLAuxMonitoringTextCell(cell);
                            auxCell.Attributes = Attrs.MonitoringBox;

                            auxCell.Text = "<?????>";
                            auxCell.Size = _metrics.GetSize(auxCell);
                            auxCell.SizeOriginal = auxCell.Size;
                            cell.AuxMonitoringCell = auxCell;
                        }
                        cell.Online = value;
                        // ReachedOnly is true only for flow-control constants.
                        cell.ReachedOnly = bFlowControlVariable;
                    }
                }
                else
                {
                    if (bTrueOrFalse)
                    {
                        // TRUE maps to 1 and FALSE to 0, and negation wraps the constant.
                        INWLOnlineValue value = new NWLConstantOnlineValue((uint)(bTrueVariable ? 1 : 0));
                        if (bNegation)
                        {
                            value = new NWLNegatedOnlineValue(value);
                        }

                        cell = new NWLMonitoringTextCell(value);
                        // The True attributes are used exactly when the effective value is 1. TRUE
                        // uses them unless it is negated, and FALSE uses them only when negated;
                        // every other case is shown White.
                        if (stOperand.Trim().ToUpperInvariant() == "TRUE")
                        {
                            // WHITE contact
                            if (bNegation)
                            {
                                cell.Attributes = Attrs.White;
                            }
                            else
                            {
                                cell.Attributes = Attrs.True;
                            }
                        }
                        else 
                        {
                            if (bNegation)
                            {
                                cell.Attributes = Attrs.True;
                            }
                            else
                            {
                                cell.Attributes = Attrs.White;
                            }
                        }
                        // A single blank is measured, so the cell shows only its colour.
                        cell.Text = " ";
                        cell.SizeOriginal = _metrics.GetSize(cell);
                        cell.Size = cell.SizeOriginal;
                    }
                }
            }

            return cell;
        }

        /// <summary>
        /// Chains connector cells vertically through expanded pin groups in AllPinGroups order,
        /// keeping separate chains for inputs and outputs. Collapsed groups are skipped, so the
        /// links bridge them. For example, inputs A and B in one group, a collapsed group, then
        /// input C give the links A-B and B-C.
        /// </summary>
        internal static void SetVerticalNeighborLinksForBoxConnectors(BoxPinGroups boxPinGroups)
        {
            NWLBoxConnectorCell topmostInputPin = null;

            NWLBoxConnectorCell topmostOutputPin = null;
            foreach (IPinGroup pinGroup in boxPinGroups.AllPinGroups)
            {
                if (pinGroup.State == GroupState.Expanded)
                {
                    InputPin[] inputPins = pinGroup.InputPins;
                    OutputPin[] outputPins = pinGroup.OutputPins;

                    // Setting connection points for input pins.
                    // We iterate top to bottom, and thereby use the same logic of the onscreen navigation.
                    // Since input pin groups and output pin groups can be intermingled on the software level, the
                    // logic in extracted into priovate methods. If we'd do it inline, it would be so lengthy that
                    // we could not keep track with that code.
                    foreach (InputPin inputPin in inputPins)
                    {
                        SetMutualVerticalNeighborLinks(inputPin.ConnectorCell, topmostInputPin);
                        topmostInputPin = inputPin.ConnectorCell;
                    }

                    // Setting connection points for output pins
                    foreach (OutputPin outputPin in outputPins)
                    {
                        SetMutualVerticalNeighborLinks(outputPin.ConnectorCell, topmostOutputPin);
                        topmostOutputPin = outputPin.ConnectorCell;
                    }
                }
            }
        }

        /// <summary>
        /// Links both cells to each other only when both are non-null, so the topmost pin keeps its
        /// UpperCell. The as cast stores null for a neighbour that is not a GfxCell.
        /// </summary>
        internal static void SetMutualVerticalNeighborLinks(INeighborCells lowerNeighbor, INeighborCells upperNeighbor)
        {
            if (lowerNeighbor != null && upperNeighbor != null)
            {
                lowerNeighbor.UpperCell = upperNeighbor as GfxCell;
                upperNeighbor.LowerCell = lowerNeighbor as GfxCell;
            }
        }

        //FIELDS
        private IAdapter _adapter;

        private Point _currentLocation;
        private GfxCell _containerCell;
        private IBoxTree _ibt;
        private INWLImplementationObject _implObj;

        private MetricsHelper _metrics;

        /// <summary>
        /// These heights are copied from the metrics once, in the constructor.
        /// </summary>
        private int _iHeight;
        private int _iVariableOperandHeight;
        private int _iOtherOperandHeight;
        private int _iHeight2;

        // Das sind einige Hilfsattribute
        private int _iNetworkLabelWidth;

        /// <summary>
        /// Starts empty from the constructor and is exposed through Bounds.
        /// </summary>
        private Rectangle _rect;

        private bool _bTopLevel;

        private Font _font;

        private EventsHandlerHelper _ehHelper;
        private bool _bLeftAlignSetPacked = false;

        private bool _bConnectedToSourceDemux = false;

        private int _iMainBoxOutputConnectionOffset;

        private bool _bStraightConnections;

        private LList<LegacyBranchCellsInfo> _legacyBranchCellsInfo;

        private string[] _stLegacyBranches;

        private NWLDisplayMode _dm;

        private OnlineState _onlineState;

        private bool _bInOnlineView;

        private bool _bFlowControlEnabled;

        private MonitoringHelper _monitor;

        /// <summary>
        /// A value of -1 means operands have no fixed width; any other value is a pixel width
        /// derived from the options.
        /// </summary>
        private int _iFixedOperandWidth;

        private bool _bInsideOrBrace = false;

        private bool _bAllowOperandSplitting = false;

        private bool _bInLadder;

        private INeighborCells _inLeftSideCell = null;

        private INeighborCells _inRightSideCell = null;

        private INeighborCells _inCellLeftOrBrace = null;

        private bool _bFirstParallelBranch = false;

        private bool _bBoolean = false;

        private bool _bNewSemantics = false;

        private bool _bFirstAnd;

        private TextContextFactory _contexts;

        private string _stActionName;

        private INWLOnlineValue _onlinePowerRail;

        /// <summary>
        /// Starts as the power rail value.
        /// </summary>
        private INWLOnlineValue _onlinePredecessor;

        /// <summary>
        /// Both connector sizes are derived from the standard height in the constructor.
        /// </summary>
        private int _iConnectorHeight;

        private int _iConnectorWidth;

        private LDictionary<int, BranchInformation> _branches;

        //new branch handling
        private bool _bInParallelBranch = false;
        private bool _bPreventContact = false;
        private bool _bMayBeConnectedToParallelBranch = false;
        private bool _bThereIsClosedBranch = false;

        private SubNetworkInfo _sni;

        private bool _bCreateLocalPowerRail;

        private bool _bInitialSubnetwork;

        private bool _bOutCommented;

        private bool _bPrint;

        private bool _bReadOnly;

        //The last generated formation
        private IFormation _formationLast;

        //Last generated box connector in ladder network
        private AbstractNWLConnectorCell _lastConnectorCell;

        /// <summary>
        /// This is the only flag here that starts true.
        /// </summary>
        private bool _bSafeFeedback = true;
        private bool _bSafe;

        private OnlineValuesTable _ovTable;

        //Used to remember all variables and such that are used in this network
        private Hashtable _table;

        /// <summary>
        /// Created and initialized in the constructor for this project and object.
        /// </summary>
        private INWLTypeProvider _typeProvider;

        private NWLCurrentSelection _startPoint;

        private bool _bAllowBranchEnd;

        private Guid _guidObject;

        /// <summary>
        /// Passed in by the caller; entries are BoxPinGroups keyed by a long, and the vertical-link
        /// helper works on one BoxPinGroups at a time.
        /// </summary>
        private LDictionary<long, BoxPinGroups> _pinGroupsOfObject;
    }
}
