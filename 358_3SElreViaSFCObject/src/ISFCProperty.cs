using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.SFCObject
{
	///<summary>
	///internal flags
	///</summary>
	[TypeGuid("{27D8150B-EF58-4fff-8DA1-1F7DD5F9EA51}")]
	public enum Flags 
	{
		/// <summary>
		/// Values are positional from zero; inserting a member in the middle renumbers every later
		/// flag.
		/// </summary>
		[ReleasedEnumMember()]
		EnableLimit = 0,
		[ReleasedEnumMember()]
		Init,
		[ReleasedEnumMember()]
		Reset,
		[ReleasedEnumMember()]
		QuitError,
		[ReleasedEnumMember()]
		Pause,
		[ReleasedEnumMember()]
		Error,
		[ReleasedEnumMember()]
		Trans,
		[ReleasedEnumMember()]
		ErrorStep,
		[ReleasedEnumMember()]
		ErrorPOU,
		[ReleasedEnumMember()]
		CurrentStep,
		[ReleasedEnumMember()]
		Tip,
		[ReleasedEnumMember()]
		TipMode,
		/// <summary>
		/// Flags added after this member have larger values, so loops bounded by MaxFlags miss
		/// them.
		/// </summary>
		[Obsolete("This is no longer the maximum of the flags Enumeration!"), ReleasedEnumMember()]
		MaxFlags,
		/// <summary>
		/// Appended after MaxFlags to keep the numbers of the earlier flags unchanged.
		/// </summary>
		[ReleasedEnumMember()]
		SFCErrorAnalyzation,
		[ReleasedEnumMember()]
		SFCErrorAnalyzationTable,
		[ReleasedEnumMember()]
		CurrentSteps,
		[ReleasedEnumMember()]
		MetaSteps
	}

	/// <summary>
	/// IObjectProperty for SFCObject
	/// </summary>
	[ReleasedInterface()]
	public interface ISFCProperty: IObjectProperty
	{
		/// <summary>
		/// title of library for project settings
		/// </summary>
		String  LibTitle{get;set;}

		/// <summary>
		/// company of library for project settings
		/// </summary>
		String  LibCompany{get;set;}

		/// <summary>
		/// version of library for project settings
		/// </summary>
		String  LibVersion{get;set;}

		/// <summary>
		/// Namespace for the compiler
		/// </summary>
		String  LibNamespace{get;set;}

		/// <summary>
		/// Return calculate only active transitions flag. Default is false.
		/// </summary>
		bool CalcActiveTransOnly{get;set;}
			
		/// <summary>
		/// Gets the flagData for the given flag.
		/// </summary>
		/// <param name="flag">The flags</param>
		/// <returns>The ISFCPropertyFlagData</returns>
		ISFCPropertyFlagData GetFlagData(Flags flag);

		/// <summary>
		/// Assigns all flag-properties of the source object to this object.
		/// </summary>
		/// <param name="source">The object to read all flag-properties from.</param>
		void AssignFlagPropertiesFrom(ISFCProperty source);
	}

	/// <summary>
	/// ISFCProperty revision 2
	/// </summary>
	/// Adds new Flag UseDefaults
	[ReleasedInterface()]
	public interface ISFCProperty2: ISFCProperty
	{
		/// <summary>
		/// Whether defaults are to be used
		/// </summary>
		bool UseDefaults{get;set;}
	}

	/// <summary>
	/// Stores the SFC flags Use and Declare
	/// </summary>
	[ReleasedInterface()]
	public interface ISFCPropertyFlagData
	{
		/// <summary>
		/// Returns or sets whether the flag is set to be used
		/// </summary>
		bool Use {get; set;}
		/// <summary>
		/// Whether the associated boolean variable is to be declared
		/// </summary>
		bool Declare {get; set;}

		/// <summary>
		/// Copies Use and Declare from the source; AssignFlagPropertiesFrom applies the same to
		/// every flag.
		/// </summary>
		void AssignFrom(ISFCPropertyFlagData source);
	}
}
