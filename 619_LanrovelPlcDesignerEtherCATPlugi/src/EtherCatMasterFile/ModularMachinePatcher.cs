/*
 * Adds a single-member HotConnect element to each EtherCAT slave in a configuration XML file,
 * using consecutive addresses that start at 1001, and removes each slave's PreviousPort element.
 * Open loads the file and keeps its path. PatchMMC edits the loaded document and posts an
 * information message, and Close saves the result over the same path. PatchMMC needs Open to have
 * run first.
 */
using System;
using System.Xml;
using PELTELOR.ElreVia.Core.Messages;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCatMasterFile
{
    class ModularMachinePatcher
    {
        XmlDocument xdoc;
        private string _eniFileName;
        /// <summary>
        /// Template with the member count fixed at 1 and no group name; only $$ADDRESS$$ is filled
        /// in.
        /// </summary>
        readonly string _patter;

        public ModularMachinePatcher()
        {
            _patter = "<GroupMemberCnt>1</GroupMemberCnt>";
            _patter += "<IdentifyCmd>";
            _patter += "<Comment><![CDATA[read hot connect identity]]></Comment>";
            _patter += "<Requires>cycle</Requires>";
            _patter += "<Cmd>1</Cmd>";
            _patter += "<Adp>0</Adp>";
            _patter += "<Ado>18</Ado>";
            _patter += "<DataLength>2</DataLength>";
            _patter += "<Cnt>1</Cnt>";
            _patter += "<Retries>3</Retries>";
            _patter += "<Validate>";
            _patter += "<Data>$$ADDRESS$$</Data>";
            _patter += "<Timeout>5000</Timeout>";
            _patter += "</Validate>";
            _patter += "</IdentifyCmd>";
        }

        public void Open(string file)
        {
            _eniFileName = file; ;
            xdoc = new XmlDocument();
            xdoc.Load(_eniFileName);
        }
        public void Close()
        {
            xdoc.Save(_eniFileName);
        }

        public void PatchMMC(IMessageCategory categoryCompiler)
        {
            // The counter advances for every slave, even one that gets no HotConnect, so the nth
            // slave in document order is always validated against 1000 + n.
            int address = 1001;
            XmlNodeList slaveList = xdoc.SelectNodes("EtherCATConfig/Config/Slave");
            foreach (XmlElement slave in slaveList)
            {
                XmlElement previousPortElement = null;
                 
                var previousPort = slave["PreviousPort"];
                if (previousPort != null)
                {
                    // The element before PreviousPort becomes the insertion anchor, so the new
                    // element takes the place that PreviousPort leaves.
                    previousPortElement = previousPort.PreviousSibling as XmlElement;
                    slave.RemoveChild(previousPort);
                }
               
                if (slave != null && previousPortElement == null)
                {
                    // Fallback anchor for when there was no PreviousPort, or nothing came before
                    // it. A slave that has neither anchor gets no HotConnect.
                    previousPortElement = slave["InitCmds"];
                }

                if (previousPortElement != null)
                {
                    // Create new element
                    XmlElement element = (XmlElement)xdoc.CreateNode(XmlNodeType.Element, "HotConnect", null);
                    element.InnerXml = CreateHotConnectElement(address);

                    slave.InsertAfter(element, previousPortElement);
                }
                address++;
            }
            if (categoryCompiler != null)
            {
                string msgText = "Modular Machine Configuration: L_ETC_MMCCONTROLLER found - ENI file updated";
                PELTELOR.ElreVia.Core.SystemInstances.MessageStorage.AddMessage(categoryCompiler, APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(msgText, Severity.Information, Guid.Empty));
            }
        }

        private string CreateHotConnectElement(int address)
        {
            byte[] addressByte = BitConverter.GetBytes(address);
            // Uses the first two bytes in BitConverter order. For example, the third slave gets
            // 1003 (0x03EB), which on a little-endian host gives EB03.
            string addressString = $"{addressByte[0],2:X2}" + $"{addressByte[1],2:X2}";
            return _patter.Replace("$$ADDRESS$$", addressString);
        }
    }
}
