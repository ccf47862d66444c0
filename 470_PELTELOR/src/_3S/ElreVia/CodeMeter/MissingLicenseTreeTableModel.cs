/*
 * Builds the table model behind the missing-license dialog: three read-only columns, then one flat
 * root node for each required license.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CodeMeter
{
    internal class MissingLicenseTreeTableModel : AbstractTreeTableModel
    {
        #region Constructors, Destructors

        // constructors
        internal MissingLicenseTreeTableModel(IEnumerable<RequiredLicenseInfo> missingLicenses)
        {
            // The column order Name, Company, Description must match the node's column indexes 0,
            // 1 and 2; only the name column is drawn in bold.
            UnderlyingModel.AddColumn(Properties.Resources.ColumnName, HorizontalAlignment.Left, new BoldLabelTreeTableViewRenderer(), TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Properties.Resources.ColumnCompany, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Properties.Resources.ColumnDescription, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

            // A null sequence gives the columns with no rows instead of throwing.
            if (missingLicenses != null)
            {
                foreach (var missingLicense in missingLicenses)
                    UnderlyingModel.AddRootNode(new MissingLicenseTreeTableNode(missingLicense));
            }
        }

        #endregion Constructors, Destructors
    }
}
