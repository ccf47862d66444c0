using System;
using System.Drawing;
using System.Collections.Generic;

using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.RuntimeStorage;
using System.Collections;
using System.Diagnostics;


namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
	#region members

	/// <summary>
	/// Class for values that can be <c>null</c>.
	/// They will be displayed in their own node with used assigments that describe how a modification are done.
	/// In the parent node they are represented by its text if the given value is not <c>null</c>.
	/// </summary>
	internal sealed class NullableValueEditableDiffNode : EditableDiffNode
	{
		#region fields

		/// <summary>
		/// The represented value, but only for checking against <c>null</c>.
		/// </summary>
		private object _valueToCheckAgainstNull;

		#endregion fields

		#region construction

		/// <summary>
		/// Constructs an <see cref="NullableValueEditableDiffNode"/>.
		/// </summary>
		/// <param name="value">The represented value.</param>
		/// <param name="valueToCheckAgainstNull">The value whose <c>null</c>-ness is representative.</param>
		/// <param name="eConfigurationEntry">The represented configuration entry.</param>
		/// <param name="assignmentDescription">The assignment as an <see cref="IAssignmentDescription"/>.</param>
		internal NullableValueEditableDiffNode(object value, object valueToCheckAgainstNull, ConfigurationEntry eConfigurationEntry, IAssignmentDescription assignmentDescription)
			:this(value, valueToCheckAgainstNull, eConfigurationEntry, assignmentDescription, null)
		{
		}

		/// <summary>
		/// Constructs an <see cref="NullableValueEditableDiffNode"/>.
		/// </summary>
		/// <param name="value">The represented value.</param>
		/// <param name="valueToCheckAgainstNull">The value whose <c>null</c>-ness is representative.</param>
		/// <param name="eConfigurationEntry">The represented configuration entry.</param>
		/// <param name="assignmentDescription">The assignment as an <see cref="IAssignmentDescription"/></param>
		/// <param name="icon">The node's icon (can be <c>null</c>).</param>
		internal NullableValueEditableDiffNode(object value, object valueToCheckAgainstNull, ConfigurationEntry eConfigurationEntry, IAssignmentDescription assignmentDescription, Icon icon)
			: base(value, eConfigurationEntry, assignmentDescription, icon)
		{
			_valueToCheckAgainstNull = valueToCheckAgainstNull;
		}

		#endregion

		#region own functions

		/// <summary>
		/// If the member used for <c>null</c>-ness is not <c>null</c> the value's string representation of the base class is returned, else an empty string.
		/// </summary>
		public override string GetString()
		{
			// Emptiness depends on the separate check value, not on the shown value, so a non-null
			// value can still display as empty.
			if (_valueToCheckAgainstNull == null) return string.Empty;
			else return base.GetString();
		}
		#endregion own functions
	}

	/// <summary>
	/// Class for nullable colors without own nodes.
	/// They will be represented by its <see cref="System.Drawing.Color.ToString"/> method.
	/// </summary>
	internal sealed class NullableColorEditableDiffNode : EditableDiffNode
	{
		#region construction

		/// <summary>
		/// Constructs an <see cref="NullableColorEditableDiffNode"/>.
		/// </summary>
		/// <param name="nullableColor">The represented color. Can be <c>null</c>.</param>
		/// <param name="eConfigurationEntry">The represented configuration entry.</param>
		/// <param name="assignmentDescription">The assignment as an <see cref="IAssignmentDescription"/>.</param>
		internal NullableColorEditableDiffNode(INullableColor nullableColor, ConfigurationEntry eConfigurationEntry, IAssignmentDescription assignmentDescription)
			: base(nullableColor, eConfigurationEntry, assignmentDescription, null)
		{
			if (nullableColor != null)
			{
				// A null colour leaves the icon null, so only set colours get a swatch.
				_icon = MakeCompletelyFilledIcon(nullableColor.Color, 16);
			}
		}

		#endregion construction

		#region IDiffGenericNode Members


		/// <summary>
		/// Tests the represented values of both nodes for equallity. If the both values are not <c>null</c> their <see cref="System.Drawing.Color"/> instances will be tested for equallity.
		/// </summary>
		public override bool EqualsFlat(IDiffGenericNode other)
		{
			NullableColorEditableDiffNode sOther = other as NullableColorEditableDiffNode;
			if (sOther == null)
			{
				return false;
			}

			INullableColor sValue = _value as INullableColor;
			INullableColor sOtherValue = sOther._value as INullableColor;
			if (sValue == null && sOtherValue == null)
			{
				return true;
			}
			else if (sValue != null && sOtherValue != null)
			{
				// Only the Color is compared, so two different INullableColor instances with the
				// same colour count as equal.
				return sValue.Color.Equals(sOtherValue.Color);
			}

			// Exactly one side being null counts as a difference.
			return false;
		}


		#endregion IDiffGenericNode Members

		#region IDiffStringable Members

		/// <summary>
		/// Their string representation is made using the color's <see cref="System.Drawing.Color.ToString">ToString</see> method.
		/// </summary>
		public override string GetString()
		{
			if (_value == null)
			{
				return string.Empty;
			}
			else if (_value is INullableColor)
			{
				return ((INullableColor)_value).Color.ToString();
			}
			else
			{
				// A value that is not an INullableColor is a usage error; release builds show
				// "???".
				System.Diagnostics.Debug.Assert(false, "NullableColorEditableDiffNode with wrong value used");
				return "???";
			}
		}


		#endregion IDiffStringable Members

		/// <summary>
		/// Creates an <see cref="Icon"/> instance from a certain <see cref="Color"/> instance completely filled in the given size.
		/// </summary>
		/// <param name="color">The color to display.</param>
		/// <param name="iSize">The size of each <see cref="Icon"/> rectangel.</param>
		/// <returns>The created instance.</returns>
		internal static Icon MakeCompletelyFilledIcon(Color color, int iSize)
		{
			Icon icon = null;

			// All drawing objects are disposed here; only the returned icon outlives this method.
			using (Bitmap bmp = new Bitmap(iSize, iSize))
			{
				using (System.Drawing.Graphics gr = System.Drawing.Graphics.FromImage(bmp))
				{
					gr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

					using (Brush br = new SolidBrush(color))
					{
						// The fill covers the whole square first, then the black one-pixel border
						// is drawn over its edge.
						gr.FillRectangle(br, 0, 0, iSize, iSize);
					}
					using (Pen p = new Pen(Color.Black))
					{
						// DrawRectangle draws one pixel past the given width and height, hence
						// iSize - 1; with 16 the border runs from pixel 0 to pixel 15.
						gr.DrawRectangle(p, 0, 0, iSize - 1, iSize - 1);
					}
					gr.Flush();
				}

				// GetHicon creates an unmanaged handle that Icon.FromHandle does not take over, so
				// it must be freed here.
				IntPtr handle = bmp.GetHicon();

				if (IntPtr.Zero != handle)
				{
					Icon hicon = Icon.FromHandle(handle);
					// The clone is taken before the handle is destroyed, so the returned icon does
					// not depend on the freed handle.
					icon = (Icon)hicon.Clone();
					User32.DestroyIcon(handle);
					hicon.Dispose();
				}
			}

			return icon;
		}
	}
	/// <summary>
	/// Class for <see cref="IDisplayOptions"/> values that represents the setting for a certain <see cref="AlarmState"/>.
	/// The value will be displayed in its own node with used assigments that describe how a modification are done.
	/// </summary>
	internal sealed class DisplayOptionDiffNode : TitledDiffNode
	{
		#region  fields

		private IDisplayOptions _displayOptions;
		private AlarmState _alarmState;
		#endregion fields

		#region construction

		/// <summary>
		/// Constructs an <see cref="DisplayOptionDiffNode"/> for a certain <see cref="AlarmState"/> with its assigned <see cref="IDisplayOptions"/>.
		/// </summary>
		/// <param name="alarmState">The alarm state.</param>
		/// <param name="displayOptions">The <see cref="IDisplayOptions"/>.</param>
		/// <param name="bAckInsteadOfConfirm">Acknowledge or confirm.</param>
		internal DisplayOptionDiffNode(AlarmState alarmState, IDisplayOptions displayOptions, bool bAckInsteadOfConfirm)
			: base(string.Format(Strings.CompareDisplayOptionsState_Text, AlarmConfigurationEditors.Common.Utils.GetAlarmStateName(alarmState, bAckInsteadOfConfirm)), null)
		{
			_displayOptions = displayOptions;
			_alarmState = alarmState;
		}

		#endregion construction

		#region own functions

		/// <summary>
		/// Returns the <see cref="IDisplayOptions"/>.
		/// </summary>
		internal IDisplayOptions DisplayOptions
		{
			get { return _displayOptions; }
		}

		/// <summary>
		/// Returns the <see cref="AlarmState"/>.
		/// </summary>
		internal AlarmState AlarmState
		{
			get { return _alarmState; }
		}

		#endregion own functions
	}

	/// <summary>
	/// Class for displaying <see cref="IDisplayOptions"/> with its <see cref="DisplayOptionDiffNode"/>s for the differenz <see cref="AlarmState"/>s.
	/// </summary>
	internal sealed class DisplayOptionsDiffNode : TitledDiffNode, IDiffGenericListNode
	{
		#region construction

		/// <summary>
		/// Constructs an <see cref="DisplayOptionsDiffNode"/>.
		/// </summary>
		internal DisplayOptionsDiffNode()
			: base(Strings.CompareDisplayOptions_Text, null)
		{
		}

		#endregion construction

		#region IDiffGenericListNode members

		/// <summary>
		/// Behaves like for <see cref="IDiffGenericListNode"/>.
		/// </summary>
		public override void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
		{
			// The cast throws when obj is not an alarm class object.
			IAlarmClassObject alarmClass = (IAlarmClassObject)obj;

			IEnumerator i = insertions.GetEnumerator();
			while (i.MoveNext())
			{
				DisplayOptionDiffNode node = (DisplayOptionDiffNode)i.Current;
				// Insertions are applied before deletions, so a state present in both lists ends
				// up without display options.
				alarmClass.SetDisplayOptions(node.AlarmState, node.DisplayOptions);
			}

			i = deletions.GetEnumerator();
			while (i.MoveNext())
			{
				DisplayOptionDiffNode node = (DisplayOptionDiffNode)i.Current;
				alarmClass.RemoveDisplayOptions(node.AlarmState);
			}

		}

		#endregion IDiffGenericListNode members
	}

	/// <summary>
	/// Class for sorting <see cref="IDiffGenericListMemberNode"/>s provided by <see cref="ListDiffNode{TAlarmConfigurationObject}"/>.
	/// </summary>
	internal sealed class ListMemberNodeComparer : IComparer<IDiffGenericListMemberNode>
	{
		#region fields

		/// <summary>
		/// The sort direction.
		/// </summary>
		private bool _bSortAscending;

		#endregion fileds

		#region construction

		/// <summary>
		/// Constructs an <see cref="ListMemberNodeComparer"/>.
		/// </summary>
		/// <param name="bSortAscending">Whether the sort direction should be ascending.</param>
		internal ListMemberNodeComparer(bool bSortAscending)
		{
			_bSortAscending = bSortAscending;
		}

		#endregion construction

		#region IComparable<IDiffGenericListMemberNode> Members

		/// <summary>
		/// Takes the value of <see cref="IDiffGenericListMemberNode.VirtualIndex">VirtualIndex</see> for sorting.
		/// </summary>
		public int Compare(IDiffGenericListMemberNode x, IDiffGenericListMemberNode y)
		{
			// Only VirtualIndex decides the order, so nodes with equal indices compare as equal.
			int iRes = x.VirtualIndex.CompareTo(y.VirtualIndex);

			if (_bSortAscending)
			{
				return iRes;
			}
			else
			{
				// Reverses the order for descending sorting; CompareTo returns small values, so
				// negating them cannot overflow.
				return -iRes;
			}
		}
		#endregion
	}

	/// <summary>
	/// Class for <see cref="IFileLimitDiffGenericContentProvider"/> that acts as a root node of <see cref="IFileLimitDiffGenericContentProvider"/> that provides the same <see cref="IFileLimit"/> type.
	/// </summary>
	internal sealed class FileLimitRootDiffNode : TitledDiffNode, IDiffGenericNodeWithReplacableChildren, IAcceptSingleChecker, IDiffGenericNodeWithProvider
	{
		#region fields

		/// <summary>
		/// The limit whose type is provided by this node.
		/// </summary>
		private IFileLimit _fileLimit;

		/// <summary>
		/// The <see cref="IDiffGenericContentProviderBase"/> that provides the children to this node.
		/// </summary>
		private IDiffGenericContentProviderBase _provider;

		#endregion

		#region construction

		/// <summary>
		/// Constructs an <see cref="FileLimitRootDiffNode"/>.
		/// </summary>
		/// <param name="provider">The <see cref="IDiffGenericContentProviderBase"/> that provides the children to this node. Should not be a sub node of the <see cref="IFileLimitDiffGenericContentProvider"/> that provides the <see cref="IFileLimit"/>s to differ in general.</param>
		/// <param name="fileLimit">The limit whose type is provided by this node.</param>
		internal FileLimitRootDiffNode(IDiffGenericContentProviderBase provider, IFileLimit fileLimit)
			: base(Strings.CompareLimit_Text, null)
		{
			_fileLimit = fileLimit;
			_provider = provider;
		}

		#endregion

		#region own functions

		/// <summary>
		/// Behaves like for <see cref="IDiffGenericNodeWithProvider"/>.
		/// </summary>
		public IDiffGenericContentProviderBase Provider
		{
			get { return _provider; }
		}

		#endregion

		#region IDiffGenericNodeWithReplacableChildren Members

		/// <summary>
		/// Sets the <see cref="IFileLimit"/> of the <see cref="IFileLimitDiffGenericContentProvider"/> which can be retrieved by <see cref="Provider"/> with the <see cref="IFileLimit"/> of the <see cref="FileLimitRootDiffNode"/> that is retrieved through the given <see cref="ElreVia.ProjectCompare.IDiffGenericChildReplacement.Replacement">IDiffGenericChildReplacement.Replacement</see> property.
		/// </summary>
		public void AssignChildReplacements(IObject modifiableObject, IEnumerable<IDiffGenericChildReplacement> replacements)
		{
			IEnumerator i = replacements.GetEnumerator();
			
			// Only the first replacement is used; the MoveNext result is not checked, so an empty
			// sequence makes Current throw.
			i.MoveNext();
			
			FileLimitRootDiffNode fileLimitRootNode = ((IDiffGenericChildReplacement)(i.Current)).Replacement as FileLimitRootDiffNode;

			if (fileLimitRootNode != null)
			{
				IDiffGenericSnippetProvider snippetProvider = _provider as IDiffGenericSnippetProvider;

				if (snippetProvider != null)
				{
					IFileLimitDiffGenericContentProvider parent = snippetProvider.Parent as IFileLimitDiffGenericContentProvider;

					if (parent != null)
					{
						// The whole limit of the replacement node is applied, so its type and all
						// its values replace the target's.
						parent.SetFileLimit(modifiableObject, fileLimitRootNode._fileLimit);
					}
				}
			}
		}

		#endregion

		#region IAcceptSingleChecker Members

		/// <summary>
		/// Only allows the acception if the given nodes are both encapsulated <see cref="FileLimitRootDiffNode"/>s that provide the same <see cref="IFileLimit"/> type (<see cref="IFileLimit.Type"/>).
		/// </summary>
		public bool CanAcceptSingle(IDiffGenericViewer viewer, IDiffGenericNode nodeLeft, IDiffGenericNode nodeRight)
		{
			FileLimitRootDiffNode sRootNodeLeft = NodeUtilities.GetAcceptSingleCheckerParent(nodeLeft, viewer, true) as FileLimitRootDiffNode;
			FileLimitRootDiffNode sRootNodeRight = NodeUtilities.GetAcceptSingleCheckerParent(nodeRight, viewer, false) as FileLimitRootDiffNode;

			if (sRootNodeLeft != null && sRootNodeRight != null)
			{
				// Different limit types, such as row count and file size, can never be accepted
				// one for the other.
				return sRootNodeLeft._fileLimit.Type.Equals(sRootNodeRight._fileLimit.Type);
			}
			return false;
		}

		#endregion
	}

	/// <summary>
	/// Class for <see cref="Operator"/> values.
	/// They will be displayed in their own node with used assigments that describe how a modification are done.
	/// In the parent node they are represented by its string representation if the given value is not <c>null</c>.
	/// </summary>
	internal sealed class OperatorEditableDiffNode : EditableDiffNode
	{
		#region construction

		/// <summary>
		/// Constructs an <see cref="OperatorEditableDiffNode"/>.
		/// </summary>
		/// <param name="value">The represented value.</param>
		/// <param name="eConfigurationEntry">The represented configuration entry.</param>
		/// <param name="assignmentDescription">The assignment as an <see cref="IAssignmentDescription"/>.</param>		
		internal OperatorEditableDiffNode(object value, ConfigurationEntry eConfigurationEntry, IAssignmentDescription assignmentDescription)
			: base(value, eConfigurationEntry, assignmentDescription)
		{
		}

		#endregion

		#region own functions

		/// <summary>
		/// Depending on the used <see cref="Operator"/> value its representing node string is returned if it is not <c>null</c>.
		/// </summary>
		public override string GetString()
		{
			// A null operator shows the "none" text rather than an empty string.
			if (_value == null) return Strings.CompareNone_Text;
			if (_value is Operator)
			{
				Operator val = (Operator)_value;
				string stOperator = null;
				switch (val)
				{
					case Operator.Greater:
						stOperator = ">";
						break;
					case Operator.GreaterEqual:
						stOperator = ">=";
						break;
					case Operator.Less:
						stOperator = "<";
						break;
					case Operator.LessEqual:
						stOperator = "<=";
						break;
					case Operator.Equal:
						stOperator = "=";
						break;
					case Operator.Unequal:
						stOperator = "<>";
						break;
					default:
						// Operators without a symbol fall back to their enum name.
						stOperator = val.ToString();
						break;
				}
				return stOperator;
			}
			else
			{
				Debug.Assert(false, "OperatorEditableDiffNode with wrong value used");
				return "???";
			}
		}
		#endregion own functions
	}

	/// <summary>
	/// Class for <see cref="IAlarm"/> values.
	/// They will be displayed in their own node with used assigments that describe how a modification are done.
	/// In the parent node they are represented by its text if the given value is not <c>null</c>.
	/// </summary>
	internal sealed class HigherPrioAlarmEditableDiffNode : EditableDiffNode
	{
		#region construction

		/// <summary>
		/// Constructs an <see cref="HigherPrioAlarmEditableDiffNode"/>.
		/// </summary>
		/// <param name="value">The represented value.</param>
		/// <param name="eConfigurationEntry">The represented configuration entry.</param>
		/// <param name="assignmentDescription">The assignment as an <see cref="IAssignmentDescription"/>.</param>
		/// <param name="icon">The node's icon (can be <c>null</c>).</param>
		internal HigherPrioAlarmEditableDiffNode(object value, ConfigurationEntry eConfigurationEntry, IAssignmentDescription assignmentDescription, Icon icon)
			: base(value, eConfigurationEntry, assignmentDescription, icon)
		{
		}

		#endregion construction

		#region own functions

		/// <summary>
		/// Depending on the used alarm its representing node string is returned if it is not <c>null</c>.
		/// </summary>
		public override string GetString()
		{
			if (_value == null) return string.Empty;

			if (_value is IAlarm)
			{
				IAlarm alarm = (IAlarm)_value;
				// Shown as the alarm ID, then "|", then the observation type details; the cast
				// throws if ObservationType is not IConfigurable.
				return string.Format("{0}|{1}", alarm.ID, ((IConfigurable)alarm.ObservationType).Details);
			}
			else
			{
				Debug.Assert(false, "HigherPrioAlarmEditableDiffNode with wrong value used");
				return "???";
			}
		}
		#endregion own functions
	}

	/// <summary>
	/// Class for <see cref="IObject"/> values.
	/// They will be displayed in their own node with used assigments that describe how a modification are done.
	/// In the parent node they are represented by its type name if the given value is not <c>null</c>.
	/// </summary>
	internal sealed class ObjectEditableDiffNode : EditableDiffNode
	{
		#region construction

		/// <summary>
		/// Constructs an <see cref="ObjectEditableDiffNode"/>.
		/// </summary>
		/// <param name="value">The represented value.</param>
		/// <param name="eConfigurationEntry">The represented configuration entry.</param>
		internal ObjectEditableDiffNode(object value, ConfigurationEntry eConfigurationEntry)
			: base(value, eConfigurationEntry)
		{
		}
		/// <summary>
		/// Constructs an <see cref="ObjectEditableDiffNode"/>.
		/// </summary>
		/// <param name="value">The represented value.</param>
		/// <param name="eConfigurationEntry">The represented configuration entry.</param>
		/// <param name="assignmentDescription">The assignment as an <see cref="IAssignmentDescription"/>.</param>
		internal ObjectEditableDiffNode(object value, ConfigurationEntry eConfigurationEntry, IAssignmentDescription assignmentDescription)
			: base(value, eConfigurationEntry, assignmentDescription)
		{
		}

		#endregion construction

		#region IDiffGenericNode Members


		/// <summary>
		/// Only tests the represented <see cref="IObject"/>s <see cref="MetaObject.Name">types</see> for equality.
		/// </summary>
		public override bool EqualsFlat(IDiffGenericNode other)
		{
			ObjectEditableDiffNode sOther = other as ObjectEditableDiffNode;
			if (sOther == null)
			{
				return false;
			}

			IObject sOtherValue = sOther._value as IObject;
			IObject sValue = _value as IObject;
			if (sValue == null && sOtherValue == null)
			{
				return true;
			}
			else if (sValue != null && sOtherValue != null)
			{
				// Only type names are compared, so two different objects of the same type count as
				// equal.
				return sValue.MetaObject.Name.Equals(sOtherValue.MetaObject.Name);
			}

			return false;
		}


		#endregion IDiffGenericNode Members

		#region IDiffStringable Members

		/// <summary>
		/// Its string representation is made using the <see cref="IObject"/>'s <see cref="MetaObject.Name">type name</see>.
		/// </summary>
		public override string GetString()
		{
			if (_value == null) return Strings.CompareNone_Text;
			if (_value is IObject)
			{
				return ((IObject)_value).MetaObject.Name;
			}
			else
			{
				Debug.Assert(false, "ObjectEditableDiffNode with wrong value used");
				return "???";
			}
		}


		#endregion IDiffStringable Members
	}

	/// <summary>
	/// Class that allow a somwhat uniform and global access on various nodes.
	/// </summary>
	internal static class NodeUtilities
	{
		#region fields

		internal static readonly string ATTRIBUTE_ACKNOWLEDGE_METHOD = "AcknowledgeMethod";
		internal static readonly string ATTRIBUTE_RELEVANT_TRANSITION = "RelevantTransition";
		internal static readonly string ATTRIBUTE_SUPPORTS_INSERT_OR_DELETE = "SupportsInsertOrDelete";
		internal static readonly string ATTRIBUTE_FILE_LIMIT_ROOT_NODE = "FileLimitRootNode";

		#endregion fields

		#region methods

		/// <summary>
		/// Returns the left/right parent node of the given node as a <see cref="IAcceptSingleChecker"/> instance if the node was within a <see cref="IDiffGenericNodePair"/> node.
		/// </summary>
		/// <param name="nodeLeft">The given node.</param>
		/// <param name="viewer">The <see cref="IDiffGenericViewer"/> instance which contains the node.</param>
		/// <param name="bLeftNode">If <c>true</c> the left node is returned, the right if <c>false</c>.</param>
		/// <returns>The conversion of the parent node if it was available within a <see cref="IDiffGenericNodePair"/> node, else <c>null</c>.</returns>
		internal static IAcceptSingleChecker GetAcceptSingleCheckerParent(IDiffGenericNode nodeLeft, IDiffGenericViewer viewer, bool bLeftNode)
		{
			IAcceptSingleChecker sParent = null;
			bool bHasGotParent = false;

			// The direct parent pair of the node is skipped; the search starts one level above it.
			IDiffGenericNodePair sCurrent = viewer.GetParentNode(nodeLeft);
			while (sCurrent != null && !bHasGotParent)
			{
				// The walk always goes upward through the left node of each pair, even when the
				// right side is requested.
				sCurrent = viewer.GetParentNode(sCurrent.Left);

				if (sCurrent != null)
				{
					if (bLeftNode)
					{
						sParent = sCurrent.Left as IAcceptSingleChecker;
					}
					else
					{
						sParent = sCurrent.Right as IAcceptSingleChecker;
					}
					// Stops at the nearest ancestor that is an accept-single checker on the chosen
					// side; null comes back if the root is reached first.
					bHasGotParent = (sParent != null);
				}
			}
			return sParent;
		}
		#endregion methods
	}

	#endregion members
}
