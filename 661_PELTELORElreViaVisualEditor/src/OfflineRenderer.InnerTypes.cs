namespace PELTELOR.ElreVia.VisualEditor
{
	#region using

	using System;
	using System.Diagnostics;
	using System.Collections.Generic;
	using System.Linq;
	using System.Drawing.Drawing2D;
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.VisualElem;
	using PELTELOR.ElreVia.VisualObject;

	#endregion

	/// <summary>
	/// Represents a stack of elements, which contains the identifiers (hierarchy, distinct name) of the elements of the element hierarchy.
	/// </summary>
	public class ElementStack
	{
		/// <summary>
		/// The element stack.
		/// </summary>
		private readonly List<string> _elemStack = new List<string>();
					
		#region Methods (4) 

		// Public Methods (4) 

		/// <summary>
		/// Pushes the specified element on the stack. An identifier is created for the element to distinctly identify the element.
		/// </summary>
		/// <param name="elem">The element.</param>
		public void Push(IVisualElem elem)
		{
			int nTag = 0;
			IVisualElem6 visuElem6 = elem as IVisualElem6;
			if (visuElem6 != null)
				nTag = visuElem6.Id;
			// The id suffix keeps two elements with the same instance name apart; elements that
			// are not IVisualElem6 all get the suffix "_0", e.g. "Frame1_0".
			_elemStack.Add(elem.InstanceName+"_"+nTag.ToString());
		}

		/// <summary>
		/// Pops the element from the stack.
		/// </summary>
		public void Pop()
		{
			// Throws ArgumentOutOfRangeException when the stack is empty, so every Pop must follow
			// a matching Push.
			_elemStack.RemoveAt(_elemStack.Count-1);
		}

		/// <summary>
		/// Generates and returns a string representation of the elements on the stack, discarding the top element from the stack.
		/// </summary>
		/// <returns>The dot separated identifiers of all elements except the top element.</returns>
		public string GetPreviousToString()
		{
			// With a single entry, Take(0) yields nothing and the result is an empty string, the
			// same as for an empty stack.
			if (_elemStack.Count >= 1)
				return string.Join(".", _elemStack.Take(_elemStack.Count - 1));
			else
				return string.Empty;
		}

		/// <summary>
		/// Converts the elements of the stack to a string, separating the single elements with the dot character.
		/// The bottom element is the first element of the generated string; further elements follow.
		/// </summary>
		/// <returns>The dot separated identifiers of all elements on the stack.</returns>
		public override string ToString()
		{
			return string.Join(".", _elemStack);
		}
		#endregion Methods 
	} // class ElementStack closed

	/// <summary>
	/// Holds the group being temporarily ungrouped and the ids of its member elements; after Reset
	/// neither query matches any element.
	/// </summary>
	internal class TemporaryUngroupingInfo
	{
		private Guid? _ungroupingGroup = null;
		private HashSet<Guid> _ungroupingElems = null;

		internal void Reset()
		{
			_ungroupingGroup = null;
			_ungroupingElems = null;
		}

		internal void Set(Guid group, IEnumerable<Guid> elems)
		{
			// The ids are copied into a new set, so later changes to the passed sequence do not
			// affect the lookups, and duplicates collapse into one entry.
			_ungroupingGroup = group; _ungroupingElems = new HashSet<Guid>(elems);
		}

		internal bool IsUngroupingGroup(IVisualElem elem)
		{
			Debug.Assert(elem != null, "elem != null");
			return _ungroupingGroup.HasValue && (_ungroupingGroup.Value == elem.Identification);
		}

		internal bool IsUngroupingElem(IVisualElem elem)
		{
			Debug.Assert(elem != null, "elem != null");
			return (_ungroupingElems != null) && _ungroupingElems.Contains(elem.Identification);
		}
	}
} // PELTELOR.ElreVia.VisualEditor closed
