/*
 * Package item that sets one option value during installation. The constructor reads a Key and a
 * Value element, wraps the Value markup as an archived OptionValue and deserializes it through the
 * environment's XML archive reader to get the stored object. CreateTarget splits the
 * backslash-separated key into a root, intermediate subkeys and a final value name, then writes
 * the value under the matching option root. For the AllUsers root it also loads, edits and saves
 * each other user's option file. The two checksums are constants that never match, and
 * RequiresElevation checks write access to those per-user files.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using PELTELOR.ElreVia.Core.Options;
using System.Text;
using System.IO;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class OptionItem : AbstractItem, IOptionItem2, PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic
    {
        internal OptionItem(XmlElement element, Package package)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            // The element may contain only Key, Value and Annotation children, and Key and Value
            // must each appear exactly once, or XmlHelper throws XmlSchemaException.
            XmlHelper.CheckAllowedElements(element, "Key", "Value", "Annotation");

            XmlElement keyElement = XmlHelper.GetRequiredSingleElement(element, "Key");
            _stOptionKey = keyElement.InnerText;

            // The Value element's inner markup becomes the body of an OptionValue archive element,
            // so the archive reader can rebuild the object it describes.
            string stOptionValueXml = OptionValue.BuildObjectXml(XmlHelper.GetRequiredSingleElement(element, "Value").InnerXml);

            MemoryStream ms = new MemoryStream();
            XmlTextWriter textwriter = new XmlTextWriter(ms, Encoding.Unicode);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(stOptionValueXml);
            // XmlDocument drops insignificant whitespace by default, so the line break that
            // BuildObjectXml puts after the opening tag does not become a node.
            // FirstChild.FirstChild is therefore the first node of the Value markup itself.
            XmlNode node = xmlDoc.FirstChild.FirstChild;
            // The added Name attribute carries "Value", which is the same name that OptionValue's
            // DefaultSerialization attribute gives its _value field.
            XmlAttribute attribute = node.OwnerDocument.CreateAttribute("Name");
            attribute.Value = "Value";
            node.Attributes.Append(attribute);
            xmlDoc.Save(textwriter);

            // The stream must be rewound after saving, or the reader would start at its end.
            ms.Position = 0;
            IArchiveReader reader = APEnvironment.CreateXmlArchiveReader();
            reader.Initialize(ms);
            object obj = reader.Load();
            // Only the deserialized payload is kept, and the OptionValue wrapper is discarded.
            _optionValue = ((OptionValue)obj).Value;
        }
        
        public override ItemKind Kind
        {
            get { return ItemKind.Option; }
        }
        
        public override string NativeKindText
        {
            get { return "Option"; }
        }
        
        public override IEnumerable<string> LocalizedKindTexts
        {
            get { return GetLocalizedKindTexts("OptionItem"); }
        }
        
        public override string GetKindText()
        {
            return Properties.Resources.OptionItem;
        }
        
		public override string GetDataText()
		{
			return _stOptionKey;
		}
		
		public string Key
		{
			get{ return _stOptionKey; }
			set { _stOptionKey = value; }
		}
		
		public object Value
		{
			get { return _optionValue; }
			set { _optionValue = value; }
		}
		
		public bool AcceptsChild(object child)
		{
			return false;
		}
		
		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		public string GetOnlineHelpUrl()
		{
			return "ELREVIA_Package_Designer.chm::/PD_Option.htm";
		}

        public override string GetDataId(IPackageInstallationContext context)
        {
            return _stOptionKey;
        }
        
        public override string GetSourceChecksum(IPackageInstallationContext context)
        {
            // The source checksum is the constant "1" and the target checksum is the constant "0",
            // so the two never compare equal.
            return "1";
        }
        
        public override string GetTargetChecksum(IPackageInstallationContext context)
        {
            return "0";        
        }

        public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            // Example: "AllUsers\Editor\Size" splits into ["AllUsers", "Editor", "Size"]. The
            // first part picks the root, the middle parts are subkeys and the last part is the
            // value name.
            string[] options = _stOptionKey.Split(new string[] { @"\" }, StringSplitOptions.None);
            string command = options[0];
            OptionRoot optionRoot;
            // "AllUsers" maps to OptionRoot.HKLM. Any other first part must exactly match an
            // OptionRoot member name, because Enum.Parse is case-sensitive here and throws
            // ArgumentException otherwise.
            if (command == "AllUsers")
                optionRoot = OptionRoot.HKLM;
            else
                optionRoot = (OptionRoot)Enum.Parse(typeof(OptionRoot), command);
            IOptionKey key = GetOptionRootKey(optionRoot);
            IOptionKey writeKey = key;

            // A key without a backslash has only a root part, so nothing is written under it.
            if (options.Length > 1)
            {
                // The loop stops before the last part and opens each intermediate subkey if
                // present or creates it if not. In the example, i runs only over "Editor", and
                // then "Size" receives the value.
                for (int i = 1; i < options.Length - 1; i++)
                {
                    if (writeKey.HasSubKey(options[i]))
                        writeKey = writeKey.OpenSubKey(options[i]);
                    else
                        writeKey = writeKey.CreateSubKey(options[i]);
                }
                writeKey[options[options.Length - 1]] = _optionValue;
            }

            // For AllUsers the same path is also written into each other user's stored options.
            // The user named by Environment.UserName is removed from the list and gets no per-user
            // write.
            if (command == "AllUsers")
            {
                List<string> userList = new List<string>();
                userList.AddRange(Common.EnumerateUsers());
                userList.Remove(Environment.UserName);
                foreach (string user in userList)
                {
                    try
                    {
                        key = GetUserOptionsRootKey(user);
                        // A user with a null or empty option file path, or with no such file,
                        // yields null and is skipped.
                        if (key == null)
                            continue;
                        writeKey = key;
                        if (options.Length > 1)
                        {
                            for (int i = 1; i < options.Length - 1; i++)
                            {
                                if (writeKey.HasSubKey(options[i]))
                                    writeKey = writeKey.OpenSubKey(options[i]);
                                else
                                    writeKey = writeKey.CreateSubKey(options[i]);
                            }
                            writeKey[options[options.Length - 1]] = _optionValue;
                            // The edited tree is saved back only after a value was written, which
                            // happens only when the key has more than one part.
                            SetUserOptionsRootKey(user, key);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure for one user does not stop the loop. The exception is logged
                        // when the context is the concrete PackageInstallationContext and is
                        // dropped otherwise.
                        PackageInstallationContext impl = context as PackageInstallationContext;
                        if (impl != null)
                            impl.ReportLogHandledItemException(GetKindText(), ex);
                    }
                }
            }
            bNeedRestart = RequiresRestart(context);
        }

        public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            // Overwriting writes the value exactly as a fresh create does.
            CreateTarget(context, out bNeedRestart);
        }

        public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            bNeedRestart = RequiresRestart(context);
        }

	    private IOptionKey GetOptionRootKey(OptionRoot root)
	    {
		    return APEnvironment.OptionStorage.GetRootKey(root);
	    }

	    /// <summary>
	    /// Loads a user's whole option tree from that user's option file, or returns null when the
	    /// path is null, empty or names no existing file. The stream is closed in finally even if
	    /// Load throws.
	    /// </summary>
	    private IOptionKey GetUserOptionsRootKey(string stUser)
        {
            string filepath = APEnvironment.Engine.GetUserOptionFilePath(stUser);
            if (filepath != null && filepath != string.Empty && LongPathFile.Exists(filepath))
            {
                AuthFileStream ms = null;
                try
                {
                    ms = new AuthFileStream(filepath, FileMode.Open);
                    return APEnvironment.OptionStorage.Load(ms);
                }
                finally
                {
                    if (ms != null)
                        ms.Close();
                }
            }
            else
            {
                return null;
            }
        }

	    /// <summary>
	    /// Writes the tree back only when the file already exists. FileMode.Create truncates the
	    /// file before Save, and the stream is flushed and closed even if Save throws.
	    /// </summary>
	    private void SetUserOptionsRootKey(string stUser, IOptionKey optionKey)
        {
            string filepath = APEnvironment.Engine.GetUserOptionFilePath(stUser);
            if (filepath != null && filepath != string.Empty && LongPathFile.Exists(filepath))
            {
                AuthFileStream ms = null;
                try
                {
                    ms = new AuthFileStream(filepath, FileMode.Create);
                    APEnvironment.OptionStorage.Save(optionKey, ms);
                }
                finally
                {
                    if (ms != null)
                    {
                        ms.Flush();
                        ms.Close();
                    }
                }
            }
        }
        
        /// <summary>
        /// Only AllUsers keys can need elevation. The method returns true at the first other user
        /// whose option file path is set and for whom Common.WriteAccess returns false.
        /// </summary>
        public override bool RequiresElevation(IPackageInstallationContext context)
        {
            string[] options = _stOptionKey.Split(new string[] { @"\" }, StringSplitOptions.None);
            string command = options[0];

            if (command == "AllUsers")
            {
                List<string> userList = new List<string>();
                userList.AddRange(Common.EnumerateUsers());
                userList.Remove(Environment.UserName);
                foreach (string user in userList)
                {
                    string filepath = APEnvironment.Engine.GetUserOptionFilePath(user);
                    if (filepath != null && !Common.WriteAccess(filepath))
                        return true;
                }
            }

            return false;
        }

        public override bool RequiresRestart(IPackageInstallationContext context)
        {
            return false;
        }
        
                
        protected override bool NeedOptionProtection(IPackageInstallationContext context)
        {
            return true;
        }

		/// <summary>
		/// Backslash-separated option path. It is also returned as the data text and the data id.
		/// </summary>
		private string _stOptionKey;
		/// <summary>
		/// Deserialized value written at the path's last part; the Value setter can replace it.
		/// </summary>
		private object _optionValue;
    }
}
