/*
 * Snapshot of a table model's array variable layout, kept for comparison with another description.
 * The model constructor copies counts, first indices, per-column names and types, the base-type
 * flag and the bounds, then classifies the variable as a single value, a one- or two-dimensional
 * array or a structure array. The parameterless constructor leaves every field at its default, and
 * DataArrayType is set only through its setter. HasOnlyRowChanged compares two descriptions and
 * reports whether only the row extent moved while the data type string differs.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem.Table.Merge
{
	/// <summary>
	/// To remember variable information accross several versions
	/// </summary>
	[TypeGuid("{8FAC7628-4F9D-401d-8713-D78D623FA87E}")]
	[StorageVersion("3.3.0.0")]
	sealed class DataVariableInformation : GenericObject2, IArrayVariableDescription
	{
		/// <summary>
		/// Type string compared in HasOnlyRowChanged; neither constructor assigns it.
		/// </summary>
		[DefaultSerialization("DataArrayType")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		string _stDataArrayType;

		[DefaultSerialization("ColumnCount")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		int _iColumnCount;

		[DefaultSerialization("RowCount")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		int _iRowCount;

		[DefaultSerialization("FirstColumnIndex")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		int _iFirstColumnIndex;

		[DefaultSerialization("FirstRowIndex")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		int _iFirstRowIndex;

		[DefaultSerialization("ColumnTypes")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		TypeClass[] _stArrColumnTypes;

		[DefaultSerialization("ColumnNames")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		string[] _stArrColumnNames;

		[DefaultSerialization("BaseType")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		bool _bBaseType;

		[DefaultSerialization("Bounds")]
		[StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageDefaultValue(null)]
		TableModel.ArrayBound[] _arrBounds;

		[DefaultSerialization("ArrayType")]
		[StorageVersion("3.5.4.0")]
		[StorageIgnorable]
		[DefaultDuplication(DuplicationMethod.Reference)]
		EArrayType _arrayType;

		public DataVariableInformation()
		{

		}

		internal DataVariableInformation(TableModel.ITableModel tableModel)
		{
			this.ColumnCount = tableModel.ColumnCount.Value;
			this.RowCount = tableModel.RowCount.Value;
			this.FirstColumnIndex = tableModel.FirstColumnIndex.Value;
			this.FirstRowIndex = tableModel.FirstRowIndex.Value;

			// Both arrays are sized from the ColumnCount copied just above, so a column count of
			// zero gives empty arrays and the loop does nothing.
			_stArrColumnTypes = new TypeClass[ColumnCount];
			_stArrColumnNames = new string[ColumnCount];

			for (int i = 0; i < ColumnCount; i++)
			{
				_stArrColumnNames[i] = tableModel.GetColumnName(i, false);
				_stArrColumnTypes[i] = tableModel.GetColumnType(i);
			}

			_bBaseType = tableModel.HasBaseType();

			_arrBounds = tableModel.GetArrayBounds();

			_arrayType = EArrayType.Unknown;

			// iDim selects the classification; any dimension other than 0, 1 or 2, or a non-scalar
			// element type in cases 0 and 2, leaves the type Unknown.
			tableModel.IsArray(out int iDim, out IType type);

			switch (iDim)
			{
				case 0:
					if (IsScalarType(type))
					{
						_arrayType = EArrayType.Single;
					}
					break;

				case 1:
					if (IsScalarType(type))
					{
						_arrayType = EArrayType.ArrayDim1;
					}
					else if (type is IUserdefType2)
					{
						// A user-defined element type counts as Struct only when every column type
						// is scalar; the loop stops at the first non-scalar column, so columns of
						// class Int, Real and one class outside the scalar list stop at index 2
						// and leave Unknown.
						bool bHasAnyNonScalarField = false;
						for (int i = 0; i < ColumnCount && !bHasAnyNonScalarField; i++)
						{
							TypeClass colType = tableModel.GetColumnType(i);
							bHasAnyNonScalarField = !IsScalarType(colType);
						}

						if (!bHasAnyNonScalarField)
						{
							_arrayType = EArrayType.Struct;
						}
					}
					break;

				case 2:
					if (IsScalarType(type))
					{
						_arrayType = EArrayType.ArrayDim2;
					}
					break;
			}
		}

		/// <summary>
		/// A null type counts as non-scalar, so a model that reports no element type never gets a
		/// known array type.
		/// </summary>
		static bool IsScalarType(IType type)
		{
			bool bScalarType = false;

			if (type != null)
			{
				bScalarType = IsScalarType(type.Class);
			}

			return bScalarType;
		}

		/// <summary>
		/// Elementary integer, real, string, boolean and date/time classes count as scalar; any
		/// class not listed yields false.
		/// </summary>
		static bool IsScalarType(TypeClass typeClass)
		{
			return
				TypeClass.Byte == typeClass ||
				TypeClass.Word == typeClass ||
				TypeClass.DWord == typeClass ||
				TypeClass.LWord == typeClass ||
				TypeClass.SInt == typeClass ||
				TypeClass.Int == typeClass ||
				TypeClass.DInt == typeClass ||
				TypeClass.LInt == typeClass ||
				TypeClass.USInt == typeClass ||
				TypeClass.UInt == typeClass ||
				TypeClass.UDInt == typeClass ||
				TypeClass.ULInt == typeClass ||
				TypeClass.Real == typeClass ||
				TypeClass.LReal == typeClass ||
				TypeClass.String == typeClass ||
				TypeClass.WString == typeClass ||
				TypeClass.Date == typeClass ||
				TypeClass.DateAndTime == typeClass ||
				TypeClass.Time == typeClass ||
				TypeClass.TimeOfDay == typeClass ||
				typeClass == TypeClass.Bool ||
				TypeClass.LTime == typeClass ||
				TypeClass.LTimeOfDay == typeClass ||
				TypeClass.LDate == typeClass ||
				TypeClass.LDateAndTime == typeClass;
		}
		/// <summary>
		/// Returns the stored ArrayBound array itself through array covariance, so callers share it
		/// rather than a copy.
		/// </summary>
		public IArrayBoundDescription[] ArrayBounds
		{
			get
			{
				return _arrBounds;
			}
		}
		public string DataArrayType
		{
			get
			{
				return _stDataArrayType;
			}
			set
			{
				_stDataArrayType = value;
			}
		}
		public int ColumnCount
		{
			get
			{
				return _iColumnCount;
			}
			set
			{
				_iColumnCount = value;
			}
		}
		public int RowCount
		{
			get
			{
				return _iRowCount;
			}
			set
			{
				_iRowCount = value;
			}
		}
		public int FirstColumnIndex
		{
			get
			{
				return _iFirstColumnIndex;
			}
			set
			{
				_iFirstColumnIndex = value;
			}
		}
		public int FirstRowIndex
		{
			get
			{
				return _iFirstRowIndex;
			}
			set
			{
				_iFirstRowIndex = value;
			}
		}
		public bool HasBaseType
		{
			get
			{
				return _bBaseType;
			}
		}
		public string[] ColumnNames
		{
			get
			{
				return _stArrColumnNames;
			}
		}
		public TypeClass[] ColumnTypes
		{
			get
			{
				return _stArrColumnTypes;
			}
		}

		/// <summary>
		/// True only when the data type strings differ, the column count and first column index
		/// match, and the row count or first row index differs; e.g. 3 columns from index 0 with 10
		/// versus 12 rows gives true, but equal type strings give false whatever the rows. A null
		/// other gives false.
		/// </summary>
		public bool HasOnlyRowChanged(IArrayVariableDescription other)
		{
			bool bHasOnlyRowChanged = false;

			if (other != null)
			{
				if (!DataArrayType.Equals(other.DataArrayType))
				{
					bHasOnlyRowChanged =
						this.ColumnCount == other.ColumnCount &&
						this.FirstColumnIndex == other.FirstColumnIndex &&
						(RowCount != other.RowCount ||
						this.FirstRowIndex != other.FirstRowIndex);
				}
			}

			return bHasOnlyRowChanged;
		}

		public EArrayType ArrayType
		{
			get
			{
				return _arrayType;
			}
		}
	}
}
