/*
 * Walks type node trees like TypeNodeCollectorComplete but records everything as initialization
 * assignments, routing update assignments into the same list. Basic nodes that provide complex
 * element initialization, column variables and trace configurations get special handling. Dynamic
 * arrays are traversed here with a depth counter, so that structured sub elements inside them are
 * treated as handled.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Applications;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;
using PELTELOR.ElreVia.VisuGenerated.Assignments;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated.VisualElement.TypeNode;
using APEnvironment = PELTELOR.ElreVia.VisuGenerated.APEnvironment;

namespace PELTELOR.ElreVia.VisuGenerated.VisualElement.TypeNode
{
  [TypeGuid("{CDDC583D-C964-4a83-9F3E-F2367251511C}")]
  public class TypeNodeCollectorChecksOnly : TypeNodeCollectorComplete
  {
    #region fields
    /// <summary>
    /// Counts how many dynamic arrays are being traversed at the moment; above zero,
    /// StructuredTypeNodeSpecialHandling treats SubElement nodes as handled.
    /// </summary>
    private int _iTraversingDynamicArray;
    #endregion

    #region tree traversing

    /// <summary>
    /// Update assignments skip any checks and land in _initializeAssignments.
    /// </summary>
    protected override void AddUpdateAssignmentIfNecessary(ITypeNode typeNode, long lId, string stCompletePath, object value, long lSourcePosition)
    {
      AddUpdateAssignmentIfNecessaryUnchecked(typeNode, lId, stCompletePath, value, lSourcePosition);
    }

    protected override void AddUpdateAssignmentIfNecessaryUnchecked(ITypeNode typeNode, long lId, string stCompletePath, object value, long lSourcePosition)
    {
      Assignment assignment = new Assignment();
      assignment.Initialize(lId, value, stCompletePath, IsExpressionAllowed(typeNode), lSourcePosition, typeNode.Type.Name);
      _initializeAssignments.Add(assignment);
    }


    /// <summary>
    /// A node qualifies only with the init provider attribute, a VariableValueType of string in any
    /// letter case, and no preventassignmentcheck attribute.
    /// </summary>
    private bool IsRelevantComplexInitProviderNode(IBasicTypeNode node)
    {
      if (!node.Attributes.HasAttribute("visucodeconversion_complexelement_initprovider"))
        return false;

      if (!node.Attributes.HasAttribute("VariableValueType") ||
          !node.Attributes.GetAttributeValue("VariableValueType").Equals("string", StringComparison.OrdinalIgnoreCase))
        return false;

      if (node.Attributes.HasAttribute("preventassignmentcheck"))
        return false;

      return true;
    }

    /// <summary>
    /// Null or empty names add nothing; any other name becomes an assignment with ID -1, no path
    /// and no type name, allowed as expression and placed at the node's source position.
    /// </summary>
    private void AddTraceVariableIfConfigured(IBasicTypeNode node, string stVariable)
    {
      if (!string.IsNullOrEmpty(stVariable))
      {
        Assignment assignment = new Assignment();
        assignment.Initialize(-1, stVariable, string.Empty, true, DetermineSourcePosition(node), string.Empty);
        _initializeAssignments.Add(assignment);
      }
    }

    protected override bool BasicTypeNodeSpecialHandling(IBasicTypeNode node)
    {
      Debug.Assert(node != null);

      // Every path inside this branch returns true, reporting the node as handled.
      if (IsRelevantComplexInitProviderNode(node) || node.Attributes.HasAttribute("ColumnVariable"))
      {
        // Trace editor nodes are taken as handled without recording anything.
        if (node.Attributes.HasAttribute("EditorType") &&
            node.Attributes.GetAttributeValue("EditorType").Equals("trace", StringComparison.OrdinalIgnoreCase))
        {
          return true;
        }

        if (node.Attributes.HasAttribute("ComplexElementInitProvider"))
        {
          string stValue = node.Attributes.GetAttributeValue("ComplexElementInitProvider");
          // Only the two fixed identifiers lead to trace handling; any other provider value falls
          // through to the plain assignment below.
          if ("12B4033F-6D14-4D79-B133-64FAE9DCF0CA".Equals(stValue) ||
              "1A771CC4-865F-472E-B17B-77124793682A".Equals(stValue))
          {
            ITraceMgrPacketContainer tpcValue = node.Value as ITraceMgrPacketContainer;
            // When the value is not a packet container, no assignment is recorded but the node
            // still counts as handled.
            if (tpcValue != null)
            {
              ITraceMgrPacket traceMgrPacket = tpcValue.Packet;
              // The trigger variable, the condition and each listed variable name are recorded in
              // that order.
              AddTraceVariableIfConfigured(node, traceMgrPacket.TriggerVariable);
              AddTraceVariableIfConfigured(node, traceMgrPacket.Condition);
              
              ITraceMgrVariable[] traceMgrVariables = traceMgrPacket.Variables;
              if (traceMgrVariables != null)
              {
                foreach (ITraceMgrVariable variable in traceMgrVariables)
                {
                    AddTraceVariableIfConfigured(node, variable.VariableName);
                }
              }
            }

            return true;
          }
        }

        Assignment assignment = new Assignment();
        // Recorded with the node's CRC ID, its value and its complete path, always allowed as
        // expression.
        assignment.Initialize(node.CRCIdNumber, node.Value, node.CompletePath, true, DetermineSourcePosition(node), node.Type.Name);
        _initializeAssignments.Add(assignment);
        return true;
      }
      else if ((node.Value != null)
                && node.Attributes.HasAttribute("TypeAssignDest")
                && node.Value is string)
      {
        // in the context of TypeAssignment the value has to be a string.
        return true;
      }

      // Type assignment destinations with a string value count as handled without any assignment;
      // every other node is left to the base.
      return false;
    }

    protected override bool StructuredTypeNodeSpecialHandling(IStructuredTypeNode node)
    {
      Debug.Assert(node != null);
      // SubElement structures are taken as handled only while inside a dynamic array.
      if (_iTraversingDynamicArray > 0 && node.Attributes.HasAttribute("SubElement"))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Handles the entry of a dynamic array type node.
    /// </summary>
    /// <param name="node">Dynamic array type node</param>
    /// <returns>True if collecting shall not traverse the children, false if traversal shall be performed.</returns>
    protected override bool DynamicArrayNodeSpecialHandling(IDynamicArrayNode node)
    {
      Debug.Assert(node != null);

      // The counter goes up before the children are visited and, through finally, back down even
      // if traversal throws, so nested arrays count 1, 2, then 1 and 0 again. Returning true keeps
      // the base from traversing the children a second time.
      try
      {
        _iTraversingDynamicArray++;
        TraverseChilds(node);
        return true;
      }
      finally
      {
        _iTraversingDynamicArray--;
      }
    }
    #endregion
  }
}
