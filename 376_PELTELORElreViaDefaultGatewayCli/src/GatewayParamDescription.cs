/*
 * Describes one gateway driver parameter from a native definition record. The record is copied
 * once, and its id, name and type are read from that copy on each access. The default value is
 * read from native memory in the constructor. GatewayDriver builds one description per definition
 * and sets ReadOnly afterwards.
 */
namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	using System;
	using PELTELOR.ElreVia.Core.Online;
	using System.Runtime.InteropServices;

	public class GatewayParamDescription : IGatewayParamDescription2
	{
		private PARAMETERDEFINITION _definition;
		private object _default;
		private bool _bReadOnly;

		public long Id
		{
			get { return _definition.dwParamId; }
		}

		public string Name
		{
			get { return _definition.name; }
		}

		public string Description
		{
			// Description is the enum name of the parameter type, for example "UInt32", not a text
			// taken from the native definition.
			get { return ParamType.ToString(); }
		}

		public ParamType ParamType
		{
			get { return (ParamType)_definition.dwType; }
		}

		public Object Default
		{
			get { return _default; }
		}

    /// <summary>
    /// Checks that the given value matches the type of this parameter
    /// </summary>
    /// <param name="value">Value to check</param>
    public void Validate(object value)
    {
      // Only Int32 and the two string types are checked; any other type accepts every value, and a
      // null value fails both checks.
      switch (ParamType)
      {
        case ParamType.Int32:
          {
            if (!(value is int))
              throw new InvalidCastException("An integer value is expected for parameters of type Int32");
            break;
          }
        case ParamType.StringAnsi:
        case ParamType.StringUnicode:
          {
            if (!(value is string))
              throw new InvalidCastException("A string value is expected for parameters of type StringAnsi or StringUnicode");
            break;
          }
      }
    }

		internal GatewayParamDescription(ref PARAMETERDEFINITION def)
		{
			_definition = def;
			// With a null default pointer, or a type not listed below, Default stays null.
			if (_definition.pDefaultValue != IntPtr.Zero)
			{
				switch (ParamType)
				{
					case ParamType.Int64:
						_default = Marshal.ReadInt64(_definition.pDefaultValue);
						break;
					case ParamType.Int32:
						_default = Marshal.ReadInt32(_definition.pDefaultValue);
						break;
					case ParamType.Int16:
						_default = Marshal.ReadInt16(_definition.pDefaultValue);
						break;
					case ParamType.Int8:
						// Reads one byte and reinterprets it as signed, so 0xFF becomes -1.
						_default = (SByte) Marshal.ReadByte(_definition.pDefaultValue);
						break;
					case ParamType.UInt64:
						_default = (UInt64) Marshal.ReadInt64(_definition.pDefaultValue);
						break;
					case ParamType.UInt32:
						// The signed 4-byte read is cast to unsigned, so a stored -1 yields
						// 4294967295.
						_default = (UInt32) Marshal.ReadInt32(_definition.pDefaultValue);
						break;
					case ParamType.UInt16:
						_default = (UInt16) Marshal.ReadInt16(_definition.pDefaultValue);
						break;
					case ParamType.UInt8:
						_default = Marshal.ReadByte(_definition.pDefaultValue);
						break;
					case ParamType.Bool:
						// Bool is stored as 4 bytes and any nonzero value counts as true, matching
						// the 1 or 0 that BuildParamsList writes.
						_default = Marshal.ReadInt32(_definition.pDefaultValue) != 0;
						break;
					case ParamType.StringAnsi:
						_default = Marshal.PtrToStringAnsi(_definition.pDefaultValue);
						break;
					case ParamType.StringUnicode:
						_default = Marshal.PtrToStringUni(_definition.pDefaultValue);
						break;
				}
			}
		}

    #region IGatewayParamDescription2
    /// <summary>
    /// Set by GatewayDriver after construction; true for the ConnectTimeSeconds parameter.
    /// </summary>
    public bool ReadOnly
    {
      get { return _bReadOnly; }
      set { _bReadOnly = value; }
    }
    #endregion
  }
}
