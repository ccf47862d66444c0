/*
 * Stands in as the editor for a POU call under a task. When the frame is about to open this form
 * as a modal view, the opening is cancelled and the default editor of the called POU opens
 * instead. SetObject stores the project handle and object id. OpenEditor later uses them to climb
 * from the call's stub to the task's parent, look up a global signature with the call's name
 * there, and open the editor view of the object that signature points to. Reload and Save do
 * nothing, and the object accessors return null.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.Views; 


namespace PELTELOR.ElreVia.TaskEditor
{
public class  TaskPOUCallEditor : System.Windows.Forms.Form ,
                                  IEditor, IModalEditorView
{
   /// <summary>
   /// The handle value until SetObject is called.
   /// </summary>
   private const       int INVALID_PROJECT_HANDLE      = -1;

   private System.ComponentModel.IContainer components;
   Label label1;

   private int _projectHandle = INVALID_PROJECT_HANDLE;
   private Guid _objectGuid   = Guid.Empty;
   
   
   public TaskPOUCallEditor()	{
      InitializeComponent();

      IFrame3 frame = APEnvironment.Engine.Frame as IFrame3;
      // Without an IFrame3 no handler is added, and the form never redirects.
      if (frame != null) {
         frame.ModalViewOpening += new ModalViewCancelEventHandler(OnModalViewOpening);
      }
   }

   protected override void OnHandleDestroyed(EventArgs e)
   {
      IFrame3 frame = APEnvironment.Engine.Frame as IFrame3;
      if (frame != null) {
         // A new delegate with the same target and method removes the one added in the
         // constructor.
         frame.ModalViewOpening -= new ModalViewCancelEventHandler(OnModalViewOpening);
      }
      base.OnHandleDestroyed(e);
   }

   void OnModalViewOpening(object sender, ModalViewCancelEventArgs e)
   {
      // If this form is to be opened as a dialog we cancel it and open the editor instead.
      if (this.Equals(e.View)) {
         // Only the opening of this very form is cancelled; other modal views open normally.
         e.Cancel = true;
         OpenEditor();
      }
   }

   #region IEditor Members

   public int ProjectHandle {
      get {return _projectHandle;}
   }

   public Guid ObjectGuid {
      get {return _objectGuid;}
   }

   public void SetObject(int nProjectHandle, Guid objectGuid)    {
      _projectHandle = nProjectHandle;
      _objectGuid = objectGuid;
   }

   public void Reload() {
   }

   public void Save(bool bCommit) {
   }

   public IMetaObject GetObjectToRead() {
      return null;
   }
   public IMetaObject GetObjectToModify(){
      return null;
   }

   public Form Form {
      get { return this; }
   }

   public IEditor Editor {
      get { return this; }
   }

   #endregion

   private void OpenEditor() {
      try {
         // Expects the chain call, folder, task, task's parent. If any step fails, the empty catch
         // below ends the method without opening anything.
         IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, _objectGuid);

         //the parent should be a folder in which the pou is listed; its parent should be the task
         IMetaObjectStub parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, metaObjectStub.ParentObjectGuid);
         IMetaObjectStub taskStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, parentStub.ParentObjectGuid);
         IMetaObjectStub taskParentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, taskStub.ParentObjectGuid);

         //only precompile context possible from which one could get the metaobjectstub
         IPreCompileContext precompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(taskParentStub.ObjectGuid);
         // The POU is found by the call's name in the global scope of the task's parent, not by a
         // stored id.
         ISignature signature = precompileContext.CreatePrecompileScope(Guid.Empty).FindSignatureGlobal(metaObjectStub.Name);

         if (signature != null) {
            // Nothing opens when the name has no signature or the signature's object does not
            // exist in this project.
            if (APEnvironment.ObjectMgr.ExistsObject(this._projectHandle, signature.ObjectGuid)) {
               IMetaObjectStub realPouStub = APEnvironment.ObjectMgr.GetMetaObjectStub(this._projectHandle, signature.ObjectGuid);

               // Uses the default view for the POU's object type and its embedded object types.
               Guid viewGuid = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(realPouStub.ObjectType, realPouStub.EmbeddedObjectTypes);
               APEnvironment.Engine.Frame.OpenEditorView(realPouStub, viewGuid, null);
            }
         }

      } catch {
      }
   }

   protected override void Dispose( bool disposing )    {
      if( disposing ){
         if(components != null){
            components.Dispose();
         }   
      }
      base.Dispose( disposing );
   }

   /// <summary>
   /// The label and form properties come from the resources. The form is a fixed dialog without
   /// minimize or maximize buttons and does not appear in the taskbar.
   /// </summary>
   private void InitializeComponent()   {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskPOUCallEditor));
      this.label1 = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // TaskPOUCallEditor
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.label1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;

      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "TaskPOUCallEditor";
      this.ShowInTaskbar = false;
      this.ResumeLayout(false);
      this.PerformLayout();
   }
}
}
