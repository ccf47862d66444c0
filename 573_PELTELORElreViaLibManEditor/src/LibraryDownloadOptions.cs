/*
 * A tree table model for the library download server URLs: a flat list with one node per URL, plus
 * a trailing blank row for typing a new one. The model fills itself from DownloadServerHelper and
 * marks URLs found in the disabled list as deactivated. Nodes pass edits back through SetUrl and
 * RaiseCheckedChanged, which prevent duplicate URLs and restore the blank row. SaveUrls and
 * SaveDeactivatedUrls write the non-blank URLs, and the deactivated subset, back to the options. A
 * custom renderer shows the blank row as a prompt and italicises blank or deactivated entries.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
	internal class DownloadUrlsModel : AbstractTreeTableModel
	{
		#region constructor
		public DownloadUrlsModel()
		{
			// add columns
			bool bEditable = !DownloadServerHelper.IsUsingSecureServer();
			// The URL column is editable only when there is no secure server provider. The
			// checkbox column is marked editable here, but each node narrows this in IsEditable.
			UnderlyingModel.AddColumn(Strings.DownloadServers, HorizontalAlignment.Left, new DownloadUrlLabelTreeTableViewRenderer(), TextBoxTreeTableViewEditor.TextBox, bEditable);
			UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);

			// add nodes
			IList<string> urls = DownloadServerHelper.GetAvailableLibraryDownloadServers();
			for(int i = 0; i < urls.Count; i++)
			{
				string url = urls[i];
			    // Blank entries from the source list are dropped rather than shown as rows.
			    if (!string.IsNullOrWhiteSpace(url))
			    {
				    DownloadUrlNode node = new DownloadUrlNode(this, url);
                    if (!DownloadServerHelper.IsServerActive(url))
                    {
                        node.Activated = false;
                    }
                    UnderlyingModel.AddRootNode(node);
			    }
			}
			
			// always provide one empty line at the end for a new entry
			if (bEditable)
			    EnsureEmptyLine();
		}				
		#endregion
		
		/// <summary>
		/// Collects the trimmed, non-blank URLs in row order, so the trailing blank row is never
		/// stored. Deactivated URLs are stored here too; their state is saved separately by
		/// SaveDeactivatedUrls.
		/// </summary>
		internal void SaveUrls()
		{
			// collect all urls
			var urls = new System.Collections.ArrayList();
			for (int i = 0; i < this.Sentinel.ChildCount; i++)
			{
				DownloadUrlNode node = (DownloadUrlNode) this.Sentinel.GetChild(i);
				string stUrl = node.Url;
			    if (!string.IsNullOrWhiteSpace(stUrl))
			    {
			        urls.Add(stUrl);
			    }
			}
			
			OptionsHelper.LibraryDownloadServers = urls;
		}
		
		/// <summary>
		/// Called by a node when its URL text changes. If a non-blank value matches another row's
		/// URL, this node is blanked and deactivated instead of holding a duplicate; blank input
		/// removes the row. For example, typing an existing URL into the blank row leaves that row
		/// blank.
		/// </summary>
		internal void SetUrl(DownloadUrlNode node, string stUrl)
		{

            if (!string.IsNullOrWhiteSpace(stUrl))
            {
                // check duplicate
                bool bDuplicate = false;
                for (int i = 0; i < this.Sentinel.ChildCount; i++)
                {
                    DownloadUrlNode nodeTest = (DownloadUrlNode)this.Sentinel.GetChild(i);
                    if (stUrl == nodeTest.Url && node != nodeTest)
                    {
                        bDuplicate = true;
                    }
                }

                // set url
                node.Url = bDuplicate ? string.Empty : stUrl;
                node.Activated = !bDuplicate;
            }
            else
            {
                // empty text
                UnderlyingModel.RemoveRootNode(node);
            }
			this.RaiseChanged(new TreeTableModelEventArgs(this.Sentinel, this.Sentinel.GetIndex(node), node));
			
			// Filling the blank row or removing the last row can leave no blank row at the end, so
			// one is appended here.
			EnsureEmptyLine();
		}

        /// <summary>
        /// Rows are removed one by one. Afterwards a blank row is appended if the list is empty or
        /// its last row now holds a URL.
        /// </summary>
        internal void RemoveUrls(DownloadUrlNode[] nodes)
        {
            if (nodes == null)
                throw new ArgumentNullException("nodes");

            foreach (DownloadUrlNode node in nodes)
                UnderlyingModel.RemoveRootNode(node);

            EnsureEmptyLine();
        }


		/// <summary>
		/// A blank row is added when the list is empty or the last row holds a non-blank URL. A
		/// blank row elsewhere in the list does not satisfy this check.
		/// </summary>
		private void EnsureEmptyLine()
		{
			// always provide one empty line at the end for a new entry
			if (UnderlyingModel.Sentinel.ChildCount == 0 || ((DownloadUrlNode)UnderlyingModel.Sentinel.GetChild(UnderlyingModel.Sentinel.ChildCount - 1)).Url.Trim().Length > 0)
				UnderlyingModel.AddRootNode(new DownloadUrlNode(this, string.Empty));
		}
		
		internal void RaiseCheckedChanged(DownloadUrlNode node)
		{
			this.RaiseChanged(new TreeTableModelEventArgs(this.Sentinel, this.Sentinel.GetIndex(node), node));
		}

        /// <summary>
        /// Stores only non-blank URLs whose node is deactivated. IsServerActive reads this list the
        /// next time the model is built.
        /// </summary>
        internal void SaveDeactivatedUrls()
        {
            // collect all urls
            var deactivatedUrls = new System.Collections.ArrayList();
            for (int i = 0; i < this.Sentinel.ChildCount; i++)
            {
                DownloadUrlNode node = (DownloadUrlNode)this.Sentinel.GetChild(i);
                string stUrl = node.Url;
                if (!string.IsNullOrWhiteSpace(stUrl) && !node.Activated)
                {
                    deactivatedUrls.Add(stUrl);
                }
            }
            OptionsHelper.LibraryDownloadDisabledServers = deactivatedUrls;
        }
    }
	
	/// <summary>
	/// A leaf row holding one trimmed URL and its activation flag. A new node starts activated only
	/// when its URL is non-blank, so the blank row starts unchecked.
	/// </summary>
	internal class DownloadUrlNode : ITreeTableNode
	{
		private readonly DownloadUrlsModel _model;
		private string _stUrl;
		internal const int COL_URL = 0;
		internal const int COL_ACTIVE = 1;
		
		#region constructor
		public DownloadUrlNode(DownloadUrlsModel model, string stUrl)
		{
			if (model == null)
				throw new ArgumentNullException("model");
			if (stUrl == null)
				throw new ArgumentNullException("stUrl");
			
			_model = model;
			_stUrl = stUrl.Trim();
		    Activated = !string.IsNullOrWhiteSpace(Url);
		}
		#endregion
		
		public string Url
		{
			get { return _stUrl.Trim(); }
			set { _stUrl = value.Trim(); }
		}

	    public bool Activated { get; set; }

		#region ITreeTableNode Members

		public int ChildCount
		{
			get { return 0; }
		}
		
		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}
		
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
            if (nColumnIndex == COL_URL)
				return Url;
            if (nColumnIndex == COL_ACTIVE)
                return Activated;
			
			throw new ArgumentOutOfRangeException("nColumnIndex");
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public bool IsEditable(int nColumnIndex)
		{
            if (nColumnIndex == COL_URL)
			    return !DownloadServerHelper.IsUsingSecureServer();
            // The checkbox can be toggled only on rows that hold a URL.
            if (nColumnIndex == COL_ACTIVE)
                return !string.IsNullOrWhiteSpace(Url);

			throw new ArgumentOutOfRangeException("nColumnIndex");
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}
		
		/// <summary>
		/// A URL edit reaches the model only when the trimmed text differs, so retyping the same
		/// URL raises no event. For the checkbox column, the incoming value is not read; the flag
		/// is flipped instead.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			if (nColumnIndex == COL_URL && IsEditable(nColumnIndex))
			{
				string stUrl = ((string)value).Trim();
				if (Url != stUrl)
				    _model.SetUrl(this, stUrl);
			}
            else if (nColumnIndex == COL_ACTIVE)
            {
                Activated = !Activated;
                _model.RaiseCheckedChanged(this);
            }
            else
				throw new ArgumentOutOfRangeException("nColumnIndex");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new NotSupportedException("SwapChildren");
		}

		#endregion

	}
	
	internal class DownloadUrlLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
	    public DownloadUrlLabelTreeTableViewRenderer() : base(true)
		{			
		}
		
		/// <summary>
		/// Read once, when the type is first used.
		/// </summary>
		static string ENTER_NEW_DOWNLOAD_SERVER_HERE = Strings.LibraryDownloadEnterNewDownloadServerHere;
		
		/// <summary>
		/// Null or empty values are shown as the prompt text, which is how the trailing blank row
		/// displays its hint.
		/// </summary>
		protected override string ConvertToString(object value)
		{
			if(value == null || (value is string && ((string)value).Length == 0))
				return ENTER_NEW_DOWNLOAD_SERVER_HERE;
			else
				return value.ToString();
		}
		
	    /// <summary>
	    /// Blank or deactivated rows are italic in the URL column; all other cells stay regular.
	    /// </summary>
	    protected override System.Drawing.FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
		    DownloadUrlNode urlNode = node.View.GetModelNode(node) as DownloadUrlNode;
			if(urlNode != null && nColumnIndex == DownloadUrlNode.COL_URL)
			{
                if (urlNode.Url.Length == 0 || urlNode.Activated == false)
					return System.Drawing.FontStyle.Italic;
			}
			return System.Drawing.FontStyle.Regular;
		}
	}
}
