/*
 * Collects frame assignments from a type node tree into a list of its own instead of the base
 * arrays. Initialize stores the tree, creates the list and registers an online variable reference
 * factory on the visualization data, then initializes the base with a dynamic array processor and
 * standard evaluation. Every update assignment path ends in
 * AddUpdateAssignmentIfNecessaryUnchecked, which keeps non-null values that do not contain the
 * toggle/tap marker text.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisuGenerated.Assignments;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;
using PELTELOR.ElreVia.VisuGenerated.VisualElement.TypeNode;
using PELTELOR.ElreVia.VisuGenerated.VisualElement;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using APEnvironment = PELTELOR.ElreVia.VisuGenerated.APEnvironment;
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuGenerated.VisualElement.TypeNode
{
  /// <summary>
  /// Provides the collection of assignments for frame elements. (E.g. variable element)
  /// </summary>
  [TypeGuid("{1D518581-58A4-4343-927B-6EBFB0C75BDE}")]
  internal class TypeNodeCollectorFrame : TypeNodeCollector, IFrameAssignmentsCollector
  {
    /// <summary>
    /// Both fields are set only by Initialize, which has to run before FrameAssignments is read.
    /// </summary>
    private ITypeNodeTree _treeToCheck;
    private List<IAssignment> _assignments;

    #region IFrameAssignmentsCollector
    /// <summary>
    /// Runs the collection again on every read, after clearing the list from the previous read.
    /// Only _assignments is returned; the out arrays are discarded.
    /// </summary>
    public IAssignment[] FrameAssignments
    {
      get
      {
        IUpdateAssignment[] updateAssignments;
        IAssignment[] initializeAssignments;
        if (_assignments != null)
        {
            _assignments.Clear();
        }
        CollectAssignments(_treeToCheck, 0, out initializeAssignments, out updateAssignments);
        if (_assignments != null && _assignments.Count > 0)
        {
            return (IAssignment[])_assignments.ToArray();
        }
        else
        {
            // An empty array rather than null is returned when nothing was collected.
            return new IAssignment[0];
        }
      }
    }

    public void Initialize(IVisualisationFactoryCreateArguments createArguments, ITypeNodeTree typeNodes)
    {
      _treeToCheck = typeNodes;
      _assignments = new List<IAssignment>();

      // The cast throws InvalidCastException when the visualization data is of another type.
      VisualizationData visualizationData = (VisualizationData)createArguments.VisualizationInstance.VisualizationData;
      IOnlineVarRefCreateArgumentsFactory factory = APEnvironment.CreateOnlineVarRefCreateArgumentsFactory();
      factory.Initialize(createArguments.VisuSearchApplication);
      visualizationData.SetOnlineVarRefCreateArgumentsFactory(factory);

      IVisualisationFactory visuFactory = new VisualisationFactory();
      VisualizationNodeProcessor visualisationNodeProcessor = new VisualizationNodeProcessor();
      visualisationNodeProcessor.Initialize(visuFactory, new VisualisationFactoryCreateArguments(createArguments));

      IDynamicArrayProcessorDelegate dynArrayProcessor = new DynamicArrayProcessor();
      dynArrayProcessor.Initialize(createArguments);

      // The base Initialize overload runs last, after the visualization data already holds the
      // factory.
      Initialize(createArguments, dynArrayProcessor, EvaluationType.Standard);
    }
    #endregion

    #region TypeNodeCollector
    protected override void AddUpdateAssignmentIfNecessary(ITypeNode typeNode, long lId, string stCompletePath, object value, long lSourcePosition)
    {
      AddUpdateAssignmentIfNecessary(typeNode, lId, stCompletePath, value, lSourcePosition, null, null);
    }

    /// <summary>
    /// The array element and key are ignored; both overloads forward to the unchecked variant.
    /// </summary>
    protected override void AddUpdateAssignmentIfNecessary(ITypeNode typeNode, long lId, string stCompletePath, object value, long lSourcePosition, object arrayElement, string stKey)
    {
      AddUpdateAssignmentIfNecessaryUnchecked(typeNode, lId, stCompletePath, value, lSourcePosition);
    }

    protected override void AddUpdateAssignmentIfNecessaryUnchecked(ITypeNode typeNode, long lId, string stCompletePath, object value, long lSourcePosition)
    {
      string strValueToCheck = value as string;
      // string.Contains is an ordinal, case-sensitive search, so any value holding this exact text
      // anywhere is dropped.
      if (strValueToCheck != null && strValueToCheck.Contains("toggle/tap variable"))
      {
        return;
      }

      // Null values are dropped; every other value becomes an assignment.
      if (value != null)
      {
        Assignment assignment = new Assignment();
        assignment.Initialize(lId, value, stCompletePath, IsExpressionAllowed(typeNode), lSourcePosition, typeNode.Type.Name);
        _assignments.Add(assignment);
      }
    }

    protected override bool BasicTypeNodeSpecialHandling(IBasicTypeNode node)
    {
      // No basic node gets special handling in this collector.
      return false;
    }

    protected override object GetVisualizationNodeInDynamicArrayAssignments(ITypeNode tnVisuNodeParent, out bool bPreventAssignment)
    {
      // Visualization nodes inside dynamic arrays always get their assignment prevented, and no
      // node is supplied.
      bPreventAssignment = true;
      return null;
    }

    protected override bool IsCollectingInitAssignmentsOnly()
    {
      return false;
    }
    #endregion
  }
}
