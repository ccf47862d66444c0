namespace _3S.ElreVia.Refactoring.SmartTags
{
  using System;
  using System.Reflection;
  using System.Windows.Forms;

  using PELTELOR.ElreVia.Core.Messages;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using _3S.ElreVia.Refactoring.SmartTags;
  using PELTELOR.ElreVia.TextDocument;
  using PELTELOR.ElreVia.Utilities;
  using _3S.ElreVia.IECTextEditor;

  /// <summary>
  /// Contains constants and reflection functions to access IECTextEditor internals
  /// </summary>
  internal class IECTextEditorHelper
  {
    internal IECTextEditorHelper()
    {
      SmartTagPosition = SmartTagPosition.AfterKeywordAndIdentifier;
      Offset  = 0;
      Length        = 0;
    }

    #region IECTextEditor Properties

    internal PELTELOR.ElreVia.IECTextEditor.SmartTagPosition SmartTagPosition { get; set; }

    internal int Offset { get; set; }

    internal int Length { get; set; }
    
    #endregion

    #region Check IECTextEditor wrapper messages

    /// <summary>
    /// Filters the ident not defined messages from IECTextEditor wrapper messages
    /// </summary>
    /// <param name="msg">Message</param>
    /// <returns>Ident not defined</returns>
    private static bool IsIdentNotDefinedMessage(IMessage4 msg)
    {
      return (msg.Prefix == "C" && msg.Number == 46);
    }

    /// <summary>
    /// Filters the message position from IECTextEditor message
    /// </summary>
    /// <param name="msg">Message</param>
    /// <returns>True, if the message is located at the start of the word.</returns>
    private static bool IsMessageInRange(IMessage4 msg, ITextDocument textDocument, int nLineStartOffset, int nWordStart)
    {
      int nLine = textDocument.FindLineById(msg.Position);
      int msgOffset = textDocument.GetLineStartOffset(nLine);
      // The message must start on the same line and at the word's column. Example: with line start
      // 120 and word start 4, the message's line must start at 120 and its PositionOffset must be
      // 4.
      return (msgOffset == nLineStartOffset && msgOffset + msg.PositionOffset == nLineStartOffset + nWordStart);
    }

    #endregion

    /// <summary>
    /// Finds the identifier at the caret (TryGetSelectedIdentifierRange) and keeps its place in Offset and Length.
    /// False where there is none, or where the editor's messages say the identifier at that place is not defined
    /// (no rename is offered for a name the compiler does not know).
    /// </summary>
    internal bool CheckMessagesAtPosition(ISmartTagContext context, Control control)
    {
      int nBefore, nLineStartOffset, nWordEnd, nWordStart;
      if (!TryGetSelectedIdentifierRange(context, control, out nBefore, out nLineStartOffset, out nWordEnd, out nWordStart) || nWordEnd <= nWordStart)
        return false;
      Offset = nLineStartOffset + nWordStart;
      Length = nWordEnd - nWordStart;
      foreach (IMessage message in PELTELOR.ElreVia.Refactoring.APEnvironment.MessageStorage.GetMessages(new PreCompileMessageCategory()) ?? new IMessage[0])
      {
        IMessage4 msg = message as IMessage4;
        if (msg != null && msg.ObjectGuid == context.ObjectGuid && IsIdentNotDefinedMessage(msg) && IsMessageInRange(msg, context.TextDocument, nLineStartOffset, nWordStart))
          return false;
      }
      return true;
    }

    #region Get selection from declaration editor

    /// <summary>
    /// Compared with the chunk Id read through reflection in GetControlDataViaReflection.
    /// </summary>
    private const byte IDENTIFIER = 22;    // see IECToken.CS
    private const byte WHITESPACE = 253;  // see OnlineDebugToken.CS

    /// <summary>
    /// This method retrieves the range of a selected identifier. The method bases on functionality in the ElreVia IecTextEditor,
    /// and not existing API functions. All informations which are used are from documented functions or properties, but the
    /// actual wording (identifier, whitspace) depend on undocumented tokenizer values by now. Because it is not guaranteed, that
    /// this method always returns the correct selection for the actual context, a check is made to determine if the return value
    /// depends on the actual state of the IECTextEditor (not predictible!).
    /// </summary>
    /// <param name="context">The ISmartTagContext in which this feature is available</param>
    /// <param name="control">The source control which initiated the event</param>
    /// <param name="nBefore">Value 0 or 1. Outgoing</param>
    /// <param name="nLineStartOffset">The offset in the source file, where the current line starts. Outgoing</param>
    /// <param name="nWordEnd">The end of the current word, measured from nLineStartOffset. Outgoing</param>
    /// <param name="nWordStart">The beginning of the current word, measured from nLineStartOffset. Outgoing</param>
    /// <returns>True, if the selection could be determined. Otherwise false.</returns>
    internal static bool TryGetSelectedIdentifierRange(ISmartTagContext context
                                                      , Control         control
                                                      , out int         nBefore
                                                      , out int         nLineStartOffset
                                                      , out int         nWordEnd
                                                      , out int         nWordStart)
    {
      // nBefore stays 1 when the token at the caret itself is used. It becomes 0 when the lookup
      // falls back one character left, and FindWordEnd's position is shifted by it.
      nBefore = 1;
      nLineStartOffset = context.LineStart;
      nWordEnd = 0;
      nWordStart = 0;

      string sLine = context.Line;
      if (sLine.Length == 0)
      {
        return false;
      }

      byte TokenId = 0;
      int TokenOffset = -1;
      int TokenLength = -1;
      // the offset depends on what we need:
      // if caret is within the identifier, then nBefore equals 1. Otherwise the caret has to be inside the identifier after the call of SetCaretPositionContext. I don't know a sure way to determine the behavior. So some sort of retry mechanism will be needed later on.
      int nOffset = context.CaretPosition;
      // Falls back to the character left of the caret when the lookup fails or the caret sits on
      // whitespace, e.g. right after the last letter of a name followed by a space. The nOffset >
      // 0 check applies only to the whitespace case.
      if (!GetControlDataViaReflection(control, nOffset, out TokenId, out TokenOffset, out TokenLength) || (TokenId == WHITESPACE && nOffset > 0))
      {
        GetControlDataViaReflection(control, --nOffset, out TokenId, out TokenOffset, out TokenLength);
        nBefore = 0;
      }
      // Only identifiers yield a range; any other token returns false.
      if (TokenId != IDENTIFIER)
      {
        return false;
      }

      // this is needed to avoid non intuitive selections. Calculations only if valid selection
      if (context.SelectionEnd > context.SelectionStart && nOffset >= context.SelectionStart)
      {
        // this is the important check. If an action depends on positions, we will try to do it, otherwise we will not. Do not commit out this code!
        int selOffStart = context.SelectionStart - nLineStartOffset;
        // The selection and nOffset are document offsets; subtracting nLineStartOffset turns them
        // into columns in sLine. A negative start means the selection begins on an earlier line.
        int selOffEnd = context.SelectionEnd - nLineStartOffset;
        if (selOffStart < 0)
        {
          return false;
        }

        // just to be sure, because we check with the context values
        nWordStart = TextUtilities.FindWordStart(sLine, nOffset - nLineStartOffset, String.Empty);
        nWordEnd = TextUtilities.FindWordEnd(sLine, nOffset - nLineStartOffset + nBefore /* attach word at end */, String.Empty);

        // check the selection
        if (selOffStart != nWordStart || selOffEnd != nWordEnd)
        {
          return false;
        }
      }
      else
      {
        try
        {
          // Without a selection, the token's own offset and length give the range.
          nWordStart = TokenOffset;
          nWordEnd = TokenOffset + TokenLength;
        }
        catch { }
      }

      return true;
    }

    /// <summary>
    /// Returns true only when a GetToken(int) method exists and returns an object of the named
    /// chunk type. Id, Offset and Length stay 0, -1 and -1 when a property is missing, and
    /// GetGetMethod(true) also returns non-public getters.
    /// </summary>
    private static bool GetControlDataViaReflection(Control control, int caretPos, out byte TokenId, out int TokenOffset, out int TokenLength)
    {
      TokenId = 0;
      TokenOffset = -1;
      TokenLength = -1;

      // retrieves the current token via reflection. Method sign (int)
      MethodInfo miGetToken = control.GetType().GetMethod("GetToken", new Type[] {typeof(int)});
      if (miGetToken != null && miGetToken.GetParameters().Length == 1)
      {
        // Retrieve the token object. It contains the reflection handles we need
        var oGetToken = miGetToken.Invoke(control, new object[] {caretPos});
        if (oGetToken != null && oGetToken.GetType().FullName == "PELTELOR.ElreVia.Controls.Controls.Chunk")
        {
          // Token identifier
          PropertyInfo piClass = oGetToken.GetType().GetProperty("Id", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
          if (piClass != null)
          {
            MethodInfo miGetChunkID = piClass.GetGetMethod(true);
            // Unboxing needs the exact type, so a property not typed byte here (or int below)
            // throws InvalidCastException.
            TokenId = (byte)miGetChunkID.Invoke(oGetToken, new object[0]);
          }

          // token offset
          PropertyInfo piTokenOffset = oGetToken.GetType().GetProperty("Offset", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
          if (piTokenOffset != null)
          {
            MethodInfo miGetTokenOffset = piTokenOffset.GetGetMethod(true);
            TokenOffset = (int)miGetTokenOffset.Invoke(oGetToken, new object[0]);
          }

          // token length
          PropertyInfo piTokenLength = oGetToken.GetType().GetProperty("Length", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
          if (piTokenLength != null)
          {
            MethodInfo miGetTokenLength = piTokenLength.GetGetMethod(true);
            TokenLength = (int)miGetTokenLength.Invoke(oGetToken, new object[0]);
          }

          return true;
        }
      }

      return false;
    }

    #endregion

  }
}
