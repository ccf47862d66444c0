/*
 * Records which alarm group template an alarm configuration refers to: the template's name and
 * GUID, the library title and company when the template lives in a library, and an integer id.
 * Constructors fill these values from a metadata stub or from explicit values, and some draw the
 * id from the alarm configuration. GetAlarmGroupTemplate turns the stored reference back into a
 * live object. It first picks a library project through FindProject when library data is present,
 * then reads the object by GUID, and falls back to FindAlarmGroupTemplateByName when that GUID is
 * absent from the chosen project.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Reader;
using PELTELOR.ElreVia.Core.Undo;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.AlarmConfigurationObjects.Utilities;
using System.ComponentModel.Design;
using PELTELOR.ElreVia.Core.Tracing;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [TypeGuid("{D40046C1-C094-4E37-8C98-C18FBCA21EE3}")]
    [StorageVersion("4.5.0.0")]
    public class AlarmGroupTemplateDefinition : GenericObject2, IEquatable<AlarmGroupTemplateDefinition>
    {
        /// <summary>
        /// Both GUID and name are kept, so the template can still be found by name when its GUID is
        /// not present in the target project.
        /// </summary>
        [DefaultSerialization("AlarmGroupTemplateReference")]
        [StorageVersion("4.5.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private readonly NameGuidReference _alarmgroupTemplate;

        /// <summary>
        /// Empty for templates from non-library projects; GetAlarmGroupTemplate treats the data as
        /// library data only when both company and title are non-empty.
        /// </summary>
        [DefaultSerialization("AlarmGroupTemplateCompany")]
        [StorageVersion("4.5.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private readonly string _libCompany;

        [DefaultSerialization("AlarmGroupTemplateTitle")]
        [StorageVersion("4.5.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private readonly string _libTitle;

        /// <summary>
        /// Stays 0 when a constructor receives no alarm configuration or uses the internal
        /// overload.
        /// </summary>
        [DefaultSerialization("UniqueId")]
        [StorageVersion("4.5.0.0")]
        [StorageDefaultValue(0)]
        [DefaultDuplication(DuplicationMethod.Deep)]
        protected int _uniqueId;



        public AlarmGroupTemplateDefinition()
        {

        }


        /// <summary>
        /// The owning project decides whether library title and company are recorded. With a null
        /// stub no field is set, and with a null configuration the id stays 0.
        /// </summary>
        public AlarmGroupTemplateDefinition(IMetaObjectStub alarmGroupTemplate, IAlarmConfigurationObject alarmConfig)
        {
            if (alarmGroupTemplate != null)
            {
                _alarmgroupTemplate = new NameGuidReference(alarmGroupTemplate.ObjectGuid, alarmGroupTemplate.Name);

                // LibraryInformations ermitteln
                IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(alarmGroupTemplate.ProjectHandle);
                if (project.Library)
                {
                    ILibraryLoader3 loader = (ILibraryLoader3)APEnvironment.LibraryLoader;
                    string company, version, title;
                    // Splits the library project's id into title, version and company; the version
                    // is dropped, so definitions from different versions of one library look
                    // identical.
                    loader.ParseDisplayName(project.Id, out title, out version, out company);
                    _libCompany = company;
                    _libTitle = title;
                }
                else
                {
                    _libCompany = String.Empty;
                    _libTitle = String.Empty;
                }

                if (alarmConfig != null)
                {
                    // Each construction through this overload advances the configuration's id
                    // counter via AlarmCommon.
                    _uniqueId = (int)(AlarmCommon.GetNextIdWithOverflowCheck(alarmConfig));
                }
            }

        }

        /// <summary>
        /// Uses the same library lookup as the constructor above, but takes the id from the caller,
        /// and assigns it only when the stub is non-null.
        /// </summary>
        public AlarmGroupTemplateDefinition(IMetaObjectStub alarmGroupTemplate, int uniqueId)
        {
            if (alarmGroupTemplate != null)
            {
                _alarmgroupTemplate = new NameGuidReference(alarmGroupTemplate.ObjectGuid, alarmGroupTemplate.Name);

                // LibraryInformations ermitteln
                IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(alarmGroupTemplate.ProjectHandle);
                if (project.Library)
                {
                    ILibraryLoader3 loader = (ILibraryLoader3)APEnvironment.LibraryLoader;
                    string company, version, title;
                    loader.ParseDisplayName(project.Id, out title, out version, out company);
                    _libCompany = company;
                    _libTitle = title;
                }
                else
                {
                    _libCompany = String.Empty;
                    _libTitle = String.Empty;
                }

                _uniqueId = uniqueId;
            }
        }

        /// <summary>
        /// Stores library company and title exactly as given, with no check against loaded
        /// projects.
        /// </summary>
        public AlarmGroupTemplateDefinition(string stName, Guid gdObjectGuid, string stLibCompany, string stLibTitle, IAlarmConfigurationObject alarmConfig)
        {
            _alarmgroupTemplate = new NameGuidReference(gdObjectGuid, stName);
            _libCompany = stLibCompany;
            _libTitle = stLibTitle;


            if (alarmConfig != null)
            {
                _uniqueId = (int)(AlarmCommon.GetNextIdWithOverflowCheck(alarmConfig));
            }
        }

        /// <summary>
        /// Leaves the unique id at its default of 0.
        /// </summary>
        internal AlarmGroupTemplateDefinition(string stName, Guid gdGuid, string stLibCompany, string stLibTitle)
        {
            _alarmgroupTemplate = new NameGuidReference(gdGuid, stName);
            _libCompany = stLibCompany;
            _libTitle = stLibTitle;
        }

        /// <summary>
        /// projectHandle is the search project for non-library templates. Together with objectGuid,
        /// it also scopes the name fallback, even when a library project was selected.
        /// </summary>
        public IAlarmGroupTemplateObject GetAlarmGroupTemplate(int projectHandle, Guid objectGuid)
        {
            int nProjectHandle = projectHandle;
            IAlarmGroupTemplateObject returnObject = null;

            if (_alarmgroupTemplate != null)
            {
                string name = _alarmgroupTemplate.Name;
                if (!String.IsNullOrEmpty(_libTitle) && !String.IsNullOrEmpty(_libCompany))
                {
                    bool projectFound;
                    // For a library template, the library project's handle replaces the caller's
                    // handle; if no matching library is loaded, the result is null.
                    FindProject(out nProjectHandle, out projectFound);
                    if (projectFound == false)
                        return returnObject;
                }

                // Guards both the GUID lookup and the name fallback against a handle that no
                // longer refers to an open project.
                if (!APEnvironment.ObjectMgr.ExistsProject(nProjectHandle))
                    return returnObject;

                if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, _alarmgroupTemplate.Guid))
                {
                    returnObject = (IAlarmGroupTemplateObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, _alarmgroupTemplate.Guid).Object;
                }
                else
                {
                    // Searches by the stored name within nProjectHandle when the stored GUID is
                    // not found there.
                    returnObject = FindAlarmGroupTemplateByName(projectHandle, objectGuid, name, nProjectHandle);
                }
            }

            return returnObject;
        }



        /// <summary>
        /// Matches library projects by title and company, ignoring case and version. If libraries A
        /// and B both match and only B holds the template GUID, the loop stops at B. If neither
        /// holds it, the last match's handle is kept and projectFound is still true.
        /// </summary>
        private void FindProject(out int nProjectHandle, out bool projectFound)
        {
            nProjectHandle = 0;
            projectFound = false;

            IProject[] projects = APEnvironment.Engine.Projects.Projects;
            foreach (IProject project in projects)
            {
                if (project.Library)
                {
                    string name, version, company;
                    ILibraryLoader3 loader = (ILibraryLoader3)APEnvironment.LibraryLoader;
                    loader.ParseDisplayName(project.Id, out name, out version, out company);

                    if (string.Compare(name, _libTitle, true) == 0
                        && string.Compare(company, _libCompany, true) == 0)
                    {
                        projectFound = true;
                        nProjectHandle = project.Handle;
                        if (APEnvironment.ObjectMgr.ExistsObject(project.Handle, _alarmgroupTemplate.Guid))
                        {
                            break;
                        }
                    }
                }

            }
        }


        public string AlarmGroupTemplateName
        {
            get { return _alarmgroupTemplate.Name; }
        }

        public int UniqueId
        {
            get { return _uniqueId; }
            set
            {
                _uniqueId = value;
            }
        }

        /// <summary>
        /// Collects the candidate stubs visible from projectHandle and objectGuid. It returns the
        /// first one whose project is searchedProjectHandle and whose name matches, ignoring case,
        /// or null when none match.
        /// </summary>
        private IAlarmGroupTemplateObject FindAlarmGroupTemplateByName(int projectHandle, Guid objectGuid, string stAlarmGroupTemplateName, int searchedProjectHandle)
        {
            IAlarmGroupTemplateObject alarmGroupTemp = null;

            AlarmGroupTemplateCollector collector = new AlarmGroupTemplateCollector();
            List<IMetaObjectStub> list = new List<IMetaObjectStub>(collector.GetAllAlarmGroupTemplateObject(projectHandle, objectGuid));

            foreach (IMetaObjectStub alarmGroupTempVar in list)
            {
                if (alarmGroupTempVar.ProjectHandle == searchedProjectHandle
                    && string.Compare(alarmGroupTempVar.Name, stAlarmGroupTemplateName, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return (IAlarmGroupTemplateObject)APEnvironment.ObjectMgr.GetObjectToRead(alarmGroupTempVar.ProjectHandle, alarmGroupTempVar.ObjectGuid).Object;
                }
            }

            return alarmGroupTemp;
        }

        public Guid AlarmGroupTemplateGuid
        {
            get { return _alarmgroupTemplate.Guid; }
        }

        public string AlarmGroupTemplateLibCompany
        {
            get { return _libCompany; }
        }

        public string AlarmGroupTemplateLibTitle
        {
            get { return _libTitle; }
        }
        /// <summary>
        /// Compares title, company, name and GUID with case-sensitive ordinal equality, unlike the
        /// case-insensitive lookups above. The unique id is ignored, so definitions with different
        /// ids can still be equal.
        /// </summary>
        public bool Equals(AlarmGroupTemplateDefinition other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (_libTitle != other._libTitle) return false;
            if (_libCompany != other._libCompany) return false;
            if (_alarmgroupTemplate.Name != other._alarmgroupTemplate.Name) return false;
            if (_alarmgroupTemplate.Guid != other._alarmgroupTemplate.Guid) return false;
            return true;
        }
    }
}
