/*
 * A modal dialog that lists network-variable parameters in a flat three-column table of name,
 * value and default value. The dialog's model wraps the caller's parameter array and adds one row
 * node per parameter. Only the value column can be edited. Each edit is trimmed and checked by
 * CheckValue against the parameter's declared type. A value that passes is written straight into
 * the caller's parameter object, and the row is redrawn. Validation uses one scanner and parser
 * held in static fields and shared by all rows, and both are re-initialised on every check.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ObjectsWin.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.GVLEditor
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_f_networkvariables.htm")]
    [AssociatedOnlineHelpTopic("core.frame.overview.chm::/network_variables.htm")]
    public class NetworkProtocolSettings : System.Windows.Forms.Form
    {
		private TreeTableView _treeTableView;
		private Button _buttonOK;
		private Button _buttonCancel;
		private System.ComponentModel.Container components;

		// an internal, readable copy of the parameters, cts. _nwParams
		private INetVarParameter[] _nwParams;
		private NetVarParameterModel _model;

		/// <summary>
		/// InitializeComponent must run first so that _treeTableView exists before its Model is
		/// set. Refill runs after the model is attached so the view receives the added rows.
		/// </summary>
		public NetworkProtocolSettings(INetVarParameter[] parameter)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
			_nwParams = parameter;
			_model = new NetVarParameterModel(_nwParams);
			_treeTableView.Model = _model;
			_model.Refill();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Form Designer support.
		/// Do not change the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkProtocolSettings));
			this._treeTableView = new TreeTableView();
			this._buttonOK = new System.Windows.Forms.Button();
			this._buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _treeTableView
			// 
			this._treeTableView.AccessibleDescription = null;
			this._treeTableView.AccessibleName = null;
			resources.ApplyResources(this._treeTableView, "_treeTableView");
			this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._treeTableView.BackgroundImage = null;
			this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._treeTableView.DoNotShrinkColumnsAutomatically = false;
			this._treeTableView.Font = null;
			this._treeTableView.GridLines = false;
			this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._treeTableView.HideSelection = false;
			this._treeTableView.ImmediateEdit = true;
			this._treeTableView.Indent = 20;
			this._treeTableView.KeepColumnWidthsAdjusted = true;
			this._treeTableView.Model = null;
			this._treeTableView.MultiSelect = false;
			this._treeTableView.Name = "_treeTableView";
			this._treeTableView.OpenEditOnDblClk = true;
			this._treeTableView.Scrollable = true;
			this._treeTableView.ShowLines = true;
			this._treeTableView.ShowPlusMinus = false;
			this._treeTableView.ShowRootLines = false;
			// 
			// _buttonOK
			// 
			this._buttonOK.AccessibleDescription = null;
			this._buttonOK.AccessibleName = null;
			resources.ApplyResources(this._buttonOK, "_buttonOK");
			this._buttonOK.BackgroundImage = null;
			this._buttonOK.Font = null;
			this._buttonOK.Name = "_buttonOK";
			this._buttonOK.Click += new System.EventHandler(this._buttonOK_Click);
			// 
			// _buttonCancel
			// 
			this._buttonCancel.AccessibleDescription = null;
			this._buttonCancel.AccessibleName = null;
			resources.ApplyResources(this._buttonCancel, "_buttonCancel");
			this._buttonCancel.BackgroundImage = null;
			this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._buttonCancel.Font = null;
			this._buttonCancel.Name = "_buttonCancel";
			// 
			// NetworkProtocolSettings
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.Controls.Add(this._buttonCancel);
			this.Controls.Add(this._buttonOK);
			this.Controls.Add(this._treeTableView);
			this.Font = null;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = null;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NetworkProtocolSettings";
			this.ShowIcon = false;
			this.ResumeLayout(false);

		}
		#endregion

		private void _buttonOK_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult before Close makes ShowDialog return OK. Cancel gets its result
			// from the button's DialogResult property instead.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}

	/// <summary>
	/// Holds the same array the dialog received, so a row's edits change the caller's objects.
	/// </summary>
	internal class NetVarParameterModel : AbstractTreeTableModel
	{
		INetVarParameter[] _params;

		#region ctor
		public NetVarParameterModel(INetVarParameter[] prms)
		{
			_params = prms;

			// The order in which columns are added must match the COLIDX constants in
			// NetVarParameterNode (0 name, 1 value, 2 default). Only the value column passes true,
			// in line with IsEditable.
			UnderlyingModel.AddColumn(
				APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TextParameter"),
				HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);
			UnderlyingModel.AddColumn(
				APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TextValue"),
				HorizontalAlignment.Left, 
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				true);
			UnderlyingModel.AddColumn(
				APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TextDefaultValue"),
				HorizontalAlignment.Left, 
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);
		}
		#endregion	// END ctor

		public void Refill()
		{
			// Clearing first means that calling Refill again rebuilds the rows instead of
			// duplicating them.
			UnderlyingModel.ClearRootNodes();
			ArrayList varId = new ArrayList();
			foreach (INetVarParameter param in _params)
			{
				NetVarParameterNode node = new NetVarParameterNode(param, this);
				UnderlyingModel.AddRootNode(node);
				varId.Add(param.Name);
			}
		}
	}

	internal class NetVarParameterNode : ITreeTableNode
	{
		private const int COLIDX_PARAMETERNAME = 0;
		private const int COLIDX_PARAMETERVALUE = 1;
		private const int COLIDX_PARAMETEDEFAULTVALUE = 2;
		#region members
		/// <summary>
		/// Static, so every row shares one scanner and one parser. This holds for s_token as well.
		/// </summary>
		private static PELTELOR.ElreVia.Core.LanguageModel.IScanner s_scanner =
				(APEnvironment.LanguageModelMgr as ILanguageModelManager21).CreateScanner( "", false, false, false, false );
		private static PELTELOR.ElreVia.Core.LanguageModel.IParser3 s_parser3 =
				(APEnvironment.LanguageModelMgr as ILanguageModelManager21).CreateParser( s_scanner ) as PELTELOR.ElreVia.Core.LanguageModel.IParser3;

		private INetVarParameter _nwParam;
		private NetVarParameterModel _model;
		private static IToken s_token;
		#endregion

		#region ctor
		public NetVarParameterNode(INetVarParameter nwParam, NetVarParameterModel model)
		{
			_nwParam = nwParam;
			_model = model;
		}
		#endregion	// END ctor

		#region ITreeTableNode Members

		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_PARAMETERNAME:
					return _nwParam.Name;
				case COLIDX_PARAMETERVALUE:
					return _nwParam.Value;
				case COLIDX_PARAMETEDEFAULTVALUE:
					return _nwParam.DefaultValue;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			// Edits to the name and default columns are ignored. Any index other than 0 to 2
			// throws.
			switch (nColumnIndex)
			{
				case COLIDX_PARAMETERVALUE:
					string stValue = value as string;
					stValue = stValue.Trim();
					// A value that fails the check is dropped without a message, so the cell keeps
					// its previous value.
					if (CheckValue(stValue))
					{
						_nwParam.Value = stValue;
						// Raises the change with this row's index under the root sentinel so the
						// view refreshes that row.
						_model.RaiseChanged(new TreeTableModelEventArgs(null, _model.Sentinel.GetIndex(this), this));
					}
					break;
				case COLIDX_PARAMETERNAME:
				case COLIDX_PARAMETEDEFAULTVALUE:
					return;	// not changeable
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public int GetIndex(ITreeTableNode node)
		{
			// Rows are flat and have no children, so GetIndex, GetChild and SwapChildren have
			// nothing to act on.
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			// nothing to do
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public bool IsEditable(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_PARAMETERNAME:
					return false;
				case COLIDX_PARAMETERVALUE:
					return true;
				case COLIDX_PARAMETEDEFAULTVALUE:
					return false;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}
		#endregion
		#region private methods
		/// <summary>
		/// Decides whether a trimmed value is acceptable for the parameter's declared type. It
		/// returns true only if exactly one literal of the expected kind is scanned and nothing
		/// follows it.
		/// </summary>
		private bool CheckValue(string stValuePrm)
		{
			string stValueLocal = stValuePrm;

			if("IPADDRESS" == _nwParam.Type.ToUpperInvariant())
			{
				try
				{
					if(stValueLocal.Split(new Char[]{'.'}).Length != 4)
						return false;
					System.Net.IPAddress ipaddr = System.Net.IPAddress.Parse(stValueLocal);
					return true;
				}
				catch
				{
					return false;
				}
			}

			bool fError;
			Operator sign;
			bool fUpper;
			ulong integer;
			// The type name itself (for example "INT") is parsed as a type declaration to find its
			// class. An unknown name gives null and the value is rejected.
			s_scanner.Initialize(this._nwParam.Type);
			PELTELOR.ElreVia.Core.LanguageModel.ICompiledType compiledType = s_parser3.ParseTypeDeclaration();
			if (compiledType == null)
				return false;

			switch (compiledType.Class)
			{
				case TypeClass.Byte:
				case TypeClass.Word:
				case TypeClass.DWord:
				case TypeClass.LWord:
				case TypeClass.SInt:
				case TypeClass.Int:
				case TypeClass.DInt:
				case TypeClass.LInt:
				case TypeClass.USInt:
				case TypeClass.UInt:
				case TypeClass.UDInt:
				case TypeClass.ULInt:
					// The type name is prepended as a typed literal: type INT with value "5" is
					// scanned as "INT#5". GetInteger then sets fError when the number does not
					// fit.
					s_scanner.Initialize(this._nwParam.Type + "#" + stValueLocal);
					s_scanner.GetNext(out s_token);
					if (s_token.Type != TokenType.IntegerLiteral)
					{
						// we didn't find anything => exit
						return false;
					}
					s_scanner.GetInteger(s_token, out integer, out fUpper, out sign, out fError);
					if (fError)
						return false;
					break;
				case TypeClass.Bool:
					// Unlike the numeric cases, no type prefix is added, so the value alone must
					// scan as a boolean literal.
					s_scanner.Initialize(stValueLocal);
					s_scanner.GetNext(out s_token);
					if (s_token.Type != TokenType.BooleanLiteral)
					{
						return false;
					}
					break;
				case TypeClass.String:
					// first trim the string
					stValueLocal = stValueLocal.Trim(new Char[] { '\'' });
					// now enclose with ticks
					stValueLocal = stValueLocal.Insert(0, "'");
					stValueLocal += "'";
					s_scanner.Initialize(stValueLocal);
					s_scanner.GetNext(out s_token);
					if (s_token.Type != TokenType.SingleByteCharacterString)
					{
						// we didn't find anything => exit
						return false;
					}
					break;
				case TypeClass.WString:
					// first trim the string
					stValueLocal = stValueLocal.Trim(new Char[] { '\"' });
					// now enclose with ticks
					stValueLocal = stValueLocal.Insert(0, "\"");
					stValueLocal += "\"";
					s_scanner.Initialize(stValueLocal);
					s_scanner.GetNext(out s_token);
					if (s_token.Type != TokenType.DoubleByteCharacterString)
					{
						// we didn't find anything => exit
						return false;
					}
					break;
				case TypeClass.Real:
				case TypeClass.LReal:
					// Uses the same typed-literal form as the integers, for example "REAL#1.5".
					// GetReal reports values it cannot represent through fError.
					s_scanner.Initialize(this._nwParam.Type + "#" + stValueLocal);
					s_scanner.GetNext(out s_token);
					if (s_token.Type != TokenType.RealLiteral)
					{
						// we didn't find anything => exit
						return false;
					}
					else
					{
						double realNum = 0.0;
						s_scanner.GetReal(s_token, out realNum, out sign, out fError);
						if (fError)
							return false;
					}
					break;
				case TypeClass.Time:
					// No prefix is added for TIME or LTIME, so the user's text must itself be a
					// complete duration literal of the matching kind.
					s_scanner.Initialize(stValueLocal);
					s_scanner.GetNext(out s_token);
					if (s_token.Type == TokenType.DurationLiteral)
					{
						UInt32 Duration = 0;
						s_scanner.GetDuration(s_token, out Duration, out fError);
						if (fError)
							return false;
					}
					else
					{
						// we didn't find anything => exit
						return false;
					}
					break;
				case TypeClass.LTime:
					s_scanner.Initialize(stValueLocal);
					s_scanner.GetNext(out s_token);
					if (s_token.Type == TokenType.LongDurationLiteral)
					{
						s_scanner.GetLDuration(s_token, out integer, out fError);
						if (fError)
							return false;
					}
					else
					{
						return false;
					}
					break;
				case TypeClass.DateAndTime:
					s_scanner.Initialize(stValueLocal);
					s_scanner.GetNext(out s_token);
					if (s_token.Type != TokenType.DateAndTimeLiteral)
					{
						return false;
					}
					break;
				case TypeClass.TimeOfDay:
					s_scanner.Initialize(stValueLocal);
					s_scanner.GetNext(out s_token);
					if (s_token.Type != TokenType.TimeOfDayLiteral)
					{
						// we didn't find anything => exit
						return false;
					}
					break;
				// Any other type class, such as a structure or an array, cannot be checked here
				// and is rejected.
				default:
					//	we didn't find a type we evaluate => exit
					return false;
			}

			// Rejects trailing input after the literal. For example, "5 6" for an INT scans as
			// INT#5 followed by another token.
			if (s_scanner.GetNext(out s_token) != TokenType.EOS)
			{
				return false;
			}

			return true;
		}

		#endregion

	}
}
