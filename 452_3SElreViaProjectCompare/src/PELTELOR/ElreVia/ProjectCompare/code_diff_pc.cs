/*
 * Declares the interfaces, enums, constants and delegates used to compare and three-way merge
 * projects. Comparers and mergers exist at several levels: whole objects, embedded objects, object
 * properties, IEC text and plain strings. Most pair a type check (AcceptsObjectType or
 * AcceptsObjectProperty) with a CheckEquality or Merge call, and mergers report their abilities as
 * MergeFlags and their outcome as a MergeResult. Object matching runs over candidate lists that
 * can be looked up by Guid or by int. The diff service turns two project handles plus an options
 * object into a tree made of a root and nodes, each node carrying a DiffState.
 */
namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// AcceptsObjectType and GetSupportedMergeFlags take only a System.Type, so a merger can be
	/// chosen and its flags read before any embedded object is at hand; the Merge overloads then
	/// take the actual objects.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IEmbeddedObject3WayMerger
	{
		bool AcceptsObjectType(System.Type embeddedObjectType);

		PELTELOR.ElreVia.ProjectCompare.MergeFlags GetSupportedMergeFlags(System.Type embeddedObjectType);

		/// <summary>
		/// Destination, base and incoming are the three sides of the merge. No merged object is
		/// returned; only a MergeResult comes back, numbered 1 for Equal, 2 for Merged and 3 for
		/// Conflict.
		/// </summary>
		PELTELOR.ElreVia.ProjectCompare.MergeResult Merge(PELTELOR.ElreVia.ProjectCompare.MergeFlags flags, PELTELOR.ElreVia.Core.Objects.IEmbeddedObject destinationObject, PELTELOR.ElreVia.Core.Objects.IEmbeddedObject baseObject, PELTELOR.ElreVia.Core.Objects.IEmbeddedObject incomingObject);

		/// <summary>
		/// This overload takes a fourth version, olderObject, besides the base. Otherwise it shares
		/// flags, destination, base and incoming with the three-object overload.
		/// </summary>
		PELTELOR.ElreVia.ProjectCompare.MergeResult Merge(PELTELOR.ElreVia.ProjectCompare.MergeFlags flags, PELTELOR.ElreVia.Core.Objects.IEmbeddedObject destinationObject, PELTELOR.ElreVia.Core.Objects.IEmbeddedObject baseObject, PELTELOR.ElreVia.Core.Objects.IEmbeddedObject incomingObject, PELTELOR.ElreVia.Core.Objects.IEmbeddedObject olderObject);
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IEmbeddedObjectComparer
	{
		bool AcceptsObjectType(System.Type embeddedObjectType);

		/// <summary>
		/// The three ignore switches come in the order whitespace, comments, properties, and the
		/// other comparer interfaces here repeat that positional order.
		/// </summary>
		bool CheckEquality(PELTELOR.ElreVia.Core.Objects.IEmbeddedObject leftEmbeddedObject, PELTELOR.ElreVia.Core.Objects.IEmbeddedObject rightEmbeddedObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties);
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IGenericEmbeddedObject3WayMerger
	{
		/// <summary>
		/// Unlike the embedded merger, this one is asked about a whole array of embedded types at
		/// once and merges IObject rather than IEmbeddedObject.
		/// </summary>
		bool AcceptsObjectType(System.Type[] embeddedObjectTypes);

		PELTELOR.ElreVia.ProjectCompare.MergeFlags GetSupportedMergeFlags(System.Type[] embeddedObjectTypes);

		PELTELOR.ElreVia.ProjectCompare.MergeResult Merge(PELTELOR.ElreVia.ProjectCompare.MergeFlags flags, PELTELOR.ElreVia.Core.Objects.IObject destinationObject, PELTELOR.ElreVia.Core.Objects.IObject baseObject, PELTELOR.ElreVia.Core.Objects.IObject incomingObject);

		PELTELOR.ElreVia.ProjectCompare.MergeResult Merge(PELTELOR.ElreVia.ProjectCompare.MergeFlags flags, PELTELOR.ElreVia.Core.Objects.IObject destinationObject, PELTELOR.ElreVia.Core.Objects.IObject baseObject, PELTELOR.ElreVia.Core.Objects.IObject incomingObject, PELTELOR.ElreVia.Core.Objects.IObject olderObject);
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IGenericObjectComparer
	{
		bool CheckEqualityGeneric(PELTELOR.ElreVia.Core.Objects.IObject leftObject, PELTELOR.ElreVia.Core.Objects.IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties);

		/// <summary>
		/// CheckSingleEqualityGeneric takes object, not IObject, so it can be handed values that
		/// are not project objects. Its ignore switches follow the same order as
		/// CheckEqualityGeneric.
		/// </summary>
		bool CheckSingleEqualityGeneric(object leftObject, object rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties);
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IIECTextComparer
	{
		/// <summary>
		/// Text equality has only whitespace and comment switches; there is no ignoreProperties
		/// parameter here.
		/// </summary>
		bool CheckEquality(string stLeftText, string stRightText, bool bIgnoreWhitespace, bool bIgnoreComments);
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IMultiEmbeddedDiffViewerHelper
	{
		/// <summary>
		/// Both wrap methods take the same left and right project handle and object Guid pairs, and
		/// return an IEmbeddedDiffViewer2 for an IEmbeddedDiffViewer. The embedded variant also
		/// takes a TransferEmbeddedObjectCallback, which receives a source and a destination
		/// IObject.
		/// </summary>
		_3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer2 WrapToVersion2IfNeeded(_3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer viewer, int nLeftProjectHandle, System.Guid leftObjectGuid, int nRightProjectHandle, System.Guid rightObjectGuid);

		_3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer2 WrapEmbeddedToVersion2IfNeeded(_3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer viewer, int nLeftProjectHandle, System.Guid leftObjectGuid, int nRightProjectHandle, System.Guid rightObjectGuid, PELTELOR.ElreVia.ProjectCompare.TransferEmbeddedObjectCallback callback);

		/// <summary>
		/// This method and the three that follow take params arrays, so they can be called with any
		/// number of viewers, including none, or with an existing array.
		/// </summary>
		_3S.ElreVia.ProjectCompare.DiffDisplayMode GetCombinedCurrentDisplayMode(params _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer2[] viewers);

		_3S.ElreVia.ProjectCompare.DiffDisplayMode GetCombinedSupportedDisplayModes(params _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer2[] viewers);

		void SetDisplayModes(_3S.ElreVia.ProjectCompare.DiffDisplayMode mode, params _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer2[] viewers);

		/// <summary>
		/// The count comes back as int?, so callers must handle null as well as a number.
		/// </summary>
		int? GetAcceptionCount(_3S.ElreVia.ProjectCompare.DiffState state, params _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer2[] viewers);
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IObject3WayMerger
	{
		/// <summary>
		/// Acceptance and supported flags depend on both the object's own type and the array of its
		/// embedded types.
		/// </summary>
		bool AcceptsObjectType(System.Type objectType, System.Type[] embeddedObjectTypes);

		PELTELOR.ElreVia.ProjectCompare.MergeFlags GetSupportedMergeFlags(System.Type objectType, System.Type[] embeddedObjectTypes);

		PELTELOR.ElreVia.ProjectCompare.MergeResult Merge(PELTELOR.ElreVia.ProjectCompare.MergeFlags flags, PELTELOR.ElreVia.Core.Objects.IObject destinationObject, PELTELOR.ElreVia.Core.Objects.IObject baseObject, PELTELOR.ElreVia.Core.Objects.IObject incomingObject);

		PELTELOR.ElreVia.ProjectCompare.MergeResult Merge(PELTELOR.ElreVia.ProjectCompare.MergeFlags flags, PELTELOR.ElreVia.Core.Objects.IObject destinationObject, PELTELOR.ElreVia.Core.Objects.IObject baseObject, PELTELOR.ElreVia.Core.Objects.IObject incomingObject, PELTELOR.ElreVia.Core.Objects.IObject olderObject);
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IObjectComparer
	{
		bool AcceptsObjectType(System.Type objectType, System.Type[] embeddedObjectTypes);

		bool CheckEquality(PELTELOR.ElreVia.Core.Objects.IObject leftObject, PELTELOR.ElreVia.Core.Objects.IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties);
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IObjectMatchCandidate
	{
		/// <summary>
		/// A candidate carries its identity (ObjectGuid within ProjectHandle), its type and
		/// embedded types, an int Index and a meta object stub.
		/// </summary>
		System.Guid ObjectGuid { get; }

		int ProjectHandle { get; }

		System.Type ObjectType { get; }

		System.Collections.Generic.IList<System.Type> EmbeddedObjectTypes { get; }

		int Index { get; }

		PELTELOR.ElreVia.Core.Objects.IMetaObjectStub MetaObjectStub { get; }
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IObjectMatchCandidateList2<TObjectMatchCandidate> : PELTELOR.ElreVia.ProjectCompare.IObjectMatchCandidateList<TObjectMatchCandidate>, System.Collections.Generic.IEnumerable<TObjectMatchCandidate>, System.Collections.IEnumerable where TObjectMatchCandidate : PELTELOR.ElreVia.ProjectCompare.IObjectMatchCandidate
	{
		/// <summary>
		/// The second list version adds only CollapseRenames, the same name IProjectDiffOptions
		/// exposes as a settable option.
		/// </summary>
		bool CollapseRenames { get; }
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IObjectMatchCandidateList<TObjectMatchCandidate> : System.Collections.Generic.IEnumerable<TObjectMatchCandidate>, System.Collections.IEnumerable where TObjectMatchCandidate : PELTELOR.ElreVia.ProjectCompare.IObjectMatchCandidate
	{
		/// <summary>
		/// Lookups come in pairs: each indexer, by Guid or by int, has a TryGetValue twin that
		/// reports a miss through its bool result and out parameter.
		/// </summary>
		TObjectMatchCandidate this[System.Guid guid] { get; }

		bool TryGetValue(System.Guid guid, out TObjectMatchCandidate candidate);

		TObjectMatchCandidate this[int index] { get; }

		bool TryGetValue(int index, out TObjectMatchCandidate candidate);

		System.Collections.Generic.IEnumerable<TObjectMatchCandidate> CandidatesWithIndices { get; }

		int Count { get; }

		int IndexedCount { get; }
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IObjectMatcher
	{
		/// <summary>
		/// The generic method returns the list's own candidate type, so a caller gets back its
		/// concrete candidate without a cast. The reference object only has to be an
		/// IObjectMatchCandidate.
		/// </summary>
		TObjectMatchCandidate FindMatchFor<TObjectMatchCandidate>(PELTELOR.ElreVia.ProjectCompare.IObjectMatchCandidate referenceObject, PELTELOR.ElreVia.ProjectCompare.IObjectMatchCandidateList<TObjectMatchCandidate> candidates) where TObjectMatchCandidate : PELTELOR.ElreVia.ProjectCompare.IObjectMatchCandidate;

		/// <summary>
		/// IsMatchAllowed judges one given pair, separately from FindMatchFor, which picks among a
		/// whole list.
		/// </summary>
		bool IsMatchAllowed(PELTELOR.ElreVia.ProjectCompare.IObjectMatchCandidate first, PELTELOR.ElreVia.ProjectCompare.IObjectMatchCandidate second);
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IObjectProperty3WayMerger
	{
		/// <summary>
		/// Property mergers are selected by a property type Guid rather than by a System.Type.
		/// </summary>
		bool AcceptsObjectProperty(System.Guid propertyTypeGuid);

		PELTELOR.ElreVia.ProjectCompare.MergeFlags GetSupportedMergeFlags(System.Guid propertyTypeGuid);

		PELTELOR.ElreVia.ProjectCompare.MergeResult Merge(PELTELOR.ElreVia.ProjectCompare.MergeFlags flags, PELTELOR.ElreVia.Core.Objects.IObjectProperty destinationObject, PELTELOR.ElreVia.Core.Objects.IObjectProperty baseObject, PELTELOR.ElreVia.Core.Objects.IObjectProperty incomingObject);

		PELTELOR.ElreVia.ProjectCompare.MergeResult Merge(PELTELOR.ElreVia.ProjectCompare.MergeFlags flags, PELTELOR.ElreVia.Core.Objects.IObjectProperty destinationObject, PELTELOR.ElreVia.Core.Objects.IObjectProperty baseObject, PELTELOR.ElreVia.Core.Objects.IObjectProperty incomingObject, PELTELOR.ElreVia.Core.Objects.IObjectProperty olderObject);
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IObjectPropertyComparer
	{
		bool AcceptsObjectProperty(System.Guid propertyTypeGuid);

		/// <summary>
		/// The ignore switches follow the same order as the other comparers, though their names
		/// drop the b prefix; positional callers are unaffected.
		/// </summary>
		bool CheckEquality(PELTELOR.ElreVia.Core.Objects.IObjectProperty leftProperty, PELTELOR.ElreVia.Core.Objects.IObjectProperty rightProperty, bool ignoreWhitespace, bool ignoreComments, bool ignoreProperties);
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IObjectPropertyDiffViewer : _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer3, _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer2, _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer
	{
		/// <summary>
		/// The property viewer extends all three embedded diff viewer versions, so it can be used
		/// wherever any of them is expected.
		/// </summary>
		System.Type PropertyType { get; }
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IObjectPropertyDiffViewerFactory
	{
		bool AcceptsPropertyType(System.Type propertyType);

		/// <summary>
		/// The factory is asked with AcceptsPropertyType, then builds a viewer from both properties
		/// and their meta object stubs. Here options is the concrete ProjectDiffOptions type, not
		/// IProjectDiffOptions.
		/// </summary>
		PELTELOR.ElreVia.ProjectCompare.IObjectPropertyDiffViewer Create(PELTELOR.ElreVia.Core.Objects.IObjectProperty propLeft, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mosLeft, PELTELOR.ElreVia.Core.Objects.IObjectProperty propRight, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mosRight, _3S.ElreVia.ProjectCompare.ProjectDiffOptions options);
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IProjectDiffOptions
	{
		bool IgnoreWhitespace { get; set; }

		bool IgnoreComments { get; set; }

		bool IgnoreProperties { get; set; }

		bool CollapseRenames { get; set; }

		bool ShowProjectsAreEqualMessage { get; set; }

		_3S.ElreVia.ProjectCompare.AssumeEqualDelegate AssumeEqualCallback { get; set; }

		_3S.ElreVia.ProjectCompare.AssumeFailureDelegate MarkAsFailureCallback { get; set; }
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IProjectDiffOptions2 : PELTELOR.ElreVia.ProjectCompare.IProjectDiffOptions
	{
		/// <summary>
		/// The second options version adds switches for comparing transient and hidden content.
		/// IProjectDiffService both hands out and consumes this version.
		/// </summary>
		bool CompareTransient { get; set; }

		bool CompareHidden { get; set; }
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IProjectDiffService
	{
		/// <summary>
		/// Projects are passed as int handles. The options can come from CreateDiffOptions below
		/// and be set before the tree is built.
		/// </summary>
		PELTELOR.ElreVia.ProjectCompare.IProjectDiffTreeRoot CreateDiffTree(int leftProject, int rightProject, PELTELOR.ElreVia.ProjectCompare.IProjectDiffOptions2 options);

		PELTELOR.ElreVia.ProjectCompare.IProjectDiffOptions2 CreateDiffOptions();
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IProjectDiffTreeElement
	{
		System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.ProjectCompare.IProjectDiffTreeNode> ChildNodes { get; }

		int Count { get; }

		PELTELOR.ElreVia.ProjectCompare.IProjectDiffTreeRoot Root { get; }

		/// <summary>
		/// Parent is typed as the element base, so a node's parent may be the root or another node.
		/// Root reaches the top without walking Parent.
		/// </summary>
		PELTELOR.ElreVia.ProjectCompare.IProjectDiffTreeElement Parent { get; }
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IProjectDiffTreeNode : PELTELOR.ElreVia.ProjectCompare.IProjectDiffTreeElement
	{
		/// <summary>
		/// A node pairs the object Guid on the left with the one on the right, plus their
		/// DiffState. The projects themselves are reached through Root's LeftProject and
		/// RightProject.
		/// </summary>
		System.Guid LeftObjectGuid { get; }

		System.Guid RightObjectGuid { get; }

		_3S.ElreVia.ProjectCompare.DiffState DiffState { get; }
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IProjectDiffTreeRoot : PELTELOR.ElreVia.ProjectCompare.IProjectDiffTreeElement
	{
		_3S.ElreVia.ProjectCompare.ICompareProject LeftProject { get; }

		_3S.ElreVia.ProjectCompare.ICompareProject RightProject { get; }
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IProjectSnapShotService
	{
		/// <summary>
		/// The snapshot comes back as an int project handle, the same handle form the diff service
		/// takes.
		/// </summary>
		int CreateSnapShotProject(int sourceProject);

		/// <summary>
		/// projectAttributes is a params array of Guids, so it may be left out entirely.
		/// </summary>
		PELTELOR.ElreVia.ProjectCompare.ISnapshotProjectSource CreateSnapshotProjectSource(int sourceProject, bool bProjectStructure, PELTELOR.ElreVia.Core.Objects.ProjectSourceFlags flags, params System.Guid[] projectAttributes);
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface ISnapshotProjectSource : PELTELOR.ElreVia.Core.Objects.IProjectSource, System.IDisposable
	{
		/// <summary>
		/// The source implements IDisposable and exposes both the source handle and the snapshot
		/// handle. Holders should dispose it, for example with a using block, once done.
		/// </summary>
		int SourceHandle { get; }

		int SnapshotHandle { get; }
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IString3WayMerger
	{
		/// <summary>
		/// Unlike the other mergers, the string merger has no Accepts check and reports its flags
		/// through a property.
		/// </summary>
		PELTELOR.ElreVia.ProjectCompare.MergeFlags SupportedMergeFlags { get; }

		/// <summary>
		/// destinationObject is passed by ref, so the merged text replaces the caller's string
		/// variable, while base and incoming are plain inputs.
		/// </summary>
		PELTELOR.ElreVia.ProjectCompare.MergeResult Merge(PELTELOR.ElreVia.ProjectCompare.MergeFlags flags, ref string destinationObject, string baseObject, string incomingObject);

		PELTELOR.ElreVia.ProjectCompare.MergeResult Merge(PELTELOR.ElreVia.ProjectCompare.MergeFlags flags, ref string destinationObject, string baseObject, string incomingObject, string olderObject);
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface ITreeDiffView : PELTELOR.ElreVia.Core.Views.IView, System.IDisposable
	{
		/// <summary>
		/// CreateCompareProject turns a project handle and a label into an ICompareProject. The
		/// close and delete choices are given here, at creation.
		/// </summary>
		_3S.ElreVia.ProjectCompare.ICompareProject CreateCompareProject(int nProjectHandle, string stLabel, bool bCloseProject, bool bDeleteProject);

		PELTELOR.ElreVia.ProjectCompare.IProjectDiffOptions CreateProjectDiffOptions();

		/// <summary>
		/// DisplayTwoProjects takes two ICompareProject values, such as those from
		/// CreateCompareProject, and an IProjectDiffOptions, such as one from
		/// CreateProjectDiffOptions.
		/// </summary>
		void DisplayTwoProjects(_3S.ElreVia.ProjectCompare.ICompareProject leftProject, _3S.ElreVia.ProjectCompare.ICompareProject rightProject, PELTELOR.ElreVia.ProjectCompare.IProjectDiffOptions options);

		bool IsDirty();

		void Finish(bool bCommit);

		/// <summary>
		/// AcceptState.Content is a C# optional parameter default, so its value is compiled into
		/// each call site that omits the argument.
		/// </summary>
		void SetAllAccepted(_3S.ElreVia.ProjectCompare.AcceptState acceptState = _3S.ElreVia.ProjectCompare.AcceptState.Content);
	}

	/// <summary>
	/// The values 1, 2, 4 and 65536 occupy separate bits and combine with |. IgnoreableFlagsMask is
	/// 65535, the low 16 bits, so it covers AllowFuzz, UseConflictMarkers and
	/// UseConsolidatedConflictMarkers but not ForceConflictMarkers. For example, AllowFuzz |
	/// ForceConflictMarkers is 65537, and masking it with IgnoreableFlagsMask leaves 1.
	/// </summary>
	[System.Flags()]
	public enum MergeFlags
	{
		/// <summary>
		/// None is 0, so HasFlag(MergeFlags.None) is true for every value; test for no flags with
		/// == None instead.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		None = 0,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		IgnoreableFlagsMask = 65535,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		AllowFuzz = 1,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		UseConflictMarkers = 2,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		ForceConflictMarkers = 65536,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		UseConsolidatedConflictMarkers = 4,

		// The names the project compare's mergers (632) give these flags.
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		NoStrictCheck = AllowFuzz,
		/// <summary>
		/// Each alias has the same number as its target, so they compare equal, and Enum.ToString
		/// may print either name for that value.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		MakeTextual = UseConflictMarkers,
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		MinimalOutput = UseConsolidatedConflictMarkers,
	}

	/// <summary>
	/// Not a Flags enum, and it starts at 1, so default(MergeResult), which is 0, matches no named
	/// member and differs from Equal.
	/// </summary>
	public enum MergeResult
	{
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Equal = 1,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Merged = 2,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Conflict = 3,

		// The names the project compare's mergers (632) give these results.
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		NoChange = Equal,
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Success = Merged,
		/// <summary>
		/// HadConflict and NonSuccess both equal Conflict (3), so a check against either matches
		/// Conflict and nothing else; Equal (1) does not count as NonSuccess.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		HadConflict = Conflict,
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		NonSuccess = Conflict,
	}

	/// <summary>
	/// The handler receives the same left and right handle and Guid pairs that the viewer helper
	/// takes, plus the DiffState of the saved pair.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedDelegate]
	public delegate void ObjectChangesSavedEventHandler(int leftProjectHandle, System.Guid leftObjectGuid, int rightProjectHandle, System.Guid rightObjectGuid, _3S.ElreVia.ProjectCompare.DiffState diffState);

	/// <summary>
	/// rejectedHunks is a sequence of IDiffItem sequences, passed alongside the merged sequence.
	/// The formatter returns plain objects, so its output element type is not fixed.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedDelegate]
	public delegate System.Collections.Generic.IEnumerable<object> RejectedHunkFormatter(System.Collections.Generic.IEnumerable<_3S.ElreVia.ProjectCompare.IDiffItem> mergedSequence, System.Collections.Generic.IEnumerable<System.Collections.Generic.IEnumerable<_3S.ElreVia.ProjectCompare.IDiffItem>> rejectedHunks);

	[PELTELOR.ElreVia.Core.Components.ReleasedClass]
	public static class ThreeWayMergeCommandGuids
	{
		/// <summary>
		/// The command Guids are const strings in braced form, which Guid.Parse and new
		/// Guid(string) accept. Being const, each value is copied into every assembly that uses it,
		/// so a change needs those assemblies to be rebuilt.
		/// </summary>
		public const string COMMAND_GUID_USE_LEFT = "{87C1E27E-E098-470A-A100-8DD8FC28A3F3}";

		public const string COMMAND_GUID_USE_LEFT_BLOCK = "{EF9C68AD-C6BE-462F-AE43-8D4F42A601B6}";

		public const string COMMAND_GUID_USE_RIGHT = "{E6EBE2F4-2A33-4FF8-8FB8-278B081AD5C1}";

		public const string COMMAND_GUID_USE_RIGHT_BLOCK = "{0B271DE3-7B2F-4B95-BF51-9D3371BF18AE}";

		public const string COMMAND_GUID_USE_LEFT_BEFORE_RIGHT = "{FD775E4D-84B2-4CBA-B84D-5410FB85A70D}";

		public const string COMMAND_GUID_USE_RIGHT_BEFORE_LEFT = "{7904315E-1408-4411-A230-1924D3222CFE}";

		public const string COMMAND_GUID_TOGGLE_THREE_WAY_MERGE = "{BC552C28-D901-4099-8DA0-85986B92F6EC}";

		public const string COMMAND_GUID_TOGGLE_OPPOSE_CHANGES = "{CCA37F67-1D64-473F-B86C-A13F0419688C}";
	}

	/// <summary>
	/// Passed to IMultiEmbeddedDiffViewerHelper.WrapEmbeddedToVersion2IfNeeded. It receives the
	/// source and destination IObject and returns nothing.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedDelegate]
	public delegate void TransferEmbeddedObjectCallback(PELTELOR.ElreVia.Core.Objects.IObject sourceObject, PELTELOR.ElreVia.Core.Objects.IObject destObject);
}
