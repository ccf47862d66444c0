using System;
using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.OnlineUI
{
	/// <summary>
	/// Datatype for storing the online state of an object</summary>
	[ReleasedClass]
	public struct OnlineState {
		/// <summary>
		/// guid of the online application</summary>
		public Guid OnlineApplication;
		/// <summary>
		/// instance path is the prefix for all program instances for all program calls</summary>
		public string InstancePath;

		/// Compare instance paths without distinguisching between '.' and '#'
		public override bool Equals (object obj) {
			// Boxed values of any other type, and null, are never equal to an OnlineState.
			if (!(obj is OnlineState))
				return false;
			OnlineState other = (OnlineState)obj;
			// Paths match after '#' becomes '.', so "A#B" equals "A.B"; two null paths also match.
			return this.OnlineApplication == other.OnlineApplication &&
					NormalizedInstancePathForCompare(this.InstancePath) == NormalizedInstancePathForCompare(other.InstancePath);
		}

		/// <summary>
		/// Hashes the normalized path so that states equal under Equals share a hash code.
		/// </summary>
		public override int GetHashCode() {
			if (this.InstancePath != null)
				return this.OnlineApplication.GetHashCode() ^ NormalizedInstancePathForCompare(this.InstancePath).GetHashCode();
			else
				return this.OnlineApplication.GetHashCode();
		}
		public override string ToString() {
			return base.ToString();
		}
		
		/// <summary>
		/// Only rewrites for comparison; the stored InstancePath keeps its '#' characters.
		/// </summary>
		private string NormalizedInstancePathForCompare(string instancePath)
		{
			if (instancePath != null)
				return instancePath.Replace("#", ".");
			else
				return instancePath;
		}			
	}
}
