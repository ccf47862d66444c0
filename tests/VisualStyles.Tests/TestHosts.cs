// Test hosts for the services the styles' dependency bag asks the host for whose plug-ins are not built yet (the
// visualization profile manager and element repository of 665, the offline renderer of 661, the visual object's image
// pool utilities): a host with no visualization profiles and no installed elements.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualObject;
using IStyleImagePoolUtils = PELTELOR.ElreVia.VisualStyles.IStyleImagePoolUtils;

namespace VisualStyles.Tests
{
#pragma warning disable 0618
   [TypeGuid("{6A0C1E52-7B0B-4B8E-9E0F-5C1F5E7D2A01}")]
   public class NoProfilesManagerTestHost : IVisualizationProfileManager4
   {
      public bool AlwaysUseNewest { get { return false; } set { } }
      public IVisualizationProfile[] AvailableProfiles => new IVisualizationProfile[0];
      public IVisualizationProfile ActiveProfile { get { return null; } set { } }
      public void AddNecessaryLibraries(Guid gdParentApplication) { }
      public IVisualizationProfile LoadedProfile => null;
      public bool ProfileInformationLoaded => true;
      public event VisualizationProfileChangingEventHandler BeforeActiveProfileChanging { add { } remove { } }
      public event VisualizationProfileChangedEventHandler AfterActiveProfileChanged { add { } remove { } }
      public event VisualizationProfileEventHandler ProfileAdded { add { } remove { } }
      public event VisualizationProfileEventHandler ProfileRemoved { add { } remove { } }
      public event VisualizationProfileEventHandler ActiveProfileInformationLoaded { add { } remove { } }
      public void ExecuteUpdates(IVisualObject visu, IVisualizationProfile currentObjectProfile, IVisualizationProfile destinationProfile) { }
      public IVisualizationProfile2 FindOldestProfileWithFeature(VisualizationProfileFeatures feature) => null;
      public IVisualizationProfile FindNewestProfile() => null;
      public void AddNecessaryLibrariesFromNewestProfile(int nProjectHandle, Guid gdParentApplication) { }
   }

   [TypeGuid("{6A0C1E52-7B0B-4B8E-9E0F-5C1F5E7D2A02}")]
   public class NoElementsRepositoryTestHost : IVisualElementRepository
   {
      public IRepositorySourceCollection Sources => null;
      public IVisualElementIdentification[] AllInstalledElements => new IVisualElementIdentification[0];
      public IVisualElementIdentification FindInstalledElement(string stElementType) => null;
      public IVisualElementIdentification FindInstalledElement(string stElementType, IVersionConstraint constraint) => null;
      public IVisualElementInputInformation[] AllInstalledInputs => new IVisualElementInputInformation[0];
      public IVisualElementInputInformation FindInstalledInput(string stInputName) => null;
      public IVisualElementInputInformation FindInstalledInput(string stInputName, IVersionConstraint constraint) => null;
      public void BeginUpdate() { }
      public void EndUpdate() { }
      public void EndUpdate(PercentageLongRunningCallback callback) { }
      public void InstallElement(IRepositorySource repository, string stLibrary, string stElementPouName) => throw new NotSupportedException();
      public void UninstallElement(IRepositorySource repository, IVisualElementIdentification identification) => throw new NotSupportedException();
      public void UpdateDynamicArrayInformation(IRepositorySource repository, IDynamicArrayInformation info) => throw new NotSupportedException();
      public void Update(IRepositorySource repository, PercentageLongRunningCallback callback) => throw new NotSupportedException();
      public bool CheckConsistency(string stRootfolder, string stReposName, out string[] messages) { messages = new string[0]; return true; }
      public event RepositorySourceAddingEventHandler RepositorySourceAdding { add { } remove { } }
      public event RepositorySourceEventHandler RepositorySourceAdded { add { } remove { } }
      public event RepositorySourceRemovingEventHandler RepositorySourceRemoving { add { } remove { } }
      public event RepositorySourceMovingEventHandler RepositorySourceMoving { add { } remove { } }
      public event RepositorySourceMovedEventHandler RepositorySourceMoved { add { } remove { } }
      public event RepositorySourceEventHandler RepositorySourceRemoved { add { } remove { } }
      public event RepositorySourceUpdatedEventHandler RepositorySourceUpdated { add { } remove { } }
      public event RepositoryElementInstallingEventHandler ElementInstalling { add { } remove { } }
      public event RepositoryElementEventHandler ElementInstalled { add { } remove { } }
      public event RepositoryElementUninstallingEventHandler ElementUninstalling { add { } remove { } }
      public event RepositoryElementEventHandler ElementUninstalled { add { } remove { } }
   }
#pragma warning restore 0618

   [TypeGuid("{6A0C1E52-7B0B-4B8E-9E0F-5C1F5E7D2A03}")]
   public class NoVisualizationRendererTestHost : IVisualizationRenderer
   {
      public void Initialize(IMetaObject metaObjectToVisual) => throw new NotSupportedException();
      public void SetOverrideBackgroundColor(Color? c) { }
      public void Paint(Graphics g) { }
      public void PaintScaled(Graphics g, Rectangle rect) { }
   }

   [TypeGuid("{6A0C1E52-7B0B-4B8E-9E0F-5C1F5E7D2A04}")]
   public class NoImagePoolUtilsTestHost : IStyleImagePoolUtils
   {
      public void UpdateStylesImagePool(IMetaObject metaObjectToVisuManager) { }
   }
}
