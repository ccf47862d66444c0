using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualEditor
{
	
	/// <summary>
	/// Provides a Queue-Container for Events
	/// </summary>
	internal class EventQueue
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public EventQueue()
		{
		}

		/// <summary>
		/// Returns if the Queue is empty
		/// </summary>
		public bool Empty
		{
			get
			{
				return _queue.Count == 0;
			}
		}

		/// <summary>
		/// Enqueues an EventDescription
		/// </summary>
		/// <param name="ev">The EventDescription to enqueue</param>
		/// <param name="bForced">Whether the Event is forced</param>
		public void PushBack(EventDescription ev, bool bForced)
		{
			// Configuration events are dropped and never queued.
			if(ev.dwTag == (uint)(EventDescription.Tags.OnlineSetConfiguration))
				return; // ignore
			if(ev.dwTag == (uint)(EventDescription.Tags.OnlineRefreshMimic))
			{
				if(this.Empty == false)
				{
					// Only a refresh directly at the tail is merged; a refresh behind another
					// event is still queued separately.
					if(this._queue[this._queue.Count - 1].Key.dwTag == ev.dwTag)
					{
						// Replace redundant event
						this._queue[this._queue.Count - 1] = new KeyValuePair<EventDescription, bool>(ev, bForced);
						return;
					}
				}
			}
			this._queue.Add(new KeyValuePair<EventDescription, bool>(ev, bForced));
		}

		/// <summary>
		/// Gets the first element in the queue and returns it through the parameters
		/// </summary>
		/// <param name="ev">Out: enqueued Event</param>
		/// <param name="bForced">Out: whether the Event is forced</param>
		public void GetFront(out EventDescription ev, out bool bForced)
		{
			// Callers must check Empty first; an empty queue throws.
			if(this.Empty)
				throw new InvalidOperationException("Queue is empty");

			// Get the front element
			KeyValuePair<EventDescription, bool> kvp = this._queue[0];
			// Remove from queue
			this._queue.RemoveAt(0);

			ev = kvp.Key;
			bForced = kvp.Value;
		}

		/// <summary>
		/// A list instead of a Queue so the tail entry can be replaced in place.
		/// </summary>
		private List<KeyValuePair<EventDescription, bool>> _queue = new List<KeyValuePair<EventDescription, bool>>();
	}
}
