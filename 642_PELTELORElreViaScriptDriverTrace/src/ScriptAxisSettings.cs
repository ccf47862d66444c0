/*
 * Exposes one set of axis settings to scripts through snake_case properties, without holding any
 * values itself. Each getter reads a fresh IAxisSettings2 from the IAxisSettingsContainer passed
 * in at creation. Each setter wraps its assignment in an action and hands it to the container's
 * ModifyAxisSettings, which decides which settings object is changed and how. The font sub-object
 * is created once and sends its own reads and writes back through this instance. Colors cross the
 * script boundary as long ARGB values, converted by FromColor and FromBigIntArgb.
 */
namespace PELTELOR.ElreVia.ScriptDriverTraceObject
{
	using System;
	using PELTELOR.ElreVia.ScriptEngine;
	using System.Drawing;
	using PELTELOR.ElreVia.TraceObject;
	using PELTELOR.ElreVia.ScriptDriverTraceObject.Utilities;

	public class ScriptAxisSettings
	{
		/// <summary>
		/// This container is the source and sink for every read and write; it, not this class,
		/// determines which underlying settings object is targeted.
		/// </summary>
		readonly IAxisSettingsContainer parentObject;
		readonly ScriptFontDesc ownFontDescription;

		private ScriptAxisSettings(IAxisSettingsContainer parentObject)
		{
			this.parentObject = parentObject;
			// Passing this lets the font wrapper reuse GetReadable and ModifyAxisSettings, so font
			// edits follow the same container path.
			this.ownFontDescription = ScriptFontDesc.CreateScriptFontDesc(this);
		}

		internal static ScriptAxisSettings CreateScriptAxisSettings(IAxisSettingsContainer parentObject)
		{
			return new ScriptAxisSettings(parentObject);
		}

		internal IAxisSettings2 GetReadable()
		{
			return this.parentObject.GetReadableAxisSettings();
		}

		internal void ModifyAxisSettings(Action<IAxisSettings2> modifier)
		{
			this.parentObject.ModifyAxisSettings(modifier);
		}


		/// <summary>
		/// Reads the source once, then copies the listed fields inside a single modifier, so the
		/// whole copy is one ModifyAxisSettings call rather than one call per field. A null source
		/// throws at the first line.
		/// </summary>
		public void copy_from(ScriptAxisSettings source)
		{
			IAxisSettings2 sourceReadable = source.GetReadable();
			this.ModifyAxisSettings(target =>
				{
					target.Mode = sourceReadable.Mode;
					target.MinVal = sourceReadable.MinVal;
					target.MaxVal = sourceReadable.MaxVal;
					target.Range = sourceReadable.Range;
					target.Description = sourceReadable.Description;
					target.Color = sourceReadable.Color;
					// Name and size are assigned onto the target's existing Font object one field
					// at a time; the Font object itself is not replaced.
					target.Font.Name = sourceReadable.Font.Name;
					target.Font.Size = sourceReadable.Font.Size;
					target.DrawGrid = sourceReadable.DrawGrid;
					target.GridColor = sourceReadable.GridColor;
					target.TickMarkFixedSpacing = sourceReadable.TickMarkFixedSpacing;
					target.TickMarkFixedDistance = sourceReadable.TickMarkFixedDistance;
					target.TickMarkFixedSubdivisions = sourceReadable.TickMarkFixedSubdivisions;
				});
		}

		/// <summary>
		/// Getters fetch the readable settings anew on each access, so they report the current
		/// state rather than a cached copy.
		/// </summary>
		public EAxisScaleMode mode
		{
			get
			{
				return this.GetReadable().Mode;
			}

			set
			{
				// Each setter issues its own ModifyAxisSettings call, so a script that sets three
				// properties produces three separate modifications, whereas copy_from batches its
				// fields into one.
				this.ModifyAxisSettings(a => a.Mode = value);
			}
		}

		public double min_val
		{
			get
			{
				return this.GetReadable().MinVal;
			}

			set
			{
				this.ModifyAxisSettings(a => a.MinVal = value);
			}
		}

		public double max_val
		{
			get
			{
				return this.GetReadable().MaxVal;
			}

			set
			{
				this.ModifyAxisSettings(a => a.MaxVal = value);
			}
		}

		public double range
		{
			get
			{
				return this.GetReadable().Range;
			}

			set
			{
				this.ModifyAxisSettings(a => a.Range = value);
			}
		}

		public bool draw_description
		{
			get
			{
				return this.GetReadable().DrawDescription;
			}

			set
			{
				this.ModifyAxisSettings(a => a.DrawDescription = value);
			}
		}

		public string description
		{
			get
			{
				return this.GetReadable().Description;
			}

			set
			{
				this.ModifyAxisSettings(a => a.Description = value);
			}
		}

		public long color
		{
			get
			{
				// FromColor turns the stored Color into the long value that scripts see.
				return this.GetReadable().Color.FromColor();
			}

			set
			{
				// Converted outside the modifier so the lambda captures the finished Color rather
				// than the raw long.
				var givenColor = value.FromBigIntArgb();

				this.ModifyAxisSettings(a => a.Color = givenColor);
			}
		}

		/// <summary>
		/// The same ScriptFontDesc is returned on every access; it holds no values itself, so it
		/// always reflects the current font.
		/// </summary>
		public ScriptFontDesc font
		{
			get
			{
				return this.ownFontDescription;
			}
		}

		public bool draw_grid
		{
			get
			{
				return this.GetReadable().DrawGrid;
			}

			set
			{
				this.ModifyAxisSettings(a => a.DrawGrid = value);
			}
		}

		public long grid_color
		{
			get
			{
				return this.GetReadable().GridColor.FromColor();
			}

			set
			{
				var givenColor = value.FromBigIntArgb();

				this.ModifyAxisSettings(a => a.GridColor = givenColor);
			}
		}

		public bool tickmark_fixed_spacing
		{
			get
			{
				return this.GetReadable().TickMarkFixedSpacing;
			}

			set
			{
				this.ModifyAxisSettings(a => a.TickMarkFixedSpacing = value);
			}
		}

		public double tickmark_fixed_distance
		{
			get
			{
				return this.GetReadable().TickMarkFixedDistance;
			}

			set
			{
				this.ModifyAxisSettings(a => a.TickMarkFixedDistance = value);
			}
		}

		public int tickmark_fixed_subdivisions
		{
			get
			{
				return this.GetReadable().TickMarkFixedSubdivisions;
			}

			set
			{
				this.ModifyAxisSettings(a => a.TickMarkFixedSubdivisions = value);
			}
		}
	}
}
