using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;

using PELTELOR.ElreVia.CrossReferenceView;

namespace PELTELOR.ElreVia.LegacyCrossReferenceView
{
	/// <summary>
	/// A node of a cross reference.
	/// </summary>
	internal class CrossRefNode : ITreeTableNode, IMessage
	{
		#region Constants

		/// <summary>
		/// Column indices, 0 to 7. GetValue, GetStringValue and Print all use them, and Print also
		/// uses them to index alColumnWidths, so their order must match the order of the table
		/// columns.
		/// </summary>
		public const int COLIDX_POU = 0;
		public const int COLIDX_NAME = 1;
		public const int COLIDX_ACCESS = 2;
		public const int COLIDX_TYPE = 3;
		public const int COLIDX_SCOPE = 4;
		public const int COLIDX_ADDRESS = 5;
		public const int COLIDX_LOCATION = 6;
		public const int COLIDX_COMMENT = 7;

		#endregion

		#region Static values

		private static readonly string ACCESS_READ = CrossReferenceView.I18N("Read");
		private static readonly string ACCESS_WRITE = CrossReferenceView.I18N("Write");
		private static readonly string ACCESS_CALL = CrossReferenceView.I18N("Call");
		private static readonly string ACCESS_DECLARATIVE = CrossReferenceView.I18N("Declaration");
		private static readonly string ACCESS_UNKNOWN = CrossReferenceView.I18N("Unknown");

		private static readonly string SCOPE_GLOBAL = CrossReferenceView.I18N("Global");
		private static readonly string SCOPE_LOCAL  = CrossReferenceView.I18N("Local");
		#endregion

		#region Non-static values

		private readonly ICrossReferenceNode _baseNode;
		private bool _bActivated;
		private readonly int _nSequenceNumber;
		#endregion Non-static values

		#region Construction

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="baseNode">The base node for creation of the cross ref node</param>
		/// <param name="SequenceNumber">Its position in the cross ref view for sorting</param>
		public CrossRefNode(ICrossReferenceNode baseNode, int SequenceNumber)
		{
			this._baseNode = baseNode;
			this._nSequenceNumber = SequenceNumber;
		}

		/// <summary>
		/// These properties read through to the base node on every access, so nothing is cached and
		/// each value follows what the base node currently reports.
		/// </summary>
		private ISignature			_signature		{ get  { return this._baseNode.Signature; }}
		private IMetaObject			_metaObject		{ get  { return this._baseNode.MetaObject; }}
		private string				_stLocation		{ get  { return this._baseNode.Location; }}
		private IAccessInfo			_accessInfo		{ get  { return this._baseNode.AccessInfo; }}
		private IIdentifierInfo		_identInfo		{ get  { return this._baseNode.IdentifierInfo; }}

		#endregion

		#region ITreeTableNode Members

		public bool HasChildren { get { return false; } }
		public int ChildCount {get {return 0;}}

		/// <summary>
		/// Gets the value stored in the cell at the given index.
		/// </summary>
		/// <param name="nColumnIndex">The index of the cell, starting with zero</param>
		/// <returns>The value stored in the cell</returns>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_POU:
				{
					string stName;

					// Only plain cross references, which have no message guid, get the qualified
					// name. A row carrying a message guid shows the meta object name instead, and
					// "???" is shown when neither is available.
					if (this._signature != null && this.MessageGuid == Guid.Empty)
					{
						stName = this.GetQualifiedName();
					}
					else if (this._metaObject != null)
					{
						stName = this._metaObject.Name;
					}
					else
					{
						stName = "???";
					}

					// Returns cell data rather than a string, so that the renderer can draw the
					// activation icon and sorting compares the label.
					return new CrossRefIconLabelTreeTableViewCellData(this, stName);
				}

				case COLIDX_NAME:
					return this._baseNode.NameText;

				case COLIDX_ACCESS:
					return this._baseNode.AccessText;

				case COLIDX_TYPE:
					return this._baseNode.TypeText;

				case COLIDX_SCOPE:
					return this._baseNode.ScopeTypeText;
				
				case COLIDX_ADDRESS:
					return this._baseNode.AddressText;

				case COLIDX_LOCATION:
					return this._stLocation;
					
				case COLIDX_COMMENT:
                {
                    // Rows that carry a message guid show an empty comment.
                    if (this.MessageGuid == Guid.Empty)
                    {
                        return this._baseNode.CommentText;
                    }

                    return string.Empty;
				}

