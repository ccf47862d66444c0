using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.AutoDeclare
{
	using System;

	/// <summary>
	/// Small class implementing <see cref="ISourcePosition"/> without tons of comments
	/// </summary>
	internal class MySourcePosition : ISourcePosition
	{
		/// <summary>Initializes a new instance of the <see cref="MySourcePosition"/> class.</summary>
		public MySourcePosition(int nProjectHandle, Guid objectGuid, long nPosition, short nLength)
		{
			this.ProjectHandle = nProjectHandle;
			this.ObjectGuid = objectGuid;
			// The combined value is stored as given. Position and PositionOffset are split from it
			// on every read, so both always agree with PositionCombination.
			this.PositionCombination = nPosition;
			// Length is kept separately and is not part of the combined value.
			this.Length = nLength;
		}

		/// <summary>Length</summary>
		public short Length { get; }

		/// <summary>Pos</summary>
		public long Position
		{
			get
			{
				ElreVia.Utilities.PositionHelper.SplitPosition(this.PositionCombination, out long nPosition, out short nPosOffset);
				return nPosition;
			}
		}

		/// <summary>ObjectGuid</summary>
		public Guid ObjectGuid { get; }

		/// <summary>PosOffset</summary>
		public short PositionOffset
		{
			get
			{
				ElreVia.Utilities.PositionHelper.SplitPosition(this.PositionCombination, out long nPosition, out short nPosOffset);
				return nPosOffset;
			}
		}

		/// <summary>PosCombination</summary>
		public long PositionCombination { get; }

		/// <summary>ProjectHandle</summary>
		public int ProjectHandle { get; }
	}
}
