/*
 * Gives the script driver one static access point to platform services. Every member reads the
 * single DependencyBag held in s_bag, so the first member used triggers dependency injection and
 * all later calls reuse that bag. Properties return a provider's Value, while each Create method
 * calls its provider's Create on every call. VisualElementRepository and VisualElementSigning
 * depend on these members.
 */
namespace PELTELOR.ElreVia.ScriptDriverVisualization
{
  using PELTELOR.ElreVia.VisualElemRepository;
  using PELTELOR.ElreVia.VisualElem;
  using System;
  using System.Linq;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.ScriptEngine;
  using PELTELOR.ElreVia.VisualObject;

  internal static class APEnvironment
  {
    public static IVisualElementRepository10 VisualElementRepository
    {
      get { return s_bag.Value.VisualElementRepositoryProvider.Value; }
    }

    public static IVisualElementSigning CreateVisualElementSigning()
    {
      return s_bag.Value.VisualElementSigningProvider.Create();
    }

    public static IObjectManager ObjectMgr
    {
      get { return s_bag.Value.ObjectMgrProvider.Value; }
    }

    public static IVisualElemCreatorFactory CreateVisualElemCreatorFactory()
    {
      return s_bag.Value.VisualElemCreatorFactoryProvider.Create();
    }

    public static IScriptDriverProjects ScriptDriverProjects
    {
      // First throws InvalidOperationException when no IScriptDriverProjects implementation was
      // injected; when there are several, only the first in the provider's order is used.
      get { return s_bag.Value.ScriptDriverProjectsProvider.Value.First(); }
    }

    public static IFlatVisualElementList CreateFlatVisualElementWrapper()
    {
      return s_bag.Value.FlatVisualElementWrapperProvider.Create();
    }
    public static INamedStyleColor2 CreateNamedStyleColorWrapper()
    {
      return s_bag.Value.NamedStyleColorWrapperProvider.Create();
    }

    public static IInputActionCreatorFactory CreateInputActionCreatorFactory()
    {
      return s_bag.Value.InputActionCreatorFactoryProvider.Create();
    }

    public static IArchiveReader CreateNewBinaryArchiveReader()
    {
      return s_bag.Value.NewBinaryArchiveReaderProvider.Create();
    }

    public static IArchiveWriter CreateNewBinaryArchiveWriter()
    {
      return s_bag.Value.NewBinaryArchiveWriterProvider.Create();
    }

    /// <summary>
    /// A Lazy built with its default constructor creates the bag once, thread-safely, on first
    /// access rather than at type initialization.
    /// </summary>
    private readonly static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
  }
}
