// The interfaces of the visu interface extensions: the .NET interfaces of the visualization library's function blocks and
// call structures (VisuInterfaceExtensions.dll in the common folder, which 665's converter loads beside VisuGenerated.dll),
// which the generated code implements and 670's complex element calls call. No part holds them: written from their callers,
// with only the members they call.
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuInterfaceExtensions
{
    /// <summary>The function block VisuFb_AnalyzeTwoDimensionalArray: the bounds of the analyzed array.</summary>
    public interface IVisuFbAnalyzeTwoDimensionalArray
    {
        void SetLowerBoundX(int diLowerBoundX, IGlobalContext globalContext);

        void SetUpperBoundX(int diUpperBoundX, IGlobalContext globalContext);

        void SetLowerBoundY(int diLowerBoundY, IGlobalContext globalContext);

        void SetUpperBoundY(int diUpperBoundY, IGlobalContext globalContext);
    }

    /// <summary>The call structure of the two-dimensional array analyzer (its members by their IEC names).</summary>
    public interface IVisuStructTwoDimensionalArrayElementCallParam
    {
        short Get_m_icalltype();

        IVisuFbAnalyzeTwoDimensionalArray Get_m_pvisufbanalyzetwodimensionalarray();

        bool Get_m_xenablemonitoring();

        int Get_m_diyindexfrom();

        int Get_m_diyindexto();

        int Get_m_diindexx();

        int Get_m_diindexy();

        short Get_m_itype();

        void Set_m_itype(short iType);

        string Get_m_svalue();

        void Set_m_svalue(string sValue);

        float Get_m_rvalue();

        void Set_m_rvalue(float rValue);

        object Get_m_pbyvalue();

        void Set_m_pbyvalue(object pbyValue);

        void Set_m_dichecksum(int diChecksum);

        void Set_m_xtypemismatch(bool xTypeMismatch);

        void Set_m_xindexoutofbounds(bool xIndexOutOfBounds);
    }
}

namespace PELTELOR.ElreVia.VisuInterfaceExtensions.ComboBoxArray
{
    /// <summary>The call structure of the combo box: the text of the selected row (an IEC string pointer, as the text converter gives it) goes back through it.</summary>
    public interface IVisuStructElementCallParam
    {
        void Set_pstseltext(char[] pstSelText);
    }
}
