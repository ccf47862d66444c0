/*
 * Placeholder observation type that carries only a name and supplies empty results otherwise: no
 * search blocks, empty content and details, and no replacement message.
 */
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands
{
  internal sealed class UndefinedObservationType : IObservationType, IConfigurable
  {
    private string _stUnknownObservationType;

    /// <summary>
    /// Ctr
    /// </summary>
    internal UndefinedObservationType()
    { }

    /// <summary>
    /// Ctr
    /// </summary>
    /// <param name="stUnknownObservationType"></param>
    internal UndefinedObservationType(string stUnknownObservationType)
    {
      _stUnknownObservationType = stUnknownObservationType;
    }

    #region IObservationType


    /// <summary>
    /// Every instance reports the same type value -1, whatever name it holds.
    /// </summary>
    public ObservationType Type => (ObservationType)(-1);

    /// <summary>
    /// The new instance is built with the parameterless constructor, so its Name is null and does
    /// not copy this instance's name.
    /// </summary>
    public IObservationType NewInstance => new UndefinedObservationType();

    public SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition tablePosition)
    {
      return null;
    }

    public string GetContentString(EditorPosition position)
    {
      return string.Empty;
    }

    public IMessage Replace(long nPosition, EditorPosition position, short nPositionOffset, int nLength, string stReplacement, IMetaObject moAlarmGroup)
    {
      return null;
    }

    /// <summary>
    /// Returns the unknown type text passed to the constructor, or null for an instance created
    /// without one.
    /// </summary>
    public string Name => _stUnknownObservationType;

    public string Details => string.Empty;

    #endregion
  }
}
