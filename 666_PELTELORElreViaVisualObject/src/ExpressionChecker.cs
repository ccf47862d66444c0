/*
 * Two small contracts. One lets a constraint checker reset after an element. The other yields
 * messages as text and, given a LanguageModelHelper, as message and error statements.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject
{
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.VisualObject.CodeGeneration;

  internal interface IConstraintCheckerResetAfterElement
  {
    void ResetAfterElement();
  }

  internal interface IParsingMessagesProvider
  {
    IEnumerable<string> TextualMessageStatements { get; }

    IEnumerable<IStatement> MessageStatements(LanguageModelHelper lmHelp);

    IEnumerable<IStatement> ErrorStatements(LanguageModelHelper lmHelp);
  }
}
