/*
 * Lets the component manager resolve IGenericEmbeddedObject3WayMerger from the test plug-in
 * folder. Every member throws NotSupportedException, so a test that reaches a merge or an
 * object-type query fails with that exception instead of running merge code.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace InterfaceObject.Tests
{
   /// <summary>The host's generic merger of embedded objects (632 is out; not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.ProjectCompare.IGenericEmbeddedObject3WayMerger")]
   public class TestGenericEmbeddedObject3WayMerger : IGenericEmbeddedObject3WayMerger
   {
      bool IGenericEmbeddedObject3WayMerger.AcceptsObjectType(Type[] embeddedObjectTypes) { throw new NotSupportedException(); }
      MergeFlags IGenericEmbeddedObject3WayMerger.GetSupportedMergeFlags(Type[] embeddedObjectTypes) { throw new NotSupportedException(); }
      MergeResult IGenericEmbeddedObject3WayMerger.Merge(MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject) { throw new NotSupportedException(); }
      MergeResult IGenericEmbeddedObject3WayMerger.Merge(MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject, IObject olderObject) { throw new NotSupportedException(); }
   }
}
