/*
 * Collects the numbered AnimationInitValue attributes of an installed visual element type as
 * path/value pairs. The constructor looks the type up in the repository and passes it to
 * Initialize. Initialize reads AnimationInitValue1, AnimationInitValue2 and onward until one is
 * missing, malformed or throws. GetInitValues then returns the collected pairs.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// helper class to read attributes AnimationInitValue1,
	/// AnimationInitValue2,..., AnimationInitValueN from an element.
	/// </summary>
	internal class AnimationInitHelper
	{
		/// <summary>
		/// Filled only by Initialize; each call appends, so calling it a second time adds the same
		/// pairs again.
		/// </summary>
		private List<PathAndValue> _AnimationInitList = new List<PathAndValue>();

		public AnimationInitHelper(string stElementTypeName)
		{
			if (stElementTypeName == null)
				throw new ArgumentNullException("stElementTypeName");
			IVisualElementIdentification elem = APEnvironment.VisualElementRepository.FindInstalledElement(stElementTypeName);
			if (elem == null)
				throw new ArgumentOutOfRangeException("stElementTypeName",
					string.Format("The requested element type '{0}' is not available in the active visualization profile.", stElementTypeName));
			IVisualElementIdentification5 elem5 = elem as IVisualElementIdentification5;
			// Element types that lack the extended identification interface are accepted but leave
			// the list empty.
			if (elem5 == null)
				return;
			Initialize(elem5);
		}

		internal void Initialize(IVisualElementIdentification5 elem)
		{
			if (elem == null)
				throw new ArgumentNullException("elem");
			string stAttrName = "AnimationInitValue";
			int nIndex = 1;
			while (true)
			{
				try
				{
					string stCurrentAttrName = stAttrName + nIndex.ToString();
					// The numbering must have no gaps: with attributes 1 and 3 but no 2, only the
					// first is read.
					if (!elem.HasAttribute(stCurrentAttrName))
						break;
					// stPath|Value
					string[] elements = elem.GetAttributeValue(stCurrentAttrName).Split('|');
					// The scan stops at the first value that does not split into exactly two
					// parts. "Pos.X|10" gives path "Pos.X" and value text "10", while "a|b|c" ends
					// the scan.
					if (elements.Length != 2)
						break;
					string stPath = elements[0];
					string stValueText = elements[1];
					// The value is kept as the raw text after the bar; it is not converted to a
					// typed value here.
					this._AnimationInitList.Add(new PathAndValue(stPath, stValueText));
					nIndex++;
				}
				catch
				{
					// Any exception while reading ends the scan, and the pairs read so far are
					// kept.
					break;
				}

			}
		}

		public IEnumerable<PathAndValue> GetInitValues()
		{
			return _AnimationInitList;
		}

	}

	internal class PathAndValue
	{
		private string _stPath;
		private object _Value;

		internal PathAndValue(string stPath, object Value)
		{
			this._stPath = stPath;
			this._Value = Value;
		}

		public string MemberPath
		{
			get { return _stPath; }
		}

		public object Value
		{
			get { return _Value; }
		}
	}
}
