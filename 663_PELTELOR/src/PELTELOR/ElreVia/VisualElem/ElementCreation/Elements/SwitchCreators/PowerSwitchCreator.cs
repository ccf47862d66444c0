namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.SwitchCreators
{
	/// <summary>
	/// Each switch creator only fixes the switch type in its constructor; everything else comes
	/// from SwitchCreator.
	/// </summary>
	internal sealed class PowerSwitchCreator : SwitchCreator
	{
		public PowerSwitchCreator()
		{
			SwitchType = VisuEnumSwitchType.VST_POWERSWITCH;
		}
	}

	internal sealed class RockerSwitchCreator : SwitchCreator
	{
		public RockerSwitchCreator()
		{
			SwitchType = VisuEnumSwitchType.VST_ROCKERSWITCH;
		}
	}

	internal sealed class PushSwitchLedCreator : SwitchCreator
	{
		public PushSwitchLedCreator()
		{
			SwitchType = VisuEnumSwitchType.VST_PUSHSWITCH_LED;
		}
	}

	internal sealed class PushSwitchCreator : SwitchCreator
	{
		public PushSwitchCreator()
		{
			SwitchType = VisuEnumSwitchType.VST_PUSHSWITCH;
		}
	}

	internal sealed class DipSwitchCreator : SwitchCreator
	{
		public DipSwitchCreator()
		{
			SwitchType = VisuEnumSwitchType.VST_DIPSWITCH;
		}
	}
}
