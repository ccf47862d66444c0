/*
 * Presents one stored credential (subject, user name, password) as a read-only leaf row with five
 * columns. The password column is masked unless Reveal is set. A comparer orders such rows by
 * subject and then by user name, both ignoring case.
 */
using System;
using System.Collections;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.UserManagementUI
{
	internal class PasswordManagerEntryNode : ITreeTableNode
	{
		public string Subject { get; private set; }
		public string UserName { get; private set; }
		public string Password { get; private set; }
		/// <summary>
		/// Settable from outside so the row can switch between the masked and the real password
		/// without being rebuilt.
		/// </summary>
		public bool Reveal { get; set; }

		private static readonly string REVEALED_PASSWORD = "**********";

		public PasswordManagerEntryNode(string subject, string userName, string password)
		{
			Subject = subject;
			UserName = userName;
			Password = password;
		}

		#region ITreeTableNode Members

		public int ChildCount
		{
			get { return 0; }
		}

		/// <summary>
		/// A leaf row has no children, so any index is out of range.
		/// </summary>
		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0: return Subject;
				case 1: return UserName;
				// When Reveal is false the fixed mask constant is shown, so the real password text
				// never reaches the column.
				case 2: return Reveal ? Password : REVEALED_PASSWORD;
				// Columns 3 and 4 carry no text of their own.
				case 3: return string.Empty;
				case 4: return string.Empty;
				// Only indexes 0 to 4 are valid columns.
				default: throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public void SetValue(int nColumnIndex, object value)
		{
			// Every column is read-only, matching IsEditable returning false.
			throw new NotSupportedException("This node is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException("nIndex1");
		}

		#endregion
	}

	internal class PasswordManagerEntryNodeComparer : IComparer
	{
		public static readonly PasswordManagerEntryNodeComparer Singleton = new PasswordManagerEntryNodeComparer();

		#region IComparer Members

		public int Compare(object x, object y)
		{
			// Callers must pass non-null PasswordManagerEntryNode objects; any other type fails
			// the cast, and null fails when Subject is read.
			var n1 = (PasswordManagerEntryNode)x;
			var n2 = (PasswordManagerEntryNode)y;
			// The true argument ignores case, so "Plc" and "PLC" tie and the user name decides the
			// order.
			int result = string.Compare(n1.Subject, n2.Subject, true);
			if (result == 0)
				result = string.Compare(n1.UserName, n2.UserName, true);
			return result;
		}

		#endregion
	}
}
