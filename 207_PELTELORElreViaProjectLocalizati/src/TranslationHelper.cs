/*
 * Gathers the translatable texts of a project, either from embedded objects that support
 * localization or by scanning a text document's tokens. Each token kind maps to a
 * LocalizationContent flag, and CreateText returns null unless the requested content includes that
 * flag. Repeated texts are merged or added according to the requested PositionInformation.
 * Positions come from CreatePositionString as the object's dotted name, a colon and a line number.
 * AddToResultWithPositionCheck applies the same merge rule to a single text that a caller has
 * created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.ComponentModel.Design;

namespace PELTELOR.ElreVia.ProjectLocalization
{
    public class TranslationHelper : ILocalizationHelper
    {
        #region ILocalizationHelper Members

        public IList<ILocalizableText> GetLocalizableTextsForEmbeddedObjects(LocalizationEventArgs args, params IEmbeddedObject[] candidates)
        {
            LList<ILocalizableText> lResult = new LList<ILocalizableText>();
            // Null candidates and those without ISupportLocalization are skipped, and a candidate
            // returning null adds nothing. Results are appended in candidate order.
            foreach (IEmbeddedObject candidate in candidates)
            {
                if (candidate == null)
                    continue;
                ISupportLocalization localization = candidate as ISupportLocalization;
                if (localization == null)
                    continue;
                var partResult = localization.GetLocalizableTexts(args);
                if (partResult != null)
                    lResult.AddRange(partResult);
            }
            return lResult;
        }

        public IList<ILocalizableText> GetLocalizableTextsFromTextDocument(LocalizationEventArgs args, Guid objectGuid, PELTELOR.ElreVia.TextDocument.ITextDocument text)
        {
            LList<ILocalizableText> lResult = new LList<ILocalizableText>();
            // A missing document gives an empty list rather than null.
            if (text == null || args.Content.HasFlag(LocalizationContent.None))
                return lResult;
            // The scanner is told whether strings are wanted, taken from the Strings flag of
            // args.Content.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(text.Text, args.Content.HasFlag(LocalizationContent.Strings), false, false, false);
            IToken token;
            while (scanner.GetNext(out token) != TokenType.EndOfFile)
            {
                int line = token.SourceLine + 1;
                ILocalizableText localizableText = null;
                // Tokens of any other type leave localizableText null and are ignored. CreateText
                // also drops kinds that were not requested, for example comments when Comments is
                // not set.
                switch (token.Type)
                {
                    //.........................................................................
                    // normal strings
                    //.........................................................................
                    case TokenType.String:
                    case TokenType.TlOperand:
                        localizableText = CreateText(args.Content, LocalizationContent.Strings, scanner.GetTokenText(token));
                        break;
                    //.........................................................................
                    // comment texts
                    //.........................................................................
                    case TokenType.Comment:
                        localizableText = CreateText(args.Content, LocalizationContent.Comments, scanner.GetTokenText(token));
                        break;
                    //.........................................................................
                    // identifiers:
                    //.........................................................................
                    case TokenType.Ident:
                    case TokenType.KEYWORD_IDENTIFIER:
                    case TokenType.ExtendedContent:
                        localizableText = CreateText(args.Content, LocalizationContent.Identifiers, scanner.GetTokenText(token));
                        break;
                }
                if (localizableText != null)
                {
                    string stPositionText = null;
                    // Existing entries are compared ignoring case, and trailing whitespace is
                    // removed from the new text only.
                    ILocalizableText ex = lResult.FirstOrDefault(p => p.Text.Equals(localizableText.Text.TrimEnd(), StringComparison.InvariantCultureIgnoreCase));
                    if (ex != null && args.PositionInformation.HasFlag(PositionInformation.All))
                    {
                        //.....................................................................
                        // same text allready found and all position informations should be stored
                        // -> split text (new source text but equal translateable text)
                        //
                        stPositionText = CreatePositionString(args.SourceProject, objectGuid, line);
                        if (!ex.PositionTexts.Any(p => p.Equals(stPositionText, StringComparison.InvariantCultureIgnoreCase)))
                            ex.PositionTexts.Add(stPositionText);
                    }
                    else if (args.PositionInformation != PositionInformation.None)
                    {
                        // Reached for a new text, and also for a repeat when All is not among the
                        // flags, so repeats then become separate entries, each with one position.
                        stPositionText = CreatePositionString(args.SourceProject, objectGuid, line);
                        //.......................................................................
                        // position information should be stored
                        //
                        localizableText.PositionTexts.Add(stPositionText);
                        lResult.Add(localizableText);
                    }
                    else//.........................................................................
                        // no position information at all is wanted
                        //
                        lResult.Add(localizableText);
                }
            }
            return lResult;
        }

        public string CreatePositionString(int nProjectHandle, Guid objectGuid, int nLine)
        {
            // An empty object id, or a handle with no project, gives an empty position string,
            // which the callers still add.
            if (objectGuid == Guid.Empty)
                return string.Empty;
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
            if (project == null)
                return string.Empty;
            string stObjectName = APEnvironment.ObjectMgr.GetDottedFullName(project.Handle, objectGuid);
            return string.Format("{0}:{1}", stObjectName, nLine.ToString());
        }

        /// <summary>
        /// Creates a localizable text instance according to the argument values.
        /// </summary>
        /// <param name="availableContent">The requested content (could contain several LocalizationContent flags)</param>
        /// <param name="requiredContent">The content the text belongs to</param>
        /// <param name="stText">The text to be translated</param>
        /// <returns>A ILocalizableText instance</returns>
        public ILocalizableText CreateText(LocalizationContent availableContent, LocalizationContent requiredContent, string stText)
        {
            // For example, a comment text with availableContent Strings | Identifiers returns
            // null, which the callers skip.
            if (availableContent.HasFlag(requiredContent))
                return CreateText(stText);
            return null;
        }

        public ILocalizableText CreateText(string stText)
        {
            // Null or empty text yields null, so empty tokens never enter the result.
            if (!string.IsNullOrEmpty(stText))
                return new TranslateableText(stText);
            return null;
        }


        public void AddToResultWithPositionCheck(LocalizationEventArgs args, Guid objectGuid, ILocalizableText tt, int nLine, IList<ILocalizableText> result)
        {
            // A null text or list is ignored. Otherwise the rules match
            // GetLocalizableTextsFromTextDocument: with All, a position is merged into an equal
            // existing entry; else tt is added with one position, or with none when
            // PositionInformation is None.
            if (tt != null && result != null)
            {
                string stPositionText = null;
                ILocalizableText ex = result.FirstOrDefault(p => p.Text.Equals(tt.Text.TrimEnd(), StringComparison.InvariantCultureIgnoreCase));
                if (ex != null && args.PositionInformation.HasFlag(PositionInformation.All))
                {
                    //.....................................................................
                    // same text allready found and all position informations should be stored
                    // -> split text (new source text but equal translateable text)
                    //
                    stPositionText = CreatePositionString(args.SourceProject, objectGuid, nLine);
                    if (!ex.PositionTexts.Any(p => p.Equals(stPositionText, StringComparison.InvariantCultureIgnoreCase)))
                        ex.PositionTexts.Add(stPositionText);
                    return;
                }
                else if (args.PositionInformation != PositionInformation.None)
                {
                    stPositionText = CreatePositionString(args.SourceProject, objectGuid, nLine);
                    //.......................................................................
                    // position information should be stored
                    //
                    tt.PositionTexts.Add(stPositionText);
                    result.Add(tt);
                    return;
                }
                else
                    //.........................................................................
                    // no position information at all is wanted
                    //
                    result.Add(tt);
            }
        }

        #endregion
    }
}
