/*
 * Starts a Prism application on DryIoc for the safety parameter editor and hands back the editor
 * control as its shell. Registration and module setup go through ContainerRegistryFactory, and
 * DeviceInformation is handed to the factory before types are registered. CreateShell creates an
 * application object when none exists and lets SafetyEditorInstance finish its setup before the
 * control is resolved. Disposal unregisters types, resets the container locator, disposes the
 * container and forces a full collection.
 */
using System;
using System.IO;
using System.Windows;
using DryIoc;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.SafetyParameterEditor.Views;
using Prism.DryIoc;
using Prism.Ioc;
using Prism.Modularity;

namespace Lanrovel.SafetyParameterEditor;

public class Bootstrapper : PrismBootstrapper, IDisposable
{
    public SafetyEditor SafetyEditorInstance { get; set; }

    private readonly DirectoryInfo baseSafetyDirectory;

    public ISafetyDeviceInformation DeviceInformation { get; set; }

    public Bootstrapper()
    { }

    public Bootstrapper(DirectoryInfo baseSafetyDirectory)
    {
        this.baseSafetyDirectory = baseSafetyDirectory;
    }

    protected override DependencyObject CreateShell()
    {
        if (Application.Current == null)
        {
            var app = new SafetyEditorApplication();
            // With OnExplicitShutdown the application keeps running after its windows close until
            // Shutdown is called.
            app.ShutdownMode = ShutdownMode.OnExplicitShutdown;
        }
        // Runs before the control is resolved and is skipped when SafetyEditorInstance is null.
        SafetyEditorInstance?.InitializeAfterBootstapper();
        return MainContainer.Resolve<SafetyParameterEditorControl>();
    }

    public SafetyParameterEditorControl MainControl => Shell as SafetyParameterEditorControl;

    /// <summary>
    /// The cast works only when Prism's container extension is the DryIoc one, otherwise it throws
    /// InvalidCastException.
    /// </summary>
    public DryIoc.IContainer MainContainer => ((IContainerExtension<DryIoc.IContainer>)Container).GetContainer();

    public void ResetMainControl()
    {
        Shell = null;
    }

    public virtual T GetExportedValue<T>()
    {
        return (T)MainContainer.Resolve(typeof(T));
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing && MainContainer != null)
        {
            ContainerRegistryFactory.UnregisterTypes(MainContainer);
            ContainerLocator.ResetContainer();
            MainContainer.Dispose();
            GC.Collect(2, GCCollectionMode.Forced, true);
        }
    }

    protected override void RegisterTypes(IContainerRegistry containerRegistry)
    {
        // Set before RegisterTypes runs so the factory has this instance's device information
        // during registration.
        ContainerRegistryFactory.DeviceInfo = DeviceInformation;
        ContainerRegistryFactory.RegisterTypes(containerRegistry);
    }

    protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
    {
        base.ConfigureModuleCatalog(moduleCatalog);
        ContainerRegistryFactory.RegisterModules(moduleCatalog);
    }
}
