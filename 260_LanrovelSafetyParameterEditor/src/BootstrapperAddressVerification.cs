/*
 * Starts a Prism application on DryIoc whose shell is the window of the IConfirmationWindow
 * service taken from the container. Types and modules are registered through
 * ContainerRegistryFactory in the same way as the editor bootstrapper. Dispose(bool) unregisters
 * those types and then disposes the container.
 */
using System;
using System.IO;
using System.Windows;
using DryIoc;
using Lanrovel.Safety.View;
using Prism.DryIoc;
using Prism.Ioc;
using Prism.Modularity;

namespace Lanrovel.SafetyParameterEditor;

public class BootstrapperAddressVerification : PrismBootstrapper, IDisposable
{
    private readonly DirectoryInfo baseSafetyDirectory;

    public BootstrapperAddressVerification()
    { }

    public BootstrapperAddressVerification(DirectoryInfo baseSafetyDirectory)
    {
        this.baseSafetyDirectory = baseSafetyDirectory;
    }

    protected override DependencyObject CreateShell()
    {
        _ = Application.Current;
        // The cast throws InvalidCastException if the service found does not implement
        // IConfirmationWindow.
        return ((IConfirmationWindow)MainContainer.GetService(
            typeof(IConfirmationWindow))).Window;
    }

    public DryIoc.IContainer MainContainer => ((IContainerExtension<DryIoc.IContainer>)Container).GetContainer();

    public void ResetMainControl()
    {
        Shell = null;
    }

    public virtual T GetExportedValue<T>()
    {
        // Resolves by runtime type and then casts, so a registration yielding something other than
        // T throws InvalidCastException.
        return (T)MainContainer.Resolve(typeof(T));
    }

    public void Dispose()
    { }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing && MainContainer != null)
        {
            // Types are unregistered before the container is disposed, and the container locator
            // is not reset here.
            ContainerRegistryFactory.UnregisterTypes(MainContainer);
            MainContainer.Dispose();
        }
    }

    protected override void RegisterTypes(Prism.Ioc.IContainerRegistry containerRegistry)
    {
        ContainerRegistryFactory.RegisterTypes(containerRegistry);
    }

    protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
    {
        base.ConfigureModuleCatalog(moduleCatalog);
        ContainerRegistryFactory.RegisterModules(moduleCatalog);
    }
}