				default:
					// Any index outside 0 to 7 is rejected.
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public string GetStringValue(int nColumnIndex, bool bUppercase)
		{
			// The POU cell value is cell data, not a string, so its text comes from POUName. That
			// name is always the qualified name, even for rows with a message guid.
			if (nColumnIndex == COLIDX_POU)
			{
				return (bUppercase ? this.POUName.ToUpperInvariant() : this.POUName);
			}

			// All other columns return strings. When bUppercase is true, the text must not be
			// null.
			String st =  this.GetValue(nColumnIndex) as String;
			return (bUppercase ? st.ToUpperInvariant() : st);
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		/// <param name="nColumnIndex"></param>
		/// <param name="value"></param>
		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This cell is read-only.");
		}

		public int GetIndex(ITreeTableNode node)
		{
			// This node has no children, so no node is ever found.
			return -1;
		}

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        /// <summary>
		/// Not supported.
		/// </summary>
		/// <param name="nIndex"></param>
		/// <returns></returns>
		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		/// <summary>
		/// No read-only array can be edited.
		/// </summary>
		/// <param name="nColumnIndex">Column to check</param>
		/// <returns>false</returns>
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		public ITreeTableNode Parent
		{
			get {return null;}
		}


		#endregion


		/// <summary>
		/// Returns the MetaObject, if there is one.
		/// </summary>
		/// <returns></returns>
		public IMetaObject MetaObject
		{
			get { return this._metaObject; }
		}

		/// <summary>
		/// Returns the source position, if there is one.
		/// </summary>
		/// <returns></returns>
		public ISourcePosition SourcePosition
		{
			get
			{
				if (_accessInfo != null)
				{
					return _accessInfo.Position;
				}
                return null;
			}
		}

		/// <summary>
		/// Gets or sets the activation state of the node.
		/// </summary>
		public bool Activated
		{
			get {return this._bActivated;}
			set {this._bActivated = value;}
		}

		/// <summary>
		/// Access info to the object that will be declared.
		/// </summary>
		public IAccessInfo AccessInfo { get { return this._accessInfo; } }

