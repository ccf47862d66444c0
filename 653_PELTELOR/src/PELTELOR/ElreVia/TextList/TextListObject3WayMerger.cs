using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// 3 Way Merger for text list objects.
	/// </summary>
	[TypeGuid("{8CCACBF1-009D-427D-8564-90202C3F05B6}")]
	public class TextListObject3WayMerger : IObject3WayMerger
	{
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			return objectType != null && typeof(TextListObject).IsAssignableFrom(objectType);
		}

		public MergeFlags GetSupportedMergeFlags(Type objectType, Type[] embeddedObjectTypes)
		{
			return MergeFlags.None;
		}

		public MergeResult Merge(MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject)
		{
			// Abort if any flags are set
			if (((int)flags & 0xFFFF) != 0)
				return MergeResult.Conflict;

			TextListObject tlDestinationObject = destinationObject as TextListObject;
			TextListObject tlBaseObject = baseObject as TextListObject;
			TextListObject tlIncomingObject = incomingObject as TextListObject;

			Debug.Assert(tlDestinationObject != null, "tlDestinationObject != null");
			Debug.Assert(tlBaseObject != null, "tlBaseObject != null");
			Debug.Assert(tlIncomingObject != null, "tlIncomingObject != null");

			// Abort if any list as other languages
			if (!HasSameLanguages(tlDestinationObject, tlBaseObject) || !HasSameLanguages(tlIncomingObject, tlBaseObject))
				return MergeResult.Conflict;

			// Rows are keyed by id alone, so a changed row still finds its counterpart in the
			// other diff.
			Dictionary<TextListRow, int> incomingNotChanged = new Dictionary<TextListRow, int>(TextListRowComparer.INSTANCE);
			Dictionary<TextListRow, int> incomingChanged = new Dictionary<TextListRow, int>(TextListRowComparer.INSTANCE);
			Dictionary<TextListRow, int> incomingInserted = new Dictionary<TextListRow, int>(TextListRowComparer.INSTANCE);
			Dictionary<TextListRow, int> incomingRemoved = new Dictionary<TextListRow, int>(TextListRowComparer.INSTANCE);
			GetObjectDiff(tlIncomingObject, tlBaseObject, ref incomingNotChanged, ref incomingChanged, ref incomingInserted, ref incomingRemoved);

			Dictionary<TextListRow, int> destNotChanged = new Dictionary<TextListRow, int>(TextListRowComparer.INSTANCE);
			Dictionary<TextListRow, int> destChanged = new Dictionary<TextListRow, int>(TextListRowComparer.INSTANCE);
			Dictionary<TextListRow, int> destInserted = new Dictionary<TextListRow, int>(TextListRowComparer.INSTANCE);
			Dictionary<TextListRow, int> destRemoved = new Dictionary<TextListRow, int>(TextListRowComparer.INSTANCE);
			GetObjectDiff(tlDestinationObject, tlBaseObject, ref destNotChanged, ref destChanged, ref destInserted,
				ref destRemoved);

			// Remove all old entries from the destination
			foreach (TextListRow row in incomingRemoved.Keys)
			{
				if (destChanged.ContainsKey(row))
					// Destination was changed locally, do not merge
					return MergeResult.Conflict;
				
				// Rows already removed in the destination are skipped rather than removed twice.
				if (!destRemoved.ContainsKey(row))
				{
					int index = -1;
					if (tlDestinationObject.ContainsText(row.ID, 0, out index))
						tlDestinationObject.RemoveRow(index);
				}
			}

			// Update existing entries
			foreach (TextListRow row in incomingChanged.Keys)
			{
				if (destRemoved.ContainsKey(row))
					// Destination has already deleted an entry we want to change, do not merge
					return MergeResult.Conflict;

				int destIndex = -1;
				int baseIndex = -1;
				if (tlDestinationObject.ContainsText(row.ID, 0, out destIndex) &&
					tlBaseObject.ContainsText(row.ID, 0, out baseIndex))
				{
					TextListRow destRow = tlDestinationObject.GetTextListRowAt(destIndex) as TextListRow;
					TextListRow baseRow = tlBaseObject.GetTextListRowAt(baseIndex) as TextListRow;
					if (!destRow.Merge(row, baseRow))
						// Could not merge all language entries, do not merge
						return MergeResult.Conflict;
				}
			}

			// Insert new entries
			foreach (TextListRow row in incomingInserted.Keys)
			{
				// Both sides inserted the same id: accepted only if the rows are equal, otherwise
				// a conflict.
				if (destInserted.ContainsKey(row))
				{
					int destIndex = -1;
					if (tlDestinationObject.ContainsText(row.ID, 0, out destIndex))
					{
						if (!(tlDestinationObject.GetTextListRowAt(destIndex) as TextListRow).Equals(row))
							// Inserted text list with same id and different values
							return MergeResult.Conflict;

						// No else because inserted text lists with same id values have already inserted
					}
					else
						// Inserted text lists with in destination with same id not found
						return MergeResult.Conflict;
				}
				else if (incomingInserted[row] <= tlDestinationObject.Count)
					tlDestinationObject.InsertRow(row, incomingInserted[row]);
				else
					tlDestinationObject.InsertRow(row, tlDestinationObject.Count);
			}

			return MergeResult.Merged;
		}

		public MergeResult Merge(MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject,
			IObject olderObject)
		{
			// The olderObject is used as the base; the given baseObject is ignored.
			return Merge(flags, destinationObject, olderObject, incomingObject);
		}


		private void GetObjectDiff(TextListObject tlObject, TextListObject tlBaseObject, ref Dictionary<TextListRow, int> notChangedRows,
			ref Dictionary<TextListRow, int> changedRows, ref Dictionary<TextListRow, int> insertedRows, ref Dictionary<TextListRow, int> removedRows)
		{
			for (int i = 0; i < tlObject.Count; i++)
			{
				TextListRow row = tlObject.GetTextListRowAt(i) as TextListRow;
				int index = -1;

				if (tlBaseObject.ContainsText(row.ID, 0, out index))
				{
					TextListRow checkRow = tlBaseObject.GetTextListRowAt(index) as TextListRow;
					if (row.Equals(checkRow))
						notChangedRows.Add(row, i);
					else
						changedRows.Add(row, i);
				}
				else
					insertedRows.Add(row, i);
			}

			// If there are rows removed, we can't find them by comparing 1. to 2. because we would do no insert, therefor we have to compare 2. to 1., but we only need this if there was any deletion
			if (notChangedRows.Count + changedRows.Count != tlBaseObject.Count)
			{
				// compare not in changedrows or notchanged --> removed rows
				for (int i = 0; i < tlBaseObject.Count; i++)
				{
					TextListRow row = tlBaseObject.GetTextListRowAt(i) as TextListRow;
					int index = -1;
					if (!tlObject.ContainsText(row.ID, 0, out index))
						removedRows.Add(row, i);
				}
			}
		}

		#region TextListRowComparer
		internal class TextListRowComparer : IEqualityComparer<TextListRow>
		{
			internal static readonly TextListObject3WayMerger.TextListRowComparer INSTANCE = new TextListObject3WayMerger.TextListRowComparer();

			public bool Equals(TextListRow xObj, TextListRow yObj)
			{
				// Same reference or same id counts as equal; the row texts are not compared.
				if (xObj == yObj)
					return true;
				return xObj.ID.Equals(yObj.ID);
			}

			public int GetHashCode(TextListRow obj)
			{
				return obj.ID.GetHashCode();
			}
		}
		#endregion


		private bool HasSameLanguages(TextListObject obj1, TextListObject obj2)
		{
			if (obj1.Languages.Count != obj2.Languages.Count)
			{
				return false;
			}
			else
			{
				ArrayList aLanguages1 = obj1.Languages;
				ArrayList aLanguages2 = obj2.Languages;

				for (int i = 0; i < aLanguages1.Count; i++)
				{
					if (!string.Equals(((string)aLanguages1[i]), ((string)aLanguages2[i]), StringComparison.Ordinal))
					{
						return false;
					}
				}
			}
			return true;
		}
	}
}
