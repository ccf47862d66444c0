using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ErrorTexts.Contracts.Services;
using Soltano.ErrorCodes;

namespace Lanrovel.Implementations.ErrorTexts
{
    /// <summary>
    /// Names an error by its class and code: the error classes are those of the extended SOLTANO
    /// error codes (<see cref="LanrovelExtErrorClass"/>), and a code is named by the constant that
    /// the error code tables of its class hold for it. Windows errors take the system's message.
    /// </summary>
    [Component]
    internal class ErrorTextManager : IErrorTextManager
    {
        /// <summary>OPC server errors are a class of their own, the next bit after the SOLTANO classes.</summary>
        private const uint OpcErrorClass = 0x00008000;

        /// <summary>The code that OPC channels report for a value of bad quality.</summary>
        private const uint OpcBadQuality = 1;

        /// <summary>The error code tables of each error class, searched in this order.</summary>
        private static readonly Dictionary<uint, Type[]> codeTables = new Dictionary<uint, Type[]>
        {
            { (uint)LanrovelExtErrorClass.DS301, new[] { typeof(EplErr) } },
            { (uint)LanrovelExtErrorClass.Epl, new[] { typeof(EplErr) } },
            { (uint)LanrovelExtErrorClass.Gci, new[] { typeof(GciErr) } },
            { (uint)LanrovelExtErrorClass.Device, new[] { typeof(GciErr) } },
            { (uint)LanrovelExtErrorClass.Soltano, new[] { typeof(SoltanoErrDrv), typeof(SoltanoErrSrv) } },
        };

        public uint ErrorClassOpc
        {
            get { return OpcErrorClass; }
        }

        public uint ErrorClassDevice
        {
            get { return (uint)LanrovelExtErrorClass.Device; }
        }

        public object GetErrorObject(uint errorClass, uint errorCode)
        {
            return GetErrorText(errorClass, errorCode);
        }

        /// <summary>
        /// The error's name with its class and code, e.g. "EplGenErr (0x4 / 0x8000000)"; an error
        /// that no table names reads "Unknown error" with its class and code.
        /// </summary>
        public string GetErrorText(uint errorClass, uint errorCode)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} (0x{1:X} / 0x{2:X})", GetName(errorClass, errorCode) ?? "Unknown error", errorClass, errorCode);
        }

        private static string GetName(uint errorClass, uint errorCode)
        {
            if (errorClass == (uint)LanrovelExtErrorClass.Win)
            {
                return new Win32Exception(unchecked((int)errorCode)).Message;
            }
            if (errorClass == OpcErrorClass)
            {
                return errorCode == OpcBadQuality ? "Bad quality" : null;
            }

            Type[] tables;
            if (!codeTables.TryGetValue(errorClass, out tables))
            {
                return null;
            }
            // Masks share values with codes; only the codes name an error.
            return tables
                .SelectMany(table => table.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
                .Where(field => field.IsLiteral && field.FieldType == typeof(uint) && !field.Name.StartsWith("ErrMask", StringComparison.Ordinal))
                .Where(field => (uint)field.GetRawConstantValue() == errorCode)
                .Select(field => field.Name)
                .FirstOrDefault();
        }
    }
}
