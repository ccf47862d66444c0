using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Provides access to an online variable.
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineVarRef2: IOnlineVarRef
	{
		/// <summary>
		/// Optional user data to set to store context of this onlinevarref. This is
		/// useful to reference onlinevarrefs back to their GUI origin (for instance to a
		/// row in a watch list).
		///
		/// Note that the type is OBJECT. When tagging variables from the outside with anything,
		/// it should be of type DISPATCH. When tagging variables from cpp with the own objects,
		/// IUNKNOWN should be used. When tagging variables from .Net with anything, the property
		/// to be tagged must be explicitely implemented with
		/// ICoreInteropTools.DispatchForTag or ICoreInteropTools.UnknownForTag.
		/// </summary>
		object Tag
		{
			// Holds caller context only; the instance does not read it.
			get; set;
		}
	}

	/// <summary>
	/// Additions to OnlineVarRef2
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineVarRef3: IOnlineVarRef2
	{
		/// <summary>
		/// this event is fired just before the PreparedValue and PreparedRawValue properties are overwritten.
		/// </summary>
		event OnChangingPreparedValuesEventHandler OnChangingPreparedValues;
	}

	/// <summary>
	/// Additions to OnlineVarRef3
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineVarRef4: IOnlineVarRef3
	{
		/// <summary>
		/// Gets if the variable has the "Writeable" flag or is a condition on "Writeable" flags
		/// or not. If this is the case, no expressionstate like SDEXP_VAR_SELECTED_COMPONENT_IS_NOT_WRITABLE
		/// on the entire expression is possible, even if some components may be unwritable,
		/// because then the server could not determine which variable to write to. If this is
		/// false, expressionstates may occur on the entire online varref, that indicate the reason
		/// why writing is not possible.
		/// </summary>
		bool Writeable
		{ 
			// If this is true, no state on the whole expression can report that a selected part
			// cannot be written.
			get; 
		}
	}

	/// <summary>
	/// Additions to OnlineVarRef4
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineVarRef5: IOnlineVarRef4
	{
		/// <summary>
		/// Sets the prepared raw value directly, without conversions. This will set both PreparedValue and PreparedRawValue
		/// when the respective database reports a valid conversion.
		/// </summary>
		void SetPreparedRawValue(byte[] byRaw);

		/// <summary>
		/// Whether the variable is the source traced by a trace location.
		/// </summary>
		bool Reached { get; }

		/// <summary>
		/// Whether this is a flow control variable. Of variables with this attribute,
		/// the component "flow controlled variable access" automatically discards the Value and PreparedValue properties, so
		/// they return NULLs and silently ignore writes. Use SetPreparedRawValue to set the value.
		///
		/// Note, OnlineVarRef2::PreparedRawValueis always there.
		/// </summary>
		bool FlowControl { get; }

		/// <summary>
		/// Returns/sets the variable expression. Writing this property changes the online varref to
		/// watch list variable mode. CAUTION: This property is for the watchlist implementation. Use this property only when you know what you're doing.
		/// </summary>
		string WatchListExpression { get; set; }
	}

	/// <summary>
	/// Additions to OnlineVarRef5
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineVarRef6 : IOnlineVarRef5
	{
		/// <summary>
		/// This method calls the registered provider for IMonitoringExpression3, imports the entire postfix notation monitoring expression for this online varref and returns it.
		/// </summary>
		IMonitoringExpression3 GetMonitoringExpression();
	}

	/// <summary>
	/// Additions to OnlineVarRef6
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineVarRef7 : IOnlineVarRef6
	{
		/// <summary>
		/// Whenever online communication gets broken and connected again, the values of all variables are set to default raw values. If the variable type is STRING or WSTRING and the
		/// hstring library is available, then the value is read from the device again.
		/// </summary>
		void ResetMonitoringValue();
	}

	/// <summary>
	/// Additions to OnlineVarRef7
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineVarRef8 : IOnlineVarRef7
	{
		/// <summary>
		/// This is a visual expression, that is either the user formatted expression for this online var ref or the initial expression with links and other addons that have to be filtered out
		/// or converted to be able to read the online value of this variable.
		/// </summary>
		string DisplayExpression { get; set; }
	}
}
