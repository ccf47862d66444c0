using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.SFCObject
{
	/// <summary>
	/// Visitor pattern implementation
	/// </summary>
	[ReleasedInterface()]
	public interface ISFCElementVisitor
	{
		/// <summary>
		/// Visitor method for Segments, see Visitor pattern
		/// </summary>
		/// <param name="sfcsegment">Visitee</param>
		void VisitSegment(ISFCSegment sfcsegment);

		/// <summary>
		/// Visitor method for Transitions, see Visitor pattern
		/// </summary>
		/// <param name="sfctrans">Visitee</param>
		void VisitTransition(ISFCTransition sfctrans);

		/// <summary>
		/// Visitor method for Steps, see Visitor pattern
		/// </summary>
		/// <param name="sfcstep">Visitee</param>
		void VisitStep(ISFCStep sfcstep);

		/// <summary>
		/// Visitor method for Branches, see Visitor pattern
		/// </summary>
		/// <param name="sfcbranch">Visitee</param>
		void VisitBranch(ISFCBranch sfcbranch);

		/// <summary>
		/// Visitor method for Jumps, see Visitor pattern
		/// </summary>
		/// <param name="sfcjump">Visitee</param>
		void VisitJump(ISFCJump sfcjump);

		/// <summary>
		/// Visitor method for Macros, see Visitor pattern
		/// </summary>
		/// <param name="sfcmacro">Visitee</param>
		void VisitMacro(ISFCMacro sfcmacro);

		/// <summary>
		/// Visitor method for Action Associations, see Visitor pattern
		/// </summary>
		/// <param name="sfcaa">Visitee</param>
		void VisitActionAssociation(ISFCActionAssociation sfcaa);
	}	//ISFCElementVisitor
}	//namespace
