/*
 * Represents one row of the trend wizard table. It is a leaf root node that holds its selected
 * flag, a fixed control element kind, its label, instance name, element type and location, plus
 * the locations allowed for it. The view reads and writes cells by column index through GetValue,
 * IsEditable and SetValue. Each SetValue first refreshes the view through the owning model and
 * then raises the wizard change event, which the controller answers by revalidating. The
 * controller reads the typed internal properties when validating and when building generation
 * infos.
 */
using System;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trend
{
  internal sealed class TrendWizardTreeTableNode : ITreeTableNode
  {
    /// <summary>
    /// These indices must match the column order added in the TrendWizardTreeTableModel
    /// constructor.
    /// </summary>
    internal const int COLIDX_SELECTED        = 0;
    private   const int COLIDX_CONTROL_ELEMENT = 1;
    private   const int COLIDX_LOCATION        = 2;
    private   const int COLIDX_VISU_ELEMENT     = 3;
    private   const int COLIDX_INSTANCE_NAME = 4;

    private readonly TrendWizardTreeTableModel		_owningModel = null;
    /// <summary>
    /// Rows start out selected.
    /// </summary>
    private bool                      	 	      	    	_bSelected             = true;

    private readonly TrendControlElement			    	_trendControlElement   = TrendControlElement.DateRangeSelector;
    private String                                		    	_stControlElementDescription = null;
    private String                                  	    	_stInstanceName        = null;
    private VisualElementDescription 	            		    	_visuElement           = null;
    private AttachedElementLocationDescription  	    	_location              = null;
    private readonly AttachedElementLocationDescription[]	    	_possibleLocations     = null;

    internal TrendWizardTreeTableNode( TrendWizardTreeTableModel	owningModel
				 , TrendControlElement		trendControlElement
                                 , String                       stControlElementDescription
                                 , String                       stInstanceName
                                 , VisualElementDescription     visuElement		// defaults
                                 , AttachedElementLocationDescription     	location
				 , AttachedElementLocationDescription[]  	possibleLocations )
    {
      _owningModel  = owningModel;
      _trendControlElement = trendControlElement;
      _stControlElementDescription = stControlElementDescription;
      _stInstanceName = stInstanceName;
      _visuElement = visuElement;
      _location = location;
      _possibleLocations = possibleLocations;
    }

    /// <summary>
    /// Set on the zoom group row so that an empty instance name passes validation.
    /// </summary>
    public bool NoInstanceAllowed { get; set; }

    public AttachedElementLocationDescription[] PossibleLocations
    {
      get { return _possibleLocations; }
    }

    /// <summary>
    /// Rows are root nodes, so the index is taken from the owning model's sentinel.
    /// </summary>
    public int GetIndex( ITreeTableNode node )
    {
      return _owningModel.Sentinel.GetIndex( node ); // root node always within model's list
    }

    /// <summary>
    /// An unknown column index yields an empty string.
    /// </summary>
    public Object GetValue( int nColumnIndex )
    {
      Object result = String.Empty;
      switch( nColumnIndex )
      {
        case COLIDX_SELECTED: result = _bSelected; break;
	case COLIDX_CONTROL_ELEMENT: result = _stControlElementDescription; break;
        case COLIDX_LOCATION  : result = _location;  break;
        case COLIDX_VISU_ELEMENT : result = _visuElement; break;
        case COLIDX_INSTANCE_NAME: result = _stInstanceName; break;
      }
      return result;
    }

    /// <summary>
    /// Location and instance name are locked while the row is unchecked. The element type stays
    /// editable, and the control element label never is. Unknown columns are not editable.
    /// </summary>
    public bool IsEditable( int nColumnIndex )
    {
      bool bEditable = false;
      switch( nColumnIndex )
      {
        case COLIDX_SELECTED: bEditable = true; break;
        case COLIDX_CONTROL_ELEMENT: bEditable = false; break;
        case COLIDX_LOCATION: case COLIDX_INSTANCE_NAME: bEditable = _bSelected; break;
        case COLIDX_VISU_ELEMENT : bEditable = true; break;
      }
      return bEditable;
    }

    /// <summary>
    /// value must be of the column's type (for example a bool for column 0), or the cast throws.
    /// Both notifications run even for an unknown column: the view is refreshed first, then the
    /// controller revalidates.
    /// </summary>
    public void SetValue( int nColumnIndex, Object value )
    {
      switch( nColumnIndex )
      {
        case COLIDX_SELECTED  : _bSelected  = (bool)value;  break;
        case COLIDX_CONTROL_ELEMENT : _stControlElementDescription = (String)value; break;
        case COLIDX_LOCATION  : _location  = (AttachedElementLocationDescription)value;	break;
        case COLIDX_VISU_ELEMENT : _visuElement = (VisualElementDescription)value; break;
        case COLIDX_INSTANCE_NAME: _stInstanceName = (String)value; break;
      }
      _owningModel.RaiseChanged( this );
      _owningModel.RaiseTrendWizardChanged();
    }

    public int ChildCount
    {
      get { return 0; }
    }

    public ITreeTableNode GetChild( int nIndex )
    {
      return null; // no children
    }

    /// <summary>
    /// Rows are always leaves, so EditableNodes returns them directly instead of descending into
    /// them.
    /// </summary>
    public bool HasChildren
    {
      get { return false; } // no children
    }
    
    public ITreeTableNode Parent
    {
      get { return null; } // no parent
    }

    public void SwapChildren( int nIndex1, int nIndex2 )
    {
      // no child nodes
    }

    internal bool Selected
    {
      get { return _bSelected; }
    }

    internal TrendControlElement TrendControlElement
    {
      get { return _trendControlElement; }
    }

    internal String InstanceName
    {
      get { return _stInstanceName; }
    }

    /// <summary>
    /// Unwraps the description, so a location description must be set. The controller always passes
    /// one.
    /// </summary>
    internal AttachedElementLocation Location
    {
      get { return _location.Location; }
    }

    internal VisualElementDescription VisuElement
    {
      get { return _visuElement; }
    }
  }
}
