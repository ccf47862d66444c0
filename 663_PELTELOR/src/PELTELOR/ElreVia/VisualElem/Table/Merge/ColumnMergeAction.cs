using System;
using System.Collections;
using System.Text;
using PELTELOR.ElreVia.VisualElem.Table.VisualEditActions;

namespace PELTELOR.ElreVia.VisualElem.Table.Merge
{
	/// <summary>
	/// Moves the current column configuration down to the specified target index.
	/// </summary>
	internal sealed class ColumnMergeAction : AbstractColumnAction
	{
        /// <summary>
        /// Both tables are used only as key sets, and their values are always null. Keys are paths
        /// relative to the column root and start with a dot.
        /// </summary>
        private static readonly Hashtable BASIC_SETTINGS;
        private static readonly Hashtable COMPLETE_SETTINGS;
        private string _stColumnRootPath = string.Empty;

        private int _iTargetIndex;
        private bool _bCompletePreserve;
        private ColumnConfiguration _columnConfiguration;

        static ColumnMergeAction()
        {
            BASIC_SETTINGS = new Hashtable();
            BASIC_SETTINGS.Add(".Width", null);
            BASIC_SETTINGS.Add(".Selected", null);
            BASIC_SETTINGS.Add(".UseTemplate", null);
            BASIC_SETTINGS.Add(".UseTextAlignmentInTitle", null);
            BASIC_SETTINGS.Add(".TextAlignment", null);
            BASIC_SETTINGS.Add(".Title.pstColumnTitle", null);

            // The column variable is copied only on a complete preserve, i.e. when the column's
            // position or data type allows it.
            COMPLETE_SETTINGS = new Hashtable();
            COMPLETE_SETTINGS.Add(".m_sColumnVariable", null);
		}

		/// <summary>
		/// Initializes a new instance of the ColumnMergeAction class.
		/// </summary>
			/// <param name="iTargetIndex">The target index down to which the column shall be moved.</param>
			/// <param name="columnConfiguration">Contains the column configuration.</param>
			/// <param name="bCompletePreserve">Indicates whether all column configurations can be preserved.</param>
			/// <param name="stColumnRootPath">Gets the root path of the Columns key configured by the user.</param>
            internal ColumnMergeAction(int iTargetIndex, ColumnConfiguration columnConfiguration
                                                            , bool bCompletePreserve, string stColumnRootPath)
		{
			_iTargetIndex = iTargetIndex;
			_columnConfiguration = columnConfiguration;
			_bCompletePreserve = bCompletePreserve;
            _stColumnRootPath = stColumnRootPath;
		}

		#region methods

		/// <summary>
		/// Gets the configurationv value at the specified path.
		/// </summary>
		/// <param name="stPath">Contains the path.</param>
		/// <returns>Gets the value at the specified stored in the column configuration.</returns>
		internal object GetConfigurationValue(string stPath)
		{
			return _columnConfiguration.GetValue(stPath);
		}

		/// <summary>
		/// Executes the column action.
		/// </summary>
		/// <param name="owner">Contains the owner of the visual element instance.</param>
			/// <param name="columnConfiguration">Contains the column configuration. Is not used in this action.</param>
		/// <param name="newSubelements">Contains all created and deleted sub elements. Is not used in this action.</param>
		/// <returns>Returns always null.</returns>
		public override ColumnConfiguration Execute(GenericVisualElem owner, ColumnConfiguration columnConfiguration
				, Hashtable newSubelements)
		{
            // A root path given by the caller takes precedence. The column's path in the
            // description tree is then not looked up.
            if (!string.IsNullOrEmpty(_stColumnRootPath))
            {
                WriteColumnConfiguration(_stColumnRootPath, owner, _columnConfiguration);
                return null;
            }

			//determine column path in description tree for target index
			ITypeNode columnRootNode = GetColumnRootNode(owner, _iTargetIndex);

			//write new column configuration
			if (columnRootNode != null)
			{
				// If the target index has no node in the description tree, nothing is written.
				string stColumnRootPath = columnRootNode.CompletePath;
                WriteColumnConfiguration(stColumnRootPath, owner, _columnConfiguration);
            }
			return null;
		}

        /// <summary>
        /// Basic settings are always transferable. Complete settings are transferable only when
        /// _bCompletePreserve is set. Paths in neither set are never written.
        /// </summary>
        private bool IsTransferrableSetting(string stTruncatedPath)
        {
            bool bSuccess = BASIC_SETTINGS.ContainsKey(stTruncatedPath);
            if (!bSuccess && _bCompletePreserve)
            {
                bSuccess = COMPLETE_SETTINGS.ContainsKey(stTruncatedPath);
            }
            return bSuccess;
        }

        private void WriteColumnConfiguration(string stColumnRootPath
                    , GenericVisualElem owner, ColumnConfiguration columnConfiguration)
        {
            //write new column configuration
            ICollection configPaths = columnConfiguration.GetPaths();
            object colConfigValue = null;
            string columnPath = null;
            StringBuilder pathBuilder = null;
            IVisualElemMember configMember = null;

            foreach (object objKey in configPaths)
            {
                if (objKey is string)
                {
                    columnPath = (string)objKey;

                    if (IsTransferrableSetting(columnPath))
                    {
                        colConfigValue = columnConfiguration.GetValue(columnPath);
                        pathBuilder = new StringBuilder();
                        // For example, root "Columns.Column.[2]" plus ".Width" gives
                        // "Columns.Column.[2].Width".
                        pathBuilder.Append(stColumnRootPath).Append(columnPath);

                        configMember = owner.GetVisualElemMember(pathBuilder.ToString()
                                , true, colConfigValue);

                        // Paths for which the owner returns no member are skipped.
                        if (configMember != null)
                        {
                            configMember.Value = colConfigValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets a string that represents the current <see cref="ColumnMergeAction"/> object.
        /// </summary>
        /// <returns>Gets the current <see cref="ColumnMergeAction"/> object as <see cref="String"/>.</returns>
        public override string ToString()
        {
            return string.Format("ColumnMergeAction: Write column {0}", _iTargetIndex);
        }
		#endregion
	}
}
