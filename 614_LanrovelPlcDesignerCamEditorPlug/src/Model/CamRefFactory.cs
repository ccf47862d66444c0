/*
 * Creates cam reference objects through a wizard, and only under a profile reference folder whose
 * parent motion objects folder has cam tracks. AcceptsParentObject stores the parent folder's guid
 * and the project handle. WizardPage, Create, ObjectCreated and ObjectBaseName then read that
 * stored state, so AcceptsParentObject must run first with an accepted parent. WizardPage fills
 * the shared wizard with the available cam tracks. Create checks the entered name and returns a
 * bare CamRef. ObjectCreated then copies the wizard's choices and the chosen track's ranges onto
 * the new object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.PlcDesigner.CamEditor.Contracts;
using TrackType = Lanrovel.Motion.Contracts.EditorFacade.TrackType;
using Lanrovel.PlcDesigner.CamEditor.Plugin.Wizard;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Model
{
	[TypeGuid("{CACEDF1A-06CF-4658-805F-EAA2EBEDCBD6}")]
	public class CamRefFactory: IObjectFactory, IDisposable
  {
    /// <summary>
    /// The uniqueness check is done in the application that contains the stored parent folder, and
    /// a taken name throws before anything is built. Returning null when no default track file is
    /// set means no object is produced.
    /// </summary>
    public IObject Create()
    {
      if (!Common.IsApplicationUniqueObjectName(ProjectHandle, Common.FindParentApplication(ProjectHandle, ParentGuid).ObjectGuid, _wizard.MotionCamRefName.Text, typeof(ICamRef)))
      {
        throw new ObjectNameNotUniqueException(ProjectHandle, Guid.NewGuid(), _wizard.MotionCamRefName.Text);
      }

      // return null if no motion track file is selected
      if (string.IsNullOrEmpty(_wizard.DefaultMotionTrackFileName))
        return null;

      return new CamRef();
    }

    /// <summary>
    /// Opens the newly created object for modification and copies the segment and point limits,
    /// reload flag, default track file and selected curve guid from the wizard into it.
    /// </summary>
    public void ObjectCreated(int nProjectHandle, Guid guidObject)
    {
      var objectManager = Common.ObjectManager;
      var rootMetaObject = objectManager.GetObjectToModify(nProjectHandle, guidObject);
      if (rootMetaObject != null)
      {
        try
        {
          if (rootMetaObject.Object is ICamRef camRef)
          {
            camRef.MaximumAmountOfSegments = _wizard.MaxSegments;
            camRef.MaximumAmountOfPoints = _wizard.MaxPoints;
            camRef.IsReloadable = _wizard.Reloadable;
            camRef.DefaultTrackfileName = _wizard.DefaultMotionTrackFileName;
            camRef.CurveTrackGuid = _wizard.SelectedCurveGuid;

            // The scale ranges are only set when the selected guid resolves to a cam track. The
            // track's range values are converted to float to become the actual X and Y scale
            // limits; otherwise those limits keep whatever values they had.
            var motionObject = Common.ObjectManager.GetObjectToRead(ProjectHandle, camRef.CurveTrackGuid);
            if (motionObject != null)
            {
							if (motionObject.Object is ICamTrack camTrack)
              {
                camRef.XScaleActualRangeMin = Convert.ToSingle(camTrack.XMinRange);
                camRef.XScaleActualRangeMax = Convert.ToSingle(camTrack.XMaxRange);
                camRef.YScaleActualRangeMin = Convert.ToSingle(camTrack.YMinRange);
                camRef.YScaleActualRangeMax = Convert.ToSingle(camTrack.YMaxRange);
              }
            }

            objectManager.SetObject(camRef.MetaObject, true, this);
          }
        }
        finally
        {
          // Runs even if a setter or the save above throws, so an object still held for
          // modification is always handed back.
          if (rootMetaObject.IsToModify)
            Common.ObjectManager.SetObject(rootMetaObject, false, this);
        }
      }
    }
    /// <summary>
    /// A single wizard page serves every use of this factory. It is refilled on each WizardPage
    /// access and disposed with the factory.
    /// </summary>
    private readonly CamRefAddWizardPage _wizard = new CamRefAddWizardPage();

    /// <summary>
    /// Batch creation ignores its arguments and skips the wizard and the name check entirely.
    /// </summary>
    public IObject Create(string[] stBatchArguments)
    {
      return new CamRef();
    }

    /// <summary>
    /// The folder's parent must be a motion objects folder with cam tracks. ParentGuid and
    /// ProjectHandle are stored for any profile reference folder, even when the method then returns
    /// false.
    /// </summary>
    public bool AcceptsParentObject(IObject parentObject)
    {
      if (parentObject is IProfileReferenceFolder)
      {
        ParentGuid = parentObject.MetaObject.ObjectGuid;
        ProjectHandle = parentObject.MetaObject.ProjectHandle;

        var objectManager = (IObjectManager)ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IObjectManager));
        var metaObject = objectManager.GetObjectToRead(ProjectHandle, ParentGuid);
        IMetaObject parentMetaObject = objectManager.GetObjectToRead(ProjectHandle, metaObject.ParentObjectGuid);
        var parent = parentMetaObject.Object as IMotionObjectsFolder;

        if (parent.HasCamTracks)
          return true;

      }
      return false;
    }

    private Guid ParentGuid { get; set; }
    private int ProjectHandle { get; set; }

    #region IObjectFactory Members

    public Guid Namespace
    {
      get { return Guid.Empty; }
    }

    public string Name
    {
      get { return "CamRef"; }
    }

    public string Description
    {
      get { return Resources.CamRefDesc; }
    }

    public Icon SmallIcon
    {
      get { return Resources.CamRef_16x16; }
    }

    public Icon LargeIcon
    {
      get { return Resources.CamRef_16x16; }
    }

    /// <summary>
    /// Each access clears the wizard's track list and adds the meta object of every cam track in
    /// the parent motion folder, so the list reflects the tracks present at that moment.
    /// </summary>
    public Control WizardPage
    {
      get
      {
        var objectManager = (IObjectManager)ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IObjectManager));
        var metaObject = objectManager.GetObjectToRead(ProjectHandle, ParentGuid);
        IMetaObject parentMetaObject = objectManager.GetObjectToRead(ProjectHandle, metaObject.ParentObjectGuid);
        var parent = parentMetaObject.Object as IMotionObjectsFolder;

        var trackGuids = parent.GetTrackGuids(TrackType.CamTrack);
        _wizard.ClearMotionTrackControl();
        foreach (Guid guid in trackGuids)
        {
          IMetaObject moGuid = objectManager.GetObjectToRead(ProjectHandle, guid);
          _wizard.SetTrackInfo(moGuid);
        }
 
        return _wizard;
      }
    }
    public Control ObjectNameControl
    {
      get
      {
        return _wizard.MotionCamRefName;
      }
    }

    public string ObjectBaseName
    {
      // Produces a name starting from "CamRef" that is unique within the application containing
      // the stored parent folder.
      get { return Common.FindApplicationUniqueObjectName(ProjectHandle, ParentGuid, "CamRef"); }
    }

    public Type ObjectType
    {
      get { return typeof(CamRef); }
    }

    public Type[] EmbeddedObjectTypes
    {
      get { return null; }
    }

    #endregion

    #region IDisposable Members

    bool disposed;
    /// <summary>
    /// The disposed flag keeps a repeated Dispose call from disposing the wizard a second time.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (!disposed)
      {
        if (disposing)
        {
          _wizard.Dispose();
        }
      }
      disposed = true;
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    #endregion
  }
}
