namespace Lanrovel.Motion.Implementations.View.Views
{
	public partial class ToolBarView
	{
		/// <summary>
		///     Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		///     Clean up any resources being used.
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

		#region Component Designer generated code

		/// <summary>
		///     Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolBarView));
			this.lblLastSelectedObjectId = new System.Windows.Forms.Label();
			this.lblCmdName = new System.Windows.Forms.Label();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.tsBtnCut = new System.Windows.Forms.ToolStripButton();
			this.tsBtnCopy = new System.Windows.Forms.ToolStripButton();
			this.tsBtnPaste = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
			this.tsBtnAddSegment = new System.Windows.Forms.ToolStripButton();
			this.tsBtnDeleteCurves = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.tsBtnSelectAll = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.tsBtnFlipHorizontal = new System.Windows.Forms.ToolStripButton();
			this.tsBtnFlipVertical = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.tsBtnUndo = new System.Windows.Forms.ToolStripButton();
			this.tsBtnRedo = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.tsBtnZoomPlus = new System.Windows.Forms.ToolStripButton();
			this.tsBtnZoomMinus = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.tsBtnReferenceLine = new System.Windows.Forms.ToolStripButton();
			this.tsBtnPrint = new System.Windows.Forms.ToolStripButton();
			this.tsBtnSettings = new System.Windows.Forms.ToolStripButton();
			this.tsBtnDebug = new System.Windows.Forms.ToolStripButton();
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.tsBtnNew = new System.Windows.Forms.ToolStripButton();
			this.tsddbLoad = new System.Windows.Forms.ToolStripDropDownButton();
			this.tsBtnLoad = new System.Windows.Forms.ToolStripMenuItem();
			this.tsBinaryCurveLoader = new System.Windows.Forms.ToolStripMenuItem();
			this.tsTappetTrackBinaryLoader = new System.Windows.Forms.ToolStripMenuItem();
			this.tsddbSave = new System.Windows.Forms.ToolStripDropDownButton();
			this.tsBtnSave = new System.Windows.Forms.ToolStripMenuItem();
			this.tsCurveBinaryWriter = new System.Windows.Forms.ToolStripMenuItem();
			this.tsTappetTrackBinaryWriter = new System.Windows.Forms.ToolStripMenuItem();
			this.tsBtnAddTappet = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.tsBtnFunctionPoint = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
			this.tsBtnViewChange = new System.Windows.Forms.ToolStripButton();
			this.tsButtonViewShow = new System.Windows.Forms.ToolStripDropDownButton();
			this.toolStripParentViewItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripDerivedViewItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripTrackViewItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
			this.tsBtnHelp = new System.Windows.Forms.ToolStripButton();
			this.tsBtnVref = new System.Windows.Forms.ToolStripDropDownButton();
			this.tsVRefVelocity = new System.Windows.Forms.ToolStripMenuItem();
			this.tsVRefNormed = new System.Windows.Forms.ToolStripMenuItem();
			this.tsVRefXY = new System.Windows.Forms.ToolStripMenuItem();
			this.tsCamTrackNameLabel = new System.Windows.Forms.ToolStripLabel();
			this.toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblLastSelectedObjectId
			// 
			resources.ApplyResources(this.lblLastSelectedObjectId, "lblLastSelectedObjectId");
			this.lblLastSelectedObjectId.BackColor = System.Drawing.SystemColors.Control;
			this.lblLastSelectedObjectId.ForeColor = System.Drawing.Color.ForestGreen;
			this.lblLastSelectedObjectId.Name = "lblLastSelectedObjectId";
			// 
			// lblCmdName
			// 
			resources.ApplyResources(this.lblCmdName, "lblCmdName");
			this.lblCmdName.BackColor = System.Drawing.SystemColors.Control;
			this.lblCmdName.ForeColor = System.Drawing.Color.Red;
			this.lblCmdName.Name = "lblCmdName";
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// tsBtnCut
			// 
			this.tsBtnCut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsBtnCut.Image = global::Lanrovel.Motion.Implementations.View.Properties.Resources.cut_16x16;
			resources.ApplyResources(this.tsBtnCut, "tsBtnCut");
			this.tsBtnCut.Name = "tsBtnCut";
			// 
			// tsBtnCopy
			// 
			this.tsBtnCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsBtnCopy.Image = global::Lanrovel.Motion.Implementations.View.Properties.Resources.copy_16x16;
			resources.ApplyResources(this.tsBtnCopy, "tsBtnCopy");
			this.tsBtnCopy.Name = "tsBtnCopy";
			// 
			// tsBtnPaste
			// 
			this.tsBtnPaste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsBtnPaste.Image = global::Lanrovel.Motion.Implementations.View.Properties.Resources.paste_16x16;
			resources.ApplyResources(this.tsBtnPaste, "tsBtnPaste");
			this.tsBtnPaste.Name = "tsBtnPaste";
			// 
			// toolStripSeparator10
			// 
			this.toolStripSeparator10.Name = "toolStripSeparator10";
			resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
			// 
			// tsBtnAddSegment
			// 
			this.tsBtnAddSegment.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsBtnAddSegment.Image = global::Lanrovel.Motion.Implementations.View.Properties.Resources.add_segment_16x16;
			this.tsBtnAddSegment.Name = "tsBtnAddSegment";
			resources.ApplyResources(this.tsBtnAddSegment, "tsBtnAddSegment");
			// 
			// tsBtnDeleteCurves
			// 
			this.tsBtnDeleteCurves.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsBtnDeleteCurves.Image = global::Lanrovel.Motion.Implementations.View.Properties.Resources.delete_16x16;
			resources.ApplyResources(this.tsBtnDeleteCurves, "tsBtnDeleteCurves");
			this.tsBtnDeleteCurves.Name = "tsBtnDeleteCurves";
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
			// 
			// tsBtnSelectAll
			// 
			this.tsBtnSelectAll.CheckOnClick = true;
			this.tsBtnSelectAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tsBtnSelectAll, "tsBtnSelectAll");
			this.tsBtnSelectAll.Name = "tsBtnSelectAll";
			this.tsBtnSelectAll.CheckStateChanged += new System.EventHandler(this.tsBtnSelectAll_CheckStateChanged);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// tsBtnFlipHorizontal
			// 
			this.tsBtnFlipHorizontal.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsBtnFlipHorizontal.Image = global::Lanrovel.Motion.Implementations.View.Properties.Resources.horizontal_flip_16x16;
			resources.ApplyResources(this.tsBtnFlipHorizontal, "tsBtnFlipHorizontal");
			this.tsBtnFlipHorizontal.Name = "tsBtnFlipHorizontal";
			// 
			// tsBtnFlipVertical
			// 
			this.tsBtnFlipVertical.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsBtnFlipVertical.Image = global::Lanrovel.Motion.Implementations.View.Properties.Resources.vertical_flip_16x16;
			resources.ApplyResources(this.tsBtnFlipVertical, "tsBtnFlipVertical");
			this.tsBtnFlipVertical.Name = "tsBtnFlipVertical";
			// 
			// toolStripSeparator7
			// 
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
			// 
			// tsBtnUndo
			// 
			this.tsBtnUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsBtnUndo.Image = global::Lanrovel.Motion.Implementations.View.Properties.Resources.undo_16x16;
			resources.ApplyResources(this.tsBtnUndo, "tsBtnUndo");
			this.tsBtnUndo.Name = "tsBtnUndo";
			// 
			// tsBtnRedo
			// 
			this.tsBtnRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsBtnRedo.Image = global::Lanrovel.Motion.Implementations.View.Properties.Resources.redo_16x16;
			resources.ApplyResources(this.tsBtnRedo, "tsBtnRedo");
			this.tsBtnRedo.Name = "tsBtnRedo";
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			// 
			// tsBtnZoomPlus
			// 
			this.tsBtnZoomPlus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsBtnZoomPlus.Image = global::Lanrovel.Motion.Implementations.View.Properties.Resources.zoom_16x16;
			resources.ApplyResources(this.tsBtnZoomPlus, "tsBtnZoomPlus");
			this.tsBtnZoomPlus.Name = "tsBtnZoomPlus";
			// 
			// tsBtnZoomMinus
			// 
			this.tsBtnZoomMinus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsBtnZoomMinus.Image = global::Lanrovel.Motion.Implementations.View.Properties.Resources.view_reset_16x16;
			resources.ApplyResources(this.tsBtnZoomMinus, "tsBtnZoomMinus");
			this.tsBtnZoomMinus.Name = "tsBtnZoomMinus";
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
			// 
			// tsBtnReferenceLine
			// 
			this.tsBtnReferenceLine.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsBtnReferenceLine.Image = global::Lanrovel.Motion.Implementations.View.Properties.Resources.ruler_16x16;
			resources.ApplyResources(this.tsBtnReferenceLine, "tsBtnReferenceLine");
			this.tsBtnReferenceLine.Name = "tsBtnReferenceLine";
			// 
			// tsBtnPrint
			// 
			this.tsBtnPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsBtnPrint.Image = global::Lanrovel.Motion.Implementations.View.Properties.Resources.print_16x16;
			resources.ApplyResources(this.tsBtnPrint, "tsBtnPrint");
			this.tsBtnPrint.Name = "tsBtnPrint";
			// 
			// tsBtnSettings
			// 
			this.tsBtnSettings.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tsBtnSettings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsBtnSettings.Image = global::Lanrovel.Motion.Implementations.View.Properties.Resources.settings_16x16;
			resources.ApplyResources(this.tsBtnSettings, "tsBtnSettings");
			this.tsBtnSettings.Name = "tsBtnSettings";
			// 
			// tsBtnDebug
			// 
			this.tsBtnDebug.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsBtnDebug.Image = global::Lanrovel.Motion.Implementations.View.Properties.Resources.debug;
			resources.ApplyResources(this.tsBtnDebug, "tsBtnDebug");
			this.tsBtnDebug.Name = "tsBtnDebug";
			// 
			// toolStrip
			// 
			this.toolStrip.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.toolStrip, "toolStrip");
			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsBtnNew,
			this.tsddbLoad,
			this.tsddbSave,
			this.toolStripSeparator3,
			this.tsBtnAddSegment,
			this.tsBtnAddTappet,
			this.tsBtnDeleteCurves,
			this.toolStripSeparator10,
			this.tsBtnFlipHorizontal,
			this.tsBtnFlipVertical,
			this.toolStripSeparator2,
			this.tsBtnCut,
			this.tsBtnCopy,
			this.tsBtnPaste,
			this.toolStripSeparator7,
			this.tsBtnUndo,
			this.tsBtnRedo,
			this.toolStripSeparator1,
			this.tsBtnZoomPlus,
			this.tsBtnZoomMinus,
			this.toolStripSeparator4,
			this.tsBtnReferenceLine,
			this.toolStripSeparator5,
			this.tsBtnPrint,
			this.toolStripSeparator11,
			this.tsBtnSelectAll,
			this.toolStripSeparator6,
			this.tsBtnFunctionPoint,
			this.toolStripSeparator12,
			this.tsBtnDebug,
			this.tsBtnViewChange,
			this.tsButtonViewShow,
			this.toolStripSeparator8,
			this.tsBtnHelp,
			this.tsBtnSettings,
			this.tsBtnVref,
			this.tsCamTrackNameLabel});
			this.toolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			// 
			// tsBtnNew
			// 
			this.tsBtnNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsBtnNew.Image = global::Lanrovel.Motion.Implementations.View.Properties.Resources.new_16x16;
			resources.ApplyResources(this.tsBtnNew, "tsBtnNew");
			this.tsBtnNew.Name = "tsBtnNew";
			// 
			// tsddbLoad
			// 
			this.tsddbLoad.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsddbLoad.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsBtnLoad,
			this.tsBinaryCurveLoader,
			this.tsTappetTrackBinaryLoader});
			this.tsddbLoad.Image = global::Lanrovel.Motion.Implementations.View.Properties.Resources.open_16x16;
			resources.ApplyResources(this.tsddbLoad, "tsddbLoad");
			this.tsddbLoad.Name = "tsddbLoad";
			// 
			// tsBtnLoad
			// 
			this.tsBtnLoad.Name = "tsBtnLoad";
			resources.ApplyResources(this.tsBtnLoad, "tsBtnLoad");
			this.tsBtnLoad.Click += new System.EventHandler(this.OnToolStripMenuItemClicked);
			// 
			// tsBinaryCurveLoader
			// 
			this.tsBinaryCurveLoader.Name = "tsBinaryCurveLoader";
			resources.ApplyResources(this.tsBinaryCurveLoader, "tsBinaryCurveLoader");
			this.tsBinaryCurveLoader.Click += new System.EventHandler(this.OnToolStripMenuItemClicked);
			// 
			// tsTappetTrackBinaryLoader
			// 
			this.tsTappetTrackBinaryLoader.Name = "tsTappetTrackBinaryLoader";
			resources.ApplyResources(this.tsTappetTrackBinaryLoader, "tsTappetTrackBinaryLoader");
			this.tsTappetTrackBinaryLoader.Click += new System.EventHandler(this.OnToolStripMenuItemClicked);
			// 
			// tsddbSave
			// 
			this.tsddbSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsddbSave.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsBtnSave,
			this.tsCurveBinaryWriter,
			this.tsTappetTrackBinaryWriter});
			this.tsddbSave.Image = global::Lanrovel.Motion.Implementations.View.Properties.Resources.save_16x16;
			resources.ApplyResources(this.tsddbSave, "tsddbSave");
			this.tsddbSave.Name = "tsddbSave";
			// 
			// tsBtnSave
			// 
			this.tsBtnSave.Name = "tsBtnSave";
			resources.ApplyResources(this.tsBtnSave, "tsBtnSave");
			this.tsBtnSave.Click += new System.EventHandler(this.OnToolStripMenuItemClicked);
			// 
			// tsCurveBinaryWriter
			// 
			this.tsCurveBinaryWriter.Name = "tsCurveBinaryWriter";
			resources.ApplyResources(this.tsCurveBinaryWriter, "tsCurveBinaryWriter");
			this.tsCurveBinaryWriter.Click += new System.EventHandler(this.OnToolStripMenuItemClicked);
			// 
			// tsTappetTrackBinaryWriter
			// 
			this.tsTappetTrackBinaryWriter.Name = "tsTappetTrackBinaryWriter";
			resources.ApplyResources(this.tsTappetTrackBinaryWriter, "tsTappetTrackBinaryWriter");
			this.tsTappetTrackBinaryWriter.Click += new System.EventHandler(this.OnToolStripMenuItemClicked);
			// 
			// tsBtnAddTappet
			// 
			this.tsBtnAddTappet.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsBtnAddTappet.Image = global::Lanrovel.Motion.Implementations.View.Properties.Resources.add_tappet_16x16;
			this.tsBtnAddTappet.Name = "tsBtnAddTappet";
			resources.ApplyResources(this.tsBtnAddTappet, "tsBtnAddTappet");
			// 
			// toolStripSeparator11
			// 
			this.toolStripSeparator11.Name = "toolStripSeparator11";
			resources.ApplyResources(this.toolStripSeparator11, "toolStripSeparator11");
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
			// 
			// tsBtnFunctionPoint
			// 
			this.tsBtnFunctionPoint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tsBtnFunctionPoint, "tsBtnFunctionPoint");
			this.tsBtnFunctionPoint.Name = "tsBtnFunctionPoint";
			// 
			// toolStripSeparator12
			// 
			this.toolStripSeparator12.Name = "toolStripSeparator12";
			resources.ApplyResources(this.toolStripSeparator12, "toolStripSeparator12");
			// 
			// tsBtnViewChange
			// 
			this.tsBtnViewChange.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tsBtnViewChange.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsBtnViewChange.Image = global::Lanrovel.Motion.Implementations.View.Properties.Resources.table_16x16;
			resources.ApplyResources(this.tsBtnViewChange, "tsBtnViewChange");
			this.tsBtnViewChange.Name = "tsBtnViewChange";
			// 
			// tsButtonViewShow
			// 
			this.tsButtonViewShow.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tsButtonViewShow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsButtonViewShow.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripParentViewItem,
			this.toolStripDerivedViewItem,
			this.toolStripTrackViewItem});
			this.tsButtonViewShow.Image = global::Lanrovel.Motion.Implementations.View.Properties.Resources.layout_16x16;
			resources.ApplyResources(this.tsButtonViewShow, "tsButtonViewShow");
			this.tsButtonViewShow.Name = "tsButtonViewShow";
			// 
			// toolStripParentViewItem
			// 
			this.toolStripParentViewItem.Checked = true;
			this.toolStripParentViewItem.CheckOnClick = true;
			this.toolStripParentViewItem.CheckState = System.Windows.Forms.CheckState.Checked;
			this.toolStripParentViewItem.Name = "toolStripParentViewItem";
			resources.ApplyResources(this.toolStripParentViewItem, "toolStripParentViewItem");
			this.toolStripParentViewItem.CheckStateChanged += new System.EventHandler(this.toolStripViewItem_CheckStateChanged);
			// 
			// toolStripDerivedViewItem
			// 
			this.toolStripDerivedViewItem.Checked = true;
			this.toolStripDerivedViewItem.CheckOnClick = true;
			this.toolStripDerivedViewItem.CheckState = System.Windows.Forms.CheckState.Checked;
			this.toolStripDerivedViewItem.Name = "toolStripDerivedViewItem";
			resources.ApplyResources(this.toolStripDerivedViewItem, "toolStripDerivedViewItem");
			this.toolStripDerivedViewItem.CheckStateChanged += new System.EventHandler(this.toolStripViewItem_CheckStateChanged);
			// 
			// toolStripTrackViewItem
			// 
			this.toolStripTrackViewItem.Checked = true;
			this.toolStripTrackViewItem.CheckOnClick = true;
			this.toolStripTrackViewItem.CheckState = System.Windows.Forms.CheckState.Checked;
			this.toolStripTrackViewItem.Name = "toolStripTrackViewItem";
			resources.ApplyResources(this.toolStripTrackViewItem, "toolStripTrackViewItem");
			this.toolStripTrackViewItem.CheckStateChanged += new System.EventHandler(this.toolStripViewItem_CheckStateChanged);
			// 
			// toolStripSeparator8
			// 
			this.toolStripSeparator8.Name = "toolStripSeparator8";
			resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
			// 
			// tsBtnHelp
			// 
			this.tsBtnHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsBtnHelp.Image = global::Lanrovel.Motion.Implementations.View.Properties.Resources.help_16x16;
			resources.ApplyResources(this.tsBtnHelp, "tsBtnHelp");
			this.tsBtnHelp.Name = "tsBtnHelp";
			// 
			// tsBtnVref
			// 
			this.tsBtnVref.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tsBtnVref.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsBtnVref.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsVRefVelocity,
			this.tsVRefNormed,
			this.tsVRefXY});
			resources.ApplyResources(this.tsBtnVref, "tsBtnVref");
			this.tsBtnVref.Name = "tsBtnVref";
			// 
			// tsVRefVelocity
			// 
			this.tsVRefVelocity.Name = "tsVRefVelocity";
			resources.ApplyResources(this.tsVRefVelocity, "tsVRefVelocity");
			// 
			// tsVRefNormed
			// 
			this.tsVRefNormed.Name = "tsVRefNormed";
			resources.ApplyResources(this.tsVRefNormed, "tsVRefNormed");
			// 
			// tsVRefXY
			// 
			this.tsVRefXY.Name = "tsVRefXY";
			resources.ApplyResources(this.tsVRefXY, "tsVRefXY");
			// 
			// tsCamTrackNameLabel
			// 
			this.tsCamTrackNameLabel.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tsCamTrackNameLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.tsCamTrackNameLabel.Margin = new System.Windows.Forms.Padding(8, 1, 8, 2);
			this.tsCamTrackNameLabel.Name = "tsCamTrackNameLabel";
			resources.ApplyResources(this.tsCamTrackNameLabel, "tsCamTrackNameLabel");
			// 
			// ToolBarView
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblLastSelectedObjectId);
			this.Controls.Add(this.lblCmdName);
			this.Controls.Add(this.toolStrip);
			this.Name = "ToolBarView";
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label lblLastSelectedObjectId;
		private System.Windows.Forms.Label lblCmdName;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton tsBtnCut;
		private System.Windows.Forms.ToolStripButton tsBtnCopy;
		private System.Windows.Forms.ToolStripButton tsBtnPaste;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
		private System.Windows.Forms.ToolStripButton tsBtnAddSegment;
		private System.Windows.Forms.ToolStripButton tsBtnDeleteCurves;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripButton tsBtnSelectAll;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton tsBtnFlipHorizontal;
		private System.Windows.Forms.ToolStripButton tsBtnFlipVertical;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
		private System.Windows.Forms.ToolStripButton tsBtnUndo;
		private System.Windows.Forms.ToolStripButton tsBtnRedo;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripButton tsBtnZoomPlus;
		private System.Windows.Forms.ToolStripButton tsBtnZoomMinus;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripButton tsBtnReferenceLine;
		private System.Windows.Forms.ToolStripButton tsBtnPrint;
		private System.Windows.Forms.ToolStripButton tsBtnSettings;
		private System.Windows.Forms.ToolStripButton tsBtnDebug;
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
		private System.Windows.Forms.ToolStripButton tsBtnFunctionPoint;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
		private System.Windows.Forms.ToolStripButton tsBtnViewChange;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripButton tsBtnAddTappet;
		private System.Windows.Forms.ToolStripDropDownButton tsButtonViewShow;
		private System.Windows.Forms.ToolStripMenuItem toolStripParentViewItem;
		private System.Windows.Forms.ToolStripMenuItem toolStripDerivedViewItem;
		private System.Windows.Forms.ToolStripMenuItem toolStripTrackViewItem;
		private System.Windows.Forms.ToolStripButton tsBtnNew;
		private System.Windows.Forms.ToolStripDropDownButton tsddbSave;
		private System.Windows.Forms.ToolStripMenuItem tsBtnSave;
		private System.Windows.Forms.ToolStripMenuItem tsCurveBinaryWriter;
		private System.Windows.Forms.ToolStripMenuItem tsTappetTrackBinaryWriter;
		private System.Windows.Forms.ToolStripDropDownButton tsddbLoad;
		private System.Windows.Forms.ToolStripMenuItem tsBtnLoad;
		private System.Windows.Forms.ToolStripMenuItem tsBinaryCurveLoader;
		private System.Windows.Forms.ToolStripMenuItem tsTappetTrackBinaryLoader;
		private System.Windows.Forms.ToolStripButton tsBtnHelp;
		private System.Windows.Forms.ToolStripDropDownButton tsBtnVref;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
		private System.Windows.Forms.ToolStripMenuItem tsVRefVelocity;
		private System.Windows.Forms.ToolStripMenuItem tsVRefNormed;
		private System.Windows.Forms.ToolStripMenuItem tsVRefXY;
		private System.Windows.Forms.ToolStripLabel tsCamTrackNameLabel;
	}
}
