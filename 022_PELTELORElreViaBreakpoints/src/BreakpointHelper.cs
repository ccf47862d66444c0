/*
 * Handles breakpoints in the editor: it draws breakpoint glyphs, builds text that says where and
 * when a breakpoint stops, stores breakpoint options, and toggles a breakpoint at the editor
 * selection. BreakpointHelper tests each breakpoint against the optional interfaces IBP3 to IBP8
 * and leaves out a feature when the breakpoint lacks it. MySourcePosition wraps a combined
 * position value so the compiled POU's breakpoint list can be searched. OptionsHelper reads and
 * writes option keys, and BreakpointOptions with BreakpointOptionsEditor expose the
 * restore-after-reset flag in the options dialog. Each toggle builds a fresh BreakpointToggler,
 * whose fields carry state through fixed steps: locate the compiled position, find a matching
 * breakpoint, then set or clear.
 */
using System;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineUI;
using Options = PELTELOR.ElreVia.Core.Options;
using Views = PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Breakpoints
{
	#region BPHelper
	/// <summary>
	/// Holds no state; every member works only from the IBP passed in and the global APEnvironment
	/// services.
	/// </summary>
	class BreakpointHelper : IBPHelper2
	{
		#region IBPHelper Members
		/// <summary>
		/// The default colour is dark red, and watchpoints are green. An enabled breakpoint is
		/// outlined and filled. If it is inactive for the given instance, only its left half takes
		/// the colour and the right half is light gray. A disabled breakpoint is filled gray with a
		/// coloured outline. A white cross is added for conditional breakpoints that are active and
		/// not currently hit.
		/// </summary>
		public void PaintBreakpoint(IBP bp, string stInstancePath, Graphics g, Rectangle rect)
		{
			IBP3 iBp3 = bp as IBP3;
			IBP4 iBp4 = bp as IBP4;
			IBP6 iBp6 = bp as IBP6;

			Brush br = Brushes.DarkRed;
			Pen pen = Pens.DarkRed;

			// Take watchpoints into account.
			if (null != iBp4 && iBp4.Watchpoint)
			{
				Color watchColor = Color.FromArgb(0, 204, 0);
				br = new SolidBrush(watchColor);
				pen = new Pen(watchColor);
			}

			// Stays true when no instance path is given or the breakpoint lacks IBP6, so the glyph
			// is drawn fully filled in those cases.
			bool bActiveForInstance = true;

			// display enabled or disabled breakpoint
			if (bp.IsEnabled)
			{
				if (!String.IsNullOrEmpty(stInstancePath))
				{
					// If the path is reduced to an empty string, the per-instance check below is
					// skipped and the breakpoint counts as active.
					stInstancePath = InstancePathHelper.ExtractValidInstancePath(bp.ApplicationGuid, stInstancePath);

					if (iBp6 != null && !String.IsNullOrEmpty(stInstancePath) && !iBp6.IsEnabledForInstance(stInstancePath))
						bActiveForInstance = false;
				}

				g.DrawEllipse(pen, rect);

				if (bActiveForInstance)
					g.FillEllipse(br, rect);
				else
				{
					// GDI+ pie angles run clockwise from the positive x axis, so start -90 with
					// sweep 180 covers the right half and start 90 with sweep 180 covers the left
					// half.
					g.FillPie(Brushes.LightGray, rect, -90, 180);
					g.FillPie(br, rect, 90, 180);
				}
			}
			else
			{
				// The gray fill comes before the outline so that the outline stays visible on top
				// of it.
				g.FillEllipse(Brushes.LightGray, rect);
				g.DrawEllipse(pen, rect);
			}

			if (iBp3 != null && bActiveForInstance && !bp.IsHit)
			{
				// display cross for BP with condition
				if (!string.IsNullOrEmpty(iBp3.Condition) || iBp3.HitCountCondition != HitCountCondition.Always)
				{
					// For a 16x16 rect at (0,0), nHeight is 8, the horizontal bar runs from (2,8)
					// to (15,8) and the vertical bar from (8,2) to (8,15).
					int nHeight = (rect.Bottom - rect.Top) / 2;
					Point A = new Point(rect.Left + 2, rect.Top + nHeight);
					Point B = new Point(rect.Right - 1, rect.Top + nHeight);
					Point C = new Point(rect.Left + nHeight, rect.Top + 2);
					Point D = new Point(rect.Left + nHeight, rect.Bottom - 1);
					Pen pp = new Pen(Brushes.White, 3);
					g.DrawLine(pp, A, B);
					g.DrawLine(pp, C, D);
				}
			}
		}

		public void PaintBreakpoint(IBP bp, Graphics g, Rectangle rect)
		{
			// Passing null skips the instance check, so the glyph shows only the enabled or
			// disabled state.
			PaintBreakpoint(bp, null, g, rect);
		}

		public Image GetBreakpointImage(IBP bp)
		{
			return BPImages.GetImageForBreakpoint(bp);
		}

		/// <summary>
		/// Builds a comma-separated description. It starts with the location, or a data-change
		/// phrase for data breakpoints, then adds the instance count, the condition and the
		/// hit-count rule. The "Always" text is added only when there is no condition and the
		/// hit-count rule is Always. Example: a breakpoint with condition x&gt;3 gives "At
		/// &lt;POU&gt;, &lt;location&gt;, if "x&gt;3" is TRUE".
		/// </summary>
		public string GetInformation(IBP bp)
		{
			// Display breakpoint info on where to stop
			IBP3 iBp3 = bp as IBP3;
			string texte = string.Empty;

			IBP5 iBp5 = bp as IBP5;
			IBP6 iBp6 = bp as IBP6;

			// A breakpoint without IBP5 is treated as a code breakpoint and described by its POU
			// and location.
			if (iBp5 == null || !iBp5.IsDataBreakpoint())
			{
				texte = String.Format("At {0}, {1}", GetPOUName(bp), GetLocationText(bp));
			}
			else
			{
				texte = string.Format(Strings.WhenVariableChanges, iBp5.Data);
			}

			if (iBp6 != null && iBp6.InstancePaths.Count() > 0)
				texte += ", " + string.Format(Strings.BpSetInXInstances, iBp6.InstancePaths.Count());

			// Display additionnal information when condition or hit count condition used
			bool bAlways = true;
			if(iBp3 != null && !string.IsNullOrEmpty(iBp3.Condition))
			{
				texte += ", " + String.Format("if \"{0}\" is TRUE", iBp3.Condition);
				bAlways = false;
			}

			// The hit-count rule is read straight from IBP, while the expression condition needs
			// IBP3.
			if(bp.HitCountCondition != HitCountCondition.Always)
			{
				texte += ", " + GetHitCountConditionText(bp);
				bAlways = false;
			}

			if(bAlways)
			{
				texte += ", " + APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Always");
			}

			return texte;
		}

		public string GetPOUName(IBP bp)
		{
			try
			{
				ICompileContext context = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(bp.ApplicationGuid);

				if (context != null)
				{
					ISignature signature = LMHelper.FindSignature(context, bp as IBP8);

					if (signature == null)
					{
						return "Error";
					}

					// ParentSignature isn't always the POU. For example for a method
					// NameOfPOU = POU.Method@Library
					ISignature parentSignature = null;
					string stName = string.Empty;
					// A ParentSignatureId of -1 means the signature has no parent, so the plain
					// name is used.
					if (signature.ParentSignatureId != -1)
					{
						parentSignature = context.GetSignatureById(signature.ParentSignatureId);

						stName = String.Format("{0}.{1}", parentSignature.OrgName, signature.OrgName);
					}
					else
					{
						stName = signature.OrgName;
					}

					if (!string.IsNullOrEmpty(signature.LibraryPath))
						stName += "@" + signature.LibraryPath;

					return stName;
				}
				else
				{
					if (!APEnvironment.ObjectMgr.ExistsObject(bp.ProjectHandle, bp.ObjectGuid))
					{
						return "???";
					}

					return (APEnvironment.ObjectMgr.GetMetaObjectStub(bp.ProjectHandle, bp.ObjectGuid)).Name;
				}
			}
			catch
			{
				return "???";
			}
		}

		/// <summary>
		/// Returns "RETURN" when the breakpoint sits on the object's implicit return position,
		/// otherwise the object's own position text. A missing object, null text or any exception
		/// gives "???".
		/// </summary>
		public string GetLocationText(IBP bp)
		{
			string stTemp = "???";

			try
			{
				long nImplicitRetPos;
				int nImplicitRetLen;

				// The implicit-return check runs first, so it takes precedence over whatever text
				// the object would report for that position.
				if (APEnvironment.BPMgr.GetImplicitReturnPosition(bp.ProjectHandle, bp.ObjectGuid, out nImplicitRetPos, out nImplicitRetLen))
				{
					if (nImplicitRetPos == bp.Position)
					{
						stTemp = "RETURN";
						return stTemp;
					}
				}

				if (!APEnvironment.ObjectMgr.ExistsObject(bp.ProjectHandle, bp.ObjectGuid))
				{
					return "???";
				}

				IMetaObject pMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(bp.ProjectHandle, bp.ObjectGuid);
				System.Diagnostics.Debug.Assert(pMetaObject != null);

				stTemp = pMetaObject.Object.GetPositionText(bp.Position);

				if (stTemp == null)
					stTemp = "???";
			}
			catch
			{
				stTemp = "???";
			}

			return stTemp;
		}

		/// <summary>
		/// Each resource string is a format with the hit count as {0}; for example EqualTo with
		/// HitCount 5 formats that string with 5. Values not listed give "???".
		/// </summary>
		public string GetHitCountConditionText(IBP bp)
		{
			switch (bp.HitCountCondition)
			{
				case HitCountCondition.Always:
					return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Always");
				case HitCountCondition.EqualTo:
					return string.Format((string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EqualTo"), bp.HitCount);
				case HitCountCondition.MultipleOf:
					return string.Format((string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MultipleOf"), bp.HitCount);
				case HitCountCondition.GreaterThanOrEqualTo:
					return string.Format((string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GreaterThanOrEqualTo"), bp.HitCount);
				default:
					return "???";
			}
		}
		#endregion
	}
	#endregion

	#region MySourcePosition
	/// <summary>
	/// Holds one combined position value. Position and PositionOffset split it with
	/// PositionHelper.SplitPosition, PositionCombination returns it unsplit, and Length is always
	/// 0.
	/// </summary>
	internal class MySourcePosition : ISourcePosition
	{
		public MySourcePosition(int nProjectHandle, Guid objectGuid, long nPosition)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_nPosition = nPosition;
		}

		public short Length
		{
			get { return 0; }
		}

		public long Position
		{
			get
			{
				long nPosition;
				short sOffset;
				PositionHelper.SplitPosition(_nPosition, out nPosition, out sOffset);
				return nPosition;
			}
		}

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		public short PositionOffset
		{
			get
			{
				long nDummy;
				short sValue;
				PositionHelper.SplitPosition(_nPosition, out nDummy, out sValue);
				return sValue;
			}
		}

		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		public long PositionCombination
		{
			get { return _nPosition; }
		}

		private int _nProjectHandle;
		private Guid _objectGuid;
		private long _nPosition;
	}
	#endregion

	#region OptionsHelper
	/// <summary>
	/// Static accessors only. The breakpoint list lives under the Workstation root and the restore
	/// flag under the User root, each in its own fixed sub key.
	/// </summary>
	abstract class OptionsHelper
	{
		private static readonly string BREAKPOINT_LIST = "BreakpointList";

		/// <summary>
		/// When no ArrayList is stored, the getter returns a new empty list that is not saved, so
		/// changes to it persist only if the list is assigned back through the setter.
		/// </summary>
		public static System.Collections.ArrayList BreakpointList
		{
			get
			{
				if (OptionKey.HasValue(OptionsHelper.BREAKPOINT_LIST, typeof(System.Collections.ArrayList)))
					return (System.Collections.ArrayList)OptionKey[OptionsHelper.BREAKPOINT_LIST];
				return new System.Collections.ArrayList();
			}
			set
			{
				OptionKey[OptionsHelper.BREAKPOINT_LIST] = value;
			}
		}

		internal static readonly string SUB_KEY = "{4F76D0CF-5F2B-4f90-B443-B3FED105365A}";
		internal static readonly string SUB_KEY_USER = "{BD190F99-8911-498E-B67E-01CE13F46FDA}";

		/// <summary>
		/// Each access calls CreateSubKey again rather than caching the key.
		/// </summary>
		private static Options.IOptionKey OptionKeyUser
		{
			get { return APEnvironment.OptionStorage.GetRootKey(Options.OptionRoot.User).CreateSubKey(SUB_KEY_USER); }
		}

		private static Options.IOptionKey OptionKey
		{
			get { return APEnvironment.OptionStorage.GetRootKey(Options.OptionRoot.Workstation).CreateSubKey(SUB_KEY); }
		}

		private static readonly string RESTORE_BPS_AFTER_RESET = "RestoreBreakpointsAfterReset";

		/// <summary>
		/// Whether to restore breakpoints after device reset.
		/// </summary>
		public static bool RestoreBreakpointsAfterReset
		{
			// Defaults to true when no bool value has been stored yet.
			get { return !OptionKeyUser.HasValue(RESTORE_BPS_AFTER_RESET, typeof(bool)) || (bool)OptionKeyUser[RESTORE_BPS_AFTER_RESET]; }
			set { OptionKeyUser[RESTORE_BPS_AFTER_RESET] = value; }
		}
	}
	#endregion

	/// <summary>
	/// Options page with one checkbox: OnLoad copies the stored flag into it and Save writes it
	/// back.
	/// </summary>
	public class BreakpointOptions : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.CheckBox _restoreBPsAfterReset;
		private System.ComponentModel.IContainer components = null;

		public BreakpointOptions()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Never reports failure, so stMessage and failedControl are left unchanged.
		/// </summary>
		public bool Save(ref string stMessage, ref System.Windows.Forms.Control failedControl)
		{
			OptionsHelper.RestoreBreakpointsAfterReset = _restoreBPsAfterReset.Checked;
			return true;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// load after reset preference
			_restoreBPsAfterReset.Checked = OptionsHelper.RestoreBreakpointsAfterReset;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BreakpointOptions));
			this._restoreBPsAfterReset = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// _restoreBPsAfterReset
			// 
			resources.ApplyResources(this._restoreBPsAfterReset, "_restoreBPsAfterReset");
			this._restoreBPsAfterReset.Name = "_restoreBPsAfterReset";
			// 
			// BreakpointOptions
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._restoreBPsAfterReset);
			resources.ApplyResources(this, "$this");
			this.Name = "BreakpointOptions";
			this.ResumeLayout(false);

		}
		#endregion
	}

	#region BreakpointOptionsEditor
	/// <summary>
	/// Registers the breakpoint options page under the User root. Save casts its control to
	/// BreakpointOptions, so it expects the control made by CreateControl.
	/// </summary>
	[TypeGuid("{97B932C3-9B4A-4250-9C7B-3F35BB6FA980}")]
	internal class BreakpointOptionsEditor : Options.IOptionEditor
	{
		#region IOption Members

		public Options.OptionRoot OptionRoot
		{
			get { return Options.OptionRoot.User; }
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Description
		{
			get { return Strings.BreakpointOptionsDescription; }
		}

		public string Name
		{
			get { return Strings.BreakpointOptionsName; }
		}

		public System.Windows.Forms.Control CreateControl()
		{
			return new BreakpointOptions();
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.Breakpoints.Resources.BreakpointPropertiesSmall.ico"); }
		}

		public bool Save(System.Windows.Forms.Control control, ref string stMessage, ref System.Windows.Forms.Control failedControl)
		{
			return ((BreakpointOptions)control).Save(ref stMessage, ref failedControl);
		}

		#endregion
	}
	#endregion

	public class BreakpointToggler
	{
		/// <summary>
		/// A new instance per call means no field values carry over from a previous toggle.
		/// </summary>
		internal static void ToggleBreakpoint()
		{
			BreakpointToggler toggler = new BreakpointToggler();

			toggler.ToggleBreakpointInternal();
		}

		/// <summary>
		/// Reads the front editor's selection and lets the editor adjust the position. It then
		/// looks up the compiled breakpoint position. If none exists it warns. Otherwise it refuses
		/// generic implementation views, and then sets a new breakpoint or changes the one already
		/// there. The asserts only check in debug builds.
		/// </summary>
		private void ToggleBreakpointInternal()
		{
			System.Diagnostics.Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);
			System.Diagnostics.Debug.Assert(APEnvironment.Engine.Frame != null);
			_editorView = APEnvironment.Engine.Frame.EditorViewInFront;

			_hom = _editorView as IHasOnlineMode;
			System.Diagnostics.Debug.Assert(_hom != null);

			System.Diagnostics.Debug.Assert(_hom.OnlineState.OnlineApplication != Guid.Empty);
			_editorView.GetSelection(out _nPosition, out _nLength);

			IHasModifiableBreakpoints iMB = _editorView as IHasModifiableBreakpoints;
			if (iMB != null)
			{
				_nPosition = iMB.ModifyPositionForBreakpoint(_nPosition);
			}

			_theBp = null;
			_nStartPosition = 0;

			_bpFound = null;
			_objectGuid = _editorView.Editor.ObjectGuid;

			// Kept only if no compiled position is found, because
			// FindBreakpointPositionInformation overwrites it with the compiled POU's guid.
			_compiledPouGuid = _objectGuid; // Initialize with default value

			// Must run before FindExistingBreakpoint and SetNewBreakpoint, since it sets
			// _nStartPosition, _nLength and _compiledPouGuid, which both of them use.
			FindBreakpointPositionInformation();

			if (_bpFound != null)
			{
				string stInstancePath = InstancePathHelper.ExtractValidInstancePath(_hom.OnlineState.OnlineApplication,
					_hom.OnlineState.InstancePath);

				if (IsBreakpointInGenericImplementationView(stInstancePath))
				{
					string stFormat = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CannotSetBreakpointInImplementationViewOfAGenericFB");
					string location = _editorView.Editor.GetLocationText(_nPosition);
					string stMessage = string.Format(stFormat, location);

					APEnvironment.MessageService.Warning(stMessage, "CannotSetBreakpointInImplementationViewOfAGenericFB", location);
					return;
				}

				FindExistingBreakpoint();

				if (_theBp == null)
					SetNewBreakpoint(stInstancePath);
				else
					ClearExistingBreakpoint(stInstancePath);
			}
			else
			{
				string stFormat = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CannotSetBreakpoint");
				string location = _editorView.Editor.GetLocationText(_nPosition);
				string stMessage = string.Format(stFormat, location);
				APEnvironment.MessageService.Warning(stMessage, "CannotSetBreakpoint", location);
			}
		}

		/// <summary>
		/// Applies only when there is no instance path. It returns true when the edited object's
		/// signature, or its parent's, carries the GenericImpl flag.
		/// </summary>
		private bool IsBreakpointInGenericImplementationView(string stInstancePath)
		{
			if (string.IsNullOrEmpty(stInstancePath))
			{
				ICompileContext compileContext = LMHelper.GetCompileContext(_hom.OnlineState.OnlineApplication);
				PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._ISignature sig = compileContext.GetSignature(_objectGuid) as PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._ISignature;
				if (sig != null)
				{
					if (IsGenericConstImplemenation(compileContext, sig))
					{
						return true;
					}
				}
			}
			return false;
		}

		private bool IsGenericConstImplemenation(ICompileContext compileContext, PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._ISignature sign)
		{
			if (sign.GetFlagInternal(PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces.SignatureFlagInternal.GenericImpl))
				return true;

			PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._ISignature parent = compileContext.GetSignatureById(sign.ParentSignatureId) as PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._ISignature;
			return parent != null && parent.GetFlagInternal(PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces.SignatureFlagInternal.GenericImpl);
		}

		/// <summary>
		/// If locked, it warns. If enabled with no instance paths, or with exactly one that matches
		/// the current instance, it clears the breakpoint. If enabled for the current instance
		/// among several, it removes that path and clears the breakpoint once none remain. If
		/// enabled but not for this instance, it adds the path. If disabled, it resets the paths to
		/// the current one and re-enables. Example: paths A and B, toggled in A, leaves only B.
		/// </summary>
		private void ClearExistingBreakpoint(string stInstancePath)
		{
			if (_theBp.Locked)
			{
				string stFormat = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CannotSetBreakpoint");
				string location = _editorView.Editor.GetLocationText(_nPosition);
				string stMessage = string.Format(stFormat, location);
				APEnvironment.MessageService.Warning(stMessage, "CannotSetBreakpoint", location);
				return;
			}

			if (_theBp.IsEnabled)
			{
				if (!_theBp.InstancePaths.Any() ||
					_theBp.InstancePaths.Count() == 1 && _theBp.IsEnabledForInstance(stInstancePath))
				{
					APEnvironment.BPMgr.ClearBreakpoint(_theBp);
					return;
				}

				if (_theBp.IsEnabledForInstance(stInstancePath))
				{
					APEnvironment.BPMgr.RemoveInstancePaths(_theBp, stInstancePath);
					if (!_theBp.InstancePaths.Any())
					{
						APEnvironment.BPMgr.ClearBreakpoint(_theBp);
						return;
					}
				}
				else
				{
					APEnvironment.BPMgr.AddInstancePaths(_theBp, stInstancePath);
					return;
				}
			}
			else
			{
				APEnvironment.BPMgr.SetInstancePaths(_theBp, stInstancePath);
				APEnvironment.BPMgr.EnableBreakpoint(_theBp);
				return;
			}
		}

		/// <summary>
		/// Creates the breakpoint at the compiled start position rather than the raw caret, with no
		/// condition, hit count rule Always and hit count -1. CompiledPOUGuid is set before
		/// SetBreakpoint so later toggles can match it in IsMatchingBreakpoint.
		/// </summary>
		private void SetNewBreakpoint(string stInstancePath)
		{
			_theBp = (BP)APEnvironment.BPMgr.CreateBreakpoint(_hom.OnlineState.OnlineApplication,
				_editorView.Editor.ProjectHandle, _objectGuid, _nStartPosition, stInstancePath, null,
				HitCountCondition.Always, -1);

			_theBp.CompiledPOUGuid = _compiledPouGuid;

			APEnvironment.BPMgr.SetBreakpoint(_theBp);
			APEnvironment.BPMgr.EnableBreakpoint(_theBp);
		}

		/// <summary>
		/// Leaves _theBp null when nothing matches, which makes the caller create a new breakpoint.
		/// </summary>
		private void FindExistingBreakpoint()
		{
			BP result = APEnvironment.BPMgr.GetBreakpoints(_hom.OnlineState.OnlineApplication, _editorView.Editor.ProjectHandle, _objectGuid).
				FirstOrDefault(IsMatchingBreakpoint) as BP;

			if (result != null)
				_theBp = result;
		}

		/// <summary>
		/// A match needs equal start position, length and compiled POU guid. A breakpoint without
		/// IBP8 never matches.
		/// </summary>
		private bool IsMatchingBreakpoint(IBP bp)
		{
			if (bp.Position != _nStartPosition)
				return false;

			if (bp.Length != _nLength)
				return false;

			IBP8 iBp8 = bp as IBP8;
			if (iBp8 != null)
				return iBp8.CompiledPOUGuid == _compiledPouGuid;

			return false;
		}

		/// <summary>
		/// Any early return leaves _bpFound null, which makes the caller show the
		/// CannotSetBreakpoint warning.
		/// </summary>
		private void FindBreakpointPositionInformation()
		{
			ICompileContext context = LMHelper.GetCompileContext(_hom.OnlineState.OnlineApplication);
			if (context == null)
				return;

			ICompiledPOU10 compiledPOU = LMHelper.FindCompiledPOU(context, _editorView) as ICompiledPOU10;
			if (compiledPOU == null)
				return;

			IBreakpointList bpList = compiledPOU?.BreakpointList;
			if (bpList == null)
				return;

			// The lookup uses the compiled POU's object guid, which may differ from the editor's
			// object guid kept in _objectGuid.
			_bpFound = bpList.FindBySourcePosition(new MySourcePosition(_editorView.Editor.ProjectHandle, compiledPOU.ObjectGuid, _nPosition));
			if (_bpFound != null)
			{
				_nLength = _bpFound.Position.Length;
				_nStartPosition = _bpFound.Position.PositionCombination;
				_compiledPouGuid = compiledPOU.ObjectGuid;
			}
		}

		private Core.Views.IEditorView _editorView;
		private IHasOnlineMode _hom;

		private BP _theBp;
		private IBreakpoint _bpFound;
		private Guid _objectGuid;
		private Guid _compiledPouGuid;
		private long _nStartPosition;
		/// <summary>
		/// Holds the caret position, adjusted by the editor if it supports that. It is also used
		/// for location text in warnings.
		/// </summary>
		private long _nPosition;
		/// <summary>
		/// Starts as the selection length and is replaced by the compiled breakpoint's length once
		/// a position is found.
		/// </summary>
		private int _nLength;
	}
}
