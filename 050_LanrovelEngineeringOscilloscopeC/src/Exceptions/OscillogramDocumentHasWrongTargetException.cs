using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions
{
	/// <summary>
	/// The class is marked serializable, so Target must go through GetObjectData and the
	/// serialization constructor. Otherwise it is lost when the exception crosses a serialization
	/// boundary.
	/// </summary>
	[Serializable]
	public class OscillogramDocumentHasWrongTargetException : OscillogramDocumentLoadException
	{
		/// <summary>
		/// Gets the target of the expected oscillogram document.
		/// </summary>
		public string Target
		{
			// This is string.Empty for the constructors that take no target, and null only if null
			// was passed or deserialized.
			get { return this._target; }
		}

		/// <summary>
		/// The empty-string initializer applies to every constructor that does not assign _target.
		/// </summary>
		private readonly string _target = string.Empty;

		/// <summary> Initializes a new instance of the <see cref="T:Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions.OscillogramDocumentHasWrongTargetException"></see> class.</summary>
		/// <param name="message">The exception's message.</param>
		/// <param name="target">The target of the expected oscillogram document.</param>
		/// <param name="innerException">The inner exception.</param>
		public OscillogramDocumentHasWrongTargetException( string message, string target, Exception innerException )
			: base( message, innerException )
		{
			// The target is stored as passed; null is not rejected.
			this._target = target;
		}

		/// <summary> Initializes a new instance of the <see cref="T:Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions.OscillogramDocumentHasWrongTargetException"></see> class.</summary>
		/// <param name="message">The exception's message.</param>
		/// <param name="target">The target of the expected oscillogram document.</param>
		public OscillogramDocumentHasWrongTargetException( string message, string target )
			: base( message )
		{
			this._target = target;
		}

		/// <summary> Initializes a new instance of the <see cref="T:Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions.OscillogramDocumentHasWrongTargetException"></see> class. </summary>
		public OscillogramDocumentHasWrongTargetException()
		{
		}

		/// <summary> Initializes a new instance of the <see cref="T:Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions.OscillogramDocumentHasWrongTargetException"></see> class with serialized data.</summary>
		/// <param name="serializationInfo">The object that holds the serialized object data.</param>
		/// <param name="streamingContext">The contextual information about the source or destination.</param>
		/// <exception cref="T:System.ArgumentNullException">The <paramref name="serializationInfo">serializationInfo</paramref> parameter is null.</exception>
		/// <exception cref="T:System.Runtime.Serialization.SerializationException">The class name is null or <see cref="P:System.Exception.HResult"></see> is zero (0).</exception>
		protected OscillogramDocumentHasWrongTargetException( SerializationInfo serializationInfo, StreamingContext streamingContext )
			: base( serializationInfo, streamingContext )
		{
			// This reads the key written by GetObjectData. Both must use "Target", or
			// deserialization throws a SerializationException.
			this._target = serializationInfo.GetString( "Target" );
		}

		/// <summary> Initializes a new instance of the <see cref="T:Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions.OscillogramDocumentHasWrongTargetException"></see> class.</summary>
		/// <param name="message">The exception's message.</param>
		/// <param name="innerException">The inner exception.</param>
		public OscillogramDocumentHasWrongTargetException( string message, Exception innerException )
			: base( message, innerException )
		{
		}

		/// <summary> Initializes a new instance of the <see cref="T:Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions.OscillogramDocumentHasWrongTargetException"></see> class. </summary>
		/// <param name="message">The exception's message.</param>
		public OscillogramDocumentHasWrongTargetException( string message )
			: base( message )
		{
		}

		/// <summary>When overridden in a derived class, sets the <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> with information about the exception.</summary>
		/// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> that holds the serialized object data about the exception being thrown.</param>
		/// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"></see> that contains contextual information about the source or destination.</param>
		/// <exception cref="T:System.ArgumentNullException">
		///     <paramref name="info">info</paramref> is a null reference (Nothing in Visual Basic).</exception>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			// This check comes before the base call, so a null info yields this argument name
			// rather than a failure deeper in the base class.
			if (info == null)
				throw new ArgumentNullException( "info" );

			// The base data is written first so that message, inner exception and stack survive
			// alongside Target.
			base.GetObjectData( info, context );

			// The key must match the one read in the serialization constructor.
			info.AddValue( "Target", this._target );
		}
	}
}
