/*
 * Answers the host's help requests by forwarding them to the engineering system provider's CHM
 * help, most calls first setting the product name "PlcDesigner". For an object it looks for a
 * topic in a fixed order: a URL, then a keyword from IHasAssociatedOnlineHelpTopic, then
 * AssociatedOnlineHelpTopic attributes on its type, then an assembly-level default topic. Topic
 * URLs of the form "file.chm::/topic" are split by SplitElreviaUrl, which may redirect
 * "elrevia.chm" references to "plcdesigner.chm". The chosen culture is kept in the options through
 * OptionsHelper.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System;
using System.Globalization;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.OnlineHelp
{
    [TypeGuid("{EF0330CE-5108-4f66-BA7A-100F9D4AF87D}")]
    public class OnlineHelpService : IOnlineHelpService2, IOnlineHelpService
    {
        /// <summary>
        /// Reading returns null when no culture name is stored or the stored name is not a valid
        /// culture; setting also resets the cached root help file name.
        /// </summary>
        public CultureInfo ActiveCulture
        {
            get
            {
                return OptionsHelper.OnlineHelpCulture;
            }
            set
            {
                OptionsHelper.OnlineHelpCulture = value;
            }
        }

        /// <summary>
        /// No cultures are listed; the result is always an empty array.
        /// </summary>
        public CultureInfo[] GetAvailableCultures()
        {
            System.Collections.Generic.List<CultureInfo> list
                = new System.Collections.Generic.List<CultureInfo>();
            return list.ToArray();
        }

        /// <summary>
        /// Uses the same lookup order as ShowContextSensitiveHelp, so true with bConsiderDefault
        /// set means that method finds some association and does not throw its "no associations"
        /// ArgumentException; bConsiderDefault only decides whether the assembly-level default
        /// counts.
        /// </summary>
        public bool HasContextSensitiveHelp(object obj, bool bConsiderDefault)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");
            if (obj is IHasAssociatedOnlineHelpTopic)
            {
                IHasAssociatedOnlineHelpTopic iHasAssociatedOnlineHelpTopic = (IHasAssociatedOnlineHelpTopic)obj;
                // An object returning null for both URL and keyword still falls through to the
                // attribute checks below.
                if (iHasAssociatedOnlineHelpTopic.GetOnlineHelpUrl() != null)
                    return true;
                if (iHasAssociatedOnlineHelpTopic.GetOnlineHelpKeyword() != null)
                    return true;
            }
            if (obj.GetType().GetCustomAttributes(typeof(AssociatedOnlineHelpTopicAttribute), true).Length > 0)
                return true;
            if (bConsiderDefault)
            {
                object[] customAttributes
                    = obj.GetType().Assembly.GetCustomAttributes( typeof(AssociatedOnlineHelpDefaultTopicAttribute)
                                                                , true);
                if (customAttributes.Length > 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// ShowContents, ShowHomepage, ShowIndex and ShowSearch all behave the same here: they open
        /// the root help file from OnlineHelpCommon without a topic.
        /// </summary>
        public void ShowContents()
        {
            APEnvironment.EngineeringSystemProvider.HelpChmFiles.SetProductNameForHelp("PlcDesigner");
            APEnvironment.EngineeringSystemProvider.HelpChmFiles.ShowSimpleHelp(OnlineHelpCommon.OnlineHelpRootChm);
        }

        public void ShowContextSensitiveHelp(object obj)
        {
            APEnvironment.EngineeringSystemProvider.HelpChmFiles.SetProductNameForHelp("PlcDesigner");
            if (obj == null)
                throw new ArgumentNullException("obj");
            if (obj is IHasAssociatedOnlineHelpTopic)
            {
                IHasAssociatedOnlineHelpTopic iHasAssociatedOnlineHelpTopic = (IHasAssociatedOnlineHelpTopic)obj;
                string onlineHelpUrl = iHasAssociatedOnlineHelpTopic.GetOnlineHelpUrl();
                if (onlineHelpUrl != null)
                {
                    ShowTopic(onlineHelpUrl); //this method throws in case of an error
                    return;
                }
                string onlineHelpKeyword = iHasAssociatedOnlineHelpTopic.GetOnlineHelpKeyword();
                if (onlineHelpKeyword != null)
                {
                    ShowIndexResult(onlineHelpKeyword);
                    return;
                }
            }
            object[] customAttributes
                = obj.GetType().GetCustomAttributes(typeof(AssociatedOnlineHelpTopicAttribute), true);
            if (customAttributes.Length > 0)
            {
                // One type attribute goes to ShowTopic; several go together to ShowTopic2 with all
                // their URLs, in the order GetCustomAttributes returns them.
                if (customAttributes.Length==1)
                    ShowTopic(((AssociatedOnlineHelpTopicAttribute)customAttributes[0]).Url); //this method throws in case of an error
                else
                    ShowTopic2(Array.ConvertAll<object, string>( customAttributes
                                                               , delegate(object attr)
                                                                 {
                                                                     return ((AssociatedOnlineHelpTopicAttribute)attr).Url;
                                                                 }));
                return;
            }
            customAttributes
                = obj.GetType().Assembly.GetCustomAttributes( typeof(AssociatedOnlineHelpDefaultTopicAttribute)
                                                            , true);
            // With no type attributes, the assembly's default topic is the last resort: none
            // raises ArgumentException, and with several only the first is shown.
            if (customAttributes == null || customAttributes.Length == 0)
                throw new ArgumentException("The specified object does not have any Online Help associations.");
            else
                ShowTopic(((AssociatedOnlineHelpDefaultTopicAttribute)customAttributes[0]).Url); //this method throws in case of an error
        }

        public void ShowHomepage()
        {
            APEnvironment.EngineeringSystemProvider.HelpChmFiles.SetProductNameForHelp("PlcDesigner");
            APEnvironment.EngineeringSystemProvider.HelpChmFiles.ShowSimpleHelp(OnlineHelpCommon.OnlineHelpRootChm);
        }

        public void ShowIndex()
        {
            APEnvironment.EngineeringSystemProvider.HelpChmFiles.SetProductNameForHelp("PlcDesigner");
            APEnvironment.EngineeringSystemProvider.HelpChmFiles.ShowSimpleHelp(OnlineHelpCommon.OnlineHelpRootChm);
        }

        public void ShowIndexResult(string stKeyword)
        {
            APEnvironment.EngineeringSystemProvider.HelpChmFiles.SetProductNameForHelp("PlcDesigner");
            APEnvironment.EngineeringSystemProvider.HelpChmFiles.ShowIndexHelp(stKeyword);
        }

        public void ShowSearch()
        {
            APEnvironment.EngineeringSystemProvider.HelpChmFiles.SetProductNameForHelp("PlcDesigner");
            APEnvironment.EngineeringSystemProvider.HelpChmFiles.ShowSimpleHelp(OnlineHelpCommon.OnlineHelpRootChm);
        }

        public void ShowTopic(string stUrl)
        {
            string topic = "";
            string chmFile = "";

            string[] exts = { ".chm" };
            // Only the part before the first ".chm" is checked for a dot: "help.chm::/a.htm" gives
            // "help" and goes on, while "a.htm" or "my.help.chm::/a.htm" give "a.htm" and
            // "my.help", which contain a dot, so the default help opens instead.
            var bstm = stUrl.Split(exts, StringSplitOptions.None)[0];
            if (bstm.Contains("."))
            {
                //no valid chm file, return to default;
                APEnvironment.EngineeringSystemProvider.HelpChmFiles.ShowSimpleHelp("");
                return;
            }

            // A URL with a "::/" part opens that topic in the chosen file; a bare
            // "plcdesigner.chm" splits into one part and opens that file alone.
            if (SplitElreviaUrl(stUrl, out chmFile, out topic) > 1)
            {
                APEnvironment.EngineeringSystemProvider.HelpChmFiles.ShowSimpleTopicHelp(topic, chmFile);
            }
            else
            {
                APEnvironment.EngineeringSystemProvider.HelpChmFiles.ShowSimpleHelp(chmFile);
            }
        }

        public void ShowTopic2(string[] urls)
        {
            // chmFiles and topics are parallel arrays, and a URL without "::/" leaves its topic
            // entry null; unlike ShowTopic, there is no dot check here and no product name is set.
            string[] topics = new string[urls.Length];
            string[] chmFiles = new string[urls.Length];
            int i = 0;
            foreach (string url in urls)
                SplitElreviaUrl(url, out chmFiles[i], out topics[i++]);
            APEnvironment.EngineeringSystemProvider.HelpChmFiles.ShowSimpleTopicHelp(topics, chmFiles);
        }

        // The host's IOnlineHelpService2 passes the calling context too; the help shows the same.
        public void ShowIndexResult(string stKeyword, object context) => ShowIndexResult(stKeyword);

        public void ShowTopic(string stUrl, object context) => ShowTopic(stUrl);

        public void ShowTopic2(string[] urls, object context) => ShowTopic2(urls);

        // Splits an URL in chmFile/Topic signature into parts and returns the count of the parts.
        private int SplitElreviaUrl(string url, out string chmFile, out string topic)
        {
            chmFile = null;
            topic = null;
            
            string[] exts = { "::/" };

            // The URL is split at "::/". For example, "elrevia.chm::/x.htm" gives ["elrevia.chm",
            // "x.htm"] and returns 2.
            string[] list = url.Split(exts, StringSplitOptions.None);
            // Both lookups run whenever a topic part exists, whatever the file name, so each such
            // URL queries the help system twice.
            if (list.Length > 0)
            {
                //Check Chmfile and Topic in specified chm 
                bool blnIsTopicinSpecificChm = list.Length > 1 && APEnvironment.EngineeringSystemProvider.HelpChmFiles.CheckHelpTopicExists(list[1], list[0]);
                //Check Chmfile and Topic in PLCDesigner chm
                bool blnIsTopicinLezeChm = list.Length > 1 && APEnvironment.EngineeringSystemProvider.HelpChmFiles.CheckHelpTopicExists(list[1], "plcdesigner.chm");
                // Wenn ELREVIA chm File und Topic nicht im Elrevia chm File dann: verwende lanrovel chm (z.B. wenn aus XXX.lez im Designer debuggt wird)
                if (list[0].ToLower().StartsWith("elrevia.chm")
                    && (!blnIsTopicinSpecificChm | blnIsTopicinLezeChm)
                    )
                {
                    // With a single part both flags are false, so a bare "elrevia.chm" is always
                    // redirected; "ELREVIA.chm::/x.htm" moves to "plcdesigner.chm" when x.htm is
                    // missing from its own file or present in plcdesigner.chm, and the prefix test
                    // ignores case.
                    list[0] = "plcdesigner.chm";
                }
                chmFile = list[0];
                if (list.Length > 1)
                {
                    topic = list[1];
                }
            }

            // Extra "::/" separators give more parts: "a.chm::/b::/c" returns 3 with topic "b",
            // which ShowTopic still treats as a topic URL.
            return (list.Length);
        }
    }
}
