using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Model;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Properties;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputDialog
{
    internal partial class PragmaEditorInputDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PragmaEditorInputDlg));
            this.label1 = new System.Windows.Forms.Label();
            this.tabCtrl = new System.Windows.Forms.TabControl();
            this.tabPageLimits = new System.Windows.Forms.TabPage();
            this.limitationCtrl = new Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputDialog.LimitationCtrl();
            this.chLimitsEnabled = new System.Windows.Forms.CheckBox();
            this.tabPageEnums = new System.Windows.Forms.TabPage();
            this.tabEnumInfo = new Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputDialog.TabEnumCtrl();
            this.chEnumsEnable = new System.Windows.Forms.CheckBox();
            this.tabPageBitCoded = new System.Windows.Forms.TabPage();
            this.tabBitCodedCtrl = new Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputDialog.TabBitCodedCtrl();
            this.chBitcodedEnable = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.tbDefaultValue = new Lanrovel.PlcDesigner.Common.Gui.TextBoxElreViaStyle();
            this.label8 = new System.Windows.Forms.Label();
            this.pnIndex = new System.Windows.Forms.Panel();
            this.tbSubIndex = new Lanrovel.PlcDesigner.Common.Gui.TextBoxElreViaStyle();
            this.tbIndexOffset = new Lanrovel.PlcDesigner.Common.Gui.TextBoxElreViaStyle();
            this.tbDisplayName = new System.Windows.Forms.TextBox();
            this.tbDisplayNameDE = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.tbUnit = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.tbUnitDE = new System.Windows.Forms.TextBox();
            this.pnFactor = new System.Windows.Forms.Panel();
            this.picArrowVarDown = new System.Windows.Forms.PictureBox();
            this.picArrowIndex = new System.Windows.Forms.PictureBox();
            this.picArrowVariable = new System.Windows.Forms.PictureBox();
            this.label12 = new System.Windows.Forms.Label();
            this.cbAccess = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.gbAttributeInternal = new System.Windows.Forms.GroupBox();
            this.ch_I = new System.Windows.Forms.CheckBox();
            this.ch_E = new System.Windows.Forms.CheckBox();
            this.ch_F = new System.Windows.Forms.CheckBox();
            this.ch_M = new System.Windows.Forms.CheckBox();
            this.ch_C = new System.Windows.Forms.CheckBox();
            this.ch_D = new System.Windows.Forms.CheckBox();
            this.ch_U = new System.Windows.Forms.CheckBox();
            this.ch_T = new System.Windows.Forms.CheckBox();
            this.ch_P = new System.Windows.Forms.CheckBox();
            this.ch_R = new System.Windows.Forms.CheckBox();
            this.ch_O = new System.Windows.Forms.CheckBox();
            this.btCancel = new System.Windows.Forms.Button();
            this.btOk = new System.Windows.Forms.Button();
            this.pnDefaultValue = new System.Windows.Forms.Panel();
            this.tbDataType = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.picArrowVarUp = new System.Windows.Forms.PictureBox();
            this.pnParaType = new System.Windows.Forms.Panel();
            this.variableInputCtrl = new Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VariableInputCtrl();
            this.label14 = new System.Windows.Forms.Label();
            this.btEditMenu = new System.Windows.Forms.Button();
            this.menuItem = new Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputDialog.MenuItemCtrl();
            this.tabCtrl.SuspendLayout();
            this.tabPageLimits.SuspendLayout();
            this.tabPageEnums.SuspendLayout();
            this.tabPageBitCoded.SuspendLayout();
            this.pnIndex.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picArrowVarDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picArrowIndex)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picArrowVariable)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.gbAttributeInternal.SuspendLayout();
            this.pnDefaultValue.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picArrowVarUp)).BeginInit();
            this.pnParaType.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tabCtrl
            // 
            resources.ApplyResources(this.tabCtrl, "tabCtrl");
            this.tabCtrl.Controls.Add(this.tabPageLimits);
            this.tabCtrl.Controls.Add(this.tabPageEnums);
            this.tabCtrl.Controls.Add(this.tabPageBitCoded);
            this.tabCtrl.Name = "tabCtrl";
            this.tabCtrl.SelectedIndex = 0;
            // 
            // tabPageLimits
            // 
            this.tabPageLimits.Controls.Add(this.limitationCtrl);
            this.tabPageLimits.Controls.Add(this.chLimitsEnabled);
            resources.ApplyResources(this.tabPageLimits, "tabPageLimits");
            this.tabPageLimits.Name = "tabPageLimits";
            this.tabPageLimits.UseVisualStyleBackColor = true;
            // 
            // limitationCtrl
            // 
            resources.ApplyResources(this.limitationCtrl, "limitationCtrl");
            this.limitationCtrl.Name = "limitationCtrl";
            this.limitationCtrl.InputError += new System.EventHandler(this.limitationCtrl_InputError);
            // 
            // chLimitsEnabled
            // 
            resources.ApplyResources(this.chLimitsEnabled, "chLimitsEnabled");
            this.chLimitsEnabled.Name = "chLimitsEnabled";
            this.chLimitsEnabled.UseVisualStyleBackColor = true;
            this.chLimitsEnabled.CheckedChanged += new System.EventHandler(this.ParameterType_CheckedChanged);
            // 
            // tabPageEnums
            // 
            this.tabPageEnums.Controls.Add(this.tabEnumInfo);
            this.tabPageEnums.Controls.Add(this.chEnumsEnable);
            resources.ApplyResources(this.tabPageEnums, "tabPageEnums");
            this.tabPageEnums.Name = "tabPageEnums";
            this.tabPageEnums.UseVisualStyleBackColor = true;
            // 
            // tabEnumInfo
            // 
            resources.ApplyResources(this.tabEnumInfo, "tabEnumInfo");
            this.tabEnumInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tabEnumInfo.Name = "tabEnumInfo";
            this.tabEnumInfo.InputError += new System.EventHandler(this.TabEnumInfo_InputError);
            // 
            // chEnumsEnable
            // 
            resources.ApplyResources(this.chEnumsEnable, "chEnumsEnable");
            this.chEnumsEnable.Name = "chEnumsEnable";
            this.chEnumsEnable.UseVisualStyleBackColor = true;
            this.chEnumsEnable.CheckedChanged += new System.EventHandler(this.ParameterType_CheckedChanged);
            // 
            // tabPageBitCoded
            // 
            this.tabPageBitCoded.Controls.Add(this.tabBitCodedCtrl);
            this.tabPageBitCoded.Controls.Add(this.chBitcodedEnable);
            resources.ApplyResources(this.tabPageBitCoded, "tabPageBitCoded");
            this.tabPageBitCoded.Name = "tabPageBitCoded";
            this.tabPageBitCoded.UseVisualStyleBackColor = true;
            // 
            // tabBitCodedCtrl
            // 
            resources.ApplyResources(this.tabBitCodedCtrl, "tabBitCodedCtrl");
            this.tabBitCodedCtrl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tabBitCodedCtrl.Name = "tabBitCodedCtrl";
            // 
            // chBitcodedEnable
            // 
            resources.ApplyResources(this.chBitcodedEnable, "chBitcodedEnable");
            this.chBitcodedEnable.Name = "chBitcodedEnable";
            this.chBitcodedEnable.UseVisualStyleBackColor = true;
            this.chBitcodedEnable.CheckedChanged += new System.EventHandler(this.ParameterType_CheckedChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // pnIndex
            // 
            this.pnIndex.Controls.Add(this.tbSubIndex);
            this.pnIndex.Controls.Add(this.tbIndexOffset);
            this.pnIndex.Controls.Add(this.label1);
            this.pnIndex.Controls.Add(this.label2);
            this.pnIndex.Controls.Add(this.label3);
            resources.ApplyResources(this.pnIndex, "pnIndex");
            this.pnIndex.Name = "pnIndex";
            // 
            // tbSubIndex
            // 
            this.tbSubIndex.AfterCommaMax = 0;
            resources.ApplyResources(this.tbSubIndex, "tbSubIndex");
            this.tbSubIndex.Multiline = false;
            this.tbSubIndex.Name = "tbSubIndex";
            this.tbSubIndex.OnEndEdit += new System.EventHandler(this.ContentChanged);
            this.tbSubIndex.OnValidateInput += new Lanrovel.PlcDesigner.Common.Gui.TextBoxElreViaStyle.EventHandlerValidateInput(this.tbSubIndex_OnValidateInput);
            // 
            // tbIndexOffset
            // 
            this.tbIndexOffset.AfterCommaMax = 0;
            resources.ApplyResources(this.tbIndexOffset, "tbIndexOffset");
            this.tbIndexOffset.Multiline = false;
            this.tbIndexOffset.Name = "tbIndexOffset";
            this.tbIndexOffset.OnEndEdit += new System.EventHandler(this.ContentChanged);
            this.tbIndexOffset.OnValidateInput += new Lanrovel.PlcDesigner.Common.Gui.TextBoxElreViaStyle.EventHandlerValidateInput(this.tbIndexOffset_OnValidateInput);
            // 
            // tbDisplayName
            // 
            resources.ApplyResources(this.tbDisplayName, "tbDisplayName");
            this.tbDisplayName.Name = "tbDisplayName";
            this.tbDisplayName.TextChanged += new System.EventHandler(this.ContentChanged);
            // 
            // tbDisplayNameDE
            // 
            resources.ApplyResources(this.tbDisplayNameDE, "tbDisplayNameDE");
            this.tbDisplayNameDE.Name = "tbDisplayNameDE";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // tbUnit
            // 
            resources.ApplyResources(this.tbUnit, "tbUnit");
            this.tbUnit.Name = "tbUnit";
            this.tbUnit.TextChanged += new System.EventHandler(this.ContentChanged);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // tbUnitDE
            // 
            resources.ApplyResources(this.tbUnitDE, "tbUnitDE");
            this.tbUnitDE.Name = "tbUnitDE";
            this.tbUnitDE.TextChanged += new System.EventHandler(this.ContentChanged);
            // 
            // pnFactor
            // 
            resources.ApplyResources(this.pnFactor, "pnFactor");
            this.pnFactor.Name = "pnFactor";
            // 
            // picArrowVarDown
            // 
            resources.ApplyResources(this.picArrowVarDown, "picArrowVarDown");
            this.picArrowVarDown.Image = global::Lanrovel.PlcDesigner.ParameterEditor.Plugin.Properties.Resources.arrowDown;
            this.picArrowVarDown.Name = "picArrowVarDown";
            this.picArrowVarDown.TabStop = false;
            // 
            // picArrowIndex
            // 
            this.picArrowIndex.Image = global::Lanrovel.PlcDesigner.ParameterEditor.Plugin.Properties.Resources.arrowRight2;
            resources.ApplyResources(this.picArrowIndex, "picArrowIndex");
            this.picArrowIndex.Name = "picArrowIndex";
            this.picArrowIndex.TabStop = false;
            // 
            // picArrowVariable
            // 
            this.picArrowVariable.Image = global::Lanrovel.PlcDesigner.ParameterEditor.Plugin.Properties.Resources.arrowRight2;
            resources.ApplyResources(this.picArrowVariable, "picArrowVariable");
            this.picArrowVariable.Name = "picArrowVariable";
            this.picArrowVariable.TabStop = false;
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // cbAccess
            // 
            this.cbAccess.FormattingEnabled = true;
            this.cbAccess.Items.AddRange(new object[] {
            resources.GetString("cbAccess.Items"),
            resources.GetString("cbAccess.Items1")});
            resources.ApplyResources(this.cbAccess, "cbAccess");
            this.cbAccess.Name = "cbAccess";
            this.cbAccess.SelectedIndexChanged += new System.EventHandler(this.cbAccess_SelectedIndexChanged);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.gbAttributeInternal);
            this.groupBox1.Controls.Add(this.ch_T);
            this.groupBox1.Controls.Add(this.ch_P);
            this.groupBox1.Controls.Add(this.ch_R);
            this.groupBox1.Controls.Add(this.ch_O);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // gbAttributeInternal
            // 
            resources.ApplyResources(this.gbAttributeInternal, "gbAttributeInternal");
            this.gbAttributeInternal.Controls.Add(this.ch_I);
            this.gbAttributeInternal.Controls.Add(this.ch_E);
            this.gbAttributeInternal.Controls.Add(this.ch_F);
            this.gbAttributeInternal.Controls.Add(this.ch_M);
            this.gbAttributeInternal.Controls.Add(this.ch_C);
            this.gbAttributeInternal.Controls.Add(this.ch_D);
            this.gbAttributeInternal.Controls.Add(this.ch_U);
            this.gbAttributeInternal.Name = "gbAttributeInternal";
            this.gbAttributeInternal.TabStop = false;
            // 
            // ch_I
            // 
            resources.ApplyResources(this.ch_I, "ch_I");
            this.ch_I.Name = "ch_I";
            this.ch_I.UseVisualStyleBackColor = true;
            this.ch_I.CheckedChanged += new System.EventHandler(this.ContentChanged);
            // 
            // ch_E
            // 
            resources.ApplyResources(this.ch_E, "ch_E");
            this.ch_E.Name = "ch_E";
            this.ch_E.UseVisualStyleBackColor = true;
            this.ch_E.CheckedChanged += new System.EventHandler(this.ContentChanged);
            // 
            // ch_F
            // 
            resources.ApplyResources(this.ch_F, "ch_F");
            this.ch_F.Name = "ch_F";
            this.ch_F.UseVisualStyleBackColor = true;
            this.ch_F.CheckedChanged += new System.EventHandler(this.ContentChanged);
            // 
            // ch_M
            // 
            resources.ApplyResources(this.ch_M, "ch_M");
            this.ch_M.Name = "ch_M";
            this.ch_M.UseVisualStyleBackColor = true;
            this.ch_M.CheckedChanged += new System.EventHandler(this.ContentChanged);
            // 
            // ch_C
            // 
            resources.ApplyResources(this.ch_C, "ch_C");
            this.ch_C.Name = "ch_C";
            this.ch_C.UseVisualStyleBackColor = true;
            this.ch_C.CheckedChanged += new System.EventHandler(this.ContentChanged);
            // 
            // ch_D
            // 
            resources.ApplyResources(this.ch_D, "ch_D");
            this.ch_D.Name = "ch_D";
            this.ch_D.UseVisualStyleBackColor = true;
            // 
            // ch_U
            // 
            resources.ApplyResources(this.ch_U, "ch_U");
            this.ch_U.Name = "ch_U";
            this.ch_U.UseVisualStyleBackColor = true;
            this.ch_U.CheckedChanged += new System.EventHandler(this.ContentChanged);
            // 
            // ch_T
            // 
            resources.ApplyResources(this.ch_T, "ch_T");
            this.ch_T.Name = "ch_T";
            this.ch_T.UseVisualStyleBackColor = true;
            this.ch_T.CheckedChanged += new System.EventHandler(this.ContentChanged);
            // 
            // ch_P
            // 
            resources.ApplyResources(this.ch_P, "ch_P");
            this.ch_P.Name = "ch_P";
            this.ch_P.UseVisualStyleBackColor = true;
            this.ch_P.CheckedChanged += new System.EventHandler(this.ContentChanged);
            // 
            // ch_R
            // 
            resources.ApplyResources(this.ch_R, "ch_R");
            this.ch_R.Name = "ch_R";
            this.ch_R.UseVisualStyleBackColor = true;
            this.ch_R.CheckedChanged += new System.EventHandler(this.ContentChanged);
            // 
            // ch_O
            // 
            resources.ApplyResources(this.ch_O, "ch_O");
            this.ch_O.Name = "ch_O";
            this.ch_O.UseVisualStyleBackColor = true;
            this.ch_O.CheckedChanged += new System.EventHandler(this.ContentChanged);
            // 
            // btCancel
            // 
            resources.ApplyResources(this.btCancel, "btCancel");
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Name = "btCancel";
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // btOk
            // 
            resources.ApplyResources(this.btOk, "btOk");
            this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOk.Name = "btOk";
            this.btOk.UseVisualStyleBackColor = true;
            // 
            // pnDefaultValue
            // 
            this.pnDefaultValue.Controls.Add(this.tbDataType);
            this.pnDefaultValue.Controls.Add(this.label13);
            this.pnDefaultValue.Controls.Add(this.tbUnit);
            this.pnDefaultValue.Controls.Add(this.label7);
            this.pnDefaultValue.Controls.Add(this.tbDefaultValue);
            this.pnDefaultValue.Controls.Add(this.label10);
            this.pnDefaultValue.Controls.Add(this.tbUnitDE);
            this.pnDefaultValue.Controls.Add(this.label11);
            resources.ApplyResources(this.pnDefaultValue, "pnDefaultValue");
            this.pnDefaultValue.Name = "pnDefaultValue";
            // 
            // tbDataType
            // 
            resources.ApplyResources(this.tbDataType, "tbDataType");
            this.tbDataType.Name = "tbDataType";
            this.tbDataType.ReadOnly = true;
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // tbDefaultValue
            // 
            this.tbDefaultValue.AfterCommaMax = 0;
            resources.ApplyResources(this.tbDefaultValue, "tbDefaultValue");
            this.tbDefaultValue.Multiline = false;
            this.tbDefaultValue.Name = "tbDefaultValue";
            this.tbDefaultValue.OnEndEdit += new System.EventHandler(this.ContentChanged);
            this.tbDefaultValue.OnValidateInput += new Lanrovel.PlcDesigner.Common.Gui.TextBoxElreViaStyle.EventHandlerValidateInput(this.OnValidateInput_DefaultValue);
            // 
            // picArrowVarUp
            // 
            resources.ApplyResources(this.picArrowVarUp, "picArrowVarUp");
            this.picArrowVarUp.Image = global::Lanrovel.PlcDesigner.ParameterEditor.Plugin.Properties.Resources.arrowUp;
            this.picArrowVarUp.Name = "picArrowVarUp";
            this.picArrowVarUp.TabStop = false;
            // 
            // pnParaType
            // 
            resources.ApplyResources(this.pnParaType, "pnParaType");
            this.pnParaType.Controls.Add(this.variableInputCtrl);
            this.pnParaType.Controls.Add(this.tabCtrl);
            this.pnParaType.Controls.Add(this.picArrowVarUp);
            this.pnParaType.Controls.Add(this.label4);
            this.pnParaType.Controls.Add(this.picArrowVarDown);
            this.pnParaType.Name = "pnParaType";
            // 
            // variableInputCtrl
            // 
            resources.ApplyResources(this.variableInputCtrl, "variableInputCtrl");
            this.variableInputCtrl.Name = "variableInputCtrl";
            this.variableInputCtrl.InputError += new System.EventHandler(this.variableInputCtrl_InputError);
            this.variableInputCtrl.VariableInputChanged += new System.EventHandler(this.variableInputCtrl_VariableInputChanged);
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // btEditMenu
            // 
            resources.ApplyResources(this.btEditMenu, "btEditMenu");
            this.btEditMenu.Name = "btEditMenu";
            this.btEditMenu.UseVisualStyleBackColor = true;
            this.btEditMenu.Click += new System.EventHandler(this.btEditMenu_Click);
            // 
            // menuItem
            // 
            resources.ApplyResources(this.menuItem, "menuItem");
            this.menuItem.Name = "menuItem";
            // 
            // PragmaEditorInputDlg
            // 
            this.AcceptButton = this.btOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.Controls.Add(this.menuItem);
            this.Controls.Add(this.btEditMenu);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.pnParaType);
            this.Controls.Add(this.pnDefaultValue);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOk);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.cbAccess);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.picArrowVariable);
            this.Controls.Add(this.picArrowIndex);
            this.Controls.Add(this.pnFactor);
            this.Controls.Add(this.tbDisplayNameDE);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.tbDisplayName);
            this.Controls.Add(this.pnIndex);
            this.Controls.Add(this.label8);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PragmaEditorInputDlg";
            this.ShowInTaskbar = false;
            this.tabCtrl.ResumeLayout(false);
            this.tabPageLimits.ResumeLayout(false);
            this.tabPageLimits.PerformLayout();
            this.tabPageEnums.ResumeLayout(false);
            this.tabPageEnums.PerformLayout();
            this.tabPageBitCoded.ResumeLayout(false);
            this.tabPageBitCoded.PerformLayout();
            this.pnIndex.ResumeLayout(false);
            this.pnIndex.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picArrowVarDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picArrowIndex)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picArrowVariable)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.gbAttributeInternal.ResumeLayout(false);
            this.gbAttributeInternal.PerformLayout();
            this.pnDefaultValue.ResumeLayout(false);
            this.pnDefaultValue.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picArrowVarUp)).EndInit();
            this.pnParaType.ResumeLayout(false);
            this.pnParaType.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private TabControl tabCtrl;
        private TabPage tabPageLimits;
        private System.Windows.Forms.CheckBox chLimitsEnabled;
        private TabPage tabPageEnums;
        private System.Windows.Forms.CheckBox chEnumsEnable;
        private TabPage tabPageBitCoded;
        private System.Windows.Forms.CheckBox chBitcodedEnable;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label7;
        private Lanrovel.PlcDesigner.Common.Gui.TextBoxElreViaStyle tbDefaultValue;
        private System.Windows.Forms.Label label8;
        private Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputDialog.TabEnumCtrl tabEnumInfo;
        private TabBitCodedCtrl tabBitCodedCtrl;
        private System.Windows.Forms.Panel pnIndex;
        private System.Windows.Forms.TextBox tbDisplayName;
        private System.Windows.Forms.TextBox tbDisplayNameDE;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox tbUnit;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox tbUnitDE;
        private System.Windows.Forms.Panel pnFactor;
        private System.Windows.Forms.PictureBox picArrowVarDown;
        private System.Windows.Forms.PictureBox picArrowIndex;
        private System.Windows.Forms.PictureBox picArrowVariable;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.ComboBox cbAccess;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox gbAttributeInternal;
        private System.Windows.Forms.CheckBox ch_T;
        private System.Windows.Forms.CheckBox ch_P;
        private System.Windows.Forms.CheckBox ch_R;
        private System.Windows.Forms.CheckBox ch_C;
        private System.Windows.Forms.CheckBox ch_O;
        private System.Windows.Forms.CheckBox ch_I;
        private System.Windows.Forms.CheckBox ch_E;
        private System.Windows.Forms.CheckBox ch_F;
        private System.Windows.Forms.CheckBox ch_M;
        private System.Windows.Forms.CheckBox ch_D;
        private System.Windows.Forms.CheckBox ch_U;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btOk;
        private LimitationCtrl limitationCtrl;
        private System.Windows.Forms.Panel pnDefaultValue;
        private System.Windows.Forms.PictureBox picArrowVarUp;
        private System.Windows.Forms.Panel pnParaType;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox tbDataType;
        private Label label14;
        private Button btEditMenu;
        private Common.Gui.TextBoxElreViaStyle tbSubIndex;
        private Common.Gui.TextBoxElreViaStyle tbIndexOffset;
        private MenuItemCtrl menuItem;
        private VariableInputCtrl variableInputCtrl;
    }
}
