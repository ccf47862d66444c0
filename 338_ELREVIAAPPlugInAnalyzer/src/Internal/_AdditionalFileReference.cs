/*
 * Holds file reference strings, plus flags for optional use and pattern matching.
 */
using System.Collections.Generic;

namespace ELREVIA.APPlugInAnalyzer.Internal {

  internal class _AdditionalFileReference {
    public bool Optional { get; set; }

    public bool UsePatternMatching { get; set; }

    public ICollection<string> FileReferences { get; set; } = null!;
  }

}
