using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor.Frameselection;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The frame resize (in no fragment; written from its callers: the frame resize command of CommonActions and the
	/// frame selection dialog of a frame just added): a frame takes the size at which its (first) referenced
	/// visualization is painted unscaled, as the frame painter maps it (the visualization's size, the frame border's
	/// correction of the transformation and the element's caption and control borders).
	/// </summary>
	public partial class VisualEditor
	{
		/// <summary>The frame resize command is possible offline, with at least one frame (no tab control) selected.</summary>
		internal bool IsFrameResizeCommandsEnabledState()
		{
			return SelectedResizableFrames().Count > 0;
		}

		/// <summary>Resizes each selected frame to its first referenced visualization, as one undoable step.</summary>
		internal void ExecuteFrameResizeCommand()
		{
			List<IVisualElem> frames = SelectedResizableFrames();
			if (frames.Count == 0 || GetObjectToModify() == null)
				return;

			List<IUndoableAction> actions = new List<IUndoableAction>();
			foreach (IVisualElem frame in frames)
			{
				string[] visualizations = frame.FrameInformation.ContainedVisualizations;
				if (visualizations != null && visualizations.Length > 0)
					ResizeFrameToVisualization(frame, visualizations[0], actions);
			}
			PerformUndoActions(actions, false);
			UpdatePropertyView();
			Invalidate();
		}

		/// <summary>
		/// After the visualizations of a frame just added were chosen: the frame takes the size of the first chosen one
		/// (painted at scale 1, so its scaling needs no update).
		/// </summary>
		private void PerformResizeOfFrameAndUpdateScalingValue(FrameSelectionEditor dlg, IVisualElem6 frame)
		{
			IVisualFrameReference first = dlg.SelectedVisualizations.FirstOrDefault();
			if (first == null)
				return;
			List<IUndoableAction> actions = new List<IUndoableAction>();
			ResizeFrameToVisualization(frame, first.ReferencedVisualization, actions);
			PerformUndoActions(actions, false);
		}

		private List<IVisualElem> SelectedResizableFrames()
		{
			List<IVisualElem> frames = new List<IVisualElem>();
			if (IsOnline() || CurrentVisualElemList == null)
				return frames;
			foreach (IVisualElem elem in CurrentVisualElemList.SelectedElements)
			{
				if (elem.IsFrame && elem.FrameInformation != null && !elem.TypeName.Equals("VisuFbTabControl"))
					frames.Add(elem);
			}
			return frames;
		}

		/// <summary>
		/// Sets the frame's size (its top left corner stays) so that the visualization is painted in it at scale 1;
		/// adds the undo action when the size changed. A visualization that is not found leaves the frame.
		/// </summary>
		private void ResizeFrameToVisualization(IVisualElem frame, string stVisualization, List<IUndoableAction> actions)
		{
			IVisualObject vo = FindReferencedVisualObject(stVisualization);
			if (vo == null)
				return;

			ScaledElementProperties prop = _offlineRenderer.ScaledElementPropertiesCache[frame];
			Rectangle rFrame = new Rectangle();
			frame.GetRect(ref rFrame, true, true);
			Rectangle rContent = new ScaledPainter.ScalingInfo(frame, prop).ElementRectangle;
			IVisualObject8 vo8 = vo as IVisualObject8;
			int nCorrection = GetFrameCorrectionSize(prop, vo8 != null && vo8.EffectiveVisuSizeAlgorithmVersion == 0);

			Size szNew = new Size(vo.Size.Width + nCorrection + rFrame.Width - rContent.Width,
				vo.Size.Height + nCorrection + rFrame.Height - rContent.Height);
			if (szNew == rFrame.Size)
				return;

			IVisualElemUndoRedo undoRedo = frame as IVisualElemUndoRedo;
			object positionBefore = undoRedo != null ? undoRedo.CreatePositionInfoObject() : null;
			frame.SetRect(rFrame.X, rFrame.Y, szNew.Width, szNew.Height);
			frame.UpdateChanges();
			InvalidateCachedPaintCommands(frame);
			if (positionBefore != null)
				actions.Add(new ModifyVisualElemPositionAction(this, FindElementId(frame), positionBefore, undoRedo.CreatePositionInfoObject()));
		}

		/// <summary>The visual object of a visualization a frame references by name; null when it is not found.</summary>
		private IVisualObject FindReferencedVisualObject(string stVisualization)
		{
			int nVisuProjectHandle;
			Guid gdVisu;
			if (string.IsNullOrEmpty(stVisualization) || !APEnvironment.CreateVisualizationAlgorithmHelper().FindVisualization(
					stVisualization, _metaObject.ProjectHandle, _metaObject.ParentObjectGuid, out nVisuProjectHandle, out gdVisu))
				return null;
			return APEnvironment.ObjectMgr.GetObjectToRead(nVisuProjectHandle, gdVisu).Object as IVisualObject;
		}

		/// <summary>
		/// After the visualizations of a tab control just added were chosen (it keeps its size): when one of them is
		/// larger than the tab control's content, its scaling (ISOTROPIC_TYPE) becomes isotropic, so that each is shown
		/// whole with its proportions; as one undo step.
		/// </summary>
		private void CheckForUpdateOfScalingValue(FrameSelectionEditor dlg, IVisualElem6 tabControl)
		{
			Rectangle rContent = new ScaledPainter.ScalingInfo(tabControl, _offlineRenderer.ScaledElementPropertiesCache[tabControl]).ElementRectangle;
			bool bTooLarge = dlg.SelectedVisualizations.Select(reference => FindReferencedVisualObject(reference.ReferencedVisualization))
				.Any(vo => vo != null && (vo.Size.Width > rContent.Width || vo.Size.Height > rContent.Height));
			IVisualElemMember member = tabControl.GetVisualElemMember(ISOTROPIC_TYPE);
			if (!bTooLarge || (member != null && "ISOTROPIC".Equals(Convert.ToString(member.Value))))
				return;
			PerformUndoActions(new IUndoableAction[]
				{ new DnD.ModifyVisualElemPropertiesAction(this, tabControl, new[] { ISOTROPIC_TYPE }, new[] { "ISOTROPIC" }) }, true);
		}

		/// <summary>
		/// The room the frame's border takes from the content, as the frame painter hands its border to the
		/// transformation: a border line below 2 (or none drawn) counts 1; the correction is the width, plus 1 in the
		/// compatibility mode of visualizations of the first size algorithm.
		/// </summary>
		private static int GetFrameCorrectionSize(ScaledElementProperties prop, bool bCompatibilityMode)
		{
			int nFrameWidth = prop.FrameLineWidth;
			if (!prop.NoFrame && (nFrameWidth < 2 || !prop.DrawFrame))
				nFrameWidth = 1;
			if (!prop.DrawFrame && nFrameWidth >= 2)
				nFrameWidth = 0;
			if (nFrameWidth < 1)
				return 0;
			return bCompatibilityMode ? nFrameWidth + 1 : nFrameWidth;
		}
	}
}
