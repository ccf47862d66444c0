using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
  /// <summary>
  /// Helper class to build a searchable text block for a <see cref="VisualDocument"/>.
  /// It is used to find out the projectindex of the \"Activate options\" required to match a search result.
  /// </summary>
  public class SearchableTextBlockHelper
  {
    #region private data
    readonly List<string> _texts = new List<string>();
    readonly List<long> _alPositions = new List<long>();
    #endregion

    #region public methods
    /// <summary>
    /// Store relation between searchptahs and positions.
    /// </summary>
    /// <param name="st">Searchpath.</param>
    /// <param name="lPos">Visualization specific position of element.</param>
    public void AddText(string st, long lPos)
    {
      // Empty texts are skipped; a null text throws here.
      if (st.Length <= 0)
        return;

      _alPositions.Add(lPos);
      _texts.Add(st);

    }

    /// <summary>
    /// Build a list of <see cref="SearchableTextBlock"/> needed for \"Activate options\" dependency detection.
    /// Hierarchy is flat, every <see cref="SearchableTextBlock"/> is virtual.
    /// </summary>
    /// <returns>List of <see cref="SearchableTextBlock"/>.</returns>
    public List<SearchableTextBlock> GetTextBlocks()
    {
      //List of set for Dependency detection
      var alBlocks = new List<SearchableTextBlock>();
      // Both lists grow together in AddText; if they ever differ, an empty list is returned rather
      // than a mismatched one.
      if (_texts.Count != _alPositions.Count)
        return alBlocks;

      for (int i = 0; i < _texts.Count; i++)
      {
        // Each block holds one text with a single id at offset 0, so every match maps back to one
        // position.
        SearchableTextBlock textBlock = new SearchableTextBlock
        {
          Text = _texts[i],
          PositionOffsets = new int[1], 
          PositionIds = new[] { _alPositions[i] },
        };

        alBlocks.Add(textBlock);
      }

      return alBlocks;
    }
    #endregion
  }

}
