/*
 * Turns the text of an integer into a long by reading the first tokens from a scanner made by the
 * language model manager. The first overload keeps the scanner's own signed flag. The second
 * overload takes a leading minus operator itself and negates the result. Text that does not start
 * with a number token gives 0.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.DefaultHandler;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Devices;
using PELTELOR.ElreVia.Devices.DefaultHandler;
using PELTELOR.ElreVia.Devices.IecProject;
using PELTELOR.ElreVia.ProfinetIO.ControllerEditor;
using PELTELOR.ElreVia.ProfinetIO.ControllerEditor.IOMapping;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.Util;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    internal static class ParameterUtil
    {
        /// <summary>
        /// Only the first token is read. If it is a number, GetInteger fills the magnitude and the
        /// signed flag. A signed result is cast to Int32, which keeps the low 32 bits as a
        /// two's-complement value, so a magnitude of 0xFFFFFFFF comes back as -1. An unsigned
        /// result is returned as Int64 unchanged.
        /// </summary>
        public static long GetNumeric(string stvalue)
        {
            IToken token = null;
            UInt64 uli = 0;
            bool bsigned = false;
            Operator leadingOp;
            bool bNegUIntAllowed;
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stvalue, false, false, false, false);
            scanner.GetNext(out token);
            if (token.Type == TokenType.Number)
                scanner.GetInteger(token, out uli, out bsigned, out leadingOp, out bNegUIntAllowed);
            if (bsigned)
                return (Int32)uli;
            else
                return (Int64)uli;
        }

        public static long GetNumeric(string stvalue, bool bSigned)
        {
            IToken token = null;
            UInt64 uli = 0;
            bool bsigned = false;
            bool sign = false;
            Operator leadingOp;
            bool bNegUIntAllowed;
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stvalue, false, false, false, false);
            scanner.GetNext(out token);
            // The scanner gives a minus as its own operator token. It is consumed here and the
            // token after it is read as the number, so "-5" gives a magnitude of 5 and then
            // returns -5.
            if (token.Type == TokenType.Operator && scanner.GetOperator(token) == Operator.Minus)
            {
                sign = true;
                scanner.GetNext(out token);
            }
            if (token.Type == TokenType.Number)
                scanner.GetInteger(token, out uli, out bsigned, out leadingOp, out bNegUIntAllowed);
            if (sign)
                return (-(Int64)uli);
            else
                return (Int64)uli;
        }
    }
}
