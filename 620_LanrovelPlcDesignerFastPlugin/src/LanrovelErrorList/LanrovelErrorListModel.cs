using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
  /// <summary>
  /// One row of the editor's table: column 0 is the ID, column 1 the default text, the columns from
  /// 2 on are the language texts.
  /// </summary>
  internal class LanrovelErrorListNode : ITreeTableNode
  {
    public const int COLUMNINDEX_ID = 0;
    public const int COLUMNINDEX_DEFAULT = 1;
    private const int COLUMNINDEX_LANGUAGES_START = 2;

    private readonly LanrovelErrorListModel model;

    public LanrovelErrorListNode(LanrovelErrorListModel model, string id, string defaultText, ArrayList languageTexts)
    {
      this.model = model ?? throw new ArgumentNullException("model");
      this.Id = id;
      this.Default = defaultText ?? throw new ArgumentNullException("defaultText");
      this.LanguageTexts = new ArrayList(languageTexts ?? throw new ArgumentNullException("languageTexts"));
    }

    public string Id { get; set; }

    public string Default { get; set; }

    public ArrayList LanguageTexts { get; set; }

    /// <summary>
    /// As a row, a node without ID and default text is empty.
    /// </summary>
    public bool IsEmpty => string.IsNullOrEmpty(this.Id) && string.IsNullOrEmpty(this.Default);

    public bool HasChildren => false;

    public int ChildCount => 0;

    public ITreeTableNode Parent => this.model.Sentinel;

    public object GetValue(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case COLUMNINDEX_ID:
          return this.Id;
        case COLUMNINDEX_DEFAULT:
          return this.Default;
        default:
          return this.LanguageTexts[this.LanguageIndex(nColumnIndex)];
      }
    }

    /// <summary>
    /// The listeners get the node as it was before (as parent of the event) and the node itself.
    /// </summary>
    public void SetValue(int nColumnIndex, object value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }
      var oldNode = new LanrovelErrorListNode(this.model, this.Id, this.Default, this.LanguageTexts);
      switch (nColumnIndex)
      {
        case COLUMNINDEX_ID:
          this.Id = (string)value;
          break;
        case COLUMNINDEX_DEFAULT:
          this.Default = (string)value;
          break;
        default:
          this.LanguageTexts[this.LanguageIndex(nColumnIndex)] = value;
          break;
      }
      this.model.RaiseValueChanged(new TreeTableModelEventArgs(oldNode, this.model.Sentinel.GetIndex(this), this));
    }

    public bool IsEditable(int nColumnIndex)
    {
      return nColumnIndex < COLUMNINDEX_LANGUAGES_START ? !this.model.ReadOnly : this.LanguageIndex(nColumnIndex) >= 0;
    }

    public int GetIndex(ITreeTableNode node) => -1;

    public ITreeTableNode GetChild(int nIndex) => null;

    public void SwapChildren(int nIndex1, int nIndex2)
    {
    }

    private int LanguageIndex(int nColumnIndex)
    {
      int index = nColumnIndex - COLUMNINDEX_LANGUAGES_START;
      if (index < 0 || index >= this.LanguageTexts.Count)
      {
        throw new ArgumentOutOfRangeException("nColumnIndex");
      }
      return index;
    }
  }

  /// <summary>
  /// The table model of the error list editor: one root node a row, a column for the ID, the
  /// default text and each language of the list.
  /// </summary>
  internal class LanrovelErrorListModel : AbstractTreeTableModel
  {
    private const int FIXED_COLUMNS = 2;
    private int updateCount;
    private int lastSortedColumn = -1;
    private bool lastSortedAscending;

    /// <summary>
    /// Raised on each edit of a cell, unless an update is in progress.
    /// </summary>
    public event EventHandler TextValueChanged;

    public LanrovelErrorListModel()
    {
      UnderlyingModel.AddColumn(ResourceLanrovelErrorList.ColIDDec, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
      UnderlyingModel.AddColumn(ResourceLanrovelErrorList.ColDefault, HorizontalAlignment.Left, MultilineTextTreeTableViewRenderer.MultilineString, MultiLineTextBoxTreeTableViewEditor.TextBox, true);
    }

    public bool ReadOnly { get; set; }

    public void BeginUpdate()
    {
      this.updateCount++;
    }

    public void EndUpdate()
    {
      this.updateCount = Math.Max(0, this.updateCount - 1);
    }

    public void RaiseValueChanged(TreeTableModelEventArgs e)
    {
      RaiseChanged(e);
      if (this.updateCount == 0)
      {
        this.TextValueChanged?.Invoke(this, e);
      }
    }

    public LanrovelErrorListNode Insert(int index, string id, string defaultText, ArrayList languageTexts)
    {
      var node = new LanrovelErrorListNode(this, id, defaultText, languageTexts);
      UnderlyingModel.InsertRootNode(index, node);
      return node;
    }

    public void Remove(int index)
    {
      UnderlyingModel.RemoveRootNode(index);
    }

    /// <summary>
    /// The index of the node with that ID; the given index where no node has it.
    /// </summary>
    public int IndexOf(string id, int fallback)
    {
      for (int i = 0; i < Sentinel.ChildCount; i++)
      {
        if (((LanrovelErrorListNode)Sentinel.GetChild(i)).Id == id)
        {
          return i;
        }
      }
      return fallback;
    }

    /// <summary>
    /// Shows the rows of the list, with a column for each of its languages; the last sort stays.
    /// </summary>
    public void Load(ILanrovelErrorListObject errorList)
    {
      if (errorList == null)
      {
        return;
      }
      try
      {
        BeginUpdate();
        UnderlyingModel.ClearRootNodes();
        while (UnderlyingModel.ColumnCount > FIXED_COLUMNS)
        {
          UnderlyingModel.RemoveColumn(FIXED_COLUMNS);
        }
        foreach (object language in errorList.Languages)
        {
          UnderlyingModel.AddColumn(language as string, HorizontalAlignment.Left, MultilineTextTreeTableViewRenderer.MultilineString, MultiLineTextBoxTreeTableViewEditor.TextBox, true);
        }
        for (int i = 0; i < errorList.Count; i++)
        {
          LanrovelErrorListRow row = errorList.GetTextListRowAt(i);
          while (row.LanguageTexts.Count < errorList.Languages.Count)
          {
            row.LanguageTexts.Add(string.Empty);
          }
          Insert(Sentinel.ChildCount, row.ID, row.Default, row.LanguageTexts);
        }
        if (this.lastSortedColumn != -1)
        {
          UnderlyingModel.Sort(Sentinel, false, new ColumnComparer(this.lastSortedColumn, this.lastSortedAscending));
        }
      }
      finally
      {
        EndUpdate();
      }
    }

    /// <summary>
    /// A second click on the same column turns the order round; another column sorts ascending.
    /// </summary>
    public void SortByColumn(int columnIndex)
    {
      if (columnIndex < 0)
      {
        return;
      }
      this.lastSortedAscending = this.lastSortedColumn != columnIndex || !this.lastSortedAscending;
      this.lastSortedColumn = columnIndex;
      UnderlyingModel.Sort(Sentinel, false, new ColumnComparer(columnIndex, this.lastSortedAscending));
    }

    /// <summary>
    /// Puts the rows in the order the mapping gives their IDs; IDs it lacks come first.
    /// </summary>
    public void SortByIndexMapping(Dictionary<string, int> idToIndexMapping)
    {
      UnderlyingModel.Sort(Sentinel, false, Comparer<LanrovelErrorListNode>.Create((a, b) => Position(idToIndexMapping, a).CompareTo(Position(idToIndexMapping, b))));
    }

    private static int Position(Dictionary<string, int> mapping, LanrovelErrorListNode node)
    {
      return mapping != null && node.Id != null && mapping.TryGetValue(node.Id, out int index) ? index : -1;
    }

    /// <summary>
    /// Empty rows stay last; IDs compare as numbers where both are, other cells as text.
    /// </summary>
    private class ColumnComparer : IComparer
    {
      private readonly int column;
      private readonly int sign;

      public ColumnComparer(int column, bool ascending)
      {
        this.column = column;
        this.sign = ascending ? 1 : -1;
      }

      public int Compare(object x, object y)
      {
        var a = (LanrovelErrorListNode)x;
        var b = (LanrovelErrorListNode)y;
        if (a.IsEmpty != b.IsEmpty)
        {
          return a.IsEmpty ? 1 : -1;
        }
        string textA = Convert.ToString(a.GetValue(this.column));
        string textB = Convert.ToString(b.GetValue(this.column));
        if (this.column == LanrovelErrorListNode.COLUMNINDEX_ID && uint.TryParse(textA, out uint idA) && uint.TryParse(textB, out uint idB))
        {
          return this.sign * idA.CompareTo(idB);
        }
        return this.sign * string.Compare(textA, textB, StringComparison.CurrentCulture);
      }
    }
  }
}
