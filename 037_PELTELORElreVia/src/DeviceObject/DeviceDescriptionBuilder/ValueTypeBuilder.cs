/*
 * Describes a value for a type in one of two exclusive forms: a single default text or a list of
 * named elements. Once a consumer has taken it, it is locked and further changes throw.
 */
using System;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class ValueTypeBuilder : LockAbleBuilderBase, IBuilderValueType2
	{
		/// <summary>
		/// These flags record which form was chosen, and each form rejects the other.
		/// </summary>
		private bool _bDefault;
		private bool _bElement;

		public ValueTypeBuilder(BuilderContext context, string stType)
			: base(context)
		{
			// The type is only checked, not stored.
			if (!_context.IsTypeSyntaxOk(stType))
				throw new ArgumentException("stType is not a correct Type");

			_xmlElement = new NodeBuilder("Default");
		}

		public void SetDefaultValue(string stValue)
		{
			if (_bElement)
				throw new ArgumentException("This IBuilderValueType is already set by AddElementValue");

			if (_bLock)
				throw new ArgumentException("This IBuilderValueType is not allowed to change");

			// Null or empty values are ignored, and so is any value after the first, without an
			// error.
			if ((stValue != null) && (stValue != "") && !_bDefault) {
				// The node is replaced here, so consumers read Value only after the default is set
				// and then lock the builder.
				_xmlElement = new NodeBuilder("Default", stValue);
				_bDefault = true;
			}
		}

		/// <summary>
		/// The public overloads forward to the explicit interface versions and drop the returned
		/// element.
		/// </summary>
		public void AddElementValue(string stName, string stValue)
		{
			((IBuilderValueType2)this).AddElementValue(stName, stValue);
		}
		public void AddElementValue(string stName, IBuilderValueType valueType)
		{
			((IBuilderValueType2)this).AddElementValue(stName, valueType);
		}

		IBuilderElementValue IBuilderValueType2.AddElementValue(string stName, string stValue)
		{
			if (_bDefault)
				throw new ArgumentException("This IBuilderValueType is already set by SetDefaultValue");

			if (_bLock)
				throw new ArgumentException("This IBuilderValueType is not allowed to change");

			IBuilderElementValue elementValue = ElementValue.CreateElementValue(this, stName, stValue);
			if (elementValue != null)
				_bElement = true;

			return elementValue;
		}

		IBuilderElementValue IBuilderValueType2.AddElementValue(string stName, IBuilderValueType valueType)
		{
			if (_bDefault)
				throw new ArgumentException("This IBuilderValueType is already set by SetDefaultValue");

			if (_bLock)
				throw new ArgumentException("This IBuilderValueType is not allowed to change");

			IBuilderElementValue elementValue = ElementValue.CreateElementValue(this, stName, valueType);
			if (elementValue != null)
				_bElement = true;

			return elementValue;
		}

	}
}
