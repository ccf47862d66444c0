using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace PELTELOR.ELREVIA.LadderEditor.Monitoring
{
	/// <summary>
	/// Represents a monitoring line going anywhere from one WatchBox towards another
	/// </summary>
	public class WatchLine
	{
		readonly ILadderPath _ladderPath;
		readonly IVarRef _varRef;
		readonly IOnlineVarRef _onlineVarRef;
		MonitoringVariableParams _monParams;
		readonly IConverterToIEC _converter;
		GraphicsPath _totalPath;
		/// <summary>
		/// Each end area is a 2×2 square centred on a path end, so a following path must start
		/// within one unit of it.
		/// </summary>
		private const int PATH_END_TOLERANCE = 1;
		bool _isActive;

		/// <summary>
		/// Holds the start rect and every path end reached, and is used for hit testing of the
		/// monitored line.
		/// </summary>
		private readonly List<RectangleF> _endAreas = new List<RectangleF>(); //end areas of each path (longest possible path, path might split for parallel elements)
		readonly List<RectangleF> _parallelEndAreas = new List<RectangleF>();
		readonly List<RectangleF> _parallelStartAreas = new List<RectangleF>();

		public WatchLine(ILadderPath path,
						IVarRef varRef,
						MonitoringVariableParams wbParams)
		{
			_ladderPath = path ?? throw new ArgumentNullException("path");
			_varRef = varRef ?? throw new ArgumentNullException("varRef");
			_monParams = wbParams;
		}

		public WatchLine(ILadderPath path,
						IVarRef varRef,
						IOnlineVarRef onlineVarRef,
						MonitoringVariableParams monParams,
						DisplayMode displayMode)
		{
			_ladderPath = path ?? throw new ArgumentNullException("path");
			_varRef = varRef ?? throw new ArgumentNullException("varRef");
			_onlineVarRef = onlineVarRef ?? throw new ArgumentNullException("onlineVarRef");
			_monParams = monParams;
			var effectiveDisplayMode = MonitoringHelper.GetEffectiveDisplayMode(displayMode, VarRef);
			_converter = MonitoringHelper.GetConverter(effectiveDisplayMode);
		}

		public void Activate(RectangleF startRect, bool forceReinit)
		{
			// Without forceReinit, an active line keeps its collected path and only resumes
			// monitoring.
			if (!_isActive || forceReinit)
			{
				_totalPath = new GraphicsPath();
				_endAreas.Clear();
				_parallelEndAreas.Clear();
				_parallelStartAreas.Clear();
				CurrentEndArea = startRect;
				_endAreas.Add(CurrentEndArea);
			}

			OnlineVarRef?.ResumeMonitoring();
			_isActive = true;
		}

		public void Suspend(bool skipOnlineVarRef)
		{
			if (!skipOnlineVarRef)
			{
				OnlineVarRef?.SuspendMonitoring();
			}

			CurrentEndArea = RectangleF.Empty;
			// The disposed path is not set to null; Activate must rebuild it before any painting
			// or path registration.
			_totalPath?.Dispose();
			_parallelEndAreas.Clear();
			_parallelStartAreas.Clear();
			_endAreas.Clear();
			_isActive = false;
		}

		RectangleF CurrentEndArea
		{
			get;
			set;
		}

		internal bool IsPartOfMonitoredLine(PointF pointToCheck)
		{
			if (_endAreas.Any(area => area.Contains(pointToCheck)))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the path to the LD element where this LD element belongs to.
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
		/// "Remembers" a GraphicsPath-Object (from a renderer) that begins at the
		/// end location of another path or directly at the EndRect of this WatchLine.
		/// If it is a new path, it is added to the total path.
		/// </summary>
		/// <param name="path"></param>
		internal void RegisterPathIfNew(GraphicsPath path, bool isParallel)
		{
			// The first point is read before the activity check, so an empty path throws even on
			// an inactive line.
			var firstPoint = path.PathPoints[0];
			if (!_isActive)
			{
				return;
			}

			// Every start point of a parallel path is recorded once, so later paths that begin
			// there are chained as branches.
			if (isParallel && !_parallelStartAreas.Any(x => x.Contains(firstPoint)))
			{
				_parallelStartAreas.Add(new RectangleF(firstPoint.X - PATH_END_TOLERANCE, firstPoint.Y - PATH_END_TOLERANCE, 2, 2));
			}
			// Only a path starting at the current end extends the main line, and it moves the
			// current end forward.
			if (CurrentEndArea.Contains(firstPoint))
			{
				var newEndPoint = path.PathPoints[path.PointCount - 1];
				_totalPath.AddPath(path, false);

				CurrentEndArea = new RectangleF(newEndPoint.X - PATH_END_TOLERANCE, newEndPoint.Y - PATH_END_TOLERANCE, 2, 2);
				_endAreas.Add(CurrentEndArea);
			}

			// Runs even after the main-line match, so one path can be added to _totalPath more
			// than once.
			HandleParelells(path, firstPoint);
		}

		private void HandleParelells(GraphicsPath path, PointF firstPoint)
		{
			for (int i = 0; i < _parallelStartAreas.Count; i++)
			{
				var parallelStartRect = _parallelStartAreas[i];
				if (parallelStartRect.Contains(firstPoint))
				{
					var newEndPoint = path.PathPoints[path.PointCount - 1];
					_totalPath.AddPath(path, false);

					var newRectangle = new RectangleF(newEndPoint.X - PATH_END_TOLERANCE, newEndPoint.Y - PATH_END_TOLERANCE, 2, 2);
					_endAreas.Add(newRectangle);
					_parallelEndAreas.Add(newRectangle); //add a new area that might lead to the next block
				}
			}

			// Branch ends are replaced in place, so each branch follows its own chain across
			// multiple parallel elements.
			for (int i = 0; i < _parallelEndAreas.Count; i++) //check for parallel end areas that are not the "main" end area, 
															  //needs to be done for multi parallel elements
			{
				var currentParallelEndRect = _parallelEndAreas[i];
				if (currentParallelEndRect.Contains(firstPoint))
				{
					var newEndPoint = path.PathPoints[path.PointCount - 1];
					_totalPath.AddPath(path, false);

					var newArea = new RectangleF(newEndPoint.X - PATH_END_TOLERANCE, newEndPoint.Y - PATH_END_TOLERANCE, 2, 2);
					_endAreas.Add(newArea);
					_parallelEndAreas[i] = newArea;
				}
			}
		}

		/// <summary>
		/// Paints the monitoring line.
		/// </summary>
		public bool PaintMonitoringLine(Graphics gfx, MonitoringPaintParams watchParams)
		{
			if (gfx == null)
			{
				throw new ArgumentNullException("gfx");
			}

			if (!_isActive)
			{
				return false;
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

			// Non-bool values give no line colour, so the caller keeps the default drawing.
			if (!toPaintBool)
			{
				return false; //only paint boolean monitoring lines
			}

			Pen pen = toPaintBoolTrue ? watchParams.BoolTruePen : watchParams.BoolFalsePen;
			gfx.DrawPath(pen, _totalPath);
			return true;
		}
	}
}
