/*
 * Table model behind the trend wizard's tree table, with five columns: checkbox, control element,
 * location, element type and instance name. The location and element-type editors are given this
 * model and call back into GetPossibleLocations and GetPossibleVisualElements to fill their combo
 * boxes. The controller adds the rows as root nodes. Edits to a node come back through
 * RaiseChanged, which updates the views, and RaiseTrendWizardChanged, which lets the controller
 * revalidate.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trend
{
  public sealed class TrendWizardTreeTableModel : AbstractTreeTableModel, IElementLocationProvider, IVisualElementDescriptionProvider
  {
    /// <summary>
    /// Label renderer that never reports a width below its minimum and greys out rows. Nodes with
    /// children get a light gray background, and leaf rows whose checkbox cell is false get dark
    /// gray text.
    /// </summary>
    private sealed class MinimumWidthLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
      private int		_iMinWidth;

      internal MinimumWidthLabelTreeTableViewRenderer( int iMinWidth ) : base( false )
      {
	_iMinWidth = iMinWidth;
      }

      /// <summary>
      /// With a minimum of 110, a base width of 80 gives 110, while a base width of 130 gives 130.
      /// </summary>
      public override int GetPreferredWidth( TreeTableViewNode node, int nColumnIndex, Graphics g )
      {
	int iBase = base.GetPreferredWidth( node, nColumnIndex, g );
	if ( _iMinWidth < iBase )
	{
	  return iBase;
	}
	return _iMinWidth;
      }

      protected override Brush GetForeColorBrush( TreeTableViewNode node, int nColumnIndex )
      {
	if ( 0 < node.GetNodeCount( true ) )
	{
	  return base.GetForeColorBrush( node, nColumnIndex );
	}
	else
	{
	  // Requires the first cell value to be a bool, as the checkbox column provides.
	  if ( false == (bool)(node.CellValues[0]) )
	  {
	    return new SolidBrush( Color.DarkGray );
	  }
	  else
	  {
	    return base.GetForeColorBrush( node, nColumnIndex );
	  }
	}
      }
      
      protected override Brush GetBackColorBrush( TreeTableViewNode node, int nColumnIndex )
      {
	if ( 0 < node.GetNodeCount( true ) )
	{
	  return new SolidBrush( Color.LightGray );
	}
	else
	{
	  return base.GetBackColorBrush( node, nColumnIndex );
	}
      }
    }

    /// <summary>
    /// Nodes with children get a plain light gray cell instead of a checkbox; leaf rows are drawn
    /// by the base checkbox renderer.
    /// </summary>
    internal sealed class LeafNodeCheckBoxTreeTableViewRenderer : CheckBoxTreeTableViewRenderer
    {
      public override void DrawCell( TreeTableViewNode node, int nColumnIndex, Graphics g )
      {
	if ( 0 < node.GetNodeCount( true ) )
	{
	  Rectangle rectCell = node.GetBounds( nColumnIndex, CellBoundsPortion.EntireCell );
	  using ( Brush br = new SolidBrush( Color.LightGray ) )
	  {
	    g.FillRectangle( br, rectCell );
	  }
	}
	else
	{
	  base.DrawCell( node, nColumnIndex, g );
	}
      }
    }

    internal delegate void TrendWizardEventHandler();

    /// <summary>
    /// Element-type combo items, built once in the constructor. The same list instances are
    /// returned on every request.
    /// </summary>
    private List<IconComboBoxItem>	_lstElementsDateRangeSelector;
    private List<IconComboBoxItem>	_lstElementsTimeSelector;
    private List<IconComboBoxItem>	_lstElementsLegendDisplayer;

    /// <summary>
    /// Wraps each location description as a combo item showing its display name and icon and
    /// carrying the description itself, in array order.
    /// </summary>
    private static List<IconComboBoxItem> CreateIconComboBoxItemList( AttachedElementLocationDescription[] possibleLocations )
    {
      List<IconComboBoxItem> lst = new List<IconComboBoxItem>();
      for( int i = 0 ; i < possibleLocations.Length ; i++ )
      {
	lst.Add( new IconComboBoxItem( possibleLocations[i].DisplayName, possibleLocations[i].Icon, possibleLocations[i] ) );
      }
      return lst;
    }

    private static List<IconComboBoxItem> CreateIconComboBoxItemList( ICollection<VisualElementDescription> possibleElements )
    {
      List<IconComboBoxItem> lst = new List<IconComboBoxItem>();
      foreach( VisualElementDescription desc in possibleElements )
      {
	lst.Add( new IconComboBoxItem( desc.DisplayName, desc.Icon, desc ) );
      }
      return lst;
    }

    internal TrendWizardTreeTableModel( ICollection<VisualElementDescription> possibleDateRangeSelectorElements
			              , ICollection<VisualElementDescription> possibleTimeSelectorElements
			              , ICollection<VisualElementDescription> possibleLegendDisplayerElements )
    {
      _lstElementsDateRangeSelector    = CreateIconComboBoxItemList( possibleDateRangeSelectorElements );
      _lstElementsTimeSelector         = CreateIconComboBoxItemList( possibleTimeSelectorElements      );
      _lstElementsLegendDisplayer = CreateIconComboBoxItemList( possibleLegendDisplayerElements   );

      // The order of these columns must match the COLIDX constants in TrendWizardTreeTableNode,
      // since cell values are read and stored by column index.
      base.UnderlyingModel.AddColumn( " "                                             , HorizontalAlignment.Center, new LeafNodeCheckBoxTreeTableViewRenderer(), CheckBoxTreeTableViewEditor.CheckBox   , true  ); // first column is a checkbox
      base.UnderlyingModel.AddColumn( Strings.TrendWizardControlElementColumn_Title   , HorizontalAlignment.Left  , new MinimumWidthLabelTreeTableViewRenderer(110), TextBoxTreeTableViewEditor.TextBox   , false ); // no editor
      base.UnderlyingModel.AddColumn( Strings.TrendWizardLocationColumn_Title         , HorizontalAlignment.Left  , new IconSupportingDescriptionTreeTableViewRenderer( 170, 0 ), new AttachedElementLocationComboBoxTreeTableViewEditor( this ), true  ); // with editor
      base.UnderlyingModel.AddColumn( Strings.TrendWizardTypeOfElementToInsertColumn_Title, HorizontalAlignment.Left  , new IconSupportingDescriptionTreeTableViewRenderer( 170, 0 ), new VisualElementDescriptionComboBoxTreeTableViewEditor( this ), true  ); // with editor
      base.UnderlyingModel.AddColumn( Strings.TrendWizardInstanceNameColumn_Title     , HorizontalAlignment.Left  , new MinimumWidthLabelTreeTableViewRenderer(170), TextBoxTreeTableViewEditor.TextBox   , true  ); // with editor
    }

    internal void AddNode( TrendWizardTreeTableNode node )
    {
      base.UnderlyingModel.AddRootNode( node );
    }

    /// <summary>
    /// Flattens the rows: each root node with children contributes its children in order, and each
    /// childless root contributes itself. The wizard's own nodes report no children, so this yields
    /// the root rows in insertion order.
    /// </summary>
    internal TrendWizardTreeTableNode[] EditableNodes
    {
      get
      {
	List<TrendWizardTreeTableNode> lst = new List<TrendWizardTreeTableNode>();
	int nBranches = base.UnderlyingModel.Sentinel.ChildCount;
	for ( int i = 0 ; i < nBranches ; i++ )
	{
	  TrendWizardTreeTableNode element = (TrendWizardTreeTableNode)base.UnderlyingModel.Sentinel.GetChild( i );
	  if ( element.HasChildren )
	  {
	    int nChildren = element.ChildCount;
	    for ( int j = 0 ; j < nChildren ; j++ )
	    {
	      TrendWizardTreeTableNode contents = (TrendWizardTreeTableNode)element.GetChild( j );
	      lst.Add( contents );
	    }
	  }
	  else
	  {
	    lst.Add( element );
	  }
	}
	return lst.ToArray();
      }
    }

    /// <summary>
    /// Tells the views that this node changed, passing its index among the sentinel's children.
    /// </summary>
    internal void RaiseChanged( TrendWizardTreeTableNode node )
    {
      base.RaiseChanged( new TreeTableModelEventArgs( base.Sentinel
						    , base.Sentinel.GetIndex( node )
						    , node ) );
    }

    /// <summary>
    /// Raised after every cell edit. The controller subscribes to it to rerun validation.
    /// </summary>
    internal event TrendWizardEventHandler TrendWizardChanged; // listener = wizard, window

    internal void RaiseTrendWizardChanged()
    {
      if( null != TrendWizardChanged )
      {
	TrendWizardChanged();
      }
    }

    /// <summary>
    /// Builds a fresh item list from the model node behind the view node, so each row offers only
    /// its own allowed locations. Assumes the model node is a TrendWizardTreeTableNode.
    /// </summary>
    public List<IconComboBoxItem> GetPossibleLocations( TreeTableViewNode node )
    {
      TrendWizardTreeTableNode internalNode = node.View.GetModelNode( node ) as TrendWizardTreeTableNode;
      return CreateIconComboBoxItemList( internalNode.PossibleLocations );
    }

    /// <summary>
    /// Returns the shared list for the row's control element. The zoom group has no case here, so
    /// null is returned for it.
    /// </summary>
    public List<IconComboBoxItem> GetPossibleVisualElements( TreeTableViewNode node )
    {
      TrendWizardTreeTableNode internalNode = node.View.GetModelNode( node ) as TrendWizardTreeTableNode;

      List<IconComboBoxItem> lstOfIconComboBoxItems = null;

      switch( internalNode.TrendControlElement )
      {
	case TrendControlElement.DateRangeSelector:
	  lstOfIconComboBoxItems = _lstElementsDateRangeSelector;
	  break;
	case TrendControlElement.TimeSelector:
	  lstOfIconComboBoxItems = _lstElementsTimeSelector;
	  break;
	case TrendControlElement.LegendDisplayer:
	  lstOfIconComboBoxItems = _lstElementsLegendDisplayer;
	  break;
      }

      return lstOfIconComboBoxItems;
    }
  }
}
