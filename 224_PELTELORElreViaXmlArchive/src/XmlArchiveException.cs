using System;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.XmlArchive
{
	#region class XmlArchiveException
	/// <summary>
	/// Base class for all exceptions of the XmlArchive package.
	/// </summary>
	public abstract class XmlArchiveException : ApplicationException
	{
		/// <summary>
		/// The resource key is the runtime type name of the exception, so each subclass needs a
		/// string entry named exactly like the class, with placeholders matching the arguments it
		/// passes.
		/// </summary>
		protected string FormatMessage(params object[] args)
		{
			return String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), this.GetType().Name), args);
		}
	}
	#endregion

	#region class ObjectNotSerializableException
	/// <summary>
	/// Thrown if trying to save an object that is not serializable.
	/// </summary>
	public class ObjectNotSerializableException : XmlArchiveException
	{
		private System.Type _type;

		public ObjectNotSerializableException(Type type)
		{
			_type = type;
		}

		public System.Type Type { get { return _type; } }

		public override string Message
		{
			get
			{
				// Builds the message on every read, so the engine and resource manager must be
				// reachable when the message is read, not just when thrown.
				return FormatMessage(_type.AssemblyQualifiedName);
			}
		}
	}
	#endregion

	#region class MultiDimensionalArraysNotSupportedException
	/// <summary>
	/// Thrown if trying to save a multi dimensional array.
	/// </summary>
	public class MultiDimensionalArraysNotSupportedException : XmlArchiveException
	{
		public override string Message
		{
			get
			{
				return FormatMessage();
			}
		}
	}
	#endregion

	#region class NonZeroLowerBoundNotSupportedException
	/// <summary>
	/// Thrown if trying to save an array with a lower bound != 0.
	/// </summary>
	public class NonZeroLowerBoundNotSupportedException : XmlArchiveException
	{
		public override string Message
		{
			get
			{
				return FormatMessage();
			}
		}
	}
	#endregion

	#region class XmlSchemaException
	/// <summary>
	/// Thrown if the current XML-Schema doesn't match the XML-document being deserialized.
	/// </summary>
	public class XmlSchemaException : XmlArchiveException
	{
		private string _stOuterXml;

		/// <summary>
		/// Keeps the outer XML of the node that did not match, both for the message and for the
		/// caller.
		/// </summary>
		public XmlSchemaException(string stOuterXml)
		{
			_stOuterXml = stOuterXml;
		}

		public string OuterXml { get { return _stOuterXml; } }

		public override string Message 
		{ 
			get 
			{ 
				return FormatMessage(_stOuterXml);
			}
		}
	}
	#endregion
}
