using System.Windows.Forms;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.VisuElementMultiplier
{
  /// <summary>
  /// Represents a ComplexInput or one of its TypeNodes whose value should be handled as
  /// array value of a specific array.
  /// </summary>
  internal sealed class ComplexInputArrayConfigurationEntry : AbstractArrayConfigurationEntry
  {
    #region Creation + Destruction

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="arrayInfo">The array the configuration entry belongs to.</param>
    /// <param name="iIndexComplexInput">The index within the ComplexInput array.</param>
    /// <param name="lCrcId">The CRC id of the TypeNode referring to the value managed by this configuration entry.</param>
    internal ComplexInputArrayConfigurationEntry(ArrayInformation arrayInfo, int iIndexComplexInput, long lCrcId)
      :
      base(arrayInfo)
    {
      _iIndexComplexInput = iIndexComplexInput;
      _lCrcId = lCrcId;
    } // ComplexInputArrayConfigurationEntry

    #endregion

    #region Private Methods
    /// <summary>
    /// Searches the TypeNode which references the configuration entry which shall be modified.
    /// </summary>
    private ITypeNode FindTypeNode(ITypeNode typeNode)
    {
      ITypeNode result = null;
      // Depth-first search where the node itself is checked before its children. The first match
      // is returned.
      if (typeNode.CRCIdNumber == _lCrcId)
        result = typeNode;
      else
      {
        int iChildCount = typeNode.ChildCount;
        bool bFound = false;
        int i = 0;
        while (!bFound && i < iChildCount)
        {
          ITypeNode child = typeNode.GetChild(i);
          result = FindTypeNode(child);
          if (null == result)
          {
            i++;
          }
          else
          {
            bFound = true;
          }
        } // while 
      }

      return result;
    } // FindTypeNode


    /// <summary>
    /// Searches for the entry in visualization configuration space which shall be modified.
    /// </summary>
    /// <param name="elem">The element containing the configuration space.</param>
    /// <returns>A found configuration entry.</returns>
    private IVisualElemMember FindVisualElemMemberById(IVisualElem elem)
    {
      IVisualElemMember result = null;

      IInputConfiguration inputConfig = elem.InputConfiguration;
      if (null != inputConfig)
      {
        IComplexInput[] complexInputArr = inputConfig.ComplexInputs;

        if (null != complexInputArr) 
        {
          // An index beyond the element's complex inputs yields null instead of throwing.
          if (_iIndexComplexInput < complexInputArr.Length)
          {
            ITypeNodeTree complexInput = complexInputArr[_iIndexComplexInput].DescriptionTree;

            if (null != complexInput)
            {
              ITypeNode[] typeArr = complexInput.TypeNodes;

              if (null != typeArr)
              {
                bool bFound = false;
                int i = 0;
                // Only the first top-level type node tree that contains the id is used.
                while (!bFound && i < typeArr.Length)
                {
                  ITypeNode found = FindTypeNode(typeArr[i]);
                  if (null == found)
                  {
                    i++;
                    continue;
                  }

                  bFound = true; //we should not find more than one node
                  // Only inputs that implement IComplexInput2 can supply the member. For any other
                  // input the result stays null even though the node was found.
                  IComplexInput2 complexInput2 = complexInputArr[_iIndexComplexInput] as IComplexInput2;
                  if (null != complexInput2)
                  {
                    result = complexInput2.GetVisualElemMember(found.CRCIdNumber);
                  }
                }
              }
            }
          }
        }
      } // if( null != inputConfig )
      return result;
    }

    #endregion

    #region Implementation of IArrayConfigurationEntry
    /// <summary>
    /// Gets the configuration entry of the visualization element to be modified. Here it depends on FindVisualElemMemberById, the part
		/// of the config space referering to this array entry.
    /// </summary>
    /// <param name="elem">The element containing the configuration space.</param>
    /// <returns>Null if the configuration entry could not be found.</returns>
    public override string GetConfigurationEntry(IVisualElem5 elem)
    {
      string stRet = null;
      IVisualElemMember member = FindVisualElemMemberById(elem);
      if (null != member)
      {        
        // A non-string value is reported as null.
        stRet = member.Value as string;
      } // if (null != member)
      return stRet;
    } // GetConfigurationEntry


    /// <summary>
    /// Sets the configuration entry of the visualization element to be modified. Here it depends on FindVisualElemMemberById, 
    /// the part of the config space referering to this array entry.
    /// </summary>		
    public override void SetConfigurationEntry(IVisualElem5 elem, string stValue)
    {
      IVisualElemMember member = FindVisualElemMemberById(elem);
      
      // If the member cannot be found, the value is dropped without notice.
      if(null != member)
      {
        member.Value = stValue;
      }
    }

    #endregion

    #region Overrides

    public override object Clone()
    {
      // The clone shares the same ArrayInformation instance; only the ids and the old and new
      // values are copied.
      ComplexInputArrayConfigurationEntry entryClone =
        new ComplexInputArrayConfigurationEntry(this._arrayInfo, _iIndexComplexInput, _lCrcId);

      entryClone.NewValue = this.NewValue;
      entryClone.OldValue = this.OldValue;

      return entryClone;
    }

    #endregion


    #region Fields
    /// <summary>
    /// The index of the ComplexInput array to be configured.
    /// </summary>
    private int _iIndexComplexInput;
    /// <summary>
    /// The crc id of the TypeNode to be configured.
    /// </summary>
    private long _lCrcId;
    #endregion
  } // ComplexInputArrayConfigurationEntry
} // PELTELOR.ElreVia.VisualEditor.VisuElementMultiplier
