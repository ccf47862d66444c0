using System;
using System.Drawing;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ELREVIA.LadderEditor.Monitoring
{
	/// <summary>
	/// Represents a monitoring value placed on the graphical ladder editor element
	/// </summary>
	public class WatchBox
	{
		/// <summary>
		/// Fields stay null when the default constructor is used; painting and value handling then
		/// have nothing to work with.
		/// </summary>
		readonly ILadderPath _ladderPath;
		readonly PELTELOR.ElreVia.Core.LanguageModel.IVarRef _varRef;
		readonly PELTELOR.ElreVia.Core.Online.IOnlineVarRef _onlineVarRef;
		readonly IConverterToIEC _converter;
		MonitoringVariableParams _monParams;
		readonly OnlineState _onlineState;

		// force marker
		private const int flagwidth = 11;

		// width of a triangle that signs, that the monitoring value is shortened.
		private const int triangleWidth = 5;

		/// <summary>
		/// Default-Ctor.
		/// </summary>
		public WatchBox()
		{
		}

		public WatchBox(ILadderPath path,
						IVarRef varRef,
						OnlineState onlineState,
						MonitoringVariableParams wbParams)
		{
			_ladderPath = path ?? throw new ArgumentNullException("path");
			_varRef = varRef ?? throw new ArgumentNullException("varRef");
			_onlineState = onlineState;
			_monParams = wbParams;
		}


		/// <summary>
		/// Only this constructor sets the online reference and the converter, so live values can be
		/// read only from instances built through it.
		/// </summary>
		public WatchBox(ILadderPath path,
						IVarRef varRef,
						OnlineState onlineState,
						IOnlineVarRef onlineVarRef,
						DisplayMode displayMode,
						MonitoringVariableParams monParams)
			: this(path, varRef, onlineState, monParams)
		{
			_onlineVarRef = onlineVarRef ?? throw new ArgumentNullException("onlineVarRef");
			// The display mode is resolved against the variable first, so the converter matches
			// the variable's type rather than the requested mode alone.
			var effectiveDisplayMode = MonitoringHelper.GetEffectiveDisplayMode(displayMode, VarRef);
			_converter = MonitoringHelper.GetConverter(effectiveDisplayMode);
		}

		/// <summary>
		/// Returns the path to the LD element where this WatchBox belongs to.
		/// </summary>
		public ILadderPath Path { get { return _ladderPath; } }

		/// <summary>
		/// Returns the corresponding IOnlineVarRef.
		/// </summary>
		public IOnlineVarRef OnlineVarRef { get { return _onlineVarRef; } }

		/// <summary>
		/// Returns the corresponding VarRef.
		/// </summary>
		internal IVarRef VarRef { get { return _varRef; } }

		/// <summary>
		/// Marks the WatchBox as released. This needs, for example, when using flash mode, to remove some WatchBoxes 
		/// from the total WatchBox cluster, but without disposing it.
		/// </summary>
		public void Release()
		{
			// _monParams is a field passed by ref to the helper, so this flag survives later
			// refreshes only if the helper keeps it.
			_monParams.Released = true;
		}

		/// <summary>
		/// Returns true if this WatchBox is marked as released.
		/// </summary>
		/// <returns></returns>
		public bool IsReleased()
		{
			return _monParams.Released;
		}

		/// <summary>
		/// Returns true if the monitoring value is shortened, else false.
		/// </summary>
		public bool IsShortened()
		{
			return _monParams.MonitoringValueShortened;
		}

		/// <summary>
		/// Returns the full monitoring value as a string that was used to create the shortened monitoring value.
		/// </summary>
		/// <returns></returns>
		public string FullMonitoringValueHint()
		{
			return _monParams.FullMonitoringValueHint;
		}


		#region Painting

		/// <summary>
		/// rect must carry a value; it is read through .Value without a check, so passing null
		/// throws InvalidOperationException.
		/// </summary>
		public void Paint(Graphics gfx, RectangleF? rect, MonitoringPaintParams watchParams)
		{
			if (gfx == null)
			{
				throw new ArgumentNullException("gfx");
			}

			var sf = new StringFormat
			{
				Alignment = StringAlignment.Near,
				LineAlignment = watchParams.StringFormat.LineAlignment,
				FormatFlags = StringFormatFlags.NoWrap
			};

			// Refreshes _monParams in place; when no details are available nothing is drawn at
			// all, not even the flag.
			if (!MonitoringHelper.GetMonitoringDetails(VarRef,
													   OnlineVarRef,
													   _converter,
													   ref _monParams))
			{
				return;
			}

			var flagArea = new RectangleF(rect.Value.X, rect.Value.Y, flagwidth, rect.Value.Height);

			bool toPaintBoolTrue = false;
			// Bool detection runs before the prepared value is appended, so a bool with a prepared
			// value is still painted as a bool.
			var toPaintBool = MonitoringHelper.IsBoolMonValue(_monParams.MonitoringValue, out toPaintBoolTrue);
			bool toPaintFlag = _monParams.Forced || _monParams.Constant;
			// The flag takes flagwidth pixels only when forced or constant; otherwise the value
			// box starts at the left edge of the flag area.
			int flagDrawOffset = toPaintFlag ? flagwidth : 0;

			/* If a value was prepared, append it to the monitoring value so that
			 * both values are painted as one. 
			 */
			if (!string.IsNullOrEmpty(_monParams.PreparedValue))
			{
				// This changes the stored monitoring value; the next call to GetMonitoringDetails
				// is expected to replace it, otherwise the prepared text would pile up on each
				// paint.
				_monParams.MonitoringValue += _monParams.PreparedValue;
			}

			int shortenedWidth = 0;
			if (_monParams.MonitoringValueShortened || _monParams.PreparedValueShortened)
			{
				shortenedWidth = triangleWidth;
			}

			var size = gfx.MeasureString(_monParams.MonitoringValue,
										 watchParams.MonitoringFont,
										 -1,
										 sf);

			//add the triangle space in case of any shorted, which is "glued" to the monitoring value
			size.Width += shortenedWidth;
			var offset = new PointF(toPaintFlag ? flagArea.Right : flagArea.Left, flagArea.Y);

			// Centring applies only when there is room; a value wider than rect starts at the left
			// and overflows instead of being clipped.
			if (rect.Value.Width > (size.Width + flagDrawOffset))
			{
				//center MonValue +> center with forceMarker
				float offsetToMovCenter = (rect.Value.Width - (size.Width + flagDrawOffset)) / 2;
				// Value box and flag move by the same amount, so the flag stays glued to the left
				// of the value. Example: width 100, text 50, flag 11 gives a shift of 19.5.
				offset.X += offsetToMovCenter;
				flagArea.Offset(offsetToMovCenter, 0);

			}

			//draw the flag	-> F or C
			if (_monParams.Forced)
			{
				gfx.FillRectangle(Brushes.DarkRed, flagArea);
				gfx.DrawString("F", watchParams.MonitoringFont, Brushes.White, flagArea, watchParams.StringFormat);
			}
			else if (_monParams.Constant)
			{
				gfx.FillRectangle(Brushes.DarkGreen, flagArea);
				gfx.DrawString("C", watchParams.MonitoringFont, Brushes.White, flagArea, watchParams.StringFormat);
			}

			//Bool Types	
			if (toPaintBool)
			{
				var brush = toPaintBoolTrue ? watchParams.BoolTrueBrush : watchParams.BoolFalseBrush;
				gfx.FillRectangle(brush, offset.X, offset.Y, size.Width, rect.Value.Height);
				gfx.DrawString(_monParams.MonitoringValue,
							   watchParams.MonitoringFont,
							   Brushes.White,
							   offset,
						 sf);
				// Bool values never get the shortening triangle, even if the shortened flags are
				// set.
				return;
			}
			else //not bool, maybe shortened
			{
				//the background of the monvalue itself
				gfx.DrawRectangle(Pens.PeachPuff, offset.X, offset.Y, size.Width, rect.Value.Height);

				MaybePaintShorteningTriangle(gfx, rect, watchParams, offset, size, shortenedWidth);
				//gluing the text to the triangle
				gfx.DrawString(_monParams.MonitoringValue,
							   watchParams.MonitoringFont,
							   watchParams.TextBrush,
							   offset,
						 sf);
			}
		}

		/// <summary>
		/// Paints the triangle that indicates that the value is shortened for any not-bool values.
		/// </summary>
		void MaybePaintShorteningTriangle(Graphics gfx,
										  RectangleF? rect,
										  MonitoringPaintParams watchParams,
										  PointF boxStartPoint,
										  SizeF calculatedTextSize,
										  int shortendedSymbolWidth)
		{
			// The triangle is placed relative to the end of the measured text plus its own width,
			// so it sits inside the trailing space added to size.Width. Example: start 20, width
			// 55, symbol 5 gives an area starting at 65, and the tip at 65+11-6+4 = 74.
			if (shortendedSymbolWidth > 0)
			{
				//shortening marker:
				var triangleArea = new RectangleF(boxStartPoint.X + calculatedTextSize.Width - shortendedSymbolWidth * 2, rect.Value.Y, flagwidth, rect.Value.Height);
				PointF[] points = new PointF[3];
				float centerY = triangleArea.Top + triangleArea.Height / 2;
				float startX = triangleArea.Right - 6;
				float startY = centerY - 4;
				float startY2 = centerY + 4;
				float endX = startX + 4;

				points[0].X = startX;
				points[0].Y = startY;
				points[1].X = endX;
				points[1].Y = centerY;
				points[2].X = startX;
				points[2].Y = startY2;

				gfx.FillPolygon(watchParams.BackgroundBrushDark, points);
			}

		}

		/// <summary>
		/// Paints only a true boolean; returns false for unavailable, non-bool or false values so
		/// the caller can draw its default look.
		/// </summary>
		public bool PaintEnEno(Graphics gfx, RectangleF? rect, MonitoringPaintParams watchParams, string text)
		{
			if (gfx == null)
			{
				throw new ArgumentNullException("gfx");
			}

			if (!MonitoringHelper.GetMonitoringDetails(VarRef,
													   OnlineVarRef,
													   _converter,
													   ref _monParams))
			{
				return false;
			}

			bool toPaintBoolTrue = false;
			bool toPaintBool = MonitoringHelper.IsBoolMonValue(_monParams.MonitoringValue, out toPaintBoolTrue);

			if (toPaintBool == false || toPaintBoolTrue == false)
			{
				return false; //en/eno defaults to false, so paint nothing if the value is not true
			}

			Brush brush = watchParams.BoolTrueBrush; //en/eno is always true or nothing!

			gfx.FillRectangle(brush, rect.Value.X, rect.Value.Y, rect.Value.Width, rect.Value.Height);
			gfx.DrawString(text, watchParams.MonitoringFont, Brushes.White, rect.Value, watchParams.StringFormat);

			return true;
		}

		/// <summary>
		/// Returns the monitored boolean value, if available.
		/// </summary>
		/// <param name="value"></param>
		/// <returns>False if monitoring value is not available, or not a boolean value</returns>
		internal bool GetBooleanMonitoringValue(out bool? value)
		{
			// Any exception from reading the value is swallowed and reported as not available.
			value = null;
			try
			{
				if (!MonitoringHelper.GetMonitoringDetails(VarRef,
														   OnlineVarRef,
														   _converter,
														   ref _monParams))
				{
					return false;
				}

				bool toPaintBoolTrue = false;
				bool toPaintBool = MonitoringHelper.IsBoolMonValue(_monParams.MonitoringValue, out toPaintBoolTrue);
				if (toPaintBool)
				{
					value = toPaintBoolTrue;
					return true;
				}

			}
			catch
			{
				return false;
			}

			return false;
		}
		#endregion //painting


		#region values handling
		/// <summary>
		/// Prepares the value from the user input and makes related checks.
		/// </summary>
		public void PrepareValue()
		{
			// Constants, complex addresses, invalid states and enum constants are rejected here;
			// some of these show a message to the user.
			if (!PreparedValues_CheckPreconditions(_varRef, _onlineVarRef))
			{
				return;
			}

			//users input for a bool variable
			if (PreparedValues_BoolLike(_onlineVarRef))
			{
				return;
			}

			//users input for something that isnt a bool
			PreparedValues_Others(_onlineVarRef);

		}

		private bool PreparedValues_CheckPreconditions(IVarRef varRef, IOnlineVarRef onlineVarRef)
		{
			if (varRef == null)
			{
				return false;
			}

			// Variable sectors not yet supported
			if ((varRef.AddressInfo) is IComplexAddressInfo)
			{
				return false;
			}

			// Checked before the online reference, so constants are rejected even without an
			// online connection.
			if (varRef.GetFlag(VarRefFlag.IsConstant))
			{
				APEnvironment.MessageService.Error(Resource.Error_CouldNotPrepareOrForceConstants, "LD_Monitoring_CouldNotPrepareOrForceConstants");
				return false;
			}

			if (onlineVarRef == null || onlineVarRef.Expression == null || onlineVarRef.Expression.Type == null)
			{
				return false;
			}

			//check if enumeration, Get right Enum-Member-String (or at least try ;))
			if (onlineVarRef.Expression.Type.Class == (TypeClass)XTypeClass.Enumeration)
			{
				var av1 = onlineVarRef as IOnlineVarRef6;
				if (av1 != null)
				{
					IMonitoringExpression av2 = av1.GetMonitoringExpression();

					if (av2 != null && av2.VarRef != null)
					{
						if (av2.VarRef.ConstantValue != null)
						{
							APEnvironment.MessageService.Information(Resource.Error_CouldNotForceEnum, "LD_Monitoring_CouldNotForceEnum");
							return false;
						}
					}
				}
			}

			if (onlineVarRef.State != VarRefState.Normal)
			{
				APEnvironment.MessageService.Information(Resource.Error_CouldNotForceInvalid, "LD_Monitoring_CouldNotForceInvalid");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Check the preparedvalues for boollikes..
		/// </summary>
		/// <param name="onlineVarRef"></param>
		/// <returns></returns>
		private bool PreparedValues_BoolLike(IOnlineVarRef onlineVarRef)
		{
			// Bool and Bit are both handled as toggles; any other class falls through to the value
			// dialog.
			if (onlineVarRef.Expression.Type.Class != TypeClass.Bool && onlineVarRef.Expression.Type.Class != TypeClass.Bit)
			{
				return false;
			}

			// A forced bool goes through the dialog instead of toggling, so the user can change or
			// release the force.
			if (onlineVarRef.Forced)
			{
				//force
				var changeForceValueService = APEnvironment.CreateChangeForceValueService();
				object optionalPrepVal = onlineVarRef.PreparedValue;
				// The prepared value is written back only when the dialog is confirmed.
				if (ChangeForceValueServiceInvoke(changeForceValueService, onlineVarRef.Expression.ToString(), onlineVarRef.Expression.Type, onlineVarRef.Value.ToString(), ref optionalPrepVal, onlineVarRef.Forced, _onlineState.OnlineApplication))
				{
					onlineVarRef.PreparedValue = optionalPrepVal;
				}
			}
			else //not forced
			{
				PreparedValues_BoolLikeNotForced(onlineVarRef);
			}

			return true;
		}

		/// <summary>
		/// Handle unforced bools
		/// </summary>
		/// <param name="onlineVarRef"></param>
		private void PreparedValues_BoolLikeNotForced(IOnlineVarRef onlineVarRef)
		{
			//bool -> not forced
			bool curval = (bool)onlineVarRef.Value;
			// Unforce markers and non-bool prepared values count as "nothing prepared", so the
			// toggle restarts from the current value.
			bool? wval = null;
			if (onlineVarRef.PreparedValue != null)
			{
				if (onlineVarRef.PreparedValue != PreparedValues.Unforce && onlineVarRef.PreparedValue != PreparedValues.UnforceAndRestore)
				{
					object oval = onlineVarRef.PreparedValue;
					if (oval is bool bval)
					{
						wval = bval;
					}
				}
			}

			// Cycles none, then the opposite of the current value, then the current value, then
			// none again. Example: current true gives none→false→true→none.
			if (curval)
			{
				//invert
				if (!wval.HasValue)
				{
					wval = false;
				}
				else
				{
					if (wval.Value)
					{
						wval = null;
					}
					else
					{
						wval = true;
					}
				}
			}
			else
			{
				if (!wval.HasValue)
				{
					wval = true;
				}
				else
				{
					if (wval.Value)
					{
						wval = false;
					}
					else
					{
						wval = null;
					}
				}
			}

			onlineVarRef.PreparedValue = wval;
		}

		/// <summary>
		/// Assign some values fo the onlineVarRef
		/// </summary>
		/// <param name="onlineVarRef"></param>
		private void PreparedValues_Others(IOnlineVarRef onlineVarRef)
		{
			//prepared, but allowed to change afterwards
			var changeForceValueService = APEnvironment.CreateChangeForceValueService();
			object optionalPrepVal = onlineVarRef.PreparedValue;


			//If a type conversion error occures a new dialog should open to ensure the input of a new correct value.
			while (ChangeForceValueServiceInvoke(changeForceValueService,
				 onlineVarRef.Expression.ToString(),
				 onlineVarRef.Expression.Type,
				 onlineVarRef.Value.ToString(),
				 ref optionalPrepVal,
				 onlineVarRef.Forced,
				 _onlineState.OnlineApplication))
			{
				try
				{
					// The setter can throw on a value of the wrong type; the catch then asks again
					// through the dialog.
					onlineVarRef.PreparedValue = optionalPrepVal;
				}
				catch
				{
					var message = string.Format(Resource.Error_WrongValueType_0, onlineVarRef.Expression.Type);
					APEnvironment.MessageService.Error(message, "LD_Monitoring_WrongValueType");
					continue;
				}
				break;
			}
		}

		/// <summary>
		/// Helper method to call IChangeForceValueService2 if available, otherwise IChangeForceValueService.
		/// </summary>
		/// <param name="cfs">The service to invoke</param>
		/// <param name="stExpression"><see cref="IChangeForceValueService.Invoke"/></param>
		/// <param name="cType"><see cref="IChangeForceValueService.Invoke"/></param>
		/// <param name="stCurrentValue"><see cref="IChangeForceValueService.Invoke"/></param>
		/// <param name="oPreparedValue"><see cref="IChangeForceValueService.Invoke"/></param>
		/// <param name="bForced"><see cref="IChangeForceValueService.Invoke"/></param>
		/// <param name="application"><see cref="IChangeForceValueService2.Invoke"/></param>
		/// <returns><see cref="IChangeForceValueService.Invoke"/></returns>
		private static bool ChangeForceValueServiceInvoke(IChangeForceValueService cfs, string stExpression, ICompiledType cType, string stCurrentValue, ref object oPreparedValue, bool bForced, Guid application)
		{
			// The newer service interface takes the compiled type and the application id; the
			// older one gets only the type's text.
			var cfs2 = cfs as IChangeForceValueService2;
			if (cfs2 != null)
			{
				return cfs2.Invoke(stExpression, cType, stCurrentValue, ref oPreparedValue, bForced, application);
			}
			else
			{
				return cfs.Invoke(stExpression, cType.ToString(), stCurrentValue, ref oPreparedValue, bForced);
			}
		}
		#endregion
	}
}
