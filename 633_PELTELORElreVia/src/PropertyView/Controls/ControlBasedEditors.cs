using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.Controls.MessageBoxes;
using ComponentModel = System.ComponentModel;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
  /// <summary>
  /// Editor based on textboxes with some additional features (e.g. data validation).
  /// </summary>
  /// <remarks>
  /// A common use of this editor is simply to get this implementation of 
  /// <see cref="ITreeTableViewEditor2"/> as base class and to override some of the 
  /// methods to perform your purpose (e.g. a different way to convert data types).
  /// </remarks>
  public class TextBoxTreeTableViewEditor : ITreeTableViewEditor2
  {
    /// <override></override>
    public virtual Control BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
    {
      #region check parameter
      // Every check below relies on the node being attached to a view, because the colours, font
      // and column alignment come from the view.
      if (null == node)
        throw new ArgumentNullException("node");
      ITreeTableView view = node.View;
      if (null == view)
        throw new ArgumentException("The node is not associated with a view.");
      #endregion
      object oValue = node.CellValues[nColumnIndex];
      HorizontalAlignment align = view.Columns2[nColumnIndex].TextAlign;
      TextBox box = new TextBox();
      box.BackColor = view.BackColor;
      box.BorderStyle = BorderStyle.FixedSingle;
      // Only the text portion of the cell is covered, so any icon or indent area stays visible
      // beside the box.
      box.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
      box.Font = view.Font;
      box.ForeColor = view.ForeColor;
      // A non-zero cImmediate means editing began by typing. That character replaces the old value
      // instead of being appended to it.
      box.Text = '\0' == cImmediate ? ConvertToString(oValue) : cImmediate.ToString();
      box.TextAlign = align;
      // The original value's type is kept in Tag so AcceptEdit can convert the text back to that
      // same type. A null cell value leaves Tag null, and AcceptEdit then yields null.
      box.Tag = (null != oValue) ? oValue.GetType() : null;
      // Initial selection - handy when the keyboard/keypad simulates input in the textbox
      if ('\0' == cImmediate)
        box.SelectAll();
      else
        box.Select(1, 0);
      return box;
    }

    /// <override></override>
    public virtual object AcceptEdit(ITreeTableViewNode node, Control control)
    {
      System.Type type = control.Tag as System.Type;
      // Without a type recorded in BeginEdit there is no target to convert to, so the edit yields
      // null.
      return (null != type) ? ConvertFromString(control.Text, type) : null;
    }

    /// <override></override>
    public virtual bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex)
    {
      return false;
    }

    /// <summary>
    /// A read-only editor with TextBox behavior.
    /// </summary>   
    public static ITreeTableViewEditor TextBox
    {
      get { return s_textBox; }
    }

    /// <summary>
    /// Converts the specified value into a string (friendly to the end user).
    /// </summary>
    /// <remarks>
    /// This implementation tries to convert the value via the value type's 
    /// type converter, if existing.
    /// </remarks>
    /// <param name="value">A value</param>
    /// <returns>The string representation of the specfied value.</returns>
    protected virtual string ConvertToString(object value)
    {
      if (null != value)
      {
        // If no converter can produce a string, null is returned and the text box starts empty.
        ComponentModel.TypeConverter converter = ComponentModel.TypeDescriptor.GetConverter(value);
        if (null != converter && converter.CanConvertTo(typeof(string)))
          return converter.ConvertToString(value);
      }
      return null;
    }

    /// <summary>
    /// Converts the specified text into a value (typed by the specified type).
    /// </summary>
    /// <remarks>
    /// This implementation tries to convert the text via the specifed type's 
    /// type converter, if existing.
    /// </remarks>
    /// <param name="stText">The textual representation of a value.</param>
    /// <param name="type">The value's type.</param>
    /// <returns>
    /// A value of <paramref name="type"/> corresponding to the specfied string
    /// representation.
    /// </returns>
    protected virtual object ConvertFromString(string stText, Type type)
    {
      if (null != stText)
      {
        ComponentModel.TypeConverter converter = ComponentModel.TypeDescriptor.GetConverter(type);
        if (null != converter && converter.CanConvertFrom(typeof(string)))
          return converter.ConvertFromString(stText);
      }
      return null;
    }

    #region ITreeTableVEditor2 Member

    /// <override></override>
    public void SetPositionOffset(long lPositionOffset, Control control)
    {
      int nOffset = 0, nLength = 0;
      // The long holds the selection start in its upper 32 bits and the selection length in its
      // lower 32 bits (see ControlPositionHelper).
      ControlPositionHelper.SplitPosition(lPositionOffset, out nOffset, out nLength);
      ((TextBox)control).Select(nOffset, nLength);
    }

    /// <override></override>
    public long GetPositionOffset(Control control)
    {
      TextBox text = (TextBox)control;

      int nOffset = text.SelectionStart;
      int nLength = text.SelectionLength;

      // The selection is packed so the view can store it as one number and restore it later with
      // SetPositionOffset.
      return ControlPositionHelper.CombinePosition(nOffset, nLength);
    }

    #endregion

    private static ITreeTableViewEditor s_textBox = new TextBoxTreeTableViewEditor();
  }

  /// <summary>
  /// Use a TextBox, but allow to edit in multi-line mode.
  /// </summary>
  /// <override></override>
  public class MultiLineTextBoxTreeTableViewEditor : ITreeTableViewEditor2
  {
    #region ITreeTableViewEditor2 Members

    /// <override></override>
    public virtual Control BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
    {
      #region check parameter
      if (null == node)
        throw new ArgumentNullException("node");
      ITreeTableView view = node.View;
      if (null == view)
        throw new ArgumentException("The node is not associated with a view.");
      #endregion
      object oValue = node.CellValues[nColumnIndex];
      HorizontalAlignment align = view.Columns2[nColumnIndex].TextAlign;
      System.Drawing.Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
      // The box is four cell heights tall so several lines are visible while editing.
      bounds.Height = bounds.Height * 4;
      // make a TextBox with the same attributes as the TreeView
      TextBox box = new TextBox();
      box.BackColor = view.BackColor;
      box.BorderStyle = BorderStyle.FixedSingle;
      box.Bounds = bounds;
      box.Font = view.Font;
      box.ForeColor = view.ForeColor;
      // Multiline must be set for the enlarged height and the scroll bars to take effect.
      box.Multiline = true;
      box.ScrollBars = ScrollBars.Both;
      box.Text = '\0' == cImmediate ? ConvertToString(oValue) : cImmediate.ToString();
      box.TextAlign = align;
      // The value's type is stored as in the single-line editor, so AcceptEdit converts the text
      // back to it.
      box.Tag = (null != oValue) ? oValue.GetType() : null;
      // Initial selection - handy when the keyboard/keypad simulates input in the textbox
      if ('\0' == cImmediate)
        box.SelectAll();
      else
        box.Select(1, 0);

      return box;
    }

    /// <override></override>
    public virtual object AcceptEdit(ITreeTableViewNode node, Control control)
    {
      System.Type type = control.Tag as System.Type;
      return (null != type) ? ConvertFromString(control.Text, type) : null;
    }

    /// <override></override>
    public virtual bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex)
    {
      return false;
    }

    #endregion

    /// <summary>
    /// A read-only editor with TextBox behavior.
    /// </summary>   
    public static ITreeTableViewEditor TextBox
    {
      get { return s_textBox; }
    }

    /// <summary>
    /// Converts the specified value into a string (friendly to the end user).
    /// </summary>
    /// <remarks>
    /// This implementation tries to convert the value via the value type's 
    /// type converter, if existing.
    /// </remarks>
    /// <param name="value">A value</param>
    /// <returns>The string representation of the specfied value.</returns>
    protected virtual string ConvertToString(object value)
    {
      if (null != value)
      {
        ComponentModel.TypeConverter converter = ComponentModel.TypeDescriptor.GetConverter(value);
        if (null != converter && converter.CanConvertTo(typeof(string)))
          return converter.ConvertToString(value);
      }
      return null;
    }

    /// <summary>
    /// Converts the specified text into a value (typed by the specified type).
    /// </summary>
    /// <remarks>
    /// This implementation tries to convert the text via the specifed type's 
    /// type converter, if existing.
    /// </remarks>
    /// <param name="stText">The textual representation of a value.</param>
    /// <param name="type">The value's type.</param>
    /// <returns>
    /// A value of <paramref name="type"/> corresponding to the specfied string
    /// representation.
    /// </returns>
    protected virtual object ConvertFromString(string stText, Type type)
    {
      if (null != stText)
      {
        ComponentModel.TypeConverter converter = ComponentModel.TypeDescriptor.GetConverter(type);
        if (null != converter && converter.CanConvertFrom(typeof(string)))
          return converter.ConvertFromString(stText);
      }
      return null;
    }
    #region ITreeTableVEditor2 Member

    /// <override></override>
    public void SetPositionOffset(long lPositionOffset, Control control)
    {
      int nOffset = 0, nLength = 0;
      ControlPositionHelper.SplitPosition(lPositionOffset, out nOffset, out nLength);
      ((TextBox)control).Select(nOffset, nLength);
    }

    /// <override></override>
    public long GetPositionOffset(Control control)
    {
      TextBox text = (TextBox)control;

      int nOffset = text.SelectionStart;
      int nLength = text.SelectionLength;

      return ControlPositionHelper.CombinePosition(nOffset, nLength);
    }
    #endregion

    private static ITreeTableViewEditor s_textBox = new MultiLineTextBoxTreeTableViewEditor();
  }

  #region class ExpressionTextBoxTreeTableViewEditor

  /// <summary>
  /// Editor based on textboxes with some additional features (e.g. data validation).
  /// </summary>
  /// <remarks>
  /// A common use of this editor is simply to get this implementation of 
  /// <see cref="ITreeTableViewEditor"/> as base class and to override some of the 
  /// methods to perform your purpose (e.g. a different way to convert data types).
  /// </remarks>
  public class ExpressionTextBoxTreeTableViewEditor : TextBoxTreeTableViewEditor
  {
    /// <override></override>
    public override object AcceptEdit(ITreeTableViewNode node, Control control)
    {
      // The raw text is returned unconverted, so an expression can be entered even when it does
      // not parse as the cell's value type.
      return control.Text;
    }

    /// <summary>
    /// A read-only editor with TextBox behavior.
    /// </summary>   
    /// <override></override>
    public static new ITreeTableViewEditor TextBox
    {
      get { return s_textBox; }
    }

    private static ITreeTableViewEditor s_textBox = new ExpressionTextBoxTreeTableViewEditor();
  }
  #endregion

  #region class IconTextBoxTreeTableViewEditor

  /// <summary>
  /// Editor based on textboxes with some additional features (e.g. data validation).
  /// </summary>
  /// <remarks>
  /// A common use of this editor is simply to get this implementation of 
  /// <see cref="ITreeTableViewEditor"/> as base class and to override some of the 
  /// methods to perform your purpose (e.g. a different way to convert data types).
  /// </remarks>
  public class IconTextBoxTreeTableViewEditor : TextBoxTreeTableViewEditor
  {
    /// <override></override>
    public override Control BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
    {
      // Only cells holding IconLabelTreeTableViewCellData are editable. For any other value, null
      // is returned and no editor appears.
      IconLabelTreeTableViewCellData celldata = node.CellValues[nColumnIndex] as IconLabelTreeTableViewCellData;
      if (null != celldata)
      {
        Control control = base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
        // The base editor stored the value's type in Tag; this overwrites it with the cell data so
        // AcceptEdit can reuse the image and learn the label's type.
        control.Tag = celldata;
        return control;
      }
      return null;
    }

    /// <override></override>
    public override object AcceptEdit(ITreeTableViewNode node, Control control)
    {
      if (control.Tag is IconLabelTreeTableViewCellData)
      {
        IconLabelTreeTableViewCellData celldata = (IconLabelTreeTableViewCellData)control.Tag;
        // A null label gives no type to convert to, so the edit yields null.
        if (null != celldata.Label)
        {
          object label = ConvertFromString(control.Text, celldata.Label.GetType());
          // Only the label changes. The existing image is carried into the new cell data.
          return new IconLabelTreeTableViewCellData(celldata.Image, label);
        }
      }
      return null;
    }

    /// <override></override>
    protected override string ConvertToString(object value)
    {
      IconLabelTreeTableViewCellData celldata = value as IconLabelTreeTableViewCellData;
      // An empty string, rather than null, is used so the text box starts blank for non-icon
      // values.
      if (null == celldata)
        return string.Empty;
      return (null != celldata.Label) ? celldata.Label.ToString() : string.Empty;
    }

    /// <summary>
    /// A read-only editor with TextBox behavior.
    /// </summary>
    /// <override></override>
    public static new ITreeTableViewEditor TextBox
    {
      get { return s_textBox; }
    }

    private static ITreeTableViewEditor s_textBox = new IconTextBoxTreeTableViewEditor();
  }

  #endregion

  #region class SetValueRangeTextBoxTreeTableViewEditor

  /// <summary>
  /// Editor based on textboxes with some additional features (e.g. data validation).
  /// </summary>
  /// <remarks>
  /// A common use of this editor is simply to get this implementation of 
  /// <see cref="ITreeTableViewEditor"/> as base class and to override some of the 
  /// methods to perform your purpose (e.g. a different way to convert data types).
  /// </remarks>
  public class SetValueRangeTextBoxTreeTableViewEditor : TextBoxTreeTableViewEditor
  {
    #region Methods

    #region Constructors

    #region SetValueRangeTextBoxTreeTableViewEditor(string Range)
    /// <summary>
    /// initializes a new instance of the <see cref="SetValueRangeTextBoxTreeTableViewEditor"/> class.
    /// </summary>
    /// <param name="Range">A string containing a list of integer values separated by a semicolon.</param>
    public SetValueRangeTextBoxTreeTableViewEditor(String Range)
    {
      // An empty range string leaves both bounds at 0, so only 0 is then accepted.
      if (Range.Length != 0)
      {
        // The range is expected as "min;max". Any other number of parts leaves both bounds at 0.
        string[] values = Range.Split(';');
        if (values.Length == 2)
        {
          string stMinVal = values[0];
          string stMaxVal = values[1];
          // A comma or a period marks a fractional bound, which is not accepted. That bound falls
          // back to 1 for the minimum or 100 for the maximum.
          string[] rangeWithFractions = stMinVal.Split(new char[] { ',', '.' });

          // minValue
          bool bFractionFound = false;
          if (rangeWithFractions.Length >= 2)
          {
            // fractions not allowed
            _iMin = 1;
            bFractionFound = true;
          }
          else
            _iMin = int.Parse(stMinVal);

          // maxValue
          rangeWithFractions = stMaxVal.Split(new char[] { ',', '.' });
          if (rangeWithFractions.Length >= 2)
          {
            // fractions not allowed
            _iMax = 100;
            bFractionFound = true;
          }
          else
            _iMax = int.Parse(stMaxVal);

          try
          {
            // A fractional bound or equal bounds are reported to the user as a warning. The
            // exception is caught locally, so construction still completes with the bounds set
            // above.
            if ((bFractionFound == true) || (_iMin == _iMax))
            {
              throw new ComponentModel.WarningException(PropertyControlStrings.ElementAttributeError);
            }
          }
          catch (ComponentModel.WarningException e)
          {
            DisplayMessage.Warning(e.Message);
          }
        }
      }
    }
    #endregion

    #endregion

    /// <override></override>
    protected override object ConvertFromString(string stText, Type type)
    {
      if (null != stText)
      {
        ComponentModel.TypeConverter converter = ComponentModel.TypeDescriptor.GetConverter(type);
        if (null != converter && converter.CanConvertFrom(typeof(string)))
        {
          object o = converter.ConvertFromString(stText);
          // The value is widened to long so both bounds compare against one integral type. This
          // needs a converter that can produce long.
          long ivalue = (long)converter.ConvertTo(o, typeof(long));
          // Both bounds are inclusive. For example, with a range of 1;100, the values 1 and 100
          // pass and 101 throws.
          if (ivalue < _iMin || ivalue > _iMax)
            throw new ArgumentOutOfRangeException("stText", PropertyControlStrings.InvalidInput_OutOfRange_Err);

          return converter.ConvertFromString(stText);
        }
      }
      return null;
    }
    #endregion

    #region Properties
    /// <summary>
    /// A read-only editor with TextBox behavior.
    /// </summary>   
    public static new ITreeTableViewEditor TextBox
    {
      get { return s_textBox; }
    }

    #endregion

    #region private members
    private int _iMin;
    private int _iMax;
    private static ITreeTableViewEditor s_textBox = new TextBoxTreeTableViewEditor();
    #endregion
  }
  #endregion


  #region class CheckBoxTreeTableViewEditor

  /// <summary>
  /// Editor based on the <b>CheckBox</b> control.
  /// </summary>
  public class CheckBoxTreeTableViewEditor : ITreeTableViewEditor
  {
    #region ITreeTableVEditor Member

    /// <override></override>
    public Control BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
    {
      // In this case we don't want any edit control (neither text box nor control needed)
      Control control = new TextBox();
      // Empty bounds keep the placeholder control invisible, because the toggle needs no visible
      // editor.
      control.Bounds = System.Drawing.Rectangle.Empty;
      control.Tag = node.CellValues[nColumnIndex]; // CellValue holds the current state
      // Reporting the edit as complete lets the view call AcceptEdit at once, so one click flips
      // the value.
      bEditComplete = true;		// edit is done inside method BeginEdit
      return control;
    }

    /// <override></override>
    public object AcceptEdit(ITreeTableViewNode node, Control control)
    {
      if (control.Tag is System.Boolean)
      {
        // The state captured in BeginEdit is inverted, so the result is always the opposite of the
        // value shown when editing began.
        return !(bool)control.Tag;  // invert
      }
      else if (control.Tag is System.Windows.Forms.VisualStyles.CheckBoxState)
      {
        // Hot and pressed states are only visual variants. Each maps to the plain opposite state,
        // and a mixed state becomes checked.
        switch ((System.Windows.Forms.VisualStyles.CheckBoxState)control.Tag)
        {
          // invert
          case System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal:
          case System.Windows.Forms.VisualStyles.CheckBoxState.CheckedHot:
          case System.Windows.Forms.VisualStyles.CheckBoxState.CheckedPressed: return System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal;
          case System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal:
          case System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedHot:
          case System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedPressed: return System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal;
          case System.Windows.Forms.VisualStyles.CheckBoxState.MixedNormal:
          case System.Windows.Forms.VisualStyles.CheckBoxState.MixedHot:
          case System.Windows.Forms.VisualStyles.CheckBoxState.MixedPressed: return System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal;
        }
      }
      // Any other cell value type produces no new value.
      return null;
    }

    /// <override></override>
    public virtual bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex)
    {
      // Returning true lets a single click toggle the value without first selecting the cell.
      return true;
    }
    #endregion

    /// <summary>
    /// A read-only editor with CheckBox behavior.
    /// </summary>   
    public static ITreeTableViewEditor CheckBox
    {
      get { return s_checkBox; }
    }

    private static ITreeTableViewEditor s_checkBox = new CheckBoxTreeTableViewEditor();
  }
  #endregion

  #region class FixedChoiceTreeTableViewEditor

  /// <summary>
  /// Edit a node by displaying a combo box with fixed items. If there are no items, the node cannot be edited.
  /// </summary>
  public class FixedChoiceTreeTableViewEditor : ITreeTableViewEditor
  {
    #region Methods

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="FixedChoiceTreeTableViewEditor"/> class with specified items.
    /// </summary>
    /// <param name="items">Collection containing the items to display.</param>
    public FixedChoiceTreeTableViewEditor(System.Collections.ICollection items)
    {
      // The items are copied at construction, so later changes to the caller's collection are not
      // reflected in the list.
      _items.Capacity = items.Count;
      foreach (object item in items)
        _items.Add(item);
    }
    #endregion

    /// <override></override>
    public Control BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
    {
      #region check parameter
      if (null == node)
        throw new ArgumentNullException("node");
      ITreeTableView view = node.View;
      if (null == view)
        throw new ArgumentException("The node is not associated with a view.");
      #endregion
      object oValue = node.CellValues[nColumnIndex];
      ComboBox combo = new ComboBox();
      combo.BackColor = view.BackColor;
      combo.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
      // DropDownList allows choosing only from the fixed items; free text cannot be entered.
      combo.DropDownStyle = ComboBoxStyle.DropDownList;
      combo.Font = view.Font;
      combo.ForeColor = view.ForeColor;
      combo.IntegralHeight = true;
      // Sorting stays off so each item's position matches its index in _items, because the cell
      // value is that index.
      combo.Sorted = false;
      foreach (object item in _items)
      {
        string stText = ConvertToString(item);
        combo.Items.Add(stText);
      }
      // The cell value must be a boxed int that is a valid index into the items. Any other type
      // makes the cast throw, and an out-of-range index is rejected by the combo box.
      combo.SelectedIndex = (int)oValue;
      return combo;
    }

    /// <override></override>
    public object AcceptEdit(ITreeTableViewNode node, Control control)
    {
      // The selected index is returned, not the item, to match the index stored in the cell.
      return ((System.Windows.Forms.ComboBox)control).SelectedIndex;
    }

    /// <override></override>
    public bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex)
    {
      return false;
    }

    /// <summary>
    /// Converts the specified value into a string (friendly to the end user).
    /// </summary>
    /// <remarks>
    /// This implementation tries to convert the value via the value type's 
    /// type converter, if existing.
    /// </remarks>
    /// <param name="value">A value</param>
    /// <returns>The string representation of the specfied value.</returns>
    protected virtual string ConvertToString(object value)
    {
      if (null != value)
      {
        ComponentModel.TypeConverter converter = ComponentModel.TypeDescriptor.GetConverter(value);
        if (null != converter && converter.CanConvertTo(typeof(string)))
          return converter.ConvertToString(value);
      }
      return null;
    }
    #endregion

    #region Fields

    private readonly PELTELOR.ElreVia.Utilities.LList<object> _items = new PELTELOR.ElreVia.Utilities.LList<object>();

    #endregion
  }
  #endregion

  #region class NodeIndexCellData

  /// <summary>
  /// Helper class that composes informations about a cell of an node.
  /// </summary>
  sealed class NodeIndexCellData
  {
    #region constructor
    /// <summary>
    /// This pairs a view node with a column so a button's Tag can carry both to its click handler.
    /// </summary>
    public NodeIndexCellData(ITreeTableViewNode node, int nModelColumnIndex)
    {
      _node = node;
      _nModelColumnIndex = nModelColumnIndex;
    }
    #endregion

    #region properties
    /// <summary>
    /// Gets the treeview node.
    /// </summary>
    /// <value>The treeview node.</value>
    public ITreeTableViewNode Node
    {
      get { return _node; }
    }

    /// <summary>
    /// Get the associated data model's column index.
    /// </summary>
    /// <value>The data model's column index.</value>
    public int ColumnIndex
    {
      get { return _nModelColumnIndex; }
    }
    #endregion

    #region fields
    private readonly ITreeTableViewNode _node;
    private readonly int _nModelColumnIndex;
    #endregion
  }

  #endregion

  #region class ColorFont

  /// <summary>
  /// This class represents a color with font that shall be used e.g. for the cell value
  /// of a <see cref="ColorTreeTableViewEditor"/>.
  /// </summary>
  public class ColorFont
  {
    #region constructor
    /// <summary>
    /// This only holds a color and a font together; no validation is done.
    /// </summary>
    public ColorFont(System.Drawing.Color color, System.Drawing.Font font)
    {
      _color = color;
      _font = font;
    }
    #endregion

    #region public properties
    /// <summary>
    /// Get or set the color.
    /// </summary>
    public System.Drawing.Color Color
    {
      get { return _color; }
      set { _color = value; }
    }

    /// <summary>
    /// Get or set the font.
    /// </summary>
    public System.Drawing.Font Font
    {
      get { return _font; }
      set { _font = value; }
    }

    #endregion
    #region private fields
    private System.Drawing.Color _color;
    private System.Drawing.Font _font;
    #endregion
  }

  #endregion

  #region class ColorTreeTableViewEditor

  /// <summary>
  /// Edit a node with type Color.
  /// </summary>
  public class ColorTreeTableViewEditor : ITreeTableViewEditor
  {
    #region constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="ColorTreeTableViewEditor"/> class.
    /// </summary>
    public ColorTreeTableViewEditor()
      : this(true)
    { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ColorTreeTableViewEditor"/> class with parameter bAllowAdditionalColors.
    /// </summary>
    public ColorTreeTableViewEditor(bool bAllowAdditionalColors)
    {
      // The other options keep their defaults, so empty colors are disallowed and the combo box is
      // used instead of the dialog.
      _bAllowAdditionalColors = bAllowAdditionalColors;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ColorTreeTableViewEditor"/> class with parameter bAllowAdditionalColors
    ///  and bAllowEmptyColor.
    /// </summary>
    public ColorTreeTableViewEditor(bool bAllowAdditionalColors, bool bAllowEmptyColor)
    {
      _bAllowAdditionalColors = bAllowAdditionalColors;
      _bAllowEmptyColor = bAllowEmptyColor;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ColorTreeTableViewEditor"/> class with parameter namedColors 
    /// and bAllowAdditionalColors
    /// </summary>
    /// <param name="namedColors">Item array containing the color names and color. First element 
    /// contains color name, second element contains color (Color). May be <b>null</b>.</param>
    /// <param name="bAllowAdditionalColors">True to allow additional colors by opening the colour dialog box.</param>
    public ColorTreeTableViewEditor(object[][] namedColors, bool bAllowAdditionalColors)
    {
      // When namedColors is not null, it takes precedence over the shared color list in BeginEdit.
      _namedColors = namedColors;
      _bAllowAdditionalColors = bAllowAdditionalColors;
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="ColorTreeTableViewEditor"/> class with parameter bAllowAdditionalColors
    /// and bAllowEmptyColor and bUseColorDialogImmediately.
    /// </summary>
    /// <param name="bAllowAdditionalColors">True to allow additional colors by opening the colour dialog box.</param>
    /// <param name="bAllowEmptyColor">True to allow empty color.</param>
    /// <param name="bUseColorDialogImmediately">True to use the color dialog instead of the combobox.</param>
    public ColorTreeTableViewEditor(bool bAllowAdditionalColors, bool bAllowEmptyColor, bool bUseColorDialogImmediately)
    {
      _bAllowAdditionalColors = bAllowAdditionalColors;
      _bAllowEmptyColor = bAllowEmptyColor;
      _bUseColorDialogImmediately = bUseColorDialogImmediately;
    }
    #endregion

    #region public properties
    /// <summary>
    /// The color list.
    /// </summary>
    public System.Drawing.Color[] Colors
    {
      get { return s_colors; }
      set
      {
        // The list is static, so setting it affects every instance of this editor, not only this
        // one.
        s_colors = value;
        // Supplying a color list switches this instance back from dialog mode to the picker.
        _bUseColorDialogImmediately = false;
      }
    }

    /// <summary>
    /// The custom colors shown in the color dialog box. If null, no custom colors are shown.
    /// </summary>
    public int[] CustomColors
    {
      // This is static, so the custom colors are shared by all instances and updated after each
      // dialog closes.
      get { return s_CustomColors; }
      set { s_CustomColors = value; }
    }
    #endregion

    /// <override></override>
    public virtual Control BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
    {
      #region check parameter
      if (null == node)
        throw new ArgumentNullException("node");
      ITreeTableView view = node.View;
      if (null == view)
        throw new ArgumentException("The node is not associated with a view.");
      #endregion
      NodeIndexCellData data = new NodeIndexCellData(node, nColumnIndex);
      // In dialog mode the change is applied directly to the model, so no edit control is
      // returned.
      if (_bUseColorDialogImmediately)
      {
        ShowColorDialog(view, data);
        return null;
      }
      HorizontalAlignment align = view.Columns2[nColumnIndex].TextAlign;

      System.Drawing.Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);

      System.Windows.Forms.Panel panel = new System.Windows.Forms.Panel();
      PELTELOR.ElreVia.Controls.Controls.ColorPicker cpicker;
      // Picker sources are tried in this order: named colors, then the shared list, then
      // empty-color support, then the default picker.
      if (_namedColors != null)
        cpicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker(_namedColors, _bAllowAdditionalColors);
      else if (s_colors != null)
        cpicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker(s_colors);
      else if (_bAllowEmptyColor == true)
        cpicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker(true, _bAllowEmptyColor);
      else
        cpicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
      // The button's width scales with the font size. For example, a 9 pt font gives a 27-pixel
      // button.
      int iBtnWidth = (int)(view.Font.SizeInPoints * 3);
      bounds.Height = bounds.Height + 2;
      panel.Bounds = bounds;
      System.Windows.Forms.Button btn = null;

      // no color shown in treeview
      if (s_colors == null)
      {
        btn = new System.Windows.Forms.Button();
        //customize
        btn.Text = "...";
        btn.FlatStyle = FlatStyle.System;
        btn.Size = new System.Drawing.Size(iBtnWidth, bounds.Height);
        btn.Location = new System.Drawing.Point(bounds.Width - iBtnWidth, 0);
        btn.Font = view.Font;
        btn.Tag = data;
        btn.Click += new EventHandler(OnButtonClick);
        bounds.Width = bounds.Width - iBtnWidth;
      }
      // The picker is positioned inside the panel, so its location is reset to the panel's origin.
      bounds.Location = System.Drawing.Point.Empty;
      cpicker.Bounds = bounds;
      object oValue = node.CellValues[nColumnIndex];
      if (oValue is System.Drawing.Color)
      {
        System.Drawing.Color col = (System.Drawing.Color)oValue;
        // The alpha channel is dropped so the picker receives a fully opaque color.
        System.Drawing.Color colOpaque = System.Drawing.Color.FromArgb(col.R, col.G, col.B);
        cpicker.Color = colOpaque;
      }
      else if (PELTELOR.ElreVia.Controls.Controls.NamedColorHelper.IsNamedColor(oValue))
        cpicker.SelectedNamedColor = (object[])oValue;
      // The value's type is recorded here, though AcceptEdit reads only the picker itself.
      cpicker.Tag = (null != oValue) ? oValue.GetType() : null;
      panel.Controls.Add(cpicker);
      if (s_colors == null)
        panel.Controls.Add(btn);
      // The picker must be the panel's first child, because AcceptEdit reads Controls[0].
      return panel;
    }

    internal void OnButtonClick(object sender, System.EventArgs e)
    {
      // The button's Tag holds the node and column set in BeginEdit. Without it the click does
      // nothing.
      NodeIndexCellData data = (sender as System.Windows.Forms.Button).Tag as NodeIndexCellData;
      if (null != data)
      {
        System.Windows.Forms.ColorDialog dlg = new System.Windows.Forms.ColorDialog();
        // The previously chosen custom colors are restored so they persist across dialogs.
        if (null != s_CustomColors)
        {
          dlg.CustomColors = s_CustomColors;
        }
        ITreeTableView view = data.Node.View;
        if (null == view)
          throw new ArgumentException("The node is not associated with a view.");
        // The model node is looked up before EndEdit, so the new value can still be written after
        // the in-place editor is closed.
        ITreeTableNode modelNode = view.GetModelNode(data.Node);
        if (null == modelNode)
          throw new ArgumentException("The node is not associated to a model node.");

        if (data.Node.CellValues[data.ColumnIndex] is System.Drawing.Color)
        {
          dlg.Color = (System.Drawing.Color)data.Node.CellValues[data.ColumnIndex];
        }
        else if (PELTELOR.ElreVia.Controls.Controls.NamedColorHelper.IsNamedColor(data.Node.CellValues[data.ColumnIndex]))
        {
          dlg.Color = PELTELOR.ElreVia.Controls.Controls.NamedColorHelper.GetColor((object[])data.Node.CellValues[data.ColumnIndex]);
        }

        // The in-place edit is ended before the modal dialog opens, so the picker panel does not
        // stay active behind it.
        data.Node.EndEdit(data.ColumnIndex, true);

        System.Windows.Forms.DialogResult dlgResult = dlg.ShowDialog(view);
        // The custom colors are saved even when the dialog is cancelled.
        s_CustomColors = dlg.CustomColors;

        // The model is notified that the dialog closed, whatever the result, before any value is
        // written.
        if (modelNode is IPropertyNode5)
          ((IPropertyNode5)modelNode).OnDialogClosed();

        // Only OK writes the value, and it goes straight to the model node rather than through
        // AcceptEdit.
        if (dlgResult == System.Windows.Forms.DialogResult.OK)
        {
          modelNode.SetValue(data.ColumnIndex, dlg.Color);
        }
      }
    }

    /// <override></override>
    public virtual object AcceptEdit(ITreeTableViewNode node, Control control)
    {
      // In dialog mode the value is written by ShowColorDialog, so accepting the edit yields
      // nothing.
      if (_bUseColorDialogImmediately) return null;
      PELTELOR.ElreVia.Controls.Controls.ColorPicker pick = control.Controls[0] as PELTELOR.ElreVia.Controls.Controls.ColorPicker;
      if (null != pick)
      {
        // A named color is returned only when named colors are configured and one is selected;
        // otherwise the plain color is returned.
        if (_namedColors != null)
        {
          object[] namedColor = pick.SelectedNamedColor;
          if (namedColor != null)
            return namedColor;
        }
        return pick.Color;
      }
      return null;
    }

    /// <override></override>
    public virtual bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex)
    {
      return _bUseColorDialogImmediately;
    }

    #region static methods
    /// <summary>
    /// A read-only editor for colors.
    /// </summary>   
    public static ITreeTableViewEditor ColorEditor
    {
      get { return s_colorEditor; }
    }

    /// <summary>
    /// Displays the color dialog box (in custom mode with predefined colors) and performs the change of the color.
    /// </summary>
    /// <param name="view">Treeview that uses this editor.</param>
    /// <param name="data">The <see cref="NodeIndexCellData"/>.</param>
    private static void ShowColorDialog(ITreeTableView view, NodeIndexCellData data)
    {
      System.Windows.Forms.ColorDialog dlg = new System.Windows.Forms.ColorDialog();
      if (null != s_CustomColors)
      {
        dlg.CustomColors = s_CustomColors;
      }
      // The model node must exist, because the chosen color is written to it rather than returned.
      ITreeTableNode modelNode = view.GetModelNode(data.Node);
      if (null == modelNode)
        throw new ArgumentException("The node is not associated to a model node.");

      if (data.Node.CellValues[data.ColumnIndex] is System.Drawing.Color)
      {
        dlg.Color = (System.Drawing.Color)data.Node.CellValues[data.ColumnIndex];
      }
      else if (PELTELOR.ElreVia.Controls.Controls.NamedColorHelper.IsNamedColor(data.Node.CellValues[data.ColumnIndex]))
      {
        dlg.Color = PELTELOR.ElreVia.Controls.Controls.NamedColorHelper.GetColor((object[])data.Node.CellValues[data.ColumnIndex]);
      }

      // The edit is ended first, so the view is not left in edit mode while the modal dialog is
      // open.
      data.Node.EndEdit(data.ColumnIndex, true);

      System.Windows.Forms.DialogResult dlgResult = dlg.ShowDialog(view);
      // The custom colors are kept for the next dialog even if this one was cancelled.
      s_CustomColors = dlg.CustomColors;

      if (modelNode is IPropertyNode5)
        ((IPropertyNode5)modelNode).OnDialogClosed();

      if (dlgResult == System.Windows.Forms.DialogResult.OK)
      {
        // The dialog always yields a plain Color, even when the cell previously held a named
        // color.
        modelNode.SetValue(data.ColumnIndex, dlg.Color);
      }
    }
    #endregion

    #region private members
    private static System.Drawing.Color[] s_colors;
    private readonly object[][] _namedColors;
    private static int[] s_CustomColors;
    private readonly bool _bAllowEmptyColor;
    private readonly bool _bAllowAdditionalColors;
    /// <summary>
    /// The shared default editor uses additional colors, disallows empty colors and uses the combo
    /// box instead of the dialog.
    /// </summary>
    private static ColorTreeTableViewEditor s_colorEditor = new ColorTreeTableViewEditor();
    private bool _bUseColorDialogImmediately;
    #endregion

    #region internal methods
    internal object[][] NamedColors
    {
      get { return _namedColors; }
    }

    internal bool UseColorDialogImmediately
    {
      get { return _bUseColorDialogImmediately; }
    }

    internal bool AllowEmptyColor
    {
      get { return _bAllowEmptyColor; }
    }

    internal bool AllowAdditionalColors
    {
      get { return _bAllowAdditionalColors; }
    }
    #endregion
  }
  #endregion
}
