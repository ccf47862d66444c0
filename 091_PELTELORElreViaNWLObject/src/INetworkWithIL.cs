using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// This interface represents a network in the NWL editor. Every network has a title
	/// a name, a comment, entry and exit data that is defined per implementation.
	/// </summary>
	[ReleasedInterface]
	public interface INetworkWithIL : INetwork
	{
		/// <summary>
		/// ILActive selects which representation is authoritative, IL or graphics.
		/// </summary>
		bool ILActive { get; set; }					// Returns whether IL instructions are active
		bool ILValid { get; set; }					// Returns whether IL instructions are valid
		bool FBDValid { get; set; }					// Returns whether FBD Boxtrees are valid

		/// <summary>
		/// IL lines use indexes from 0 to ILLineCount - 1.
		/// </summary>
		int ILLineCount { get; }					// Returns number of IL lines
		IILStatement GetILLine(int i);				// Returns i-th line
		void SetILLine(int i, IILStatement illine); // Sets i-th line

        /// <summary>
        /// These IL lines are separate from the box trees; ActivateIL and ActivateFBD rebuild one
        /// from the other.
        /// </summary>
        void AppendILLine(IILStatement illine);       // Appends IL instruction at the end
        void InsertILLine(int i, IILStatement illine);// Inserts IL instruction at position i
        void RemoveILLine(int i);						// Removes IL instruction at position i

		/// <summary>Makes language representation active by rebuilding it from operational graphics.</summary>
		void ActivateIL(System.Guid guidObject);

        /// <summary>Makes operational graphical instructions active by rebuilding it from IL instructions.</summary>
        void ActivateFBD(System.Guid guidObject);
	}
}
