using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using AlleTro.Properties;

namespace AlleTro.Errortext_Handling
{
  /// <summary>
  /// Entry for MM
  /// </summary>
  [TypeGuid("{FAB851C9-9490-4A34-A07E-FCAFE6A3BA53}")]
  [StorageVersion("2.3.0.1")]
  public class ErrorEntry_MM : AbstractErrorEntry
  {
    /// <summary>
    /// Shallow duplication copies the enum value, which holds no references.
    /// </summary>
    [DefaultSerialization("Reaction_MM")]
    [StorageVersion("2.3.0.1")]
    [DefaultDuplication(DuplicationMethod.Shallow)]
    private Reaction_MM _reaction;

    #region ctor

    /// <summary>
    /// ctor
    /// </summary>
    public ErrorEntry_MM()
    : base()
    {
    }

    /// <summary>
    /// ctor
    /// </summary>
    /// <param name="stLine">string with the errorlinie </param>
    public ErrorEntry_MM(string stLine)
      : this()
    {
      Init(stLine);
    }

    #endregion

    /// <summary>
    /// getter/setter for ReactionMM
    /// </summary>
    internal Reaction_MM Reaction
    {
      get
      {
        return _reaction;
      }

      set
      {
        _reaction = value;
      }
    }

    /// <summary>
    /// converts a <see langword="string"/> to a "Reaction_MM" enum
    /// </summary>
    /// <param name="stReaction">string to convert</param>
    public override void SetReactionEnum(string stReaction)
    {
      // The name is case-sensitive and must match a Reaction_MM member; null or unknown text
      // throws. A numeric string is also accepted by Enum.Parse.
      _reaction = (Reaction_MM)Enum.Parse(typeof(Reaction_MM), stReaction);
    }

    /// <summary>
    /// returns the current error reaction as an enum
    /// </summary>
    /// <returns>object reaction</returns>
    public override object GetReactionEnum()
    {
      return _reaction;
    }

    /// <summary>
    /// returns the <see langword="string"/> array with the enum values
    /// </summary>
    /// <returns><see langword="string"/>[]</returns>
    internal override string[] GetEnumNames()
    {
      // Names come in the enum's declaration order, and these are the combo-box choices for the
      // reaction column.
      return Enum.GetNames(typeof(Reaction_MM));
    }
  }
}
