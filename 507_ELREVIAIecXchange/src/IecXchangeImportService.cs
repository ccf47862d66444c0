/*
 * Reads an exchange file and imports its objects into a project. Open wraps a stream in an
 * IecXchangeFile, creating a default reporter if none is given. Import walks the file's top-level
 * objects in order and imports each one and then, depth first, its marked children under the Guid
 * their parent's import returned. Language model updates are suppressed for the whole run and
 * resumed in the finally block, even when an exception ends the loop.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;

namespace ELREVIA.IecXchange
{
    [TypeGuid("{C7CB9837-B6BD-41E1-844F-D1BEF184AACD}")]
    public class IecXchangeImportService : IIecXchangeImportService
    {
        public IIecXchangeFile Open(Stream stream, IIecXchangeReporter reporter)
        {
            if (reporter == null)
                reporter = new IecXchangeReporter();
            return new IecXchangeFile(stream, reporter);
        }

        [SuppressMessage("Major Code Smell", "S3928:Parameter names used into ArgumentException constructors should match an existing one ", Justification = "Configuration object with parameters is used.")]
        public void Import(ImportServiceConfiguration config)
        {
            if (config == null)
                throw new ArgumentNullException(nameof(config));
            if (config.File == null)
                throw new ArgumentNullException(nameof(config.File));
            
            if (config.Reporter == null)
                config.Reporter = new IecXchangeReporter();

            APEnvironment.Engine.BeginSuppressUpdateLanguageModel();
            try
            {
                foreach (var objToImport in config.File.Objects)
                {
                    ImportObject(config.ProjectHandle, config.ParentObjectGuid, objToImport, config.Reporter);
                    // The reporter can ask to stop; this check after each object ends the whole
                    // import.
                    if (config.Reporter.Aborting)
                        break; 
                }
            }
            catch
            {
            }
            finally
            {
                APEnvironment.Engine.EndSuppressUpdateLanguageModel();
            }
        }

        private void ImportObject(int nProjectHandle, Guid parentObjectGuid, IIecXchangeImportObject objToImport, IIecXchangeReporter reporter)
        {
            try
            {
                // Unmarked objects are skipped together with all their children.
                if (!objToImport.MarkedForImport)
                    return;

                Guid newGuid = objToImport.Import(nProjectHandle, parentObjectGuid, reporter);
                // Guid.Empty means nothing was created, so there is no parent for the children and
                // they are skipped.
                if (newGuid == Guid.Empty)
                    return;

                var children = objToImport.Children.Where(c => c.MarkedForImport);
                foreach (var child in children)
                {
                    ImportObject(nProjectHandle, newGuid, child, reporter);
                    if (reporter.Aborting)
                        break;
                }

            }
            catch (Exception e)
            {
                // For import objects built on the base class the error names the element position
                // instead of the object name.
                string pos = objToImport.Name;
                var abstractObjToImport = objToImport as AbstractIecXchangeImportObject;
                if (abstractObjToImport != null)
                {
                    pos = AbstractIecXchangeImportObject.GetElementPos(abstractObjToImport.RootElement);
                }
                reporter.ReportError(nProjectHandle, parentObjectGuid, string.Format(Resources.ImportError_ObjectCreationFailed, pos, e.Message));
            }
        }
    }
}
