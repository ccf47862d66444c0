/*
 * Links tappets on a track to their neighbours, removes whole tracks, and maps between component
 * ids, segment ids and segment indexes. LinkTappet reads a track's component ids from
 * componentGroups and sorts that track's tappets by start X to find the nearest tappet on each
 * side of a new one. It then sets the links in both directions. RemoveTracks removes the tappets
 * of tracks 1 through n, raises a Refresh notification, and then drops those tracks from both
 * group maps. Each private lookup helper forwards to GetSegmentByComponentId, GetSegment or
 * GetComponentBySegementId and returns one field of the result.
 */
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
using Lanrovel.Motion.Contracts.Model.Functions.Tappets;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Implementations.Model.Functions.Tappets;
using NLog;

namespace Lanrovel.Motion.Implementations.Model
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.ComponentModel;

	public partial class ModelFactory : IModelFactory
	{
		private void LinkTappet(int trackId, Tappet x)
		{
			// A track with no entry in componentGroups gets no neighbours set, so the tappet's
			// existing left and right links stay as they are.
			if (this.componentGroups.ContainsKey(trackId))
			{
				CoordinateComparer objA = new CoordinateComparer();
				List<int> trackTappets = this.componentGroups[trackId];
				// The ordered query is deferred, so it runs again for the left search and again
				// for the right search.
				IOrderedEnumerable<ITappet> orderedEnumerables = this.GetComponents<ITappet>()
					.Where(t => trackTappets.Contains(t.ComponentId))
					.OrderBy<ITappet, INumber>(t => t.Position.X, objA);
				// The left neighbour is the last tappet, by start X, whose end is at or before the
				// new tappet's start. For tappets [0,10] and [20,30] and a new tappet [10,20],
				// this gives [0,10].
				ITappet leftTappet = (
					from t in orderedEnumerables
					where t.EndPosition.X.IsLessOrEqualThan(x.Position.X)
					select t
				).LastOrDefault<ITappet>();
				// The right neighbour is the first tappet whose start is at or after the new
				// tappet's end. In the same example this gives [20,30].
				ITappet item = (
					from t in orderedEnumerables
					where t.Position.X.IsGreaterOrEqualThan(x.EndPosition.X)
					select t
				).FirstOrDefault<ITappet>();
				x.LeftTappet = leftTappet;
				x.RightTappet = item;
				// Each neighbour found is also pointed back at the new tappet, so the links stay
				// symmetric.
				if (leftTappet != null)
				{
					(leftTappet as Tappet).RightTappet = x;
				}
				if (item != null)
				{
					(item as Tappet).LeftTappet = x;
				}
			}
		}

		public void RemoveTracks(int trackIds)
		{
			// Track ids are taken as 1..trackIds inclusive, so the tracks must be numbered from 1
			// without gaps. With trackIds 0, only the Refresh notification is raised.
			for (int i = 1; i <= trackIds; i++)
			{
				// Iterating a copied list keeps the loop independent of any change RemoveTappet
				// makes to the group.
				List<int> list = this.componentGroups[i].ToList<int>();
				foreach (int num in list)
				{
					this.RemoveTappet(num);
				}
			}
			// The Refresh event fires after the tappets are gone but before the group entries are
			// removed from the maps.
			this.OnCollectionChanged(CollectionChangeAction.Refresh, this.tappetGroups);
			for (int j = 1; j <= trackIds; j++)
			{
				this.tappetGroups.Remove(j);
				this.componentGroups.Remove(j);
				this.isDirty = false;
			}
		}

		private int GetSegmentIdForComponent(int id)
		{
			return this.GetSegmentByComponentId(id).SegmentId;
		}

		private int FindSegmentIndex(int id)
		{
			return this.GetSegment(id).Index;
		}

		private int LookupComponentId(int id)
		{
			return this.GetComponentBySegementId(id).ComponentId;
		}

		private int ReadSegmentIdForComponent(int id)
		{
			return this.GetSegmentByComponentId(id).SegmentId;
		}

		private int ReadSegmentIndex(int id)
		{
			return this.GetSegment(id).Index;
		}

		private int ReadComponentIdForSegment(int id)
		{
			return this.GetComponentBySegementId(id).ComponentId;
		}

		private int FetchSegmentIdForComponent(int id)
		{
			return this.GetSegmentByComponentId(id).SegmentId;
		}

		private int FetchSegmentIndex(int id)
		{
			return this.GetSegment(id).Index;
		}

		private int FetchComponentIdForSegment(int id)
		{
			return this.GetComponentBySegementId(id).ComponentId;
		}

		private int QuerySegmentIdForComponent(int id)
		{
			return this.GetSegmentByComponentId(id).SegmentId;
		}

		private int QuerySegmentIndex(int id)
		{
			return this.GetSegment(id).Index;
		}

		private int QueryComponentIdForSegment(int id)
		{
			return this.GetComponentBySegementId(id).ComponentId;
		}

		private int CheckSegmentIdForComponent(int id)
		{
			return this.GetSegmentByComponentId(id).SegmentId;
		}

		private int CheckSegmentIndex(int id)
		{
			return this.GetSegment(id).Index;
		}

		private int CheckComponentIdForSegment(int id)
		{
			return this.GetComponentBySegementId(id).ComponentId;
		}

		[Flags]
		private enum ComponentSide
		{
			None = 0,
			Active = 1
		}
	}
}
