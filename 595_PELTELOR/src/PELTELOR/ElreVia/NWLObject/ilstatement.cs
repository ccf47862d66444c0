using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
    /// Implementation of <see cref="IILStatement"/>.
	/// </summary>
	[TypeGuid("{6A53A656-0ED2-439d-9798-F11DA86E9F5E}")]
	[StorageVersion("3.3.0.0")]
	internal class ILStatement : AbstractNWLItem, IILStatement
	{
		#region Serializable member

		/// <summary>
		/// Operator of IL-code (AND, S, ADD, etc.)
		/// </summary>
		[DefaultSerialization("Operator")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Content)]
        private string _stOperator;

		/// <summary>
		/// Prefix of IL-code, e.g. round or square open bracket, N (negation), etc.
		/// </summary>
		[DefaultSerialization("Prefix")]
		[StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Content)]
        private string _stPreFix;

		/// <summary>
		/// Operand.
		/// </summary>
		[DefaultSerialization("Operand")]
		[StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private IOperand _operand = null;

		/// <summary>
		/// IL code after the operand, e.g. round or square close bracket, plus, minus, etc.
		/// </summary>
		[DefaultSerialization("Postfix")]
		[StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Content)]
        private string _stPostFix;

		#endregion

        /// <summary>
        /// Stub for deserialization constructor.
        /// </summary>
        public ILStatement()
        {
        }
		#region Working member

		/// <summary>
		/// Gets and sets the operator array.
		/// </summary>
//		[PL]	Holt und setzt das Schlüsselwortfeld.
        public string Operator
		{
			// Stored as is; no check against known IL operators.
			get{ return _stOperator; }
			set{ _stOperator = value; }
		}

		/// <summary>
		/// Gets and sets the prefix array.
		/// </summary>
//		[PL]	Holt und setzt das Prefixfeld.
        public string PreFix
		{
			// May be null or empty when the statement has no prefix.
			get{ return _stPreFix; }
			set{ _stPreFix = value; }
		}

		/// <summary>
		/// Gets and sets the operand field.
		/// </summary>
//		[PL]	Holt und setzt das Operandenfeld.
        public IOperand Operand
		{
			// Held by reference, so a duplicated statement shares the same operand object.
			get{ return _operand; }
			set{ _operand = value; }
		}

		/// <summary>
		/// Gets and sets the postfix field.
		/// </summary>
//		[PL]	Holt und setzt das Postfixfeld.
        public string PostFix
		{
			// May be null or empty when nothing follows the operand.
			get{ return _stPostFix; }
			set{ _stPostFix = value; }
		}
		#endregion
    }
}
