using System;
using System.Collections.Generic; 
using System.Text;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
  /// <summary>
  /// Zum einfachen Handling der Initialisierungsliste (in Form eines Strings) für den
  /// dauerhaften Datenaustausch.
  /// </summary>
  public class IecTransferArrayBuilder
  {
    private List<uint> _dwords = new List<uint>();

    /// <summary>
    /// Parses the initialization list
    /// </summary>
    /// <param name="stArray">
    /// initialization list, e.g. "[1,2,3]"
    /// </param>
    public IecTransferArrayBuilder(string stArray) 
    {
      Debug.Assert(stArray != null);

      // Only one leading '[' and one trailing ']' are stripped. Entries that fail uint.TryParse
      // become 0: empty, negative, too large or non-numeric. For example, "[1,x,3]" gives 1,0,3.
      if (stArray.StartsWith("["))
        stArray = stArray.Substring(1);
      if (stArray.EndsWith("]"))
        stArray = stArray.Substring(0, stArray.Length - 1);

      // Split always yields at least one element, so "" and "[]" both give a single 0.
      string[] arrayDWORDs = stArray.Split(new char[] {',' });
      foreach (string stDWORD in arrayDWORDs)
      {
        uint uDWORD;
        if (uint.TryParse(stDWORD, out uDWORD))
          _dwords.Add(uDWORD);
        else
          _dwords.Add(0);
      }

      Debug.Assert(_dwords.Count <= 10);
    }

    /// <summary>
    /// Sets the value at the given index, extending the list if necessary
    /// </summary>
    /// <param name="nIndex">
    /// index 0 .. 9
    /// </param>  
    /// <param name="uValue">
    /// value
    /// </param>  
    [SuppressMessage("AP.Naming",
      "MethodName")]    
    public void SetValue(int nIndex, uint uValue)
    {
      Debug.Assert(nIndex >= 0 && nIndex <= 9);
      // Gaps are padded with zeros: with 1,2 stored, SetValue(4, 7) gives [1,2,0,0,7]. The 0..9
      // range is checked only by Debug.Assert.
      while (_dwords.Count < nIndex + 1)
        _dwords.Add(0);
      _dwords[nIndex] = uValue;
    }

    /// <summary>
    /// Builds the initialization list
    /// </summary>
    /// <returns>
    /// initialization list, e.g. "[1,2,3]"
    /// </returns>
    [SuppressMessage("AP.Naming",
      "MethodName")]  
    public string GetArray()
    {
      Debug.Assert(_dwords.Count >= 0 && _dwords.Count <= 10);
      StringBuilder stArray = new StringBuilder();
      stArray.Append("[");
      for (int i = 0; i < _dwords.Count; i++)
      {
        stArray.Append(_dwords[i]);
        if (i != _dwords.Count - 1)
          stArray.Append(",");
      }
      stArray.Append("]");
      string ret = stArray.ToString();
      return (ret);
    }
  }
}
