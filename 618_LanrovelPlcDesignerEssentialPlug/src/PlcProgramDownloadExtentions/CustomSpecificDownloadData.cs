/*
 * Supplies the vendor-specific custom tags written into an application download.
 * GetCustomDownloadTag fills the complex node in one call, in a fixed order: the license credit
 * list, then a dual-use flag when the PLC device supports it, then the web visualization page
 * block when it could be built, then the blacklisted instance paths, then the controller object
 * guid when a device is found. It then raises the plugin's event so other handlers can add tags to
 * the same node. CreateWebVisuPageBlock builds its block from the objects GetWebVisuConfigNodes
 * finds for the application.
 */
using PELTELOR.ElreVia.Core.Online;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualObject;
using Lanrovel.PlcDesigner.Essential.Contracts;

namespace Lanrovel.PlcDesigner.Essential.Plugin.PlcProgramDownloadExtentions
{
    [TypeGuid("{ED86A80A-D8BB-4E06-8A48-4C46C62D6E3E}")]
    public class CustomSpecificDownloadData : ICustomDownloadTagProvider
    {
        #region Fields
        private const UInt16 VENDOR_ID_LANROVEL = 4136;
        private static readonly UInt32 VERSION_WEBVISU_BLOCK = 0x1000000;
        private const Int32 TAG_LICENCE_POINTS = 0x10280002; //Application-LC-Credit-List Add at 2025-06-26
        private const Int32 TAG_INSTANCE_PATH = 0x10280003; //Application-InstancePath-List Add at 2025-06-26
        private const Int32 TAG_WEBVISU_URLS = 0x10280010; //Application-WebVisuUrls-List Add at 2025-06-26
        private const Int32 TAG_DUAL_USE = 0x10280020; //Application-DualUse Add at 2025-06-26
        private const Int32 TAG_CONTROLLER_GUID = 0x10280030; //Application-ControllerGuid - this is not the Device.CIA.Uid,
        //it is the object guid of the Plc-Device (Add at 2025-12-18)

        private const Byte DUAL_USE_VALUE_FALSE = 0;
        private const Byte DUAL_USE_VALUE_TRUE = 1;
        #endregion

        #region Properties
        public bool ExistingDownloadTagsRequested
        {
            get
            {
                return true;
            }
        }

        public ushort VendorSpecificTagID
        {
            get
            {
                return VENDOR_ID_LANROVEL;
            }
        }
        #endregion


