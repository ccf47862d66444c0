/*
 * Base for section writers: each subclass receives the shared SafetyCodeWriter at construction and
 * emits its own section into it when WriteSection is called.
 */
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;

namespace PELTELOR.ElreVia.Safety
{
  [SuppressMessage("AP.Naming", "AbstractClassName")]
  internal abstract class SafetyCodeSectionWriter
  {
    #region Variables
    [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
    protected SafetyCodeWriter _scw;
    #endregion

    public abstract void WriteSection();

    internal SafetyCodeSectionWriter(SafetyCodeWriter scw)
    {
      _scw = scw;
    }
  }
}
