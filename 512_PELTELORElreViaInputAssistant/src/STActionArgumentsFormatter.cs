using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Help;
using PELTELOR.ElreVia.Core.IdentifierList;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.TargetSettings.IEC61131;


namespace PELTELOR.ElreVia.InputAssistant
{
	//! Formats the argument part of a action invocation string.
	[TypeGuid("{CFB34DE8-96C7-4a5d-85F2-2118AA160971}")]
	public class STActionArgumentsFormatter : IInputAssistantArgumentsFormatter
	{
		/// <summary>
		/// Creates a string representing the arguments for the given signature.
		/// In case of actions no arguments shall be send to the action.
		/// </summary>
		/// <param name="signature">The signature.</param>
		///  <returns>Empty arguments string.</returns>
		public string FormatString( ISignature signature )
		{
			// Actions take no parameters, so the signature is ignored and may even be null.
			return "()";
		}
	}
}
