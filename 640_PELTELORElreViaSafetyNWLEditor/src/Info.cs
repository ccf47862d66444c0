using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    /// <summary>
    /// Informationen einer Subnetwork-Layoutgruppe
    /// </summary>
    class SubNetworkInfo
    {
        /// <summary>
        /// The subnetwork index is fixed at construction; start, end, levels and connector ids are
        /// filled in later through the setters.
        /// </summary>
        public SubNetworkInfo(int iSubNetworkIndex)
        {
            SubnetworkIndex = iSubNetworkIndex;

            // -1 marks that no connection cell or out level has been assigned yet; YInLevel gets
            // no such marker and starts at 0.
            InBranchConnectionCell = -1;
            YOutLevel = -1;
        }

        public int StartIndex { get; set; }                 // Index einer Subnetwork-Layoutgruppe mit ihrer Details
        public int EndIndex { get; set; }                   // Area-Layout(e) die Subnetwork-Layoutgruppe
        public int InBranchConnectionCell { get; set; }     // Position des Zellen zu der Input-Branch connect wird
        public int YInLevel { get; set; }                   // Level des InConnector
        public int YOutLevel { get; set; }                  // Level des OutConnector
        public int VarIdIn { get; set; }                   // Variable der InConnector
        public int VarIdOut { get; set; }                  // Variable der OutConnector
        public long InId { get; set; }                      // Id der InConnector
        public long OutId { get; set; }                     // Id der OutConnector
        public Alignments Alignments { get { return _alignments; } }        // Ausrichtung der Subnetwork
        public Rectangle Margins { get { return _margins; } }               // Umgebung der Subnetwork
        private IFormation _formation;
        public IFormation Formation                         // Formation der Subnetwork
        {
            get { return _formation; }
            set { _formation = value; }
        }
        
        /// <summary>
        /// Alignments is created once here and only exposed through a getter, so callers change
        /// this instance in place and never replace it.
        /// </summary>
        private Alignments _alignments = new Alignments( );
        /// <summary>
        /// Margins has no setter and stays Rectangle.Empty unless this class assigns it, unlike
        /// CellSet.Margins, which callers can set.
        /// </summary>
        private Rectangle _margins = Rectangle.Empty;
        /// <summary>
        /// Null means no cell in this group has been linked to the in-branch yet; callers must
        /// check for it before use.
        /// </summary>
        private GfxCell _cellToInBranch = null;              // Zelle, in der sich das Verbindungsobjekt zum In-Branch befindet               
        public GfxCell CellConnectedToInBranch
        {
            get { return _cellToInBranch; }
            set { _cellToInBranch = value; }
        }
        private GfxCell _cellToOutBranch = null;              // Zelle, in der sich das Verbindungsobjekt zum OUT-Branch befindet         
        public GfxCell CellConnectedToOutBranch
        {
            get { return _cellToOutBranch; }
            set { _cellToOutBranch = value; }
        }

        /// <summary>
        /// Subnetwork connector InName hat Datentyp BOOLEAN
        /// </summary>
        public bool InputIsBoolean { get; set; }
        /// <summary>
        /// Subnetwork connector OutName hat Datentyp BOOLEAN
        /// </summary>
        public bool OutputIsBoolean { get; set; }
        /// <summary>
        /// Index der Subnetwork in m_subnetworkList
        /// </summary>
        public int SubnetworkIndex { get; private set; }
    }

    /// <summary>
    /// Eine Spalte des Layouts. Ein Block besteht aus einer oder mehreren aufeinander folgenden NWLConnectionCelle,
    /// die keine Branches unterstützen.
    /// </summary>
    class CellSet : IHasOnlineValue
    {
        /// <summary>
        /// StartIndex is fixed at construction; EndIndex is set afterwards, so until then it is 0.
        /// </summary>
        public CellSet(int iStartIndex, int yConnect)
        {
            StartIndex = iStartIndex;
            YConnect = yConnect;
        }
        
        public int StartIndex { get; private set; }                 // Startindex
        public int EndIndex { get; set; }                           // Endindex
        public Rectangle Margins { get; set; }                      // Umgebung
        /// <summary>
        /// All cells of the column share this y position so the in-branch and out-branch attach at
        /// one height.
        /// </summary>
        public int YConnect { get; set; }                           // gemeinsame y-Position, über die in/Out-Branch angeschlossen wird
        private NWLConnectionCell _connectionCell = null;                         // Blockverbindungsobjekt 
        public NWLConnectionCell ConnectionCell
        {
            get { return _connectionCell; }
            set { _connectionCell = value; }
        }

        /// <summary>
        /// The online value is null until a caller assigns one.
        /// </summary>
        private INWLOnlineValue _online;
        public INWLOnlineValue Online
        {
            get
            {
                return _online;
            }
            set
            {
                _online = value;
            }
        }
    }
}
