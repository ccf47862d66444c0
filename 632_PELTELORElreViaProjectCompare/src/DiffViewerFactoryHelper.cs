/*
 * Picks and builds diff viewers that compare two meta object stubs, covering both their content
 * and each of their object properties. At construction the single instance takes the registered
 * embedded and property diff viewer factories from APEnvironment, leaves out
 * GenericDiffViewFactory instances, and keys the rest by type Guid. It keeps its own generic
 * factory as the fallback. CreateIncludingProperties is the top-level path: it builds a content
 * viewer from the best embedded factory and property viewers for properties that differ, then
 * wraps them together only when at least one property viewer exists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
  class DiffViewerFactoryHelper
  {
    /// <summary>
    /// The field initializers below run when this instance is built, so the factory dictionaries
    /// hold what APEnvironment returned at that moment.
    /// </summary>
    internal static readonly DiffViewerFactoryHelper INSTANCE = new DiffViewerFactoryHelper();

    #region Methods

    /// <summary>
    /// Keys each factory by its TypeGuidAttribute Guid. A repeated Guid is traced together with
    /// both types, plus whether the two are the same instance and the same type. Example: factories
    /// A then B, both with Guid g, give {g: B}.
    /// </summary>
    private static Dictionary<Guid, TFactory> MakeDictionary<TFactory>(IEnumerable<TFactory> factories)
    {
      Dictionary<Guid, TFactory> d = new Dictionary<Guid, TFactory>();
      foreach (TFactory f in factories)
      {
        Guid idf = TypeGuidAttribute.FromObject(f).Guid;
        if (d.ContainsKey(idf))
        {
          TFactory fOld = d[idf];
          Trace.WriteLine("Duplicate factory with Guid: " + idf.ToString());
          Trace.WriteLine(f.GetType().FullName);
          Trace.WriteLine(fOld.GetType().FullName);
          Trace.WriteLine("Instances equal: " + ((object)f == (object)fOld).ToString());
          Trace.WriteLine("Types equal: " + f.GetType().Equals(fOld.GetType()).ToString());
        }
        // The indexer overwrites where Add would throw, so the later duplicate wins.
        d[idf] = f;
      }
      return d;
    }

    private readonly IEnumerable<ICustomizedEmbeddedDiffViewerFactorySelector> _customizedEmbeddedDiffViewerFactorySelectors
      = APEnvironment.CreateCustomizedEmbeddedDiffViewerFactorySelectors();
    
    /// <summary>
    /// Generic factories are excluded here so that only specialised factories can match;
    /// _genericFactory is used when none does.
    /// </summary>
    private readonly Dictionary<Guid, IEmbeddedDiffViewerFactory> _embeddedDiffViewerFactories
      = MakeDictionary(APEnvironment.CreateEmbeddedDiffViewerFactories().Where(f => (f as GenericDiffViewFactory) == null));
    private readonly Dictionary<Guid, IObjectPropertyDiffViewerFactory> _objectPropertyDiffViewerFactories
      = MakeDictionary(APEnvironment.CreateObjectPropertyDiffViewerFactories().Where(f => (f as GenericDiffViewFactory) == null));
    private readonly GenericDiffViewFactory _genericFactory = new GenericDiffViewFactory();

    /// <summary>
    /// Collects the Guids of factories that accept both sides' object type and embedded types, then
    /// lets Common.SanitizeMatchList adjust the list using the customized selectors and the left
    /// stub. The first remaining Guid decides the factory.
    /// </summary>
    public IEmbeddedDiffViewerFactory GetBestDiffViewerFactoryFor(IMetaObjectStub mosLeft, IMetaObjectStub mosRight)
    {

      List<Guid> lMatchingGuids = (
        from f in _embeddedDiffViewerFactories
        where f.Value.AcceptsObjectType(mosLeft.ObjectType, mosLeft.EmbeddedObjectTypes) &&
          f.Value.AcceptsObjectType(mosRight.ObjectType, mosRight.EmbeddedObjectTypes)
        select f.Key).ToList();

      Common.SanitizeMatchList(lMatchingGuids, _customizedEmbeddedDiffViewerFactorySelectors, mosLeft);

      if (lMatchingGuids.Count <= 0)//No specialized diff viewer was registered for handling this diff.
        return _genericFactory;

      IEmbeddedDiffViewerFactory factory;
      // If that Guid has no cached factory, APEnvironment creates one for it.
      if(!_embeddedDiffViewerFactories.TryGetValue(lMatchingGuids[0], out factory))
        factory = APEnvironment.CreateEmbeddedDiffViewerFactory(lMatchingGuids[0]);
      return factory;
    }

    /// <summary>
    /// Each side contributes its project handle and object Guid, and the options supply the
    /// whitespace, comment and property ignore flags.
    /// </summary>
    public IEmbeddedDiffViewer CreateContentDiffViewer(IMetaObjectStub mosLeft, IMetaObjectStub mosRight, IProjectDiffOptions2 options, string stLeftLabel, string stRightLabel)
    {
      return this.GetBestDiffViewerFactoryFor(mosLeft, mosRight).Create(mosLeft.ProjectHandle, mosLeft.ObjectGuid,
        mosRight.ProjectHandle, mosRight.ObjectGuid, options.IgnoreWhitespace, options.IgnoreComments, options.IgnoreProperties, stLeftLabel, stRightLabel);
    }

    /// <summary>
    /// Takes the first cached factory that accepts the property type. There is no selector step and
    /// no creation by Guid; the generic factory is used otherwise.
    /// </summary>
    public IObjectPropertyDiffViewerFactory GetBestPropertyDiffViewerFactoryFor(Type propertyType)
    {
      List<Guid> lMatchingGuids = (
        from f in _objectPropertyDiffViewerFactories
        where f.Value.AcceptsPropertyType(propertyType)
        select f.Key).ToList();
      IObjectPropertyDiffViewerFactory factory;
      if (lMatchingGuids.Count > 0 && _objectPropertyDiffViewerFactories.TryGetValue(lMatchingGuids[0], out factory))
        return factory;
      else return _genericFactory;
    }
    
    /// <summary>
    /// Both stubs' properties are indexed by runtime type, and ToDictionary throws if one stub has
    /// two properties of the same type. Each type in the union gets one factory.
    /// </summary>
    public IEnumerable<IObjectPropertyDiffViewer> CreateObjectPropertyDiffViewersFor(IMetaObjectStub mosLeft, IMetaObjectStub mosRight, ProjectDiffOptions options)
    {
      Dictionary<Type, IObjectProperty> dLeft = mosLeft.Properties.ToDictionary(p => p.GetType());
      Dictionary<Type, IObjectProperty> dRight = mosRight.Properties.ToDictionary(p => p.GetType());

      Dictionary<Type, IObjectPropertyDiffViewerFactory> dAllProps = (from Type type in dLeft.Keys.Union(dRight.Keys).Distinct()
                                                                      select type).ToDictionary(type => type,
                                                                                              type => this.GetBestPropertyDiffViewerFactoryFor(type));

      List<IObjectPropertyDiffViewer> lViewers = new List<IObjectPropertyDiffViewer>();
      foreach (KeyValuePair<Type, IObjectPropertyDiffViewerFactory> item in dAllProps)
      {
        IObjectProperty propLeft;
        // A property missing from one stub leaves its out value null, so that side reaches the
        // comparer and the factory as null.
        dLeft.TryGetValue(item.Key, out propLeft);
        IObjectProperty propRight;
        dRight.TryGetValue(item.Key, out propRight);

        if (propLeft != null || propRight != null)
        {
          try
          {
            // A property type with no registered comparer, or whose lookup or equality check
            // throws, is not skipped and still gets a viewer. Only a comparer reporting equality
            // skips it.
            var comparer = ProjectDiffViewModel.GetObjectPropertyComparer(TypeGuidAttribute.FromType(item.Key).Guid);
            if (comparer != null)
            {
              if (comparer.CheckEquality(propLeft, propRight, options.IgnoreWhitespace, options.IgnoreComments, options.IgnoreProperties))
                continue;
            }
          }
          catch (Exception ex)
          {
            Trace.WriteLine(ex);
          }
          try
          {           
            // If the chosen factory throws, the exception is traced and the generic factory builds
            // the viewer instead.
            lViewers.Add(item.Value.Create(propLeft, mosLeft, propRight, mosRight, options));            
          }
          catch (Exception ex)
          {
            Trace.WriteLine(ex);
            lViewers.Add(_genericFactory.Create(propLeft, mosLeft, propRight, mosRight, options));
          }
        }
      }
      return lViewers;
    }

    /// <summary>
    /// Content viewers implementing IEmbeddedDiffViewer2 get the DiffViewerWithProperties wrapper;
    /// all others get DiffViewerWithPropertiesBase.
    /// </summary>
    public IDiffViewerWithProperties Create(IEmbeddedDiffViewer contentDiffViewer, IEnumerable<IObjectPropertyDiffViewer> propertyViewers, 
      IMetaObjectStub mosLeft, IMetaObjectStub mosRight)
    {
      IEmbeddedDiffViewer2 viewer2 = contentDiffViewer as IEmbeddedDiffViewer2;
      if (viewer2 != null)
        return new DiffViewerWithProperties(viewer2, propertyViewers, mosLeft, mosRight);
      else
        return new DiffViewerWithPropertiesBase(contentDiffViewer, propertyViewers, mosLeft, mosRight);
    }

    /// <summary>
    /// When every shared property compares equal, the bare content viewer is returned, so a
    /// property wrapper appears only when there is a property difference to show.
    /// </summary>
    public IEmbeddedDiffViewer CreateIncludingProperties(IMetaObjectStub mosLeft, IMetaObjectStub mosRight, ProjectDiffOptions options, string stLeftLabel, string stRightLabel,
      bool bWrapDiffViewer2)
    {
      IEmbeddedDiffViewer content = this.CreateContentDiffViewer(mosLeft, mosRight, options, stLeftLabel, stRightLabel);
      IEnumerable<IObjectPropertyDiffViewer> viewers = this.CreateObjectPropertyDiffViewersFor(mosLeft, mosRight, options);
      if(viewers.Any())
        return this.Create(content, viewers, mosLeft, mosRight);
      else
        return content;
    }

    #endregion
  }
}
