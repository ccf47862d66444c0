/*
 * Sends visualization errors and warnings to the platform's message storage under the visual
 * message category. Each message is tagged with the project and visual object on top of a template
 * stack. Initialize and SetCurrentVisualization push a template, RemoveCurrentVisualization pops
 * one, and AddError and AddWarning read the top, so a push must come before any add. Every message
 * is remembered, and while Filter is set, a message equal to one seen before is not stored again.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisuGenerated.PluginAccess;

namespace PELTELOR.ElreVia.VisuGenerated.Messages
{	
	[TypeGuid("{C1B63568-C6DC-4256-8A7B-10553E13585D}")]
	public sealed class MessageManager : IVisuMessageManager
	{
		private bool _bFilter;
		private Stack<IntegratedVisuMessageTemplate> _messageTemplates = new Stack<IntegratedVisuMessageTemplate>();
		/// <summary>
		/// Keys compare through IntegratedVisuMessage.Equals, so messages with the same text,
		/// severity and position count as one entry.
		/// </summary>
		private Hashtable _messages = new Hashtable();

		public MessageManager()
		{
			//nop
		}

		private void AddMessage(IMessage message)
		{
			if (_bFilter)
			{
				if (false == _messages.ContainsKey(message))
				{
					APEnvironmentAccess.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory, message);
				}
			}
			else
			{
				APEnvironmentAccess.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory, message);
			}

			// Messages are recorded even while the filter is off, so turning Filter on later also
			// suppresses repeats of messages added before that.
			if (false == _messages.ContainsKey(message))
			{
				_messages.Add(message, message);
			}
		}

		#region IVisuMessageManager Members

		public void Initialize(int iProjectHandle, Guid gdVisualObject)
		{
			_messageTemplates.Push(new IntegratedVisuMessageTemplate(iProjectHandle, gdVisualObject));
		}

		public void SetCurrentVisualization(IVisualisationIEC visualization)
		{
			if (visualization is IVisualisationIECCreateArgumentsAccess)
			{
				IVisualisationFactoryCreateArguments args = ((IVisualisationIECCreateArgumentsAccess)visualization).CreateArguments;
				_messageTemplates.Push(new IntegratedVisuMessageTemplate(args.VisuContainingProjectHandle, args.VisualObject));
			}
			else
			{
				// This error is tagged with whatever template is currently on top of the stack.
				AddError("visualization is no IVisualisationIECCreateArgumentsAccess instance", 0);
			}
		}

		public void RemoveCurrentVisualization()
		{
			// Popping when the stack is already empty is ignored rather than throwing.
			if (0 < _messageTemplates.Count)
			{
				_messageTemplates.Pop();
			}
		}

		public void AddError(string stErrMsg, long lSourcePosition)
		{
			// Stack.Peek throws InvalidOperationException when no template has been pushed.
			IntegratedVisuMessage error = IntegratedVisuMessage.CreateInstance(_messageTemplates.Peek(), lSourcePosition, stErrMsg, Severity.Error);
			AddMessage(error);
		}

		public void AddWarning(string stMsg, long lSourcePosition)
		{
			IntegratedVisuMessage warning = IntegratedVisuMessage.CreateInstance(_messageTemplates.Peek(), lSourcePosition, stMsg, Severity.Warning);
			AddMessage(warning);
		}

		public bool Filter
		{
			set { _bFilter = value; }
		}

		#endregion														
	}


	internal sealed class IntegratedVisuMessageTemplate
	{
		private int _iProjectHandle;
		private Guid _gdVisualObject = Guid.Empty;

		internal IntegratedVisuMessageTemplate(int iProjectHandle, Guid gdVisualObject)
		{
			_iProjectHandle = iProjectHandle;
			_gdVisualObject = gdVisualObject;
		}

		internal int ProjectHandle
		{
			get { return _iProjectHandle; }
		}

		internal Guid VisualObject
		{
			get { return _gdVisualObject; }
		}
	}

	internal sealed class IntegratedVisuMessage : IMessage
	{
		private string _stMsg;
		private Severity _sev;
		private long _lSourcePosition;
		private int _iProjectHandle;

		internal static IntegratedVisuMessage CreateInstance(IntegratedVisuMessageTemplate messageTemplate, long lSourcePosition, string stMsg, Severity sev)
		{
			IntegratedVisuMessage visuMsg = new IntegratedVisuMessage(stMsg, sev);
			visuMsg._lSourcePosition = lSourcePosition;			
			// The template's values are copied into the message, so later pushes and pops do not
			// change an existing message.
			visuMsg._gdVisualObject = messageTemplate.VisualObject;
			visuMsg._iProjectHandle = messageTemplate.ProjectHandle;
			return visuMsg;
		}

		private Guid _gdVisualObject = Guid.Empty;
		
		private IntegratedVisuMessage(string stMsg, Severity sev)
		{
			_stMsg = stMsg;
			_sev = sev;
		}

		/// <summary>
		/// Hashing and equality use ToString, which leaves out the project handle and object guid.
		/// For example, the same text, severity Error and position 5 from two visual objects
		/// compare equal.
		/// </summary>
		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (obj is IntegratedVisuMessage)
			{
				IntegratedVisuMessage vm = (IntegratedVisuMessage)obj;
				return ToString().Equals(vm.ToString());
			}
			return false;
		}

		public override string ToString()
		{
			return string.Format("{0}\t{1}\t{2}", _stMsg, _sev, _lSourcePosition);
		}

		#region IMessage Members

		public int ProjectHandle { get { return _iProjectHandle; } }

		public Guid ObjectGuid { get { return _gdVisualObject; } }

		public long Position { get { return _lSourcePosition; } }

		/// <summary>
		/// Offset and length are always zero, so a message points at a position but not at a span.
		/// </summary>
		public short PositionOffset { get { return 0; } }

		public short Length { get { return 0; } }

		public string Text { get { return _stMsg; } }

		public Severity Severity { get { return _sev; } }

		#endregion
	}
}
