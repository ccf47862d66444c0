/*
 * Collects the file names that the web server may hand out to web visualization clients, and emits
 * them as a whitelist declaration. All collection happens in the constructor, and only when there
 * are web clients and the user management is RTS based. For each web client with a login
 * visualization, it adds the client's htm and cfg.json files, the paint buffer file, the login
 * text list and the images found by rendering that visualization offline. It then adds the default
 * files. SVG image names may have their extension rewritten according to the target's SVG support.
 * GetDeclaration turns the list into a global string-pointer array plus a protection function
 * block instance initialised with it.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.StaticElements;
using PELTELOR.ElreVia.VisualPaintCommands;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// serverside File Access Protection for Webvisu.
    /// </summary>
    internal class WebvisuFileAccessProtection
    {
        /// <summary>
        /// None keeps .svg names, All replaces every SVG extension, KeepTiny replaces it only for
        /// SVGs whose profile is Full.
        /// </summary>
        enum SVGREPLACEMENT_FLAGS { None, All, KeepTiny };

        /// <summary>
        /// Namespace prefix of the protection function block instantiated in GetDeclaration.
        /// </summary>
        private const string ELEMBASE_NAMESPACE = "VisuElems.VisuElemBase";
        private const string PAINT_BUFFER_FILE_EXT = ".pb";
        private const string SVG_FILE_EXT = ".svg";
        /// <summary>
        /// Entries containing {0} get the lowercased application name in CollectAllFiles, so
        /// "{0}.nativeelements.json" becomes "myapp.nativeelements.json" for an application named
        /// MyApp; the other entries are added as they are.
        /// </summary>
        private static readonly string[] DEFAULT_WHITELISTED_FILES = new string[] {
            "webvisu.js",
            "{0}.imagepoolcollection.csv",
            "{0}.nativeelements.json",
            "browsercontrol_ext0.js",
            "favicon.ico"
        };


        /// <summary>
        /// Insertion order is kept and becomes the element order of the generated array.
        /// </summary>
        private readonly List<string> _filesToWhitelist;
        private readonly VisualManagerObject _visuMgr;

        /// <summary>
        /// Adds one image file name, rewriting a .svg extension first when the flag asks for it.
        /// With KeepTiny, the name is rewritten only if the file reference resolves and its profile
        /// is Full. A null reference keeps the .svg name.
        /// </summary>
        private void AddImageToWhitelist(string stFileName, SVGREPLACEMENT_FLAGS svgReplacementFlag, string svgExtensionReplacement, IImagePoolItem imagePoolItem, IImagePoolObject imagePool)
        {
            if (stFileName.EndsWith(SVG_FILE_EXT) && (svgReplacementFlag != SVGREPLACEMENT_FLAGS.None))
            {
                IFileReference fr = Utilities.GetFileReferenceById(imagePoolItem.FileID, imagePool.MetaObject.ProjectHandle, imagePool.MetaObject.ObjectGuid);
                if (svgReplacementFlag == SVGREPLACEMENT_FLAGS.All || (fr != null && (APEnvironment.SVGFileInfoCache.DeriveSVGProfileType(fr) == ImagePool.SVGProfileType.Full)))
                {
                    // Cuts only "svg" and keeps the dot: with the replacement "png", "logo.svg"
                    // (length 8) becomes Substring(0, 5) = "logo." plus "png", giving "logo.png".
                    stFileName = (stFileName.Substring(0, stFileName.Length - (SVG_FILE_EXT.Length - 1)) + svgExtensionReplacement);
                }
            }
            // add file to whitelist
            if (!_filesToWhitelist.Contains(stFileName))
                _filesToWhitelist.Add(stFileName);
        }

        /// <summary>
        /// Renders the visualization offline and scans the resulting paint commands for image
        /// draws, whitelisting each image's file name. If the renderer lacks
        /// IOfflineEditorRenderer4, nothing is collected.
        /// </summary>
        private void CollectVisuImages(IVisualObject visualObject, SVGREPLACEMENT_FLAGS svgReplacementFlag, string svgExtensionReplacement)
        {
            var visuRenderer = APEnvironment.CreateOfflineRenderer();
            var offlineRend = (visuRenderer as IOfflineEditorRenderer4);
            if (offlineRend != null)
            {
                CheckElementsForLoginVisu checkElements = new CheckElementsForLoginVisu();
                string defaultLanguage;
                checkElements.GetDefaultLanguage(visualObject, out defaultLanguage);
                visuRenderer.Initialize(visualObject.MetaObject);
                // Big-endian must match the byte order passed to StaticElementsCommandBuffer
                // below; otherwise the commands would be read with the wrong byte order.
                offlineRend.ByteOrderUsed = ByteOrder.BigEndian;
                ((IOfflineEditorRenderer3)offlineRend).EditorRendererOptionalActivities = OfflineEditorRendererOptionalActivities.LoginElementsVisible |
                                     OfflineEditorRendererOptionalActivities.DigitalSetPointsVisible |
                                     OfflineEditorRendererOptionalActivities.DigitalManipElementsVisible;

                Size size = visualObject.Size;

                int offset;
                byte[] buf;
                // The bitmap is only a drawing target for Paint and is disposed straight away. The
                // commands read afterwards come from the renderer's paint buffer.
                using (Bitmap bitmap = new Bitmap(size.Width, size.Height))
                {
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        visuRenderer.Paint(g);
                    }
                }
                buf = ((IOfflineEditorRenderer3)offlineRend).GetPaintBuffer(out offset);

                var elementBuffer = new StaticElementBuffer();
                elementBuffer.AddBuffer(buf, buf.Length, offset);
                IPaintCommandBuffer commandBuffer = new StaticElementsCommandBuffer(elementBuffer, ByteOrder.BigEndian);
                ICommandReaderUtility commandReader = APEnvironment.CommandReaderUtility;
                commandReader.Initialize(commandBuffer);
                IVisualPaintCommand[] pCommand = commandReader.ReadOnlineCommands();

                var imageSearcher = APEnvironment.CreateImagePoolSearcher();
                imageSearcher.Initialize(visualObject.MetaObject.ProjectHandle, visualObject.MetaObject.ObjectGuid, false);

                foreach (var c in pCommand)
                {
                    var imageCommand = c as IDrawImageCommand;
                    if (imageCommand != null)
                    {
                        string[] split;
                        string imgId = imageCommand.GetImageID();
                        IImagePoolObject imagePool = imageSearcher.SearchForImagePool(imgId);
                        if (imagePool != null)
                        {
                            // The image pool item id is the last dotted segment of the image id,
                            // so "A.B.img1" gives "img1".
                            split = imgId.Split(new[] { '.' });
                            IImagePoolItem imagePoolItem = imagePool.GetImagePoolItemFromID(split[split.Length-1]);
                            // FileIDs without a '|' part are skipped. Otherwise the second part is
                            // used, so "x|C:\dir\Pic.SVG" yields "pic.svg".
                            split = imagePoolItem.FileID.Split(new char[] { '|' });
                            if (1 < split.Length)
                            {
                                // The name is lowercased so that the case-sensitive .svg suffix
                                // check in AddImageToWhitelist matches regardless of the stored
                                // case.
                                string stFileName = Path.GetFileName(split[1]).ToLowerInvariant();
                                AddImageToWhitelist(stFileName, svgReplacementFlag, svgExtensionReplacement, imagePoolItem, imagePool);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the visualization's path relative to the manager's context, without its last
        /// segment, so "App.Visus.Login" gives "App.Visus". It returns an empty string when the
        /// path has no dot or the algorithm does not implement IVisualObjectSearchAlgorithms3.
        /// </summary>
        private string GetVisuNamespace(IMetaObject metaObject, VisualManagerObject visuMgr)
        {
            string visuPath;
            var searchAlg = VisualizationAlgorithmFactory.CreateAlgorithm() as IVisualObjectSearchAlgorithms3;
            if (searchAlg != null)
            {
                visuPath = searchAlg.GetObjectPathWithContext(metaObject.ProjectHandle, metaObject.ObjectGuid, visuMgr.MetaObject.ProjectHandle, visuMgr.MetaObject.ParentObjectGuid);
                if (visuPath.Contains('.'))
                    return visuPath.Substring(0, visuPath.LastIndexOf('.'));
            }
            return string.Empty;
        }

        /// <summary>
        /// Clients without a login visualization add no files. The default files are added in every
        /// case, once per call.
        /// </summary>
        private void CollectAllFiles(ICollection<WebVisuClientInfo> webVisuClients, SVGREPLACEMENT_FLAGS svgReplacementFlag, string svgExtensionReplacement)
        {
            VisualizationAlgorithmHelper algHelper = new VisualizationAlgorithmHelper();
            foreach (var info in webVisuClients)
            {
                if (!string.IsNullOrEmpty(info.LoginVisu))
                {
                    _filesToWhitelist.Add(info.HtmFileName + ".htm");
                    _filesToWhitelist.Add(info.HtmFileName + ".cfg.json");

                    // Lowercased as client name plus "_" plus login visu, for example "WebClient"
                    // and "Login" give "webclient_login.pb".
                    string paintBufferFilename = (info.ClientName + "_" + info.LoginVisu + PAINT_BUFFER_FILE_EXT).ToLower();
                    if(!_filesToWhitelist.Contains(paintBufferFilename))
                        _filesToWhitelist.Add(paintBufferFilename);

                    int projectHandle;
                    Guid objectGuid;
                    // The login visualization is looked up from the manager's parent. If it is not
                    // found, the text list and the images for that client are skipped, but the
                    // htm, cfg.json and paint buffer names stay.
                    if (algHelper.FindVisualization(info.LoginVisu, _visuMgr.MetaObject.ProjectHandle, _visuMgr.MetaObject.ParentObjectGuid, out projectHandle, out objectGuid))
                    {
                        IMetaObject loginMetaObj = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
                        var visualObject = loginMetaObj.Object as IVisualObject;
                        var namespaceValue = GetVisuNamespace(loginMetaObj, _visuMgr).ToLower();
                        _filesToWhitelist.Add(VisuDownloadBase.GetLoginVisuTextListName(loginMetaObj.Name, namespaceValue));
                        CollectVisuImages(visualObject, svgReplacementFlag, svgExtensionReplacement);
                    }
                }
            }
            foreach (string stDefFile in DEFAULT_WHITELISTED_FILES)
            {
                string stFile = string.Format(stDefFile, _visuMgr.ApplicationName.ToLower());
                _filesToWhitelist.Add(stFile);
            }
        }

        /// <summary>
        /// Decision table: full plus native SVG support gives None with an empty extension; native
        /// without full gives KeepTiny; no native support gives All. Both replacing cases return
        /// the target's replacement extension.
        /// </summary>
        private SVGREPLACEMENT_FLAGS GetSVGSupport(out string Extension)
        {
            Extension = string.Empty;
            var svgSupport = new TargetVisualizationImageFormats(_visuMgr.MetaObject);
            if (svgSupport.FullSVGSupport && svgSupport.NativeSVGSupport)
            {   //Offline render as SVG
                return SVGREPLACEMENT_FLAGS.None;
            }

            Extension = svgSupport.SVGReplacementExtension;
            if (!svgSupport.FullSVGSupport && svgSupport.NativeSVGSupport)
            {
                return SVGREPLACEMENT_FLAGS.KeepTiny;
            }

            return SVGREPLACEMENT_FLAGS.All;
        }

        /// <summary>
        /// When there are no web clients, or the user management is not an RTS-based
        /// IVisuUserManagement4, the list stays empty and HasDeclaration returns false.
        /// </summary>
        public WebvisuFileAccessProtection(VisualManagerObject visuMgr, IVisuUserManagement visuUserMgmt, ClientsCollection clients)
        {
            _filesToWhitelist = new List<string>();
            _visuMgr = visuMgr;
            ICollection<TargetVisuClientInfo> targetVisus = clients.GetTargetVisus();
            ICollection<WebVisuClientInfo> webVisus = clients.GetWebVisus();
            if (webVisus.Count == 0)
                return;
            IVisuUserManagement4 userMgmt4 = visuUserMgmt as IVisuUserManagement4;
            if (userMgmt4 != null && userMgmt4.RtsBased)
            {
                string svgExtensionReplacement = string.Empty;
                var svgReplacementFlag = SVGREPLACEMENT_FLAGS.None;
                // Without target visualization clients, SVG names are never rewritten.
                if (0 < targetVisus.Count)
                    svgReplacementFlag = GetSVGSupport(out svgExtensionReplacement);
                CollectAllFiles(webVisus, svgReplacementFlag, svgExtensionReplacement);
            }
        }

        public bool HasDeclaration()
        {
            return 0 < _filesToWhitelist.Count;
        }

        /// <summary>
        /// Nothing is emitted for an empty list, which would otherwise produce the bounds
        /// ARRAY[0..-1]. For the files "a.htm" and "b.pb", the type becomes ARRAY[0..1] OF POINTER
        /// TO STRING and the initialiser becomes [ADR('a.htm'),ADR('b.pb')].
        /// </summary>
        public void GetDeclaration(DeclarationHelper dhOtherVars)
        {
            if (_filesToWhitelist.Count == 0)
                return;
            
            StringBuilder filesArr = new StringBuilder();
            filesArr.Append("[");           
            for (int i = 0; i < _filesToWhitelist.Count; i++)
            {
                filesArr.AppendFormat("ADR('{0}')", _filesToWhitelist[i]);
                if (i + 1 != _filesToWhitelist.Count)
                    filesArr.Append(",");
            }
            filesArr.Append("]");
            dhOtherVars.AddVariable(Operator.Dummy, string.Format("ARRAY[0..{0}] OF POINTER TO STRING", _filesToWhitelist.Count - 1), "g_WebServerProtectionWhitelistArr", filesArr.ToString());
            // The function block instance receives the array's address and its element count,
            // which must equal the array length declared above.
            dhOtherVars.AddVariable(Operator.Dummy, string.Format("{0}.Visu_FbWebServerFileProtection(pArrFilesTemp:=ADR(g_WebServerProtectionWhitelistArr),iArrSzTemp:={1})", ELEMBASE_NAMESPACE, _filesToWhitelist.Count), "g_WebServerProtectionInstance");
        }

    }
}
