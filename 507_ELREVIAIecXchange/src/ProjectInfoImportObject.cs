/*
 * Writes project information from the file and content headers into the project. Import first
 * looks for an existing project information object and opens it for modification, creating a new
 * one only when none exists. It then stores title, version, company, author and description. An
 * existing object is committed and reported as replaced, while a new one is added under the
 * parent. ShouldBeCreated lets the caller decide beforehand whether the headers hold anything
 * worth importing.
 */
using System;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace ELREVIA.IecXchange
{
    internal class ProjectInfoImportObject : AbstractIecXchangeImportObject
    {
        /// <summary>
        /// Used as the object name only when a new object is added.
        /// </summary>
        public override string Name { get; protected set; } = "Project Information";
        private readonly IecXchangeContentHeader _contentHeader;
        private readonly IecXchangeFileHeader _fileHeader;
        private readonly string _documentation;
        private static readonly IObjectFactory s_objectFactory =
            APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{045B9B01-FF24-46da-BCCD-2555A26FF8AD}"));

        internal ProjectInfoImportObject(IIecXchangeImportObject parent, XElement rootElement, IecXchangeContentHeader contentHeader, IecXchangeFileHeader fileHeader)
            : base(parent, rootElement)
        {
            _contentHeader = contentHeader;
            _fileHeader = fileHeader;
            // Null when there is no Documentation element.
            _documentation = rootElement.Element(rootElement.GetDefaultNamespace() + "Documentation")?.Value;
        }

        public override IIecXchangeImportObject[] Children
        {
            get { return new IIecXchangeImportObject[0]; }
        }

        public override IecXchangeObjectType Type
        {
            get { return IecXchangeObjectType.ProjectInformation; }
        }

        protected override IObjectFactory ObjectFactory
        {
            get { return s_objectFactory; }
        }

        public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IIecXchangeReporter reporter)
        {
            bool newlyCreated = false;
            IProjectInfoObject projectInfoObject = GetProjectInfoObject(nProjectHandle);
            // newlyCreated decides later whether the object is committed in place or added as a
            // new object.
            if (projectInfoObject == null)
            {
                projectInfoObject = CreateProjectInfoObject;
                newlyCreated = true;
            }

            try
            {
                // Title is written even when the content header name is empty.
                projectInfoObject.PutValue("Title", _contentHeader.Name);
                if (!string.IsNullOrEmpty(_contentHeader.Version))
                {
                    IVersion version = APEnvironment.CreateVersionImpl();
                    // The version string is parsed into a version object before it is stored.
                    version.FromString(_contentHeader.Version);
                    projectInfoObject.PutValue("Version", version);
                }
                // Company comes from the content header's organization, falling back to the file
                // header's company name only when the organization is empty.
                if (!string.IsNullOrEmpty(_contentHeader.Organization))
                {
                    projectInfoObject.PutValue("Company", _contentHeader.Organization);
                }
                else if (!string.IsNullOrEmpty(_fileHeader.CompanyName))
                {
                    projectInfoObject.PutValue("Company", _fileHeader.CompanyName);
                }
                if (!string.IsNullOrEmpty(_contentHeader.Author))
                    projectInfoObject.PutValue("Author", _contentHeader.Author);
                if (!string.IsNullOrEmpty(_documentation))
                    projectInfoObject.PutValue("Description", _documentation);

                if (!newlyCreated)
                {
                    // Only an existing object is committed here and reported as replaced.
                    APEnvironment.ObjectMgr.SetObject(projectInfoObject.MetaObject, true, null);
                    reporter.ReportReplaced(projectInfoObject.MetaObject.ProjectHandle, projectInfoObject.MetaObject.ObjectGuid);
                }
            }
            catch
            {
            }
            finally
            {
                // Releases the object with SetObject(false) when it is still open for
                // modification, such as when a step above threw before the commit.
                if (!newlyCreated && projectInfoObject.MetaObject != null && projectInfoObject.MetaObject.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(projectInfoObject.MetaObject, false, null);
            }

            // Returns Guid.Empty when an existing object was updated, so callers get a guid only
            // for a newly added object.
            return newlyCreated ? AddObject(nProjectHandle, parentObjectGuid, Name, projectInfoObject, new IObjectProperty[0], reporter) : Guid.Empty;
        }

        /// <summary>
        /// Documentation alone does not count; at least one header field must be non-empty.
        /// </summary>
        internal bool ShouldBeCreated()
        {
            return (!string.IsNullOrEmpty(_contentHeader.Name) || !string.IsNullOrEmpty(_contentHeader.Version) ||
                    !string.IsNullOrEmpty(_contentHeader.Organization) || !string.IsNullOrEmpty(_fileHeader.CompanyName) ||
                    !string.IsNullOrEmpty(_contentHeader.Author));
        }

        /// <summary>
        /// Returns the first object whose type implements IProjectInfoObject, already opened for
        /// modification, or null when none exists.
        /// </summary>
        private IProjectInfoObject GetProjectInfoObject(int nProjectHandle)
        {
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                if (typeof(IProjectInfoObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid).ObjectType))
                    return APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guid).Object as IProjectInfoObject;
            }
            return null;
        }

        protected virtual IProjectInfoObject CreateProjectInfoObject
        {
            get { return APEnvironment.CreateProjectInfoObject(); }
        }
    }
}
