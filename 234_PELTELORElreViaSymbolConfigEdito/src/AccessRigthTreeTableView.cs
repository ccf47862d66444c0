using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Core.GUI.Services;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	///<summary class="publicApi">Is used by the symbol configuration editor to draw symbol accee rights</summary>
	public class AccessRightTreeTableViewRenderer : ITreeTableViewRenderer
	{
		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			SymbolAccessRightsData data = node.CellValues[nColumnIndex] as SymbolAccessRightsData;
			if (data == null)
				return;

			Rectangle cellBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.All);
			Icon icon = CommonIcons.GetIcon(data.Access);

			if (icon != null)
			{
				// The icon is centred both ways. Access values without an icon leave the cell
				// blank.
				Rectangle rect = new Rectangle(cellBounds.Left + ((cellBounds.Width - icon.Width) / 2), cellBounds.Top + ((cellBounds.Height - icon.Height) / 2), icon.Width, icon.Height);
				g.DrawIcon(icon, rect);
			}
		}

		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			return node.GetBounds(nColumnIndex, CellBoundsPortion.All);
		}

		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			// Wide enough for the widest access icon plus 4 px, whatever the cell's value.
			return CommonIcons.SymbolAccessMaxIconWidth + 4;
		}

		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			SymbolAccess? sa = node.CellValues[nColumnIndex] as SymbolAccess?;

			if (sa.HasValue)
				return sa.ToString();

			return "";
		}

		internal static readonly AccessRightTreeTableViewRenderer Singleton = new AccessRightTreeTableViewRenderer();
	}

	///<summary class="publicApi">Is used by the symbol configuration editor to edit symbol access rights</summary>
	public class AccessRightTreeTableViewEditor : ITreeTableViewEditor
	{
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			// No visible control is needed. A zero-sized text box only carries the next access
			// state in Tag, and bEditComplete ends the edit at once, so one click cycles the
			// right.
			TextBox textbox = new TextBox();
			textbox.Bounds = Rectangle.Empty;

			SymbolAccessRightsData data = (SymbolAccessRightsData)node.CellValues[nColumnIndex];
			// Read-only data leaves Tag null.
			if (!data.Readonly)
				textbox.Tag = data.NextAccess();
			bEditComplete = true;
			return textbox;
		}

		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			// Null when the edit started on read-only data, because Tag was never set.
			return control.Tag as SymbolAccessRightsData;
		}

		/// <summary>
		/// One-click editing applies only to editable access data. Other cells and read-only data
		/// open no editor.
		/// </summary>
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			SymbolAccessRightsData data = node.CellValues[nColumnIndex] as SymbolAccessRightsData;
			return data != null && !data.Readonly;
		}

		internal static readonly AccessRightTreeTableViewEditor Singleton = new AccessRightTreeTableViewEditor();
	}
	///<summary class="publicApi">Represents the symbol access rights for both a concrete access right and the maximum attainable access right</summary>
	public class SymbolAccessRightsData
	{
		private SymbolAccess _sa;
		private SymbolAccess _saMax;
        internal readonly bool Readonly;

		/// <summary>
		/// The order in which NextAccess cycles the rights. A value not listed here cannot be
		/// reached by cycling.
		/// </summary>
		internal static readonly SymbolAccess[] RIGHTS = new SymbolAccess[] { 
                    SymbolAccess.NoAccess, 
                    SymbolAccess.Read, 
                    SymbolAccess.Write, 
                    SymbolAccess.ReadWrite, 
                    SymbolAccess.Invoke, 
                    SymbolAccess.Read | SymbolAccess.Invoke, 
                    SymbolAccess.Write | SymbolAccess.Invoke, 
                    SymbolAccess.ReadWrite | SymbolAccess.Invoke 
                };

		/// <summary>
		///  Checks if the given <see cref="SymbolAccess"/> state is permitted 
		/// </summary>
		/// <param name="sa">The <see cref="SymbolAccess"/> state to check</param>
		/// <returns>Returns true if the given <see cref="SymbolAccess"/> state is permitted, otherwhise false.</returns>
		internal bool IsPermitted(SymbolAccess sa)
		{
			// Permitted only when every bit of sa is also set in the maximum.
			if ((sa & _saMax) == sa)
				return true;
			return false;
		}

		/// <summary>
		/// Create a new <see cref="SymbolAccessRightsData"/> where the current access is set to the next permitted state
		/// </summary>
		/// <returns>The new <see cref="SymbolAccessRightsData"/></returns>
		public SymbolAccessRightsData NextAccess()
		{
			if (Readonly)
				return this;

			// Tries the entries after the current one, wrapping around, and returns a new instance
			// while this one stays unchanged. Example: with maximum Read | Invoke and current
			// Read, the first candidate after Read whose bits all lie in the maximum is taken, at
			// the latest Invoke.
			int nIndex = Array.IndexOf(RIGHTS, _sa);
			int nStartIndex = nIndex;
			do
			{
				nIndex = (nIndex + 1) % RIGHTS.Length;

				SymbolAccess sa = RIGHTS[nIndex];
				if (IsPermitted(sa))
					return new SymbolAccessRightsData(sa, _saMax);
			} while (nIndex != nStartIndex);

			// Reached only after a full round without a permitted candidate; the current instance
			// is then kept.
			System.Diagnostics.Trace.Fail("NextAccess did not find a permitted state");
			return this;
		}

		///<summary class="publicApi">Create a new instance of the <see cref="SymbolAccessRightsData"/> class</summary>
		public SymbolAccessRightsData(SymbolAccess acc, SymbolAccess accMax)
		{
			_sa = acc;
			_saMax = accMax;
            Readonly = false;
		}
		///<summary class="publicApi">Create a new instance of the <see cref="SymbolAccessRightsData"/> class</summary>
        public SymbolAccessRightsData(SymbolAccess acc)
			: this(acc, SymbolAccess.NoAccess)
		{
            // Read-only form: the maximum is NoAccess and NextAccess always returns the same
            // instance.
            Readonly = true;
		}

		///<summary class="publicApi">Gets or sets the current <see cref="SymbolAccess"/></summary>
		public SymbolAccess Access 
        { 
            get { return _sa; }
            set { _sa = value; }
        }
		///<summary class="publicApi">Gets or sets the maximum <see cref="SymbolAccess"/>. This supports a new permission 
        /// system allowing to grant invocation rights w/o read or write rights. The maximum access state helps 
        /// to merge the absolute permission state on leaf and node items.</summary>
        public SymbolAccess MaximalAccess 
        { 
            get { return _saMax; }
            set { _saMax = value; }
        }
	}
}
