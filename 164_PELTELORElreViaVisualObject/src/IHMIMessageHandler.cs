/*
 * Receives messages one at a time through HandleMessage, with separate Start and End calls.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHMIMessageHandler
	{
		void Start();
		void HandleMessage(IMessage msg);
		void End();
	}
}
