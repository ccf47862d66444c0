/*
 * Supplies a plain render-state object for painting outside a live editor. Automatic font size
 * reduction starts off, the render location starts as File, and Tag starts null. Each property
 * only stores and returns its own backing field, so callers can change any of them at any time
 * without side effects.
 */
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.MessageService;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.OfflinePainting
{
	internal class VisuStateDataOffline : IVisuStateData2
	{
		private bool _bAutoFontSizeReduction=false;
		private RenderLocation _RenderLocation=RenderLocation.File;

        private object _Tag = null;

		#region IVisuStateData2 Members
		public VisuStateDataOffline()
		{
		}

		public bool AutoFontSizeReduction
		{
			get
			{
				return this._bAutoFontSizeReduction;
			}
			set
			{
				this._bAutoFontSizeReduction = value;
			}
		}

		public RenderLocation RenderLocation
		{
			get
			{
				return this._RenderLocation;
			}
			set
			{
				this._RenderLocation = value;
			}
		}

		#endregion

        #region IVisuStateData Members

        public object Tag
        {
            get
            {
                return _Tag;
            }
            set
            {
                _Tag = value;
            }
        }

        #endregion
    }
}
