namespace PELTELOR.ElreVia.Safety.VarDecl
{
  using System.Collections.Generic;
  using System.Windows.Forms;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Controls.Controls;
  using PELTELOR.ElreVia.ProjectCompare;

  /// <summary>
  /// The tree table model between the variable declaration and the <see cref="TreeTableControl"/>.
  /// </summary>
  public class VarDeclModel : AbstractTreeTableModel
  {
    /// <summary>
    /// the reference on the editor (non-visual part of this editor)
    /// </summary>
    private SafetyVarDeclEditor _editor = null;

    /// <summary>
    /// Initializes a new instance of the <see cref="VarDeclModel"/> class.
    /// </summary>
    /// <param name="editor">the reference on the editor (non-visual part of this editor)</param>
    public VarDeclModel(SafetyVarDeclEditor editor)
      : base()
    {
      _editor = editor;
      // Column order here must match the TableColumn indices used by the node: 0 line, 1 scope, 2
      // name, 3 type, 4 initial value, 5 comment, 6 online value, 7 prepared value.
      base.UnderlyingModel.AddColumn(StringsSafety.DeclHeaderLine, HorizontalAlignment.Left,
                               new LineTreeTableViewRenderer(), new TextBoxTreeTableViewEditor(), false);
      base.UnderlyingModel.AddColumn(StringsSafety.DeclHeaderScope, HorizontalAlignment.Left,
                               new CellTreeTableViewRenderer(), new TextBoxTreeTableViewEditor(), true);
      base.UnderlyingModel.AddColumn(StringsSafety.DeclHeaderName, HorizontalAlignment.Left,
                               new CellTreeTableViewRenderer(), new TextBoxTreeTableViewEditor(), true);
      base.UnderlyingModel.AddColumn(StringsSafety.DeclHeaderType, HorizontalAlignment.Left,
                               new CellTreeTableViewRenderer(), new TextBoxTreeTableViewEditor(), true);
      base.UnderlyingModel.AddColumn(StringsSafety.DeclHeaderInitVal, HorizontalAlignment.Left,
                               new CellTreeTableViewRenderer(), new TextBoxTreeTableViewEditor(), true);
      base.UnderlyingModel.AddColumn(StringsSafety.DeclHeaderComment, HorizontalAlignment.Left,
                               new CellTreeTableViewRenderer(), new TextBoxTreeTableViewEditor(), true);
      base.UnderlyingModel.AddColumn(StringsSafety.DeclHeaderValue, HorizontalAlignment.Left,
                               new CellTreeTableViewRenderer(), new TextBoxTreeTableViewEditor(), false);
      base.UnderlyingModel.AddColumn(StringsSafety.DeclHeaderPrepVal, HorizontalAlignment.Left,
                               new LabelTreeTableViewRenderer(true), new TextBoxTreeTableViewEditor(), true);
    }
    #region IValueModel Members

    #region [public] Properties

    /// <summary>
    /// Gets the editor this model belongs to.
    /// </summary>
    /// <value>the editor</value>
    public IEditor Editor
    {
      get
      {
        return _editor;
      }
    }

    #endregion

    #endregion IValueModel Members
    #region [public] Methods

    /// <summary>
    /// Refills the Tree Table if the declaration internal table has changed
    /// </summary>
    /// <param name="diff">Result of a previous Diff' operation, will be null, if the model should be totally refilled</param>
    internal void Refill(IDiffItem[] diff)
    {
      // A null table leaves the view untouched rather than clearing it.
      List<ISafetyDeclarationTableEntry> decls = _editor.GetVarDeclToRead().TableEntries;

      if (decls != null)
      {
        if (diff == null) // Refill
        {
          // Full refill: row i gets line number i + 1, so numbering starts at 1.
          base.UnderlyingModel.ClearRootNodes();
          for (int i = 0 ; i < decls.Count ; i++)
          {
            base.UnderlyingModel.AddRootNode(new SafetyDeclarationTableNode(decls[i], this, i + 1));
          }
        }
        else // Do Diff
        {
          // The index into diff and the row position advance together, except that a deletion
          // steps pos back so the next item lands on the same row. Example: diff Match, Deleted,
          // Match touches rows 0, 1, 1.
          for (int ignore = 0, pos = 0; ignore < diff.Length; ignore++, pos++)
          {
            IDiffItem currDiff = diff[ignore];
            switch (currDiff.DiffState)
            {
              case DiffState.Inserted:
                // decls[pos] assumes the declaration table already reflects the diff, so pos
                // indexes the new table.
                base.UnderlyingModel.InsertRootNode(pos,
                                                    new SafetyDeclarationTableNode(decls[pos], this, pos + 1));
                // Renumbering after each insert or delete keeps later rows' line numbers right,
                // because SetValue uses LineNumber - 1 as the table index.
                ReEnumerateLineNumbers();
                break;

              case DiffState.Deleted:
                base.UnderlyingModel.RemoveRootNode(pos);
                pos--;
                ReEnumerateLineNumbers();
                break;

              case DiffState.Changed:
              case DiffState.Match:
                // Matched and changed rows reuse the existing node and only swap in the new entry,
                // then raise a change so the row repaints.
                ISafetyDeclarationTableNode nodeToChange = _editor.TableView.GetModelNode(_editor.TableView.Nodes[pos])
                                                           as ISafetyDeclarationTableNode;
                nodeToChange.DeclarationEntry = decls[pos];
                this.RaiseChanged(new TreeTableModelEventArgs(null, 0, nodeToChange));
                break;
            }
          }
        }
      }
    }

    /// <summary>
    /// Re-Enumerates the line numbers of the <see cref="SafetyDeclarationTableNode"/> nodes after
    /// a call of Refill
    /// </summary>
    private void ReEnumerateLineNumbers()
    {
      // Only nodes whose number actually differs raise a change event, which limits repaints to
      // rows that moved.
      int nNodes = _editor.TableView.Nodes.Count;
      for (int ignore = 0 ; ignore < nNodes ; ignore++)
      {
        ISafetyDeclarationTableNode currentNode = _editor.TableView.GetModelNode(_editor.TableView.Nodes[ignore])
                                                     as ISafetyDeclarationTableNode;
        if (currentNode != null && currentNode.LineNumber != ignore + 1)
        {
          currentNode.LineNumber = ignore + 1;
          this.RaiseChanged(new TreeTableModelEventArgs(null, 0, currentNode));
        }
      }
    }
    #endregion [public] Methods
  }
}
