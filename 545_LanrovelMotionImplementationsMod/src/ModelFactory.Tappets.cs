/*
 * Manages tappet tracks and the tappets placed on them. tappetGroups maps each track id to its
 * track object, and componentGroups maps the same id to the ids of that track's tappets. Both
 * dictionaries are rebuilt by InitializeTracks2 and must exist before any track-indexed call.
 * CreateTappet checks the requested span against neighbouring tappets and the measure-system
 * range, then clamps it. It builds the tappet but does not register it; AttachedTappetToTrack adds
 * its id and links it. RemoveTappet unlinks a tappet from its neighbours before dropping it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.Tappets;

namespace Lanrovel.Motion.Implementations.Model {
	public partial class ModelFactory : IModelFactory {
		/// <summary>
		/// InitializeTracks2 creates tracks 1 through this value, reading one name per track from
		/// TappetTrackNames.
		/// </summary>
		public int NoOfTracks
		{
			get { return selectedIndex; }
			set { selectedIndex = value; }
		}

        /// <summary>
        /// Indexed by trackId - 1 in CreateTappet, so entry 0 is the cap for track 1.
        /// </summary>
        public List<int> MaxAllowedTappets
        {
            get { return maxAllowedTappetList; }
            set { maxAllowedTappetList = value; }
        }

		public int MaxAllowedSegments
		{
			get { return activeIndex; }
			set { activeIndex = value; }
		}

		public List<string> TappetTrackNames
		{
			get { return pendingNames; }
			set { pendingNames = value; }
		}

		/// <summary>
		/// Moves the inner boundaries of a run of segments while keeping the run's outer edges
		/// fixed. For example, first at 0 with width 10, last at 20 with width 10, and deltaX 5
		/// gives a first width of 15 and a last segment at 25 with width 5, so the run still ends
		/// at 30. An empty array throws at index 0; isLoaded is still reset by the finally block.
		/// </summary>
		public void MoveSegmentGroup(int[] segmentIds, INumber deltaX) {
			try {
				isLoaded = true;
				ISegment firstSegment = GetSegment(segmentIds[0]);
				ISegment lastSegment = GetSegment(segmentIds[segmentIds.Length - 1]);
				firstSegment.MoveBoundary(firstSegment.Position, firstSegment.Width.Add(deltaX));
				// Inner segments only shift; their widths are unchanged.
				for (int i = 1; i < (segmentIds.Length - 1); i += 1) {
					ISegment segment = GetSegment(segmentIds[i]);
					segment.MoveBoundary(segment.Position.Add(deltaX), segment.Width);
				}
				lastSegment.MoveBoundary(lastSegment.Position.Add(deltaX), lastSegment.Width.Sub(deltaX));
			} finally {
				isLoaded = false;
			}
		}

		public int GetTappetCount(int trackId) {
			// -1 marks an unknown track, distinct from a known track with no tappets.
			int tappetCount = -1;
			if (componentGroups.ContainsKey(trackId)) {
				tappetCount = this.componentGroups[trackId].Count;
			}
			return tappetCount;
		}

		public string CamTrackName {
			get { return camTrackName; }
			set {
				// The change event fires only on an actual change, and it reports the property
				// name "Name".
				if (camTrackName != value) {
					camTrackName = value;
					if (internalPropertyChanged != null) {
						internalPropertyChanged(this, new PropertyChangedEventArgs("Name"));
					}
				}
			}
		}

		/// <summary>
		/// Returns null if the width is not positive, if the midpoint already lies inside a tappet
		/// on the track, or if the track does not exist. It also returns null if clamping collapses
		/// the span or the track's tappet cap is reached.
		/// </summary>
		public ITappet CreateTappet(int modelTypeKey, int trackId, INumber left, INumber right, INumberSet algorithmNumberFactory) {
			ParameterMapping info = componentRecords[modelTypeKey];
			// The reference point is the midpoint (left + right) / 2; e.g. left 30, right 60
			// gives 45. Neighbour search, overlap test and placement check all use this
			// value.
			var middlePoint = right.Add(left).Div(2);
			var tappetWidth = right.Sub(left);
			if (tappetWidth.IsLessOrEqualThan(0) || HasTappetInRange(trackId, middlePoint) || GetTrack(trackId) == null) {
				return null;
			}
			else {
				var track = GetTrack(trackId);
				List<ITappet> tappets = this.FindNeighbourTappets(trackId, middlePoint);
				ExtremumPoint leftPosition,rightPosition;
				// If the midpoint sits within width/3 of a neighbour or a range limit, the span is
				// clamped between the neighbours, and the side that was not clamped is moved to
				// make up the lost width. Example: left 30, right 60 and a left neighbour ending
				// at 40 clamp the left to 40. The right bound is then pushed to 70, unless a right
				// neighbour or RangeMax limits it.
				if (!IsPlacementValid(middlePoint, tappetWidth, tappets)) {
					ITappet leftTappetOfTappetGroup = tappets[0];
					ITappet rightTappetOfTappetGroup = tappets[1];

					var extendedLeftPosition = ClampLeftBound(leftTappetOfTappetGroup, left);
					var extendedRightPosition = ClampRightBound(rightTappetOfTappetGroup, right);

					if (extendedLeftPosition.IsEqualTo(left)) {
						extendedLeftPosition = ClampLeftBound(leftTappetOfTappetGroup, left.Sub(right.Sub(extendedRightPosition)));
					}
					else if (extendedRightPosition.IsEqualTo(right)) {
						extendedRightPosition = ClampRightBound(rightTappetOfTappetGroup, right.Add(extendedLeftPosition.Sub(left)));
					}

					leftPosition = new ExtremumPoint2(extendedLeftPosition, algorithmNumberFactory.CreateNumber(1));
					rightPosition = new ExtremumPoint2(extendedRightPosition, algorithmNumberFactory.CreateNumber(1));
					if (leftPosition.Equals(rightPosition)) {
						return null;
					}
				}
				else {
					leftPosition = new ExtremumPoint2(left, algorithmNumberFactory.CreateNumber(1));
					rightPosition = new ExtremumPoint2(right, algorithmNumberFactory.CreateNumber(1));
				}
				if (componentGroups[trackId].Count < this.MaxAllowedTappets[trackId-1] && leftPosition.X != rightPosition.X) {
					// The constructor receives three null arguments; the tappet's real state comes
					// from InitializeTappet.
					var tappet = Activator.CreateInstance(info.SourceType, new object[3]) as Functions.Tappets.Tappet;
					if (tappet != null) {
						// The id is incremented before use, so the new tappet gets the next unused
						// id.
						tappet.InitializeTappet(algorithmNumberFactory, appliedMeasureSystem, configuration, ++NextComponentId, leftPosition, rightPosition);
						tappet.ModelTypeKey = modelTypeKey;
						// OnTrackPropertyChanged keeps this flag in step when the track mode
						// changes later.
						tappet.IsVelocityScaled = track.TrackMode == ModelTrackMode.Uniaxial;
						return tappet;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Only ever raises the bound, to the neighbour's end or to RangeMin when there is no
		/// neighbour; it never lowers it.
		/// </summary>
		private INumber ClampLeftBound(ITappet tappet , INumber leftPosition)
		{
			if(tappet == null && leftPosition.IsLessThan(((MeasureSystem)appliedMeasureSystem).RangeMin))
			{
				return ((MeasureSystem)appliedMeasureSystem).RangeMin;
			}
			if (tappet != null && leftPosition.IsLessThan(tappet.EndPosition.X))
			{
				return tappet.EndPosition.X;
			}
			return leftPosition;
		}
		/// <summary>
		/// Mirror of ClampLeftBound: only ever lowers the bound, to the neighbour's start or to
		/// RangeMax.
		/// </summary>
		private INumber ClampRightBound(ITappet tappet, INumber rightPosition)
		{
			if (tappet == null && rightPosition.IsGreaterThan(((MeasureSystem)appliedMeasureSystem).RangeMax))
			{
				return ((MeasureSystem)appliedMeasureSystem).RangeMax;
			}
			if (tappet != null && rightPosition.IsGreaterThan(tappet.Position.X))
			{
				return tappet.Position.X;
			}
			return rightPosition;
		}

		/// <summary>
		/// Returns the smaller gap to the left limit (neighbour end or RangeMin) and the right
		/// limit (neighbour start or RangeMax). Example: value 45, left end 40 and right start 70
		/// give 5.
		/// </summary>
		private INumber ComputeFreeSpace(INumber originalValue, List<ITappet> tappets) {
			ITappet leftTappetOfTappetGroup = tappets[0];
			ITappet rightTappetOfTappetGroup = tappets[1];
			var leftDifference = originalValue.Sub(leftTappetOfTappetGroup != null ? leftTappetOfTappetGroup.EndPosition.X : ((MeasureSystem)appliedMeasureSystem).RangeMin);
			var rightDifference = rightTappetOfTappetGroup != null ? rightTappetOfTappetGroup.Position.X.Sub(originalValue) : ((MeasureSystem)appliedMeasureSystem).RangeMax.Sub(originalValue);
			return leftDifference.IsLessThan(rightDifference) ? leftDifference : rightDifference;
		}

		public ITappet2 GetTrack(int trackId) {
			ITappet2 track = null;
			if (this.tappetGroups.ContainsKey(trackId)) {
				track = this.tappetGroups[trackId];
			}
			return track;
		}

		/// <summary>
		/// Throws for a track id absent from componentGroups. Results keep the order of
		/// GetComponents, not positions.
		/// </summary>
		public ReadOnlyCollection<ITappet> GetTappets(int trackId) {
			var tapperIds = componentGroups[trackId];
			return this.GetComponents<ITappet>().Where(ta => tapperIds.Contains(ta.ComponentId)).ToList().AsReadOnly();
		}

		public int GetTrackIdOfTappet(int tappetId) {
			// -1 means the id is in no track's list.
			var result = -1;
			foreach (var t in componentGroups) {
				if (t.Value.Contains(tappetId)) {
					result = t.Key;
					break;
				}
			}
			return result;
		}

		public bool RemoveTappet(int id) {
			if (components.ContainsKey(id)) {
				Functions.Tappets.Tappet tappet = components[id] as Functions.Tappets.Tappet;
				if (tappet != null) {
					// The track id must be read before RemoveTappetId, which takes the id out of
					// every list.
					var trackId = GetTrackIdOfTappet(id);
					RemoveTappetId(id);
					// Neighbours are joined across the removed tappet so the chain stays
					// continuous.
					if (tappet.RightTappet != null) {
						((Functions.Tappets.Tappet)tappet.RightTappet).LeftTappet = tappet.LeftTappet;
					}

					if (tappet.LeftTappet != null) {
						((Functions.Tappets.Tappet)tappet.LeftTappet).RightTappet = tappet.RightTappet;
					}

					if (RemoveTappet(id, trackId) != null) {
						return true;
					}
				}
			}
			return false;
		}

		public void AttachedTappetToTrack(int trackId, ITappet tappet) {
			// Adds the id first, so a duplicate throws ArgumentException before any linking
			// happens.
			AddTappetId(trackId, tappet.ComponentId);
			LinkTappet(trackId, (Functions.Tappets.Tappet)tappet);
		}

		internal void OnCollectionChanged(CollectionChangeAction action, object element) {
			if (collectionChanged != null) {
				collectionChanged(this, new CollectionChangeEventArgs(action, element));
			}
		}

		private void RemoveTappetId(int id) {
			// Removes the id from the first list containing it only.
			foreach (var key in componentGroups.Values) {
				if (key.Contains(id)) {
					key.Remove(id);
					break;
				}
			}
		}

		private void AddTappetId(int trackId, int tappetId) {
			if (!componentGroups.ContainsKey(trackId)) {
				// Unknown tracks get an empty list on demand instead of failing.
				componentGroups[trackId] = new List<int>();
			}
			if (componentGroups[trackId].Contains(tappetId)) {
				throw new ArgumentException(Resources.Exception_ModelFactory_TappetAlreadyPresentInTrack);
			}
			componentGroups[trackId].Add(tappetId);
		}

		private void OnTrackPropertyChanged(object sender, PropertyChangedEventArgs e) {
			// Other property changes are ignored; only a mode change alters velocity scaling.
			if (e.PropertyName == "TrackMode") {
				Functions.Tappets.TappetFunction track = sender as Functions.Tappets.TappetFunction;
				if (track != null) {
					foreach (var id in componentGroups[track.Id]) {
						Functions.Tappets.Tappet tappet = this.GetComponent<ITappet>(id) as Functions.Tappets.Tappet;
						if (tappet != null) {
							tappet.IsVelocityScaled = track.TrackMode == ModelTrackMode.Uniaxial;
						}
					}
				}
			}
		}

		/// <summary>
		/// Replaces both dictionaries, so earlier tracks and their tappet id lists are discarded.
		/// TappetTrackNames must hold at least NoOfTracks names.
		/// </summary>
		private void InitializeTracks2() {
			List<string> tappetTrackNames = TappetTrackNames;
			tappetGroups = new Dictionary<int, ITappet2>();
			componentGroups = new Dictionary<int, List<int>>();
			for (int trackId = 1; trackId <= NoOfTracks; trackId += 1) {
				Functions.Tappets.TappetFunction track = new Functions.Tappets.TappetFunction(tappetTrackNames[trackId - 1], trackId);
				track.PropertyChanged += OnTrackPropertyChanged;
				tappetGroups[trackId] = track;
				componentGroups[trackId] = new List<int>();
			}
			// Raised once with the whole track dictionary as the element.
			OnCollectionChanged(CollectionChangeAction.Add, tappetGroups);
		}

		public void RenameCamTrackName(string camTrackName)
		{
			CamTrackName = camTrackName;
		}
		/// <summary>
		/// Assigns names by each track's position in the tappetGroups enumeration; the list must be
		/// at least as long as the track count.
		/// </summary>
		public void RenameTappetTrackNames(List<string> tappetTrackNames)
		{
			int trackIdIndex = 0;
			foreach (var track in tappetGroups)
			{
				track.Value.Name = tappetTrackNames[trackIdIndex];
				trackIdIndex++;
			}
		}
		/// <summary>
		/// Returns two entries, possibly null, for a known track, and an empty list otherwise. The
		/// left entry is the last tappet by start X whose end is at or before the midpoint. The
		/// right entry is the first tappet whose start is at or after it.
		/// </summary>
		private List<ITappet> FindNeighbourTappets(int trackId, INumber middlePosition) {
			var tappetsHalfWidth = middlePosition;
			List<ITappet> adjecentTappets = new List<ITappet>();
			if (componentGroups.ContainsKey(trackId)) {
				var tapperId = componentGroups[trackId];
				var xyComparer = new CoordinateComparer();
				var orderedTappetByEndPosition = this.GetComponents<ITappet>().Where(tap => tapperId.Contains(tap.ComponentId)).OrderBy(tapEndPos => tapEndPos.Position.X, xyComparer);
				ITappet leftTappetOfTappetGroup = orderedTappetByEndPosition.Where(tap => tap.EndPosition.X.IsLessOrEqualThan(tappetsHalfWidth)).Select(tappetEndPosition => tappetEndPosition).LastOrDefault();
				ITappet rightTappetOfTappetGroup = orderedTappetByEndPosition.Where(tap => tap.Position.X.IsGreaterOrEqualThan(tappetsHalfWidth)).Select(tappetStartPosition => tappetStartPosition).FirstOrDefault();
				adjecentTappets.Add(leftTappetOfTappetGroup);
				adjecentTappets.Add(rightTappetOfTappetGroup);
			}
			return adjecentTappets;
		}
		/// <summary>
		/// The midpoint must lie at least width/3 from the left neighbour's end (or RangeMin) and
		/// from the right neighbour's start (or RangeMax). Strict comparisons let exactly width/3
		/// pass. Example: midpoint 45, width 30 and a left end at 40 give 40 + 10 &gt; 45, which is
		/// invalid.
		/// </summary>
		private bool IsPlacementValid(INumber middlePosition, INumber tappetWidth, List<ITappet> tappets) {
			bool tappetValid = true;
			ITappet leftTappetOfTappetGroup = tappets[0];
			ITappet rightTappetOfTappetGroup = tappets[1];
			if (leftTappetOfTappetGroup != null) {
				if (leftTappetOfTappetGroup.EndPosition.X.Add(tappetWidth.Div(3)).IsGreaterThan(middlePosition)) {
					tappetValid = false;
				}
			}
			else {
				if (((MeasureSystem)appliedMeasureSystem).RangeMin.IsGreaterThan(middlePosition.Sub(tappetWidth.Div(3)))) {
					tappetValid = false;
				}
			}
			if (rightTappetOfTappetGroup != null) {
				if (rightTappetOfTappetGroup.Position.X.Sub(tappetWidth.Div(3)).IsLessThan(middlePosition)) {
					tappetValid = false;
				}
			}
			else {
				if (((MeasureSystem)appliedMeasureSystem).RangeMax.IsLessThan(middlePosition.Add(tappetWidth.Div(3)))) {
					tappetValid = false;
				}
			}
			return tappetValid;
		}
		/// <summary>
		/// True when any tappet on the track spans the midpoint, both ends inclusive; an unknown
		/// track gives false.
		/// </summary>
		private bool HasTappetInRange(int trackId, INumber middlePposition) {
			bool isInvalid = false;
			if (componentGroups.ContainsKey(trackId)) {
				var tapperId = componentGroups[trackId];
				if (this.GetComponents<ITappet>().Where(tap => tapperId.Contains(tap.ComponentId)).Count(eachTappet => eachTappet.Position.X.IsLessOrEqualThan(middlePposition) && eachTappet.EndPosition.X.IsGreaterOrEqualThan(middlePposition)) > 0) {
					isInvalid = true;
				}
			}
			return isInvalid;
		}
	}
}
