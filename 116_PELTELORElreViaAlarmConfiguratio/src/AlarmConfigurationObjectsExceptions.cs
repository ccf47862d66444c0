/*
 * Defines five exception types for lookups and checks in the alarm configuration objects. Each one
 * stores what caused the failure and exposes it through a read-only property: a signature, an
 * alarm class name, an alarm storage name, a text list name, or an object with an editor position.
 * None of the constructors passes text to the base class, so Message stays the default text. A
 * handler has to read the typed property to learn what went wrong.
 */
using System;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	//######################################################################################

	//##############################################################################################
	//	Exception class InvalidPOUException
	//##############################################################################################
	[Core.Components.ReleasedClass]
	public class InvalidPOUException : System.Exception
	{
		/// <summary>
		/// Set only by the constructor, and no member changes it afterwards. A null argument is
		/// kept as null.
		/// </summary>
		Core.LanguageModel.ISignature _signature;
		
		public InvalidPOUException( Core.LanguageModel.ISignature signature )
		{
			_signature = signature;
		}
		
		public Core.LanguageModel.ISignature Signature
		{
			get{ return _signature; }
		}
	}

	//##############################################################################################
	//	Exception class AlarmClassNotFoundException
	//##############################################################################################
	[Core.Components.ReleasedClass]
	public class AlarmClassNotFoundException : System.Exception
	{
		string _stAlarmClassName;
		
		public AlarmClassNotFoundException( string stAlarmClassName )
		{
			_stAlarmClassName = stAlarmClassName;
		}
		
		public string AlarmClassName
		{
			get{ return _stAlarmClassName; }
		}
	}
	
	//##############################################################################################
	//	Exception class AlarmStorageNotFoundException
	//##############################################################################################
	[Core.Components.ReleasedClass]
	public class AlarmStorageNotFoundException : System.Exception
	{
		string _stAlarmStorageName;
		
		public AlarmStorageNotFoundException( string stAlarmStorageName )
		{
			_stAlarmStorageName = stAlarmStorageName;
		}
		
		public string AlarmStorageName
		{
			get{ return _stAlarmStorageName; }
		}
	}

	//##############################################################################################
	//	Exception class IncompleteConfigurationException
	//##############################################################################################
	[Core.Components.ReleasedClass]
	public class IncompleteConfigurationException : System.Exception
	{
		/// <summary>
		/// Typed as object, so a handler must cast it back to whatever type the thrower passed in.
		/// </summary>
		private object _obj;
		/// <summary>
		/// Holds EditorPosition.Undefined, value 0, when the one-argument constructor is used.
		/// </summary>
		private EditorPosition _editorPosition;
		
		/// <summary>
		/// Chains to the two-argument constructor, so both paths assign the fields in one place.
		/// </summary>
		public IncompleteConfigurationException( object obj ) : this( obj, EditorPosition.Undefined )
		{
		}
		
		public IncompleteConfigurationException( object obj, EditorPosition editorPosition)
		{
			_obj = obj;
			_editorPosition = editorPosition;
		}
		
		public object Object
		{
			get{ return _obj; }
		}
		
		public EditorPosition EditorPosition
		{
			get{ return _editorPosition; }
		}
	}

	/// <summary>
	/// Exception class TextListNotFoundException.
	/// </summary>
 
	//##############################################################################################
	//	Exception class TextListNotFoundException
	//##############################################################################################
	[Core.Components.ReleasedClass]
	public class TextListNotFoundException : System.Exception
	{
		string _stTextListName;
		
		public TextListNotFoundException( string stTextListName )
		{
			_stTextListName = stTextListName;
		}
		
		public string TextListName
		{
			get{ return _stTextListName; }
		}
	}

}
