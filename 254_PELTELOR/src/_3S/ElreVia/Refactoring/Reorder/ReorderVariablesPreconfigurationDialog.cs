namespace _3S.ElreVia.Refactoring.Reorder
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Text;
  using System.Windows.Forms;

  using PELTELOR.ElreVia.Controls.Common;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.Core.OnlineHelp;

  /// <summary>
  /// Dialog to specificy the desired variable order in variable lists
  /// within the declaration editor prior to launching the reorder variables refactoring.
  /// </summary>
  [AssociatedOnlineHelpTopic("ELREVIA.chm::/_fenvavel_cmd_refactoring_reorder_variables.htm")]
  sealed partial class ReorderVariablesPreconfigurationDialog : Form
  {
    /// <summary>
    /// Creates a new instance of the ReorderVariablesDialog class.
    /// </summary>
    internal ReorderVariablesPreconfigurationDialog()
    {
      // Runs the designer setup first, so every control exists before the constructors below set
      // warning texts on the labels.
      InitializeComponent();

      PELTELOR.ElreVia.Controls.Common.ComboBoxHelper.AdjustComboBoxDropDownWidth(_scopeComboBox, EventArgs.Empty);
    }

    /// <summary>
    /// Creates a new instance of the ReorderVariablesDialog class.
    /// </summary>
    /// <param name="originalOrder">The list of variables in their original order.</param>
    /// <param name="scopeHint">The knowledge, in which variable section currently the most variables are declared.</param>
    /// <param name="containingSignature">The containing signature (function block or function).</param>
    internal ReorderVariablesPreconfigurationDialog(IList<IVariable> originalOrder, VarFlag scopeHint, ISignature containingSignature)
      : this()
    {
      _originalOrder = originalOrder;
      _scopeHint = scopeHint;

      // Counting only; the lists are filled in OnLoad. AddVariable enables a list only at its
      // second variable, so a section with one variable can't be reordered, and both warnings need
      // at least two variables in their section.
      int outputsCount = 0;
      IVariable lastOutput = null;
      int inputsCount = 0;
      IVariable lastInput = null;
      foreach (IVariable variable in _originalOrder)
      {
        if (variable.HasFlag(VarFlag.Input))
        {
          inputsCount++;
          // lastInput keeps the last input flagged Implicit and stays null when no input has that
          // flag.
          if (variable.HasFlag(VarFlag.Implicit))
          {
            // There can be only one implicit params value
            lastInput = variable;
          }
        }
        else if (variable.HasFlag(VarFlag.Output))
        {
          // lastOutput is set only while outputsCount is 0, so it holds the first output. Example:
          // outputs R, a, b leave lastOutput = R and outputsCount = 3.
          if (outputsCount == 0)
          {
            // There can only be one function return value
            lastOutput = variable;
          }
          outputsCount++;
        }
      }
      
      // Implicit return value check only relevant for functions (and methods, which also validate as functions)
      if (containingSignature.POUType == Operator.IECFunction || containingSignature.POUType == Operator.IECMethod)
      {
        // With a single output the list stays disabled, so the first output can't be moved out of
        // place.
        if (outputsCount >= 2)
        {
          _implicitReturnValue = lastOutput;
          _implicitReturnMessage = string.Format(Properties.Resources.ReorderImplicitReturnValueShouldBeFirst, _implicitReturnValue.OrgName);
          _implicitReturnWarningLabel.Text = _implicitReturnMessage;
        }
      }
      
      if (inputsCount >= 2 && lastInput != null)
      {
        _implicitParamsValue = lastInput;
        _implicitParamsMessage = string.Format(Properties.Resources.ReorderImplicitParamsValueShouldBeLast, _implicitParamsValue.OrgName);
        _implicitParamsWarningLabel.Text = _implicitParamsMessage;
      }
    }

    /// <summary>
    /// Determines whether the given variable is an input variable.
    /// </summary>
    /// <param name="candidate">The variable to check.</param>
    /// <returns>True, if the variable is declared as input.</returns>
    public static bool IsInput(IVariable candidate)
    {
      return candidate.HasFlag(VarFlag.Input);
    }

    /// <summary>
    /// Fills the list views and the scope combo box with the variables in their original order.
    /// </summary>
    /// <param name="e">The event data.</param>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      _scopeInputListView.BeginUpdate();
      _scopeInputListView.Items.Clear();
      // The Tags are the section constants, and the same string objects become the combo entries.
      // NewOrder and ScopeComboBoxSelectedIndexChanged match entries to lists by reference, so the
      // combo must hold the Tag objects themselves.
      _scopeInputListView.Tag = VAR_INPUT;
      // Lists start disabled; AddVariable enables a list once it holds two variables.
      _scopeInputListView.Enabled = false;

      _scopeOutputListView.BeginUpdate();
      _scopeOutputListView.Items.Clear();
      _scopeOutputListView.Tag = VAR_OUTPUT;
      _scopeOutputListView.Enabled = false;

      _scopeInOutListView.BeginUpdate();
      _scopeInOutListView.Items.Clear();
      _scopeInOutListView.Tag = VAR_INOUT;
      _scopeInOutListView.Enabled = false;

      _scopeComboBox.BeginUpdate();
      _scopeComboBox.Items.Clear();

      ListView preselectedListView = null;
      // Input is checked first, so a variable flagged both Input and Output lands in the input
      // list. A variable with none of the three flags goes into no list and so is absent from
      // NewOrder.
      foreach (IVariable variable in _originalOrder)
      {
        if (variable.HasFlag(VarFlag.Input))
        {
          AddVariable(_scopeInputListView, variable, ref preselectedListView);
        }
        else if (variable.HasFlag(VarFlag.Output))
        {
          AddVariable(_scopeOutputListView, variable, ref preselectedListView);
        }
        else if (variable.HasFlag(VarFlag.InOut))
        {
          AddVariable(_scopeInOutListView, variable, ref preselectedListView);
        }
      }

      if (preselectedListView != null)
      {
        preselectedListView.BringToFront();
        _scopeComboBox.SelectedItem = preselectedListView.Tag;
      }
      _scopeComboBox.EndUpdate();

      // The header is hidden and there is only one column, so the column is stretched to the
      // client width; ListViewResize keeps it that way.
      _scopeInputListView.Columns[0].Width = _scopeInputListView.ClientSize.Width;
      _scopeInputListView.EndUpdate();
      _scopeOutputListView.Columns[0].Width = _scopeOutputListView.ClientSize.Width;
      _scopeOutputListView.EndUpdate();
      _scopeInOutListView.Columns[0].Width = _scopeInOutListView.ClientSize.Width;
      _scopeInOutListView.EndUpdate();

      // Runs after filling, since it reads the first and last items of the lists.
      UpdateWarningLabels();
    }

    /// <summary>
    /// Shows or hides the warnings about misplaced implicit variables.
    /// </summary>
    private void UpdateWarningLabels()
    {
      // Items[Count - 1] is read only when _implicitParamsValue is set, and the constructor sets
      // it only with at least two inputs, so the list isn't empty here. The same holds for
      // Items[0] at the output check.
      if (_implicitParamsValue != null && _scopeInputListView.Items[_scopeInputListView.Items.Count - 1].Tag != _implicitParamsValue)
      {
        _implicitParamsWarningLabel.Visible = _implicitParamsWarningPictureBox.Visible = true;
      }
      else
      {
        _implicitParamsWarningLabel.Visible = _implicitParamsWarningPictureBox.Visible = false;
      }

      if (_implicitReturnValue != null && _scopeOutputListView.Items[0].Tag != _implicitReturnValue)
      {
        _implicitReturnWarningLabel.Visible = _implicitReturnWarningPictureBox.Visible = true;
        return;
      }
      _implicitReturnWarningLabel.Visible = _implicitReturnWarningPictureBox.Visible = false;
    }

    /// <summary>
    /// Adds a variable to the given list view.
    /// </summary>
    /// <param name="listView">The list view of the variable section.</param>
    /// <param name="variable">The variable to add.</param>
    /// <param name="preselected">The list view which should be shown first.</param>
    private void AddVariable(ListView listView, IVariable variable, ref ListView preselected)
    {
      string scopeName = (string)listView.Tag;

      // Example text: "x: INT := 5; ///doc", followed by " //note" on a new line when both
      // comments exist.
      StringBuilder itemText = new StringBuilder();
      itemText.Append(variable.OrgName);
      itemText.Append(": ");
      itemText.Append((object)variable.Type);
      if (variable.Initial != null)
      {
        itemText.Append(" := ");
        itemText.Append((object)variable.Initial);
      }
      itemText.Append(";");

      // Only the marked implicit variable gets its warning in front of the tooltip; other items
      // show just their text.
      string toolTipPrefix = "";
      if (variable == _implicitReturnValue)
      {
        itemText.Append(' ');
        itemText.Append(Properties.Resources.ReorderImplicitReturnValue);
        toolTipPrefix = _implicitReturnMessage + Environment.NewLine;
      }
      if (variable == _implicitParamsValue)
      {
        itemText.Append(' ');
        itemText.Append(Properties.Resources.ReorderImplicitParamsValue);
        toolTipPrefix = _implicitParamsMessage + Environment.NewLine;
      }

      string docuComment = variable.GetAttributeValue(CompileAttributes.ATTRIBUTE_DOCUCOMMENT);
      if (!string.IsNullOrWhiteSpace(docuComment))
      {
        itemText.Append(" ///");
        itemText.Append(docuComment);
      }
      string comment = variable.GetAttributeValue(CompileAttributes.ATTRIBUTE_COMMENT);
      if (!string.IsNullOrWhiteSpace(comment))
      {
        if (!string.IsNullOrWhiteSpace(docuComment))
        {
          itemText.AppendLine();
        }
        itemText.Append(" //");
        itemText.Append(comment);
      }

      string text = itemText.ToString();
      ListViewItem item = new ListViewItem
      {
        Text = text,
        Tag = variable,
        ToolTipText = toolTipPrefix + text
      };
      listView.Items.Add(item);

      // A section gets its combo entry with its first variable. Combo order therefore follows the
      // order in which sections first appear in _originalOrder, and NewOrder lists the sections in
      // that order.
      if (listView.Items.Count == 1)
      {
        _scopeComboBox.Items.Add(scopeName);
      }
      if (listView.Items.Count == 2)
      {
        listView.Enabled = true;
        // The first list to reach two variables is preselected. A later list replaces it only if
        // its second variable carries _scopeHint.
        if (preselected == null || variable.HasFlag(_scopeHint))
        {
          preselected = listView;
        }
      }
    }

    /// <summary>
    /// Gives the variable permutation as specified in the dialog.
    /// Valid while hosted on screen or after the dialog had been closed with OK button.
    /// </summary>
    public List<IVariable> NewOrder
    {
      get
      {
        // should be a list of max three elements
        List<ListView> orderedListViews = new List<ListView>(3);
        // Sections keep the combo order; only the order of variables inside each list changes.
        foreach (object item in _scopeComboBox.Items)
        {
          if (item == _scopeInputListView.Tag)
          {
            orderedListViews.Add(_scopeInputListView);
          }
          else if (item == _scopeOutputListView.Tag)
          {
            orderedListViews.Add(_scopeOutputListView);
          }
          else if (item == _scopeInOutListView.Tag)
          {
            orderedListViews.Add(_scopeInOutListView);
          }
        }
        List<IVariable> order = new List<IVariable>(_originalOrder.Count);
        foreach (ListView listView in orderedListViews)
        {
          foreach (ListViewItem item in listView.Items)
          {
            IVariable variable = (IVariable)item.Tag;
            order.Add(variable);
          }
        }
        return order;
      }
    }

    #region Event handlers

    /// <summary>
    /// Handles the SelectedIndexChanged event of the _scopeComboBox control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void ScopeComboBoxSelectedIndexChanged(object sender, EventArgs e)
    {
      object tagToBringUpFront = _scopeComboBox.SelectedItem;
      if (_scopeInputListView.Tag == tagToBringUpFront)
      {
        _scopeInputListView.BringToFront();
        return;
      }
      if (_scopeOutputListView.Tag == tagToBringUpFront)
      {
        _scopeOutputListView.BringToFront();
        return;
      }
      if (_scopeInOutListView.Tag == tagToBringUpFront)
      {
        _scopeInOutListView.BringToFront();
      }
    }
    
    /// <summary>
    /// Handles the ItemDrag event of the ListView controls.
    /// Starts a drag-and-drop operation, dragging the selected variables of the variable list.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">Unused event data.</param>
    private void ListViewItemDrag(object sender, ItemDragEventArgs e)
    {
      ListView theListView = sender as ListView;
      if (theListView == null || !theListView.Enabled)
      {
        return;
      }
      
      if (theListView.SelectedItems.Count == 0)
      {
        return;
      }
      // The selected-items collection itself is the drag data; ListViewDragEnter accepts only that
      // type.
      theListView.DoDragDrop(theListView.SelectedItems, DragDropEffects.Move);
    }
    
    
    /// <summary>
    /// Handles the DragEnter event of the ListView controls.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The event data.</param>
    private void ListViewDragEnter(object sender, DragEventArgs e)
    {
      ListView theListView = sender as ListView;
      if (theListView == null || !theListView.Enabled)
      {
        return;
      }
      
      if (theListView.SelectedItems.Count == 0)
      {
        return;
      }

      // Formats are compared by the full type name of the collection; any other data leaves Effect
      // unset, so the drop is refused.
      foreach (string format in e.Data.GetFormats())
      {
        if (format == typeof(ListView.SelectedListViewItemCollection).ToString())
        {
          e.Effect = DragDropEffects.Move;
          return;
        }
      }
    }
    
    /// <summary>
    /// Handles the DragDrop event of the ListView controls.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The event data.</param>
    private void ListViewDragDrop(object sender, DragEventArgs e)
    {
      ListView theListView = sender as ListView;
      if (theListView == null || !theListView.Enabled)
      {
        return;
      }
      
      if (theListView.SelectedItems.Count == 0)
      {
        return;
      }
      
      Point clientPoint = theListView.PointToClient(new Point(e.X, e.Y));
      ListViewItem targetItem = theListView.GetItemAt(clientPoint.X, clientPoint.Y);
      // A drop below the last row targets the last item.
      if (targetItem == null)
      {
        targetItem = theListView.Items[theListView.Items.Count - 1];
      }
      int targetIndex = targetItem.Index;
      
      // We cannot iterate directly over Items.SelectedItems, since we move the items
      // Therefore, I copy them into an own array
      ListViewItem[] itemsToMove = new ListViewItem[theListView.SelectedItems.Count];
      theListView.SelectedItems.CopyTo(itemsToMove, 0);
      
      for (int selectedItemIndex = 0; selectedItemIndex < itemsToMove.GetLength(0); selectedItemIndex++)
      {
        ListViewItem currentItem = itemsToMove[selectedItemIndex];
        int newTargetIndex = targetIndex;
        // Dropping onto the item being moved leaves it in place and stops the drop there.
        if (newTargetIndex == currentItem.Index)
        {
          return;
        }
        // Moving down: inserting at target + 1 before removing the original puts the item just
        // after the target. Example: in A B C D, dragging A onto C inserts at 3 (A B C A' D);
        // removing A gives B C A' D.
        if (currentItem.Index < newTargetIndex)
        {
          newTargetIndex++;
        }
        else
        {
          // Order of selected items should be kept
          newTargetIndex = targetIndex + selectedItemIndex;
        }
       
        // An item already in the list cannot be inserted again, so a clone goes in first and the
        // original is removed afterwards. Moving up, C and D dropped on A give C' A B D, then D'
        // at index 1 gives C' D' A B.
        ListViewItem clonedItem = (ListViewItem) currentItem.Clone();
        theListView.Items.Insert(newTargetIndex, clonedItem);
        theListView.Items.Remove(currentItem);
      }
      
      // Any reorder may move the implicit variables, so the warnings are rechecked.
      UpdateWarningLabels();
    }

    /// <summary>
    /// Handles the Resize events of the ListViews.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">Unused event data.</param>
    private void ListViewResize(object sender, EventArgs e)
    {
      ListView theListView = sender as ListView;
      if (theListView == null)
      {
        return;
      }
      theListView.Columns[0].Width = theListView.ClientSize.Width;
    }
    #endregion

    private readonly IList<IVariable> _originalOrder;
    private readonly VarFlag _scopeHint;
    private readonly IVariable _implicitReturnValue;
    private readonly IVariable _implicitParamsValue;
    private readonly string _implicitReturnMessage;
    private readonly string _implicitParamsMessage;
    private const string VAR_OUTPUT = "VAR_OUTPUT";
    private const string VAR_INPUT = "VAR_INPUT";
    private const string VAR_INOUT = "VAR_INOUT";
  }
}
