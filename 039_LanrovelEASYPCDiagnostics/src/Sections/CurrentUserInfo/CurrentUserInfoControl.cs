namespace Lanrovel.EASYPCDiagnostics.Sections.CurrentUserInfo
{
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    using Lanrovel.EASYPCDiagnostics.HelperClasses;

    #endregion


    /// <summary>
    /// Control to show the <see cref="CurrentUserSection"/> section
    /// </summary>
    public class CurrentUserInfoControl : UserControl
    {
        #region Constructors and Destructors

        /// <summary>
        /// Constructor. Creates a new instance of <see cref="CurrentUserInfoControl"/>.
        /// </summary>
        public CurrentUserInfoControl()
        {
            // Builds the layout only, so the list stays empty.
            this.InitializeComponent();
        }

        /// <summary>
        /// Constructor. Creates a new instance of <see cref="CurrentUserInfoControl"/>.
        /// </summary>
        /// <param name="currentUserSection">
        /// The current user section.
        /// </param>
        public CurrentUserInfoControl(CurrentUserSection currentUserSection) : this()
        {
            // Any exception while reading the section is logged, and the control is still created
            // with an empty list.
            try
            {
                // No row is added when UserName is null or empty, whatever AdministrativeRights
                // holds.
                if (! string.IsNullOrEmpty(currentUserSection.UserName))
                {
                    var userInfoItem = new ListViewItem(currentUserSection.UserName);
                    // The second column shows the ToString text of AdministrativeRights, not a
                    // resource string.
                    userInfoItem.SubItems.Add(currentUserSection.AdministrativeRights.ToString());
                    this.listViewUserInfo.Items.Add(userInfoItem);
                }
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);    
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CurrentUserInfoControl));
            this.listViewUserInfo = new SectionListView();
            this.columnUserNm = new System.Windows.Forms.ColumnHeader();
            this.columnAdminRight = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // listViewUserInfo
            // 
            this.listViewUserInfo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnUserNm,
            this.columnAdminRight});
            resources.ApplyResources(this.listViewUserInfo, "listViewUserInfo");
            this.listViewUserInfo.FullRowSelect = true;
            this.listViewUserInfo.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewUserInfo.Name = "listViewUserInfo";
            this.listViewUserInfo.UseCompatibleStateImageBehavior = false;
            this.listViewUserInfo.View = System.Windows.Forms.View.Details;
            // 
            // columnUserNm
            // 
            resources.ApplyResources(this.columnUserNm, "columnUserNm");
            // 
            // columnAdminRight
            // 
            resources.ApplyResources(this.columnAdminRight, "columnAdminRight");
            // 
            // CurrentUserInfoControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.listViewUserInfo);
            this.Name = "CurrentUserInfoControl";
            this.ResumeLayout(false);

        }

        #endregion

        #region Private fields

        /// <summary>
        /// The components container.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// The user info.
        /// </summary>
        private SectionListView listViewUserInfo;
        private System.Windows.Forms.ColumnHeader columnUserNm;
        private System.Windows.Forms.ColumnHeader columnAdminRight;

        #endregion
    }
}
