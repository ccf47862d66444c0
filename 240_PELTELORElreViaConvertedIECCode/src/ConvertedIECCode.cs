/*
 * Provides mutable boxes for seven primitive types, a long-backed context flag enum, and the
 * interfaces that generated IEC code and its host use to talk to each other. Because each wrapper
 * is a class with a public field, several holders can share one value and each can see another's
 * writes. The interfaces cover date and time text conversion, cloning, enum lookup, creating
 * objects and arrays by type name, and per-extension registration. They also cover reading and
 * writing variables by name, and nearly every call passes an IGlobalContext along.
 */
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ConvertedIECCode
{
	[ReleasedClassAttribute]
	public class SbyteWrapper
	{
		/// <summary>
		/// A reference to this wrapper lets a callee change the caller's sbyte, as a ref parameter
		/// would; the parameterless constructor leaves it at 0.
		/// </summary>
		public sbyte value;
		
		public SbyteWrapper ()
		{
		}
		
		public SbyteWrapper (sbyte value)
			{
			this.value = value;
			}
	}

	[ReleasedClassAttribute]
	public class ShortWrapper
	{
		/// <summary>
		/// Writes through any reference to this wrapper reach every holder; the parameterless
		/// constructor leaves it at 0.
		/// </summary>
		public short value;

		public ShortWrapper ()
			{
			}

		public ShortWrapper (short value)
			{
			this.value = value;
			}
	}

	[ReleasedClassAttribute]
	public class IntWrapper
	{
		public int value;

		public IntWrapper ()
			{
			}

		public IntWrapper (int value)
			{
			this.value = value;
			}
	}

	[ReleasedClassAttribute]
	public class LongWrapper
	{
		public long value;

		public LongWrapper ()
			{
			}

		public LongWrapper (long value)
			{
			this.value = value;
			}
	}

	[ReleasedClassAttribute]
	public class BoolWrapper
	{
		public bool value;

		public BoolWrapper ()
			{
			}

		public BoolWrapper (bool value)
			{
			this.value = value;
			}
	}

	[ReleasedClassAttribute]
	public class FloatWrapper
	{
		public float value;

		public FloatWrapper ()
			{
			}

		public FloatWrapper (float value)
			{
			this.value = value;
			}
	}

	[ReleasedClassAttribute]
	public class DoubleWrapper
	{
		/// <summary>
		/// The parameterless constructor leaves this at 0.0; the same holds for the float wrapper
		/// above.
		/// </summary>
		public double value;

		public DoubleWrapper ()
			{
			}

		public DoubleWrapper (double value)
			{
			this.value = value;
			}
	}

	/// <summary>
	/// Backed by long so a member can be passed straight to IGlobalContext3.SetFlags and compared
	/// with GetFlags; MotorolyByteOrder is bit 0, so a test is (GetFlags() &amp; 1) != 0.
	/// </summary>
	public enum GlobalContextFlags : long
	{
		[ReleasedEnumMemberAttribute]
		MotorolyByteOrder = 1	//Set this flag to use the motoroly byte order
	}
	
	
	
	[ReleasedInterfaceAttribute()]
	public interface IConversionFunctions
	{
		/// <summary>
		/// The to methods render a long as date or time text and the from methods parse such text
		/// back into a long, one pair per kind of value.
		/// </summary>
		string toDate(long value);
		string toTime(long value);
		string toDateAndTime(long value);
		string toTimeOfDay(long value);
		
		long fromDate(string value);
		long fromTime(string value);
		long fromDateAndTime(string value);
		long fromTimeOfDay(string value);
	}
	
	[ReleasedInterfaceAttribute()]
	public interface IDeeplyCloneable
	{
		object Clone(IGlobalContext globalContext);
	}
	
	[ReleasedInterfaceAttribute()]
	public interface IEnumValueLookup
	{
		/// <summary>
		/// Both the enum type and the member are named by string, and the result comes back as
		/// object.
		/// </summary>
		object GetEnumValue (string stEnumTypeName, string stEnumValue);
	}
	
	[ReleasedInterfaceAttribute()]
	public interface IEnumValueLookup2 : IEnumValueLookup
	{
		/// <summary>
		/// Registers another lookup under an extension name, the same keyed registration used by
		/// the factory and the global context below.
		/// </summary>
		void AddExtensionInstance(string stExtension, IEnumValueLookup enumValueLookup);
	}
	
	[ReleasedInterfaceAttribute()]
	public interface IGeneratedAssemblyAccess
	{
		IGeneratedAssemblyObjectFactory ObjectFactory { get; }
		IEnumValueLookup EnumValueLookup { get; }
		
	}
	
	[ReleasedInterfaceAttribute()]
	public interface IGeneratedAssemblyObjectFactory
	{
		object[] CreateArray(string stTypeName, int iLength, IGlobalContext globalContext);
		/// <summary>
		/// The new instance is returned as an IGenericSetterProvider, so the caller fills its
		/// fields by string key through SetValueGeneric.
		/// </summary>
		IGenericSetterProvider CreateInstance(string stTypeName, IGlobalContext globalContext);
	}

	[ReleasedInterfaceAttribute()]
	public interface IGeneratedAssemblyObjectFactoryExtensible
	{
		void AddExtensionInstance(string stExtension, IGeneratedAssemblyObjectFactory generatedObjectFactory);
	}

	[ReleasedInterfaceAttribute()]
	public interface IGeneratedAssemblyObjectFactoryExtension
	{
		IGlobalContext CreateGlobalContext(IGlobalContext globalContext);
	}
	
	[ReleasedInterfaceAttribute()]
	public interface IGenericGetterProvider
	{
		object GetValueGeneric(string key);
	}
	
	[ReleasedInterfaceAttribute()]
	public interface IGenericSetterProvider
	{
		void SetValueGeneric(string key, object value);
	}
	
	[ReleasedInterfaceAttribute()]
	public interface IGlobalContext2 : IGlobalContext
	{
		void AddExtensionInstance(string stExtension, IGlobalContext globalContext);
	}

	[ReleasedInterfaceAttribute()]
	public interface IGlobalContext3 : IGlobalContext2, IGlobalContext
	{
		/// <summary>
		/// Flags travel as one long bit field, for example GlobalContextFlags.MotorolyByteOrder =
		/// 1.
		/// </summary>
		long GetFlags();
		void SetFlags(long dwFlags);
	}

	[ReleasedInterfaceAttribute()]
	public interface IGlobalInstancesHandler
	{
		void AddGlobalInstance(string stExtension, object globalInstance);
	}
	
	[ReleasedInterfaceAttribute ()]
	public interface IVariableOwner
	{
		/// <summary>
		/// Variables are read and written by name, and only as double, bool or string.
		/// </summary>
		double GetValueAsDouble (string stVariable, IGlobalContext globalContext);
		bool GetValueAsBoolean (string stVariable, IGlobalContext globalContext);
		string GetValueAsString (string stVariable, IGlobalContext globalContext);
		void WriteValueAsDouble (string stVariable, double value, IGlobalContext globalContext);
		void WriteValueAsBoolean (string stVariable, bool value, IGlobalContext globalContext);
		void WriteValueAsString (string stVariable, string value, IGlobalContext globalContext);
	}
	
	[ReleasedInterfaceAttribute()]
	public interface IVariableResetter
	{
		void ResetVariables(IGlobalContext globalContext);
	}

	[ReleasedInterfaceAttribute()]
	public interface IVariableUser
	{
		/// <summary>
		/// Hands the user a variable name together with the IVariableOwner, which is the pair that
		/// IVariableOwner's Get and Write methods take.
		/// </summary>
		void SetVariable(string stVariable, IVariableOwner owner, IGlobalContext globalContext);
	}
}
