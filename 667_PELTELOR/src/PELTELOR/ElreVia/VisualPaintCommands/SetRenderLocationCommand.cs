/*
 * Records in the renderer's shared state whether the drawing that follows targets the default
 * surface or the LED overlay. It creates that state on the renderer if none exists yet.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	[TypeGuid("{D82C9BF2-BF28-4687-B0AC-5C6F546FB189}")]
	[StorageVersion("3.3.0.0")]
	public class SetRenderLocationCommand : CommandBase
	{
		private enum Locations
		{
			Default,
			LedOverlay,
		}
		
		private RenderLocation _rendLoc;

		public SetRenderLocationCommand()
		{
			
		}
		
		public SetRenderLocationCommand(ReadHelper rh)
		{
			// Only the value 1 selects LedOverlay. Every other value falls back to Default.
			if (rh.ReadWord() == (int)Locations.LedOverlay) {
				_rendLoc = RenderLocation.LedOverlay;
			} else {
				_rendLoc = RenderLocation.Default;
			}
		}

		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			IVisuStateData visuStateData = null;
			if (rend.Data != null) {
				visuStateData = rend.Data;
			} else {
				// The new state is attached to the renderer, so later commands see the same
				// object.
				visuStateData = new VisuStateData();
				rend.Data = visuStateData;
			}
			
			Debug.Assert(visuStateData != null);
			visuStateData.RenderLocation = _rendLoc;
		}
		
		public override string ToString()
		{
			return String.Format("SetRenderLocationCommand: {0}", _rendLoc);
		}
	}
}
