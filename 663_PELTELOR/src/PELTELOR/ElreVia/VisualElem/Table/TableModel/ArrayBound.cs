/*
 * Persistent description of one array bound: an identifier, an integer value and a flag for
 * whether the bound is variable, built empty and filled through the setters;
 * DataVariableInformation keeps an array of these taken from the table model.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem.Table.TableModel
{
	/// <summary>
	/// Represents the array bound element
	/// </summary>
	[TypeGuid("{EF0FABCA-C7D4-4F23-8350-10FA7B208AC1}")]
	[StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
	public sealed class ArrayBound : GenericObject2, PELTELOR.ElreVia.VisualElem.IArrayBoundDescription2
	{
		#region Fields (2) 

		#region Persistent Fields (2) 

		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerialization("Identifier")]
		[StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
		string _stBoundIdentifier;

		[DefaultDuplication(DuplicationMethod.Value)]
		[DefaultSerialization("Value")]
		[StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
		int _iBoundValue;

		#endregion Persistent Fields 

		#endregion Fields 

		#region Constructors (1) 

		/// <summary>
		/// Constructor
		/// </summary>
		public ArrayBound()
		{

		}

		#endregion Constructors 

		#region Interface IArrayBoundDescription 

		public string BoundIdentifier
		{
			get
			{
				return _stBoundIdentifier;
			}
			set
			{
				_stBoundIdentifier = value;
			}
		}

		public int BoundValue
		{
			get
			{
				return _iBoundValue;
			}
			set
			{
				_iBoundValue = value;
			}
		}

		/// <summary>
		/// Unlike the two fields above, this flag is an auto-property with its own storage
		/// attributes and a stored default of false.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerialization("IsVariableBound")]
		[StorageVersion("3.5.14.0")]
		[StorageDefaultValue(false)]
		public bool IsVariableBound { get; set; }

		#endregion Interface IArrayBoundDescription
	}
}
