/*
 * A fixed row in the runtime file list that shows the refresh-list message without an icon in the
 * name column and leaves size and date empty. It is created with an empty destination, is never
 * editable, and any SetValue call throws ArgumentException.
 */
using System;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// A node representing the refresh directory list information.
	/// </summary>
  internal class RefreshNodeRT : AbstractRTFSNode
	{
    public RefreshNodeRT(): base(string.Empty)
		{
		}

    #region AbstractRuntimeFSONode Members

    public override object GetValue(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case COLIDX_NAME:
          return new IconLabelTreeTableViewCellData(null, Strings.UpDownloadRefreshListMessage);
        case COLIDX_SIZE:
          break;
        case COLIDX_CHANGEDATE:
          break;
      }

      return string.Empty;
    }

    public override void SetValue(int nColumnIndex, object value)
    {
      throw new ArgumentException();
    }

    /// <summary>
    /// <see cref="AbstractRTFSNode.IsEditable"/>
    /// </summary>
    public override bool IsEditable(int nColumnIndex)
    {
      return false;
    }

    #endregion
  }
}
