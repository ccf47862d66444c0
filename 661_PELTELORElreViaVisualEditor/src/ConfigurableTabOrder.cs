/*
 * Keeps a tab index for each visual element id and tells automatic indices, which come from list
 * position, apart from explicit ones that are also stored on the element's TabOrder. On the
 * element, a null TabOrder means automatic and -1 means left out of the tab order. BuildTabOrder
 * seeds the map from a list, and AddElement then places new elements after the highest index.
 * ElementListValueChanged applies an edit through SetExplicitTabIndexAction, moves other elements
 * off the index it collides with, and hands all the actions to the editor's PerformUndoActions.
 */
namespace PELTELOR.ElreVia.VisualEditor
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using VisualElem;

	using PELTELOR.ElreVia.Core.Objects;

	public class ConfigurableTabOrder
	{
		/// <summary>
		/// Keyed by element Id; a null TabIndex with IsDefaultValue false marks an element left out
		/// of the tab order.
		/// </summary>
		private Dictionary<int, TabOrderItem> _taborderItems;
		private readonly VisualEditor _editor;

		public ConfigurableTabOrder(VisualEditor editor)
		{
			this._editor = editor;
			this._taborderItems = new Dictionary<int, TabOrderItem>();
		}

		public void BuildTabOrder(List<IVisualElem22> elements)
		{
			this._taborderItems.Clear();
			for (var i = 0; i < elements.Count; i++)
			{
				var element = elements[i];
				// An automatic element takes its list position as its index, so the third element
				// gets 2.
				if (element.TabOrder == null)
				{
					this._taborderItems[element.Id] = new TabOrderItem(i);
				}
				else if (element.TabOrder == -1)
				{
					this._taborderItems[element.Id] = new TabOrderItem(null, false);
				}
				else
				{
					this._taborderItems[element.Id] = new TabOrderItem(element.TabOrder, false);
				}
			}
		}

		private TabOrderItem CreateNewElement(IVisualElem22 element)
		{
			// Max over nullable ints ignores nulls and returns null for an empty sequence, so
			// either maximum may be null.
			var maxAutomaticTabIndex = this._taborderItems.Values.Where(t => t.IsDefaultValue).Max(taborderItem => taborderItem.TabIndex);
			var maxValue = this._taborderItems.Values.Where(t => !t.IsDefaultValue).Max(taborderItem => taborderItem.TabIndex);

			// If every item is left out, the count stands in for the last automatic index: three
			// such items give the new element 3.
			if (this._taborderItems.Any() && maxValue == null && maxAutomaticTabIndex == null)
			{
				maxAutomaticTabIndex = this._taborderItems.Count - 1;
			}

			// The new element goes after the larger maximum, and on a tie the explicit one wins:
			// automatic 4 and explicit 4 write TabOrder 5 onto the element.
			if (maxAutomaticTabIndex != null && maxValue != null)
			{
				if (maxAutomaticTabIndex > maxValue)
				{
					return new TabOrderItem(maxAutomaticTabIndex + 1);
				}

				element.TabOrder = maxValue + 1;
				return new TabOrderItem(maxValue + 1, false);
			}

			if (maxAutomaticTabIndex != null)
			{
				return new TabOrderItem(maxAutomaticTabIndex + 1);
			}

			if (maxValue != null)
			{
				element.TabOrder = maxValue + 1;
				return new TabOrderItem(maxValue + 1, false);
			}
			// Reached only when the map is empty, since any entry makes one of the maximums
			// non-null above.
			if (element.TabOrder == -1)
			{
				return new TabOrderItem(null, false);
			}
			return new TabOrderItem(0);
		}

		public void AddElement(IVisualElem22 element)
		{
			// Ids that are already tracked are skipped, so adding an element twice keeps its first
			// entry.
			if (!this._taborderItems.ContainsKey(element.Id) && this._editor.CurrentVisualElemList.Count != 0)
			{
				this._taborderItems[element.Id] = this.CreateNewElement(element);
			}
		}

		public bool GetDefaultSetting(IVisualElem22 element)
		{
			return this._taborderItems[element.Id].IsDefaultValue;
		}

		public void SetElementIndex(int elementId, int? newTabIndex, bool setDefault = false)
		{
			// A null index fails this lifted comparison and falls through to the else branch;
			// non-null values outside 0..32767 change nothing.
			if (newTabIndex >= 0 && newTabIndex <= 32767)
			{
				this._taborderItems[elementId].IsDefaultValue = setDefault;
				// The index stays in the map, but the element's TabOrder is cleared to null so
				// that it counts as automatic.
				if (setDefault)
				{
					var visElement = this._editor.FindElementById(elementId) as IVisualElem22;
					visElement.TabOrder = null;
					this._taborderItems[elementId].TabIndex = newTabIndex;
				}
				else
				{
					var visElement = this._editor.FindElementById(elementId) as IVisualElem22;
					visElement.TabOrder = newTabIndex;
					this._taborderItems[visElement.Id].TabIndex = newTabIndex;
				}
			}
			else
			{
				if (newTabIndex == null)
				{
					var visElement = this._editor.FindElementById(elementId) as IVisualElem22;
					this._taborderItems[elementId].TabIndex = null;
					this._taborderItems[elementId].IsDefaultValue = setDefault;
					visElement.TabOrder = -1;
				}
			}
		}

		/// <summary>
		/// The edited element keeps its index while each clash is pushed up by one. With the edited
		/// element set to 2, A at 2 and B at 3, A becomes 3, then collides with B, which becomes 4.
		/// </summary>
		private List<Tuple<IVisualElem, int?>> GetChangedElements(IVisualElem22 lastAddedElement)
		{
			var lastItem = this._taborderItems[lastAddedElement.Id];
			var updateList = new List<Tuple<IVisualElem, int?>>();
			if(lastItem.TabIndex == null || lastItem.TabIndex < 0)
			{
				return updateList;
			}
			//Only if the last added element has a valid index which is the same as another element

			var items = this._taborderItems.Where(t => t.Key != lastAddedElement.Id).ToDictionary(t => t.Key, t => t.Value.TabIndex);
			var badValues = items.Where(t => t.Value.Equals(lastItem.TabIndex)).ToDictionary(i => i.Key, i => i.Value);

			while (badValues.Any())
			{
				var badValue = badValues.First();
				items[badValue.Key] = items[badValue.Key] + 1;
				updateList.Add(Tuple.Create(this._editor.FindElementById(badValue.Key), items[badValue.Key]));

				badValues = items.Where(t => t.Value != null)
					.GroupBy(t => t.Value)
					.Where(c => c.Skip(1).Any())
					.SelectMany(c => c)
					.ToDictionary(t => t.Key, t => t.Value);
				// The element just bumped is removed, so its partner in the new duplicate is
				// bumped next.
				badValues.Remove(badValue.Key);
			}
			return updateList;
		}

		/// <summary>
		/// Unless ignoreDefault is set, automatic indices come back negated (3 gives -3) so callers
		/// can tell them from explicit ones. Index 0 cannot be negated distinctly, so it maps to
		/// -32768.
		/// </summary>
		public int? GetExistingIndex(IVisualElem22 element, bool ignoreDefault = false)
		{
			if (element.TabOrder >= 0)
			{
				return element.TabOrder;
			}
			if(element.TabOrder == -1)
			{
				return null;
			}
			if (this._taborderItems.ContainsKey(element.Id))
			{
				if (this._taborderItems[element.Id].TabIndex == 0 && !ignoreDefault)
				{
					return -32768;
				}
				if (this._taborderItems[element.Id].IsDefaultValue && !ignoreDefault)
				{
					var tabindex = this._taborderItems[element.Id].TabIndex;
					if(tabindex == null)
					{
						return null;
					}
					return tabindex * -1;
				}
				return this._taborderItems[element.Id].TabIndex;
			}
			throw new Exception(String.Format("No index with id: {0} found.", element.Id));
		}

		/// <summary>
		/// ignoreDefault defaults to true here, so the raw map indices are returned without
		/// negation.
		/// </summary>
		public List<Tuple<int, int?>> GetExistingIdIndexList(IVisualElem22[] elements, bool ignoreDefault = true)
		{
			var items = new List<Tuple<int, int?>>();
			foreach(var element in elements)
			{
				items.Add(Tuple.Create(element.Id, this.GetExistingIndex(element, ignoreDefault)));
			}
			return items;
		}

		public void ResetSelectedElements(IEnumerable<IVisualElem22> selectedElements)
		{
			// Only elements with explicit indices produce actions, and nothing is performed when
			// there are none.
			var DropAddedTabIndex = selectedElements.Where(s => !this._taborderItems[s.Id].IsDefaultValue);
			if (DropAddedTabIndex.Any())
			{
				var actions = new List<IUndoableAction>();
				foreach(var element in DropAddedTabIndex)
				{
					actions.Add(new SetExplicitTabIndexAction(this._editor, element, 0, true));
				}
				this._editor.PerformUndoActions(actions, true);
			}
		}

		/// <summary>
		/// The elements get consecutive indices in array order, so three elements at 5 get 5, 6 and
		/// 7. Each step also shifts colliding elements, and the compound action brackets all of it.
		/// </summary>
		public void MoveToTabOrder(IVisualElem22[] selectedElements, int newPosition)
		{
			var newPos = newPosition;
			if (selectedElements.Any())
			{
				this._editor.UndoManager.BeginCompoundAction("MoveToTabOrder");
				foreach (var element in selectedElements)
				{
					this.ElementListValueChanged(element, newPos, false);
					newPos += 1;
				}
				this._editor.UndoManager.EndCompoundAction();
			}
		}

		public void ElementListValueChanged(IVisualElem22 editedElement, int? newTabIndex, bool splitActions = true)
		{
			var actions = new List<IUndoableAction>();
			var action = new SetExplicitTabIndexAction(this._editor, editedElement, newTabIndex, false);
			// Redo runs before GetChangedElements, which reads the edited element's current map
			// entry.
			action.Redo();
			actions.Add(action);

			// When split, the edit itself is performed on its own and the follow-up shifts
			// separately; MoveToTabOrder passes false to keep them together.
			if (splitActions)
			{
				this._editor.PerformUndoActions(actions, false);
				actions.Clear();
			}

			var updateList = this.GetChangedElements(editedElement);

			foreach (var update in updateList)
			{
				var action_ = new SetExplicitTabIndexAction(this._editor, update.Item1 as IVisualElem22, update.Item2, false);
				action_.Redo();
				actions.Add(action_);
			}
			this._editor.PerformUndoActions(actions, false);
		}

		internal class TabOrderItem
		{
			public int? TabIndex { get; set; }
			public bool IsDefaultValue { get; set; }

			private TabOrderItem tabOrderItem;

			public TabOrderItem(int? tabindex, bool isDefaultValue = true)
			{
				this.TabIndex = tabindex;
				this.IsDefaultValue = isDefaultValue;
			}

			public TabOrderItem(TabOrderItem tabOrderItem)
			{
				this.tabOrderItem = tabOrderItem;
			}
		}
	}
}
