/*
 * Defines the nodes of a comparison tree for XY chart settings. The value nodes turn a bool, a
 * gradient or any other object into display text, and a titled node is compared by that text. A
 * curves root node applies curve list insertions and deletions to a chart properties packet. Each
 * value node constructor passes provider, value, index or context numbers and an assign delegate
 * to the base class, and the delegate type picks the base overload. Gradients are compared with
 * their named colors cleared for the duration of the comparison.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem.XYChart.Compare.Nodes
{
  // -----------------------------------------------------------------------
  // GenericBool - generic bool node class

  internal class GenericBool : AbstractDiffGenericNodeWithSimpleValue
  {
    /// <summary>
    /// Each overload forwards its arguments unchanged; only the delegate type and the extra
    /// integers differ between them.
    /// </summary>
    public GenericBool(IDiffGenericContentProviderBase provider, object value, AssignBGDelegate assignDelegate) :
      base(provider, value, assignDelegate)
    {
    }

    public GenericBool(IDiffGenericContentProviderBase provider, object value, int index, AssignAXDelegate assignDelegate) :
      base(provider, value, index, assignDelegate)
    {
    }

    public GenericBool(IDiffGenericContentProviderBase provider, object value, int index, int context, AssignGDDelegate assignDelegate) :
      base(provider, value, index, context, assignDelegate)
    {
    }

    public GenericBool(IDiffGenericContentProviderBase provider, object value, int index, AssignCVDelegate assignDelegate) :
      base(provider, value, index, assignDelegate)
    {
    }

    public GenericBool(IDiffGenericContentProviderBase provider, object value, int index, int indexLvLn, AssignLLDelegate assignDelegate) :
      base(provider, value, index, indexLvLn, assignDelegate)
    {
    }

    #region IDiffGenericNode member implementation

    /// <summary>
    /// Implementation of IDiffGenericNode
    /// </summary>
    public override string GetString()
    {
      string value = string.Empty;

      // A null value shows as an empty string rather than False. A non-null value must be a boxed
      // bool, since unboxing any other type throws InvalidCastException.
      if (_value != null)
      {
        if ((bool)_value)
          value = Resources.GenericText_True;
        else
          value = Resources.GenericText_False;
      }

      return value;
    }

    #endregion
  }

  // -----------------------------------------------------------------------
  // GradientDiffNode - gradient node class

  internal class GradientDiffNode : AbstractDiffGenericNodeWithSimpleValue
  {
    /// <summary>
    /// Gradient nodes support only the overload with both an index and a context.
    /// </summary>
    public GradientDiffNode(IDiffGenericContentProviderBase provider, object value, int index, int context, AssignGDDelegate assignDelegate) :
      base(provider, value, index, context, assignDelegate)
    {
    }

    public override string GetString()
    {
      // Every gradient shows the same text, so the display cannot tell two gradients apart;
      // EqualsFlat decides whether they differ.
      return Resources.GenericText_Gradient;
    }

    public override bool EqualsFlat(IDiffGenericNode other)
    {
      // Stays false when the other node is not a GradientDiffNode, or when either value is not an
      // IXYGradientViewEx.
      bool isEqual = false;

      GradientDiffNode otherNode = other as GradientDiffNode;
      if (otherNode != null)
      {
        // Two null values count as equal; a null value against a non-null one does not.
        if (_value == null)
          isEqual = (otherNode._value == null);
        else
        {
          IXYGradientViewEx thisProp = _value as IXYGradientViewEx;
          IXYGradientViewEx otherProp = otherNode._value as IXYGradientViewEx;
          if (thisProp != null && otherProp != null)
          {
            // Do not compare color names
            var thisNamedColors = thisProp.NamedColors;
            var otherNamedColors = otherProp.NamedColors;
            // Both gradient objects are changed in place, so their saved NamedColors are put back
            // in the finally block below even if Equals throws.
            thisProp.NamedColors = null;
            otherProp.NamedColors = null;

            try
            {
              isEqual = thisProp.Equals(otherProp);
            }
            finally
            {
              // Restored in reverse order of saving; each object gets back its own saved value.
              otherProp.NamedColors = otherNamedColors;
              thisProp.NamedColors = thisNamedColors;
            }
          }
        }
      }
      return isEqual;
    }
  }

  // -----------------------------------------------------------------------
  // GenericValue - generic value node class

  internal class GenericValue : AbstractDiffGenericNodeWithSimpleValue
  {
    /// <summary>
    /// Adds an overload taking AssignLRNodesDelegate, which GenericBool lacks.
    /// </summary>
    public GenericValue(IDiffGenericContentProviderBase provider, object value, AssignBGDelegate assignDelegate) :
      base(provider, value, assignDelegate)
    {
    }

    public GenericValue(IDiffGenericContentProviderBase provider, object value, int index, AssignCVDelegate assignDelegate) :
      base(provider, value, index, assignDelegate)
    {
    }

    public GenericValue(IDiffGenericContentProviderBase provider, object value, int index, AssignAXDelegate assignDelegate) :
      base(provider, value, index, assignDelegate)
    {
    }

    public GenericValue(IDiffGenericContentProviderBase provider, object value, int index, AssignLRNodesDelegate assignDelegate) :
      base(provider, value, index, assignDelegate)
    {
    }

    public GenericValue(IDiffGenericContentProviderBase provider, object value, int index, int context, AssignGDDelegate assignDelegate) :
      base(provider, value, index, context, assignDelegate)
    {
    }

    public GenericValue(IDiffGenericContentProviderBase provider, object value, int index, int indexLvLn, AssignLLDelegate assignDelegate) :
      base(provider, value, index, indexLvLn, assignDelegate)
    {
    }

    #region IDiffGenericNode member implementation

    /// <summary>
    /// Implementation of IDiffGenericNode
    /// </summary>
    public override string GetString()
    {
      // Uses the value's own ToString, so the display text depends on the runtime type of the
      // value.
      if (_value != null)
        return _value.ToString();

      return string.Empty;
    }

    #endregion
  }

  // -----------------------------------------------------------------------
  // CurvesRootNode - special curves root node

  /// <summary>
  /// CurvesRootNode
  /// </summary>
  internal class CurvesRootNode : TitledDiffNode
  {
    internal CurvesRootNode(IDiffGenericContentProviderBase provider, string stTitle, System.Drawing.Icon icon = null) :
      base(provider, stTitle, icon)
    {
    }

    /// <summary>
    /// Does nothing when the packet to modify is not an IXYChartPropertiesPacket2. All insertions
    /// run before any deletion, and both use each node's VirtualIndex. For example, with an
    /// insertion at 1 and a deletion at 3, curve 3 is removed from the list that already holds the
    /// inserted curve.
    /// </summary>
    public override void InsertAndDeleteFromList(IObject obj,
      IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
    {
      IXYChartPropertiesPacket2 propertiesPacket = GetPacketToModify(obj) as IXYChartPropertiesPacket2;
      if (propertiesPacket != null)
      {
        // The non-generic enumerator is passed on so that InsertDelete reads Current itself; items
        // that are not CurveSingleNode are skipped there.
        IEnumerator enumerator = insertions.GetEnumerator();
        while (enumerator.MoveNext())
          InsertDelete(propertiesPacket, enumerator, true);

        enumerator = deletions.GetEnumerator();
        while (enumerator.MoveNext())
          InsertDelete(propertiesPacket, enumerator, false);
      }
    }

    /// <summary>
    /// Skips the step silently when the node's provider is not an IXYChartPacketDiffContentProvider
    /// or when no curve properties are found.
    /// </summary>
    private void InsertDelete(IXYChartPropertiesPacket2 packetToModify, IEnumerator enumerator, bool insert)
    {
      CurveSingleNode curveNode = enumerator.Current as CurveSingleNode;
      if (curveNode != null)
      {
        IXYChartPacketDiffContentProvider packetProvider = curveNode.Provider as IXYChartPacketDiffContentProvider;
        if (packetProvider != null)
        {
          // Properties come from the packet of the node's own provider, not from the packet being
          // modified. Even a removal needs them to be found there, or nothing is removed.
          IXYChartPropertiesCurve properties = GetCurveProperties(packetProvider.Packet, curveNode.VirtualIndex);
          if (properties != null)
          {
            if (insert)
            {
              // insert curve
              packetToModify.InsertCurve(curveNode.VirtualIndex, properties);
            }
            else
            {
              // remove curve
              packetToModify.RemoveCurve(curveNode.VirtualIndex);
            }
          }
        }
      }
    }
  }

  // -----------------------------------------------------------------------
  // TitledDiffNode - titled node class

  internal class TitledDiffNode : AbstractDiffGenericNode
  {
    internal TitledDiffNode(IDiffGenericContentProviderBase provider, string stTitle, System.Drawing.Icon icon = null) :
      base(provider, stTitle, icon)
    {
    }

    public override bool EqualsFlat(IDiffGenericNode other)
    {
      TitledDiffNode otherNode = other as TitledDiffNode;
      // Any TitledDiffNode subclass is accepted, so a CurvesRootNode and a plain TitledDiffNode
      // with the same text compare equal.
      return (otherNode != null && otherNode.GetString() == GetString());
    }
  }
}
