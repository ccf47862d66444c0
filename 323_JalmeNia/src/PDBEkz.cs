/*
 * Parses a fixed-width identifier of 14 characters into six text fields and compares identifiers
 * field by field. After trimming, characters 0 to 2 are skipped. The rest splits into a
 * five-character control unit, one character each for memory type and the main and sub software
 * revisions, two for the device variant and one for the version.
 */
using System;

namespace JalmeNia
{
    public class PDBEKZ : PDBEntry
    {
        #region Members

        #region Public
        #endregion Public

        #region Non-public

        String controlUnit;
        String memoryType;
        String swRevisionMainVar;
        String swRevisionSubVar;
        String deviceVariant;
        String version;
        #endregion Non-public

        #endregion  Members

        #region Constructor
        public PDBEKZ()
        {
        }
        /// <summary>
        /// For a made-up input "XYZ12345A67BC8" this gives ControlUnit "12345", MemoryType "A",
        /// SWRevisionMain "6", SWRevisionSub "7", DeviceVariant "BC" and Version "8". The length is
        /// checked after trimming, but AsString keeps the untrimmed text and, unlike
        /// PDBEntry(String), is not passed through the Corrigendum.
        /// </summary>
        public PDBEKZ(String partOfLine)
        {
            String workPart = partOfLine.Trim();

            if (workPart.Length != 14)
            {
                throw new ApplicationException("String to parse as EKZ does not have expected length of 14 char's");
            }

            controlUnit = workPart.Substring(3, 5);
            memoryType = workPart.Substring(8, 1);
            swRevisionMainVar = workPart.Substring(9, 1);
            swRevisionSubVar = workPart.Substring(10, 1);
            deviceVariant = workPart.Substring(11, 2);
            version = workPart.Substring(13, 1);

            asStringVar = partOfLine;
        }
        #endregion Constructor

        #region Functions

        /// <summary>
        /// Compares the six parsed fields rather than AsString, so surrounding whitespace and the
        /// three skipped leading characters do not affect the result. An argument of any other
        /// PDBEntry type throws an ApplicationException.
        /// </summary>
        public override bool IsIdenticalWith(PDBEntry toCompare)
        {
            if (toCompare is PDBEKZ)
            {
                PDBEKZ toCompareEKZ = (PDBEKZ)toCompare;

                if (ControlUnit.Equals(toCompareEKZ.ControlUnit) &&
                    MemoryType.Equals(toCompareEKZ.MemoryType) &&
                    SWRevisionMain.Equals(toCompareEKZ.SWRevisionMain) &&
                    SWRevisionSub.Equals(toCompareEKZ.SWRevisionSub) &&
                    DeviceVariant.Equals(toCompareEKZ.DeviceVariant) &&
                    Version.Equals(toCompareEKZ.Version))
                {
                    return true;
                }
                else return false;
            }
            else throw new ApplicationException("Wrong argument type for comparing PDBEKZ's");
        }

        #endregion Functions

        #region Properties

        /// <summary>
        /// For the example above this gives "HW=12345/ MT=A/ SWMain=6/ SWSub=7/ Var=BC/ Ver=8".
        /// </summary>
        public override String DisplayText
        {
            get
            {
                return "HW=" + ControlUnit + "/ MT=" + MemoryType + "/ SWMain=" + SWRevisionMain + "/ SWSub=" + SWRevisionSub + "/ Var=" + DeviceVariant + "/ Ver=" + Version;
            }
        }

        public String ControlUnit
        {
            get
            {
                return this.controlUnit;
            }
        }
        public String MemoryType
        {
            get
            {
                return this.memoryType;
            }
        }
        public String SWRevisionMain
        {
            get
            {
                return this.swRevisionMainVar;
            }
        }
        public String SWRevisionSub
        {
            get
            {
                return this.swRevisionSubVar;
            }
        }
        public String DeviceVariant
        {
            get
            {
                return this.deviceVariant;
            }
        }
        public String Version
        {
            get
            {
                return this.version;
            }
        }


        #endregion Properties
    }
}