		public ISourcePosition GetDeclarationPosition(out IMetaObjectStub moStub)
		{
			moStub = null;
			// A declaration position needs identifier info with a signature. Without one, null is
			// returned and moStub stays null.
			if (this._identInfo == null || this._identInfo.Signature == null) return null;
			// The signature's library path is matched against project ids. If no loaded project
			// matches, the primary project is searched instead.
			IProject project = GetProjectByLibraryId(_identInfo.Signature.LibraryPath);
			int loadedOnProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			if (project != null)
			{
				loadedOnProjectHandle = project.Handle;
			}
			// moStub is set only if the object exists in the chosen project. A position is
			// returned only if a variable is also known.
			if (APEnvironment.ObjectMgr.ExistsObject(loadedOnProjectHandle, this._identInfo.Signature.ObjectGuid))
			{
				moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(loadedOnProjectHandle, this._identInfo.Signature.ObjectGuid);
				if (moStub != null)
				{
					if (_identInfo.Variable != null)
					{
						return _identInfo.Variable.SourcePosition;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Return a project in the project tree with the given library id.
		/// </summary>
		/// <param name="stLibraryId">A library id</param>
		/// <returns>The project, or null if this project is not loaded.</returns>
		private static IProject GetProjectByLibraryId(string stLibraryId)
		{
			foreach (IProject project in APEnvironment.Engine.Projects.Projects)
			{
				// The match is ordinal and ignores case. The first matching project wins.
				if (String.Compare(project.Id, stLibraryId, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return project;
				}
			}
			return null;
		}

		/// <summary>
		/// The name of the POU that contains the identifier.
		/// </summary>
		public string POUName { get { return this.GetQualifiedName(); } }

		/// <summary>
		/// The qualified name: objectname for POUs, objectname.methodname for methods as a reference, (actionname only for actions as references from within the object, not in the MO).
		/// </summary>
		/// <returns></returns>
		private string GetQualifiedName()
		{
			if (this._signature == null)
			{
				return "???";
			}

			const string PREFIX_GET = "__get";
			const string PREFIX_SET = "__set";

			// Methods, actions and transitions are shown as parent.name, for example
			// "FB_Motor.Start". This applies only when the parent guid is set and the parent
			// exists in the project of the access position. Otherwise the plain OrgName is
			// returned.
			if (this._signature.POUType == Operator.METHOD
				|| this._signature.POUType == Operator.ACTION
				|| this._signature.POUType == Operator.TRANSITION)
			{
				if (this._signature.ParentObjectGuid != Guid.Empty
					&& _accessInfo != null
					&& _accessInfo.Position != null
					&& APEnvironment.ObjectMgr.ExistsObject(_accessInfo.Position.ProjectHandle, this._signature.ParentObjectGuid))
				{
					IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_accessInfo.Position.ProjectHandle, this._signature.ParentObjectGuid);
					string stObjectName = moStub.Name;
					string stMethodName = this._signature.OrgName;

					bool isProperty = this._signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY);
					// The getter and setter of properties are handled as special methods.
					if (isProperty)
					{
						// Property accessors are stored under prefixed names. For example
						// "__getSpeed" becomes "Speed.Get", or just "Speed" when the transition
						// attribute is set. Replace removes every occurrence of the prefix, not
						// only the leading one.
						if (stMethodName.StartsWith(PREFIX_GET))
						{
							stMethodName = stMethodName.Replace(PREFIX_GET, "");
							if (!this._signature.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION)) stMethodName += ".Get";
						}
						if (stMethodName.StartsWith(PREFIX_SET))
						{
							stMethodName = stMethodName.Replace(PREFIX_SET, "");
							if (!this._signature.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION)) stMethodName += ".Set";
						}
					}

					
					return stObjectName + "." + stMethodName;
				}
			}
			
			return this._signature.OrgName;
		}

		/// <summary>
		/// String containing project location and offset information.
		/// </summary>
		public string Location { get { return this._stLocation; } }


		/// <summary>
		/// Sequence number for exact sorting
		/// </summary>
		public int SequenceNumber { get { return this._nSequenceNumber; } }

		/// <summary>
		/// Prints a cross ref entry to the graphics object g
		/// </summary>
		public int Print(Graphics g, Rectangle outRect, Font font, Brush brush, Pen pen,
			LList<int> alColumnWidths)
		{
			int nCurrentHeight = 0;
			// First pass: each visible column is measured wrapped at its own width, and the
			// tallest column sets the row height. A column with width zero is hidden.
			for (int i = 0; i < alColumnWidths.Count; i++) // determine the max height of cross ref entry
			{
				int nColWidth = alColumnWidths[i];
				if (nColWidth != 0) // do not print empty columns
				{
					int nNewHeight = g.MeasureString(this.GetStringValue(i, false), font, nColWidth).ToSize().Height;
					if (nNewHeight > nCurrentHeight)
						nCurrentHeight = nNewHeight;
				}
			}

			// first update the strings to be printed
			string stComment = this._baseNode.CommentText;

			// allocate area for the comment
			Rectangle commentRect = new Rectangle (outRect.X + alColumnWidths[COLIDX_POU],
												   outRect.Y + nCurrentHeight,
												   outRect.Width - alColumnWidths[COLIDX_POU],
												   outRect.Height);
			// update the height
			if (stComment != string.Empty)
			{
				int nCommentHeight = g.MeasureString("(*" + stComment + "*)", font, outRect.Width).ToSize().Height;
				nCurrentHeight += nCommentHeight;
			}
			// 12 extra pixels leave room for the separator line, which is drawn 6 pixels above the
			// bottom of the entry.
			nCurrentHeight += 12;
			// Nothing has been drawn at this point, so the caller can move the whole entry to the
			// next page.
			if (nCurrentHeight > outRect.Height) // take also separation line into account
				return -1; // does not fit any more, will be continued on the next page

			// now draw the cross ref entry
			int nCurrentPositionX = outRect.X;
			
			for (int i = 0; i < alColumnWidths.Count; i++) // draw the columns of the cross ref entry
			{
				int nColWidth = alColumnWidths[i];
				if (nColWidth != 0) // ignore empty columns
				{
					Rectangle columnRect = new Rectangle (nCurrentPositionX, outRect.Y, nColWidth, outRect.Height);
					g.DrawString(this.GetStringValue(i, false), font, brush, columnRect);
					nCurrentPositionX += nColWidth;
				} // ignore empty columns
			}
			// now draw the comment
			if (stComment != string.Empty)
				g.DrawString("(*" + stComment + "*)", font, brush, commentRect);

			// draw a dashed line that is used to separate entries
			pen.DashStyle = DashStyle.Dot;
			// The dotted line sits in the middle of the 12-pixel gap.
			g.DrawLine(pen, outRect.X, outRect.Y + nCurrentHeight - 6, outRect.X + outRect.Width, outRect.Y + nCurrentHeight - 6);
			// The pen belongs to the caller. It is set back to Solid afterwards, whatever style it
			// had before.
			pen.DashStyle = DashStyle.Solid;

			return nCurrentHeight; // return used height
		}
		
		/// <summary>
		/// Indicates whether this node a visible scope state (local or global), CommentText or local declaration.
		/// </summary>
		/// <returns></returns>
		public bool Visible
		{
			get
			{
				return this._baseNode.Visible;
			}
		}

		/// <summary>
		/// Indicates whether the name of the crossref node starts with IEC 1131-3 notation for physical addresses (%)
		/// </summary>
		/// <returns>Returns true if the node name is equal to an IEC address</returns>
		public bool IsIECAddress()
		{
			// Direct addresses such as "%IX0.0" start with a percent sign.
			return this._baseNode.Name.StartsWith("%");
		}

		#region IMessage Members

		/// <summary>
		/// The project in which the identifier can be found.
		/// </summary>
		public int ProjectHandle
		{
			get
			{
				if (_accessInfo != null && _accessInfo.Position != null)
				{
					return _accessInfo.Position.ProjectHandle;
				}
				// -1 means the hit has no source position.
				return -1;
			}
		}

		/// <summary>
		/// A unique reference to the location of an item in source code.
		/// </summary>
		public Guid PositionGuid
		{
			get
			{
				// Message rows are located by their message guid, and ordinary hits by their
				// object guid.
				if (this.MessageGuid != Guid.Empty) return this.MessageGuid;
				return this.ObjectGuid;
			}
		}

		/// <summary>
		/// The message guid if it denotes a message.
		/// </summary>
		public Guid MessageGuid
		{
			get
			{
				// Only IAccessInfo2 carries message and application guids. Other access infos
				// report Guid.Empty, so they are treated as plain cross references.
				if (_accessInfo != null && _accessInfo is IAccessInfo2)
				{
					return (_accessInfo as IAccessInfo2).MessageGuid;
				}
				return Guid.Empty;
			}
		}

		/// <summary>
		/// The object in which the identifier can be found.
		/// </summary>
		public Guid ObjectGuid
		{
			get
			{
				if (_accessInfo != null && _accessInfo.Position != null)
				{
					return _accessInfo.Position.ObjectGuid;
				}
				return Guid.Empty;
			}
		}

		public Guid ApplicationGuid
		{
			get
			{
				if (_accessInfo != null && _accessInfo is IAccessInfo2)
				{
					return (_accessInfo as IAccessInfo2).ApplicationGuid;
				}
				return Guid.Empty;
			}
		}

		/// <summary>
		/// The position of the identifier in the text of the object.
		/// </summary>
		public long Position
		{
			get
			{
				if (_accessInfo != null && _accessInfo.Position != null)
				{
					return _accessInfo.Position.Position;
				}
				return 0;
			}
		}

		/// <summary>
		/// The character position of the identifier in the text of the position.
		/// </summary>
		public short PositionOffset
		{
			get
			{
				if (_accessInfo != null && _accessInfo.Position != null)
				{
					return _accessInfo.Position.PositionOffset;
				}
				return 0;
			}
		}

		/// <summary>
		/// Number of characters in the text, starting at the mark, that comprise the source text range.
		/// </summary>
		/// <remarks>
		/// For messages not connected to any position this property returns zero.
		/// </remarks>
		public short Length
		{
			get
			{
				if (_accessInfo != null && _accessInfo.Position != null)
				{
					return _accessInfo.Position.Length;
				}
				return 0;
			}
		}

		/// <summary>
		/// A message text.
		/// </summary>
		public string Text
		{
			get
			{
				// The base node must also implement IMessage, otherwise this cast throws.
				return ((IMessage) this._baseNode).Text;
			}
		}

		/// <summary>
		/// Indicates wether the message refers to an error, warning, or is just an information.
		/// </summary>
		public Severity Severity
		{
			get
			{
				// Every row reports custom severity, never error or warning.
				return Severity.CustomSeverity;
			}
		}

		#endregion

		/// <summary>
		/// Returns the name text
		/// </summary>
		/// <returns></returns>
		internal string GetNameText()
		{
			return this._baseNode.NameText;
		}
	}
}