        #region Methods
        /// <summary>
        /// Every tag is written in this single call, so nLastSuccessfulTagIndex is not consulted
        /// and bFinished is set to true at the end. Each tag is opened with Align40 and closed with
        /// an align call.
        /// </summary>
        public void GetCustomDownloadTag(IComplexNodeWriter complexNodeForAddingCustomTag, int nLastSuccessfulTagIndex, Guid ApplicationGuid, bool bIsOnlineChange, out bool bFinished)
        {
            //Compile Credit-Block Add at 2025-06-26
            var writerCreditCnt = complexNodeForAddingCustomTag.AddDataTag(TAG_LICENCE_POINTS, ContentAlignment.Align40);
            var creditList = APEnvironment.LanrovelEssential.LicensePointsManager.GetAppCreditList(ApplicationGuid);
            // The count goes first so the reader knows how many credit values follow. An empty
            // list writes only the count 0.
            writerCreditCnt.Write(creditList.Count);
            foreach (var credit in creditList)
            {
                writerCreditCnt.Write(credit);
            }
            writerCreditCnt.AlignWithFillByte(0);

            //Compile DualUse-Flag - Add at 2025-06-26
            IDeviceObject deviceObject = APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(ApplicationGuid);
            // The dual-use tag is written only when a PLC device is found for the application and
            // its device description declares dual-use support. The same device lookup is reused
            // below for the controller guid.
            if (deviceObject != null && APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(deviceObject).SupportOfDualUse)
            {
                var writerCreditCnt2 = complexNodeForAddingCustomTag.AddDataTag(TAG_DUAL_USE, ContentAlignment.Align40);
                // Both constants are Byte, so the flag is a single byte: 1 when the application
                // has dual-use function blocks, otherwise 0.
                writerCreditCnt2.Write(APEnvironment.LanrovelEssential.LicensePointsManager.HasDualUseFBs(ApplicationGuid) ? DUAL_USE_VALUE_TRUE : DUAL_USE_VALUE_FALSE);
                writerCreditCnt2.AlignWithFillByte(0);
            }

            //Compile Webvizu-Block Add at 2025-06-26
            var visu_pages = CreateWebVisuPageBlock(ApplicationGuid);
            // A null block means an error that CreateWebVisuPageBlock has already reported, and
            // the tag is then left out without stopping the download. A block built without error
            // always holds its header, so with no pages the tag is still written with a count of
            // 0.
            if (visu_pages != null && visu_pages.Length > 0)
            {
                var writerVisu = complexNodeForAddingCustomTag.AddDataTag(TAG_WEBVISU_URLS, ContentAlignment.Align40);
                writerVisu.Write(visu_pages);
                // The argument is the distance from the block length up to the next multiple of
                // four. For example, 13 bytes gives (4 - 1) & 3 = 3, and 16 bytes gives (4 - 0) &
                // 3 = 0.
                writerVisu.AlignWithFillByte((byte)((4 - (visu_pages.Length & 0x3)) & 0x3));
            }

            //Compile Blacklist Block Add at 2025-06-26
            string instancePaths = APEnvironment.LanrovelEssential.LicensePointsManager.GetBlacklistInstancePaths(ApplicationGuid);
            ASCIIEncoding encoding = new ASCIIEncoding();
            var byteInstancePaths = encoding.GetBytes(instancePaths);
            if (byteInstancePaths.Length == 0)
            {
                //empty string is not excepteble for DCP-Projectbuilder
                byteInstancePaths = encoding.GetBytes("<emptyBlacklist>");
            }
            // Unlike the optional tags above, this tag is always written, carrying either the
            // paths or the placeholder text.
            var writerInstancePath = complexNodeForAddingCustomTag.AddDataTag(TAG_INSTANCE_PATH, ContentAlignment.Align40);
            writerInstancePath.Write(byteInstancePaths);
            writerInstancePath.AlignWithFillByte((byte)((4 - (byteInstancePaths.Length & 0x3)) & 0x3)); // Byte align


            // Compile Controller Uid - Add at 2025-12-18
            if (deviceObject != null)
            {
                // Guid.ToByteArray always yields 16 bytes, so the alignment expression below
                // evaluates to 0.
                byte[] byteDeviceGuid = deviceObject.MetaObject.ObjectGuid.ToByteArray();
                var writerDeviceGuid = complexNodeForAddingCustomTag.AddDataTag(TAG_CONTROLLER_GUID, ContentAlignment.Align40);
                writerDeviceGuid.Write(byteDeviceGuid);
                writerDeviceGuid.AlignWithFillByte((byte)((4 - (byteDeviceGuid.Length & 0x3)) & 0x3)); // Byte align
            }

            #region pou versioning
            // The event is raised last, so any tags its handlers add follow the built-in ones in
            // the node.
            try
            {
                ((plugin)APEnvironment.LanrovelEssential).OnOnCustomSpecificDownloadData(new OnCustomSpecificDownloadDataEventArgs(complexNodeForAddingCustomTag, ApplicationGuid, bIsOnlineChange));
            }
            catch
            {
                //Errors of the event handlers are ignored, the download is continued
            }
            #endregion

            bFinished = true;
        }

        public void SetDownloadResult(ushort usResult)
        {
            // do nothing
        }

        public void SetExistingDownloadTags(BinaryWriter ExistingDownloadTags)
        {
            if (ExistingDownloadTags.BaseStream == null)
            {
                return;
            }
        }

