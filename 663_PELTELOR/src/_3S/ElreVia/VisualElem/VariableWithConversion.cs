/*
 * Persistent pair of a variable text and a conversion text, serialized as "Variable" and
 * "Conversion" with duplication by reference. Both stay null until they are set.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	[TypeGuid("{5F0A7C1D-BBF7-48F2-AFBA-496BAC94980D}")]
	[StorageVersion("3.5.4.0")]
	public class VariableWithConversion : GenericObject2, IVariableWithConversion
	{
		public VariableWithConversion()
		{
		}

		#region public members

		[DefaultSerialization("Variable"), DefaultDuplication(DuplicationMethod.Reference), StorageVersion("3.5.4.0")]
		private string _variable;

		public string Variable
		{
			get { return _variable; }
			set { _variable = value; }
		}

		[DefaultSerialization("Conversion"), DefaultDuplication(DuplicationMethod.Reference), StorageVersion("3.5.4.0")]
		private string _conversion;

		public string Conversion
		{
			get { return _conversion; }
			set { _conversion = value; }
		}

		#endregion
	}
}
