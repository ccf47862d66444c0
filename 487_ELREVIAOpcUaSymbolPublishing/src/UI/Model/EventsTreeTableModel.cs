/*
 * Flat table model of published events with an id column and a name column. Refresh rebuilds all
 * rows from an event list and links each node back to this model. Both lookups walk the root rows
 * through TraverseAllRootNodes, which stops at the first row the callback accepts.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using ELREVIA.OpcUaSymbolPublishing.Domain.Events;
using ELREVIA.OpcUaSymbolPublishing.Resources;
using ELREVIA.OpcUaSymbolPublishing.UI.Presenter;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Model
{
	internal class EventsTreeTableModel : AbstractTreeTableModel, ISearchableTreeTableModel
	{
		internal const int COLUMNIDX_ID = 0;
		internal const int COLUMNIDX_NAME = 1;

		internal EventsTreeTableModel()
		{
			UnderlyingModel.AddColumn( Strings.TreeTableView_EventIdCol, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true );
			UnderlyingModel.AddColumn( Strings.TreeTableView_EventNameCol, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false );
		}

		public ITreeTableNode FindNode( int iId )
		{
			EventsTreeTableNode node = null;
			TraverseAllRootNodes( n =>
			{
				if( n.Event.Id == iId )
				{
					node = n;
					return true;
				}

				return false;
			} );

			return node;
		}

		/// <summary>
		/// Compares EventId ignoring case and skips the row with the given Id, so a row keeping its
		/// own id is no clash. For example, renaming row 3 to "ev1" finds row 5 holding "EV1" but
		/// ignores row 3 itself.
		/// </summary>
		internal EventsTreeTableNode FindNode( string stName, int iIdOfNodeToExclude )
		{
			EventsTreeTableNode node = null;
			TraverseAllRootNodes( n =>
			{
				if( stName.Equals( n.Event.EventId, System.StringComparison.OrdinalIgnoreCase ) && ( n.Event.Id != iIdOfNodeToExclude ) )
				{
					node = n;
					return true;
				}

				return false;
			} );

			return node;
		}

		internal void Refresh( IEnumerable<PublishedEvent> events, UndoRepoSupportService undoRepoSupportService, OpcUaSymbolPublishingPresenter presenter )
		{
			UnderlyingModel.ClearRootNodes();
			foreach( var ev in events )
			{
				var newNode = new EventsTreeTableNode( ev, undoRepoSupportService, presenter ) { Model = this };
				UnderlyingModel.AddRootNode( newNode );
			}
		}

		internal delegate bool GenericEventsTreeTableNodeAction( EventsTreeTableNode node );

		/// <summary>
		/// Rows that are not EventsTreeTableNode are skipped, and a callback returning true ends
		/// the walk.
		/// </summary>
		internal void TraverseAllRootNodes( GenericEventsTreeTableNodeAction action )
		{
			var childCount = Sentinel.ChildCount;
			var bActionTriggered = false;
			for( var i = 0; !bActionTriggered && ( i < childCount ); ++i )
			{
				var node = Sentinel.GetChild( i ) as EventsTreeTableNode;
				if( node != null )
					bActionTriggered = action( node );
			}
		}
	}
}
