using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Interface for checker object that checks the integrity of the data structure of a NWL Implementation object.
	/// </summary>
	[ReleasedInterface]
	public interface INWLChecker: INWLItemVisitor2, IBoxTreeVisitor4
	{
		/// <summary>
		/// Initializes the checker object.
		/// </summary>
		/// <param name="options">Checker options.</param>
		void Initialize(CheckingOptions options);

		/// <summary>
		/// Checks the integrity of a given network.
		/// </summary>
		/// <param name="inw">Network to check.</param>
		/// <returns><c>True</c> if <paramref name="inw"/> is (structural) not changed any more.</returns>
		bool Check(INetwork inw);

		/// <summary>
		/// Checks the integrity of a given box tree.
		/// </summary>
		/// <param name="ibt">Box tree to check.</param>
		/// <returns><c>True</c> if <paramref name="ibt"/> is (structural) not changed any more.</returns>
		bool Check(IBoxTree ibt);

		/// <summary>
		/// Checks the integrity of a given CFC implementation object.
		/// </summary>
		/// <param name="implObj">Implementation object to check.</param>
		/// <returns><c>True</c> if <paramref name="implObj"/> is (structural) not changed any more.</returns>
		/// <remarks>The Checker does not set the Changed-flag anymore; instead caller must evaluate return value.</remarks>
		bool Check(INWLImplementationObject2 implObj);
	}
}
