using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem.XYChart.Packet
{
    /// <summary>
    /// Enthält die Array-Beschreibung (Indexbereich) eines XYChart-views.
    /// </summary>
    [TypeGuid("{7F3282CA-C20E-4B79-A252-83CAED3B8EA2}")]
    [StorageVersion("3.5.13.0")] // Array Description einführen
    public sealed class XYChartPropertiesArrayDesc : GenericObject2, IXYChartPropertiesArrayDesc
    {
        /// <summary>
        /// Lower index bound as entered (literal); LowerBorder holds its current numeric value.
        /// </summary>
        [StorageVersion("3.5.13.0")] // Array Description einführen
        [DefaultSerialization("LowerBorderLit")]
        [DefaultDuplication(DuplicationMethod.Shallow)] // enthält das Literal des unteren Indexbereichs
        private string _lowerBorderLit = string.Empty;

        /// <summary>
        /// Upper index bound as entered (literal); UpperBorder holds its current numeric value.
        /// </summary>
        [StorageVersion("3.5.13.0")] // Array Description einführen
        [DefaultSerialization("UpperBorderLit")]
        [DefaultDuplication(DuplicationMethod.Shallow)] // enthält das Literal des oberen Indexbereichs
        private string _upperBorderLit = string.Empty;

        /// <summary>
        /// Current numeric lower bound; nothing here keeps it at or below UpperBorder.
        /// </summary>
        [StorageVersion("3.5.13.0")] // Array Description einführen
        [DefaultSerialization("LowerBorder")]
        [DefaultDuplication(DuplicationMethod.Deep)] // enthält den aktuellen Wert des unteren Indexbereichs
        private int _lowerBorder = 0;

        /// <summary>
        /// Current numeric upper bound; nothing here keeps it at or above LowerBorder.
        /// </summary>
        [StorageVersion("3.5.13.0")] // Array Description einführen
        [DefaultSerialization("UpperBorder")]
        [DefaultDuplication(DuplicationMethod.Deep)] // enthält den aktuellen Wert des oberen Indexbereichs
        private int _upperBorder = 0;

        #region IXYChartProerties Members

        /// <summary>
        /// Stores any value, including null, without checking it.
        /// </summary>
        public string LowerBorderLit
        {
            get { return _lowerBorderLit; }
            set { _lowerBorderLit = value; }
        }

        public string UpperBorderLit
        {
            get { return _upperBorderLit; }
            set { _upperBorderLit = value; }
        }

        public int LowerBorder
        {
            get { return _lowerBorder; }
            set { _lowerBorder = value; }
        }

        public int UpperBorder
        {
            get { return _upperBorder; }
            set { _upperBorder = value; }
        }

        #endregion

        /// <summary>
        /// Kopiert die Instanz (ShallowCopy)
        /// </summary>
        /// <returns>neue Kopie</returns>
        public IXYChartPropertiesArrayDesc CloneInterface()
        {
            return this.Clone() as IXYChartPropertiesArrayDesc;
        }

        /// <summary>
        /// Override von GenericObject, erzeugt  ShallowCopy.
        /// Alle Klassen, die IXYChartPropertiesArrayDesc verwenden, sind GenericObject-Klassen,
        /// sonst kommt eine MissingMethodException
        /// </summary>
        /// <returns>neue Kopie</returns>
        public override object Clone()
        {
            // The copy goes through the interface, so all four values are assigned by CopyTo.
            IXYChartPropertiesArrayDesc clone = new XYChartPropertiesArrayDesc();
            XYChartPropertiesArrayDesc.CopyTo(this, clone);
            return clone;
        }

        // Copy Sourceproperties to Destproperties
        internal static void CopyTo(IXYChartPropertiesArrayDesc source, IXYChartPropertiesArrayDesc dest)
        {
            // Does nothing if either object is null; strings are copied by reference, which is
            // harmless for immutable strings.
            if (source != null && dest != null)
            {
                dest.LowerBorderLit = source.LowerBorderLit;
                dest.UpperBorderLit = source.UpperBorderLit;
                dest.LowerBorder = source.LowerBorder;
                dest.UpperBorder = source.UpperBorder;
            }
        } // end internal static void CopyTo(IXYChartPropertiesArrayDesc source, IXYChartPropertiesArrayDesc dest)
    }
}
