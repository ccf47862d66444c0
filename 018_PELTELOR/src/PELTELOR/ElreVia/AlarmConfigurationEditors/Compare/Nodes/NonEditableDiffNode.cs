using System;
using System.Drawing;
using System.Collections.Generic;

using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
	/// <summary>
	/// Class for read-only values without own nodes.
	/// They will be represented by its <see cref="ToString"/> method.
	/// </summary>
	internal class NonEditableDiffNode : AttributedDiffNode, IDiffGenericNode
	{
		#region fields

		/// <summary>
		/// The represented value.
		/// </summary>
		protected readonly object _value;
	
		#endregion fields

		#region construction

		/// <summary>
		/// Constructs an <see cref="NonEditableDiffNode"/>.
		/// </summary>
		/// <param name="value">The represented value.</param>
		internal NonEditableDiffNode(object value)
		{
			_value = value;
		}
		#endregion construction

		#region IDiffGenericNode Members

		/// <summary>
		/// Behaves like for <see cref="IDiffGenericNode"/>.
		/// </summary>
		public IList<IDiffGenericNode> ChildNodes
		{
			// A fresh empty array on every call, so callers get no shared list and never see
			// children.
			get { return new IDiffGenericNode[] { }; }
		}

		/// <summary>
		/// Behaves like for <see cref="IDiffGenericNode"/>.
		/// </summary>
		public virtual bool EqualsFlat(IDiffGenericNode other)
		{
			NonEditableDiffNode sOther = other as NonEditableDiffNode;
			if (sOther == null)
			{
				return false;
			}

			// Two null values count as equal; a null value never equals a non-null one.
			if (_value == null)
			{
				return sOther._value == null;
			}
			else
			{
				// Equality is decided by the value's own Equals, so boxed value types compare by
				// value and reference types by whatever Equals they define.
				return _value.Equals(sOther._value);
			}
		}

		/// <summary>
		/// No own icon since only describes a value.
		/// </summary>
		public virtual Icon Icon
		{
			get { return null; }
		}

		#endregion IDiffGenericNode Members

		#region IDiffStringable Members

		/// <summary>
		/// Their string representation is made using <see cref="Object.ToString"/>.
		/// </summary>
		public virtual string GetString()
		{
			// A null value shows as an empty string rather than raising an exception.
			if (_value == null)
			{
				return string.Empty;
			}
			else
			{
				return _value.ToString();
			}
		}

		#endregion
	}
}
