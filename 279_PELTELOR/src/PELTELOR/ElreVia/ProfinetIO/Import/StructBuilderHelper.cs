/*
 * Adds named components to one builder struct type, registering each with a string reference whose
 * identifier is Prefix plus the name and whose text is the name. Create makes the struct and sets
 * the prefix, and every overload ends in the one taking a value type.
 */
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;


namespace PELTELOR.ElreVia.ProfinetIO.Import
{
	internal class StructBuilderHelper
	{
		readonly IBuilder2 _builder;
		readonly IBuilderStructType _structType;

		public StructBuilderHelper(IBuilder2 builder, IBuilderStructType structType)
		{
			this._builder = builder;
			this._structType = structType;
		}

		public string Prefix
		{
			get { return this._prefix; }
			set { this._prefix = value; }
		}
		string _prefix = string.Empty;

		internal IBuilderComponent AddComponent(string name, string type)
		{
			var stringRef = this._builder.AddStringRef(string.Empty, Prefix + name, name);
			// The cast selects the value-type overload, since a bare null would match several
			// overloads.
			return this.AddComponent(name, type, (IBuilderValueType)null);
		}

		internal IBuilderComponent AddComponent(string name, string type, System.IConvertible defaultValue)
		{
			IBuilderValueType valueType = null;
			// A value type is created even when no default is given.
			valueType = ((IBuilder)this._builder).CreateValueType(type);
			if (defaultValue != null)
			{
				valueType.SetDefaultValue(defaultValue.ToString());
			}
			return this.AddComponent(name, type, valueType);
		}

		internal IBuilderComponent AddComponent(string name, string type, string defaultValue)
		{
			IBuilderValueType valueType = null;
			// Null or empty text leaves no default; other text is quoted, so abc becomes 'abc'.
			if (!string.IsNullOrEmpty(defaultValue))
			{
				valueType = ((IBuilder)this._builder).CreateValueType(type);
				valueType.SetDefaultValue("'" + defaultValue + "'");
			}
			return this.AddComponent(name, type, valueType);
		}

		internal IBuilderComponent AddComponent(string name, string type, IBuilderValueType defaultValue)
		{
			var stringRef = this._builder.AddStringRef(string.Empty, Prefix + name, name);
			return this._structType.AddComponent(name, type, defaultValue, stringRef);
		}


		internal static StructBuilderHelper Create(IBuilder2 builder, string structName)
		{
			var structType = builder.AddStructType(structName);
			var builderHelper = new StructBuilderHelper(builder, structType);
			// E.g. struct "S" with component "a" gets identifier "S.a".
			builderHelper.Prefix = structName + ".";
			return builderHelper;
		}
	}
}
