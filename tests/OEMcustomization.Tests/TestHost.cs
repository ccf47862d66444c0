// Host doubles for the services the OEM customization's DependencyBag asks for and that neither the
// stand-in nor a built part serves (the script engine, the object manager utilities, the native XML
// import service of the object commands): only the standard wizard asks the utilities for the objects of a type.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ScriptEngine;

namespace OEMcustomization.Tests
{
   /// <summary>
   /// The attribute names the script engine interface this class is offered as. Execute,
   /// CreateScriptExecutor and CreateExtendedObject throw NotSupportedException, while the
   /// collection factories return ordinary .NET collections.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.ScriptEngine.IScriptEngine")]
   public class TestScriptEngine : IScriptEngine
   {
      public void Execute(string stScript) => throw new NotSupportedException();
      public bool TracingEnabledByDefault { get; set; }
      public IScriptExecutor CreateScriptExecutor() => throw new NotSupportedException();
      /// <summary>
      /// Returns the given Type object itself; nothing is wrapped or prepared.
      /// </summary>
      public object PrepareType(Type classOrEnum) => classOrEnum;
      public IExtendedObject<T> CreateExtendedObject<T>(T baseObject) where T : IBaseObject<T> => throw new NotSupportedException();
      public IDictionary<object, object> CreatePythonDictionary() => new Dictionary<object, object>();
      public IList<object> CreatePythonList() => new List<object>();
      /// <summary>
      /// Because of params, the tuple is the caller's own array, so it shares storage with it. As
      /// an array it is fixed-size, so Add or Remove through IList throws NotSupportedException.
      /// </summary>
      public IList<object> CreatePythonTuple(params object[] contents) => contents;
      /// <summary>
      /// ToArray copies the sequence into a new array, so later changes to the source do not show
      /// in the tuple.
      /// </summary>
      public IList<object> CreatePythonTuple(IEnumerable<object> contents) => contents.ToArray();
   }

   /// <summary>
   /// Only GetAllMetaObjectStubs without a parent answers; every other member throws
   /// NotSupportedException.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities")]
   public class TestObjectManagerUtilities : IObjectManagerUtilities
   {
      public IMetaObjectStub FindOwningObject(int nProjectHandle, Guid guidObjectChild, Type typeToFind) => throw new NotSupportedException();
      public List<IObject> GetAllObjects(int nProjectHandle, Type typeToFind) => throw new NotSupportedException();
      public List<IObject> GetAllObjects(int nProjectHandle, Type typeToFind, Guid guidObjectParent) => throw new NotSupportedException();
      public List<IMetaObjectStub> GetAllMetaObjectStubs(int nProjectHandle, Type typeToFind)
      {
         IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         // The object manager is fetched again on each call. Every object GUID of the project is
         // turned into its stub before filtering, so the cost grows with the project.
         // IsAssignableFrom keeps a stub whose ObjectType is typeToFind or derives from it or
         // implements it, so asking for a base type also returns its subclasses. The list is in
         // the object manager's enumeration order.
         return objectMgr.GetAllObjects(nProjectHandle).Select(g => objectMgr.GetMetaObjectStub(nProjectHandle, g)).Where(s => typeToFind.IsAssignableFrom(s.ObjectType)).ToList();
      }
      public List<IMetaObjectStub> GetAllMetaObjectStubs(int nProjectHandle, Type typeToFind, Guid guidObjectParent) => throw new NotSupportedException();
      public int GetChildObjectCount(IObject parentObject, Type childType) => throw new NotSupportedException();
      public IMetaObject FindObject(int nProjectHandle, Type typeToFind, string stObjectName) => throw new NotSupportedException();
   }

   /// <summary>
   /// Registered under this type GUID and declares no members of its own.
   /// </summary>
   [TypeGuid("{c8a8dddb-a7e9-45e9-8bbf-512970c98725}")]
   public class TestNativeXmlImportService : INativeXmlImportService2
   {
   }
}
