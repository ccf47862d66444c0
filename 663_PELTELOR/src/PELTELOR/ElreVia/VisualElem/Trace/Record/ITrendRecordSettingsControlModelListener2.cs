#region


#endregion

namespace PELTELOR.ElreVia.VisualElem.Trace.Record
{
    /// <summary>
    /// Interface for listener of ITrendRecordSettingsControlModel.
    /// </summary>
    internal interface ITrendRecordSettingsControlModelListener2 : ITrendRecordSettingsControlModelListener, IRecordSettingsControlModelListener
    {
        #region methods

        /// <summary>
        /// Call-back method for showing Radio "NoLimit".
        /// </summary>
        /// <param name="bShow">True for showing, false for hiding radio button.</param>
        void ShowRadioNoLimit(bool bShow);

        #endregion
    }
}
