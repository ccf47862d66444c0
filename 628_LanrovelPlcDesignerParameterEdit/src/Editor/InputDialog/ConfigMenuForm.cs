/*
 * A dialog for editing a list of enum menu strings. Init sets the title, loads the strings into
 * the tab control as DInt entries and subscribes to its input-error event, so Init must run after
 * construction and before showing. While the control reports errors, OK stays disabled. After the
 * dialog closes, callers read IsChanged and GetEnumValues, which just forward to the control.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputDialog
{
    internal class ConfigMenuForm : Form
    {
        private IContainer components;
        private Button bCancel;
        private Button btOk;
        private TabEnumCtrl tabMenu;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public ConfigMenuForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ダイアログの初期化を行います。
        /// </summary>
        /// <param name="title">ダイアログのタイトル</param>
        /// <param name="enumMenus">Enum型メニューの一覧</param>
        internal void Init(string title, string[] enumMenus)
        {
            Text = title;
            tabMenu.Init(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.DInt, enumMenus);
            tabMenu.InputError += new EventHandler(TabMenu_InputError);
        }

        /// <summary>
        /// Enumメニュー入力エラー検出イベントハンドラ
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベント引数</param>
        private void TabMenu_InputError(object sender, EventArgs e)
        {
            // OK follows the control's error state both ways, so it is enabled again once HasError
            // clears.
            btOk.Enabled = !tabMenu.HasError;
        }

        /// <summary>
        /// 設定が変更されているかどうかを返します。
        /// </summary>
        public bool IsChanged { get { return this.tabMenu.IsChanged; } }

        /// <summary>
        /// 入力されたEnumメニュー情報を配列で返します。
        /// </summary>
        /// <returns>Enumメニュー情報</returns>
        public string[] GetEnumValues()
        {
            return this.tabMenu.GetEnumValues();
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it stays null here and the check
            // skips the call.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Because each button has a DialogResult, clicking it closes the dialog with OK or Cancel
        /// without a click handler. AcceptButton and CancelButton map Enter and Escape to the same
        /// buttons.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ConfigMenuForm));
            this.bCancel = new Button();
            this.btOk = new Button();
            this.tabMenu = new TabEnumCtrl();
            this.SuspendLayout();

            resources.ApplyResources(this.bCancel, "bCancel");
            this.bCancel.DialogResult = DialogResult.Cancel;
            this.bCancel.Name = "bCancel";
            this.bCancel.UseVisualStyleBackColor = true;

            resources.ApplyResources(this.btOk, "btOk");
            this.btOk.DialogResult = DialogResult.OK;
            this.btOk.Name = "btOk";
            this.btOk.UseVisualStyleBackColor = true;

            resources.ApplyResources(this.tabMenu, "tabMenu");
            this.tabMenu.BorderStyle = BorderStyle.FixedSingle;
            this.tabMenu.Name = "tabMenu";

            this.AcceptButton = this.btOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.bCancel;
            this.Controls.Add(this.tabMenu);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.btOk);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigMenuForm";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
    }
}
