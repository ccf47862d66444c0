/*
 * A leaf row with no children. Column 0 maps to the ID, and any column n ≥ 1 maps to
 * LanguageTexts[n-1]. SetValue cuts a string down to 30 characters and replaces '$' with '?'. It
 * then stores the value and notifies the model, passing the row's current position among the
 * sentinel's children.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;

namespace Lanrovel.PlcDesigner.Fast.Plugin.Editors
{
  internal class LemTargetGroupNode : ITreeTableNode
  {
    /// <summary>
    /// The limit applies to every string column, not only the ID.
    /// </summary>
    private const int MAX_LENGTH_TARGET_GROUP_NAME = 30;

    public const int COLUMNINDEX_ID = 0;
    public const int COLUMNINDEX_DEFAULT = 1;

    private LemTargetGroupModel model;
    private string stId; 
    public List<string> LanguageTexts { get; private set; } // first language is default

    public LemTargetGroupNode(LemTargetGroupModel model, string stId, List<string> languageTexts)
    {
      this.model = model;
      this.stId = stId;
      this.LanguageTexts = languageTexts;
    }

    /// <summary>
    /// The index is looked up on each access, so it stays right after rows are inserted above this
    /// one.
    /// </summary>
    private int Index
    {
      get { return model.Sentinel.GetIndex(this); }
    }

    public ITreeTableNode GetChild(int nIndex)
    {
      // Always throws, because this node never has children.
      throw new ArgumentOutOfRangeException("nIndex");
    }

    public int GetIndex(ITreeTableNode node)
    {
      return -1;
    }

    public bool IsEditable(int nColumnIndex)
    {
      return true;
    }

    public object GetValue(int nColumnIndex)
    {
      if (nColumnIndex == COLUMNINDEX_ID)
      {
        return stId;
      }
      else
      {
        // For example, column 2 gives idx 1, which is the second language text.
        int idx = (nColumnIndex - 1); 
        if (idx >= 0 && idx < LanguageTexts.Count)
        {
          return LanguageTexts[idx];
        }
        else
        {
          throw new ArgumentOutOfRangeException("nColumnIndex");
        }
      }
    }

    public void SetValue(int nColumnIndex, object value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }
      // Values that are not strings skip the trimming and go straight to the cast below.
      string valueStr = value as string;
      if (valueStr != null)
      {
        if (valueStr.Length > MAX_LENGTH_TARGET_GROUP_NAME)
        {
          // For example, a 35-character string keeps only its first 30 characters.
          valueStr = valueStr.Substring(0, MAX_LENGTH_TARGET_GROUP_NAME);
        }
        // The replacement runs after truncation and keeps the length, so the result never exceeds
        // the limit.
        value = valueStr.Replace('$', '?');
      }

      if (nColumnIndex == COLUMNINDEX_ID)
      {
        stId = (string)value;
      }
      else
      {
        int idx = (nColumnIndex - 1);  
        if (idx >= 0 && idx < LanguageTexts.Count)
        {
          LanguageTexts[idx] = (string)value;
        }
        else
        {
          throw new ArgumentOutOfRangeException("nColumnIndex");
        }
      }

      // Notifies the model only after the value is stored, so listeners read the new text.
      this.model.RaiseValueChanged(new TreeTableModelEventArgs(null, Index, this));
    }

    public void SwapChildren(int nIndex1, int nIndex2)
    {
    }

    public bool HasChildren
    {
      get { return false; }
    }

    public int ChildCount
    {
      get { return 0; }
    }

    public ITreeTableNode Parent
    {
      get { return model.Sentinel; }
    }
  }
}
