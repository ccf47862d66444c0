/*
 * Drives the trend wizard dialog. Initialize looks at a trend on a visu and decides which rows to
 * offer: date range selector, time selector, legend and zoom group. For each row it picks a
 * default element type, instance name and location, reusing the position of elements already on
 * the visu, and hands the resulting table model to the model listener. Every cell edit raises the
 * table's change event, which reruns Validate to set the error text and the OK state. Ok then
 * turns the selected rows into generation infos. Initialize must run before Ok, because it creates
 * both the table model and the set of existing elements.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trend
{
  internal sealed class TrendWizardController : ITrendWizardViewListener
  {
    private TrendWizardTreeTableModel		_tableModel = null;
    /// <summary>
    /// Control elements whose instance name already names an element on the visu at an allowed
    /// location. Only membership matters and the values stay null. Ok uses this set to mark those
    /// rows as not to be inserted.
    /// </summary>
    private Dictionary<TrendControlElement, Object>	_htAlreadyExistingElements = null;
    private readonly ITrendWizardModelListener	_trendWizardModelListener = null;

    internal TrendWizardController( ITrendWizardModelListener trendWizardModelListener )
    {
      _trendWizardModelListener = trendWizardModelListener;
    }

    /// <summary>
    /// Finds the element with the given instance name among all elements of the visu and wraps it
    /// in a creator from the factory. Returns null if no element has that name. The index returned
    /// by FindVisualElem is not used.
    /// </summary>
    internal static IVisualElemCreator GetVisualElemCreator( IVisualElemList allVisualElemsOfVisu, IVisualElemCreatorFactory visualElemCreatorFactory, String stElementInstanceName )
    {
      IVisualElemCreator result = null;
      int iIndex = 0;
      IVisualElem visuElem = AbstractWizardCommand.FindVisualElem( allVisualElemsOfVisu, stElementInstanceName, out iIndex );
      if ( null != visuElem )
      {
	result = visualElemCreatorFactory.CreateInstance( visuElem );
      }
      return result;
    }

    /// <summary>
    /// Looks only at selected rows and reports at most one message. The checks below run in a fixed
    /// order, and each is skipped once an earlier one has failed, so overlap wins over undefined
    /// location, then empty name, then duplicate name. With no row selected, OK is disabled and a
    /// null error is passed. A missing date range selector is only a warning: its text is shown but
    /// OK stays enabled.
    /// </summary>
    private void Validate()
    {
      TrendWizardTreeTableNode[] editableNodes = _tableModel.EditableNodes;
      bool bOneSelected = false;
      bool bDateRangeSelectorFound = false;
      bool bZeroLocationFound = false;
      bool bEmptyInstanceNamesFound = false;
      bool bDuplicateInstanceNamesFound = false;
      // Used as a set to find duplicates. The default string comparer is ordinal and
      // case-sensitive, so "Legend" and "legend" count as different names.
      Dictionary<String, Object> htInstanceNames = new Dictionary<String, Object>();
      String stError = null;
      List<AttachedElementLocation> lstLocationsOfSelectedElements = new List<AttachedElementLocation>();

      for ( int i = 0; i < editableNodes.Length; i++ )
      {
	if ( editableNodes[i].Selected )
	{
	  bOneSelected = true;
	  lstLocationsOfSelectedElements.Add( editableNodes[i].Location );
	  if ( TrendControlElement.DateRangeSelector == editableNodes[i].TrendControlElement )
	  {
	    bDateRangeSelectorFound = true;
	  }

	  if ( AttachedElementLocation.Undefined == editableNodes[i].Location )
	  {
	    bZeroLocationFound = true;
	  }

	  // instance name
	  if ( String.IsNullOrEmpty( editableNodes[i].InstanceName ) )
	  {
	    if( ! editableNodes[i].NoInstanceAllowed )
	    {
	      bEmptyInstanceNamesFound = true;
	    }
	  }
	  else
	  {
	    // Dictionary.Add throws ArgumentException when the key is already present. For example, if
	    // two selected rows are both named Trend0Legend, the second one sets the duplicate flag.
	    try
	    {
	      htInstanceNames.Add( editableNodes[i].InstanceName, null );
	    }
	    catch( ArgumentException )
	    {
	      bDuplicateInstanceNamesFound = true;
	    }
	  }
	}
      }

      bool bOk = bOneSelected;

      // overlapping control elements?
      if ( bOk && AttachedElementLocationHelper.IsOverlapping( lstLocationsOfSelectedElements ) )
      {
	stError = Strings.OverlappingLocations_Error;
	bOk = false;
      }

      // no locations found?
      if ( bOk && bZeroLocationFound )
      {
	stError = Strings.UndefinedLocation_Error;
	bOk = false;
      }

      if ( bOk && bEmptyInstanceNamesFound )
      {
	stError = Strings.EmptyInstanceNameFound_Error;
	bOk = false;
      }

      if ( bOk && bDuplicateInstanceNamesFound )
      {
	stError = Strings.DuplicateInstanceNameFound_Error;
	bOk = false;
      }

      if ( bOk && ( ! bDateRangeSelectorFound ) )
      {
	stError = Strings.NoDateRangeSelector_Warning;
      }

      // Both calls run on every validation, so any earlier error is replaced. It is cleared with
      // null when all checks pass and a date range selector is selected.
      _trendWizardModelListener.ShowError( stError );
      _trendWizardModelListener.SetOkEnabled( bOk );
    }

    private void OnTableModelChanged()
    {
      // check for errors, set ok enabled accordingly
      Validate();
    }

    /// <summary>
    /// Works out where an existing element sits relative to the trend. The element's rectangle is
    /// compared with trendPosition to guess a location, and the guess is then looked up among the
    /// locations allowed for this row. Returns null when the element is missing or has no
    /// rectangular creator; otherwise it returns whatever FindLocation yields, and a null from
    /// there is treated by the caller as not found.
    /// </summary>
    private AttachedElementLocationDescription DetermineExistingLocation( IVisualElemList allVisualElemsOfVisu, IVisualElemCreatorFactory visualElemCreatorFactory, String stElementInstanceName, Rectangle trendPosition, AttachedElementLocationDescription[] possibleElementLocations )
    {
      AttachedElementLocationDescription result = null;
      IVisualElemCreator visuElemCreator = GetVisualElemCreator( allVisualElemsOfVisu, visualElemCreatorFactory, stElementInstanceName );
      if ( null != visuElemCreator )
      {
	ISimpleRectangularElementCreator rectFbCreator = visuElemCreator as ISimpleRectangularElementCreator;
	if( null != rectFbCreator )
	{
	  Rectangle rectElementPosition = rectFbCreator.Position;
	  AttachedElementLocation possibleLocationGuess = AttachedElementLocationHelper.DetermineLocation( trendPosition, rectElementPosition );
	  result = AttachedElementLocationHelper.FindLocation( possibleLocationGuess, possibleElementLocations );
	}
      }
      return result;
    }

    /// <summary>
    /// Picks the description whose IEC type name matches stFbName, ignoring case, or else the first
    /// one in enumeration order. Returns null only for a null or empty collection. For example,
    /// with types A and B, "b" gives B and "C" gives A.
    /// </summary>
    private VisualElementDescription FindVisualElementDescription( ICollection<VisualElementDescription> possibleElements, String stFbName )
    {
      if ( ( null == possibleElements ) || ( 0 == possibleElements.Count ) )
      {
	return null;
      }
      bool bFirst = true;
      VisualElementDescription result = null;

      foreach ( VisualElementDescription desc in possibleElements )
      {
	if ( bFirst )
	{
	  result = desc;
	  bFirst = false;
	}
	if ( desc.IECTypeName.Equals( stFbName, StringComparison.OrdinalIgnoreCase ) )
	{
	  return desc;
	}
      }
      return result; // fall back to the first one, if the desired fb could not be found
    }

    /// <summary>
    /// Builds the wizard state for the trend at iIndexOfTrendWithinAllTrends, whose bounds are
    /// trendPosition. Calling it again replaces the table model and the set of existing elements.
    /// </summary>
    public void Initialize( TrendControlElements trendControlElements, int iIndexOfTrendWithinAllTrends, IVisualElemList allVisualElemsOfVisu, IVisualElemCreatorFactory visualElemCreatorFactory, Rectangle trendPosition )
    {
      _htAlreadyExistingElements = new Dictionary<TrendControlElement, Object>();
      // Each description is created once and shared, so the same objects serve both as defaults
      // and as entries of the allowed-location arrays below.
      AttachedElementLocationDescription nearButNotPossible       = AttachedElementLocationDescription.CreateInstance( AttachedElementLocation.Above        );
      AttachedElementLocationDescription bottomAligned            = AttachedElementLocationDescription.CreateInstance( AttachedElementLocation.Below        );
      AttachedElementLocationDescription upperLeft                = AttachedElementLocationDescription.CreateInstance( AttachedElementLocation.AboveLeftAligned  );
      AttachedElementLocationDescription upperRight               = AttachedElementLocationDescription.CreateInstance( AttachedElementLocation.AboveRightAligned );
      AttachedElementLocationDescription lowerLeft                = AttachedElementLocationDescription.CreateInstance( AttachedElementLocation.BelowLeftAligned  );
      AttachedElementLocationDescription lowerRight               = AttachedElementLocationDescription.CreateInstance( AttachedElementLocation.BelowRightAligned );
      AttachedElementLocationDescription leftSide                 = AttachedElementLocationDescription.CreateInstance( AttachedElementLocation.Left             );
      AttachedElementLocationDescription rightSideTopAligned      = AttachedElementLocationDescription.CreateInstance( AttachedElementLocation.Right            );

      AttachedElementLocationDescription[] possibleLocations = new AttachedElementLocationDescription[] { nearButNotPossible, bottomAligned };
      AttachedElementLocationDescription[] possibleElementLocations = new AttachedElementLocationDescription[] { upperLeft, upperRight, lowerLeft, lowerRight, leftSide, rightSideTopAligned };
      // The zoom group row can be placed at only one location.
      AttachedElementLocationDescription[] possibleElementLocationsWithNoInstanceAllowed = new AttachedElementLocationDescription[] { rightSideTopAligned }; // for zoom group
      AttachedElementLocationDescription defaultLocationDateRangeSelector = bottomAligned;
      AttachedElementLocationDescription defaultLocationTimeSelector      = upperLeft;
      AttachedElementLocationDescription defaultLocationLegendDisplayer   = upperRight;
      AttachedElementLocationDescription defaultLocationZoomGroup         = rightSideTopAligned;

      // Candidate element types are found by the interface they implement. The zoom group comes
      // from the special elements instead.
      ICollection<VisualElementDescription> possibleDateRangeSelectorElements = VisualElementDescription.GetVisualElementsImplementingInterface( "IDateRangeSelector" );
      ICollection<VisualElementDescription> possibleTimeSelectorElements      = VisualElementDescription.GetVisualElementsImplementingInterface( "ITimeSelector"      );
      ICollection<VisualElementDescription> possibleLegendDisplayerElements   = VisualElementDescription.GetVisualElementsImplementingInterface( "ILegendDisplayer"   );
      ICollection<VisualElementDescription> specialElements                   = VisualElementDescription.GetSpecialElements(); // Zoomgroup

      VisualElementDescription dateRangeSelector = FindVisualElementDescription( possibleDateRangeSelectorElements, trendControlElements.m_stDateRangeSelectorFbName );
      VisualElementDescription timeSelector      = FindVisualElementDescription( possibleTimeSelectorElements     , trendControlElements.m_stTimeSelectorFbName      );
      VisualElementDescription legendDisplayer   = FindVisualElementDescription( possibleLegendDisplayerElements  , trendControlElements.m_stLegendDisplayerFbName   );
      VisualElementDescription zoomGroup         = FindVisualElementDescription( specialElements                  , VisualElementDescription.ZOOMGRP_NAME            );

      // An empty name means the trend has no such element yet. A name is generated from the trend
      // index (index 2 gives Trend2DateRangeSelector) and the row keeps its default location.
      // Otherwise the named element is searched on the visu. Only if it sits at an allowed
      // location is it recorded as existing and its location used as the default. A name that
      // matches nothing is kept, and Ok will mark it for insertion.
      if ( String.IsNullOrEmpty( trendControlElements.m_stDateRangeSelectorInstanceName ) )
      {
	trendControlElements.m_stDateRangeSelectorInstanceName = String.Format( "Trend{0}DateRangeSelector", iIndexOfTrendWithinAllTrends );
      }
      else
      {
	AttachedElementLocationDescription location = DetermineExistingLocation( allVisualElemsOfVisu, visualElemCreatorFactory, trendControlElements.m_stDateRangeSelectorInstanceName, trendPosition, possibleLocations );
	if (location != null)
	{
	  _htAlreadyExistingElements.Add(TrendControlElement.DateRangeSelector, null);
	  defaultLocationDateRangeSelector = location;
	}
      }

      if ( String.IsNullOrEmpty( trendControlElements.m_stTimeSelectorInstanceName ) )
      {
	trendControlElements.m_stTimeSelectorInstanceName = String.Format( "Trend{0}TimeSelector", iIndexOfTrendWithinAllTrends );
      }
      else
      {
	// The time selector and legend share the wider location list, while the date range selector
	// above allows only the two positions in possibleLocations.
	AttachedElementLocationDescription location = DetermineExistingLocation( allVisualElemsOfVisu, visualElemCreatorFactory, trendControlElements.m_stTimeSelectorInstanceName, trendPosition, possibleElementLocations );
	if (location != null)
	{
	  _htAlreadyExistingElements.Add(TrendControlElement.TimeSelector, null);
	  defaultLocationTimeSelector = location;
	}
      }
      if ( String.IsNullOrEmpty( trendControlElements.m_stLegendDisplayerInstanceName ) )
      {
	trendControlElements.m_stLegendDisplayerInstanceName = String.Format( "Trend{0}Legend", iIndexOfTrendWithinAllTrends );
      }
      else
      {
	AttachedElementLocationDescription location = DetermineExistingLocation( allVisualElemsOfVisu, visualElemCreatorFactory, trendControlElements.m_stLegendDisplayerInstanceName, trendPosition, possibleElementLocations );
	if (location != null)
	{
	  _htAlreadyExistingElements.Add(TrendControlElement.LegendDisplayer, null);
	  defaultLocationLegendDisplayer = location;
	}
      }

      // The handler is attached before any rows are added, so later edits to any row rerun
      // Validate through OnTableModelChanged.
      _tableModel = new TrendWizardTreeTableModel( possibleDateRangeSelectorElements, possibleTimeSelectorElements, possibleLegendDisplayerElements );
      _tableModel.TrendWizardChanged += OnTableModelChanged;

      TrendWizardTreeTableNode dateRangeSelectorNode = new TrendWizardTreeTableNode( _tableModel
					      , TrendControlElement.DateRangeSelector
					      , Strings.DateRangeSelector_Text
					      , trendControlElements.m_stDateRangeSelectorInstanceName
					      , dateRangeSelector, defaultLocationDateRangeSelector
					      , possibleLocations );
      _tableModel.AddNode( dateRangeSelectorNode );

      TrendWizardTreeTableNode timeSelectorNode = new TrendWizardTreeTableNode( _tableModel
								      , TrendControlElement.TimeSelector
								      , Strings.TimeSelector_Text
								      , trendControlElements.m_stTimeSelectorInstanceName
								      , timeSelector, defaultLocationTimeSelector
								      , possibleElementLocations );
      _tableModel.AddNode( timeSelectorNode );

      TrendWizardTreeTableNode legendNode = new TrendWizardTreeTableNode( _tableModel
								      , TrendControlElement.LegendDisplayer
								      , Strings.LegendDisplayer_Text
								      , trendControlElements.m_stLegendDisplayerInstanceName
								      , legendDisplayer, defaultLocationLegendDisplayer
								      , possibleElementLocations );
      _tableModel.AddNode( legendNode );

      // The zoom group row starts with an empty name and is exempt from the empty-name check.
      // GetPossibleVisualElements offers no element list for it.
      TrendWizardTreeTableNode zoomNode = new TrendWizardTreeTableNode( _tableModel
						      , TrendControlElement.ZoomGroup
						      , Strings.ZmGroup_Text
						      , String.Empty
						      , zoomGroup, defaultLocationZoomGroup
						      , possibleElementLocationsWithNoInstanceAllowed );
      zoomNode.NoInstanceAllowed = true;
      _tableModel.AddNode( zoomNode );

      _trendWizardModelListener.SetTableModel( _tableModel );

      // check for errors, set ok enabled accordingly
      Validate();
    }

    /// <summary>
    /// Turns each selected row, in table order, into a generation info carrying its element kind,
    /// location, element type and instance name. m_bInsert is false only for kinds that Initialize
    /// found already on the visu, so the zoom group and any newly named element are always marked
    /// for insertion. The collection is empty when nothing is selected.
    /// </summary>
    public void Ok( out ICollection<TrendControlElementGenerationInfo> generationInfo )
    {
      generationInfo = new List<TrendControlElementGenerationInfo>();

      TrendWizardTreeTableNode[] editableNodes = _tableModel.EditableNodes;
      for( int i = 0 ; i < editableNodes.Length ; i++ )
      {
	if ( editableNodes[i].Selected )
	{
	  TrendControlElementGenerationInfo info = new TrendControlElementGenerationInfo();
	  info.m_ControlElement = editableNodes[i].TrendControlElement;
	  info.m_location       = editableNodes[i].Location;
	  info.m_visuElement    = editableNodes[i].VisuElement;
	  info.m_stInstanceName = editableNodes[i].InstanceName;
	  Object dummy = null;
	  info.m_bInsert = ! _htAlreadyExistingElements.TryGetValue(editableNodes[i].TrendControlElement, out dummy);
	  generationInfo.Add( info );
	}
      }
    }
  }
}