        /// <summary>
        /// Creates a byte array containing web visualization URLs
        /// </summary>
        /// <param name="guidApplication">The guid of the application.</param>
        /// <returns>
        /// Returns a byte array containing <see cref="VERSION_WEBVISU_BLOCK"/> (32 Bit), # of <see cref="IWebVisualizationObject"/>( 32 Bit),
        /// length of system name (32 Bit), system name (zero terminated), for each webvisu object: length of url (32 Bit), url (zero terminated)
        /// <br />
        /// If an error occurs <value>null</value>.
        /// </returns>
        private byte[] CreateWebVisuPageBlock(Guid guidApplication)
        {
            // Any exception, including one from the object lookups, is shown through the message
            // service and turns into a null result.
            try
            {
                List<IWebVisualizationObject> webVisus = GetWebVisuConfigNodes(guidApplication);
                List<byte> data = new List<byte>();
                ASCIIEncoding encoding = new ASCIIEncoding();

                // BitConverter writes in the machine's byte order. The version is a 4-byte UInt32
                // and the count a 4-byte int.
                data.AddRange(BitConverter.GetBytes(VERSION_WEBVISU_BLOCK));
                data.AddRange(BitConverter.GetBytes(webVisus.Count));
                IMetaObjectStub metaObject = (IMetaObjectStub)APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidApplication);
                // Each string is stored as a 4-byte length that counts the terminating zero, then
                // its ASCII bytes, then the zero. For example, an application named "App" gives 4,
                // then 'A','p','p', then 0.
                data.AddRange(BitConverter.GetBytes(metaObject.Name.Length + 1));
                data.AddRange(encoding.GetBytes(metaObject.Name));
                data.Add(0); //zero byte terminate system name
                foreach (IWebVisualizationObject webVisu in webVisus)
                {
                    // Each page's HTM file name takes the same length-prefixed, zero-terminated
                    // form, in the order GetWebVisuConfigNodes returned the pages.
                    data.AddRange(BitConverter.GetBytes(webVisu.ViewSettings.HtmFileName.Length + 1));
                    data.AddRange(encoding.GetBytes(webVisu.ViewSettings.HtmFileName));
                    data.Add(0); //zero byte terminate file name
                }

                return data.ToArray();
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(string.Format("An error occurs in methode CustomSpecificDownloadData.CreateWebVisuPageBlock\n\nError Message:\n{0}", ex.Message));
            }
            return null;
        }

        /// <summary>
        /// Gets all webvisu objects for given application
        /// </summary>
        /// <param name="guidApplication">The guid of the application.</param>
        /// <returns>List of <see cref="IWebVisualizationObject"/> or an empty list.</returns>
        private static List<IWebVisualizationObject> GetWebVisuConfigNodes(Guid guidApplication)
        {
            // Lists every web visualization object in the primary project. It keeps only those
            // that pass the application-parent check against guidApplication and have an HTM file
            // name set.
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            List<IMetaObjectStub> allWebVisulist = APEnvironment.ObjectManagerUtilities.GetAllMetaObjectStubs(projectHandle, typeof(IWebVisualizationObject));
            List<IWebVisualizationObject> webVisuList = new List<IWebVisualizationObject>();

            foreach (IMetaObjectStub metaStub in allWebVisulist)
            {
                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, metaStub.ObjectGuid);
                // Objects that cannot be loaded for reading are skipped without error.
                if (metaObject?.Object != null)
                {
                    var webVisuObject = (IWebVisualizationObject)metaObject.Object;
                    var result = APEnvironment.LanrovelUtilities.Application.IsApplicationParent(guidApplication, metaObject);
                    // A null file name is filtered out here because CreateWebVisuPageBlock reads
                    // its Length.
                    if (result && webVisuObject.ViewSettings.HtmFileName != null)
                    {
                        webVisuList.Add(webVisuObject);
                    }
                }
            }
            return webVisuList;
        }
        #endregion
    }
}
