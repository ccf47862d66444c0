/*
 * Persistent object holding a constant, an optional expression string and an enum value that
 * selects which of them is used. The serialization and duplication-by-reference attributes on the
 * fields and on UsingTypeAsInt decide what is stored.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	[TypeGuid("{BE74FBBC-F60E-4118-88DB-B2EE5169938E}")]
	[StorageVersion("3.5.12.0")]
	public class ConstantWithOptionalExpression : GenericObject2, IConstantWithOptionalExpression2
	{
		public ConstantWithOptionalExpression()
		{
		}

		#region public members

		[DefaultSerialization("Constant"), DefaultDuplication(DuplicationMethod.Reference), StorageVersion("3.5.12.0")]
		private object _constant;

		public object Constant
		{
			get { return _constant; }
			set { _constant = value; }
		}

		[DefaultSerialization("Expression"), DefaultDuplication(DuplicationMethod.Reference), StorageVersion("3.5.12.0")]
		private string _expression;

		public string Expression
		{
			get { return _expression; }
			set { _expression = value; }
		}

		public ConstantWithOptionalExpressionType UsingType { get; set; }


		/// <summary>
		/// UsingType is not stored itself; it is saved through this integer under the name
		/// "UsingType", with a storage default of 0. The setter casts any integer to the enum
		/// without checking that it names a defined member.
		/// </summary>
		[DefaultSerialization("UsingType"), DefaultDuplication(DuplicationMethod.Reference), StorageVersion("4.2.0.0"), StorageDefaultValue(0)]
		public int UsingTypeAsInt
		{
			get { return (int)UsingType; }
			set { UsingType = (ConstantWithOptionalExpressionType)value; }
		}
		#endregion
	}
}
