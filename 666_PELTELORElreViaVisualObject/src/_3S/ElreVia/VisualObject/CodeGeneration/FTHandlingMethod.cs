/*
 * Collects one CASE branch per element by parsing each ST snippet into a sequence statement. Reset
 * empties the collected branches.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
  internal class FTHandlingMethod : Method
  {
    private readonly LanguageModelHelper lmHelp;
    private readonly List<ICase> cases = new List<ICase>();

    public FTHandlingMethod(string name, ICompiledType optReturnType, LanguageModelHelper LMHelp)
      : base(name, optReturnType)
    {
      this.lmHelp = LMHelp;
    }

    /// <summary>
    /// Sollte in einem zukünftigen ElreVia-Release überflüssig werden.
    /// </summary>
    public void AddCodeForElement(string code)
    {
      string s = string.Format("\r\n{0} := adr({1});\r\n", Name, "FTActionParams");
      code += s;
      // CurrentElemID must be set before this call, since it becomes the case label. The line
      // appended above assigns the address of FTActionParams to the method's own name.
      cases.Add(lmHelp.CreateSingleIntegralCase(CurrentElemID, (ISequenceStatement2)lmHelp.Builder.ParseSTSnippet(code, true)));
    }

    public int CurrentElemID { get; set; }
    public List<ICase> Cases
    {
      get { return cases; }
    }

    public void Reset()
    {
      cases.Clear();
    }
  }
}
