namespace PELTELOR.ElreVia.Safety
{
	using System;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Messages;

	/// <summary>
	/// Shows a message, with the help of the message service controller (<see cref="ISafetyMessageServiceController"/>).
	/// </summary>
	/// <remarks>
	/// The method <see cref="ShowMessage"/> could be used everywhere in the editor and implementation object. This method does the the following:
	/// <list type="bullet">
	/// <item><description>Checks the <b>SuppressMessages</b> flag. If this flag is <b>true</b>, all non-Error messages are ignored (nothing happens).</description></item>
	/// <item><description>Checks whether the message is from YellowCode (<paramref name="bIsFromYellowCode"/>). If that's true, only messages with severity 'Error' are shown.
	/// If there exists a YellowCode message key (<paramref name="stMessageKey"/>), this key is encapsulated within<br/>
	/// <b>{YELLOWCODE}</b> <paramref name="stMessageKey"/> <b>{/YELLOWCODE}</b><br/> and the result is shown.</description></item>
	/// </list>
	/// </remarks>
	[ReleasedInterface()]
	public interface ISafetyMessageService
	{
		/// <summary>
		/// Shows a message to the user. The message is not shown to the user if a message service handler is set (see <see cref="SetOverrideMessageServiceHandler"/>).
		/// If <see cref="SuppressMessages"/> is <b>true</b>, only <see cref="PELTELOR.ElreVia.Core.Messages.Severity.Error"/> messages or <see cref="Severity.Critical"/> messages are shown.
		/// If the message is a YellowCode message, then the message is displayed, even if the severity is <b>not</b> <see cref="Severity.Error"/>.
		/// </summary>
		/// <param name="stNodeName">The node name of the message.</param>
		/// <param name="stMessage">The message itself.</param>
		/// <param name="stMessageKey">An (internationalized) message key. If <paramref name="bIsFromYellowCode"/> is <b>true</b>, this parameter <b>must</b> contain a valid YellowCode message key.</param>
		/// <param name="severity">The severity of the message.</param>
		/// <param name="bIsFromYellowCode">This flag determines whether this message is from YellowCode or not.</param>
		/// <param name="choice">The message choice that should be presented to the user.</param>
		/// <param name="defaultResult">The default result, if users chooses 'default'.</param>
		/// <returns>The message result.</returns>
		/// <exception cref="System.ArgumentNullException">If <paramref name="stMessage"/> is null.</exception>
		/// <exception cref="System.ArgumentException">If <paramref name="bIsFromYellowCode"/> is <b>true</b>, and <paramref name="stMessageKey"/> is <b>empty</b> or <b>null</b>.</exception>
		PromptResult ShowMessage(string stNodeName, string stMessage, string stMessageKey, Severity severity, bool bIsFromYellowCode, PromptChoice choice, PromptResult defaultResult);

		/// <summary>
		/// Gets or sets the suppressing of messages. If <b>true</b>, only <see cref="PELTELOR.ElreVia.Core.Messages.Severity.Error"/> messages or <see cref="PELTELOR.ElreVia.Core.Messages.Severity.Critical"/> messages are shown.
		/// </summary>
		bool SuppressMessages { get; set; }

		/// <summary>
		/// Sets a handler, that is called instead of showing the message to the user.
		/// </summary>
		/// <param name="overrideMessageServiceHandler">The handler implementation.</param>
		void SetOverrideMessageServiceHandler(ISafetyMessageServiceHandler overrideMessageServiceHandler);

		/// <summary>
		/// Gets the override message service handler or <b>null</b>, if no override message service handler is set.
		/// </summary>
		/// <remarks>This method is only to be used in test scripts</remarks>
		/// <returns>The override message service handler that was set with <see cref="SetOverrideMessageServiceHandler"/></returns>
		ISafetyMessageServiceHandler GetOverrideMessageServiceHandler();
	}

	/// <summary>
	/// A handler that is called when showing the message to the user is overriden. Implemented by scripts.
	/// </summary>
	[ReleasedInterface]
	public interface ISafetyMessageServiceHandler
	{
		/// <summary>
		/// Called once the safety editor wants to output a message to the user. All parameters should be handed to the override handler so that the script can decide how to react.
		/// </summary>
		/// <param name="stMessage">The message being shown to the user.</param>
		/// <param name="stMessageKey">The key for the message. This key is used to query the string internationalization files.</param>
		/// <param name="severity">The severity of the message. The possible values are Information, Warning, Error</param>
		/// <param name="bIsFromYellowCode">Is the message is of the YellowCode category?</param>
		/// <param name="choice">The message choice that should be presented to the user.</param>
		/// <param name="defaultResult">The default result, if users chooses 'default'.</param>
		/// <returns>The result value received from the user. For customization purpose, this value could also be hard-wired inside the override script.</returns>
		PromptResult HandleMessage(string stMessage, string stMessageKey, Severity severity, bool bIsFromYellowCode, PromptChoice choice, PromptResult defaultResult);
	}
}
