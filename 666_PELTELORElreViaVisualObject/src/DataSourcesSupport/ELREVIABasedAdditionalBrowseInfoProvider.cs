/*
 * Gathers extra browse information about one application in a project for the data sources: the
 * application name, alarm configuration descriptions with image pools and text lists, the trend
 * recording description, and task descriptions. Initialize must supply a project handle and
 * application guid first, and DeriveAdditionalBrowseInfo refuses to run until it has.
 * DeriveAdditionalBrowseInfo then creates one helper and one result set and passes them through
 * every derive step. Most steps look up a single object of a given type under the application and
 * contribute nothing when there are none or several. Descriptions stored as XML text are parsed
 * into XmlDocument instances before they go to the helper.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;

using System.Xml;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TaskConfig;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.VisualObject.DataSourcesSupport
{
    /// <summary>
    /// Implementation of IELREVIAApplicationAdditionalBrowseInfoProvider for ELREVIA 
    /// Provides additional information of data sources
    /// </summary>
    [TypeGuid("{ECF6FD83-327C-4CFB-964E-35E9E08C5B56}")]
    public class ELREVIABasedAdditionalBrowseInfoProvider : IELREVIAApplicationAdditionalBrowseInfoProvider, IAdditionalBrowseInfoProvider
    {
        /// <summary>
        /// The values -1 and Guid.Empty mark a provider that has not been initialized. Initialize
        /// rejects both, so neither can come from a successful call.
        /// </summary>
        private int _projectHandle = -1;
        private Guid _appGuid;

        public IAdditionalBrowseInfoSet DeriveAdditionalBrowseInfo()
        {
            if (-1 == _projectHandle || Guid.Empty == _appGuid)
            {
                throw new InvalidOperationException("DeriveAdditionalBrowseInfo called before initialization");
            }

            IAdditionalBrowseInfoHelper2 helper = APEnvironment.CreateAdditionalBrowseInfoHelper();
            IAdditionalBrowseInfoSet result = APEnvironment.CreateAdditionalBrowseInfoSet();

            // The application step runs first because its name feeds the alarm text list step.
            // Every step adds its entries to the same result set.
            string appName = DeriveApplication (helper, result);
            DeriveAlarmConfigInfos   (appName, helper, result);
            DeriveTrendConfigInfos(helper, result);
            DeriveTasks(helper, result);

            return result;
        }

        public void Initialize(int projectHandle, Guid appGuid)
        {
            if (projectHandle < 0)
            {
                throw new System.ArgumentOutOfRangeException("projectHandle");
            }

            if (Guid.Empty == appGuid)
            {
                throw new System.ArgumentException("appGuid");
            }

            _projectHandle = projectHandle;
            _appGuid = appGuid;
        }

        #region Task information derivation

        private void DeriveTasks (IAdditionalBrowseInfoHelper2 helper, IAdditionalBrowseInfoSet result)
		{
			Debug.Assert(helper != null, "helper != null");
			Debug.Assert(result != null, "result != null");

			// Tasks are only described when exactly one task configuration exists under the
			// application; with none, several or a null list, nothing is added. Task objects are
			// then looked up under that configuration's object guid, not under the application
			// guid.
			List<IObject> taskConfigObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(_projectHandle, typeof(ITaskConfigObject), _appGuid);

			if (taskConfigObjects != null   &&   1 == taskConfigObjects.Count)
			{
				foreach (IObject o in APEnvironment.ObjectMgrUtilities.GetAllObjects(_projectHandle, typeof(ITaskObject), taskConfigObjects[0].MetaObject.ObjectGuid))
				{
					ITaskObject taskObject = o as ITaskObject;
					// Objects that do not implement ITaskObject are skipped.
					if (taskObject != null)
					{
						ITaskDescription taskDescription = helper.CreateTaskDescription (taskObject, _projectHandle, _appGuid);
                        result.TaskDescriptions.Add(taskDescription);
					}
				}
			}
		}
        #endregion

        #region Application information derivation
        /// <summary>
        /// Returns null and adds nothing when no object exists for the guid or when its type is not
        /// an application. Otherwise the application's name is both returned and added as
        /// application info.
        /// </summary>
        private string DeriveApplication (IAdditionalBrowseInfoHelper helper, IAdditionalBrowseInfoSet result)
        {
            Debug.Assert(helper != null, "helper != null");
            Debug.Assert(result != null, "result != null");

            string applicationName = null;

            if (APEnvironment.ObjectMgr.ExistsObject(_projectHandle, _appGuid))
            {
                IMetaObjectStub appMo = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, _appGuid);
                if (typeof(IApplicationObject).IsAssignableFrom (appMo.ObjectType))
                {
                    applicationName = appMo.Name;
                    result.AdditionalBrowseInfos.Add(helper.GetApplicationInfo(new string[] {applicationName}));
                }
            }

            return applicationName;
        }
        #endregion

        #region Trend recording information derivation
        private void DeriveTrendConfigInfos(IAdditionalBrowseInfoHelper helper, IAdditionalBrowseInfoSet result)
        {
            Debug.Assert(helper != null, "helper != null");
            Debug.Assert(result != null, "result != null");

            List<IObject> trecObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(_projectHandle, typeof(ITrendRecordingManagerObject), _appGuid);

            // Only a single trend recording manager is used. A null or empty description adds
            // nothing.
            if (trecObjects != null && 1 == trecObjects.Count)
            {
                string smgrDescSource = (trecObjects[0] as ITrendRecordingManagerObject2).GetTrendRecordingDescription();
                if (!string.IsNullOrEmpty(smgrDescSource))
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, XmlDocument does not resolve external resources, such as
                    // DTDs, that the description text refers to.
                    doc.XmlResolver = null;
                    doc.Load(new StringReader(smgrDescSource));

                    result.AdditionalBrowseInfos.Add(helper.GetTrendRecordingInfo(doc));
                }
            }
        }
        #endregion

        #region Alarm configuration information derivation
        private void DeriveAlarmConfigInfos(string appName, IAdditionalBrowseInfoHelper helper, IAdditionalBrowseInfoSet result)
        {
            Debug.Assert(appName != null, "appName != null");
            Debug.Assert(helper != null, "helper != null");
            Debug.Assert(result != null, "result != null");

            List<IObject> almgrs = APEnvironment.ObjectMgrUtilities.GetAllObjects(_projectHandle, typeof(IAlarmConfigurationObject), _appGuid);

            // Alarm information is only derived when exactly one alarm configuration exists under
            // the application.
            if (almgrs != null && 1 == almgrs.Count)
            {
                IAlarmConfigurationObject2 almgr = almgrs[0] as IAlarmConfigurationObject2;
                // Only a configuration that also implements IAlarmConfigurationObject2 contributes
                // the XML description and image pools. The text list step below runs either way.
                if (almgr != null)
                {
                    string almgrDescSource = almgr.GetAlarmConfigurationDescription();
                    if (!string.IsNullOrEmpty(almgrDescSource))
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;
                        doc.Load(new StringReader(almgrDescSource));

                        result.AdditionalBrowseInfos.Add(helper.GetAlarmConfigInfo(doc));
                    }


                    ICollection<IReferencedImagePool> referencedImagePools = almgr.GetImagePoolsReferencedByDisplayOptions();
                    if (referencedImagePools != null)
                    {
                        foreach (IReferencedImagePool refImgPool in referencedImagePools)
                        {
                            // ipItems stays null when the pool reports no item collection, and
                            // that pool is skipped. An empty collection still gives an empty
                            // array, so the pool is added with no items.
                            IImagePoolItemInfo[] ipItems = null;

                            ICollection<IImagePoolItemDescription> sources = refImgPool.ImagePoolItems;
                            if (sources != null)
                            {
                                List<IImagePoolItemInfo> poolItems = new List<IImagePoolItemInfo>();
                                foreach (IImagePoolItemDescription s in
                                sources)
                                {
                                    poolItems.Add(helper.CreateImagePoolItemInfo(s.Item, refImgPool.ImagePool));
                                }

                                ipItems = poolItems.ToArray();
                            }

                            if (ipItems != null)
                            {
                                result.ImagePoolInfos.Add(helper.CreateImagePoolInfo(refImgPool.ImagePoolName, ipItems));
                            }
                        }
                    }
                }

                // Text lists are only gathered for a non-empty application name, because the text
                // list info is created for that name.
                if (appName != null && 0 < appName.Length)
                {
                    Dictionary<string, ITextListObject> textlistNameId = new Dictionary<string, ITextListObject>();

                    // Alarm groups are looked up under the alarm configuration's object guid.
                    foreach (IObject obj in APEnvironment.ObjectMgrUtilities.GetAllObjects(_projectHandle, typeof(IAlarmGroupObject), almgrs[0].MetaObject.ObjectGuid))
                    {
                        IAlarmGroupObject agrp = obj as IAlarmGroupObject;
                        if (agrp != null)
                        {
                            // A TextListNotFoundException raised while reading a group's text list
                            // skips only that group.
                            try
                            {
                                ITextListObject textlist = agrp.TextList;
                                // Several alarm groups may use the same text list. Keying by the
                                // text list's name keeps only the first object seen for each name.
                                if (textlist != null && (!textlistNameId.ContainsKey(textlist.MetaObject.Name)))
                                {
                                    textlistNameId.Add(textlist.MetaObject.Name, textlist);
                                }
                            }
                            catch (TextListNotFoundException)
                            {
                            }
                        }
                    }

                    // One info object is created for the application even when no text list was
                    // collected. It then receives each collected text list with its name.
                    IAlarmConfigTextListInfo almgrInfo = helper.CreateAlarmConfigTextListInfo(appName);
                    foreach (KeyValuePair<string, ITextListObject> kvp in textlistNameId)
                    {
                        almgrInfo.AddTextList(kvp.Value, kvp.Key);
                    }

                    result.AlarmConfigTextListInfos.Add(almgrInfo);
                }
            }
        }
        #endregion
    }
}
