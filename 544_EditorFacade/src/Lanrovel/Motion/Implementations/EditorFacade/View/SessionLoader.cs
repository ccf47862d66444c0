/*
 * Loads the presenter assembly from a fixed folder under the common application data path, creates
 * the presenter by reflection and initializes it as a session. Any load failure gives null instead
 * of an exception.
 */
using System;
using System.IO;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.EditorFacade.Logging;
using NLog;

namespace Lanrovel.Motion.Implementations.EditorFacade.View;

static class SessionLoader
{
    internal static ISession? CreateSession()
    {
        var log = (NLogger)LogManager.GetCurrentClassLogger(typeof(NLogger));
        // Null when loading failed or the object is not an ISession.
        var presenter = TryCreateInstance(Path.Combine(Common.Environment.CommonAppData,"Lanrovel","Motion","Modules","Presenter", "Lanrovel.Motion.Implementations.EditorFacade.dll"), "Lanrovel.Motion.Implementations.EditorFacade.View.Presenter") as ISession;
        presenter?.Initialize("Lanrovel.Motion.Implementations.EditorFacade.View.Presenter","EN-US", "dummy", log);
        return presenter;
    }



    internal static object? TryCreateInstance(string path, string moduleName)
    {
        try
        {
            var asm = System.Reflection.Assembly.LoadFrom(path);
            // A missing type makes CreateInstance throw, which ends in the catch below.
            return Activator.CreateInstance(asm.GetType(moduleName));
        }
        catch (Exception)
        {
            // Every exception is swallowed and reported as null.
            return default;
        }
    }
}
