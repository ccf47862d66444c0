using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.UnitConversionObject
{
  /// <summary>
  /// Implementation of the conversion object.
  /// </summary>
  [TypeGuid("{9031C721-D39F-4557-8A8F-AB12B4A71EBC}")]
  [StorageVersion("3.5.4.0")]
  public class UnitConversionObject : GenericObject2, IUnitConversionObject2, ILanguageModelProvider, IStructuredLanguageModelProvider, IFindReplace2, IReplaceConversionPart, IUnitConversionRefactoringHelper
  {
    /// <summary>
    /// Holds the informationen of the fb
    /// </summary>
    [StorageVersion("3.5.4.0")]
    [DefaultSerialization("ConversionList")]
    [DefaultDuplication(DuplicationMethod.Recursive)]
    private List<IUnitConversionBase> _ConversionList = new List<IUnitConversionBase>();

    /// <summary>
    /// Is the unique id of the conversion
    /// </summary>
    [StorageVersion("3.5.4.0")]
    [DefaultSerialization("Id")]
    [DefaultDuplication(DuplicationMethod.Recursive)]
    private ushort _lIdNext = 0;

    private const string ConversionFBNameExtension = "_Impl";

    /// <summary>
    /// Holds unique id for each conversion in a library
    /// </summary>
    private LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();
    
    /// <summary>
    /// Holds the guid used for the initialization program.
    /// </summary>
    [StorageVersion("3.5.4.0")]
    [DefaultSerialization("InitPrgGuid")]
    [DefaultDuplication(DuplicationMethod.Copy)]
    private Guid _InitPrgGuid;

    /// <summary>
    /// The meta object this object belongs to.
    /// </summary>
    private IMetaObject _metaObject;

    #region IUnitConversionRefactoringHelper Members
    private readonly List<string> _assignmentValues = new List<string>();

    /// <summary>
    /// Replaces a part of a text in the conversion object by considering different offsets
    /// </summary>
    /// <param name="nPosition">Position of the replacement</param>
    /// <param name="nLength">Length of the text which shoul be replaced</param>
    /// <param name="stReplacement">The replacement</param>
    /// <param name="bControlText">Bool if the Control.Text should be changed</param>
    private void ReplaceConsideringDifferentOffset(long nPosition, int nLength, string stReplacement, bool bControlText)
    {
      long lPosition;
      short nPosOffset;
      
      // Splits the packed position into the part that names the conversion and its field
      // (lPosition) and a character offset inside that field's text (nPosOffset).
      PELTELOR.ElreVia.Utilities.PositionHelper.SplitPosition(nPosition, out lPosition, out nPosOffset);
      
      IUnitConversionSourcePosition2 conversionPos = APEnvironment.CreateUnitConversionPosition();
      conversionPos.Position = lPosition;

      // A negative id means the position does not belong to any conversion, so there is nothing to
      // replace.
      if (conversionPos.ConversionId < 0)
        return;

      IUnitConversionBase conversion = GetConversion(conversionPos.ConversionId);

      // An id that no longer matches a conversion in the list is ignored without error.
      if (conversion != null)
      {
        // Exactly one of the position flags is acted on, checked in this order: type setting,
        // condition setting of the type, condition value, conversion name. Each branch returns, so
        // a later flag is never reached once an earlier one is set.
        if (conversionPos.ConversionType)
        {
          // Normal error position
          if (conversion.ConversionType is IConversionTypeUsesErrorPosition2)
          {
            IConversionTypeUsesErrorPosition2 type = (IConversionTypeUsesErrorPosition2)conversion.ConversionType;

            // bControlText picks between editing the text the user sees (Replace) and editing the
            // text as it appears in generated code (ReplaceInGenCode). The two can differ by added
            // brackets, so the offsets only fit one of them.
            if (bControlText)
            {
              // The type objects are replaced rather than changed in place, so the result must be
              // assigned back to ConversionType.
              conversion.ConversionType = type.Replace(conversionPos.InfoEntry, nPosOffset, nLength, stReplacement);
            }
            else
            {
              conversion.ConversionType = type.ReplaceInGenCode(conversionPos.InfoEntry, nPosOffset, nLength, stReplacement);
            }
          }

          //write text information in xml-node
          conversion.ConversionSetting = conversion.ConversionType.TypeSettingsInfo();

          return;
        }

        if (conversionPos.TypeUsesConditionSetting)
        {
          if (conversion.ConversionType is IConversionTypeUsesConditionSetting2)
          {
            IConversionTypeUsesConditionSetting2 type = (IConversionTypeUsesConditionSetting2)conversion.ConversionType;

            // When the position points to a referenced conversion name inside a switchable type,
            // the replacement is always done as control text with the right-side flag false,
            // whatever bControlText says.
            if (!conversionPos.SwitchableTypeRefConversionName)
            {
              if (bControlText)
              {
                // The third argument true marks the edit as a condition value (left or right side
                // chosen by ConditionSettingValueLeft), not a referenced conversion name.
                conversion.ConversionType = type.Replace(conversionPos.InfoEntry, conversionPos.ConditionSettingValueLeft, true, nPosOffset, nLength, stReplacement, false, null, 0);
                return;
              }
              else
              {
                conversion.ConversionType = type.ReplaceInGenCode(conversionPos.InfoEntry, conversionPos.ConditionSettingValueLeft, true, nPosOffset
                                                                                        , nLength, stReplacement);
                return;
              }
            }
            else
            {
              conversion.ConversionType = type.Replace(conversionPos.InfoEntry, conversionPos.ConditionSettingValueLeft, false, nPosOffset, nLength, stReplacement, false, null, 0);

              //write text information in xml-node
              conversion.ConversionSetting = conversion.ConversionType.TypeSettingsInfo();
              return;
            }
          }

          // A type that does not take condition settings cannot hold this position, so the call is
          // dropped.
          return;
        }

        if (conversionPos.ConditionSetting)
        {
          if (bControlText)
          {
            // Only variable conditions store an editable "left==right" value; language conditions
            // are left alone.
            if (conversion.ConversionCondition == ConversionCondition.Variable)
            {
              ReplaceInConditionValue(conversion, conversionPos.InfoEntry, nPosOffset, nLength, stReplacement);
              return;
            }
          }
          else
          {
            if (conversion.ConversionCondition == ConversionCondition.Variable)
            {
              // The last argument true wraps the side in brackets before applying the offset,
              // because generated code holds the side as "(side)". For example the offset 1 in
              // "(a)" points at "a".
              ReplaceInConditionValueGenerated(conversion, conversionPos.InfoEntry, nPosOffset, nLength, stReplacement, true);
              return;
            }
          }
          
          return;
        }

        if (conversionPos.ConversionName)
        {
          string stConversionName = conversion.ConversionName;
          // nPosOffset and nLength must lie inside the current name, or String.Remove throws
          // ArgumentOutOfRangeException.
          stConversionName = stConversionName.Remove(nPosOffset, nLength);
          stConversionName = stConversionName.Insert(nPosOffset, stReplacement);
          conversion.ConversionName = stConversionName;
        }
      }
    }

    /// <summary>
    /// Replaces a part of a value used for condition in the given conversion
    /// </summary>
    /// <param name="conversion">the conversion</param>
    /// <param name="InfoEntry">1 = left side of condition, 2 = right side of condition</param>
    /// <param name="nPosOffset">the position offset within the condition</param>
    /// <param name="nLength">the length of the text to replace</param>
    /// <param name="stReplacement">the new replacement</param>
    private void ReplaceInConditionValue(IUnitConversionBase conversion, int InfoEntry, short nPosOffset, int nLength, string stReplacement)
    {
      if (!string.IsNullOrEmpty(conversion.ConditionValue))
      {
        string[] values = null;
        string stCondition = conversion.ConditionValue;

        //delete the first '=' of the string "condition"=="value"
        int iPos = stCondition.IndexOf('=');
        // If ConditionValue has no '=' at all, IndexOf returns -1 and Remove throws.
        stCondition = stCondition.Remove(iPos, 1);
        values = stCondition.Split('=');

        // Split never returns null, so this check always passes.
        if (values != null)
        {
          string leftCondSide = string.Empty;
          string rightCondSide = string.Empty;

          if (values.Length >= 1)
            leftCondSide = values[0];

          if (values.Length >= 2)
            rightCondSide = values[1];

          // InfoEntry 1 edits the left side and 2 the right side. Any other value keeps both
          // sides, but the value is still rewritten as "left==right".
          if (InfoEntry == 1)
          {
            if (values.Length >= 1)
              leftCondSide = ReplaceString(leftCondSide, nPosOffset, nLength, stReplacement);
          }
          else if (InfoEntry == 2)
          {
            if (values.Length >= 2)
              rightCondSide = ReplaceString(rightCondSide, nPosOffset, nLength, stReplacement);
          }

          // The value is always written back as "left==right". Extra '=' inside a side would have
          // split into more parts, and those parts are dropped here.
          conversion.ConditionValue = string.Format("{0}=={1}", leftCondSide, rightCondSide);
        }
      }
    }

    /// <summary>
    /// Replaces a part of a value used for condition in the given conversion
    /// </summary>
    /// <param name="conversion">the conversion</param>
    /// <param name="InfoEntry">1 = left side of condition, 2 = right side of condition</param>
    /// <param name="nPosOffset">the position offset within the condition</param>
    /// <param name="nLength">the length of the text to replace</param>
    /// <param name="stReplacement">the new replacement</param>
    private void ReplaceInConditionValueGenerated(IUnitConversionBase conversion, int InfoEntry, short nPosOffset, int nLength, string stReplacement, bool bLikeInGeneratedCode)
    {
      if (!string.IsNullOrEmpty(conversion.ConditionValue))
      {
        string[] values = null;
        string stCondition = conversion.ConditionValue;

        //delete the first '=' of the string "condition"=="value"
        int iPos = stCondition.IndexOf('=');
        stCondition = stCondition.Remove(iPos, 1);
        values = stCondition.Split('=');

        if (values != null)
        {
          string leftCondSide = string.Empty;
          string rightCondSide = string.Empty;
          bool bStrBeginsWithBracket = true;

          if (values.Length >= 1)
            leftCondSide = values[0];

          if (values.Length >= 2)
            rightCondSide = values[1];

          if (InfoEntry == 1)
          {
            // If the side already equals the replacement, nothing is changed, so running the same
            // edit twice does not apply it twice.
            if (leftCondSide.Equals(stReplacement))
              bStrBeginsWithBracket = false;

            if(bStrBeginsWithBracket)
            {
              // The side is wrapped as "(side)" so that an offset taken from generated code lines
              // up. For example offset 1 with length 3 on "(abc)" replaces "abc".
              if (bLikeInGeneratedCode)
                leftCondSide = string.Format("({0})", leftCondSide);

              if (values.Length >= 1)
                leftCondSide = ReplaceString(leftCondSide, nPosOffset, nLength, stReplacement);

              if (bLikeInGeneratedCode)
              {
                // The outer brackets are removed again so the stored value holds no brackets. This
                // assumes the replacement did not touch the first or last character.
                leftCondSide = leftCondSide.Remove(0, 1);
                leftCondSide = leftCondSide.Remove(leftCondSide.Length - 1, 1);
              }
            }
            
          }
          else if (InfoEntry == 2)
          {
            if (rightCondSide.Equals(stReplacement))
              bStrBeginsWithBracket = false;

            if(bStrBeginsWithBracket)
            {
              if (bLikeInGeneratedCode)
                rightCondSide = string.Format("({0})", rightCondSide);

              if (values.Length >= 2)
                rightCondSide = ReplaceString(rightCondSide, nPosOffset, nLength, stReplacement);

              if (bLikeInGeneratedCode)
              {
                rightCondSide = rightCondSide.Remove(0, 1);
                rightCondSide = rightCondSide.Remove(rightCondSide.Length - 1, 1);
              }
            }
            
          }

          conversion.ConditionValue = string.Format("{0}=={1}", leftCondSide, rightCondSide);
        }
      }
    }

    /// <summary>
    /// Replaces a value in a string
    /// </summary>
    /// <param name="value">The string</param>
    /// <param name="nPosOffset">The offset of the position to replace</param>
    /// <param name="nLength">The length of the position to replace</param>
    /// <param name="stReplacement">The replacement</param>
    /// <returns></returns>
    private string ReplaceString(string value, short nPosOffset, int nLength, string stReplacement)
    {
      string stResult = value.Remove(nPosOffset, nLength);
      stResult = stResult.Insert(nPosOffset, stReplacement);

      return stResult;
    }

    /// <summary>
    /// Refactors a value in the conversion
    /// </summary>
    /// <param name="refactoringHelper3">IRefactoringHelper3</param>
    /// <param name="refactoringEvent">RefactoringExecutionPerformerEventArgs</param>
    /// <param name="crossReferences">CrossRefCollection</param>
    /// <param name="objectGuid">the object guid</param>
    /// <param name="node">the crossreferencenode</param>
    /// <returns>bool if the refactoring was sucessfull</returns>
    public bool Refactor(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node)
    {
      bool bResult = false;
      int nTextPosition = 0;

      long lPosition;
      short nPosOffset;

      // node.Position packs both the conversion field and the offset inside that field; only the
      // field part is used to find the conversion.
      PELTELOR.ElreVia.Utilities.PositionHelper.SplitPosition(node.Position, out lPosition, out nPosOffset);

      IUnitConversionSourcePosition2 conversionPos = APEnvironment.CreateUnitConversionPosition();
      conversionPos.Position = lPosition;

      if (conversionPos.ConversionId < 0)
        return false;

      IUnitConversionBase conversion = GetConversion(conversionPos.ConversionId);

      if (conversion != null)
      {
        string stText = "";
        ICrossRefCollection crossRefColl = crossReferences;

        if (conversionPos.ConversionType)
        {
          // Takes the whole setting text; nTextPosition keeps its original length so the later
          // replace swaps out exactly that text.
          if (conversion.ConversionType is IConversionTypeUsesErrorPosition)
          {
            stText = (conversion.ConversionType as IConversionTypeUsesErrorPosition).GetContentString(conversionPos.InfoEntry, 0, true);
          }

          nTextPosition = stText.Length;

        }
        else if (conversionPos.TypeUsesConditionSetting)
        {
          // References from a CONVERT signature are skipped in both condition branches, so the
          // condition text is not rewritten through the Convert method.
          if (node.Signature.Name.Equals("CONVERT"))
            return false;

          if (conversion.ConversionType is IConversionTypeUsesErrorPosition)
          {
            IConversionTypeUsesErrorPosition type = conversion.ConversionType as IConversionTypeUsesErrorPosition;
            // InfoEntry 2 selects the right side of the condition and 1 the left side, following
            // ConditionSettingValueLeft.
            int iInfoEntry = 2;

            if (conversionPos.ConditionSettingValueLeft)
              iInfoEntry = 1;

            stText = type.GetContentString(conversionPos.InfoEntry, iInfoEntry, true);
          }

          // The length is taken before the brackets are added, so the write-back later replaces
          // only the original text.
          nTextPosition = stText.Length;

          // Wraps the snippet to match the bracketed form in generated code, so the node's offsets
          // fit. Insert at Length puts ")" after the last character. For example
          // "ab" becomes "(ab)".
          stText = stText.Insert(0, "(");
          stText = stText.Insert(stText.Length, ")");

          //because of the fact that the refactoring expects two subnodes if there are some, the standard collection is used.
          if (crossRefColl.Count == 2)
          {
            // A collection of exactly two entries is replaced by one holding only this node and
            // its own references, so the helper sees the single subnode it expects.
            crossRefColl = refactoringHelper3.CreateCrossRefCollection(new ICrossReferenceNode[] { node }, crossReferences[node]);
          }
        }
        else if (conversionPos.ConditionSetting)
        {
          if (node.Signature.Name.Equals("CONVERT"))
            return false;

          string[] tempValues = new string[2];

          // tempValues is overwritten by the out parameter; it is null when ConditionValue is
          // empty.
          GetConditionValues(conversion.ConditionValue, out tempValues);

          // A value with more than one extra '=' splits into more than two parts and is not
          // refactored.
          if (tempValues != null && tempValues.Length == 2)
          {
            if (conversionPos.InfoEntry == 1)
              stText = tempValues[0];
            else if (conversionPos.InfoEntry == 2)
              stText = tempValues[1];

            nTextPosition = stText.Length;

            stText = stText.Insert(0, "(");
            stText = stText.Insert(stText.Length, ")");
          }

 
          //because of the fact that the refactoring expects two subnodes if there are some, the standard collection is used.
          if (crossRefColl.Count == 2)
          {
            crossRefColl = refactoringHelper3.CreateCrossRefCollection(new ICrossReferenceNode[] { node }, crossReferences[node]);
          }
        }
        //conversion name won't be changed

        long nPosition = node.Position;
        // An empty snippet means no text was found for the position, so the helper is not called
        // and false is returned.
        if (!string.IsNullOrEmpty(stText))
        {
          // stText is passed by ref and holds the rewritten snippet when the helper returns true.
          bResult = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossRefColl, objectGuid, nPosition, ref stText);
        }

        if (bResult)
        {
          if (conversionPos.ConversionType)
          {
            if (conversion.ConversionType is IConversionTypeUsesErrorPosition2)
            {
              IConversionTypeUsesErrorPosition2 type = (IConversionTypeUsesErrorPosition2)conversion.ConversionType;
              // Replaces the old text of length nTextPosition, starting at nPosOffset, with the
              // rewritten snippet in generated-code form.
              conversion.ConversionType = type.ReplaceInGenCode(conversionPos.InfoEntry, nPosOffset, nTextPosition, stText);
            }

            //write text information in xml-node
            conversion.ConversionSetting = conversion.ConversionType.TypeSettingsInfo();
          }
          else if (conversionPos.TypeUsesConditionSetting)
          {
            if (conversion.ConversionType is IConversionTypeUsesConditionSetting2)
            {
              //we remove the brackets again
              stText = stText.Remove(0, 1);
              stText = stText.Remove(stText.Length - 1, 1);

              IConversionTypeUsesConditionSetting2 type = (IConversionTypeUsesConditionSetting2)conversion.ConversionType;
              conversion.ConversionType = type.Replace(conversionPos.InfoEntry, conversionPos.ConditionSettingValueLeft, true, nPosOffset, nTextPosition, stText, false, null, 0);
            }
          }
          else if (conversionPos.ConditionSetting)
          {
            if (conversion.ConversionCondition == ConversionCondition.Variable)
            {
              //we remove the brackets again
              stText = stText.Remove(0, 1);
              stText = stText.Remove(stText.Length - 1, 1);

              // false: stText is already unbracketed, so the side is not wrapped again before the
              // replace.
              ReplaceInConditionValueGenerated(conversion, conversionPos.InfoEntry, nPosOffset, nTextPosition, stText, false);
            }
          }
        }
      }

      return bResult;
    }

    #endregion

    #region IReplaceConversionPart Members

    /// <summary>
    /// Replaces a part of a text in the conversion object by considering different offsets
    /// </summary>
    /// <param name="nPosition">Position of the replacement</param>
    /// <param name="nLength">Length of the text which shoul be replaced</param>
    /// <param name="stReplacement">The replacement</param>
    public void Replace(long nPosition, int nLength, string stReplacement)
    {
      // Find/replace on editor text: the offsets refer to the text as the user sees it.
      ReplaceConsideringDifferentOffset(nPosition, nLength, stReplacement, true);
    }
    
    /// <summary>
    /// Replaces a part of a text in the conversion object by considering different offsets
    /// </summary>
    /// <param name="nPosition">Position of the replacement</param>
    /// <param name="nLength">Length of the text which shoul be replaced</param>
    /// <param name="stReplacement">The replacement</param>
    public void ReplaceConversionPart(long nPosition, int nLength, string stReplacement)
    {
        // The offsets refer to the text as it appears in generated code.
        ReplaceConsideringDifferentOffset(nPosition, nLength, stReplacement, false);
    }

    #endregion

    #region IFindReplace2 members

    /// <summary>
    /// Fills a list by using the SearchableTextBlock-Structure
    /// </summary>
    /// <param name="lst">list to fill</param>
    private void FillSearchableTextBlocks(List<SearchableTextBlock> lst)
    {
      foreach (IUnitConversionBase conv in this._ConversionList)
      {
        // This block is never added; the fields below create their own.
        SearchableTextBlock stb = new SearchableTextBlock();

        AddSourcePositionConversionName(conv, lst);

        AddSourcePositionsConversionType(conv, lst);

        // Types without condition settings keep their condition as "left==right" in
        // ConditionValue. Types with condition settings are handled after this block.
        if (!(conv.ConversionType is IConversionTypeUsesConditionSetting))
        {
          if (conv.ConversionCondition == ConversionCondition.Variable)
          {
            string[] values = new string[2];

            GetConditionValues(conv.ConditionValue, out values);

            if (values != null)
            {
              stb = new SearchableTextBlock();

              IUnitConversionSourcePosition2 condPos = GetSourcePositionCondition(conv, true);
              // GetConditionValues returns an array of at least one entry when it is not null, so
              // values[0] is always there.
              stb.Text = values[0];
              stb.PositionIds = new long[] { condPos.Position };
              stb.PositionOffsets = new int[1];

              lst.Add(stb);

              if (values.Length > 1)
              {
                condPos = GetSourcePositionCondition(conv, false);
                // The same block object is changed and added again, so both list entries point to
                // one block. After this the left entry shows the right side's text and position.
                stb.Text = values[1];
                stb.PositionIds = new long[] { condPos.Position };
                stb.PositionOffsets = new int[1];

                lst.Add(stb);
              }
            }
          }

          //from here condition settings uses the settings of the conversionELSE-CASE
          //all other typs (without settings) are already managed.
          continue;

        }

        if (conv.ConversionType is IConversionTypeUsesConditionSetting2)
        {
          IConversionTypeUsesConditionSetting2 type = conv.ConversionType as IConversionTypeUsesConditionSetting2;
          ICollection<string> collRefConvNames = type.AllReferencedConversions();

          int iInfoEntry = 0;
          // The referenced-name entries are numbered from 0, in the order the type lists them, so
          // the InfoEntry lines up with the type's own indexing.
          foreach (string stRefConvName in collRefConvNames)
          {
            stb = new SearchableTextBlock();

            IUnitConversionSourcePosition2 srcPosition = APEnvironment.CreateUnitConversionPosition();
            srcPosition.ConversionId = conv.ConversionId;
            srcPosition.TypeUsesConditionSetting = true;
            srcPosition.SwitchableTypeRefConversionName = true;
            srcPosition.InfoEntry = iInfoEntry;

            stb.Text = stRefConvName;
            stb.PositionIds = new long[] { srcPosition.Position };
            stb.PositionOffsets = new int[1];

            lst.Add(stb);

            iInfoEntry++;
          }

          //no condition value for conversion condition
          if (conv.ConversionCondition != ConversionCondition.Variable)
            continue;

          // Each item is one "left==right" condition string of the type, numbered from 0 like the
          // referenced names.
          List<string> lstCondValueRefConvSep = type.GetConditionValue();
          iInfoEntry = 0;

          foreach (string cond in lstCondValueRefConvSep)
          {
            string[] values = new string[2];

            GetConditionValues(cond, out values);

            if (values != null)
            {
              stb = new SearchableTextBlock();

              IUnitConversionSourcePosition2 condPos = APEnvironment.CreateUnitConversionPosition();
              condPos.ConversionId = conv.ConversionId;
              condPos.TypeUsesConditionSetting = true;
              condPos.ConditionSettingValueLeft = true;
              condPos.InfoEntry = iInfoEntry;

              stb.Text = values[0];
              stb.PositionIds = new long[] { condPos.Position };
              stb.PositionOffsets = new int[1];

              lst.Add(stb);

              if (values.Length > 1)
              {
                condPos = APEnvironment.CreateUnitConversionPosition();
                condPos.ConversionId = conv.ConversionId;
                condPos.TypeUsesConditionSetting = true;
                condPos.ConditionSettingValueLeft = false; //false -> right side for find/replace !!!
                condPos.InfoEntry = iInfoEntry;

                // As above, the block added for the left side is reused and changed here, so both
                // entries share it.
                stb.Text = values[1];
                stb.PositionIds = new long[] { condPos.Position };
                stb.PositionOffsets = new int[1];

                lst.Add(stb);
              }

              // iInfoEntry only goes up for conditions that were not empty, so an empty condition
              // shifts the numbers of the ones after it.
              iInfoEntry++;
            }
          }
        }
      }

    }
 
    /// <summary>
    /// Adds a ConversionType-Source-Position to the given list
    /// </summary>
    /// <param name="conv">the conversion to handle</param>
    /// <param name="lst">the list to add the positions to</param>
    private void AddSourcePositionsConversionType(IUnitConversionBase conv, List<SearchableTextBlock> lst)
    {
      if (conv.ConversionType is IConversionTypeReplacer)
      {
        List<string> settings = (conv.ConversionType as IConversionTypeReplacer).GetTypeSetting();

        if (settings != null && settings.Count > 0)
        {
          // Type settings use InfoEntry from 1, unlike the 0-based entries of condition-setting
          // types.
          for (int i = 0;i<settings.Count;i++)
          {
            IUnitConversionSourcePosition srcPosition = APEnvironment.CreateUnitConversionPosition();
            SearchableTextBlock stb = new SearchableTextBlock();

            srcPosition.ConversionId = conv.ConversionId;
            srcPosition.ConversionType = true;
            srcPosition.InfoEntry = i + 1;

            stb.Text = settings[i];
            stb.PositionIds = new long[] { srcPosition.Position };
            stb.PositionOffsets = new int[1];

            lst.Add(stb);
          }
        }
      }

    }

    /// <summary>
    /// Adds a ConversionName-Source-Position to the given list
    /// </summary>
    /// <param name="conv">the conversion to handle</param>
    /// <param name="lst">the list to add the positions to</param>
    private void AddSourcePositionConversionName(IUnitConversionBase conv, List<SearchableTextBlock> lst)
    {
      IUnitConversionSourcePosition2 srcPosition = APEnvironment.CreateUnitConversionPosition();
      SearchableTextBlock stb = new SearchableTextBlock();

      srcPosition.ConversionId = conv.ConversionId;
      srcPosition.ConversionName = true;

      stb.Text = conv.ConversionName;
      stb.PositionIds = new long[] { srcPosition.Position };
      stb.PositionOffsets = new int[1];

      lst.Add(stb);
    }

    /// <summary>
    /// Gets a Source-Position-Condition
    /// </summary>
    /// <param name="conv">the conversion to handle</param>
    /// <param name="bLeftSide">IS it the left side of the condition?</param>
    /// <returns></returns>
    private IUnitConversionSourcePosition2 GetSourcePositionCondition(IUnitConversionBase conv, bool bLeftSide)
    {
      IUnitConversionSourcePosition2 srcPosition = APEnvironment.CreateUnitConversionPosition();

      srcPosition.ConversionId = conv.ConversionId;
      srcPosition.ConditionSetting = true;

      // InfoEntry 1 marks the left side of the condition and 2 the right side, as
      // ReplaceInConditionValue expects.
      if (bLeftSide)
        srcPosition.InfoEntry = 1;
      else
        srcPosition.InfoEntry = 2;

      return srcPosition;
    }

    /// <summary>
    /// Gets the condition values
    /// </summary>
    /// <param name="Condition">the condition to handle</param>
    /// <param name="values">the values</param>
    private void GetConditionValues(string Condition, out string[] values)
    {
      values = null;
      string condition = Condition;

      if (!string.IsNullOrEmpty(condition))
      {
        //delete the first '=' of the string "condition"=="value"
        int iPos = condition.IndexOf('=');
        condition = condition.Remove(iPos, 1);

        values = condition.Split('=');
      }
    }

    /// <summary>
    /// Gets a array of searchable text blocks
    /// </summary>
    /// <returns>Text-blocks which are searchable</returns>
    public  SearchableTextBlock[]  GetSearchableTextBlocks()
    {
      List<SearchableTextBlock> lst = new List<SearchableTextBlock>();

      FillSearchableTextBlocks(lst);

      return lst.ToArray();
    }

    /// <summary>
    /// Gets the searchable Textblocks in a new array.
    /// </summary>
    /// <param name="nPosition">Ignored.</param>
    /// <param name="nLength">Ignored.</param>
    /// <returns>Text-blocks which are searchable</returns>
    public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
    {
      List<SearchableTextBlock> lst = new List<SearchableTextBlock>();

      FillSearchableTextBlocks(lst);

      return lst.ToArray();
    }
    #endregion

    #region IUnitConversionObject2 Members

    /// <summary>
    /// Creates a new conversion just for using it, but not for adding
    /// </summary>
    /// <param name="name">The name of the conversion fb</param>
    /// <param name="type">The type of the conversion</param>
    /// <param name="setting">The setting of the conversion</param>
    /// <param name="condition">If a condition for choosing the right conversion exist</param>
    /// <param name="conditionvalue">The condition for choosing the right conversion</param>
    /// <returns>The new created conversion</returns>
    public IUnitConversionBase CreateConversion(string name, IConversionType type, string setting, ConversionCondition condition, string conditionvalue)
    {
      UnitConversionBaseObjects newconversion = new UnitConversionBaseObjects(NextId(), name, type, setting, condition, conditionvalue);
      return newconversion;
    }

    /// <summary>
    /// Creates a new conversion just for using it, but not for adding (Deprecated - Use the method with method-guids)
    /// </summary>
    /// <param name="name">The name of the conversion fb</param>
    /// <param name="type">The type of the conversion</param>
    /// <param name="setting">The setting of the conversion</param>
    /// <param name="condition">If a condition for choosing the right conversion exist</param>
    /// <param name="conditionvalue">The condition for choosing the right conversion</param>
    /// <param name="FBGuid">The Guid of the conversion function block</param>
    /// <param name="ConvertGuid">The Guid of the conversion function method</param>
    /// <param name="ReverseGuid">The Guid of the reverse function method</param>
    /// <returns>The new created conversion</returns>
    public IUnitConversionBase CreateConversion(string name, IConversionType type, string setting, ConversionCondition condition, string conditionvalue, Guid FBGuid, Guid ConvertGuid, Guid ReverseGuid)
    {
      UnitConversionBaseObjects newconversion = new UnitConversionBaseObjects(NextId(), name, type, setting, condition, conditionvalue, FBGuid, ConvertGuid, ReverseGuid);
      return newconversion;
    }

    /// <summary>
    /// Add a conversion to the List
    /// </summary>
    /// <param name="conversion">The Conversion which should be added</param>
    /// <returns>The added conversion it self</returns>
    public IUnitConversionBase AddConversion(IUnitConversionBase conversion)
    {
      // Appends by inserting at index Count, which the range check allows.
      return InsertConversionAt(_ConversionList.Count, conversion);
    }

    /// <summary>
    /// Insert a conversion into the List at a Position
    /// </summary>
    /// <param name="iIndex">Index at which should the conversion inserted</param>
    /// <param name="input">The conversion which should be inserted</param>
    /// <returns>The inserted conversion</returns>
    public IUnitConversionBase InsertConversionAt(int iIndex, IUnitConversionBase input)
    {
      // Count itself is a valid index, meaning append.
      if ((iIndex < 0) || (iIndex > _ConversionList.Count))
      {
        throw new IndexOutOfRangeException(string.Format(Strings.OutOfRange, iIndex));
      }

      if(input == null)
        throw new ArgumentNullException("input");
      
      // A clone is stored, not the caller's object, so later changes to input do not reach the
      // list. The returned clone is the instance the list holds. input must be a
      // UnitConversionBaseObjects, or the cast throws InvalidCastException.
      UnitConversionBaseObjects retConversion = (UnitConversionBaseObjects)input.Clone();

      _ConversionList.Insert(iIndex, retConversion);

      return retConversion;
    }

    /// <summary>
    /// Set a new id for given conversion.
    /// </summary>
    /// <param name="conversion">Conversion to change the id from</param>
    /// <param name="Id">The new unique ID</param>
    public void SetConversionId(IUnitConversionBase conversion, int Id)
    {
      if (conversion == null)
      {
        throw new ArgumentNullException("input");
      }

      // An id held by another conversion in the list is rejected, so ids stay unique within this
      // object.
      IUnitConversionBase existingConversion = GetConversion(Id);
      if (existingConversion != null && existingConversion != conversion)
      {
        throw new InvalidOperationException("Cannot reuse a id");
      }

      // Only the object held in the list may be changed, matched by reference. A clone or a
      // conversion from another list is rejected.
      if (_ConversionList.FindAll(delegate(IUnitConversionBase inputParam) { return conversion == inputParam; }).Count == 0)
      {
        throw new InvalidOperationException("Cannot modify the id of a conversion from another ConversionList");
      }

      conversion.ConversionId = Id;
    }

    /// <summary>
    /// Remove a conversion with a name
    /// </summary>
    /// <param name="name">The name of the conversion which should be removed</param>
    public void RemoveConversion(string name)
    {
      // Removes every conversion with this name, not just the first. An unknown name removes
      // nothing.
      _ConversionList.RemoveAll(delegate(IUnitConversionBase conv) { return conv.ConversionName == name; });
    }

    /// <summary>
    /// Property to get the conversion list
    /// </summary>
    public List<IUnitConversionBase> ConversionList
    {
      get
      {
        // The live list is returned, so callers can change it without the id and clone rules that
        // InsertConversionAt and SetConversionId apply.
        return _ConversionList;
      }
    }

    /// <summary>
    /// Return a conversion with a name
    /// </summary>
    /// <param name="name">Name of the conversion</param>
    /// <returns>The conversion</returns>
    public IUnitConversionBase GetConversion(string name)
    {
      int index = GetIndexByName(name);

      if (index >= 0)
        return _ConversionList[index];

      return null;
    }

    /// <summary>
    /// Property to get or set the InitPrgGuid.
    /// </summary>
    public Guid InitPrgGuid
    {
        get
        {
            return _InitPrgGuid;
        }
        set
        {
            _InitPrgGuid = value;
        }
    }

    #endregion

    /// <summary>
    /// Return a conversion with the id
    /// </summary>
    /// <param name="id">Id of the conversion</param>
    /// <returns>The conversion</returns>
    public IUnitConversionBase GetConversion(int id)
    {
      int index = GetConversionIndexById(id);

      if (index >= 0)
        return _ConversionList[index];

      return null;
    }

    /// <summary>
    /// Get the index of a conversionbase object by id
    /// </summary>
    /// <param name="lId">The id of the converison</param>
    /// <returns>The index in the list</returns>
    private int GetConversionIndexById(int lId)
    {
      int index = _ConversionList.FindIndex(delegate(IUnitConversionBase arg)
      {
        return arg.ConversionId == lId;
      });

      if (index >= 0)
        return index;
      else
        return -1;
    }

    /// <summary>
    /// Returns the language model of the object in form of a string.
    /// </summary>
    /// <returns>An empty string.</returns>
    public string GetLanguageModel()
    {
        return string.Empty;
    }

    #region IStructuredLanguageModelProvider Members

    /// <summary>
    /// Returns the language model of the object.
    /// </summary>
    /// <param name="lmbuilder">The language model builder used for language model generation.</param>
    /// <returns>An ILanguageModel containing the object's language model.</returns>
    /// <exception cref="System.ArgumentNullException"><i>lmbuilder</i> is a <see langword="null"/> reference (<i>Nothing</i> in VB.NET).</exception>
    public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder)
    {
      if (_metaObject == null)
        throw new InvalidOperationException("This object does not belong to a meta object.");

      if (lmbuilder == null)
        throw new ArgumentNullException("lmbuilder");

      if (_ConversionList == null)
        return null;

      // With no conversions, the old language model is removed from the manager, so code from
      // deleted conversions is not kept.
      if (_ConversionList.Count == 0)
      {
        APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
        return null;
      }

      // Wird ein neues Languagemodel angelegt.
      ILanguageModel langModel = CreateTheLanguageModel(lmbuilder);

      _assignmentValues.Clear();

      CreateConversionsGVL(ref lmbuilder, ref langModel);

      CreateTheConversionFBs(ref lmbuilder, ref langModel);

      CreateDataServerActivation(ref lmbuilder, ref langModel);

      return langModel;
    }

    #endregion

    #region IUnitConversionObject Members

    /// <summary>
    /// Gets a next free id in the list of conversions and ensure that the id is unique in scope of the conversion.
    /// </summary>
    /// <returns></returns>
    private ushort NextId()
    {
      try
      {
        return GetNextId();
      }
      catch (Exception)
      {
        // This message is only reached if GetNextId throws.
        throw new InvalidOperationException("All conversion ids have been used up. To be able to add further conversions, please use a new conversion editor");
      }
    }

    /// <summary>
    /// Gets a next free id in the list of conversions.
    /// </summary>
    /// <returns>a next free id</returns>
    public ushort GetNextId()
    {
      // Ids count up from 1 and are never given back. Removing a conversion does not free its id.
      // The ushort wraps from 65535 to 0 without an exception, because unchecked arithmetic is the
      // C# default.
      return ++_lIdNext;
    }

    #endregion

    /// <summary>
    /// Gets the generator for unique ids of this object.
    /// </summary>
    public IUniqueIdGenerator UniqueIdGenerator
    {
      get
      {
        return _idGen;
      }
    }

    /// <summary>
    /// Checks the relationship to an parent object. If the parent Object is not an applicatin or an
    /// plc logic object the unit conversion object wants be insertad in this object.
    /// Other wise it is inserted.
    /// </summary>
    /// <param name="parentObject">the propsed parent object</param>
    /// <returns>returns true if the uintconversion object accept the parent</returns>
    public bool AcceptsParentObject(IObject parentObject)
    {
      // Which parents and children are accepted is decided by Relationships.
      return Relationships.AcceptsParentObject(parentObject);
    }

    /// <summary>
    /// If the childs are none this class accepts the object.
    /// </summary>
    /// <param name="childObjectType">the type of the child object.</param>
    /// <returns>returns true if the uintconversion object accept the child type</returns>
    public bool AcceptsChildObject(Type childObjectType)
    {
      return Relationships.AcceptsChildObject(childObjectType);
    }

    /// <summary>
    /// Check if the relationship is allowed in this ass up.
    /// </summary>
    /// <param name="parentObject">the proposed parent object</param>
    /// <param name="childObjects">the proposed child objects</param>
    /// <returns>returns if the relationship is allowed</returns>
    public int CheckRelationships(IObject parentObject, IObject[] childObjects)
    {
      return Relationships.CheckRelationships(parentObject, childObjects, this.GetType());
    }

    /// <summary>
    /// The MetaObject is a structure which hold all information which a inserted fb is in a project tree.
    /// The MetaObject is implemented in the TreeStructure as an indexer.
    /// </summary>
    public IMetaObject MetaObject
    {
        get
        {
            return _metaObject;
        }
        set
        {
            _metaObject = value;
        }
    }

    /// <summary>
    /// Replacement for the Service IRenameAllowedHandler.
    /// This interface is used to rename the PLCLogic.
    /// <remarks>Legacy from ElreVia 2.2.</remarks>
    /// </summary>
    /// <returns>Returns if the Name is valid</returns>
    public bool CheckName(string stName)
    {
        // A name is valid only if the scanner matches it as one identifier.
        return CheckIdentifier(stName);
    }

    /// <summary>
    /// Replacement for the Service IRenameAllowedHandler.
    /// This interface is used to rename the PLCLogic.
    /// <remarks>Legacy from ElreVia 2.2.</remarks>
    /// </summary>
    /// <returns>Returns if the Name can be changed with this function block. (Always true.)</returns>
    public bool CanRename
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Replacement for the Service IRenameAllowedHandler.
    /// This interface is used to rename the PLCLogic. This method is called after the object is renamed in the solution tree.
    /// <remarks>Legacy from ElreVia 2.2.</remarks>
    /// </summary>
    public void HandleRenamed()
    {
    }

    /// <summary>
    /// Gets the namespace guid.
    /// </summary>
    public Guid Namespace
    {
      get
      {
        return Guids.NamespaceGuid;
      }
    }

    /// <summary>
    /// Interface belongs to PositionHelper. Returns a text of a positioncode.
    /// </summary>
    /// <param name="nPosition">Position Id</param>
    /// <returns>the position text</returns>
    public string GetPositionText(long nPosition)
    {
      long lPosition;
      short nPosOffset;

      PELTELOR.ElreVia.Utilities.PositionHelper.SplitPosition(nPosition, out lPosition, out nPosOffset);

      // Decodes the position directly into UnitConversionPosition, not through APEnvironment as
      // the replace path does.
      UnitConversionPosition conversionPos = new UnitConversionPosition(lPosition);

      string stResult = string.Empty;
      string stConversionTypePart = null;
      string stConditionPart = null;

      if (conversionPos.ConversionId < 0)
        return string.Empty;

      // The text always starts with the conversion name, and then adds the setting part or the
      // condition part when the position points there.
      IUnitConversionBase conversion = _ConversionList.Find(
                                        delegate(IUnitConversionBase conv)
                                        {
                                          return (conv.ConversionId == conversionPos.ConversionId);
                                        });

      if (conversion == null)
        return string.Empty;

      stResult = conversion.ConversionName;

      if (conversionPos.ConversionType)
      {
        // Normal error position
        if (conversion.ConversionType is IConversionTypeUsesErrorPosition)
        {
          stConversionTypePart = (conversion.ConversionType as IConversionTypeUsesErrorPosition).GetPositionText(conversionPos.InfoEntry);
        }
      }
      else if (conversionPos.TypeUsesConditionSetting)
      {
        if (!conversionPos.SwitchableTypeRefConversionName)
        {
          if (conversion.ConversionType is IConversionTypeUsesErrorPosition)
          {
            stConversionTypePart = (conversion.ConversionType as IConversionTypeUsesErrorPosition).GetPositionText(conversionPos.InfoEntry);
          }
        }
        else
        {
          // A referenced conversion name inside a switchable type shows only the conversion, with
          // no setting part.
          return string.Format("{0}: {1}", Strings.Conversion, stResult);
        }
      }
      else if (conversionPos.ConditionSetting)
      {
        if (conversion.ConversionCondition == ConversionCondition.Language)
        {
          stConditionPart = Strings.ConvLanguage;
        }
        else if (conversion.ConversionCondition == ConversionCondition.Variable)
        {
          stConditionPart = Strings.ConvVariable;
        }
      }

      // A setting part wins over a condition part; both cannot be set from the branches above.
      if(stConversionTypePart != null)
        return string.Format("{0}: {1}, {2}: {3}", Strings.Conversion, stResult, Strings.Setting, stConversionTypePart);

      if(stConditionPart != null)
        return string.Format("{0}: {1}, {2}: {3}", Strings.Conversion, stResult, Strings.Condition_1, stConditionPart);

      return string.Format("{0}: {1}", Strings.Conversion, stResult);
    }

    /// <summary>
    /// Interface belongs to PositionHelper. Returns the content of a position code. (Return conversion name of position)
    /// </summary>
    /// <param name="nPosition">Position Id</param>
    /// <param name="nLength">Length of word (ignored)</param>
    /// <param name="bWord">ignored</param>
    /// <returns>the content string</returns>
    public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
    {
      long lPosition;
      short nPosOffset;

      // Only the field part of the position is used; nPosition and nLength are passed back
      // unchanged.
      PELTELOR.ElreVia.Utilities.PositionHelper.SplitPosition(nPosition, out lPosition, out nPosOffset);

      UnitConversionPosition conversionPos = new UnitConversionPosition(lPosition);

      if (conversionPos.ConversionId < 0)
        return string.Empty;

      IUnitConversionBase conversion = _ConversionList.Find(
                                        delegate(IUnitConversionBase conv)
                                        {
                                          return (conv.ConversionId == conversionPos.ConversionId);
                                        });

      // An id with no matching conversion gives an empty result, as in GetPositionText.
      if (conversion == null)
        return string.Empty;

      string stResult = string.Empty;

      if (conversionPos.ConversionType)
      {
        if (conversion.ConversionType is IConversionTypeUsesErrorPosition)
        {
          stResult = (conversion.ConversionType as IConversionTypeUsesErrorPosition).GetContentString(conversionPos.InfoEntry, nLength, bWord);
        }
      }
      else if (conversionPos.TypeUsesConditionSetting)
      {
        if (conversion.ConversionType is IConversionTypeUsesConditionSetting2)
        {
          // The last argument is true for condition values and false for referenced conversion
          // names.
          stResult = (conversion.ConversionType as IConversionTypeUsesConditionSetting2).GetContentString2(conversionPos.InfoEntry, nLength, bWord, conversionPos.ConditionSettingValueLeft, !conversionPos.SwitchableTypeRefConversionName);
        }
      }
      else if (conversionPos.ConditionSetting)
      {
        // Returns the bare side without brackets: InfoEntry 1 gives the left side, anything else
        // the right side when there is one.
        string stCondition = conversion.ConditionValue;

        //delete the first '=' of the string "condition"=="value"
        int iPos = stCondition.IndexOf('=');
        stCondition = stCondition.Remove(iPos, 1);

        string[] values = stCondition.Split('=');

        if(conversionPos.InfoEntry == 1)
          return values[0];
        else if(values.Length >= 2)
          return values[1];
      }
      else if(conversionPos.ConversionName)
      {
        stResult = conversion.ConversionName;
      }

      return stResult;
    }

    #region IGenericObject2 Members

    /// <summary>
    /// Returns the embedded objects of the utility set.
    /// </summary>
    public IEmbeddedObject[] EmbeddedObjects
    {
        get { return null; }
    }

    #endregion
    #region IUnitConversionObject Members
    /// <summary>
    /// Creates the language model.
    /// </summary>
    /// <param name="lmbuilder"><c>LanguageModelBuilder</c></param>
    /// <returns>Returns the created Language Model of type <c>LanguageModel</c></returns>
    private ILanguageModel CreateTheLanguageModel(ILanguageModelBuilder lmbuilder)
    {
      Guid actionPlugGuid = Guid.Empty;
      Guid taskConfigObjectGuid = Guid.Empty;
      string stLibraryManagerId = string.Empty;

      // The parent decides the context of the model: a PLC logic parent is passed as the task
      // configuration guid, an application parent as the action guid. Any other parent leaves both
      // empty.
      if (_metaObject.ParentObjectGuid != Guid.Empty)
      {
        IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);

        if (typeof(IPlcLogicObject).IsAssignableFrom(metaStub.ObjectType))
        {
          taskConfigObjectGuid = metaStub.ObjectGuid;
        }
        else if (typeof(IApplicationObject).IsAssignableFrom(metaStub.ObjectType))
        {
          actionPlugGuid = metaStub.ObjectGuid;
        }
      }

      IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);

      // Only library projects pass their id to the language model; for other projects the id stays
      // empty.
      if (project.Library)
      {
        stLibraryManagerId = project.Id;
      }

      //Erzeugen des Language Modells
      return
        lmbuilder.CreateLanguageModel(actionPlugGuid, taskConfigObjectGuid, _metaObject.ObjectGuid,
                                      stLibraryManagerId);
    }

    /// <summary>
    /// Creates the global Var list.
    /// </summary>
    /// <param name="lmbuilder"> <c>LanguageModelBuilder</c></param>
    /// <param name="langModel"> <c>LanguageModel</c></param>
    private void CreateConversionsGVL(ref ILanguageModelBuilder lmbuilder, ref ILanguageModel langModel)
    {
      //Global Var List
      ILMGlobVarlist globVarlist = null;

      globVarlist = lmbuilder.CreateGlobVarlist(_metaObject.Name, _metaObject.ObjectGuid);

      // Variablendelaration im Interfaces der GlobalVarList
      ISequenceStatement varList = lmbuilder.CreateSequenceStatement(null);

      foreach (IUnitConversionBase convElement in _ConversionList)
      {
        IMessage msg = null;

        // Each conversion becomes a global instance named after the conversion, of FB type name +
        // "_Impl". CreateSingleFB must build the same type name.
        string stTypeName = convElement.ConversionName + ConversionFBNameExtension;

        //Typ der Variablendeklaration ist : (1.) Name der Conversion (2.) Name des neuen Types (= FB Name + _impl)
        ICompiledType convFBRef = lmbuilder.CreateComplexType(stTypeName, out msg);

        //Namen der Variable
        IUnitConversionSourcePosition2 convNamePosition = APEnvironment.CreateUnitConversionPosition();

        convNamePosition.ConversionId = convElement.ConversionId;
        convNamePosition.ConversionName = true;

        // The declaration takes the conversion-name position, so compiler messages on it lead back
        // to the name field.
        IExprementPosition exPos = lmbuilder.CreateExprementPosition(convNamePosition.Position);

        IVariableDeclarationStatement convVarDeclaration = lmbuilder.CreateSimpleVariableDeclarationStatement(exPos, convElement.ConversionName, convFBRef);
        varList.AddStatement(convVarDeclaration);
      }

      IVariableDeclarationListStatement convVarDeclList = null;
      convVarDeclList = lmbuilder.CreateVariableDeclarationListStatement(null, VarFlag.Var, varList);

      //statement
      ISequenceStatement2 convInterface = lmbuilder.CreateSequenceStatement(null);

      if (CompilerVersions.GE_V35_8)
      {
        // use of pragma statement 'no-analysis' is supported with version 3.5.8.0 (add also for function block conversion.
        ILanguageModelBuilder3 lmb3 = (ILanguageModelBuilder3)lmbuilder;

        convInterface.AddStatement(lmb3.CreatePragmaStatement2(null, "attribute 'no-analysis'"));
      }

      convInterface.AddStatement(convVarDeclList);

      globVarlist.Interface = convInterface;

      //Es muss dass variabeln verzeichnis ausgeschaltet werden.
      globVarlist.InhibitOnlineChange = true;
      globVarlist.ObjectGuid = _metaObject.ObjectGuid;

      langModel.AddGlobalVariableList(globVarlist);
    }

    /// <summary>
    /// Creates the Functionblock telegramm for each Conversion.
    /// </summary>
    /// <param name="lmbuilder"> <c>LanguageModelBuilder</c></param>
    /// <param name="langModel">  <c>LanguageModel</c></param>
    private void CreateTheConversionFBs(ref ILanguageModelBuilder lmbuilder, ref ILanguageModel langModel)
    {
      foreach (IUnitConversionBase conversion in _ConversionList)
      {
        //Functionblock
        ILMPOU singleFB = CreateSingleFB(conversion, lmbuilder);

        ILMPOU convertMethod = CreateMethodConvert(conversion, lmbuilder, singleFB.POUGuid);

        ILMPOU reverseMethod = CreateMethodReverse(conversion, lmbuilder, singleFB.POUGuid);

        langModel.AddPou(singleFB);
        langModel.AddPou(convertMethod);
        langModel.AddPou(reverseMethod);
      }
    }

    /// <summary>
    /// Creates the activation program for the datasources.
    /// </summary>
    /// <param name="lmbuilder"> <c>LanguageModelBuilder</c></param>
    /// <param name="langModel"> <c>LanguageModel</c></param>
    private void CreateDataServerActivation(ref ILanguageModelBuilder lmbuilder, ref ILanguageModel langModel)
    {
        ILMPOU initPrg = CreateProgram(lmbuilder);

        langModel.AddPou(initPrg);
    }

    /// <summary>
    /// Creates the fixed name program for starting the datasources.
    /// </summary>
    /// <param name="lmbuilder">Reference to the language model builder.</param>
    /// <returns>The <see cref="ILMPOU"/> that implements this program.</returns>
    private ILMPOU CreateProgram(ILanguageModelBuilder lmbuilder)
    {
        // The name is fixed from the object name, so renaming the object also renames the
        // generated program.
        string progName = "__" + _metaObject.Name + "_InitPrg";
        ILMPOU progPOU = lmbuilder.CreatePou(progName, _InitPrgGuid);
        IPOUDeclarationStatement progDecl = lmbuilder.CreatePOUDeclarationStatement(null, PELTELOR.ElreVia.Core.LanguageModel.Operator.PrgDeclaration, progName);
        ISequenceStatement declSeq = lmbuilder.CreateSequenceStatement(null);
        ILanguageModelBuilder3 lmb3 = lmbuilder as ILanguageModelBuilder3;

        // The 'call_after_global_init_slot' attribute lets the program run after global
        // initialization. lmb3 is used without a null check, so the builder must implement
        // ILanguageModelBuilder3.
        declSeq.AddStatement(lmb3.CreatePragmaStatement2(null, "attribute 'call_after_global_init_slot' := '123456'"));
        if (CompilerVersions.GE_V35_8)
        {
          // use of pragma statement 'no-analysis' is supported with version 3.5.8.0 (add also for function block conversion.
          declSeq.AddStatement(lmb3.CreatePragmaStatement2(null, "attribute 'no-analysis'"));
        }
        declSeq.AddStatement(lmb3.CreatePragmaStatement2(null, "attribute '" + PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG + "' := '" + (int)VarFlag.VarGlobal + "'"));
        declSeq.AddStatement(progDecl);

        progPOU.Interface = declSeq;

        ISequenceStatement seq = lmbuilder.CreateSequenceStatement(null);

        // Visualization profiles from 3.5.10 use the data-sources names; older ones use the
        // data-server names through the obsolete body.
        if (VisualizationProfileVersions.GE_V35_10)
        {
            CreatePrgInitBody(lmbuilder, ref seq);
        }
        else
        {
            CreatePrgInitBody_Obsolete(lmbuilder, ref seq);
        }

        progPOU.Body = seq;

        progPOU.MessageGuid = _metaObject.ObjectGuid;

        return progPOU;
    }

    /// <summary>
    /// Adds the code which acitvates the datasources to the given sequence.
    /// </summary>
    /// <param name="lmbuilder">Reference to the language model builder.</param>
    /// <param name="seqBody">Refernece to the sequence to add the code to.</param>
    private void CreatePrgInitBody(ILanguageModelBuilder lmbuilder, ref ISequenceStatement seqBody)
    {
        ILanguageModelBuilder3 lmb3 = lmbuilder as ILanguageModelBuilder3;
        ISequenceStatement2 seqIf = lmbuilder.CreateSequenceStatement(null);

        IExpression varEx0 = lmbuilder.CreateCompoAccessExpression(null,
                                                                         lmbuilder.CreateVariableExpression(null, (Common.GVL_DATASOURCESINTERN)),
                                                                              lmbuilder.CreateVariableExpression(null, ("g_Dataserver")));
        // Each use of the server expression needs its own copy, so the model nodes are not shared.
        IExpression varEx1 = lmbuilder.DuplicateExprement(varEx0) as IExpression;

        IExpression conv_if_expr = lmbuilder.CreateDefinedExpression(null, lmbuilder.CreateVariableReference(null, varEx1));

        seqIf.AddStatement(lmb3.CreatePragmaStatement2(null, "attribute 'no-analysis'"));

        seqIf.AddStatement(lmb3.CreatePragmaStatement2(null, "implicit on"));

        varEx1 = lmbuilder.DuplicateExprement(varEx0) as IExpression;

        IExpression begin = lmbuilder.CreateCompoAccessExpression(null,
                                                                        varEx1,
                                                                                        lmbuilder.CreateVariableExpression(null, ("BeginDataConfiguration")));

        List<IExpression> callParams = new List<IExpression>();
        callParams.Add(lmbuilder.CreateLiteralExpression(null, true));

        IStatement beginCall = lmb3.CreateNonFormalCallStatement(null, begin, null, null, callParams, new List<IAssignmentExpression>());

        seqIf.AddStatement(beginCall);

        // Duplicates are removed so each variable is activated once. _assignmentValues was filled
        // while the method bodies were built; it is cleared at the start of each build.
        VariableExpressionCollector coll = new VariableExpressionCollector(_assignmentValues);
        _assignmentValues.Clear();
        _assignmentValues.AddRange(coll.DeleteDuplicates());

        foreach (string s in _assignmentValues)
        {
            // Spaces are removed so that the same variable written with different spacing becomes
            // one entry.
            string stToUse = s.Replace(" ", "");

            // rValue is the method's own in/out parameter, not a data-source variable, so it is
            // not activated.
            if (stToUse.Equals("rValue"))
                continue;

            IExpression[] param = new IExpression[2];
            param[0] = lmbuilder.CreateOperatorExpression(null,
                                                                PELTELOR.ElreVia.Core.LanguageModel.Operator.AddressOf,
                                                                             lmbuilder.CreateLiteralExpression(null,
                                                                                                                            stToUse));
            // Every call passes the variable's address and FALSE.
            param[1] = lmbuilder.CreateLiteralExpression(null, false);

            IExpression activCall = lmbuilder.CreateCompoAccessExpression(null,
                                                                                lmbuilder.CreateVariableExpression(null, "VisuElems"),
                                                                                        lmbuilder.CreateVariableExpression(null, "Visu_FctActivateDatasourcesVar"));

            seqIf.AddStatement(lmb3.CreateNonFormalCallStatement(null, activCall, null, null, param,
                                                                       new List<IAssignmentExpression>()));
        }

        varEx1 = lmbuilder.DuplicateExprement(varEx0) as IExpression;

        IExpression end = lmbuilder.CreateCompoAccessExpression(null,
                                                                        varEx1,
                                                                                        lmbuilder.CreateVariableExpression(null, ("EndDataConfiguration")));

        List<IExpression> endCallParams = new List<IExpression>();

        IStatement endCall = lmb3.CreateNonFormalCallStatement(null, end, null, null, endCallParams, new List<IAssignmentExpression>());

        seqIf.AddStatement(endCall);

        seqIf.AddStatement(lmb3.CreatePragmaStatement2(null, "implicit off"));

        seqBody.AddStatement(lmbuilder.CreatePragmaIfStatement(null, conv_if_expr, seqIf, null));
    }

    /// <summary>
    /// Adds the code which acitvates the datasources to the given sequence.
    /// </summary>
    /// <param name="lmbuilder">Reference to the language model builder.</param>
    /// <param name="seqBody">Refernece to the sequence to add the code to.</param>
    /// <remarks>Use the CreatePrgInitBody method, when past 3.5.10.0.</remarks>
    [Obsolete("Use CreatePrgInitBody instead.")]
    private void CreatePrgInitBody_Obsolete(ILanguageModelBuilder lmbuilder, ref ISequenceStatement seqBody)
    {
        ILanguageModelBuilder3 lmb3 = lmbuilder as ILanguageModelBuilder3;
        ISequenceStatement2 seqIf = lmbuilder.CreateSequenceStatement(null);

        IExpression varEx0 = lmbuilder.CreateCompoAccessExpression(null,
                                                                         lmbuilder.CreateVariableExpression(null, (Common.GVL_DATASERVERINTERN)),
                                                                              lmbuilder.CreateVariableExpression(null, ("g_Dataserver")));
        IExpression varEx1 = lmbuilder.DuplicateExprement(varEx0) as IExpression;
        IExpression varEx2 = lmbuilder.DuplicateExprement(varEx0) as IExpression;

        // The older form also requires the DataServerInstance attribute on the server variable
        // before the block is compiled.
        IExpression conv_if_expr = lmbuilder.CreatePragmaOperatorExpression(null, PELTELOR.ElreVia.Core.LanguageModel.Operator.And,
                                                                              lmbuilder.CreateDefinedExpression(null, lmbuilder.CreateVariableReference(null, varEx1)),
                                                                              lmbuilder.CreateHasAttributeExpression(null,
                                                                                                                       lmbuilder.CreateVariableReference(null, varEx2),
                                                                                                                       ("DataServerInstance")));
        if (CompilerVersions.GE_V35_8)
        {
          // use of pragma statement 'no-analysis' is supported with version 3.5.8.0 (add also for function block conversion.
          seqIf.AddStatement(lmb3.CreatePragmaStatement2(null, "attribute 'no-analysis'"));
        }

        seqIf.AddStatement(lmb3.CreatePragmaStatement2(null, "implicit on"));

        varEx2 = lmbuilder.DuplicateExprement(varEx0) as IExpression;

        IExpression begin = lmbuilder.CreateCompoAccessExpression(null,
                                                                  varEx2,
                                                                              lmbuilder.CreateVariableExpression(null, ("BeginDataConfiguration")));

        List<IExpression> callParams = new List<IExpression>();
        callParams.Add(lmbuilder.CreateLiteralExpression(null, true));

        IStatement beginCall = lmb3.CreateNonFormalCallStatement(null, begin, null, null, callParams, new List<IAssignmentExpression>());

        seqIf.AddStatement(beginCall);

        VariableExpressionCollector coll = new VariableExpressionCollector(_assignmentValues);
        _assignmentValues.Clear();
        _assignmentValues.AddRange(coll.DeleteDuplicates());

        foreach (string s in _assignmentValues)
        {
            string stToUse = s.Replace(" ", "");

            if (stToUse.Equals("rValue"))
                continue;

            IExpression[] param = new IExpression[2];
            param[0] = lmbuilder.CreateOperatorExpression(null,
                                                          PELTELOR.ElreVia.Core.LanguageModel.Operator.AddressOf,
                                                          lmbuilder.CreateLiteralExpression(null,
                                                                                            stToUse));
            param[1] = lmbuilder.CreateLiteralExpression(null, false);

            IExpression activCall = lmbuilder.CreateCompoAccessExpression(null,
                                                                          lmbuilder.CreateVariableExpression(null, "VisuElems"),
                                                                          lmbuilder.CreateVariableExpression(null, "Visu_FctActivateDataServerVar"));

            seqIf.AddStatement(lmb3.CreateNonFormalCallStatement(null, activCall, null, null, param,
                                                                 new List<IAssignmentExpression>()));
        }

        varEx2 = lmbuilder.DuplicateExprement(varEx0) as IExpression;

        IExpression end = lmbuilder.CreateCompoAccessExpression(null,
                                                                varEx2,
                                                                              lmbuilder.CreateVariableExpression(null, ("EndDataConfiguration")));

        List<IExpression> endCallParams = new List<IExpression>();

        IStatement endCall = lmb3.CreateNonFormalCallStatement(null, end, null, null, endCallParams, new List<IAssignmentExpression>());

        seqIf.AddStatement(endCall);

        seqIf.AddStatement(lmb3.CreatePragmaStatement2(null, "implicit off"));

        seqBody.AddStatement(lmbuilder.CreatePragmaIfStatement(null, conv_if_expr, seqIf, null));
    }

    /// <summary>
    /// Creates the function block for a conversion.
    /// </summary>
    /// <param name="conversion">an <c>IUnitConversionBase</c></param>
    /// <param name="lmbuilder">a LM Builder</param>
    /// <returns>the single Conversion FB</returns>
    private ILMPOU CreateSingleFB(IUnitConversionBase conversion, ILanguageModelBuilder lmbuilder)
    {
      // Must match the type name used for the global instance in CreateConversionsGVL.
      string stFBName = conversion.ConversionName + ConversionFBNameExtension;

      ISequenceStatement convInterface = lmbuilder.CreateSequenceStatement(null);

      //Function Block des UC.Conversions
      ILMPOU ConversionFB = lmbuilder.CreatePou(stFBName, conversion.ConversionFBGuid);

      IPOUDeclarationStatement convFBPOUDecl = lmbuilder.CreatePOUDeclarationStatement(null, PELTELOR.ElreVia.Core.LanguageModel.Operator.FbDeclaration, stFBName);

      // Every generated FB implements UC.IUnitConversion.
      IExpression implements = lmbuilder.ParseExpression("UC.IUnitConversion");
      List<IExpression> lstImpl = new List<IExpression>(1);
      lstImpl.Add(implements);
      convFBPOUDecl.ImplementsList = lstImpl;

      //Interface
      if (CompilerVersions.GE_V35_7)
      {
        // add attribute generted_intellisense_item for conversion function block
        ILanguageModelBuilder3 lmb3 = lmbuilder as ILanguageModelBuilder3;

          if(lmb3 != null)
          {
            string stMyIntelliSenseProvider = String.Format("attribute '{0}' := '{1}'", "generated_intellisense_item", Guids.ConversionInputAssistantItemProvider);
            IStatement my_pragma_stmt = lmb3.CreatePragmaStatement2(null, stMyIntelliSenseProvider);
            convInterface.AddStatement(my_pragma_stmt);
          }
      }

      if (CompilerVersions.GE_V35_8)
      {
        // use of pragma statement 'no-analysis' is supported with version 3.5.8.0 (add also for function block conversion.
        ILanguageModelBuilder3 lmb3 = (ILanguageModelBuilder3)lmbuilder;
        convInterface.AddStatement(lmb3.CreatePragmaStatement2(null, "attribute 'no-analysis'"));
      }

      convInterface.AddStatement(convFBPOUDecl);

      ISequenceStatement seqBody = lmbuilder.CreateSequenceStatement(null);

      ConversionFB.Body = seqBody;
      ConversionFB.Interface = convInterface;
      ConversionFB.MessageGuid = _metaObject.ObjectGuid;
      // Online change is switched off for the FB as well as for the variable list.
      ConversionFB.InhibitOnlineChange = true;

      return ConversionFB;
    }
    
    /// <summary>
    /// Creates the convert method for a conversion.
    /// </summary>
    /// <param name="conversion">an <c>IUnitConversionBase</c></param>
    /// <param name="lmbuilder">a LM Builder</param>
    /// <param name="POUGuid">The FB guid</param>
    /// <returns>the conversion method</returns>
    private ILMPOU CreateMethodConvert(IUnitConversionBase conversion, ILanguageModelBuilder lmbuilder, Guid POUGuid)
    {
      //Interface
      ISequenceStatement convertInterface = lmbuilder.CreateSequenceStatement(null);

      //Method 5: Method, the only method 
      ILMPOU convertMethod = lmbuilder.CreatePou("Convert", conversion.MethodConvertGuid);
      // Linking to the FB guid makes Convert a method of the conversion's FB.
      convertMethod.ParentObjectGuid = POUGuid;

      if (CompilerVersions.GE_V35_7)
      {
        // add attribute generted_intellisense_item for conversion method Convert
        ILanguageModelBuilder3 lmb3 = lmbuilder as ILanguageModelBuilder3;

        if (lmb3 != null)
        {
          string stMyIntelliSenseProvider = String.Format("attribute '{0}' := '{1}'", "generated_intellisense_item", Guids.ConversionMethodsInputAssistantItemProvider);
          IStatement my_pragma_stmt = lmb3.CreatePragmaStatement2(null, stMyIntelliSenseProvider);
          convertInterface.AddStatement(my_pragma_stmt);
        }
      }

      // lmbuilder3 is used without a null check below, unlike lmb3 above, so a builder without
      // ILanguageModelBuilder3 throws here even when it got past the version check.
      ILanguageModelBuilder3 lmbuilder3 = lmbuilder as ILanguageModelBuilder3;

      if (CompilerVersions.GE_V35_8)
      {
        // use of pragma statement 'no-analysis' is supported with version 3.5.8.0 (add also for function block conversion.
        convertInterface.AddStatement(lmbuilder3.CreatePragmaStatement2(null, "attribute 'no-analysis'"));
      }

      // 'show-toplevel' is always added, whatever the compiler version.
      convertInterface.AddStatement(lmbuilder3.CreatePragmaStatement2(null, "attribute 'show-toplevel'"));

      IPOUDeclarationStatement convertDecl = lmbuilder.CreatePOUDeclarationStatement(null, PELTELOR.ElreVia.Core.LanguageModel.Operator.MethodDeclaration, "Convert");
      convertInterface.AddStatement(convertDecl);

      //VarInOut rValue : datatype;
      ISimpleVariableDeclarationStatement rValueImpl = lmbuilder.CreateSimpleVariableDeclarationStatement(null, "rValue", lmbuilder.CreateSimpleType(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.CustomTypeClass));
      ISequenceStatement rValueList = lmbuilder.CreateSequenceStatement(null);
      rValueList.AddStatement(rValueImpl);
      IVariableDeclarationListStatement inOutList = lmbuilder.CreateVariableDeclarationListStatement(null, PELTELOR.ElreVia.Core.LanguageModel.VarFlag.VarInOut, rValueList);
      convertInterface.AddStatement(inOutList);

      //VarOUt Convert : datatype;
      ISimpleVariableDeclarationStatement convertImpl = lmbuilder.CreateSimpleVariableDeclarationStatement(null, "Convert", lmbuilder.CreateSimpleType(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.CustomTypeClass));
      ISequenceStatement convertList = lmbuilder.CreateSequenceStatement(null);
      convertList.AddStatement(convertImpl);
      IVariableDeclarationListStatement convertList2 = lmbuilder.CreateVariableDeclarationListStatement(null, PELTELOR.ElreVia.Core.LanguageModel.VarFlag.VarOutput, convertList);
      convertInterface.AddStatement(convertList2);

      convertMethod.Interface = convertInterface;

      ISequenceStatement convertBody= lmbuilder.CreateSequenceStatement(null);
      CreateMethodBody(conversion, lmbuilder, true, ref convertBody);

      convertMethod.Body = convertBody;

      convertMethod.MessageGuid = _metaObject.ObjectGuid;

      return convertMethod;
    }

    /// <summary>
    /// Creates the reverse method for a conversion.
    /// </summary>
    /// <param name="conversion">an <c>IUnitConversionBase</c></param>
    /// <param name="lmbuilder">a LM Builder</param>
    /// <param name="POUGuid">The Guid of the FB</param>
    /// <returns>the reverse conversion method</returns>
    private ILMPOU CreateMethodReverse(IUnitConversionBase conversion, ILanguageModelBuilder lmbuilder, Guid POUGuid)
    {
      //Interface
      ISequenceStatement convertInterface = lmbuilder.CreateSequenceStatement(null);

      //Method 5: Method, the only method 
      ILMPOU convertMethod = lmbuilder.CreatePou("Reverse", conversion.MethodReverseGuid);
      // Linking to the FB guid makes Reverse a method of the same FB.
      convertMethod.ParentObjectGuid = POUGuid;

      if (CompilerVersions.GE_V35_7)
      {
        // add attribute generted_intellisense_item for conversion method Convert
        ILanguageModelBuilder3 lmb3 = lmbuilder as ILanguageModelBuilder3;

        if (lmb3 != null)
        {
          string stMyIntelliSenseProvider = String.Format("attribute '{0}' := '{1}'", "generated_intellisense_item", Guids.ConversionMethodsInputAssistantItemProvider);
          IStatement my_pragma_stmt = lmb3.CreatePragmaStatement2(null, stMyIntelliSenseProvider);
          convertInterface.AddStatement(my_pragma_stmt);
        }
      }

      ILanguageModelBuilder3 lmbuilder3 = lmbuilder as ILanguageModelBuilder3;

      if (CompilerVersions.GE_V35_8)
      {
        // use of pragma statement 'no-analysis' is supported with version 3.5.8.0 (add also for function block conversion.
        convertInterface.AddStatement(lmbuilder3.CreatePragmaStatement2(null, "attribute 'no-analysis'"));
      }

      convertInterface.AddStatement(lmbuilder3.CreatePragmaStatement2(null, "attribute 'show-toplevel'"));

      IPOUDeclarationStatement convertDecl = lmbuilder.CreatePOUDeclarationStatement(null, PELTELOR.ElreVia.Core.LanguageModel.Operator.MethodDeclaration, "Reverse");
      convertInterface.AddStatement(convertDecl);

      //VarInOut rValue : datatype;
      ISimpleVariableDeclarationStatement rValueImpl = lmbuilder.CreateSimpleVariableDeclarationStatement(null, "rValue", lmbuilder.CreateSimpleType(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.CustomTypeClass));
      ISequenceStatement rValueList = lmbuilder.CreateSequenceStatement(null);
      rValueList.AddStatement(rValueImpl);
      IVariableDeclarationListStatement inOutList = lmbuilder.CreateVariableDeclarationListStatement(null, PELTELOR.ElreVia.Core.LanguageModel.VarFlag.VarInOut, rValueList);
      convertInterface.AddStatement(inOutList);

      //VarOUt Convert : datatype;
      ISimpleVariableDeclarationStatement convertImpl = lmbuilder.CreateSimpleVariableDeclarationStatement(null, "Reverse", lmbuilder.CreateSimpleType(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.CustomTypeClass));
      ISequenceStatement convertList = lmbuilder.CreateSequenceStatement(null);
      convertList.AddStatement(convertImpl);
      IVariableDeclarationListStatement convertList2 = lmbuilder.CreateVariableDeclarationListStatement(null, PELTELOR.ElreVia.Core.LanguageModel.VarFlag.VarOutput, convertList);
      convertInterface.AddStatement(convertList2);

      convertMethod.Interface = convertInterface;

      ISequenceStatement convertBody = lmbuilder.CreateSequenceStatement(null);
      CreateMethodBody(conversion, lmbuilder, false, ref convertBody);

      convertMethod.Body = convertBody;

      convertMethod.MessageGuid = _metaObject.ObjectGuid;

      return convertMethod;
    }

    /// <summary>
    /// Creates the conversion-method statement.
    /// </summary>
    /// <param name="lmbuilder"><c>LanguageModelBuilder</c></param>
    /// <param name="conversion"><c>IUnitConversionBase</c></param>
    /// <param name="ConvType">the conversion type</param>
    /// <param name="message">out <c>Message</c></param>
    /// <returns>method implementation to convert data</returns>
    private IExpressionStatement CreateConversion(ILanguageModelBuilder lmbuilder, IUnitConversionBase conversion, IConversionTypeGeneratesSTCode ConvType, out IMessage message)
    {
      //Creating the Rechts Interface Content via Convert := "ConvertImp(uLreint)";
      IExpression LeftrValue = lmbuilder.CreateVariableExpression(null, "Convert");
      message = null;

      List<string> listVariables = new List<string>();
      // The type returns an expression over "rValue" and may fill listVariables with the variables
      // it reads. Those are collected for data-source activation. Only the Convert direction
      // collects them; Reverse does not.
      string stExpression = ConvType.GetConversionExpression("rValue", conversion, _metaObject.ProjectHandle, _metaObject.ObjectGuid, out message, out listVariables);
      // A type may return an expression that does not parse; that error is not caught here.
      IExpression rRightValue = lmbuilder.ParseExpression(stExpression);

      IExpressionStatement exprState = lmbuilder.CreateAssignmentStatement(null, LeftrValue, rRightValue);

      if (listVariables != null)
      {
        VariableExpressionCollector coll = new VariableExpressionCollector(listVariables);
        coll.Collect();
        
        _assignmentValues.AddRange(coll.CollectedExpressions);
      }

      return exprState;
    }

    /// <summary>
    /// Creates the reverse-method statement.
    /// </summary>
    /// <param name="lmbuilder"><c>LanguageModelBuilder</c></param>
    /// <param name="conversion"><c>IUnitConversionBase</c></param>
    /// <param name="ConvType">the conversion type</param>
    /// <param name="message">out <c>Message</c></param>
    /// <returns>method implementation to convert data</returns>
    private IExpressionStatement CreateReverse(ILanguageModelBuilder lmbuilder, IUnitConversionBase conversion, IConversionTypeGeneratesSTCode ConvType, out IMessage message)
    {
      //Creating the Rechts Interface Content via Reverse := "ReverseyImp(uLreint)";
      IExpression LeftrValue = lmbuilder.CreateVariableExpression(null, "Reverse");
      message = null;

      // message is set by the type; CreateMethodBody turns a non-null message into a compiler
      // message.
      string stExpression = ConvType.GetRevertExpression("rValue", conversion, _metaObject.ProjectHandle, _metaObject.ObjectGuid, out message);
      IExpression rRightValue = lmbuilder.ParseExpression(stExpression);

      return lmbuilder.CreateAssignmentStatement(null, LeftrValue, rRightValue);
    }

    /// <summary>
    /// Creates a method statement which gives back the value at convert.
    /// </summary>
    /// <param name="lmbuilder"><c>LanguageModelBuilder</c></param>
    /// <returns>method implementation to convert data</returns>
    private IExpressionStatement ReturnJustValueAsConvert(ILanguageModelBuilder lmbuilder)
    {
      IExpression leftValue = lmbuilder.CreateVariableExpression(null, "Convert");
      IExpression rightVarExpr = lmbuilder.CreateVariableExpression(null, "rValue");

      return lmbuilder.CreateAssignmentStatement(null, leftValue, rightVarExpr);
    }

    /// <summary>
    /// Creates a method statement which gives back the value at reverse.
    /// </summary>
    /// <param name="lmbuilder"><c>LanguageModelBuilder</c></param>
    /// <returns>method implementation to convert data</returns>
    private IExpressionStatement ReturnJustValueAsReverse(ILanguageModelBuilder lmbuilder)
    {
      IExpression leftValue = lmbuilder.CreateVariableExpression(null, "Reverse");
      IExpression rightVarExpr = lmbuilder.CreateVariableExpression(null, "rValue");

      return lmbuilder.CreateAssignmentStatement(null, leftValue, rightVarExpr);
    }

    /// <summary>
    /// Creates the method body.
    /// </summary>
    /// <param name="conversion"><c>IUnitConversionBase</c></param>
    /// <param name="lmbuilder"><c>LanguageModelBuilder</c></param>
    /// <param name="bForConversion">Gets of a Convert or a Reverse method</param>
    /// <param name="seqBody">returns the sequence statement of all statements for convert method body generation</param>
    private void CreateMethodBody(IUnitConversionBase conversion, ILanguageModelBuilder lmbuilder, bool bForConversion, ref ISequenceStatement seqBody)
    {
      IMessage message = null;

      if (conversion.ConversionType is IConversionTypeUsesConditionSetting)
      {
        IConversionTypeUsesConditionSetting convType = conversion.ConversionType as IConversionTypeUsesConditionSetting;

        string stBody = null;
        IMessage[] ImplMessages = null;
        bool bCondOnLang = false;

        if (conversion.ConversionCondition == ConversionCondition.Language)
        {
          bCondOnLang = true;
        }

        if (bForConversion)
        {
          List<string> listVariables = new List<string>();
          stBody = convType.GetConversionMethodBody("rValue", "Convert", conversion, _metaObject.Name, _metaObject.ProjectHandle, _metaObject.ObjectGuid, out ImplMessages, out listVariables);
          
          if (listVariables != null)
          {
            VariableExpressionCollector coll = new VariableExpressionCollector(listVariables);
            coll.Collect();

            _assignmentValues.AddRange(coll.CollectedExpressions);
          }
        }
        else
        {
          stBody = convType.GetRevertMethodBody("rValue", "Reverse", conversion, _metaObject.Name, _metaObject.ProjectHandle, _metaObject.ObjectGuid, out ImplMessages);
        }

        // {IF defined(VisuElems.CURRENTCLIENTLANGUAGE)} keeps the body from compiling without
        // visualization. Without it, the error is raised at the condition and the value is passed
        // through.
        if (bCondOnLang)//(OnLanguage)
        {
          IExpression LeftCompoAccess = lmbuilder.CreateCompoAccessExpression(null,
                                                                            lmbuilder.CreateVariableExpression(null, "VisuElems"),
                                                                            lmbuilder.CreateVariableExpression(null,
                                                                                                               "CURRENTCLIENTLANGUAGE"));

          IExpression IfCondExpr = lmbuilder.CreateDefinedExpression(null, lmbuilder.CreateVariableReference(null, LeftCompoAccess));

          UnitConversionPosition posConvPos = new UnitConversionPosition();
          posConvPos.SetConditionSettingPos(conversion.ConversionId, 1);
          
          IMessage tempMessage = new UnitConversionMessage(Strings.Error_language, Severity.Error, _metaObject.ObjectGuid, _metaObject.ProjectHandle, posConvPos.Position);

          IStatement ifThenEmpty = lmbuilder.CreateEmptyStatement(null);

          IExprementPosition posIfPart = lmbuilder.CreateExprementPosition(tempMessage.Position);
          lmbuilder.CreateCompilerMessage(posIfPart, ifThenEmpty, tempMessage.Text, tempMessage.Severity, ShowAttribute.AlwaysShow);
          IStatement[] thenIfPart = new IStatement[2];
          thenIfPart[0] = ifThenEmpty;

          if(bForConversion)
          {
            thenIfPart[1] = ReturnJustValueAsConvert(lmbuilder);
          }
          else
          {
            thenIfPart[1] = ReturnJustValueAsReverse(lmbuilder);
          }
          List<IStatement> lstStmtIfPart = new List<IStatement>(thenIfPart);
          ISequenceStatement2 thenIfPartStmt = lmbuilder.CreateSequenceStatement(posIfPart, lstStmtIfPart);

          List<IStatement> lstStmtElsePart = new List<IStatement>(new IStatement[] { lmbuilder.ParseSTSnippet(stBody) });
          ISequenceStatement2 elseIfPartStmt = lmbuilder.CreateSequenceStatement(null, lstStmtElsePart);

          seqBody.AddStatement(lmbuilder.CreatePragmaIfStatement(null, IfCondExpr, elseIfPartStmt, thenIfPartStmt));
        }
        else
        {
          ISequenceStatement2 asiStmt = lmbuilder.ParseSTSnippet(stBody);
          seqBody.AddStatement(asiStmt);
        }

        if (ImplMessages != null)
        {
          foreach (IMessage imMessage in ImplMessages)
          {
            // The message array may end in nulls; the first null stops the loop, so later entries
            // are not shown.
            if (imMessage == null)
              break;

            IStatement empty = lmbuilder.CreateEmptyStatement(null);

            IExprementPosition posPos = lmbuilder.CreateExprementPosition(imMessage.Position);
            lmbuilder.CreateCompilerMessage(posPos, empty, imMessage.Text, imMessage.Severity, ShowAttribute.AlwaysShow);

            seqBody.AddStatement(empty);
          }          
        }

      }
      else if (conversion.ConversionType is IConversionTypeGeneratesSTCode)
      {
        IConversionTypeGeneratesSTCode convType = conversion.ConversionType as IConversionTypeGeneratesSTCode;

        if (conversion.ConversionCondition == ConversionCondition.None)
        {
          if (bForConversion)
          {
            seqBody.AddStatement(CreateConversion(lmbuilder, conversion, convType, out message));
          }
          else
          {
            seqBody.AddStatement(CreateReverse(lmbuilder, conversion, convType, out message));
          }

        }
        else if (conversion.ConversionCondition == ConversionCondition.Variable)
        {
          string stCondValue = conversion.ConditionValue;
          if (!string.IsNullOrEmpty(stCondValue))
          {
            //delete the first '=' of the string "condition"=="value"
            int iPos = stCondValue.IndexOf('=');
            string[] stValues = new string[1];

            // With no '=' the array stays at one null entry and is treated as a bad condition.
            if(iPos >= 0)
            {
              stCondValue = stCondValue.Remove(iPos, 1);
              stValues = stCondValue.Split('=');
            }

            // A condition counts as bad when it does not split into exactly two sides, when either
            // side is empty, or when there is no '='. For example "a==" splits into { "a", "" }.
            // In that case the conversion always runs and a warning is added.
            if ((stValues.Length == 2 && (string.IsNullOrEmpty(stValues[0]) || string.IsNullOrEmpty(stValues[1])))
              || (stValues.Length != 2 || iPos == -1))
            {
              int iParamSide = 1;

              // The warning points at the empty side: a leading '=' means the left side is
              // missing, a trailing '=' the right side. A '=' in the middle keeps the left side,
              // 1.
              if (iPos >= 0)
              {
                int iEqualPos = stCondValue.IndexOf('=');

                if(iEqualPos == 0)
                {
                  //string="rValue" --> left side
                  iParamSide = 1;
                }
                else if (iEqualPos == stCondValue.Length - 1)
                {
                  //string="rValue"=  --> right side
                  iParamSide = 2;
                }
              }

              if (bForConversion)
              {
                seqBody.AddStatement(CreateConversion(lmbuilder, conversion, convType, out message));
              }
              else
              {
                seqBody.AddStatement(CreateReverse(lmbuilder, conversion, convType, out message));
              }

              // The warning is only added in Convert, so it is not shown twice for one conversion.
              if (bForConversion)
              {
                UnitConversionPosition posConvPos = new UnitConversionPosition();
                posConvPos.SetConditionSettingPos(conversion.ConversionId, iParamSide);

                IMessage tempMessage = new UnitConversionMessage(Strings.ConditionVal, Severity.Warning, _metaObject.ObjectGuid, _metaObject.ProjectHandle, posConvPos.Position);

                IStatement ifThenEmpty = lmbuilder.CreateEmptyStatement(null);

                IExprementPosition posIfPart = lmbuilder.CreateExprementPosition(tempMessage.Position);
                lmbuilder.CreateCompilerMessage(posIfPart, ifThenEmpty, tempMessage.Text, tempMessage.Severity, ShowAttribute.AlwaysShow);

                seqBody.AddStatement(ifThenEmpty);
              }
            }
            else
            {
              UnitConversionPosition posConvPos = new UnitConversionPosition();
              posConvPos.SetConditionSettingPos(conversion.ConversionId, 1);

              UnitConversionPosition posConvPosOther = new UnitConversionPosition();
              posConvPosOther.SetConditionSettingPos(conversion.ConversionId, 2);

              string stIfCode = String.Format("{{p {0}}}({1}) = {{p {2}}}({3})", posConvPos.Position, stValues[0], posConvPosOther.Position, stValues[1]);
              IExpression ifExpr = lmbuilder.ParseExpression(stIfCode);

              VariableExpressionCollector coll = new VariableExpressionCollector(new List<string>(){stValues[0], stValues[1]});
              coll.Collect();

              // Both sides are collected for data-source activation in both directions, Convert
              // and Reverse.
              _assignmentValues.AddRange(coll.CollectedExpressions);

              ISequenceStatement2 thenPart = lmbuilder.CreateSequenceStatement(null);
              if (bForConversion)
              {
                thenPart.AddStatement(CreateConversion(lmbuilder, conversion, convType, out message));
              }
              else
              {
                thenPart.AddStatement(CreateReverse(lmbuilder, conversion, convType, out message));
              }

              ISequenceStatement2 elsePart = lmbuilder.CreateSequenceStatement(null);
              if (bForConversion)
              {
                elsePart.AddStatement(ReturnJustValueAsConvert(lmbuilder));
              }
              else
              {
                elsePart.AddStatement(ReturnJustValueAsReverse(lmbuilder));
              }

              IIfStatement anIf = lmbuilder.CreateIfStatement(null, ifExpr, thenPart, elsePart);
              seqBody.AddStatement(anIf);
            }
          }
          else
          {
            if (bForConversion)
            {
              seqBody.AddStatement(CreateConversion(lmbuilder, conversion, convType, out message));
            }
            else
            {
              seqBody.AddStatement(CreateReverse(lmbuilder, conversion, convType, out message));
            }

            if (bForConversion)
            {
              UnitConversionPosition posConvPos = new UnitConversionPosition();
              posConvPos.SetConditionSettingPos(conversion.ConversionId, 1);

              IMessage tempMessage = new UnitConversionMessage(Strings.ConditionVal, Severity.Warning, _metaObject.ObjectGuid, _metaObject.ProjectHandle, posConvPos.Position);

              IStatement ifThenEmpty = lmbuilder.CreateEmptyStatement(null);

              IExprementPosition posIfPart = lmbuilder.CreateExprementPosition(tempMessage.Position);
              lmbuilder.CreateCompilerMessage(posIfPart, ifThenEmpty, tempMessage.Text, tempMessage.Severity, ShowAttribute.AlwaysShow);

              seqBody.AddStatement(ifThenEmpty);
            }
          }
        }
        else if (conversion.ConversionCondition == ConversionCondition.Language)
        {
          //Creating a IF-Statement 
          string stLanguages = conversion.ConditionValue;

          //Prüfen, ob überhaupt ein Wert vorhanden ist.
          if (!string.IsNullOrEmpty(stLanguages))
          {
            char[] delimiters = new char[] { ',', ';' };

            // The languages may be split by ',' or ';', and empty entries are dropped.
            string[] Languages = stLanguages.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

            string stIfCondition = string.Empty;
            foreach (string stLang in Languages)
            {
              string stTempCand = stLang.Trim();

              // The condition is built as "VisuElems.CURRENTCLIENTLANGUAGE = 'x' OR ", each entry
              // trimmed, and the last " OR" is then removed. For example "en;de" gives "... = 'en'
              // OR ... = 'de' ". A value made only of separators leaves an empty condition that is
              // shorter than 3 characters, so Remove throws.
              stIfCondition = stIfCondition + "VisuElems.CURRENTCLIENTLANGUAGE = '" + stTempCand + "' OR ";
            }

            stIfCondition = stIfCondition.Remove(stIfCondition.Length - 3);

            IExpression ifExpr = lmbuilder.ParseExpression(stIfCondition);


            ISequenceStatement2 thenPart = lmbuilder.CreateSequenceStatement(null);

            if (bForConversion)
            {
              thenPart.AddStatement(CreateConversion(lmbuilder, conversion, convType, out message));
            }
            else
            {
              thenPart.AddStatement(CreateReverse(lmbuilder, conversion, convType, out message));
            }

            ISequenceStatement2 elsePart = lmbuilder.CreateSequenceStatement(null);

            if (bForConversion)
            {
              elsePart.AddStatement(ReturnJustValueAsConvert(lmbuilder));
            }
            else
            {
              elsePart.AddStatement(ReturnJustValueAsReverse(lmbuilder));
            }

            IIfStatement anIf = lmbuilder.CreateIfStatement(null, ifExpr, thenPart, elsePart);
            IExpression LeftCompoAccess = lmbuilder.CreateCompoAccessExpression(null,
                                                                              lmbuilder.CreateVariableExpression(null, "VisuElems"),
                                                                              lmbuilder.CreateVariableExpression(null,
                                                                                                                 "CURRENTCLIENTLANGUAGE"));

            IExpression IfCondExpr = lmbuilder.CreateDefinedExpression(null, lmbuilder.CreateVariableReference(null, LeftCompoAccess));

            UnitConversionPosition posConvPos = new UnitConversionPosition();
            posConvPos.SetConditionSettingPos(conversion.ConversionId, 1);

            IMessage tempMessage = new UnitConversionMessage(Strings.Error_language, Severity.Error, _metaObject.ObjectGuid, _metaObject.ProjectHandle, posConvPos.Position);

            IStatement ifThenEmpty = lmbuilder.CreateEmptyStatement(null);

            IExprementPosition posIfPart = lmbuilder.CreateExprementPosition(tempMessage.Position);
            lmbuilder.CreateCompilerMessage(posIfPart, ifThenEmpty, tempMessage.Text, tempMessage.Severity, ShowAttribute.AlwaysShow);
            IStatement[] statementIfPart = new IStatement[2];
            statementIfPart[0] = ifThenEmpty;

            if (bForConversion)
            {
              statementIfPart[1] = ReturnJustValueAsConvert(lmbuilder);
            }
            else
            {
              statementIfPart[1] = ReturnJustValueAsReverse(lmbuilder);
            }
            List<IStatement> lstStmtIfPart = new List<IStatement>(statementIfPart);
            ISequenceStatement2 thenIfPart = lmbuilder.CreateSequenceStatement(posIfPart, lstStmtIfPart);

            List<IStatement> lstStmtElsePart = new List<IStatement>(new IStatement[] { anIf });
            ISequenceStatement2 elseIfPart = lmbuilder.CreateSequenceStatement(null, lstStmtElsePart);

            // The language test sits inside {IF defined(...)}, so without visualization the error
            // is raised and the value is passed through.
            seqBody.AddStatement(lmbuilder.CreatePragmaIfStatement(null, IfCondExpr, elseIfPart, thenIfPart));
          }
          else
          {
            // With an empty language list the conversion always runs, and Convert adds a warning
            // at the condition.
            if (bForConversion)
            {
              UnitConversionPosition posConvPos = new UnitConversionPosition();
              posConvPos.SetConditionSettingPos(conversion.ConversionId, 1);

              IMessage tempMessage = new UnitConversionMessage(Strings.ConditionVal, Severity.Warning, _metaObject.ObjectGuid, _metaObject.ProjectHandle, posConvPos.Position);

              IStatement ifThenEmpty = lmbuilder.CreateEmptyStatement(null);

              IExprementPosition posIfPart = lmbuilder.CreateExprementPosition(tempMessage.Position);
              lmbuilder.CreateCompilerMessage(posIfPart, ifThenEmpty, tempMessage.Text, tempMessage.Severity, ShowAttribute.AlwaysShow);

              seqBody.AddStatement(ifThenEmpty);
            }

            if (bForConversion)
            {
              seqBody.AddStatement(CreateConversion(lmbuilder, conversion, convType, out message));
            }
            else
            {
              seqBody.AddStatement(CreateReverse(lmbuilder, conversion, convType, out message));
            }
          }
        }
      }

      // Only the message from the last CreateConversion or CreateReverse call is shown;
      // condition-setting types report through ImplMessages instead.
      if (message != null)
      {

        IStatement empty = lmbuilder.CreateEmptyStatement(null);

        IExprementPosition posPos = lmbuilder.CreateExprementPosition(message.Position);
        lmbuilder.CreateCompilerMessage(posPos, empty, message.Text, message.Severity, ShowAttribute.AlwaysShow);

        seqBody.AddStatement(empty);
        
      }
    }
    #endregion

    /// <summary>
    /// Check an Identifier with the Scanner.
    /// </summary>
    /// <param name="stText">The Name of the Identifier.</param>
    /// <returns>Checks the name of the Identifier. Returns ture if the name is valid.</returns>
    public static bool CheckIdentifier(string stText)
    {
      IToken result;

      // Counts as valid only if the scanner matches one identifier token at the start, with a
      // result greater than 0.
      return
          (APEnvironment.LanguageModelMgr.CreateScanner(stText,
                                                        true, true, true, true).Match(TokenType.Identifier, true, out result) > 0);
    }

    /// <summary>
    /// Gets the index of a conversion object by name
    /// </summary>
    /// <param name="name">The conversion object name</param>
    /// <returns>The index in the list</returns>
    private int GetIndexByName(string name)
    {
      int index = _ConversionList.FindIndex(delegate(IUnitConversionBase arg) 
      { 
        return arg.ConversionName == name; 
      });

      if (index >= 0)
        return index;
      else
        return -1;
    }
  }
}
