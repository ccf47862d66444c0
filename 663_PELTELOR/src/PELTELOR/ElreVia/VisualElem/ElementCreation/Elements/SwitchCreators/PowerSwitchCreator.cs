/*
 * Five sealed switch creators that differ only in the switch type each constructor sets on the
 * shared SwitchCreator base; all other behaviour is inherited.
 */
namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.SwitchCreators
{
	internal sealed class PowerSwitchCreator : SwitchCreator
	{
		/// <summary>
		/// Setting the type in the constructor means it is in place before any caller assigns other
		/// properties.
		/// </summary>
		public PowerSwitchCreator()
		{
			SwitchType = VisuEnumSwitchType.PowerSwitch;
		}
	}

	internal sealed class RockerSwitchCreator : SwitchCreator
	{
		public RockerSwitchCreator()
		{
			SwitchType = VisuEnumSwitchType.RockerSwitch;
		}
	}

	internal sealed class PushSwitchLedCreator : SwitchCreator
	{
		public PushSwitchLedCreator()
		{
			SwitchType = VisuEnumSwitchType.PushSwitchLed;
		}
	}

	internal sealed class PushSwitchCreator : SwitchCreator
	{
		public PushSwitchCreator()
		{
			SwitchType = VisuEnumSwitchType.PushSwitch;
		}
	}

	internal sealed class DipSwitchCreator : SwitchCreator
	{
		public DipSwitchCreator()
		{
			SwitchType = VisuEnumSwitchType.DipSwitch;
		}
	}
}
