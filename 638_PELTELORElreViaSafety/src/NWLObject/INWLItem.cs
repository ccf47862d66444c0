namespace PELTELOR.ElreVia.Safety.NWLObject
{
	using System;
	using System.Diagnostics.CodeAnalysis;

	using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// Change-marking state of a network item, used to colour added, deleted, changed or accepted
	/// parts. DeletedBefore and DeletedAfter mark a deletion next to the item rather than of the
	/// item itself.
	/// </summary>
	[ReleasedInterface]
	public interface IModification
	{
		bool Added { get; set; }
		bool Deleted { get; set; }
		bool Changed { get; set; }
		bool Accepted { get; set; }
		bool DeletedAfter { get; set; }
		bool DeletedBefore { get; set; }
	}

	/// <summary>
	/// Adds marks for inserted items and for items whose contents changed.
	/// </summary>
	[ReleasedInterface]
	public interface IModification2 : IModification
	{
		bool Inserted { get; set; }
		bool ChangedContents { get; set; }
	}

	/// <summary>
	/// Checks networks, box trees or a whole implementation object by visiting every item.
	/// Initialize must be called with the options before any Check call.
	/// </summary>
	[ReleasedInterface]
	public interface INWLChecker : INWLItemVisitor2, IBoxTreeVisitor4
	{
		void Initialize(CheckingOptions options);
		bool Check(INetwork inw);
		bool Check(IBoxTree ibt);
		bool Check(INWLImplementationObject2 implObj);
	}

	/// <summary>
	/// Flags enum, so options combine with bitwise OR. None is zero, and testing HasFlag(None) is
	/// always true.
	/// </summary>
	[Flags]
	public enum CheckingOptions
	{
		[ReleasedEnumMember()]
		IgnoreNegativeOnesIds = 1 << 0,

		[ReleasedEnumMember()]
		None = 0,

		/// <summary>The name the safety network checker (639) reads the same flag under: items with id -1 are not checked.</summary>
		CheckDummyIds = IgnoreNegativeOnesIds,
		// The names the safety NWL editor (640) reads.
		ReturnOnFirstError = 1 << 20,
	};

	/// <summary>
	/// Flags enum for the diff comparer. IgnoreDependencies is bit 0, so the value 1 sets it and 0
	/// means None.
	/// </summary>
	[Flags]
	public enum DiffComparerParams
	{
		[ReleasedEnumMember()]
		None = 0,

		[ReleasedEnumMember()]
		IgnoreDependencies = 1 << 0
	};
}
