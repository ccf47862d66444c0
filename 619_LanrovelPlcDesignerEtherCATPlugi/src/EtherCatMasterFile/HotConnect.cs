/*
 * Rewrites an EtherCAT configuration XML file so that each slave carrying an Identification entry
 * gets a HotConnect element, and it removes each slave's PreviousPort element. Open loads the
 * document and remembers its path. Patch edits the document in memory, and Close writes it back
 * over that same path, so Open must run first. Patch walks the slaves in document order. Each
 * identified slave that has a PreviousPort starts a new group, and the unidentified slaves after
 * it are counted into that group. A group's member count is written into its text only when the
 * group is closed.
 */
using System;
using System.Xml;
using PELTELOR.ElreVia.Core.Messages;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCatMasterFile
{
    /// <summary>
    /// Adds hot connect groups to the slaves of an ENI file
    /// </summary>
    internal class HotConnect
    {
        /// <summary>
        /// Set by Open. Patch changes nothing while this is still null, but Close needs it.
        /// </summary>
        private XmlDocument _xdoc;
        private string _eniFile;
        /// <summary>
        /// Template for slaves whose identification Ado is #x0012. It issues one two-byte read at
        /// offset 18 (0x12) and checks the result against the slave's address. CreateElementSsa
        /// fills the group and address placeholders, and SetMemberCnt fills the count.
        /// </summary>
        private readonly string _patterSsa;
        /// <summary>
        /// Template for Ado #x0134. It issues a write command, then a six-byte read whose result is
        /// compared, under a mask, with a fixed prefix followed by the address.
        /// </summary>
        private readonly string _patterEDI;
        /// <summary>
        /// Template for any other Ado. It is shaped like the #x0012 template, but the read offset
        /// is taken from the slave's own Ado text through the $$ADO$$ placeholder.
        /// </summary>
        private readonly string _patternDW;

        public HotConnect()
        {
            _patterSsa = "<GroupName>$$GROUP$$</GroupName>";
            _patterSsa += "<GroupMemberCnt>$$MEMBERCNT$$</GroupMemberCnt>";
            _patterSsa += "<IdentifyCmd>";
            _patterSsa += "<Comment><![CDATA[read hot connect identity]]></Comment>";
            _patterSsa += "<Requires>cycle</Requires>";
            _patterSsa += "<Cmd>1</Cmd>";
            _patterSsa += "<Adp>0</Adp>";
            _patterSsa += "<Ado>18</Ado>";
            _patterSsa += "<DataLength>2</DataLength>";
            _patterSsa += "<Cnt>1</Cnt>";
            _patterSsa += "<Retries>3</Retries>";
            _patterSsa += "<Validate>";
            _patterSsa += "<Data>$$ADDRESS$$</Data>";
            _patterSsa += "<Timeout>5000</Timeout>";
            _patterSsa += "</Validate>";
            _patterSsa += "</IdentifyCmd>";

            _patterEDI = "<GroupName>$$GROUP$$</GroupName>";
            _patterEDI += "<GroupMemberCnt>$$MEMBERCNT$$</GroupMemberCnt>";
            _patterEDI += "<IdentifyCmd>";
            _patterEDI += "<Comment><![CDATA[request device identification]]></Comment>";
            _patterEDI += "<Requires>cycle</Requires>";
            _patterEDI += "<Cmd>2</Cmd>";
            _patterEDI += "<Adp>0</Adp>";
            _patterEDI += "<Ado>288</Ado>";
            _patterEDI += "<Data>2100</Data>";
            _patterEDI += "<Cnt>1</Cnt>";
            _patterEDI += "<Retries>3</Retries>";
            _patterEDI += "</IdentifyCmd>";
            _patterEDI += "<IdentifyCmd>";
            _patterEDI += "<Comment><![CDATA[read hot connect identity]]></Comment>";
            _patterEDI += "<Cmd>1</Cmd>";
            _patterEDI += "<Adp>0 </Adp>";
            _patterEDI += "<Ado>304</Ado>";
            _patterEDI += "<DataLength>6</DataLength>";
            _patterEDI += "<Cnt>1</Cnt>";
            _patterEDI += "<Retries>3</Retries>";
            _patterEDI += "<Validate>";
            _patterEDI += "<Data>21000000$$ADDRESS$$</Data>";
            _patterEDI += "<DataMask>2f000000ffff</DataMask>";
            _patterEDI += "<Timeout>5000</Timeout>";
            _patterEDI += "</Validate>";
            _patterEDI += "</IdentifyCmd>";

            _patternDW = "<GroupName>$$GROUP$$</GroupName>";
            _patternDW += "<GroupMemberCnt>$$MEMBERCNT$$</GroupMemberCnt>";
            _patternDW += "<IdentifyCmd>";
            _patternDW += "<Comment><![CDATA[read hot connect identity]]></Comment>";
            _patternDW += "<Requires>cycle</Requires>";
            _patternDW += "<Cmd>1</Cmd>";
            _patternDW += "<Adp>0</Adp>";
            _patternDW += "<Ado>$$ADO$$</Ado>";
            _patternDW += "<DataLength>2</DataLength>";
            _patternDW += "<Cnt>1</Cnt>";
            _patternDW += "<Retries>3</Retries>";
            _patternDW += "<Validate>";
            _patternDW += "<Data>$$ADDRESS$$</Data>";
            _patternDW += "<Timeout>5000</Timeout>";
            _patternDW += "</Validate>";
            _patternDW += "</IdentifyCmd>";
        }

        /// <summary>
        /// Open the ENI file
        /// </summary>
        /// <param name="file">Name of the file.</param>
        public void Open(string file)
        {
            _eniFile = file;
            _xdoc = new XmlDocument();
            _xdoc.Load(_eniFile);
        }

        /// <summary>
        /// Close the ENI file
        /// </summary>
         public void Close()
        {
            _xdoc.Save(_eniFile);
        }

        /// <summary>
        /// Create hot connect ssa for each slave
        /// </summary>
        public void Patch(IMessageCategory categoryCompiler)
        {
            XmlElement ssaElement = null;
            int memberCnt = 0;
            // Without a prior Open nothing is changed. The final SetMemberCnt call still runs but
            // does nothing, because the element is null.
            if (_xdoc != null)
            {
                // Document order defines group membership: an identified slave starts a group, and
                // the unidentified slaves after it join that group.
                XmlNodeList slaveList = _xdoc.SelectNodes("EtherCATConfig/Config/Slave");
                foreach (XmlElement slave in slaveList)
                {
                    XmlElement idenditication = slave["Info"]["Identification"];
                    if (idenditication == null)
                    {
                        // An unidentified slave counts toward the most recently started group.
                        // Before any group exists the count still grows, but it is overwritten
                        // with 1 when a group is created.
                        memberCnt++;
                        continue;
                    }
                    if (ssaElement != null)
                    {
                        // Closes the previous group by filling in its count. For example, with
                        // slaves A (identified), B and C (both unidentified), then D (identified),
                        // the count reaches 3 at D, so A's group gets 3. Once the placeholder has
                        // been replaced, later calls on the same element find nothing to replace.
                        SetMemberCnt(ssaElement, memberCnt);
                    }

                    XmlElement el = idenditication["Ado"];
                    XmlElement previousPort = slave["PreviousPort"];
                    if (previousPort != null)
                    {
                        // The new element is inserted right after the element that precedes
                        // PreviousPort, so it takes the place PreviousPort leaves when it is
                        // removed below. If no element precedes PreviousPort, InsertAfter with a
                        // null reference puts the new element first among the slave's children.
                        XmlElement epcNode = previousPort.PreviousSibling as XmlElement;
                        // The Value attribute must parse as a decimal integer. The same number is
                        // used as the group-name suffix and as the address that is validated.
                        int address = int.Parse(idenditication.GetAttribute("Value"));
                        if (el != null)
                        {
                            // ReSharper disable once SwitchStatementMissingSomeCases
                            switch (el.InnerText)
                            {
                                case "#x0012":
                                    {
                                        // Create new element
                                        XmlElement element = (XmlElement)_xdoc.CreateNode(XmlNodeType.Element, "HotConnect", null);
                                        element.InnerXml = CreateElementSsa(address);

                                        slave.InsertAfter(element, epcNode);
                                        ssaElement = element;
                                        memberCnt = 1;
                                    }
                                    break;

                                case "#x0134":
                                    {
                                        // Create new element
                                        XmlElement element = (XmlElement)_xdoc.CreateNode(XmlNodeType.Element, "HotConnect", null);
                                        element.InnerXml = CreateElementExplicitDevIdent(address);

                                        slave.InsertAfter(element, epcNode);
                                        ssaElement = element;
                                        memberCnt = 1;          
                                    }
                                    break;

                                // Any other Ado text, such as #x1000, is copied verbatim into the
                                // command's Ado field.
                                default:
                                {
                                        // Create new element
                                        XmlElement element = (XmlElement)_xdoc.CreateNode(XmlNodeType.Element, "HotConnect", null);
                                        element.InnerXml = CreateElementDataWord(el.InnerText, address);

                                        slave.InsertAfter(element, epcNode);
                                        ssaElement = element;
                                        memberCnt = 1;
                                    }

                                    break;
                            }
                            
                        }
                    }
                    // PreviousPort is removed from every slave that has one, identified or not,
                    // after it has served as the insertion anchor.
                    if (previousPort != null)
                    {
                        slave.RemoveChild(previousPort);
                    }
                }
            }

            // Closes the last group, which no later identified slave closed.
            SetMemberCnt(ssaElement, memberCnt);
        }

        private void SetMemberCnt(XmlElement ssaElement, int count)
        {
            // If there is no group or the count is zero, the placeholder is left as it is.
            if (ssaElement != null && count > 0)
            {
                ssaElement.InnerXml = ssaElement.InnerXml.Replace("$$MEMBERCNT$$", count.ToString());
            }
        }

        /// <summary>
        /// BitConverter returns bytes in machine byte order, and only the first two are used. On a
        /// little-endian host, address 1001 (0x03E9) gives E903, and the group is named
        /// HCGroup_1001.
        /// </summary>
        private string CreateElementSsa(int address)
        {
            byte[] addressByte = BitConverter.GetBytes(address);
            string addressString = $"{addressByte[0],2:X2}" + $"{addressByte[1],2:X2}";
            return _patterSsa.Replace("$$ADDRESS$$", addressString).Replace("$$GROUP$$", "HCGroup_" + address);
        }
        private string CreateElementExplicitDevIdent(int address)
        {
            byte[] addressByte = BitConverter.GetBytes(address);
            string addressString = $"{addressByte[0],2:X2}" + $"{addressByte[1],2:X2}";
            // The same two-byte hex string is appended after the fixed 21000000 prefix of the
            // expected data.
            return _patterEDI.Replace("$$ADDRESS$$", addressString).Replace("$$GROUP$$", "HCGroup_" + address);
        }
        private string CreateElementDataWord(string ado, int address)
        {
            byte[] addressByte = BitConverter.GetBytes(address);
            // An alignment of 02 pads to the same two characters as 2 does in the sibling methods,
            // so the output matches theirs.
            string addressString = $"{addressByte[0],2:X2}{addressByte[1],02:X2}";

            return _patternDW.Replace("$$ADDRESS$$", addressString).Replace("$$ADO$$", ado).Replace("$$GROUP$$", "HCGroup_" + address);
        }
    }
}
