/*
 * Warns when a visual element's rectangle extends beyond the configured back image area. This
 * happens only when the visualization manager has the back image warning on, a back image is set
 * that can be resolved, and the device image is shown offline. Init works out that activation once
 * and keeps it in _bBackImageWarningEnabled. ConcreteFeatureSupported returns false when the flag
 * is set and no auto-declared variables exist. CheckBecauseNotSupported runs the bounds test and
 * adds a warning to the error handler.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem;


namespace PELTELOR.ElreVia.VisualObject
{
	internal class BackImageConfigConstraintChecker : VisuClientDependentBaseConstraintChecker
	{
		/// <summary>
		/// Stays false until Init runs; both ConcreteFeatureSupported and CheckBecauseNotSupported
		/// read it.
		/// </summary>
		private bool _bBackImageWarningEnabled = false;
		public BackImageConfigConstraintChecker()
		{
		}
		public override bool CheckOnlyElement()
		{
			return true;
		}
		public override void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler)
		{
			// Evaluated once per Init instead of once per node.
			this._bBackImageWarningEnabled = IsActivatedInVisuManager();
			base.Init(targetProviders, errorHandler);
		}

		protected override bool ConcreteFeatureSupported(IAvailableTargetConstraintsProvider7 provider)
		{
			// The provider argument is not consulted. The result is false only when no
			// auto-declared variables exist and the warning is enabled; every other combination
			// returns true.
			VarInfoInterfaceHelper autoDecl = new VarInfoInterfaceHelper(GetVariablesRequest.VA_AUTODECL);
			if (0 == autoDecl.Variables.Length
				&& true == _bBackImageWarningEnabled)
				return false;
			return true;
		}

		protected override void CheckBecauseNotSupported(ITypeNode node, IVisualElem elem, int iElemIndexOrID)
		{
			IVisualManagerViewSettings ifSettings = GetVisualManagerViewSettings();
			if (true == _bBackImageWarningEnabled)
			{
				IVisualManagerViewSettings17 settings = ifSettings as IVisualManagerViewSettings17;
				if (null != settings)
				{
					Rectangle rect = new Rectangle();
					elem.GetRect(ref rect, true, false);
					bool bNotInVisuArea = false;
					int iLeft = 0;
					int iTop = 0;
					// The back image area starts at (0,0) and its size comes from the configured
					// edges. Example: BackImageLeft 10 and BackImageRight 810 give width 800, so
					// an element at X 750 with width 100 ends at 850 and triggers the warning.
					int iWidth = settings.BackImageRight - settings.BackImageLeft;
					int iHeight = settings.BackImageBot - settings.BackImageTop;
					// A zero or negative back image size leaves no usable area, so no warning is
					// produced.
					if (iWidth < 1 || iHeight < 1)
						return;

					if (rect.X < iLeft)
						bNotInVisuArea = true;
					if (rect.X + rect.Width > iWidth)
						bNotInVisuArea = true;
					if (rect.Y < iTop)
						bNotInVisuArea = true;
					if (rect.Y + rect.Height > iHeight)
						bNotInVisuArea = true;

					if (bNotInVisuArea)
					{
						// Adds at most one warning per call, even when several edges are exceeded.
						this._errorHandler.AddError(VisualErrorSeverity.Warning, Strings.BackImage_ElementExceedsLimit,
							GetSourcePosition(iElemIndexOrID, node)); 

					}

				}

			}
		}
		/// <summary>
		/// is feature activated in visu manager ? ( if there is already a visumanager object, 
		/// if it has a back image set and if it is allowed to show device image)
		/// </summary>
		private bool IsActivatedInVisuManager()
		{

			// Settings that do not implement IVisualManagerViewSettings17 leave the feature
			// inactive.
			IVisualManagerViewSettings17 managerSettings = GetVisualManagerViewSettings() as IVisualManagerViewSettings17;
			if (managerSettings != null)
			{
				bool bBackImageWarningEnabled = managerSettings.BackImageWarning;
				// The image name must be non-blank and must also resolve to image info in the
				// checked project and application.
				bool bBackImageSet = !String.IsNullOrWhiteSpace(managerSettings.BackImage) && Utilities.SearchImageInfoById(managerSettings.BackImage, _nProjectHandle, _gdApplication) != null;
				bool bShowDeviceImageOffline = VisualOptionsWatcher.Singleton.ShowDeviceImageOffline;
				return bBackImageWarningEnabled && bBackImageSet && bShowDeviceImageOffline;
			}
			return false;
		}
	}
}
