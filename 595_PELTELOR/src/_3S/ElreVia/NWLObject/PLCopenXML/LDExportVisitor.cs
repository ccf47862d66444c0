/*
 * Turns a box tree into PLCopenXML ladder elements by visiting each node and adding contacts,
 * input variables, blocks, coils, output variables, jumps, returns and vendor parallel-branch
 * elements through the LD's id generator. The visitor carries state from node to node:
 * _connections holds the outgoing connections of the element most recently produced, and each
 * visit reads it as its input before replacing it with its own output. Flags such as
 * _bStraightConnections, _bInLadder, _bInsideOrBrace and _bPreventContact are set by enclosing
 * boxes and parallels, then read by PaintAsContact to choose between a contact and an input
 * variable. The constructor leaves _connections unset, and ResetSubnetwork supplies the
 * left-power-rail starting connection and the default flags before a tree is visited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Diagnostics.CodeAnalysis;

using ELREVIA.PLCopenXMLCommon;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.Utilities;

namespace _3S.ElreVia.NWLObject.PLCopenXML
{
	using PELTELOR.ElreVia.NWLObject.PLCopenXML;
  /// <summary>
  /// LD NWL box tree support
  /// </summary>
  internal class LDExportVisitor : NWLExportVisitor, IBoxTreeVisitor4, IBoxTreeVisitor3, IBoxTreeVisitor2, IBoxTreeVisitor
  {
    /// <summary>
    /// True until the first operand, box or assign is visited; VisitAssign reads the value it finds
    /// to decide whether its outputs get the intermediate marker.
    /// </summary>
    private bool _bTopLevel;
    private readonly LD _ld;
    /// <summary>
    /// The parallel element whose branches are being visited, and the branch index within it (-1
    /// while its input is visited); both are saved and restored around nested parallels.
    /// </summary>
    private IBoxTreeParallel _ibtpCurrent;
    private int _ibtpCurrentIdx;
    private List<Connection> _connectionsOfParallelBranch;
    /// <summary>
    /// Outgoing connections of the element produced last, used as the input connections of the next
    /// element created.
    /// </summary>
    private List<Connection> _connections;
    /// <summary>
    /// When true, boolean operands may be painted as contacts; VisitBox clears it for the inputs of
    /// condition boxes, except the first.
    /// </summary>
    private bool _bStraightConnections;
    /// <summary>
    /// Set for the inputs of wired AND/OR boxes and cleared for ordinary block inputs; an empty
    /// boolean operand becomes a contact only when this or _bInsideOrBrace is set.
    /// </summary>
    private bool _bInLadder;
    private bool _bInsideOrBrace;
    /// <summary>
    /// Overrides PaintAsContact so the operand becomes an input variable; VisitBox sets it for the
    /// non-first inputs of a block inside a parallel branch.
    /// </summary>
    private bool _bPreventContact;
    private bool _bInParallelBranch;
    private bool _bMayBeConnectedToParallelBranch;
    /// <summary>
    /// Maps a demux VarId to the connections its input produced, so later demux nodes with the same
    /// VarId and no input reuse that point.
    /// </summary>
    private readonly Dictionary<int, List<Connection>> _demuxes = new Dictionary<int, List<Connection>>();
    #region creation
    internal LDExportVisitor(LD ld, IPLCopenXMLExportReporter reporter)
      : base(reporter)
    {
      _ld = ld ?? throw new ArgumentNullException(nameof(ld));
      _bTopLevel = true;
    }
    #endregion

    #region IBoxTreeVisitor Members
    
    /// <summary>
    /// The demux that carries the input visits it once and stores the result; a later demux with no
    /// input takes the stored connections, and if the VarId was never stored, TryGetValue sets
    /// _connections to null.
    /// </summary>
    public void VisitDemux(PELTELOR.ElreVia.NWLObject.IBoxTreeDemux ibtdm)
    {
      if (ibtdm.Input != null)
      {
        ibtdm.Input.Visit(this);
        _demuxes[ibtdm.VarId] = _connections;
      }
      else
      {
        _demuxes.TryGetValue(ibtdm.VarId, out _connections);
      }
    }

    public void VisitMux(PELTELOR.ElreVia.NWLObject.IBoxTreeMux ibtm)
    {
    }

    /// <summary>
    /// The id is taken before the element is created, and afterwards _connections becomes the
    /// single connection to this contact or input variable, so the next node wires to it.
    /// </summary>
    public void VisitOperand(PELTELOR.ElreVia.NWLObject.IBoxTreeOperand ibto)
    {
      ulong lId = GetNextLocalId();
      _bTopLevel = false;
      if (PaintAsContact(ibto))
      {
        CreateContact(ibto, lId);
      }
      else
      {
        CreateInVariable(ibto, lId);
      }
      SetLastConnections(lId);
    }
    /// <summary>
    /// Check if operand must be paint as contact
    /// </summary>
    /// <param name="ibto">IBoxTreeOperand</param>
    /// <returns>true if operand must be paint as contact</returns>
    [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be resolved at a later date")]
    private bool PaintAsContact(IBoxTreeOperand ibto)
    {
      // Decision table: straight connections are required. A non-empty boolean operand then
      // becomes a contact, and an empty boolean operand becomes one only inside a ladder or OR
      // brace. A non-boolean operand never does, and _bPreventContact vetoes everything; for
      // example, BOOL operand x with straight connections yields a contact, while the same operand
      // inside a condition box's second input yields an input variable.
      bool b = false;

      bool isEmpty = string.IsNullOrEmpty(ibto.Operand.OperandExpr);
      bool isBoolean = _ld.IsBoolean(ibto.Operand, TypeHandlingMode.PreferEmbedded);
      if (_bStraightConnections)
      {
        // 1
        if (isEmpty && isBoolean)
        {
          if (_bInLadder || _bInsideOrBrace)
          {
            b = true;
          }
        }
        // 2
        else if (isBoolean)
        {
          b = true;
        }
      }
      // restrictions
      if (_bPreventContact)
      {
        b = false;
      }

      return b;
    }

    [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be resolved at a later date")]
    public void VisitBox(PELTELOR.ElreVia.NWLObject.IBoxTreeBox ibtb)
    {
      // The ladder and OR-brace flags are saved here and restored at the end, because the input
      // visits below overwrite them.
      _bTopLevel = false;
      bool bInLadder = _bInLadder;
      bool bInsideOrBrace = _bInsideOrBrace;
      bool bMayBeConnectedToParallelBranch = _bMayBeConnectedToParallelBranch;

      // check for AND, OR with EN
      bool isAnd = _ld.IsWiredAnd(ibtb, TypeHandlingMode.PreferEmbedded);
      bool isOr = _ld.IsWiredOr(ibtb, TypeHandlingMode.PreferEmbedded);

      // Copy of the incoming connections; the OR inputs and the ordinary block inputs each restart
      // from this same point instead of from the previous input's output.
      var connectionsIn = new List<Connection>(_connections);

      // expand input trees
      if (isAnd)
      {
        // Wired AND creates no block: each input is visited in series, so it consumes the
        // connections the previous input left, and the contacts end up chained in one rung.
        bool first = true;
        foreach (IBoxTree ibtInput in ibtb.InputItemList)
        {
          _bInLadder = true;
          _bMayBeConnectedToParallelBranch = bMayBeConnectedToParallelBranch && first;
          ibtInput.Visit(this);
          first = false;    // only the first input remains a rail
        }
      }
      else if (isOr)
      {
        // Wired OR creates no block either: every input starts from connectionsIn and the outputs
        // are concatenated, so inputs ending at ids 5 and 7 leave _connections as [5, 7], a
        // parallel OR leg.
        _bInsideOrBrace = true;
        var cAllInputs = new List<Connection>();
        foreach (IBoxTree ibtInput in ibtb.InputItemList)
        {
          _bInLadder = true;
          _connections = connectionsIn;
          ibtInput.Visit(this);
          cAllInputs.AddRange(_connections);
        }
        _connections = cAllInputs; // merge
        _bInsideOrBrace = false;
      }
      else
      {
        // cmp-ops without EN=false are painted by a condition-leg, i.e. like a box within a ladder
        bool byCondition = Common.GetEnByPropertyOrParam(ibtb);

        // expand the boxes input trees to produce block with the correct output
        var lInputConnections = new List<List<Connection>>();
        // Cleared below when any input after the first is a box or an assignment, which switches
        // the inputs to the straight-connection handling.
        bool createLocalId = true;

        if (byCondition)
        {
          // If the first input node is a box or assign, then the condition-leg cannot work
          bool isFirstNode = true;
          foreach (IBoxTree ibtInput in ibtb.InputItemList)
          {
            // byCondition is always true inside this loop, so the test only skips the first input,
            // which is allowed to be a box.
            if (isFirstNode && byCondition)
            {
              isFirstNode = false;
            }
            else
            {
              isFirstNode = false;

              if (ibtInput is IBoxTreeBox || ibtInput is IBoxTreeAssign)
              {
                createLocalId = false;
                break;
              }
            }
          }
        }

        // The block's id is taken before its inputs are visited, so the block's local id is lower
        // than the ids of the elements feeding it.
        ulong lId = GetNextLocalId();
        if ((_bStraightConnections && !byCondition) || !createLocalId)
        {
          bool first = true;
          foreach (IBoxTree ibtInput in ibtb.InputItemList)
          {
            // Each input starts from connectionsIn. Only the first input may stay connected to an
            // enclosing parallel branch, and the other inputs inside a parallel branch cannot
            // become contacts.
            _bInLadder = false;
            _bMayBeConnectedToParallelBranch = (bMayBeConnectedToParallelBranch || _bInParallelBranch) && first;
            _bPreventContact = _bInParallelBranch && !_bMayBeConnectedToParallelBranch;
            _connections = connectionsIn;
            ibtInput.Visit(this);
            lInputConnections.Add(_connections);
            // Reset after each input, so the veto does not leak into later siblings or into the
            // caller.
            _bPreventContact = false;
            first = false;    // only the first input remains a rail
          }
        }
        else
        {
          bool first = true;
          foreach (IBoxTree ibtInput in ibtb.InputItemList)
          {
            _bInLadder = false;
            _bMayBeConnectedToParallelBranch = bMayBeConnectedToParallelBranch && first;

            // Condition-leg handling: only the first input keeps straight connections and can
            // become a contact; the others are forced into non-straight mode and become input
            // variables, and the flag is restored after each input.
            bool bStraightConnections = _bStraightConnections;
            if (!(first && byCondition))
              _bStraightConnections = false;

            _connections = connectionsIn;
            ibtInput.Visit(this);
            lInputConnections.Add(_connections);

            _bStraightConnections = bStraightConnections;
            first = false;    // only the first input remains a rail
          }
        }

        // create box
        Block block = CreateBlock(ibtb, lId, lInputConnections);
        AddObject(block);

        // check for preceding demux at first output
        if (ibtb.Outputs != null && ibtb.Outputs.List != null && ibtb.Outputs.List.Length > 0)
        {
          // The first null output entry marks the output that continues the network; its index
          // matches block.OutputVariables because CreateBlock emits every output up to and
          // including the first null one. If all entries are non-null, _connections keeps what the
          // last input visit left.
          for (int i = 0; i < ibtb.Outputs.List.Length; i++)
          {
            if (ibtb.Outputs.List[i] == null)
            {
              // combine with mux
              SetLastConnections(lId, ((AbstractBoxVariable)block.OutputVariables[i]).FormalParameter);
              break;
            }
          }
        }
        else if (block.OutputVariables != null && block.OutputVariables.Count == 1)
        {
          // A box without listed outputs continues from its single output variable, for example
          // the Out1 default that CreateBlock adds.
          SetLastConnections(lId, ((AbstractBoxVariable)block.OutputVariables[0]).FormalParameter);
        }
      }

      _bInLadder = bInLadder;
      _bInsideOrBrace = bInsideOrBrace;
    }

    [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be resolved at a later date")]
    public void VisitAssign(PELTELOR.ElreVia.NWLObject.IBoxTreeAssign ibta)
    {
      // The top-level value is captured before it is cleared, so only the first assign reached in
      // a subnetwork gets outputs without the intermediate marker.
      bool bTopLevel = _bTopLevel;
      _bTopLevel = false;
      // The right-hand side is visited first so that _connections holds its output when the input
      // connection point is built.
      ibta.RValue.Visit(this);

      // eventually additional assigner-box
      Common.GetFlags(ibta.Flags as IFlags2, out bool bNegated, out EdgeModifier modifier, out StorageModifier storage);
      ConnectionPointIn connectionPointIn;
      // A negation or edge modifier on the assignment needs an extra assigner box in front of the
      // outputs, and the connection point is taken from that box.
      if (bNegated || modifier != 0)
      {
        connectionPointIn = GetOrCreateAssignerBox(ibta, bNegated, modifier);
      }
      else
      {
        connectionPointIn = GetConnectionPointIn();
      }

      // create outputs, if assign is top-level
      LDictionary<string, XmlDocument> addDataData = null;
      // Nested assignments are tagged with an intermediate data block so the element is not
      // treated as the end of the coil chain.
      if (!bTopLevel)
      {
        // assignments are not the last node inside a coil-chain, because new blocks may be paint on the right side
        addDataData = new LDictionary<string, XmlDocument>();
        // create dummy node
        var intermediate = new XmlDocument();
        intermediate.AppendChild(intermediate.CreateElement("intermediate"));
        intermediate.DocumentElement.InnerXml = "true";
        addDataData["http://www.vendor.example/plcopenxml/ldintermediate"] = intermediate;
      }
      // coil(s) or output(s)
      if (ibta.Outputs != null && ibta.Outputs.List != null)
      {
        // Every output gets its own local id but shares the same input connection point, so
        // several coils or variables hang off one rung point.
        foreach (IOperand ioOutput in ibta.Outputs.List)
        {
          ulong lId = GetNextLocalId();
          string stVariable = ioOutput.OperandExpr;
          Common.GetFlags(ioOutput.Flags, out bool bNegated2, out EdgeModifier modifier2, out StorageModifier storage2);
          if (ioOutput.Flags.Jump)
          {
            if (bNegated2)
            {
              // A negated jump or return replaces addDataData with a new dictionary holding only
              // the negation marker, which drops the intermediate marker and stays in use for the
              // following outputs of this loop.
              addDataData = new LDictionary<string, XmlDocument>();
              var negated = new XmlDocument();
              negated.AppendChild(negated.CreateElement("negated"));
              negated.DocumentElement.InnerXml = "true";
              addDataData["http://www.vendor.example/plcopenxml/jump_negation"] = negated;
            }
            AddData addData = GetAddData(ioOutput, addDataData, "jump");
            var jump = new Jump(null, addData, null, lId, 0, 0, null, 0, connectionPointIn, stVariable);
            AddObject(jump);
          }
          else if (ioOutput.Flags.Return)
          {
            if (bNegated2)
            {
              addDataData = new LDictionary<string, XmlDocument>();
              var negated = new XmlDocument();
              negated.AppendChild(negated.CreateElement("negated"));
              negated.DocumentElement.InnerXml = "true";
              addDataData["http://www.vendor.example/plcopenxml/return_negation"] = negated;
            }
            AddData addData = GetAddData(ioOutput, addDataData, "return");
            var r = new Return(null, addData, null, lId, 0, 0, null, 0, connectionPointIn);
            AddObject(r);
          }
          else
          {
            ConnectionPointOut connectionPointOut = new ConnectionPointOut(null, null, null, null, null, false);
            // After a demux, the connection point is rebuilt with the same referenced ids but with
            // the output expression on each connection; the rebuilt point then also serves the
            // remaining outputs.
            if (ibta.RValue is IBoxTreeDemux)
            {
              // Deviation since 3.5.6.20 (INT2772): To keep the shape of the ladder, we need to duplicate ConnectionPointIn here and merge with AddDataData
              var refLocalIdList = new List<ulong>();
              foreach (Connection conn in connectionPointIn.GetInputConnections().ToList())
              {
                refLocalIdList.Add(conn.RefLocalId);
              }
              connectionPointIn = CreateConnectionPointIn(refLocalIdList, stVariable);
            }
            string comment = null;
            if (!string.IsNullOrEmpty(ioOutput.Comment))
            {
              comment = ioOutput.Comment;
            }
            // Boolean targets become coils, which carry storage and negation; other targets become
            // output variables, which also carry the edge modifier.
            if (_ld.IsBoolean(ioOutput, TypeHandlingMode.PreferEmbedded))
            {
              AddData addData = GetAddData(ioOutput, addDataData, "coil");
              var coil = new Coil(null, addData, comment, lId, 0, 0, null, connectionPointIn, connectionPointOut, stVariable, storage2, bNegated2);
              AddObject(coil);
            }
            else
            {
              AddData addData = GetAddData(ioOutput, addDataData, "outVariable");
              var outVariable = new OutVariable(null, addData, comment, lId, 0, 0, null, 0, connectionPointIn, stVariable, bNegated2, modifier2, storage2);
              AddObject(outVariable);
            }
          }
        }
      }
    }

    /// <summary>
    /// Builds the input point from the current _connections list, so its result depends on which
    /// node was visited last.
    /// </summary>
    public ConnectionPointIn GetConnectionPointIn()
    {
      return GetConnectionPointIn(_connections);
    }

    public ConnectionPointIn GetConnectionPointIn(List<Connection> listConnections)
    {
      var connections = new Connections(listConnections);
      return new ConnectionPointIn(null, connections, null, null);
    }

    /// <summary>
    /// One connection per referenced id, each carrying stExpression as the connection's formal
    /// parameter; for ids [3, 8] and "x" this gives two connections both labelled "x".
    /// </summary>
    private ConnectionPointIn CreateConnectionPointIn(List<ulong> refLocalIdList, string stExpression)
    {
      List<Connection> connectionList = new List<Connection>();
      foreach (var lid in refLocalIdList)
      {
        Connection connection = new Connection(null, null, null, lid, stExpression);
        connectionList.Add(connection);
      }
      var connections = new Connections(connectionList);
      return new ConnectionPointIn(null, connections, null, null);
    }

    /// <summary>
    /// Every element produced by this visitor is registered with the LD's id generator, the same
    /// one that hands out the local ids.
    /// </summary>
    protected override void AddObject(GraphicalObjectBase gob)
    {
      _ld.IdGenerator.Add(gob);
    }
    #endregion

    /// <summary>
    /// Convert ibtOperand into PLCOpenXML contact
    /// </summary>
    private void CreateContact(IBoxTreeOperand ibto, ulong nLocalId)
    {
      // connection points
      ConnectionPointIn connectionPointIn = new ConnectionPointIn(null, new Connections(_connections), null, null);

      // data
      Common.GetFlags(ibto.Flags, out bool bNegated, out EdgeModifier modifier, out StorageModifier storage);
      // The contact's input point wraps the current _connections; the caller sets _connections to
      // the contact's id afterwards.
      AddData addData = GetAddData(ibto, null, "contact");
      string comment = null;
      if (!string.IsNullOrEmpty(ibto.Operand.Comment))
      {
        comment = ibto.Operand.Comment;
      }

      // PLCOpenXML contact
      var contact = new Contact(null, addData, comment, nLocalId, 0, 0, null, connectionPointIn, bNegated, ibto.Operand.OperandExpr, modifier, storage);
      AddObject(contact);
    }

    /// <summary>
    /// Convert ibtBox into PLCOpenXML block
    /// </summary>
    [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be resolved at a later date")]
    private Block CreateBlock(IBoxTreeBox ibtb, ulong localId, List<List<Connection>> connectionsInputs)
    {
      // name & type
      string stType;
      bool createOutputVariables;
      // IdentifyBox also reports whether a placeholder output must be added when the box lists no
      // outputs.
      stType = IdentifyBox(ibtb, out createOutputVariables);

      // types
      string stInputParamTypes = string.Empty;
      // Only the input types are collected; the output type string stays empty.
      string stOutputParamTypes = string.Empty;

      // input variables
      var inputVariables = new LList<BoxInputVariable>();
      var inOutVariables = new LList<BoxInOutVariable>();
      if (ibtb.InputItemList != null)
      {
        // Unnamed parameters fall back to one-based names, so a third unnamed input becomes In3.
        for (int nParam = 0; nParam < ibtb.InputItemList.Length; nParam++)
        {
          // name
          string stParam = null;
          if (ibtb.InputParams != null && ibtb.InputParams.Names != null && nParam < ibtb.InputParams.Names.Length)
          {
            stParam = ibtb.InputParams.Names[nParam];
          }
          if (string.IsNullOrEmpty(stParam))
          {
            stParam = "In" + (nParam + 1);
          }

          // type
          string stParamType = null;
          if (ibtb.InputParams != null && ibtb.InputParams.Types != null && nParam < ibtb.InputParams.Types.Length)
          {
            stParamType = ibtb.InputParams.Types[nParam];
          }

          // flags, may override from IBoxTreeBox6
          bool bNegated;
          EdgeModifier pulse;
          StorageModifier storage;
          // Boxes offering per-input flags take the negation, edge and storage settings from
          // there; otherwise the flags of the input tree node are used.
          if (ibtb is IBoxTreeBox6 bb6)
          {
            Common.GetFlags(bb6.InputFlags[nParam], out bNegated, out pulse, out storage);
          }
          else
          {
            Common.GetFlags(ibtb.InputItemList[nParam].Flags, out bNegated, out pulse, out storage);
          }

          // ConnectionPointIn
          ConnectionPointIn connectionPointIn = GetConnectionPointIn(connectionsInputs[nParam]);

          // RefElimination accesses over REFs and instances, modelled by OP_ADR
          if (stParamType != null && stParamType.IndexOf("[REF]") >= 0) // optional square brackets, ELREVIA < 3.5.5.20, INT2584
          {
            // output to an InOutVariable is needed (undocumented feature of PLCOpenXML)
            var connectionPointOut = new ConnectionPointOut(null, string.Empty, null, null, null, false);
            var inOutVariable = new BoxInOutVariable(null, stParam, bNegated, pulse, storage, false, connectionPointIn, connectionPointOut);
            inOutVariables.Add(inOutVariable);
          }
          else
          {
            var inputVariable = new BoxInputVariable(null, stParam, bNegated, pulse, storage, false, connectionPointIn);
            inputVariables.Add(inputVariable);
          }

          // type
          if (stParamType != null)
          {
            // concat types
            stInputParamTypes = stInputParamTypes + stParamType + " ";
          }
        }
      }

      // output variables
      var outputVariables = new LList<BoxOutputVariable>();
      if (ibtb.Outputs != null && ibtb.Outputs.List != null && ibtb.Outputs.List.Length > 0)
      {
        bool blackBox = false;
        for (int nOutput = 0; nOutput < ibtb.Outputs.List.Length; nOutput++)
        {
          var ioOutput = ibtb.Outputs.List[nOutput];
          // A null output entry is the one that continues the network. It is emitted, and later
          // null entries are skipped while non-null ones are still emitted: [a, null, b] gives
          // Out1..Out3, while [a, null, null] gives Out1 and Out2.
          if (!blackBox || ioOutput != null)
          {
            if (ioOutput == null)
            {
              blackBox = true;
            }
            // name
            string stParam = null;
            if (ibtb.OutputParams != null && ibtb.OutputParams.Names != null && nOutput < ibtb.OutputParams.Names.Length)
            {
              stParam = ibtb.OutputParams.Names[nOutput];
            }
            if (string.IsNullOrEmpty(stParam))
            {
              stParam = "Out" + (nOutput + 1);
            }

            // flags
            Common.GetFlags(ioOutput?.Flags ?? ((IBoxTree)ibtb).Flags, out bool bNegated, out EdgeModifier pulse, out StorageModifier storage);

            // ConnectionPointOut
            string sExpression = null;
            if (ioOutput != null)
            {
              sExpression = ioOutput.OperandExpr;
            }
            ConnectionPointOut connectionPointOut = new ConnectionPointOut(null, sExpression, null, null, null, false);

            // comment
            string comment = null;
            if (!string.IsNullOrEmpty(ioOutput?.Comment))
            {
              comment = ioOutput.Comment;
            }

            // create
            var outputVariable = new BoxOutputVariable(comment, stParam, bNegated, pulse, storage, false, connectionPointOut);
            outputVariables.Add(outputVariable);
          }
        }
      }
      else if (createOutputVariables) // PLCOpenXML requires at least one Out[n]
      {
        // The placeholder output has no connection point and default modifiers.
        var outputVariable = new BoxOutputVariable(null, "Out1", false, EdgeModifier.None, StorageModifier.None, false, null);
        outputVariables.Add(outputVariable);
      }

      // create box
      return CreateBlock(ibtb, localId, stType, stInputParamTypes, stOutputParamTypes, inputVariables, inOutVariables, outputVariables);
    }

    /// <summary>
    /// Starting state for a new subnetwork: top level, straight connections allowed, every other
    /// flag cleared, and the left power rail as the current connection.
    /// </summary>
    internal void ResetSubnetwork()
    {
      _bTopLevel = true;
      _bInLadder = false;
      _bInsideOrBrace = false;
      _bPreventContact = false;
      _bInParallelBranch = false;
      _bMayBeConnectedToParallelBranch = false;
      _bStraightConnections = true;
      SetLastConnections(Common.ReservedIdLeftPowerRail);
    }

    #region IBoxTreeVisitor4
    public void Visit(IBoxTreeParallel ibtp)
    {
      // The parallel's id is taken before the input and the branches are visited, so it precedes
      // the ids of the elements inside it.
      var lId = GetNextLocalId();
      bool bInLadder = _bInLadder;
      bool bInParallelBranch = _bInParallelBranch;
      _bInParallelBranch = true;

      IBoxTree input = ibtp.Input;
      var localConnectionsInput = _connectionsOfParallelBranch;
      IBoxTreeParallel ibtpParent = _ibtpCurrent;
      int ibtpParentIdx = _ibtpCurrentIdx;
      _ibtpCurrent = ibtp;
      _ibtpCurrentIdx = -1;

      List<Connection> listInputConnsOfBranches;
      // With an input, the branches start from that input's output, and the list is copied so
      // later visits cannot change it; without one, they start at the left power rail.
      if (input != null)
      {
        // input to the BranchInput
        _bInLadder = false;
        input.Visit(this);
        listInputConnsOfBranches = new List<Connection>(_connections);
      }
      else
      {
        SetLastConnections(Common.ReservedIdLeftPowerRail);
        listInputConnsOfBranches = _connections;
      }

      // create branches
      var uBranch = 0u;
      var branchInputConnections = new List<List<Connection>>();
      // Every branch starts from the same input connections and may connect back to the branch
      // point; each branch's final connections are kept in order.
      foreach (IBoxTree branch in ibtp.Trees)
      {
        _bInLadder = false;
        _bMayBeConnectedToParallelBranch = true;
        _ibtpCurrent = ibtp;
        _ibtpCurrentIdx = (int)uBranch++;
        _connections = listInputConnsOfBranches;

        branch.Visit(this);
        branchInputConnections.Add(_connections);
      }

      // merge _connections
      _connections = branchInputConnections.SelectMany(c => c).ToList();

      _connectionsOfParallelBranch = localConnectionsInput;
      _ibtpCurrent = ibtpParent;
      _ibtpCurrentIdx = ibtpParentIdx;
      _bInLadder = bInLadder;
      _bInParallelBranch = bInParallelBranch;
      // The enclosing state is restored here, except the may-connect flag, which is cleared
      // instead of restored.
      _bMayBeConnectedToParallelBranch = false;

      // dump ParallelBranch
      LDictionary<string, XmlDocument> addDataData = new LDictionary<string, XmlDocument>();
      var parallelDoc = new XmlDocument();

      // create element for ParallelBranch
      var elemPB = parallelDoc.CreateElement("ParallelBranch");
      string mode = null;
      // Only sequential and box-short-circuit modes produce a mode attribute; any other mode
      // writes none.
      switch (ibtp.Mode)
      {
        case OperationMode.Sequential:
          mode = "seq";
          break;

        case OperationMode.BoxShortCircuit:
          mode = "sce";
          break;
      }
      if (mode != null)
      {
        elemPB.SetAttribute("mode", mode);
      }

      // xml settings
      var settings = new XmlWriterSettings { OmitXmlDeclaration = true };

      // BranchInput
      var sbPBI = new StringBuilder();
      using (XmlWriter xmlWriter = XmlWriter.Create(sbPBI, settings))
      {
        var cpin = GetConnectionPointIn(listInputConnsOfBranches);
        cpin.Dump(xmlWriter);
        xmlWriter.Flush();
      }
      var elemPBI = parallelDoc.CreateElement("BranchInput");
      elemPBI.InnerXml = sbPBI.ToString();
      elemPB.AppendChild(elemPBI);

      // BranchTrees elements
      var elemPBTrees = parallelDoc.CreateElement("BranchTrees");
      elemPB.AppendChild(elemPBTrees);

      // treeN elements
      foreach (var branchInputConnection in branchInputConnections)
      {
        ConnectionPointIn cpin = GetConnectionPointIn(branchInputConnection);
        var sbPBT = new StringBuilder();
        using (XmlWriter xmlWriter = XmlWriter.Create(sbPBT, settings))
        {
          cpin.Dump(xmlWriter);
          xmlWriter.Flush();
        }
        var elemPBN = parallelDoc.CreateElement("Tree");
        elemPBN.InnerXml = sbPBT.ToString();
        elemPBTrees.AppendChild(elemPBN);
      }
      parallelDoc.AppendChild(elemPB);
      addDataData["http://www.vendor.example/plcopenxml/ldparallelbranch"] = parallelDoc;
      AddData addDataElemPB = GetAddData(ibtp, addDataData, "vendorElement");
      var vendorElement = new VendorElement(null, addDataElemPB, "ParallelBranch", lId, 0, 0, null, 0, null, null, null);
      AddObject(vendorElement);
    }

    /// <summary>
    /// A terminator produces no element of its own, and the connections left by its input remain
    /// current.
    /// </summary>
    public void Visit(IBoxTreeTerminator ibtt)
    {
      if (ibtt.Input != null)
      {
        ibtt.Input.Visit(this);
      }
    }
    #endregion

    /// <summary>
    /// store last connections
    /// </summary>
    private void SetLastConnections(ulong id, string stFormalParameter = null)
    {
      // Replaces the whole list with one connection; the formal parameter names which block output
      // the connection comes from, as VisitBox passes it.
      var connection = new Connection(null, null, null, id, stFormalParameter);
      _connections = new List<Connection> {connection};
    }

    /// <summary>
    /// Convert IBoxTreeOperand into PLCOpenXML inVariable
    /// </summary>
    private void CreateInVariable(IBoxTreeOperand ibto, ulong nLocalId)
    {
      // connection point
      ConnectionPointOut connectionPointOut = new ConnectionPointOut(null, null, null, null, null, false);

      // data
      string stExpression = ibto.Operand?.OperandExpr;
      string comment = null;
      if (!string.IsNullOrEmpty(ibto.Operand?.Comment))
      {
        comment = ibto.Operand.Comment;
      }
      Common.GetFlags(ibto.Flags, out bool bNegated, out EdgeModifier edgeModifier, out StorageModifier storage);

      // InVariable
      AddData addData = GetAddData(ibto, null, "inVariable");
      var inVariable = new InVariable(null, addData, comment, nLocalId, 0, 0, null, 0, connectionPointOut, stExpression, bNegated, edgeModifier, storage);
      AddObject(inVariable);
    }

    /// <seealso cref="NWLExportVisitor.GetNextLocalId()"/>
    protected override ulong GetNextLocalId()
    {
      // Local ids come from the LD's shared generator, so ids stay unique across every element
      // added to this LD.
      return _ld.IdGenerator.GetNextLocalId();
    }

    /// <seealso cref="NWLExportVisitor.CreateConnectionPointIn(IBoxTree)"/>
    protected override ConnectionPointIn CreateConnectionPointIn(IBoxTree boxTree)
    {
      // The box tree argument is not used; the point is always built from the current
      // _connections.
      return GetConnectionPointIn(_connections);
    }

    /// <seealso cref="NWLExportVisitor.GetAddDataObjectForBody(IPLCopenXMLAddDataProviderNWL, string, INWLItem, IPLCopenXMLExportReporter)"/>
    protected override IData[] GetAddDataObjectForBody(IPLCopenXMLAddDataProviderNWL provider, string stElement, INWLItem item, IPLCopenXMLExportReporter reporter)
    {
      // The add-data provider is given the project handle and the object guid of the object that
      // owns the LD implementation.
      return provider.GetAddDataObjectLDBody(stElement, ((IEmbeddedObject)_ld._implObj).OwnerObject.MetaObject.ProjectHandle,
                                             ((IEmbeddedObject)_ld._implObj).OwnerObject.MetaObject.ObjectGuid, item, _reporter);
    }
  }
}
