/*
 * Leaf row for one published event: column 0 shows the event id, and column 1 shows an icon with
 * the POU name. Only the id column is editable. A new id is checked for uniqueness in the owning
 * model and then applied as one batch of undoable actions, which changes the row and the related
 * alarm configuration together. A clash shows an error message instead.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.OpcUaSymbolPublishing.Domain.Events;
using ELREVIA.OpcUaSymbolPublishing.Resources;
using ELREVIA.OpcUaSymbolPublishing.UI.Actions;
using ELREVIA.OpcUaSymbolPublishing.UI.Presenter;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Model
{
	internal class EventsTreeTableNode : ITreeTableNode
	{
		/// <summary>
		/// Shared by every row and converted once from the icon.
		/// </summary>
		private static readonly Image IMAGE_ST = Bitmap.FromHicon(Icons.STSmall.Handle);

		internal PublishedEvent Event;
		protected readonly UndoRepoSupportService _undoRepoSupportService;
		private readonly OpcUaSymbolPublishingPresenter _presenter;

		internal EventsTreeTableNode( PublishedEvent @event, UndoRepoSupportService undoRepoSupportService, OpcUaSymbolPublishingPresenter presenter )
		{
			this.Event = @event;
			_undoRepoSupportService = undoRepoSupportService;
			_presenter = presenter;
		}

		public object GetValue( int nColumnIndex )
		{
			switch( nColumnIndex )
			{
				case EventsTreeTableModel.COLUMNIDX_ID:
					return Event.EventId;
				case EventsTreeTableModel.COLUMNIDX_NAME:
					return new IconLabelTreeTableViewCellData( IMAGE_ST, Event.POUName );
				default:
					return string.Empty;
			}
		}

		public void SetValue( int nColumnIndex, object value )
		{
			if( nColumnIndex == EventsTreeTableModel.COLUMNIDX_ID )
			{
				// Nothing happens unless Model is an EventsTreeTableModel, which Refresh sets on
				// each row it creates.
				var stNewEventId = (string)value;
				var model = Model as EventsTreeTableModel;
				if( model != null )
				{
					//Id must be unique
					var nodeWithSameName = model.FindNode( stNewEventId, Event.Id );
					if( nodeWithSameName == null )
					{
						var actions = new System.Collections.Generic.List<IUndoableAction>();
						actions.Add( ChangeEventIdTreeTableNodeAction.CreateAction( this, stNewEventId, Model, _presenter ) );

						// The alarm configuration changes are built from the presenter's current
						// object, so they run in the same ExecuteUndoableActions call as the id
						// change.
						actions.AddRange( AlarmConfigurationCreatorService.Instance.ChangeEventId( _presenter.GetObjectToRead().Object as OpcUaSymbolPublishingObject, Event, stNewEventId ) );

						_undoRepoSupportService.ExecuteUndoableActions( actions );
					}
					else
					{
						APEnvironment.MessageService.Error( string.Format( Strings.NoUniqueName_Error, stNewEventId ), "NoUniqueName_Error" );
					}
				}
			}
		}

		public bool IsEditable( int nColumnIndex )
		{
			return nColumnIndex == EventsTreeTableModel.COLUMNIDX_ID;
		}

		/// <summary>
		/// Rows have no children and no parent, so the table stays flat.
		/// </summary>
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
			get { return null;}
		}

		internal ITreeTableModel Model { get; set; }

		public ITreeTableNode GetChild( int nIndex )
		{
			return null;
		}

		public int GetIndex( ITreeTableNode node )
		{
			return -1;
		}

		public void SwapChildren( int nIndex1, int nIndex2 )
		{
		}
	}
}
