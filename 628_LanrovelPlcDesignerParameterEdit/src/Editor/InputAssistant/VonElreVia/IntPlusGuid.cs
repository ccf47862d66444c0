using System;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
	/// <summary>
	/// Stores an integer and a guid.
	/// </summary>
	class IntPlusGuid
	{
		#region definitions
		/// <summary>
		/// The Int is redundant, just for convenenice.
		/// </summary>
		int _nInt;
		Guid _guid;
		
		#endregion
		#region Access

		public int Int
		{
			get { return _nInt; }
		}

		public Guid Guid
		{
			get { return _guid; }
		}
		#endregion

		#region constructors
		/// <summary>
		/// Equality and the hash use both values, so instances can serve as dictionary keys.
		/// </summary>
		public IntPlusGuid(int nInt, Guid guid)
		{
			_nInt = nInt;
			_guid = guid;
		}

		#endregion //constructors

		#region overrides of Object

		public override bool Equals(object obj)
		{
			IntPlusGuid ipg = obj as IntPlusGuid;
			return ipg != null && (Int == ipg.Int && Guid == ipg.Guid);
		}

		public override int GetHashCode()
		{
			// XOR of both hashes; equal pairs always hash alike, and a collision only costs a
			// slower lookup.
			return _nInt.GetHashCode() ^ _guid.GetHashCode();
		}

		#endregion
	}
}
