/*
 * Applies one configuration setting, chosen by a tag word, to the renderer's state data; tags not
 * handled by the switch are ignored.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	[TypeGuid("{EB971679-7B38-4D67-B391-629B71563485}")]
	[StorageVersion("3.5.12.0")]
	public class SetConfigValueCommand : CommandBase
	{
		private ConfigTag _tag;
		private ushort _value;

		public SetConfigValueCommand()
		{}

		public SetConfigValueCommand(ReadHelper rh)
		{
			_tag = (ConfigTag)rh.ReadWord();
			_value = rh.ReadWord();
		}

		public override void Execute(System.Drawing.Graphics g, IVisualEditorRenderer rend)
		{
			switch(_tag)
			{
				case ConfigTag.FontSizeReduction:
					IVisuStateData2 d2 = rend.Data as IVisuStateData2;
					if(d2 != null)
					{
						// Only the flag is set here; _value plays no part for this tag.
						d2.AutoFontSizeReduction = true;
					}
					break;
				case ConfigTag.EncodingIsUtf8:
					// State data is created when absent, so the cast below has an object to work
					// on; Convert.ToBoolean maps 0 to false and any other value to true.
					if(rend.Data == null)
					{
						rend.Data = new VisuStateData();
					}
					((IVisuStateData3)rend.Data).Utf8Encoding = Convert.ToBoolean(_value);
					break;
				default: break;
			}
		}
	}
}
