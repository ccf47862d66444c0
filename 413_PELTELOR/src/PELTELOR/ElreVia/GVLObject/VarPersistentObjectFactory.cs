/*
 * Creates persistent global variable list objects and decides where they may be placed in the
 * project tree. Create builds a VarPersistentObject and fills its text declaration with an empty
 * VAR_GLOBAL PERSISTENT RETAIN block, adding the qualified_only attribute line when the compiler
 * version is at least 3.5.8.0. AcceptsParentObject allows only an application object as parent,
 * and only when none of its direct children already is, or derives from, VarPersistentObject.
 * Name, description and icons come from the engine's resource manager, and a single wizard page
 * instance supplies both the wizard page and the name control.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Help;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;


namespace PELTELOR.ElreVia.GVLObject
{
   [TypeGuidAttribute("{509905c1-389c-4ab0-9409-f430cb10cffe}")]
   public class VarPersistentObjectFactory : IObjectFactory
   {
      /// <summary>
      /// The same page instance backs WizardPage and ObjectNameControl, so the name control handed
      /// out always belongs to the page shown in the wizard.
      /// </summary>
      private readonly GVLWizardPage _wizardPage = new GVLWizardPage();
      private const string INTERFACE = "VAR_GLOBAL PERSISTENT RETAIN\r\nEND_VAR";
      /// <summary>
      /// Identical to INTERFACE except for the leading attribute line, which makes the list's
      /// variables accessible only through the list's name.
      /// </summary>
      private const string INTERFACE_WITH_QUALIFIED_ONLY = "{attribute 'qualified_only'}\r\nVAR_GLOBAL PERSISTENT RETAIN\r\nEND_VAR";
      
      public System.Windows.Forms.Control ObjectNameControl
      {
         get { return _wizardPage.ObjectNameControl; }
      }

      public System.Drawing.Icon LargeIcon
      {
         // There is no separate large icon, so both sizes load the same resource.
         get { return SmallIcon; }
      }

      public string Description
      {
         get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GVLObjectDescription"); }
      }

      public Guid Namespace
      {
         get { return GVLObject.NamespaceGuid; }
      }

      public string ObjectBaseName
      {
         get { return "PersistentVars"; }
      }

      /// <summary>
      /// Batch arguments are ignored and the result matches the parameterless Create.
      /// </summary>
      public IObject Create(string[] stBatchArguments)
      {
         return Create();
      }

      public IObject Create()
      {
         VarPersistentObject vpo = new VarPersistentObject();

         // set the standard interface
         Debug.Assert(vpo.Interface is ITextVarDeclObject);
         string strInterface;
         // Newer compilers get the qualified_only variant, while older ones get the plain block.
         if( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) ) {
            strInterface = VarPersistentObjectFactory.INTERFACE_WITH_QUALIFIED_ONLY;
         }
         else { 
            strInterface = VarPersistentObjectFactory.INTERFACE;
         }
         ((ITextVarDeclObject) vpo.Interface).TextDocument.Text = strInterface;

         return vpo;
      }

      public string Name
      {
         get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PersistentObjectName"); }
      }

      public System.Drawing.Icon SmallIcon
      {
         get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), @"PELTELOR.ElreVia.GVLObject.Resources.Persistent.ico"); }
      }

      public System.Windows.Forms.Control WizardPage
      {
         get { return _wizardPage; }
      }

      public bool AcceptsParentObject(IObject parentObject)
      {
         return CheckAcceptsParentObject(parentObject);
      }

      /// <summary>
      /// Static and internal so other code can run the same placement check without a factory
      /// instance; a null parent or a non-application parent yields false.
      /// </summary>
      internal static bool CheckAcceptsParentObject(IObject parentObject)
      {
         if( parentObject != null 
            && parentObject.CheckImplementsInterface(typeof(IApplicationObject).FullName))
         {
            // Each direct child is resolved to its stub; the first child whose type is or derives
            // from VarPersistentObject rejects the parent, which stops a second persistent list
            // from being added under one application.
            foreach(Guid subObjectGuid in parentObject.MetaObject.SubObjectGuids) {
               IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, subObjectGuid);
               if( typeof( VarPersistentObject ).IsAssignableFrom( metaObject.ObjectType ) ) {
                  return false;
               }
            }
            return true;
         }
         return false;
      }

      /// <summary>
      /// Nothing needs to be done after the object is added to the project.
      /// </summary>
      public void ObjectCreated(int nProjectHandle, Guid guidObject)
      {
      }
      
      public Type ObjectType
      {
         get { return typeof(VarPersistentObject); }
      }

      public Type[] EmbeddedObjectTypes
      {
         get
         {
            return new Type[1] {typeof(IVarDeclObject)};
         }
      }
   }
}
