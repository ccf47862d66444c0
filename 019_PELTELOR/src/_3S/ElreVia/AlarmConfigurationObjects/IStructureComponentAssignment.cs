/*
 * Stores one pairing of a called parameter's name (LValue) with the expression text supplied for
 * it (RValue), plus the parameter's type class and whether it is mandatory. The call notifiable
 * creates these from a function signature and later fills in RValue; only RValue is offered to
 * text search, and Clone copies all four fields into a new instance.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	#region Interface

	/// <summary>
	/// Represents a single assignment between a call parameter and the structure component used for the call
	/// </summary>
	// The contract IStructureComponentAssignment is 116's (the same members); this copy is not built twice.

	#endregion

	#region Class

	[PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{38C7A059-8D24-4913-ADDD-2907D6EFBE6F}")]
	[PELTELOR.ElreVia.Core.Components.StorageVersion("3.4.3.0")]
	internal sealed class StructureComponentAssignment : PELTELOR.ElreVia.Core.Objects.GenericObject2, IStructureComponentAssignment, ICloneable
	{
		#region Fields

		[PELTELOR.ElreVia.Core.Objects.DefaultSerializationAttribute("LValue")]
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.4.3.0")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Asign)]
		private string _stLValue;

		/// <summary>
		/// Holds expression text; null or empty means no value has been supplied, and such entries
		/// are skipped by search and by expression collection.
		/// </summary>
		[PELTELOR.ElreVia.Core.Objects.DefaultSerializationAttribute("RValue")]
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.4.3.0")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Asign)]
		private string _stRValue;

		[PELTELOR.ElreVia.Core.Objects.DefaultSerializationAttribute("Type")]
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.4.3.0")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Asign)]
		private PELTELOR.ElreVia.Core.LanguageModel.TypeClass _type;

		[PELTELOR.ElreVia.Core.Objects.DefaultSerializationAttribute("Mandatory")]
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.4.3.0")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Asign)]
		private Boolean _bMandatory;

		#endregion

		#region IStructureComponentAssignment Members

		public string LValue
		{
			get { return this._stLValue; }
			set { this._stLValue = value; }
		}

		public string RValue
		{
			get { return this._stRValue; }
			set { this._stRValue = value; }
		}

		public PELTELOR.ElreVia.Core.LanguageModel.TypeClass Type
		{
			get { return this._type; }
			set { _type = value; }
		}

		public bool Mandatory
		{
			get { return this._bMandatory; }
			set { _bMandatory = value; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Returns an empty array when RValue is null or empty, otherwise a single block for RValue
		/// at the given table position; LValue is never searchable.
		/// </summary>
		public PELTELOR.ElreVia.Core.Objects.SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition tablePosition)
		{
			List<PELTELOR.ElreVia.Core.Objects.SearchableTextBlock> blocks = new List<PELTELOR.ElreVia.Core.Objects.SearchableTextBlock>();

			if (!string.IsNullOrEmpty(this._stRValue))
			{
				AlarmConfigurationChildObject.AddSearchableTextBlock(blocks, this._stRValue, tablePosition);
			}

			return blocks.ToArray();
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// Builds a fresh instance with the four values copied; the strings are shared references,
		/// which is harmless because strings are immutable.
		/// </summary>
		public override object Clone()
		{
			return new StructureComponentAssignment
				{
						 _stLValue = this._stLValue,
						 _stRValue = this._stRValue,
						 _type = this._type,
						 _bMandatory = this._bMandatory
				};
		}

		#endregion

		#region object members

		/// <summary>
		/// Formats as "LValue := RValue (type, Mandatory)", using "?" for a missing LValue, nothing
		/// for a missing RValue and dropping ", Mandatory" when not mandatory; e.g. empty LValue,
		/// RValue "x" and mandatory give "? := x (" followed by the type text and ", Mandatory)".
		/// </summary>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			if (string.IsNullOrEmpty(this._stLValue))
			{
				builder.Append("?");
			}
			else
			{
				builder.Append(this._stLValue);
			}
			builder.Append(" := ");
			if (!string.IsNullOrEmpty(this._stRValue))
			{
				builder.Append(this._stRValue);
			}
			builder.Append(" (").Append(this._type);
			if (this._bMandatory)
			{
				builder.Append(", Mandatory");
			}
			builder.Append(")");
			return builder.ToString();
		}

		#endregion
	}

	#endregion
}
