/*
 * Package-typed update service that passes its interval and optional scheduler straight to the
 * generic base.
 */
using Deployment.Repository.Package.Virtual;
using Deployment.Repository.Versioning;
using System.Reactive.Concurrency;

namespace Deployment.Repository.Package;

public class PackageUpdateService(TimeSpan interval, IScheduler? scheduler = null)
    : UpdateService<PackageKey, SemanticVersion>(interval, scheduler);
