using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.VisualElem
{
	#region Classes

	/// <summary>
	/// Wraps a visualization node and its tab node so the editor can receive frame parameters
	/// through the parameter interfaces.
	/// </summary>
	internal class VisualFrameReferenceParameterInfoTab : IVisualFrameReferenceParameters3, IVisualFrameReferenceParameters2, IVisualFrameReferenceParameters
	{
		/// <summary>
		/// The asserts only run in debug builds. In other builds, a node that is not a TypeNode
		/// fails at the cast with an InvalidCastException.
		/// </summary>
		internal VisualFrameReferenceParameterInfoTab(IVisualizationNode node, IStructuredTypeNode nodeTab)
		{
			Debug.Assert(node is TypeNode, "node is TypeNode");
			Debug.Assert(nodeTab is TypeNode, "nodeTab is TypeNode");

			Node = (TypeNode)node;
			NodeTab = (TypeNode)nodeTab;
		}

		internal TypeNode	Node
		{
			get;
			set;
		}

		internal TypeNode NodeTab
		{
			get;
			set;
		}

		#region IVisualFrameReferenceParameters Members

		public IVisualizationNode VisualizationNode
		{
			get
			{
				return Node as IVisualizationNode;
			}
		}

		#endregion
		#region IVisualFrameReferenceParameters2 Members
		public void SetNodeTab(ITypeNode node)
		{
			// A node that is not a TypeNode throws an InvalidCastException here.
			NodeTab = (TypeNode)node;
		}

		#endregion
	}

	#endregion


	/// <summary>
	/// This Control is included on the FrameProperty Tab in the Insert/Edit Dialog
	/// of the IBrowserAndDesignerDocument
	/// </summary>
	public class FrameSelectionGloballyControl : UserControl, IInputActionControl
	{
		/// <summary>
		/// Stays Guid.Empty until CallingObject is set.
		/// </summary>
		Guid _gdCallingObject = Guid.Empty;//the object the assign-expressions should be evaluated in the context of

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button _btnPossibleExpressions;
		private System.Windows.Forms.Button _btnPossibleVisus;
		private System.Windows.Forms.TextBox _tbAssign;
		private System.Windows.Forms.RadioButton _rbAssign;
		private System.Windows.Forms.RadioButton _rbAssignExpression;
		private System.Windows.Forms.TextBox _tbAssignExpr;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox _tbIndex;
		private System.Windows.Forms.Button _btnInputAssistIndex;
		private int _nProjectHandle;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Standard ctor of <see cref="FrameSelectionGloballyControl"/>
		/// </summary>
		public FrameSelectionGloballyControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#region IInputActionControl members

		public void InitializeBounds(Rectangle nodeBounds, System.Drawing.Rectangle viewBounds)
		{
		}

		/// <summary>
		/// This method is part of IInputActionControl; it is being called to set the position in the control.
		/// </summary>
		/// <param name="lPositionOffset">the position in the control, see also ControlPositionHelper</param>
		/// <param name="control">the control that called (normally: this control)</param>
		public void SetPositionOffset(long lPositionOffset, System.Windows.Forms.Control control)
		{
			int nPositionBegin;
			int nLength;
			ControlPositionHelper.SplitPosition(lPositionOffset, out nPositionBegin, out nLength);

			// The begin value packs two fields: the upper 16 bits pick the field (0 for the direct
			// name, 1 for the frame expression, 2 for the index) and the lower 16 bits hold the
			// caret position in it. For example, 0x00010005 selects position 5 in the frame
			// expression.
			int nControl = (int)((nPositionBegin & 0xFFFF0000) >> 16);
			int nPositionBeginLocal = (int)(nPositionBegin & 0x0000FFFF);
			this.Focus();
			groupBox1.Focus();
			if (_rbAssign.Checked)
			{
				if (nControl == 0)
				{
					_tbAssign.Focus();
					_tbAssign.Select(nPositionBeginLocal, nLength);
				}
			}
			else if (_rbAssignExpression.Checked)
			{
				if (nControl == 1)
				{
					if (_iecTextEdFrameExpr != null)
					{
						_iecTextEdFrameExpr.Select(nPositionBeginLocal, nLength);
					}
					else // Replacement was unsuccessful
					{
						_tbAssignExpr.Focus();
						_tbAssignExpr.Select(nPositionBeginLocal, nLength);
					}
				}
			}

			// The index field is checked whatever the selected mode, because it is shown with both
			// choices.
			if (nControl == 2)
			{
				if (_iecTextEdIndex != null)
				{
					_iecTextEdIndex.Select(nPositionBeginLocal, nLength);
				}
				else // Replacement was unsuccessful
				{
					_tbIndex.Focus();
					_tbIndex.Select(nPositionBeginLocal, nLength);
				}
			}
		}

		/// <summary>
		/// This method is part of IInputActionControl; it is being called to query the position in the control.
		/// </summary>
		/// <param name="control">the control that called (normally: this control)</param>
		public long GetPositionOffset(System.Windows.Forms.Control control)
		{
			int nPositionBegin = 0;
			int nLength = 0;

			if (_rbAssign.Checked)
			{
				if (_tbAssign.SelectionLength > 0)
				{
					nPositionBegin = _tbAssign.SelectionStart;
					nLength = _tbAssign.SelectionLength;
					// The direct name field is field 0, so its position is combined with the upper
					// bits left at zero.
					return ControlPositionHelper.CombinePosition(nPositionBegin, nLength);
				}
			}
			else if (_rbAssignExpression.Checked)
			{
				if ((_iecTextEdFrameExpr != null && _iecTextEdFrameExpr.SelectionLength > 0) || _tbAssignExpr.SelectionLength > 0)
				{
					nLength = _iecTextEdFrameExpr != null ? _iecTextEdFrameExpr.SelectionLength : _tbAssignExpr.SelectionLength;
					// The shift binds tighter than the bitwise OR, so this is SelectionStart |
					// 0x10000. For example, a start of 7 becomes 0x10007, which SetPositionOffset
					// decodes back to field 1, position 7.
					return ControlPositionHelper.CombinePosition((_iecTextEdFrameExpr != null ? _iecTextEdFrameExpr.SelectionStart : _tbAssignExpr.SelectionStart) | 0x0001 << 16, nLength);
				}
			}
			
			if((_iecTextEdIndex != null && _iecTextEdIndex.SelectionLength > 0) || _tbIndex.SelectionLength > 0) 
			{
				nLength = _iecTextEdIndex != null ? _iecTextEdIndex.SelectionLength : _tbIndex.SelectionLength;
				return ControlPositionHelper.CombinePosition((_iecTextEdIndex != null ? _iecTextEdIndex.SelectionStart : _tbIndex.SelectionStart) | 0x0002 << 16, nLength);
			}

			// Zero means no field has a selection.
			return 0;
		}
		/// <summary>
		/// Needs to be called for intellisense control to obtain information about the current project.
		/// </summary>
		/// <param name="nProjectHandle">
		/// Project to provide information for; may even be <see cref="ProjectHandle.ActiveProject"/> 
		/// (not necessarily <see cref="ProjectHandle.PrimaryProject"/>!)
		/// </param>
		/// <param name="gdOwningObj">Owning object</param>
		public void InitializeIntellisense(int nProjectHandle, Guid gdOwningObj)
		{
			_nProjectHandle = nProjectHandle;
			// The null checks keep a repeated call from replacing the controls a second time. The
			// project handle is still updated on every call.
			if (_iecTextEdFrameExpr == null)
			{
				_iecTextEdFrameExpr = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(
					_tbAssignExpr, 
					_btnPossibleExpressions, 
					CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, gdOwningObj),
					new IntelliSenseItemsCallback(EditorIntellisenseCallback),
					nProjectHandle,
					gdOwningObj);
			}
			if (_iecTextEdIndex == null)
			{
				_iecTextEdIndex = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditor(
					_tbIndex,
					_btnInputAssistIndex,
					CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, gdOwningObj),
					new IntelliSenseItemsCallback(EditorIntellisenseCallback),
					nProjectHandle,
					gdOwningObj);
			}
			// This runs after the replacement so the new expression editor takes the enabled state
			// of the selected mode.
			UpdateControlStates();
		}


		#region IIecTextEditor members of available variables within this visualization:
		private ISingleLineIECTextEditor _iecTextEdFrameExpr;
		private ISingleLineIECTextEditor _iecTextEdIndex;
		#endregion


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameSelectionGloballyControl));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this._btnInputAssistIndex = new System.Windows.Forms.Button();
			this._tbIndex = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this._btnPossibleExpressions = new System.Windows.Forms.Button();
			this._btnPossibleVisus = new System.Windows.Forms.Button();
			this._tbAssign = new System.Windows.Forms.TextBox();
			this._rbAssign = new System.Windows.Forms.RadioButton();
			this._rbAssignExpression = new System.Windows.Forms.RadioButton();
			this._tbAssignExpr = new System.Windows.Forms.TextBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this._btnInputAssistIndex);
			this.groupBox1.Controls.Add(this._tbIndex);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this._btnPossibleExpressions);
			this.groupBox1.Controls.Add(this._btnPossibleVisus);
			this.groupBox1.Controls.Add(this._tbAssign);
			this.groupBox1.Controls.Add(this._rbAssign);
			this.groupBox1.Controls.Add(this._rbAssignExpression);
			this.groupBox1.Controls.Add(this._tbAssignExpr);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// _btnInputAssistIndex
			// 
			resources.ApplyResources(this._btnInputAssistIndex, "_btnInputAssistIndex");
			this._btnInputAssistIndex.Name = "_btnInputAssistIndex";
			// 
			// _tbIndex
			// 
			resources.ApplyResources(this._tbIndex, "_tbIndex");
			this._tbIndex.Name = "_tbIndex";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// _btnPossibleExpressions
			// 
			resources.ApplyResources(this._btnPossibleExpressions, "_btnPossibleExpressions");
			this._btnPossibleExpressions.Name = "_btnPossibleExpressions";
			// 
			// _btnPossibleVisus
			// 
			resources.ApplyResources(this._btnPossibleVisus, "_btnPossibleVisus");
			this._btnPossibleVisus.Name = "_btnPossibleVisus";
			this._btnPossibleVisus.Click += new System.EventHandler(this._btnPossibleVisus_Click);
			// 
			// _tbAssign
			// 
			resources.ApplyResources(this._tbAssign, "_tbAssign");
			this._tbAssign.Name = "_tbAssign";
			// 
			// _rbAssign
			// 
			resources.ApplyResources(this._rbAssign, "_rbAssign");
			this._rbAssign.Name = "_rbAssign";
			this._rbAssign.CheckedChanged += new System.EventHandler(this._rbAssign_CheckedChanged);
			// 
			// _rbAssignExpression
			// 
			resources.ApplyResources(this._rbAssignExpression, "_rbAssignExpression");
			this._rbAssignExpression.Name = "_rbAssignExpression";
			this._rbAssignExpression.CheckedChanged += new System.EventHandler(this._rbAssignExpression_CheckedChanged);
			// 
			// _tbAssignExpr
			// 
			resources.ApplyResources(this._tbAssignExpr, "_tbAssignExpr");
			this._tbAssignExpr.Name = "_tbAssignExpr";
			// 
			// FrameSelectionGloballyControl
			// 
			this.Controls.Add(this.groupBox1);
			resources.ApplyResources(this, "$this");
			this.Name = "FrameSelectionGloballyControl";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		#endregion

		#region public properties

		/// <summary>
		/// Property to get the selected assignType;
		/// </summary>
		public AssignType AssignType
		{
			get
			{
				// Any state other than the direct choice being checked reports Expression, even
				// when neither radio button is checked.
				return (_rbAssign.Checked==true) ? AssignType.Directly: AssignType.Expression;
			}
			set
			{
				// Any value other than Directly selects the expression mode.
				if(value==AssignType.Directly)
					_rbAssign.Checked = true;
				else
					_rbAssignExpression.Checked = true;
			}
		}

		/// <summary>
		/// Property to get or set the string value directly to assign to the frame
		/// </summary>
		public string AssignDirectlyValue
		{
			get
			{
				return _tbAssign.Text;
			}
			set
			{
				_tbAssign.Text = value;	
			}
		}

		/// <summary>
		/// Property to get or set the string assignment expression to assign to the frame
		/// </summary>
		public string AssignExpressionValue
		{
			get
			{
				if (_iecTextEdFrameExpr != null)
				{
					return _iecTextEdFrameExpr.Text;
				}
				else // Replacement was unsuccessful
				{
					return _tbAssignExpr.Text;
				}
			}
			set
			{
				// The editor never receives null; a null or empty value becomes an empty string.
				var newVal = !string.IsNullOrEmpty(value) ? value : string.Empty;
				if (_iecTextEdFrameExpr != null)
				{
					_iecTextEdFrameExpr.Text = newVal;
				}
				else // Replacement was unsuccessful
				{
					_tbAssignExpr.Text = value;
				}
			}
		}

		public string AssignIndexValue
		{
			get
			{
				if (_iecTextEdIndex != null)
				{
					return _iecTextEdIndex.Text;
				}
				else // Replacement was unsuccessful
				{
					return _tbIndex.Text;
				}
			}
			set
			{
				var newVal = !string.IsNullOrEmpty(value) ? value: string.Empty;
				// The editor never receives null; a null or empty value becomes an empty string.
				if (_iecTextEdIndex != null)
				{
					_iecTextEdIndex.Text = newVal;
				}
				else // Replacement was unsuccessful
				{
					_tbIndex.Text = value;
				}
			}
		}
		
		/// <summary>
		/// the object the assign-expressions should be evaluated in the context of.
		/// </summary>
		public Guid CallingObject
		{
			get
			{
				return _gdCallingObject;
			}
			set
			{
				_gdCallingObject = value;
			}
		}
		#endregion

		#region eventhandlers
		private void _btnPossibleVisus_Click(object sender, System.EventArgs e)
		{
			try
			{
				string				stResult;
				IInputAssistantCategory[]	arrCategories;

				IInputAssistantService inputAssistantService = APEnvironment.CreateInputAssistantService();
				arrCategories = new IInputAssistantCategory[]
				{
					APEnvironment.CreateAvailableFrameElementsByElementInputAssistantCategory(),
					APEnvironment.CreateAvailableFrameElementsByAccessPathInputAssistantCategory()
				};

				stResult = inputAssistantService.Invoke(arrCategories, null, null, null, null, null, APEnvironment.Engine.Projects.PrimaryProject.Handle, _gdCallingObject, this);
				// A null result leaves the name already typed unchanged.
				if(stResult != null)
				{
					_tbAssign.Text= stResult;
				}
			}
			catch
			{
			}
		}

		private void _rbAssign_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();
		}

		private void _rbAssignExpression_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();
		}
		#endregion

		#region privates

		/// <summary>
		/// The index editor is not touched here, so it stays enabled in both modes.
		/// </summary>
		private void UpdateControlStates()
		{
			_tbAssign.Enabled = _btnPossibleVisus.Enabled = _rbAssign.Checked;
			_btnPossibleExpressions.Enabled = _rbAssignExpression.Checked;
			if (_iecTextEdFrameExpr != null)
			{
				InputAssistantUtilities.EnableIecTextEditor(_rbAssignExpression.Checked, _iecTextEdFrameExpr);
			}
			else // Replacement was unsuccessful
			{
				_tbAssignExpr.Enabled = _rbAssignExpression.Checked;
			}
		}

		/// <summary>
		/// IntelliSense Callback method; This methods provides the possible values of the current
		/// AccessPath
		/// </summary>
		/// <param name="stAccessPath">AccessPath</param>
		/// <param name="icons">Icons to display</param>
		/// <param name="texts">List items</param>
		/// <param name="descriptions">Description when hovering</param>
		/// <param name="bIncludeKeywordsIfAppropriate"><c>true</c> if keywords should be included if appropriate.</param>
		private void EditorIntellisenseCallback(string stAccessPath,
			out System.Drawing.Icon[] icons,
			out string[] texts,
			out string[] descriptions,
			out bool bIncludeKeywordsIfAppropriate)
		{
			// The project handle and calling object are read on every call, so a later change to
			// CallingObject reaches the completion lists.
			InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdCallingObject, false, null);
		}
		#endregion

	}
}
