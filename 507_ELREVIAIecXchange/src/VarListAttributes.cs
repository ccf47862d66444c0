/*
 * Derives the variable-list properties of a variable from its flags, or takes a given scope alone.
 * These properties are scope, constant, retain and persistent, so variables with equal values can
 * share one list. Equals and GetHashCode compare exactly these four values and ignore SIL2EVL.
 */
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace ELREVIA.IecXchange
{
	/// <summary>
	/// Different
	/// <see cref="VarFlags"/>
	/// imply different
	/// <see cref="VarList"/>
	/// attributes. 
	/// Therefore summarise respective properties here.
	/// </summary>
    public class VarListAttributes
	{
		internal readonly bool Constant;
		/// <summary>
		/// Scope stays empty when none of the scope flags is set.
		/// </summary>
		internal readonly string Scope = string.Empty;
		internal readonly bool Retain;
		internal readonly bool Persistent;
		internal bool SIL2EVL;

		internal VarListAttributes(IVariable variable)
		{
			// we need to check varLists attributes
			if (variable.GetFlag(VarFlag.Constant))
			{ this.Constant = true; }
			// Each later check overwrites Scope, so the last matching flag wins. For example, a
			// variable flagged both Input and Temporary gets "TempVars", and Global or GlobalAlias
			// override every other scope.
			if (variable.GetFlag(VarFlag.ExternalVar))
			{ this.Scope = "ExternalVars"; }
			if (variable.GetFlag(VarFlag.InOut))
			{ this.Scope = "inOutVars"; }
			if (variable.GetFlag(VarFlag.Input))
			{ this.Scope = "inputVars"; }
			if (variable.GetFlag(VarFlag.Local))
			{ this.Scope = "localVars"; }
			if (variable.GetFlag(VarFlag.Output))
			{ this.Scope = "outputVars"; }
			// Either of these two flags makes the list persistent.
			if (variable.GetFlag(VarFlag.UndefinedAttribute) || variable.GetFlag(VarFlag.Volatile))
			{ this.Persistent = true; }
			if (variable.GetFlag(VarFlag.Retain))
			{ this.Retain = true; }
			if (variable.GetFlag(VarFlag.Temporary))
			{ this.Scope = "TempVars"; }
			// fall backs
			if (variable.GetFlag(VarFlag.Access))
			{ this.Scope = "AccessVars"; }
			if (variable.GetFlag(VarFlag.Global))
			{ this.Scope = "GlobalVars"; }
			if (variable.GetFlag(VarFlag.GlobalAlias))
			{ this.Scope = "GlobalVars"; }
		}

		/// <summary>
		/// This constructor sets only the scope, so Constant, Retain and Persistent stay false.
		/// </summary>
		internal VarListAttributes(string stScope)
		{
			this.Scope = stScope;
		}

		public override bool Equals(object obj)
		{
			// Only objects of exactly the same runtime type can be equal.
			if (obj == null || obj.GetType() != this.GetType())
			{ return false; }
			VarListAttributes atts = (VarListAttributes)obj;
			return (this.Scope == atts.Scope && this.Constant == atts.Constant
				&& this.Retain == atts.Retain && this.Persistent == atts.Persistent);
		}

		public override int GetHashCode()
		{
			// The hash is an XOR of the same four values that Equals compares, so equal objects
			// give equal hashes.
			return this.Scope.GetHashCode() ^ this.Constant.GetHashCode () ^ this.Retain.GetHashCode() ^ this.Persistent.GetHashCode();
		}

	}
}
