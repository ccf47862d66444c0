/*
 * Models one row of a two-sided project comparison tree: each ProjectDiffViewNode pairs a left and
 * a right object GUID with a DiffState, an AcceptState and any recorded failures. Nodes are linked
 * into a tree through AddChildNode, which also keeps each child's stored index and the parent's
 * HasModifiedChildren flag. The tree table reads cells through GetValue, where column 0 describes
 * the left object, column 2 the right object and column 1 the diff and accept icons, each built
 * from meta object stubs fetched from APEnvironment.ObjectMgr. Accept and failure updates are
 * routed by searching the subtree for a GUID pair, and each hit reports itself through the shared
 * model's RaiseChanged. ProjectDiffViewNodeObjectData and ProjectDiffViewNodeDiffData carry the
 * finished cell contents as read-only fields.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProjectCompare
{
	internal class ProjectDiffViewNode : ITreeTableNode2, IProjectDiffTreeNode
	{
		/// <summary>
		/// Shared model that supplies both project handles, the display mode and the change
		/// notification used by every node of the tree.
		/// </summary>
		private ProjectDiffViewModel _model;
		/// <summary>
		/// Null for a top-level node; callers then fall back to the model's Sentinel to compute the
		/// row index.
		/// </summary>
		private ProjectDiffViewNode _parent;
		private LList<ProjectDiffViewNode> _childNodes = new LList<ProjectDiffViewNode>();
		private Guid _leftObjectGuid;
		private Guid _rightObjectGuid;
		private DiffState _diffState;
		private AcceptState _acceptState;
		/// <summary>
		/// Cached position among the parent's children; GetIndex returns it directly instead of
		/// searching, so it must be kept in step by AddChildNode and SwapChildren.
		/// </summary>
		private int _nIndexInParent;
		/// <summary>
		/// A set, so the same exception instance added twice by MarkAsFailure is kept once; a
		/// non-empty set switches the name columns to the failure look.
		/// </summary>
		private readonly HashSet<Exception> _failures = new HashSet<Exception>();

		internal bool SelectedForCompareLeft { get; set; }

		internal bool SelectedForCompareRight { get; set; }

		internal bool HasModifiedChildren { get; private set; }

		/// <summary>
		/// Only the model is required; a null parent makes a root node and a null failure sequence
		/// leaves the node without failures.
		/// </summary>
		internal ProjectDiffViewNode( ProjectDiffViewModel model, 
										ProjectDiffViewNode parent, 
										Guid leftObjectGuid,
										Guid rightObjectGuid,
										DiffState diffState,
										int nIndexInParent,
										IEnumerable<Exception> failures)
		{
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}
			_model = model;
			_parent = parent;
			_leftObjectGuid = leftObjectGuid;
			_rightObjectGuid = rightObjectGuid;
			_diffState = diffState;
			_nIndexInParent = nIndexInParent;
			if (failures != null)
			{
				_failures.UnionWith(failures);
			}
			SelectedForCompareLeft = false;
			SelectedForCompareRight = false;
		}

		internal bool MarkedAsFailure
		{
			get
			{
				return _failures.Count > 0;
			}
		}

		/// <summary>
		/// Prefers the right GUID: with right empty and left set, the left one is returned; with
		/// both empty, Guid.Empty.
		/// </summary>
		internal Guid Id
		{
			get
			{
				if (_rightObjectGuid != Guid.Empty)
				{
					return _rightObjectGuid;
				}
				else if (_leftObjectGuid != Guid.Empty)
				{
					return _leftObjectGuid;
				}

				return Guid.Empty;
			}
		}

		/// <summary>
		/// HasModifiedChildren is only updated here, from the child's state at the moment it is
		/// added, so a child must already hold its own children before being attached or the flag
		/// will not reach this node.
		/// </summary>
		internal void AddChildNode(ProjectDiffViewNode childNode)
		{
			if (childNode == null)
			{
				throw new ArgumentNullException("childNode");
			}
			_childNodes.Add(childNode);
			// The stored index is overwritten with the new list position, so the index passed to
			// the child's constructor only holds until it is added.
			childNode._nIndexInParent = _childNodes.Count - 1;
			// A child counts as modified when it differs itself or has modified children; the flag
			// is never cleared again.
			if (childNode.HasModifiedChildren || childNode.DiffState != DiffState.eNothingDifferent)
			{
				HasModifiedChildren = true;
			}
		}

		internal int IndexInParent
		{
			get
			{
				return _nIndexInParent;
			}
			set
			{
				_nIndexInParent = value;
			}
		}

		public DiffState DiffState
		{
			get
			{
				return _diffState;
			}
		}

		IEnumerable<IProjectDiffTreeNode> IProjectDiffTreeElement.ChildNodes
		{
			get
			{
				return _childNodes;
			}
		}

		IProjectDiffTreeElement IProjectDiffTreeElement.Parent
		{
			get
			{
				return _parent;
			}
		}

		IProjectDiffTreeRoot IProjectDiffTreeElement.Root
		{
			get
			{
				return _model;
			}
		}

		int IProjectDiffTreeElement.Count
		{
			get
			{
				return _childNodes.Count;
			}
		}

		internal AcceptState AcceptState
		{
			get
			{
				return _acceptState;
			}
			set
			{
				// Notification is sent only on a real change, using the parent and the cached
				// index to locate the row.
				if (_acceptState != value)
				{
					_acceptState = value;
					_model.RaiseChanged(new TreeTableModelEventArgs(_parent, _nIndexInParent, this));
				}
			}
		}

		public Guid LeftObjectGuid
		{
			get
			{
				return _leftObjectGuid;
			}
			// Only the left GUID can be reassigned; the new value takes part in Id (when right is
			// empty) and in every GUID-pair search below.
			set
			{
				_leftObjectGuid = value;
			}
		}

		public Guid RightObjectGuid
		{
			get
			{
				return _rightObjectGuid;
			}
		}

		// ITreeTableNode Members

		public int ChildCount
		{
			get
			{
				return _childNodes.Count;
			}
		}
	
		public ITreeTableNode GetChild( int nIndex )
		{
			return _childNodes[nIndex];
		}

		/// <summary>
		/// Returns the index cached inside the given node, without checking that it really is a
		/// child of this node; any other node type gives -1.
		/// </summary>
		public int GetIndex( ITreeTableNode node )
		{
			if (node is ProjectDiffViewNode)
			{
				return ((ProjectDiffViewNode)node)._nIndexInParent;
			}
			else
			{
				return -1;
			}
		}

		public Object GetValue( int nColumnIndex )
		{
			// Column 0 shows the left object, column 1 the diff markers, column 2 the right
			// object; any other index throws.
			switch( nColumnIndex )
			{
				case 0:
					Object retVal;
					// A failed node shows the failure image on yellow regardless of its diff
					// state.
					if (MarkedAsFailure)
					{
						try
						{
							IMetaObjectStub mos;
							// The left project is tried first; if its GUID is rejected, the stub
							// comes from the right project instead.
							try
							{
								mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.LeftProject.ProjectHandle, _leftObjectGuid);
							}
							catch (InvalidObjectGuidException)
							{
								mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.RightProject.ProjectHandle, RightObjectGuid);
							}
							Debug.Assert(mos != null);
							retVal = new ProjectDiffViewNodeObjectData((Image)Common.MarkedAsFailure,
							                                           GetObjectName(mos),
							                                           HasModifiedChildren,
							                                           Color.Black,
							                                           Color.Yellow,
							                                           FontStyle.Bold,
							                                           SelectedForCompareLeft);
						}
						catch (InvalidObjectGuidException)
						{
							retVal = new ProjectDiffViewNodeObjectData((Image)Common.MarkedAsFailure,
								string.Empty,
							                                           HasModifiedChildren,
							                                           Color.Black,
							                                           Color.Yellow,
							                                           FontStyle.Bold,
							                                           SelectedForCompareLeft);
						}
						return retVal;
					}
					else
					{
						// Unchanged objects are looked up in the left project and drawn in regular
						// black on white.
						if (Common.IsEqual(_diffState) )
						{
							//Der Knoten enthaelt unveraenderte - also nicht selektierbare Objekte
							IMetaObjectStub baseMos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.LeftProject.ProjectHandle, _leftObjectGuid);
							Debug.Assert( baseMos != null );
							return new ProjectDiffViewNodeObjectData(	GetImage(baseMos),
																		GetObjectName(baseMos),
																		HasModifiedChildren,
																		Color.Black,
																		Color.White,
																		FontStyle.Regular,
							                                            SelectedForCompareLeft );
						}
						else if( Common.IsAdded( _diffState ) )
						{
							IMetaObjectStub addedMos = APEnvironment.ObjectMgr.GetMetaObjectStub( _model.LeftProject.ProjectHandle, _leftObjectGuid );
							Debug.Assert( addedMos != null );
							// With accepted content, single-column mode still shows the object's
							// icon and name, while the dual-column branch below shows an empty
							// cell.
							if (_model.SingleColumnDisplay && Common.IsContentAccepted(_acceptState))
							{
								// in single column display accepted objects become empty as if they would get
								// deleted for real; that way the tree does not diverge anymore than it already does
								// i.	e. the not accepted objects are after the accepted ones in a different spot than
								//		in the dual column mode and can be reached by jumping
								return new ProjectDiffViewNodeObjectData(	GetImage(addedMos),
																			GetObjectName(addedMos),
																			HasModifiedChildren,
																			Color.Green,
																			Color.Gold,
																			FontStyle.Bold,
								                                            SelectedForCompareLeft);
							}
							else if( Common.IsContentAccepted( _acceptState ) )
							{
								return new ProjectDiffViewNodeObjectData(	Common.Empty,
																			String.Empty,
																			HasModifiedChildren,
																			Color.Green,
																			Color.Gold,
																			FontStyle.Bold,
							                                                SelectedForCompareLeft);
							}
							else
							{
								return new ProjectDiffViewNodeObjectData( GetImage( addedMos ),
																			GetObjectName( addedMos ),
																			HasModifiedChildren,
																			Color.Green,
																			Color.LightGray,
																			FontStyle.Bold,
								                                            SelectedForCompareLeft );
							}
						}
						else if( Common.IsDeleted( _diffState ) )
						{
							IMetaObjectStub removedMos = APEnvironment.ObjectMgr.GetMetaObjectStub( _model.RightProject.ProjectHandle, _rightObjectGuid );
							Debug.Assert( removedMos != null );	
							if( Common.IsContentAccepted( _acceptState ) )
							{
								return new ProjectDiffViewNodeObjectData(	GetImage( removedMos ),
																			GetObjectName( removedMos ),
																			HasModifiedChildren,
																			Color.Blue,
																			Color.Gold,
																			FontStyle.Bold,
							                                                SelectedForCompareLeft);
							}
							else
							{
								// Unaccepted deletions show the object here only in single-column
								// mode; in dual-column mode this cell stays empty and the object
								// appears in column 2.
								if (_model.SingleColumnDisplay)
								{
									return new ProjectDiffViewNodeObjectData(	GetImage(removedMos),
																				GetObjectName(removedMos),
																				HasModifiedChildren,
																				Color.Blue,
																				Color.LightGray,
																				FontStyle.Bold,
								                                                SelectedForCompareLeft);
								}
								else
								{
									return new ProjectDiffViewNodeObjectData(	Common.Empty,
																				String.Empty,
																				HasModifiedChildren,
																				Color.Blue,
																				Color.LightGray,
																				FontStyle.Bold,
								                                                SelectedForCompareLeft);
								}
							}
						}
						else if( Common.IsAnythingChanged( _diffState ) )
						{
							IMetaObjectStub leftMos = APEnvironment.ObjectMgr.GetMetaObjectStub( _model.LeftProject.ProjectHandle, _leftObjectGuid );
							IMetaObjectStub displayNameMos = leftMos;
							// When contents differ and are accepted, the name is read from the
							// right project's object, so the left column shows the name that would
							// result.
							if (_diffState.HasFlag(DiffState.eContentsDifferent) && Common.IsContentAccepted(_acceptState))
							{
								displayNameMos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.RightProject.ProjectHandle, _rightObjectGuid);
							}
							Debug.Assert( leftMos != null );
							FontStyle fontStyle;
							// Bold marks content or name differences; other changes, such as
							// access rights or properties alone, stay regular.
							if (Common.IsContentOrNameDifferent(_diffState))
							{
								fontStyle = FontStyle.Bold;
							}
							else
							{
								fontStyle = FontStyle.Regular;
							}
							if( Common.IsContentAccepted( _acceptState ) )
							{
								return new ProjectDiffViewNodeObjectData(	GetImage( leftMos ),
																			GetObjectName(displayNameMos),
																			HasModifiedChildren,
																			Color.Red,
																			Color.Gold,
																			fontStyle,
							                                                SelectedForCompareLeft);
							}
							else
							{
								return new ProjectDiffViewNodeObjectData(	GetImage( leftMos ),
																			GetObjectName( displayNameMos ),
																			HasModifiedChildren,
																			Color.Red,
																			Color.LightGray,
																			fontStyle,
							                                                SelectedForCompareLeft);
							}
						}
						else
						{
							// A state matched by none of the checks returns null as the cell
							// value.
							Debug.Fail( "Unknown diffstate" );
							return null;
						}
					}
				case 1:
					// Slot 0 holds the content, name, addition or deletion marker, slot 1 the
					// access-rights marker, slot 2 the properties marker; unused slots get
					// Common.Empty.
					Image[] images = new Image[3] { null, null, null };
					if (MarkedAsFailure)
					{
						// A failure marker replaces any content marker, but slots 1 and 2 are
						// still filled from the diff and accept states.
						images[0] = Common.MarkedAsFailure;
					}
					else
					{
						// Content or name difference is checked first, so a node with that flag
						// never gets an addition or deletion marker here.
						if (Common.IsContentOrNameDifferent(_diffState))
						{
							if (Common.IsContentAccepted(_acceptState))
							{
								images[0] = Common.AcceptedContents;
							}
							else
							{
								images[0] = Common.DifferentContent;
							}
						}
						else if (Common.IsAdded(_diffState) && Common.IsContentAccepted(_acceptState))
						{
							images[0] = Common.AcceptedDeletion;
						}
						else if (Common.IsDeleted(_diffState) && Common.IsContentAccepted(_acceptState))
						{
							images[0] = Common.AcceptedAddition;
						}
						else
						{
							images[0] = Common.Empty;
						}
					}
					// Each of these slots shows the accepted image when that aspect was accepted,
					// the difference image when it only differs, and the empty image otherwise.
					images[1] = Common.IsAccessRightsDifferent(_diffState) ? (Common.IsAccessRightsAccepted(_acceptState) ? Common.AcceptedAccessRights : Common.DifferentAccessRights) : Common.Empty;
					images[2] = Common.IsPropertiesDifferent(_diffState) ? (Common.IsPropertiesAccepted(_acceptState) ? Common.AcceptedProperties : Common.DifferentProperties) : Common.Empty;
					return new ProjectDiffViewNodeDiffData(images, _diffState, _acceptState);
				case 2:
					// Unlike column 0, the failure case here tries only the right project; a
					// rejected GUID leaves the name empty.
					if (MarkedAsFailure)
					{
						try
						{
							IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.RightProject.ProjectHandle, _rightObjectGuid);
							Debug.Assert(mos != null);
							retVal = new ProjectDiffViewNodeObjectData((Image)Common.MarkedAsFailure,
							                                           GetObjectName(mos),
							                                           HasModifiedChildren,
							                                           Color.Black,
							                                           Color.Yellow,
							                                           FontStyle.Bold,
							                                           SelectedForCompareRight);
						}
						catch (InvalidObjectGuidException)
						{
							retVal = new ProjectDiffViewNodeObjectData((Image)Common.MarkedAsFailure,
								string.Empty,
							                                           HasModifiedChildren,
							                                           Color.Black,
							                                           Color.Yellow,
							                                           FontStyle.Bold,
							                                           SelectedForCompareRight);
						}
						return retVal;
					}
					else
					{
						// The right column mirrors column 0 but reads every stub from the right
						// project and uses SelectedForCompareRight.
						if (Common.IsEqual(_diffState))
						{
							//Der Knoten enthaelt unveraenderte - also nicht selektierbare Objekte
							IMetaObjectStub baseMos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.RightProject.ProjectHandle, _rightObjectGuid);
							Debug.Assert(baseMos != null);
							return new ProjectDiffViewNodeObjectData(GetImage(baseMos),
							                                         GetObjectName(baseMos),
							                                         HasModifiedChildren,
							                                         Color.Black,
							                                         Color.White,
							                                         FontStyle.Regular,
							                                         SelectedForCompareRight);
						}
						else if (Common.IsAdded(_diffState))
						{
							return new ProjectDiffViewNodeObjectData(Common.Empty,
							                                         String.Empty,
							                                         HasModifiedChildren,
							                                         Color.Green,
							                                         Color.LightGray,
							                                         FontStyle.Bold,
							                                         SelectedForCompareRight);
						}
						else if (Common.IsDeleted(_diffState))
						{
							IMetaObjectStub removedMos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.RightProject.ProjectHandle, _rightObjectGuid);
							Debug.Assert(removedMos != null);
							return new ProjectDiffViewNodeObjectData(GetImage(removedMos),
							                                         GetObjectName(removedMos),
							                                         HasModifiedChildren,
							                                         Color.Blue,
							                                         Color.LightGray,
							                                         FontStyle.Bold,
							                                         SelectedForCompareRight);
						}
						else if (Common.IsAnythingChanged(_diffState))
						{
							// The right column never swaps in another object's name and keeps a
							// light gray background even when content is accepted.
							IMetaObjectStub rightMos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.RightProject.ProjectHandle, _rightObjectGuid);
							Debug.Assert(rightMos != null);
							FontStyle fontStyle;
							if (Common.IsContentOrNameDifferent(_diffState))
							{
								fontStyle = FontStyle.Bold;
							}
							else
							{
								fontStyle = FontStyle.Regular;
							}
							return new ProjectDiffViewNodeObjectData(GetImage(rightMos),
							                                         GetObjectName(rightMos),
							                                         HasModifiedChildren,
							                                         Color.Red,
							                                         Color.LightGray,
							                                         fontStyle,
							                                         SelectedForCompareRight);
						}
						else
						{
							Debug.Fail("Unknown diffstate");
							return null;
						}
					}
				default:
					throw new ArgumentOutOfRangeException( "nColumnIndex" );
			}
		}

		/// <summary>
		/// Objects whose type implements IHasLocalizedDisplayName are loaded for reading to get
		/// their localized name; all others use the stub's Name without loading the object.
		/// </summary>
		private static string GetObjectName(IMetaObjectStub mos)
		{
			if (typeof(IHasLocalizedDisplayName).IsAssignableFrom(mos.ObjectType))
			{
				var nameProvider = (IHasLocalizedDisplayName)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
				return nameProvider.LocalizedDisplayName;
			}
			else
			{
				return mos.Name;
			}
		}

		public bool HasChildren
		{
			get
			{
				return (_childNodes.Count > 0);
			}
		}

		public bool IsEditable( int nColumnIndex )
		{
			return false;
		}

		/// <summary>
		/// Casts the stored parent to ITreeTableNode, so a root node reports null.
		/// </summary>
		public ITreeTableNode Parent
		{
			get
			{
				return (ITreeTableNode)_parent;
			}
		}

		/// <summary>
		/// Rows are read-only: IsEditable is false for every column and writes throw.
		/// </summary>
		public void SetValue( int nColumnIndex, Object value )
		{
			throw new InvalidOperationException( "This node is read-only." );
		}

		/// <summary>
		/// After the swap both moved children get their cached index rewritten, keeping GetIndex
		/// consistent with the list order.
		/// </summary>
		public void SwapChildren( int nIndex1, int nIndex2 )
		{
			ProjectDiffViewNode tmp = _childNodes[nIndex1];
			_childNodes[nIndex1] = _childNodes[nIndex2];
			_childNodes[nIndex2] = tmp;
			_childNodes[nIndex1]._nIndexInParent = nIndex1;
			_childNodes[nIndex2]._nIndexInParent = nIndex2;
		}

		/// <summary>
		/// Depth-first: true as soon as this node or any descendant has an accept state other than
		/// eNothingAccepted.
		/// </summary>
		internal bool IsDirty()
		{
			if( _acceptState != AcceptState.eNothingAccepted )
			{
				return true;
			}
			for( int i=0;i<ChildCount;i++)
			{
				if( ((ProjectDiffViewNode)GetChild(i)).IsDirty() )
				{
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// Tries the frame's complex icon first with false, then with true; only if the frame is
		/// not an IFrame2 or gives no image does it fall back to a plain icon.
		/// </summary>
		private static Image GetImage( IMetaObjectStub mos )
		{
			Debug.Assert( mos != null );
			IFrame frame = APEnvironment.Engine.Frame;
			if( frame != null && frame is IFrame2 )
			{
				IFrame2 frame2 = frame as IFrame2;
				Image img = frame2.GetComplexIconForObject( mos, false );
				if( img != null )
				{
					return img;
				}
				img = frame2.GetComplexIconForObject( mos, true );
				if( img != null )
				{
					return img;
				}
			}
			Icon icon = GetIcon(mos);
			if( icon != null )
			{
				// The icon from GetIcon is converted to a bitmap through its handle.
				return Bitmap.FromHicon( icon.Handle );
			}
			return null;
		}

		/// <summary>
		/// Same false-then-true order as the complex icon, ending with Common.EmptyIcon when the
		/// frame gives neither.
		/// </summary>
		private static Icon GetIcon( IMetaObjectStub mos )
		{
			Debug.Assert( mos != null );
			Icon icon = APEnvironment.Engine.Frame.GetIconForObject( mos, false );
			if (icon == null) { icon = APEnvironment.Engine.Frame.GetIconForObject(mos, true); }
			if (icon == null) { icon = Common.EmptyIcon; }
			return icon;
		}

		#region ITreeTableNode2 Members

		/// <summary>
		/// The tooltip is the same for every column: all failure messages joined one per line, or
		/// null when the node has no failures.
		/// </summary>
		public string GetToolTipText(int nColumnIndex)
		{
			if (_failures.Count > 0)
			{
				return String.Join(Environment.NewLine, System.Linq.Enumerable.Select(_failures, f => f.Message));
			}
			else
			{
				return null;
			}
		}

		#endregion

		/// <summary>
		/// Depth-first search for the node whose GUID pair matches exactly; the first match takes
		/// the failures and the search stops there.
		/// </summary>
		internal bool MarkAsFailure(Guid leftObjectGuid, Guid rightObjectGuid, IEnumerable<Exception> failures)
		{
			Debug.Assert(failures != null);
			if (LeftObjectGuid == leftObjectGuid &&
			    RightObjectGuid == rightObjectGuid)
			{
				_failures.UnionWith(failures);
				// The row index is asked from the parent, or from the model's Sentinel when this
				// node is a root.
				_model.RaiseChanged(new TreeTableModelEventArgs(_parent, ((ITreeTableNode)_parent ?? _model.Sentinel).GetIndex(this), this));
				return true;
			}
			else
			{
				foreach (var childNode in _childNodes)
				{
					if (childNode.MarkAsFailure(leftObjectGuid, rightObjectGuid, failures))
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Only nodes that changed and have no failures take the new state, but the recursion still
		/// reaches every child, so descendants of a skipped node are updated too.
		/// </summary>
		internal void SetAllAccepted( AcceptState state )
		{
			if( Common.IsAnythingChanged( this.DiffState ) &&
				_failures.Count == 0)
			{
				this.AcceptState = state;
				// This notification is sent even when the setter above already raised one for a
				// changed value.
				_model.RaiseChanged( new TreeTableModelEventArgs( _parent, (_parent != null) ? _parent.GetIndex( this ) : _model.Sentinel.GetIndex( this ), this ) );
			}
			foreach( ProjectDiffViewNode child in _childNodes )
			{
				child.SetAllAccepted( state );
			}
		}

		/// <summary>
		/// Sets the state on the first node in this subtree whose GUID pair matches and reports
		/// whether one was found; later matches are not visited.
		/// </summary>
		internal bool SetAcceptState(Guid leftObjectGuid, Guid rightObjectGuid, AcceptState state)
		{
			if (LeftObjectGuid == leftObjectGuid &&
				RightObjectGuid == rightObjectGuid)
			{
				this.AcceptState = state;
				_model.RaiseChanged(new TreeTableModelEventArgs(_parent, (_parent != null) ? _parent.GetIndex(this) : _model.Sentinel.GetIndex(this), this));
				return true;
			}
			else
			{
				foreach (ProjectDiffViewNode child in _childNodes)
				{
					if (child.SetAcceptState(leftObjectGuid, rightObjectGuid, state))
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Finds the node of the object pair in this subtree and tells its accept state.
		/// </summary>
		internal bool GetAcceptState(Guid leftObjectGuid, Guid rightObjectGuid, out AcceptState state)
		{
			if (LeftObjectGuid == leftObjectGuid &&
				RightObjectGuid == rightObjectGuid)
			{
				state = this.AcceptState;
				return true;
			}
			foreach (ProjectDiffViewNode child in _childNodes)
			{
				if (child.GetAcceptState(leftObjectGuid, rightObjectGuid, out state))
				{
					return true;
				}
			}
			// No node in the subtree matched, so the out value is AcceptState.None.
			state = AcceptState.None;
			return false;
		}

		/// <summary>
		/// False if any node in the subtree differs but has nothing accepted; a subtree with no
		/// differences, or with no children, counts as fully accepted.
		/// </summary>
		internal bool IsEverythingAccepted()
		{
			if (_diffState != DiffState.eNothingDifferent && _acceptState == AcceptState.eNothingAccepted)
			{
				return false;
			}
			for (int i = 0; i < ChildCount; i++)
			{
				if (!((ProjectDiffViewNode)GetChild(i)).IsEverythingAccepted())
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Counts subtree nodes whose DiffState shares any bit with the given mask and that have
		/// something accepted; for example, a mask of eContentsDifferent over an accepted node with
		/// contents different and one unaccepted child with the same flag gives 1.
		/// </summary>
		internal int GetAcceptedDiffStateCount(DiffState state)
		{
			int count = 0;
			if ((this.DiffState & state) != 0 && this.AcceptState != AcceptState.eNothingAccepted)
			{
				count++;
			}
			for (int i = 0; i < ChildCount; i++)
			{
				count += ((ProjectDiffViewNode)GetChild(i)).GetAcceptedDiffStateCount(state);
			}
			return count;
		}
	}

	/// <summary>
	/// Immutable cell content for the two object columns: icon, name, colours, font style and the
	/// compare-selection flag of that side.
	/// </summary>
	internal class ProjectDiffViewNodeObjectData
	{
		internal readonly Image Image;
		internal readonly string Name;
		internal readonly Color ForeColor, BackColor;
		internal readonly FontStyle FontStyle;
		internal readonly bool HasModifiedChildren;
		internal readonly bool SelectedForCompare;

		internal ProjectDiffViewNodeObjectData(Image image, string stName, bool hasModifiedChildren, Color foreColor, Color backColor, FontStyle fontStyle, bool bSelectedForCompare)
		{
			Image = image;
			Name = stName;
			ForeColor = foreColor;
			BackColor = backColor;
			FontStyle = fontStyle;
			HasModifiedChildren = hasModifiedChildren;
			SelectedForCompare = bSelectedForCompare;
		}
	}

	/// <summary>
	/// Immutable cell content for the diff column: the three marker images plus the states they
	/// were derived from.
	/// </summary>
	internal class ProjectDiffViewNodeDiffData
	{
		internal readonly Image[] Images;
		internal readonly DiffState DiffState;
		internal readonly AcceptState AcceptState;

		internal ProjectDiffViewNodeDiffData(Image[] images, DiffState diffState, AcceptState acceptState)
		{
			// The images are copied into a new array, so later changes to the caller's array do
			// not reach this object.
			Images = new Image[images.Length];
			images.CopyTo(Images, 0);
			DiffState = diffState;
			AcceptState = acceptState;
		}
	}
}
