/*
 * Describes the drawing area of a trace: the background color as ARGB and as a named style color,
 * whether and how the background is drawn, extra Y axes, and per-variable display entries.
 * DrawBackground and the older UseBgColor flag overlap. After loading, AfterDeserialize derives
 * DrawBackground from UseBgColor if it is still Unknown. Additional axes are kept in an untyped
 * ArrayList and handed out as a fresh array copy. Variable settings are replaced as a whole
 * through RefreshVariableSettings.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;


using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.Utilities;
using System.Collections;

namespace PELTELOR.ElreVia.VisualElem.Trace.Objects
{
	[TypeGuid("{AD62E4A1-2E50-4264-800D-096CB544B9D0}"), StorageVersion("3.5.1.0")]
	public sealed class DiagramSettings : GenericObject2, IDiagramSettings5
	{
		[DefaultDuplication(DuplicationMethod.CloneReference), DefaultSerialization("Color"), StorageVersion("3.5.1.0")]
		private int _iColor;
		[DefaultDuplication(DuplicationMethod.CreateClone), DefaultSerialization("StyleColor"), StorageVersion("3.5.3.0"), StorageDefaultValue(null)]
		private INamedStyleColor _styleColor;
		[DefaultSerialization("UseBgColor"), StorageVersion("3.5.2.0"), StorageIgnorable]
		[DefaultDuplication(DuplicationMethod.CloneReference)]
		private bool _bUseBgColor = true;

        [DefaultSerialization("AdditionalYAxes"), StorageVersion("3.5.7.0"), StorageIgnorable]
		[DefaultDuplication(DuplicationMethod.CreateClone)]
		private ArrayList _additionalYAxes = new ArrayList();

		[DefaultDuplication(DuplicationMethod.CloneReference), DefaultSerialization("DrawBackground"), StorageVersion("3.5.7.0"), StorageDefaultValue(EDiagramBackground.Unknown)]
		private EDiagramBackground _eDiagramBackground = EDiagramBackground.Unknown;

        [DefaultSerialization("VariableSettings"), StorageVersion("3.5.12.0"), StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.CreateClone)]
        List<ITrendVariableDisplayInfo> _variableSettings = null;

		public DiagramSettings()
		{
		}

        /// <summary>
        /// After deserialize
        /// </summary>
        public override void AfterDeserialize()
        {
            // Base processing runs first, so the fields are loaded before the background mode is
            // derived from them.
            base.AfterDeserialize();

			if (EDiagramBackground.Unknown == this._eDiagramBackground)
			{ 
				// A UseBgColor of true yields PlainColor, and false yields TransparentBackground.
				// Any mode other than Unknown is left as it is.
				this._eDiagramBackground = this._bUseBgColor?EDiagramBackground.PlainColor:EDiagramBackground.TransparentBackground;
			}
        }

		/// <summary>
		/// This sets only the color and the flag. The style color stays null and the background
		/// mode stays Unknown.
		/// </summary>
		internal DiagramSettings(System.Drawing.Color color, bool bUseBgColor)
		{
			this._iColor = color.ToArgb();
			this._bUseBgColor = bUseBgColor;
		}
		#region IDiagramSettings Member

		public System.Drawing.Color BgColor
		{
			set { this._iColor = value.ToArgb(); }
			get { return System.Drawing.Color.FromArgb(this._iColor); }
		}

		public bool UseBgColor
		{
			set { this._bUseBgColor = value; }
			get { return this._bUseBgColor; }
		}

		#endregion

		#region IDiagramSettings4 Member

		public INamedStyleColor BgStyleColor
		{
			set { this._styleColor = value; }
			get { return this._styleColor; }
		}

		#endregion

        #region IDiagramSettings5 Member

        public IAxisSettings[] AdditionalYAxes
        {
            get
            {
                // Each read builds a new array, so replacing entries in it does not change the
                // stored list, although the axis objects themselves are shared.
                IAxisSettings[] result = new IAxisSettings[this._additionalYAxes.Count];
                for(int i=0;i<this._additionalYAxes.Count;i++)
				{
                    result[i] = (IAxisSettings)this._additionalYAxes[i];
				}
                return result;
            }

            set
            {
                // Clearing first makes each assignment a full replacement. A null value leaves the
                // list empty rather than null.
                this._additionalYAxes.Clear();
                if (null != value)
                {
					this._additionalYAxes.AddRange(value);                
                }
            }
        }

        #endregion

		#region IDiagramSettings5 Mitglied

		public EDiagramBackground DrawBackground
		{
			get
			{
				return this._eDiagramBackground;
			}
			set
			{
				this._eDiagramBackground = value;
			}
		}

        #endregion

        #region IDiagramSettings5 Mitglied

        public System.Collections.Generic.IList<ITrendVariableDisplayInfo> VariableSettings
        {
            get
            {
                // Without stored settings, a new empty list is returned but not kept, so items
                // added to it are lost. Once settings exist, the stored list itself is returned,
                // and changes made to it persist.
                if (null == this._variableSettings)
                    return new List<ITrendVariableDisplayInfo>();

                return this._variableSettings;
            }
        }

        public void RefreshVariableSettings(System.Collections.Generic.IList<ITrendVariableDisplayInfo> RefreshVariableSettings)
        {
            // The given entries are copied into a new list, so later changes to the caller's list
            // have no effect here, although the entries themselves are shared. A null argument
            // makes the List constructor throw ArgumentNullException.
            this._variableSettings = new List<ITrendVariableDisplayInfo>(RefreshVariableSettings);
        }

        #endregion

        #region static-functions
        internal static DiagramSettings CreateDefault()
        {
			DiagramSettings a = new DiagramSettings(System.Drawing.Color.White, true);
			a.BgStyleColor = new NamedStyleColor(System.Drawing.Color.White,System.Drawing.Color.White.Name);
			// This mode is not Unknown, so AfterDeserialize leaves it unchanged instead of mapping
			// it from UseBgColor.
			a.DrawBackground = EDiagramBackground.UseGlobalSettings;
			return a;
        }
        #endregion
    }
}
