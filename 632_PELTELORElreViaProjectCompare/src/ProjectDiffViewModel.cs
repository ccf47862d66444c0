/*
 * Compares two projects object by object, shows the result as a tree table, and writes the
 * differences the user accepts from the right project into the left one. UpdateContents saves open
 * editors, copies each project's structure into LightSVNode trees (leaving out hidden and
 * transient objects when the options say so), and then calls CreateDiffTree. CreateDiffTree pairs
 * children level by level using a ranked list of matchers and classifies each pair with
 * CompareObjects, which uses static comparer caches keyed by type and by property. The resulting
 * ProjectDiffViewNode tree hangs under Sentinel. GetNextNode walks it depth-first for navigation
 * and for ApplyAcceptions, which applies the accepted content, access rights and properties.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProjectCompare.Properties;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// Acts as the tree-table model and as the root of the IProjectDiffTreeElement hierarchy. Its
	/// root nodes are the Sentinel's children, and the counters and timestamp are rebuilt on each
	/// UpdateContents call.
	/// </summary>
	[SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Too difficult to fix now")]
	internal class ProjectDiffViewModel : DefaultTreeTableModel, IProjectDiffTreeRoot
	{
		// Caches used for performance and efficiency reasons during comparing
		private static readonly LDictionary<ObjectType, IObjectComparer> s_objectComparerCache = new LDictionary<ObjectType, IObjectComparer>();
		/// <summary>
		/// Both comparer caches are static, so every model instance shares them. They are filled
		/// lazily by GetObjectComparer and GetObjectPropertyComparer, and entries are only ever
		/// added or overwritten.
		/// </summary>
		private static readonly LDictionary<Guid, IObjectPropertyComparer> s_objectPropertyComparerCache = new LDictionary<Guid, IObjectPropertyComparer>();

		// Some usefull constants
		private static readonly Guid GUID_OBJECTACCESSPROPERTY = new Guid("{66E0AA87-603E-4e95-B7AC-DA3C4A099B35}");
		/// <summary>
		/// Every access-right comparison and application iterates these verbs. GetPermissionId maps
		/// each verb to a per-property permission id, and Guid.Empty means the property has no id
		/// for that verb.
		/// </summary>
		private static readonly string[] OBJECT_ACCESS_VERBS = new string[] { "View", "Modify", "Remove", "AddRemoveChildren" };

		// We use this custom delegate here instead of Func<> because it is easier to
		// read the code using a named delegate parameter (we are using a specialized
		// version of the Strategy pattern).
		private delegate LightSVNode GetMatch(ObjectMatchCandidateList availableCandidates, LightSVNode leftChild);
		// Define the order of matching
		private static readonly GetMatch[] MatcherPriorities = {
			GetExternalMatch,
			LightSVNode.GetChildIdentityMatch,
			LightSVNode.GetChildIndexMatch,
			LightSVNode.GetChildLocalizedNameMatch,
			LightSVNode.GetChildNameMatch,
			LightSVNode.GetChildGuidMatch
		};

		/// <summary>
		/// ApplyAcceptions only ever modifies objects in the left project; the right project is
		/// only read from.
		/// </summary>
		private readonly ICompareProject _leftProject;
		private readonly ICompareProject _rightProject;
		/// <summary>
		/// Set only after UpdateContents has built the whole tree. If CreateDiffTree throws, it
		/// keeps its previous value, default(DateTime) before the first successful run.
		/// </summary>
		private DateTime _timeStamp;

		/// <summary>
		/// These three flags are passed unchanged to every CheckEquality call. _bIgnoreProperties
		/// additionally makes CompareObjects skip the folder, access-right and property checks.
		/// </summary>
		private readonly bool _bIgnoreWhitespace;
		private readonly bool _bIgnoreComments;
		private readonly bool _bIgnoreProperties;
		private readonly bool _bCollapseRename;
		/// <summary>
		/// When set, PopulateLightSVNodes drops objects whose type implements ITransientObject,
		/// together with their whole subtree, from both sides.
		/// </summary>
		private readonly bool _bIgnoreTransients;
		/// <summary>
		/// When set, PopulateLightSVNodes drops objects that implement IHiddenObject or that any
		/// hidden-object adorner wants hidden, together with their subtrees.
		/// </summary>
		private readonly bool _bIgnoreHidden;
		/// <summary>
		/// Not readonly because SingleColumnDisplay can change it after construction. Its default
		/// of false makes the constructor build three columns.
		/// </summary>
		private bool _bSingleColumn;

		/// <summary>
		/// Reset at the start of UpdateContents. AddLeftOnlyChild, AddRightOnlyChild and
		/// MarkSubtree raise the first two, once per node created; AddMatchingChild raises the
		/// changes count once per matched pair that is not Equal.
		/// </summary>
		private int _nAdditionsCount;
		private int _nDeletionsCount;
		private int _nChangesCount;

		/// <summary>
		/// Optional. When it returns true for a matched pair, CompareObjects is not called and the
		/// pair counts as Equal.
		/// </summary>
		private readonly AssumeEqualDelegate _assumeEqualCallback;
		/// <summary>
		/// Optional. Whatever it returns for a pair is stored on every node created for that pair,
		/// and a non-null result makes AddMatchingChild skip comparison entirely.
		/// </summary>
		private readonly AssumeFailureDelegate _markAsFailureCallback;

		/// <summary>
		/// Created once per model. It is passed to every CheckSetPermissionState call, so each
		/// permission change is checked before it is made.
		/// </summary>
		private readonly IPermissionChecker _permissionChecker;

		/// <summary>
		/// Raised once for every node ApplyAcceptions processes, with both project handles, both
		/// object guids and the node's diff state; it may be null.
		/// </summary>
		private event ObjectChangesSavedEventHandler OnObjectChangesSaved;

		/// <summary>
		/// All public constructors funnel into this one. It throws ArgumentNullException, naming
		/// the config property, when either project is null, and creates the permission checker
		/// after the columns have been set up.
		/// </summary>
		[SuppressMessage("Major Code Smell", "S3928:Parameter names used into ArgumentException constructors should match an existing one ", Justification = "Abstraction through config object")]
		private ProjectDiffViewModel(ProjectDiffViewModelConfig config)
		{
			if (null == config.LeftProject)
			{
				throw new ArgumentNullException(nameof(config.LeftProject));
			}

			if (null == config.RightProject)
			{
				throw new ArgumentNullException(nameof(config.RightProject));
			}

			_leftProject = config.LeftProject;
			_rightProject = config.RightProject;
			_bIgnoreWhitespace = config.IgnoreWhitespace;
			_bIgnoreComments = config.IgnoreComments;
			_bIgnoreProperties = config.IgnoreProperties;
			_bIgnoreTransients = config.IgnoreTransient;
			_bIgnoreHidden = config.IgnoreHidden;
			_assumeEqualCallback = config.AssumeEqualCallback;
			_markAsFailureCallback = config.MarkAsFailureCallback;
			_bCollapseRename = config.CollapseRename;
			OnObjectChangesSaved = config.ObjectChangesSaved;
			// _bSingleColumn is still false here, so this builds the original, changes and compare
			// columns.
			SynchronizeColumns();
			_permissionChecker = APEnvironment.CreateObjectPermissionCheckerFactory().Create();
		}

		/// <summary>
		/// Also passed to ObjectMatchCandidateList in CreateDiffTree, and enables the rename step
		/// at the end of ApplyContentAcception.
		/// </summary>
		internal bool CollapseRename => _bCollapseRename;

		/// <summary>
		/// Idempotent. Column 0 is created only once. Single mode trims back to that one column;
		/// three-column mode adds the changes and compare columns only when exactly one column
		/// exists. Example: switching from single to three-column with 1 column yields 3; calling
		/// it again with 3 columns adds nothing.
		/// </summary>
		private void SynchronizeColumns()
		{
			if (ColumnCount == 0)
			{
				AddColumn(Resources.OriginalProject, HorizontalAlignment.Left, ProjectDiffViewNodeObjectRenderer.NoIndent, NoopTreeTableViewEditor.Singleton, false);
			}

			if (SingleColumnDisplay)
			{
				while (ColumnCount > 1)
				{
					RemoveColumn(ColumnCount - 1);
				}
			}
			else
			{
				if (ColumnCount == 1)
				{
					AddColumn(Resources.Changes, HorizontalAlignment.Left, ProjectDiffViewNodeDiffRenderer.Singleton, NoopTreeTableViewEditor.Singleton, false);
					AddColumn(Resources.CompareProject, HorizontalAlignment.Left, ProjectDiffViewNodeObjectRenderer.Indent, NoopTreeTableViewEditor.Singleton, false);
				}
			}
		}

		/// <summary>
		/// The setter rebuilds columns only when the value actually changes, so setting the current
		/// value is a no-op.
		/// </summary>
		internal bool SingleColumnDisplay
		{
			get => _bSingleColumn;

			set
			{
				if (value != _bSingleColumn)
				{
					_bSingleColumn = value;
					SynchronizeColumns();
				}
			}
		}

		/// <summary>
		/// options is dereferenced before the private constructor validates the projects. Transient
		/// and hidden objects are ignored unless options also implement IProjectDiffOptions2 and
		/// turn on CompareTransient or CompareHidden; with plain IProjectDiffOptions both are
		/// ignored.
		/// </summary>
		internal ProjectDiffViewModel(ICompareProject project1, ICompareProject project2, IProjectDiffOptions options,
			ObjectChangesSavedEventHandler objectChangesSaved = null)
			: this(new ProjectDiffViewModelConfig
			{
				LeftProject = project1,
				RightProject = project2,
				IgnoreWhitespace = options.IgnoreWhitespace,
				IgnoreComments = options.IgnoreComments,
				IgnoreProperties = options.IgnoreProperties,
				CollapseRename = options.CollapseRenames,
				IgnoreTransient = !(options is IProjectDiffOptions2 pdo2 && pdo2.CompareTransient),
				IgnoreHidden = !(options is IProjectDiffOptions2 pdo2b && pdo2b.CompareHidden),
				AssumeEqualCallback = options.AssumeEqualCallback,
				MarkAsFailureCallback = options.MarkAsFailureCallback,
				ObjectChangesSaved = objectChangesSaved
			})
		{
		}

		/// <summary>
		/// Unlike the options-based constructor, this one always ignores transient and hidden
		/// objects.
		/// </summary>
		[SuppressMessage("Major Code Smell", "S107:Methods should not have too many parameters", Justification = "Was always this bad")]
		internal ProjectDiffViewModel(ICompareProject leftProject, ICompareProject rightProject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, bool bCollapseRename, ObjectChangesSavedEventHandler objectChangesSavedEvent = null, AssumeEqualDelegate assumeEqualCallback = null, AssumeFailureDelegate markAsFailureCallback = null)
			: this(new ProjectDiffViewModelConfig
			{
				LeftProject = leftProject,
				RightProject = rightProject,
				IgnoreWhitespace = bIgnoreWhitespace,
				IgnoreComments = bIgnoreComments,
				IgnoreProperties = bIgnoreProperties,
				CollapseRename = bCollapseRename,
				IgnoreTransient = true,
				IgnoreHidden = true,
				AssumeEqualCallback = assumeEqualCallback,
				MarkAsFailureCallback = markAsFailureCallback,
				ObjectChangesSaved = objectChangesSavedEvent
			})
		{
		}

		/// <summary>
		/// Rebuilds the whole tree from scratch. Nodes, counters and any accept states stored on
		/// the old nodes are discarded, and views are told afterwards with a single
		/// structure-changed event.
		/// </summary>
		internal void UpdateContents()
		{
			// Runs before either project is read, so the comparison works on stored objects rather
			// than on content still held in open editors.
			APEnvironment.Engine.EditorManager.SaveAllEditors(true);

			_nAdditionsCount = 0;
			_nDeletionsCount = 0;
			_nChangesCount = 0;

			ClearRootNodes();

			var leftContents = new LightSVNode();
			var rightContents = new LightSVNode();
			// A single counter is shared by both populate calls, so it ends as the node count of
			// both trees. Example: 10 kept objects on the left and 12 on the right give a progress
			// task length of 22.
			var count = 0;
			PopulateLightSVNodes(_leftProject.ProjectHandle, null, leftContents, ref count);
			PopulateLightSVNodes(_rightProject.ProjectHandle, null, rightContents, ref count);

			// Built once here and handed down through the entire CreateDiffTree recursion, which
			// avoids querying groups for every object.
			var groups = CollectUserManagementGroups();

			var callback = APEnvironment.Engine.StartLengthyOperation();
			callback.Abortable = false;
			callback.NextTask(Resources.ComparingTwoProjects, count, string.Empty);
			try
			{
				CreateDiffTree(null, leftContents, rightContents, groups, callback);
			}
			finally
			{
				// Inside finally, so the progress operation is finished even if comparison throws.
				// In that case the index fix-up, the structure event and the timestamp below are
				// skipped.
				callback.Finish();
			}

			// The root nodes were all created before any of them was attached, and then sorted, so
			// their stored IndexInParent does not reflect their final position. This loop sets it
			// to the sorted position, which GetNextSiblingNode and GetPreviousSiblingNode read.
			for (var i = 0; i < Sentinel.ChildCount; i++)
			{
				((ProjectDiffViewNode) Sentinel.GetChild(i)).IndexInParent = i;
			}

			// No path and index -1 report a change of the whole model rather than of one node.
			RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
			_timeStamp = DateTime.Now;
		}

		public ICompareProject LeftProject => _leftProject;

		#region IProjectDiffTreeElement

		/// <summary>
		/// Yields the root nodes lazily in Sentinel order. The model itself is the root, and its
		/// Parent is null.
		/// </summary>
		IEnumerable<IProjectDiffTreeNode> IProjectDiffTreeElement.ChildNodes
		{
			get
			{
				for (var i = 0; i < Sentinel.ChildCount; i++)
				{
					yield return (IProjectDiffTreeNode) Sentinel.GetChild(i);
				}
			}
		}

		int IProjectDiffTreeElement.Count => Sentinel.ChildCount;

		IProjectDiffTreeRoot IProjectDiffTreeElement.Root => this;

		IProjectDiffTreeElement IProjectDiffTreeElement.Parent => null;

		#endregion IProjectDiffTreeElement

		public ICompareProject RightProject => _rightProject;

		internal DateTime Timestamp => _timeStamp;

		internal bool IgnoreWhitespace => _bIgnoreWhitespace;

		internal bool IgnoreComments => _bIgnoreComments;

		internal bool IgnoreProperties => _bIgnoreProperties;

		internal int AdditionsCount => _nAdditionsCount;

		internal int DeletionsCount => _nDeletionsCount;

		internal int ChangesCount => _nChangesCount;

		#region Diff accepting

		/// <summary>
		/// Asks only the root nodes and stops at the first dirty one; an empty tree is never dirty.
		/// </summary>
		internal bool IsDirty()
		{
			for (var i = 0; i < Sentinel.ChildCount; i++)
			{
				if (((ProjectDiffViewNode) Sentinel.GetChild(i)).IsDirty())
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Walks every node in pre-order. For each node it applies accepted content, then access
		/// rights, then properties, and then raises OnObjectChangesSaved. Nodes in deleted state
		/// with accepted content are queued and handled after the walk. All error texts are
		/// collected and shown once at the end, unless bThrowExceptions lets the first failure
		/// escape, in which case no message is shown.
		/// </summary>
		[SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Too difficult to make this smaller")]
		internal void ApplyAcceptions(Predicate<Guid> alreadyAcceptedPredicate, bool bThrowExceptions)
		{
			// An empty tree returns at once without callbacks or messages.
			if (Sentinel.ChildCount == 0)
			{
				return;
			}

			var queueDelayed = new LList<ProjectDiffViewNode>();

			var nodeCurrent = (ProjectDiffViewNode) Sentinel.GetChild(0);
			var sbErrors = new StringBuilder();

			Debug.Assert(nodeCurrent != null);
			do
			{
				var bContentAccepted = nodeCurrent.AcceptState.IsContentAccepted();

				if (bContentAccepted)
				{
					if (nodeCurrent.DiffState.IsDeleted())
					{
						// Delayed deletion of node until left / right moment of siblings is correct
						queueDelayed.Add(nodeCurrent);
						// Skipping here also skips access rights, properties and the callback for
						// this node; the queue loop below handles them.
						nodeCurrent = GetNextNode(nodeCurrent);
						continue;
					}

					ApplyContentAcception(nodeCurrent, alreadyAcceptedPredicate, bThrowExceptions, sbErrors);
				}

				var bAccessRightsAccepted = nodeCurrent.AcceptState.IsAccessRightsAccepted();
				if (bAccessRightsAccepted)
				{
					ApplyAccessRightsAcception(nodeCurrent, bThrowExceptions, sbErrors);
				}

				var bPropertiesAccepted = nodeCurrent.AcceptState.IsPropertiesAccepted();
				if (bPropertiesAccepted)
				{
					ApplyPropertiesAcception(nodeCurrent, bThrowExceptions, sbErrors);
				}

				// The callback runs after all three aspects have been applied, as long as any one
				// of them was accepted, even if applying them only added error text.
				if (bContentAccepted || bAccessRightsAccepted || bPropertiesAccepted)
				{
					OnObjectChangesSaved?.Invoke(LeftProject.ProjectHandle, nodeCurrent.LeftObjectGuid, RightProject.ProjectHandle, nodeCurrent.RightObjectGuid, nodeCurrent.DiffState);
				}

				nodeCurrent = GetNextNode(nodeCurrent);
			} while (nodeCurrent != null);

			// The queue is in pre-order, so a queued parent is re-created on the left, and gets
			// its new LeftObjectGuid, before its queued children look up their parent's left
			// object. Content is applied without checking again, because only content-accepted
			// nodes were queued.
			foreach (var node in queueDelayed)
			{
				ApplyContentAcception(node, alreadyAcceptedPredicate, bThrowExceptions, sbErrors);

				if (node.AcceptState.IsAccessRightsAccepted())
				{
					ApplyAccessRightsAcception(node, bThrowExceptions, sbErrors);
				}

				if (node.AcceptState.IsPropertiesAccepted())
				{
					ApplyPropertiesAcception(node, bThrowExceptions, sbErrors);
				}

				OnObjectChangesSaved?.Invoke(LeftProject.ProjectHandle, node.LeftObjectGuid, RightProject.ProjectHandle, node.RightObjectGuid, node.DiffState);
			}

			// The collected messages, one line per failure, are shown as a single error under this
			// message key.
			if (sbErrors.Length > 0)
			{
				APEnvironment.MessageService.Error(sbErrors.ToString(), "ProjectDiffView_CommitErrors");
			}
		}

		/// <summary>
		/// Returns true only when the object exists and its type implements ISlotDeviceObject. Any
		/// exception while checking counts as false, so the ordinary RemoveObject path is used.
		/// </summary>
		private bool SkipParentCheck(int projectHandle, Guid objectGuid)
		{
			try
			{
				if (!APEnvironment.ObjectMgr.ExistsObject(projectHandle, objectGuid))
				{
					return false;
				}

				var oStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
				return typeof(ISlotDeviceObject).IsAssignableFrom(oStub.ObjectType);
			}
			catch
			{
				// ignore
			}

			return false;
		}

		/// <summary>
		/// Chooses one of three actions by diff state. An added state removes the left object. A
		/// content-or-name difference replaces the left content with a clone of the right. A
		/// deleted state recreates the right object under the matching left parent. A rename may
		/// follow. Inner failures append a message and rethrow, which ends work on this node; the
		/// outer catch then swallows the exception unless bThrowExceptions is set.
		/// </summary>
		[SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Too risky for now")]
		private void ApplyContentAcception(ProjectDiffViewNode node, Predicate<Guid> alreadyAcceptedPredicate, bool bThrowExceptions, StringBuilder sbErrors)
		{
			Debug.Assert(node != null);

			try
			{
				if (node.DiffState.IsAdded())
				{
					// Remove left object because it does not exist on right
					if (APEnvironment.ObjectMgr.ExistsObject(_leftProject.ProjectHandle, node.LeftObjectGuid))
					{
						try
						{
							var leftProjectHandle = _leftProject.ProjectHandle;
							var objectGuid = node.LeftObjectGuid;
							// Slot device objects are removed through IObjectManager2 without the
							// parent check; every other object goes through the normal
							// RemoveObject.
							if (SkipParentCheck(leftProjectHandle, objectGuid))
							{
								((IObjectManager2)APEnvironment.ObjectMgr).RemoveObjectWithoutParentCheck(leftProjectHandle, objectGuid);
							}
							else
							{
								APEnvironment.ObjectMgr.RemoveObject(leftProjectHandle, objectGuid);
							}
						}
						catch (Exception e)
						{
							// The error line names the left object, so the stub is read again
							// inside the catch.
							var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(_leftProject.ProjectHandle, node.LeftObjectGuid);
							sbErrors.AppendFormat(Resources.RemoveObject01, stub.Name, e.Message).AppendLine();
							throw;
						}
					}
				}
				else if (node.DiffState.IsContentOrNameDifferent())
				{
					// Check if both object exist and content should not be adopted else
					// removed objects will be added back, and objects already adopted by
					// service changes will be crashing with duplicate entry exceptions.
					if (APEnvironment.ObjectMgr.ExistsObject(_leftProject.ProjectHandle, node.LeftObjectGuid) &&
						APEnvironment.ObjectMgr.ExistsObject(_rightProject.ProjectHandle, node.RightObjectGuid) &&
						DemandReadAccess(_rightProject.ProjectHandle, node.RightObjectGuid) &&
						!alreadyAcceptedPredicate(node.LeftObjectGuid))
					{
						// Declared outside the try so that finally can commit the modifiable
						// object even when ReplaceObject fails.
						IMetaObject2 telo = null;
						try
						{
							telo =
								(IMetaObject2)APEnvironment.ObjectMgr.GetObjectToModify(_leftProject.ProjectHandle,
									node.LeftObjectGuid);
							var tero = APEnvironment.ObjectMgr.GetObjectToRead(_rightProject.ProjectHandle,
								node.RightObjectGuid);
							Debug.Assert(telo != null);
							Debug.Assert(tero != null);
							try
							{
								// The left object receives a clone, so it never shares an instance
								// with the right project.
								telo.ReplaceObject((IObject)tero.Object.Clone());
							}
							catch (Exception e)
							{
								sbErrors.AppendFormat(Resources.ReplaceContentOfObject01, telo.Name, e.Message).AppendLine();
								throw;
							}
						}
						finally
						{
							if (null != telo)
							{
								// Commits the object obtained for modification. This also runs
								// after a failed replacement, before the exception continues
								// outward.
								APEnvironment.ObjectMgr.SetObject(telo, true, this);
							}
						}
					}
				}
				else if (node.DiffState.IsDeleted() &&
					APEnvironment.ObjectMgr.ExistsObject(_rightProject.ProjectHandle, node.RightObjectGuid) &&
					DemandReadAccess(_rightProject.ProjectHandle, node.RightObjectGuid))
				{
					// Clone object, because cloner might access parent folders.
					var rightObject = APEnvironment.ObjectMgr.GetObjectToRead(_rightProject.ProjectHandle, node.RightObjectGuid);
					var leftPs = ((IObjectManager8)APEnvironment.ObjectMgr).GetProjectStructure(_leftProject.ProjectHandle);
					// For a parent that was itself recreated earlier in the queue, this is the
					// guid assigned when it was added. If the parent has no left guid, or that
					// guid is not found in the structure, nothing is added and the node keeps its
					// left guid.
					var guidLeftParent = node.Parent != null ? ((ProjectDiffViewNode)node.Parent).LeftObjectGuid : Guid.Empty;
					if (node.Parent != null)
					{
						var leftParent = guidLeftParent != Guid.Empty ? leftPs.FindNode(guidLeftParent, true) : null;
						if (leftParent != null)
						{
							try
							{
								// The new left object gets a fresh guid, a clone of the right
								// content, and the right object's name and index within the found
								// parent.
								var newNode = leftParent.AddNode(Guid.NewGuid(), (IObject)rightObject.Object.Clone(), rightObject.Name, rightObject.Index);
								// Pointing the node at the new object lets the property,
								// access-right and rename steps, later callbacks and queued
								// children address it.
								node.LeftObjectGuid = newNode.ObjectGuid;
							}
							catch (Exception e)
							{
								sbErrors.AppendFormat(Resources.AddObject01, rightObject.Name, e.Message).AppendLine();
								throw;
							}
							// A freshly added object takes over the right object's properties and
							// rights immediately, whatever the node's own accept flags say.
							ApplyPropertiesAcception(node, bThrowExceptions, sbErrors);
							ApplyAccessRightsAcception(node, bThrowExceptions, sbErrors);
						}
					}
					else
					{
						// A node without a parent is added at the top level of the left structure,
						// without an explicit index.
						try
						{
							var newNode = leftPs.AddNode(Guid.NewGuid(), (IObject)rightObject.Object.Clone(), rightObject.Name);
							node.LeftObjectGuid = newNode.ObjectGuid;
						}
						catch (Exception e)
						{
							sbErrors.AppendFormat(Resources.AddObject01, rightObject.Name, e.Message).AppendLine();
							throw;
						}
						ApplyPropertiesAcception(node, bThrowExceptions, sbErrors);
						ApplyAccessRightsAcception(node, bThrowExceptions, sbErrors);
					}
				}

				// Runs after whichever branch ran above, including right after an object was
				// recreated, but only when collapsing renames and when both objects exist.
				if (_bCollapseRename &&
					node.DiffState.HasFlag(DiffState.Renamed) &&
					APEnvironment.ObjectMgr.ExistsObject(_leftProject.ProjectHandle, node.LeftObjectGuid) &&
					APEnvironment.ObjectMgr.ExistsObject(_rightProject.ProjectHandle, node.RightObjectGuid))
				{
					var leftStub = APEnvironment.ObjectMgr.GetObjectToRead(_leftProject.ProjectHandle, node.LeftObjectGuid);
					var rightStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_rightProject.ProjectHandle, node.RightObjectGuid);
					// Renames only if the names differ, the object allows renaming and CheckName
					// accepts the right name; otherwise the name is left as it is without a
					// message.
					if (leftStub.Name != rightStub.Name &&
						leftStub.Object.CanRename &&
						leftStub.Object.CheckName(rightStub.Name))
					{
						try
						{
							APEnvironment.ObjectMgr.RenameObject(_leftProject.ProjectHandle, node.LeftObjectGuid, rightStub.Name);
						}
						catch (Exception e)
						{
							sbErrors.AppendFormat(Resources.RenameObject01, leftStub.Name, e.Message).AppendLine();
							throw;
						}
					}
				}
			}
			catch
			{
				// Messages were already appended by the inner catches, so outside throwing mode
				// the failure is swallowed and the caller moves on to the next aspect or node.
				if (bThrowExceptions)
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Shows one error message for each denied object and returns false, so callers skip that
		/// object instead of failing.
		/// </summary>
		private bool DemandReadAccess(int nProjectHandle, Guid objectGuid)
		{
			var ex = APEnvironment.Engine.CheckObjectAccess(nProjectHandle, objectGuid, ObjectPermissionKind.Read);
			if (null != ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "DemandReadAccessError", ex);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Reduces a permission to three states: Unspecified when it is not set, otherwise Grant or
		/// Deny depending on IsPermissionGranted.
		/// </summary>
		private static PermissionState GetPermissionState(IObjectAccessProperty prop, Guid groupId, Guid permId)
		{
			if (!prop.IsPermissionSpecified(groupId, permId))
			{
				return PermissionState.Unspecified;
			}

			return prop.IsPermissionGranted(groupId, permId) ? PermissionState.Grant : PermissionState.Deny;
		}

		/// <summary>
		/// Makes the left object's access property match the right one for groups whose names exist
		/// in both projects; groups present on only one side are untouched. It edits a copy and
		/// writes it back only when bNeedSet shows a change. Any change that
		/// CheckSetPermissionState refuses is skipped without a message.
		/// </summary>
		private void ApplyAccessRightsAcception(ProjectDiffViewNode node, bool bThrowExceptions, StringBuilder sbErrors)
		{
			Debug.Assert(node != null);

			IMetaObject telo = null;
			try
			{
				if (APEnvironment.ObjectMgr.ExistsObject(_leftProject.ProjectHandle, node.LeftObjectGuid) &&
					APEnvironment.ObjectMgr.ExistsObject(_rightProject.ProjectHandle, node.RightObjectGuid))
				{
					var bNeedSet = false;
					try
					{
						telo = APEnvironment.ObjectMgr.GetObjectToRead(_leftProject.ProjectHandle, node.LeftObjectGuid);
						var tero = APEnvironment.ObjectMgr.GetObjectToRead(_rightProject.ProjectHandle, node.RightObjectGuid);
						Debug.Assert(telo != null);
						Debug.Assert(tero != null);

						var oap = (IObjectAccessProperty)telo.GetProperty(GUID_OBJECTACCESSPROPERTY);
						var oapRight = (IObjectAccessProperty)tero.GetProperty(GUID_OBJECTACCESSPROPERTY);
						// Returning here still runs the finally blocks, but telo is only the read
						// instance, so nothing is written.
						if (null == oap && null == oapRight)
						{
							return;
						}

						var groupsLeft = APEnvironment.UserManagement.GetGroups(_leftProject.ProjectHandle);
						var groupsRight = APEnvironment.UserManagement.GetGroups(_rightProject.ProjectHandle);
						try
						{
							// A missing left property starts as a new, empty one. An existing one
							// is cloned so the read instance stays unchanged until the commit
							// below.
							if (null == oap)
							{
								oap = APEnvironment.CreateObjectAccessProperty();
							}
							else
							{
								oap = oap.Clone() as IObjectAccessProperty;
							}

							if (null != oapRight)
							{
								// Dictionary.Add throws on duplicate left group names; that
								// exception reaches the catch below and becomes an error line.
								var name2IdLeft = new Dictionary<string, Guid>();
								foreach (IGroup group in groupsLeft)
								{
									name2IdLeft.Add(group.Name, group.Id);
								}

								foreach (IGroup groupRight in groupsRight)
								{
									// Groups are paired by name because their ids differ between
									// the two projects.
									if (name2IdLeft.TryGetValue(groupRight.Name, out var groupIdLeft))
									{
										foreach (var stVerb in OBJECT_ACCESS_VERBS)
										{
											var objRightId = oapRight.GetPermissionId(stVerb);

											// Check if verb exists. If not continue with next verb, because it cannot be set.
											if (objRightId != Guid.Empty)
											{
												var objLeftId = oap.GetPermissionId(stVerb);
												// A verb with an id on the right but none on the
												// left gets a fresh id on the left, so a state can
												// be stored for it.
												if (objLeftId == Guid.Empty)
												{
													objLeftId = Guid.NewGuid();
													oap.SetPermissionId(stVerb, objLeftId);
												}

												var stateRight = GetPermissionState(oapRight, groupRight.Id, objRightId);
												var objLeftState = GetPermissionState(oap, groupIdLeft, objLeftId);

												// Moves the left state to the right state. Example:
												// right Deny and left Grant lead to DenyPermission
												// and bNeedSet; when both are already Deny, nothing
												// changes.
												switch (stateRight)
												{
													case PermissionState.Grant:
														if (objLeftState != PermissionState.Grant &&
															APEnvironment.UserManagement.CheckSetPermissionState(_permissionChecker, groupIdLeft, objLeftId, PermissionState.Grant, false))
														{
															oap.GrantPermission(groupIdLeft, objLeftId);
															bNeedSet = true;
														}

														break;
													case PermissionState.Deny:
														if (objLeftState != PermissionState.Deny &&
															APEnvironment.UserManagement.CheckSetPermissionState(_permissionChecker, groupIdLeft, objLeftId, PermissionState.Deny, false))
														{
															oap.DenyPermission(groupIdLeft, objLeftId);
															bNeedSet = true;
														}

														break;
													default:
														if (objLeftState != PermissionState.Unspecified &&
															APEnvironment.UserManagement.CheckSetPermissionState(_permissionChecker, groupIdLeft, objLeftId, PermissionState.Unspecified, false))
														{
															oap.ClearPermission(groupIdLeft, objLeftId);
															bNeedSet = true;
														}

														break;
												}
											}
											else
											{
												// No right: remove it, if available
												var objLeftId = oap.GetPermissionId(stVerb);
												// Only a permission that is actually specified is
												// cleared, so an unchanged left side does not set
												// bNeedSet.
												if (objLeftId != Guid.Empty &&
													oap.IsPermissionSpecified(groupIdLeft, objLeftId) &&
													APEnvironment.UserManagement.CheckSetPermissionState(_permissionChecker, groupIdLeft, objLeftId, PermissionState.Unspecified, false))
												{
													oap.ClearPermission(groupIdLeft, objLeftId);
													bNeedSet = true;
												}
											}
										}
									}
								}
							}
							else
							{
								// The right object has no access property at all, so every
								// specified left permission is cleared for groups whose names also
								// exist on the right. Left-only groups keep their entries.
								var hsGroupNamesRight = new HashSet<string>();
								foreach (IGroup group in groupsRight)
								{
									hsGroupNamesRight.Add(group.Name);
								}

								// Remove all rights (entries) which are not present at the right. No additions in detail view.
								foreach (IGroup group in groupsLeft)
								{
									if (hsGroupNamesRight.Contains(group.Name))
									{
										foreach (var stVerb in OBJECT_ACCESS_VERBS)
										{
											var guid = oap.GetPermissionId(stVerb);
											if (guid != Guid.Empty &&
												GetPermissionState(oap, group.Id, guid) != PermissionState.Unspecified &&
												APEnvironment.UserManagement.CheckSetPermissionState(_permissionChecker, group.Id, guid, PermissionState.Unspecified, false))
											{
												oap.ClearPermission(group.Id, guid);
												bNeedSet = true;
											}
										}
									}
								}
							}
						}
						finally
						{
							// The object is fetched for modification only when something changed,
							// and it receives the edited copy of the property.
							if (bNeedSet)
							{
								telo = APEnvironment.ObjectMgr.GetObjectToModify(_leftProject.ProjectHandle, node.LeftObjectGuid);
								telo.AddProperty(oap);
							}
						}
					}
					catch (Exception ex)
					{
						// The error line names the object when it was obtained, and uses a generic
						// message otherwise.
						if (null != telo)
						{
							sbErrors.AppendFormat(Resources.ApplyAccessRightsToObject01, telo.Name, ex.Message).AppendLine();
						}
						else
						{
							sbErrors.AppendFormat(Resources.ApplyAccessRights0, ex.Message).AppendLine();
						}
					}
					finally
					{
						// When nothing changed, telo is still the read instance with IsToModify
						// false, so nothing is committed.
						if (null != telo && telo.IsToModify)
						{
							APEnvironment.ObjectMgr.SetObject(telo, true, this);
						}
					}
				}
			}
			catch
			{
				if (bThrowExceptions)
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Replaces all left properties except the folder and access properties with clones of the
		/// right object's. It first collects the type guids to remove and then removes them, so the
		/// collection is not changed while it is being enumerated. The object is committed in
		/// finally, even after a failure.
		/// </summary>
		private void ApplyPropertiesAcception(ProjectDiffViewNode node, bool bThrowExceptions, StringBuilder sbErrors)
		{
			Debug.Assert(node != null);

			IMetaObject telo = null;
			try
			{
				if (APEnvironment.ObjectMgr.ExistsObject(_leftProject.ProjectHandle, node.LeftObjectGuid) &&
					APEnvironment.ObjectMgr.ExistsObject(_rightProject.ProjectHandle, node.RightObjectGuid))
				{
					try
					{
						telo = APEnvironment.ObjectMgr.GetObjectToModify(_leftProject.ProjectHandle, node.LeftObjectGuid);
						var tero = APEnvironment.ObjectMgr.GetObjectToRead(_rightProject.ProjectHandle, node.RightObjectGuid);
						Debug.Assert(telo != null);
						Debug.Assert(tero != null);

						var propertiesToRemove = new LList<Guid>();
						foreach (IObjectProperty prop in telo.Properties)
						{
							if (!(prop is ISVFoldersProperty || prop is IObjectAccessProperty))
							{
								// RemoveProperty takes the property's type guid, which is read
								// from its TypeGuidAttribute.
								propertiesToRemove.Add(TypeGuidAttribute.FromObject(prop).Guid);
							}
						}

						foreach (var guid in propertiesToRemove)
						{
							telo.RemoveProperty(guid);
						}

						foreach (IObjectProperty prop in tero.Properties)
						{
							if (!(prop is ISVFoldersProperty || prop is IObjectAccessProperty))
							{
								telo.AddProperty((IObjectProperty)prop.Clone());
							}
						}
					}
					catch (Exception ex)
					{
						if (null != telo)
						{
							sbErrors.AppendFormat(Resources.ApplyPropertiesToObject01, telo.Name, ex.Message).AppendLine();
						}
						else
						{
							sbErrors.AppendFormat(Resources.ApplyProperties0, ex.Message).AppendLine();
						}
					}
					finally
					{
						if (null != telo)
						{
							APEnvironment.ObjectMgr.SetObject(telo, true, this);
						}
					}
				}
			}
			catch
			{
				if (bThrowExceptions)
				{
					throw;
				}
			}
		}

		#endregion Diff accepting

		/// <summary>
		/// Starts after currentNode and skips Equal nodes in pre-order; returns null after the last
		/// node. Throws when currentNode is null.
		/// </summary>
		internal ProjectDiffViewNode GetNextDiff(ProjectDiffViewNode currentNode)
		{
			if (currentNode == null)
			{
				throw new ArgumentNullException(nameof(currentNode));
			}

			do
			{
				currentNode = GetNextNode(currentNode);
			} while (currentNode != null && currentNode.DiffState.IsEqual());

			return currentNode;
		}

		/// <summary>
		/// Reverse counterpart of GetNextDiff: the previous non-Equal node in pre-order, or null
		/// when there is none before currentNode.
		/// </summary>
		internal ProjectDiffViewNode GetPreviousDiff(ProjectDiffViewNode currentNode)
		{
			if (currentNode == null)
			{
				throw new ArgumentNullException(nameof(currentNode));
			}

			do
			{
				currentNode = GetPreviousNode(currentNode);
			} while (currentNode != null && currentNode.DiffState.IsEqual());

			return currentNode;
		}

		/// <summary>
		/// Pre-order successor: first child, otherwise next sibling, otherwise the next sibling of
		/// the nearest ancestor that has one. Example: for roots A(B, C) and D, the successor of C
		/// is D, and the successor of D is null.
		/// </summary>
		internal ProjectDiffViewNode GetNextNode(ProjectDiffViewNode currentNode)
		{
			Debug.Assert(currentNode != null);
			if (currentNode.ChildCount > 0)
			{
				return (ProjectDiffViewNode)currentNode.GetChild(0);
			}

			var nextSibling = GetNextSiblingNode(currentNode);
			if (nextSibling != null)
			{
				return nextSibling;
			}

			while (currentNode.Parent != null)
			{
				nextSibling = GetNextSiblingNode((ProjectDiffViewNode)currentNode.Parent);
				if (nextSibling != null)
				{
					return nextSibling;
				}

				currentNode = (ProjectDiffViewNode)currentNode.Parent;
			}

			return null;
		}

		/// <summary>
		/// Pre-order predecessor: the deepest last descendant of the previous sibling, otherwise
		/// that sibling itself, otherwise the parent. The first root has a null parent, so it
		/// yields null.
		/// </summary>
		private ProjectDiffViewNode GetPreviousNode(ProjectDiffViewNode currentNode)
		{
			Debug.Assert(currentNode != null);
			var previousSibling = GetPreviousSiblingNode(currentNode);
			if (previousSibling != null && previousSibling.ChildCount > 0)
			{
				currentNode = (ProjectDiffViewNode)previousSibling.GetChild(previousSibling.ChildCount - 1);
				while (currentNode.ChildCount > 0)
				{
					currentNode = (ProjectDiffViewNode)currentNode.GetChild(currentNode.ChildCount - 1);
				}

				return currentNode;
			}

			return previousSibling ?? (ProjectDiffViewNode)currentNode.Parent;
		}

		/// <summary>
		/// Relies on IndexInParent matching the node's real position. Root nodes have a null
		/// Parent, so their siblings come from Sentinel.
		/// </summary>
		private ProjectDiffViewNode GetNextSiblingNode(ProjectDiffViewNode currentNode)
		{
			Debug.Assert(currentNode != null);
			var nIndex = currentNode.IndexInParent + 1;
			if (null == currentNode.Parent)
			{
				if (nIndex < Sentinel.ChildCount)
				{
					return (ProjectDiffViewNode)Sentinel.GetChild(nIndex);
				}

				return null;
			}

			if (nIndex < currentNode.Parent.ChildCount)
			{
				return (ProjectDiffViewNode)currentNode.Parent.GetChild(nIndex);
			}

			return null;
		}

		/// <summary>
		/// Mirror of GetNextSiblingNode. Only the lower bound needs checking, since IndexInParent -
		/// 1 is never past the end.
		/// </summary>
		private ProjectDiffViewNode GetPreviousSiblingNode(ProjectDiffViewNode currentNode)
		{
			Debug.Assert(currentNode != null);
			var nIndex = currentNode.IndexInParent - 1;
			if (null == currentNode.Parent)
			{
				if (nIndex >= 0)
				{
					return (ProjectDiffViewNode)Sentinel.GetChild(nIndex);
				}

				return null;
			}

			if (nIndex >= 0)
			{
				return (ProjectDiffViewNode)currentNode.Parent.GetChild(nIndex);
			}

			return null;
		}

		/// <summary>
		/// Copies the project structure below psNode into node; a null psNode starts at the top of
		/// the project structure. An object filtered out as hidden or transient is skipped together
		/// with its subtree. nCount grows by one for every node added, at every depth.
		/// </summary>
		private void PopulateLightSVNodes(int nProjectHandle, IPSNode psNode, LightSVNode node, ref int nCount)
		{
			Debug.Assert(node != null);
			if (null == psNode)
			{
				var ps = ((IObjectManager8)APEnvironment.ObjectMgr).GetProjectStructure(nProjectHandle);
				Debug.Assert(ps != null);
				foreach (var childNode in ps.GetNodes())
				{
					var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, childNode.ObjectGuid);
					Debug.Assert(stub != null);
					// Use RT API's IHiddenObject or any other chosen one...
					if (!_bIgnoreHidden ||
						  (!typeof(IHiddenObject).IsAssignableFrom(stub.ObjectType) &&
							!(APEnvironment.HiddenObjectAdorners.Any(hoa =>
							  ShouldThisBeHidden(HiddenObjectAdornerContext.ObjectOrganizer, hoa, stub)))))
					{
						// Applied only after the hidden check has passed, so an object must pass
						// both filters to be kept.
						if (!_bIgnoreTransients || !typeof(ITransientObject).IsAssignableFrom(stub.ObjectType))
						{
						var child = new LightSVNode(nProjectHandle, childNode.ObjectGuid, childNode.IsFolder);
						node.AddChild(child);
							++nCount;

						PopulateLightSVNodes(nProjectHandle, childNode, child, ref nCount);
					}
				}
			}
			}
			else
			{
				// Same filtering and recursion as above, applied to the children of the given
				// structure node.
				foreach (var childNode in psNode.GetNodes())
				{
					var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, childNode.ObjectGuid);
					Debug.Assert(stub != null);
					// Use RT API's IHiddenObject or any other chosen one...
					if (!_bIgnoreHidden ||
						  (!typeof(IHiddenObject).IsAssignableFrom(stub.ObjectType) &&
							!(APEnvironment.HiddenObjectAdorners.Any(hoa =>
							  ShouldThisBeHidden(HiddenObjectAdornerContext.ObjectOrganizer, hoa, stub)))))
					{
						if (!_bIgnoreTransients || !typeof(ITransientObject).IsAssignableFrom(stub.ObjectType))
						{
						var child = new LightSVNode(nProjectHandle, childNode.ObjectGuid, childNode.IsFolder);
						node.AddChild(child);
							++nCount;

						PopulateLightSVNodes(nProjectHandle, childNode, child, ref nCount);
					}
				}
			}
		}
		}

		/// <summary>
		/// Asks an adorner in one of three ways: through IHiddenObjectAdorner2, through a public
		/// method found by name and called by reflection (a result that is not a bool counts as not
		/// hidden), or through ShouldBeHidden. ctxt is used only in the reflection path.
		/// </summary>
		private static bool ShouldThisBeHidden(HiddenObjectAdornerContext ctxt, IHiddenObjectAdorner hoa, IMetaObjectStub mos)
		{
			Debug.Assert(hoa != null);
			Debug.Assert(mos != null);
			if (hoa is IHiddenObjectAdorner2 hoa2)
			{
				return hoa2.ShouldBeHiddenWithContext(new HiddenObjectAdornerParameters
				{ Context = HiddenObjectAdornerContext.ObjectOrganizer, MetaObjectStub = mos });
			}

			// Covers adorners that offer the context-aware method without implementing
			// IHiddenObjectAdorner2.
			var optionalMethodForObsoleneReason = hoa.GetType().GetMethod("ShouldBeHiddenWithContext");
			if (optionalMethodForObsoleneReason != null)
			{
				if (optionalMethodForObsoleneReason.Invoke(hoa,
					new object[] { new HiddenObjectAdornerParameters { Context = ctxt, MetaObjectStub = mos } }) is bool b)
				{
					return b;
				}

				return false;
			}

			return hoa.ShouldBeHidden(mos);
		}

		/// <summary>
		/// Builds one tree level, then recurses through the matched pairs. Each matcher in
		/// MatcherPriorities runs over all still-unmatched left children before the next matcher is
		/// tried, so a child matched by identity is never offered to the index or name matchers.
		/// Children left unmatched on either side become one-sided nodes. The nodes are then sorted
		/// and attached.
		/// </summary>
		private void CreateDiffTree(ProjectDiffViewNode parentNode, LightSVNode left, LightSVNode right, IDictionary<string, UserManagementGroupDiff> groups, IProgressCallback callback)
		{
			// Comparing here is only by guid, name, index and location
			Debug.Assert(null != left && null != right);
			Debug.Assert(null != callback);

			var lstNodes = new LList<ProjectDiffViewNode>();

			// Records used nodes on both sides. Marking both members of a pair keeps the left
			// child from being matched again and the right child from being offered again.
			var candidates = new ObjectMatchCandidateList(right, CollapseRename);

			// Match always left to right to have a dedicated order of diff nodes (objects) in hierarchy
			// Start with match methods which do not need external / much processing
			foreach (var match in MatcherPriorities)
			{
				foreach (var leftChild in left)
				{
					if (candidates.IsUsed(leftChild))
					{
						continue;
					}

					// A matcher returns null when it finds nothing, and the next left child is
					// tried.
					var rightMatch = match(candidates, leftChild);
					if (rightMatch != null)
					{
						var failures = CheckMarkAsFailure(leftChild, rightMatch);
						var node = AddMatchingChild(parentNode, groups, callback, leftChild, rightMatch, failures);
						lstNodes.Add(node);
						candidates.MarkAsUsed(rightMatch);
						candidates.MarkAsUsed(leftChild);
					}
				}
			}

			// Remaining (unmatched) left children are considered removed
			foreach (var leftChild in left)
			{
				if (!candidates.IsUsed(leftChild))
				{
					var failures = CheckMarkAsFailure(leftChild, null);
					var node = AddLeftOnlyChild(parentNode, callback, leftChild, failures);
					lstNodes.Add(node);
				}
			}

			// Remaining (unmatched) right children are considered added
			foreach (var rightChild in right)
			{
				if (!candidates.IsUsed(rightChild))
				{
					var failures = CheckMarkAsFailure(null, rightChild);
					var node = AddRightOnlyChild(parentNode, callback, rightChild, failures);
					lstNodes.Add(node);
				}
			}

			// Sort by index and location
			lstNodes.Sort((a, b) => LightSVNode.CompareByLightNodes(a, b, left, right));

			// A null parentNode means the top level, which is attached to the Sentinel; deeper
			// levels are attached to their matched parent.
			if (null == parentNode)
			{
				foreach (var node in lstNodes)
				{
					AddRootNode(node);
				}

				return;
			}

			foreach (var node in lstNodes)
			{
				parentNode.AddChildNode(node);
			}
		}

		/// <summary>
		/// Comes first in MatcherPriorities. Every registered matcher is asked in order and the
		/// first non-null answer wins; null lets the built-in matchers try.
		/// </summary>
		internal static LightSVNode GetExternalMatch(ObjectMatchCandidateList availableCandidates, LightSVNode leftChild)
		{
			// Not matched through previous custom methods, so check with unused candidates using every IObjectMatcher
			foreach (var match in APEnvironment.ObjectMatchers)
			{
				var node = match.FindMatchFor(leftChild, availableCandidates);
				if (node != null)
				{
					return node;
				}
			}

			return null;
		}

		/// <summary>
		/// Right-only object: left guid Guid.Empty, state DiffState.Left. It raises
		/// _nDeletionsCount, and MarkSubtree copies the right child's descendants with the same
		/// state.
		/// </summary>
		private ProjectDiffViewNode AddRightOnlyChild(ProjectDiffViewNode parentNode, IProgressCallback callback, LightSVNode rightChild, IEnumerable<Exception> failures)
		{
			var node = new ProjectDiffViewNode(this, parentNode, Guid.Empty, rightChild.ObjectGuid, DiffState.Left, parentNode?.ChildCount ?? Sentinel.ChildCount, failures);
			callback.TaskProgress(string.Empty, 2);

			++_nDeletionsCount;
			MarkSubtree(node, rightChild, DiffState.Left, failures);

			return node;
		}

		/// <summary>
		/// Left-only object: right guid Guid.Empty, state DiffState.Right. It raises
		/// _nAdditionsCount, and its descendants are marked the same way.
		/// </summary>
		private ProjectDiffViewNode AddLeftOnlyChild(ProjectDiffViewNode parentNode, IProgressCallback callback, LightSVNode leftChild, IEnumerable<Exception> failures)
		{
			var node = new ProjectDiffViewNode(this, parentNode, leftChild.ObjectGuid, Guid.Empty, DiffState.Right, parentNode?.ChildCount ?? Sentinel.ChildCount, failures);
			callback.TaskProgress(string.Empty, 1);

			++_nAdditionsCount;
			MarkSubtree(node, leftChild, DiffState.Right, failures);

			return node;
		}

		/// <summary>
		/// A non-null failure list makes the pair Equal without any comparison, and so does a true
		/// result from the assume-equal callback; otherwise CompareObjects decides. A pair with any
		/// flag counts as one change, and then its children are compared recursively before the
		/// node is returned.
		/// </summary>
		private ProjectDiffViewNode AddMatchingChild(ProjectDiffViewNode parentNode, IDictionary<string, UserManagementGroupDiff> groups, IProgressCallback callback, LightSVNode leftChild, LightSVNode rightChild, IEnumerable<Exception> failures)
		{
			var state = DiffState.Equal;
			if (null != failures)
			{
				state = DiffState.Equal;
			}
			else
			{
				if (null != _assumeEqualCallback)
				{
					if (_assumeEqualCallback.Invoke(leftChild.ObjectGuid, rightChild.ObjectGuid))
					{
						state = DiffState.Equal;
					}
					else
					{
						state = CompareObjects(leftChild.ObjectGuid, rightChild.ObjectGuid, groups);
					}
				}
				else
				{
					state = CompareObjects(leftChild.ObjectGuid, rightChild.ObjectGuid, groups);
				}
			}

			var node = new ProjectDiffViewNode(this, parentNode, leftChild.ObjectGuid, rightChild.ObjectGuid, state, parentNode?.ChildCount ?? Sentinel.ChildCount, failures);
			callback.TaskProgress(string.Empty, 2);

			_nChangesCount += state == DiffState.Equal ? 0 : 1;

			CreateDiffTree(node, leftChild, rightChild, groups, callback);

			return node;
		}

		/// <summary>
		/// Returns null when no callback is set. A missing side is passed to the callback as
		/// Guid.Empty.
		/// </summary>
		private IEnumerable<Exception> CheckMarkAsFailure(LightSVNode leftChild, LightSVNode rightChild)
		{
			// Check for failure, if a handler given
			if (null == _markAsFailureCallback)
			{
				return null;
			}

			var idLeft = null != leftChild ? leftChild.ObjectGuid : Guid.Empty;
			var idRight = null != rightChild ? rightChild.ObjectGuid : Guid.Empty;
			return _markAsFailureCallback.Invoke(idLeft, idRight);
		}

		/// <summary>
		/// Mirrors a one-sided subtree without matching. The IsAdded and IsDeleted checks decide
		/// which guid slot gets the child's guid, and every descendant is counted. Children are
		/// attached in source order and built before their parent is attached.
		/// </summary>
		private void MarkSubtree(ProjectDiffViewNode parentNode, LightSVNode node, DiffState diffState, IEnumerable<Exception> failures)
		{
			foreach (var child in node)
			{
				var diffViewNode = new ProjectDiffViewNode(this, parentNode, diffState.IsAdded() ? child.ObjectGuid : Guid.Empty, diffState.IsDeleted() ? child.ObjectGuid : Guid.Empty, diffState, parentNode?.ChildCount ?? Sentinel.ChildCount, failures);
				MarkSubtree(diffViewNode, child, diffState, failures);

				if (null == parentNode)
				{
					AddRootNode(diffViewNode);
				}
				else
				{
					parentNode.AddChildNode(diffViewNode);
				}

				if (diffState.IsAdded())
				{
					++_nAdditionsCount;
				}

				if (diffState.IsDeleted())
				{
					++_nDeletionsCount;
				}
			}
		}

		/// <summary>
		/// Combines flags. With properties considered, a folder path differing case-insensitively
		/// adds Moved, differing rights add AccessRights and differing properties add Property;
		/// content and a case-sensitive name difference are always checked. Example: same content,
		/// different folder and name give Moved and Renamed.
		/// </summary>
		private DiffState CompareObjects(Guid leftObjectGuid, Guid rightObjectGuid, IDictionary<string, UserManagementGroupDiff> groups)
		{
			var mosLeft = APEnvironment.ObjectMgr.GetMetaObjectStub(_leftProject.ProjectHandle, leftObjectGuid);
			var mosRight = APEnvironment.ObjectMgr.GetMetaObjectStub(_rightProject.ProjectHandle, rightObjectGuid);
			Debug.Assert(mosLeft != null);
			Debug.Assert(mosRight != null);

			var diffState = DiffState.Equal;

			if (!_bIgnoreProperties)
			{
				var folderLeft = GetFolderPath(mosLeft);
				var folderRight = GetFolderPath(mosRight);
				if (!string.Equals(folderLeft, folderRight, StringComparison.OrdinalIgnoreCase))
				{
					diffState |= DiffState.Moved;
				}

				if (!AreObjectAccessRightsEqual(mosLeft, mosRight, groups))
				{
					diffState |= DiffState.AccessRights;
				}

				if (!AreObjectPropertiesEqual(mosLeft, mosRight))
				{
					diffState |= DiffState.Property;
				}
			}

			if (!IsObjectContentEqual(mosLeft, mosRight))
			{
				diffState |= DiffState.Content;
			}

			if (mosLeft.Name != mosRight.Name)
			{
				diffState |= DiffState.Renamed;
			}

			return diffState;
		}

		/// <summary>
		/// Joins the ancestor names, root first, with dots. Example: an object in folder B inside
		/// folder A gives "A.B", and a top-level object gives an empty string.
		/// </summary>
		internal string GetFolderPath(IMetaObjectStub mos)
		{
			Debug.Assert(mos != null);
			var ps = ((IObjectManager8)APEnvironment.ObjectMgr).GetProjectStructure(mos.ProjectHandle);
			var psNode = ps.FindNode(mos.ObjectGuid, true);
			var listPath = new List<string>();
			for (var psParent = psNode.ParentNode; null != psParent; psParent = psParent.ParentNode)
			{
				listPath.Add(psParent.GetName(true));
			}

			listPath.Reverse();
			return string.Join(".", listPath);
		}

		/// <summary>
		/// Merges both projects' groups by name. A group found only on the left keeps RightGroupId
		/// as Guid.Empty, and a right-only group keeps LeftGroupId as Guid.Empty. With duplicate
		/// names, the last left group wins and right groups share one entry.
		/// </summary>
		private IDictionary<string, UserManagementGroupDiff> CollectUserManagementGroups()
		{
			var groups = new LDictionary<string, UserManagementGroupDiff>();

			foreach (IGroup group in APEnvironment.UserManagement.GetGroups(_leftProject.ProjectHandle))
			{
				var groupDiff = new UserManagementGroupDiff
				{
					LeftGroupId = group.Id
				};
				groups[group.Name] = groupDiff;
			}

			foreach (IGroup group in APEnvironment.UserManagement.GetGroups(_rightProject.ProjectHandle))
			{
				if (!groups.TryGetValue(group.Name, out var groupDiff))
				{
					groupDiff = new UserManagementGroupDiff();
					groups[group.Name] = groupDiff;
				}

				groupDiff.RightGroupId = group.Id;
			}

			return groups;
		}

		/// <summary>
		/// If only one side has an access property, the two are equal only when that property
		/// specifies nothing for any known group. With both present, every verb and group must
		/// agree on both the specified and the granted flag. A group missing on one side is looked
		/// up there with Guid.Empty.
		/// </summary>
		private static bool AreObjectAccessRightsEqual(IMetaObjectStub mosLeft, IMetaObjectStub mosRight, IDictionary<string, UserManagementGroupDiff> groups)
		{
			Debug.Assert(mosLeft != null);
			Debug.Assert(mosRight != null);
			var oapLeft = (IObjectAccessProperty)mosLeft.GetProperty(GUID_OBJECTACCESSPROPERTY);
			var oapRight = (IObjectAccessProperty)mosRight.GetProperty(GUID_OBJECTACCESSPROPERTY);
			if (null == oapLeft && null == oapRight)
			{
				return true;
			}
			else if (null != oapLeft && null == oapRight)
			{
				foreach (var stVerb in OBJECT_ACCESS_VERBS)
				{
					foreach (var group in groups.Values)
					{
						if (oapLeft.IsPermissionSpecified(group.LeftGroupId, oapLeft.GetPermissionId(stVerb)))
						{
							return false;
						}
					}
				}

				return true;
			}
			else if (null == oapLeft && null != oapRight)
			{
				foreach (var stVerb in OBJECT_ACCESS_VERBS)
				{
					foreach (var group in groups.Values)
					{
						if (oapRight.IsPermissionSpecified(group.RightGroupId, oapRight.GetPermissionId(stVerb)))
						{
							return false;
						}
					}
				}

				return true;
			}

			foreach (var stVerb in OBJECT_ACCESS_VERBS)
			{
				var objLeftId = oapLeft.GetPermissionId(stVerb);
				var objRightId = oapRight.GetPermissionId(stVerb);

				foreach (var group in groups.Values)
				{
					if (oapLeft.IsPermissionSpecified(group.LeftGroupId, objLeftId) != oapRight.IsPermissionSpecified(group.RightGroupId, objRightId))
					{
						return false;
					}

					if (oapLeft.IsPermissionGranted(group.LeftGroupId, objLeftId) != oapRight.IsPermissionGranted(group.RightGroupId, objRightId))
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Fills two sets. groupsInBoth gets names present in both projects whose rights differ,
		/// including cases where the left specifies a right and the right has no property.
		/// groupsOnlyOne gets names present on just one side. Names already in either set are
		/// skipped, so results can build up across calls. Any exception ends the work with the sets
		/// partly filled.
		/// </summary>
		internal void GetAccessRightsGroupLists(ProjectDiffViewNode node, ISet<string> groupsInBoth, ISet<string> groupsOnlyOne)
		{
			var mosLeft = APEnvironment.ObjectMgr.GetMetaObjectStub(_leftProject.ProjectHandle, node.LeftObjectGuid);
			var mosRight = APEnvironment.ObjectMgr.GetMetaObjectStub(_rightProject.ProjectHandle, node.RightObjectGuid);
			Debug.Assert(mosLeft != null);
			Debug.Assert(mosRight != null);
			var oapLeft = (IObjectAccessProperty)mosLeft.GetProperty(GUID_OBJECTACCESSPROPERTY);
			var oapRight = (IObjectAccessProperty)mosRight.GetProperty(GUID_OBJECTACCESSPROPERTY);
			if (null == oapLeft && null == oapRight)
			{
				return;
			}

			var groupsLeft = APEnvironment.UserManagement.GetGroups(_leftProject.ProjectHandle);
			var name2IdLeft = new Dictionary<string, Guid>();
			foreach (IGroup group in groupsLeft)
			{
				name2IdLeft.Add(group.Name, group.Id);
			}

			var groupsRight = APEnvironment.UserManagement.GetGroups(_rightProject.ProjectHandle);
			var grpNamesRight = new HashSet<string>();
			foreach (IGroup group in groupsRight)
			{
				grpNamesRight.Add(group.Name);
			}

			try
			{
				if (null != oapRight)
				{
					GetAccessRightsGroupListsProcessRight(groupsRight, name2IdLeft, groupsInBoth, groupsOnlyOne, oapLeft, oapRight);
				}
				else
				{
					GetAccessRightsGroupListsProcessLeft(groupsLeft, grpNamesRight, groupsInBoth, groupsOnlyOne, oapLeft);
				}
			}
			catch
			{
				// do nothing
			}
		}

		/// <summary>
		/// Used when the right object has an access property. Only right-side groups are visited,
		/// so a group found only on the left is never reported here. A group is flagged at its
		/// first differing verb.
		/// </summary>
		private void GetAccessRightsGroupListsProcessRight(IGroupList groupsRight, Dictionary<string, Guid> name2IdLeft, ISet<string> groupsInBoth, ISet<string> groupsOnlyOne, IObjectAccessProperty oapLeft, IObjectAccessProperty oapRight)
		{
			foreach (IGroup groupRight in groupsRight)
			{
				var groupNameRight = groupRight.Name;
				if (!groupsInBoth.Contains(groupNameRight) && !groupsOnlyOne.Contains(groupNameRight))
				{
					if (!name2IdLeft.TryGetValue(groupNameRight, out var groupIdLeft))
					{
						// Remember this case always as changed group!
						groupsOnlyOne.Add(groupNameRight);
					}
					else
					{
						foreach (var stVerb in OBJECT_ACCESS_VERBS)
						{
							var found = GetAccessRightsGroupListsProcessVerbs(stVerb, groupIdLeft, groupRight, groupNameRight, groupsInBoth, oapLeft, oapRight);
							if (found) { break; }
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns true once it has added the group. Example: right Grant for View and no left
		/// permission id (Unspecified) differ, so the group goes into groupsInBoth and the
		/// remaining verbs are skipped.
		/// </summary>
		private bool GetAccessRightsGroupListsProcessVerbs(string stVerb, Guid groupIdLeft, IGroup groupRight, string groupNameRight, ISet<string> groupsInBoth, IObjectAccessProperty oapLeft, IObjectAccessProperty oapRight)
		{
			var objRightId = oapRight.GetPermissionId(stVerb);
			if (objRightId != Guid.Empty)
			{
				var objLeftId = oapLeft?.GetPermissionId(stVerb) ?? Guid.Empty;
				// If oapLeft is null, the left state counts as unspecified.
				var objLeftState = objLeftId == Guid.Empty ? PermissionState.Unspecified : GetPermissionState(oapLeft, groupIdLeft, objLeftId);
				var stateRight = GetPermissionState(oapRight, groupRight.Id, objRightId);

				if (objLeftState != stateRight)
				{
					groupsInBoth.Add(groupNameRight);
					return true;
				}
			}
			else
			{
				var objLeftId = oapLeft?.GetPermissionId(stVerb) ?? Guid.Empty;
				if (objLeftId != Guid.Empty && GetPermissionState(oapLeft, groupIdLeft, objLeftId) != PermissionState.Unspecified)
				{
					groupsInBoth.Add(groupNameRight);
					return true;

				}
			}
			return false;
		}


		/// <summary>
		/// Reached only when the right property is absent. The caller already returned when both
		/// are absent, so oapLeft is non-null here.
		/// </summary>
		private void GetAccessRightsGroupListsProcessLeft(IGroupList groupsLeft, HashSet<string> grpNamesRight, ISet<string> groupsInBoth,
			ISet<string> groupsOnlyOne, IObjectAccessProperty oapLeft)
		{
			foreach (IGroup groupLeft in groupsLeft)
			{
				var groupNameLeft = groupLeft.Name;
				if (!groupsInBoth.Contains(groupNameLeft) && !groupsOnlyOne.Contains(groupNameLeft))
				{
					if (!grpNamesRight.Contains(groupNameLeft))
					{
						groupsOnlyOne.Add(groupNameLeft);
					}
					else
					{
						foreach (var stVerb in OBJECT_ACCESS_VERBS)
						{
							var guid = oapLeft.GetPermissionId(stVerb);
							if (guid != Guid.Empty && GetPermissionState(oapLeft, groupLeft.Id, guid) != PermissionState.Unspecified)
							{
								groupsInBoth.Add(groupNameLeft);
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Checks the union of property types by iterating both sides, so a property present on
		/// only one side is also compared; types present on both sides are compared twice.
		/// </summary>
		private bool AreObjectPropertiesEqual(IMetaObjectStub mosLeft, IMetaObjectStub mosRight)
		{
			Debug.Assert(mosLeft != null);
			Debug.Assert(mosRight != null);
			foreach (IObjectProperty prop in mosLeft.Properties)
			{
				var guid = TypeGuidAttribute.FromObject(prop).Guid;
				if (!IsObjectPropertyEqual(mosLeft, mosRight, guid))
				{
					return false;
				}
			}

			foreach (IObjectProperty prop in mosRight.Properties)
			{
				var guid = TypeGuidAttribute.FromObject(prop).Guid;
				if (!IsObjectPropertyEqual(mosLeft, mosRight, guid))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Object types and embedded types must match exactly, element by element in order; null
		/// embedded arrays on both sides count as equal. Only then are both objects loaded for
		/// reading and handed to the type's comparer.
		/// </summary>
		private bool IsObjectContentEqual(IMetaObjectStub mosLeft, IMetaObjectStub mosRight)
		{
			Debug.Assert(mosLeft != null);
			Debug.Assert(mosRight != null);

			var bObjectTypeEqual = mosLeft.ObjectType == mosRight.ObjectType &&
				null != mosLeft.EmbeddedObjectTypes == (null != mosRight.EmbeddedObjectTypes) &&
				(null == mosLeft.EmbeddedObjectTypes || mosLeft.EmbeddedObjectTypes.Length == mosRight.EmbeddedObjectTypes.Length);

			if (bObjectTypeEqual)
			{
				if (mosLeft.EmbeddedObjectTypes != null)
					for (var i = 0; i < mosLeft.EmbeddedObjectTypes.Length; ++i)
					{
						if (mosLeft.EmbeddedObjectTypes[i] != mosRight.EmbeddedObjectTypes[i])
						{
							bObjectTypeEqual = false;
							break;
						}
					}
			}

			if (!bObjectTypeEqual)
			{
				return false;
			}

			var comparer = GetObjectComparer(mosLeft.ObjectType, mosLeft.EmbeddedObjectTypes);
			Debug.Assert(comparer != null);
			var objLeft = APEnvironment.ObjectMgr.GetObjectToRead(mosLeft.ProjectHandle, mosLeft.ObjectGuid).Object;
			var objRight = APEnvironment.ObjectMgr.GetObjectToRead(mosRight.ProjectHandle, mosRight.ObjectGuid).Object;
			return comparer.CheckEquality(objLeft, objRight, _bIgnoreWhitespace, _bIgnoreComments, _bIgnoreProperties);
		}

		/// <summary>
		/// The cache key combines the object type with its embedded types. The first comparer that
		/// accepts the type wins, GenericObjectComparer is the fallback, and the fallback is cached
		/// as well.
		/// </summary>
		private static IObjectComparer GetObjectComparer(Type objectType, Type[] embeddedObjectTypes)
		{
			var typeKey = new ObjectType(objectType, embeddedObjectTypes);

			s_objectComparerCache.TryGetValue(typeKey, out var cmp);
			if (null == cmp)
			{
				cmp = APEnvironment.CreateObjectComparers().FirstOrDefault(c => c.AcceptsObjectType(objectType, embeddedObjectTypes));
				if (null == cmp)
				{
					cmp = new GenericObjectComparer();
				}

				s_objectComparerCache[typeKey] = cmp;
			}

			return cmp;
		}

		/// <summary>
		/// Two absent properties are equal. When only one is present, the comparer receives null
		/// for the missing side and decides.
		/// </summary>
		private bool IsObjectPropertyEqual(IMetaObjectStub mosLeft, IMetaObjectStub mosRight, Guid propertyGuid)
		{
			Debug.Assert(mosLeft != null);
			Debug.Assert(mosRight != null);

			var propLeft = mosLeft.GetProperty(propertyGuid);
			var propRight = mosRight.GetProperty(propertyGuid);

			if (null == propLeft && null == propRight)
			{
				return true;
			}

			var comparer = GetObjectPropertyComparer(propertyGuid);
			Debug.Assert(comparer != null);
			return comparer.CheckEquality(propLeft, propRight, _bIgnoreWhitespace, _bIgnoreComments, _bIgnoreProperties);
		}

		/// <summary>
		/// Same lookup scheme as GetObjectComparer, keyed by property type guid only, with
		/// GenericObjectComparer as the fallback.
		/// </summary>
		internal static IObjectPropertyComparer GetObjectPropertyComparer(Guid propertyGuid)
		{
			s_objectPropertyComparerCache.TryGetValue(propertyGuid, out var cmp);
			if (null == cmp)
			{
				cmp = APEnvironment.CreateObjectPropertyComparers().FirstOrDefault(c => c.AcceptsObjectProperty(propertyGuid));
				if (null == cmp)
				{
					cmp = new GenericObjectComparer();
				}

				s_objectPropertyComparerCache[propertyGuid] = cmp;
			}

			return cmp;
		}

		/// <summary>
		/// Offers the failure to each root node in turn and stops at the first one that reports it
		/// handled the pair.
		/// </summary>
		internal void MarkAsFailure(Guid leftObjectGuid, Guid rightObjectGuid, IEnumerable<Exception> exceptions)
		{
			Debug.Assert(null != exceptions);
			for (var i = 0; i < Sentinel.ChildCount; i++)
			{
				var child = (ProjectDiffViewNode)Sentinel.GetChild(i);
				if (child.MarkAsFailure(leftObjectGuid, rightObjectGuid, exceptions))
				{
					break;
				}
			}
		}

		/// <summary>
		/// Passes the state to every root node; each node applies it to its own subtree.
		/// </summary>
		internal void SetAllAccepted(AcceptState state)
		{
			for (var i = 0; i < Sentinel.ChildCount; i++)
			{
				var child = (ProjectDiffViewNode)Sentinel.GetChild(i);
				child.SetAllAccepted(state);
			}
		}

		/// <summary>
		/// Stops at the first root node that reports it applied the state to the given pair.
		/// </summary>
		internal void SetAcceptState(Guid leftObjectGuid, Guid rightObjectGuid, AcceptState state)
		{
			for (var i = 0; i < Sentinel.ChildCount; i++)
			{
				var child = (ProjectDiffViewNode)Sentinel.GetChild(i);
				if (child.SetAcceptState(leftObjectGuid, rightObjectGuid, state))
				{
					break;
				}
			}
		}

		/// <summary>
		/// Returns AcceptState.None when no node claims the given pair.
		/// </summary>
		internal AcceptState GetAcceptState(Guid leftObjectGuid, Guid rightObjectGuid)
		{
			for (var i = 0; i < Sentinel.ChildCount; i++)
			{
				var child = (ProjectDiffViewNode)Sentinel.GetChild(i);
				if (child.GetAcceptState(leftObjectGuid, rightObjectGuid, out var state))
				{
					return state;
				}
			}

			return AcceptState.None;
		}

		/// <summary>
		/// Stops at the first root node that is not fully accepted; an empty tree counts as fully
		/// accepted.
		/// </summary>
		public bool IsEverythingAccepted()
		{
			for (var i = 0; i < Sentinel.ChildCount; i++)
			{
				var child = (ProjectDiffViewNode)Sentinel.GetChild(i);
				if (!child.IsEverythingAccepted())
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Adds up each root node's count for the given state; an empty tree gives 0.
		/// </summary>
		internal int GetAcceptionCount(DiffState state)
		{
			var count = 0;
			for (var i = 0; i < Sentinel.ChildCount; i++)
			{
				var child = (ProjectDiffViewNode)Sentinel.GetChild(i);
				count += child.GetAcceptedDiffStateCount(state);
			}

			return count;
		}

		/// <summary>
		/// Ids of one group, matched by name, in each project. A side that lacks the group keeps
		/// Guid.Empty.
		/// </summary>
		private class UserManagementGroupDiff
		{
			public Guid LeftGroupId;
			public Guid RightGroupId;
		}
	}
}
