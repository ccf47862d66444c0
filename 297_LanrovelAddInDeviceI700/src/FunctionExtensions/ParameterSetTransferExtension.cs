/*
 * Adapts parameter lists for i700 devices with one or two axes when a parameter file is imported
 * or exported for one selected axis. Axis-specific objects are recognized by four index ranges,
 * each with a base block for the first axis and a copy shifted by a fixed offset for the second.
 * On import, keys of the chosen axis are kept or moved between the blocks and keys of the other
 * axis are dropped. On export for a double-axis device, second-axis values can be remapped to the
 * base block for .gdc files. Axis 0 leaves both lists untouched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lanrovel.AddIn.DeviceI700Base;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterFileManager.Contracts.FunctionExtensions;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.Engineering;


namespace Lanrovel.AddIn.DeviceI700.FunctionExtensions
{
    class ParameterSetTransferExtension : IParameterFileExtension
    {
        /// <summary>
        /// Each entry is (min, max, offset) for the first-axis block, and the second-axis block
        /// runs from min+offset to max+offset. So the first entry covers 5632–5647 and 5648–5663,
        /// and the third covers 10240–12287 and 12288–14335; the loops below stop at the first
        /// range that matches.
        /// </summary>
        private readonly List<AxisObjectRange> axisRanges = new List<AxisObjectRange>
        {
            new AxisObjectRange(5632, 5647, 16),
            new AxisObjectRange(6656, 6671, 16),
            new AxisObjectRange(10240, 12287, 2048),
            new AxisObjectRange(24576, 26623, 2048)
        };

        private I700EncodedTypeEquator isI700EncodedType = new I700EncodedTypeEquator();

        /// <summary>
        /// Answers three membership questions for one range: is a number in either block, is it in
        /// the block of a given axis, and how far is it from the base block.
        /// </summary>
        private class AxisObjectRange
        {
            public AxisObjectRange(int min, int max, int offset)
            {
                this.Min = min;
                this.Max = max;
                this.Offset = offset;
            }

            private int Min { get; set; }

            private int Max { get; set; }

            public int Offset { get; private set; }

            /// <summary>
            /// True when the number lies in the base block or in the block shifted by one offset;
            /// blocks further up are not recognized.
            /// </summary>
            public bool IsAxisObject(int number)
            {
                return (number >= this.Min && number <= this.Max) || (number >= this.Min + this.Offset && number <= this.Max + this.Offset);
            }

            /// <summary>
            /// Axis n tests the block shifted by (n-1) offsets, so 5650 matches axis 2 but not axis
            /// 1.
            /// </summary>
            public bool IsAxisObject(int number, int axis)
            {
                return number >= this.Min + ((axis - 1) * this.Offset) && number <= this.Max + ((axis - 1) * this.Offset);
            }

            /// <summary>
            /// Returns the amount to subtract to reach the base block: 0 inside the base block,
            /// Offset inside the second block, and also 0 for numbers in neither.
            /// </summary>
            public int GetOffset(int number)
            {
                if (number >= this.Min && number <= this.Max)
                {
                    return 0;
                }
                else if (number >= this.Min + this.Offset && number <= this.Max + this.Offset)
                {
                    return this.Offset;
                }
                return 0;
            }
        }

        /// <summary>
        /// Zuweisung vom Kontext des aktuellen Gerätes
        /// </summary>
        public object Context
        {
            get;
            set;
        }

        /// <summary>
        /// Gerätetyp für welchen das AddIn gültig ist.
        /// </summary>
        public AxesDeviceType DeviceType
        {
            get
            {
                // Throws ArgumentException when the i700 check rejects Context; otherwise a
                // double-axis device reports MultipleAxesDevice and any other device
                // SingleAxisDevice.
                if (!this.isI700EncodedType.IsI700(this.Context))
                    throw new ArgumentException("Context of i700 function extension is wrong.");

                if (this.isI700EncodedType.IsDoubleAxis(this.Context))
                    return AxesDeviceType.MultipleAxesDevice;
                else
                    return AxesDeviceType.SingleAxisDevice;
            }
        }

        public bool SupportsPrivalixFileFormat { get { return true; } }

        /// <summary>
        /// Importierte Parameter werden vor dem Schreiben nochmals aufbereitet. IndexOffset der Achsparameter müssen hier entfernt werden 
        /// und die Parameterwerte den angewählten Achsen zugeordnet werden.
        /// </summary>
        /// <param name="axis">Auswahl der anzuwendenden Achse<para/>0 = Beide</param>
        /// <param name="parameterValues">Dictionary welches als Key den Parameterpath und als Value den zu schreibenden Parameter enthält.</param>
        /// <returns>Dictionary welches als Key den Parameterpath und als Value den zu schreibenden Parameter enthält.</returns>
        public Dictionary<ParameterId, object> GetImportParameterList(int axis, Dictionary<ParameterId, object> parameterValues)
        {
            // Import beider Achsen
            if (axis == 0)
                return parameterValues;

            // Only an IDevice context is filtered; anything else gets the same input dictionary
            // back, as with axis 0.
            if(!(this.Context is IDevice))
                return parameterValues;

            Dictionary<ParameterId, object> filteredParameterValues = new Dictionary<ParameterId, object>();
           
            // Single-axis device: keys of the selected axis are kept, or shifted down into the
            // base block for axis 2. Keys of the other axis are dropped, and keys outside every
            // range pass through unchanged.
            if (!this.isI700EncodedType.IsDoubleAxis(this.Context))
            {
                foreach (KeyValuePair<ParameterId, object> parameterValue in parameterValues)
                {
                    // Keys that are not IndexId are left out of the result rather than passed
                    // through.
                    IndexId parameterIndex = parameterValue.Key as IndexId;
                    if (parameterIndex == null)
                        continue;

                    bool found = false;
                    foreach (var axisRange in this.axisRanges)
                    {
                        if (axisRange.IsAxisObject(parameterIndex.Index))
                        {
                            if (axisRange.IsAxisObject(parameterIndex.Index, axis))
                            {
                                // Example: with axis 2, index 5650 lies in the second block of the
                                // first range and is stored as 5634 with the same subindex. With
                                // axis 1 it fails the axis test, is still marked found, and so is
                                // dropped.
                                if (axis == 2)
                                {
                                    // In axis B index reduze to axis range axis
                                    IndexId reducedParameterIndex = new IndexId(parameterIndex.Index - axisRange.Offset, parameterIndex.SubIndex);
                                    filteredParameterValues.Add(reducedParameterIndex, parameterValue.Value);
                                }
                                else if (axis == 1)
                                    filteredParameterValues.Add(parameterIndex, parameterValue.Value);
                            }

                            // Marking found for any range hit, even one for the other axis, is
                            // what keeps that key out of the fallback below.
                            found = true;

                            break;
                        }
                    }

                    if (found == false)
                        filteredParameterValues.Add(parameterIndex, parameterValue.Value);
                }
            }
            else
            {
                // f2d datei hat index reduziert auf den bereich für ac B 
                // extended info hat index originale für ac A
                foreach (KeyValuePair<ParameterId, object> parameterValue in parameterValues)
                {
                    IndexId parameterIndex = parameterValue.Key as IndexId;
                    if (parameterIndex == null)
                        continue;

                    // Double-axis device: every key found in a range is kept, and for axis 2 it is
                    // moved up by that range's offset. Keys in no range are dropped, unlike the
                    // single-axis branch. With axis 2, 5634 becomes 5650, and a key already at
                    // 5650 becomes 5666.
                    foreach (var axisRange in this.axisRanges)
                    {
                        if (axisRange.IsAxisObject(parameterIndex.Index))
                        {
                            if (axis == 2)
                            {
                                // aufbereitete addresse der achs parameter für dra8 ac B                                
                                IndexId reducedParameterIndex = new IndexId(parameterIndex.Index + axisRange.Offset, parameterIndex.SubIndex);
                                filteredParameterValues.Add(reducedParameterIndex, parameterValue.Value);

                                break;
                            }
                            else if (axis == 1)
                            {
                                filteredParameterValues.Add(parameterIndex, parameterValue.Value);
                                break;
                            }
                            else
                                break;
                        }
                    }
                }
            }

            return filteredParameterValues;
        }
        /// <summary>
        /// Vor dem Schreiben der Parameter erfolgt eine Aufbereitung der Achsparameter bezogen auf den auszuwählenden Achsparameterblock.
        /// </summary>
        /// <param name="axis">Auswahl der anzuwendenden Achse<para/>0 = Beide</param>
        /// <param name="parameterValues">Liste der zu exportierenden Parameterwerte.</param>
        /// <returns>Liste der aufbereiteten Parameterwerte.</returns>
        public IEnumerable<IParameterValue> GetExportParameterList(int axis, IEnumerable<IParameterValue> parameterValues, FileInfo file)
        {
            // verlade beide achsen
            if (axis == 0)
                return parameterValues;

            // Export only reworks lists for double-axis devices; for a single-axis device the
            // input comes back unchanged.
            if (!this.isI700EncodedType.IsDoubleAxis(this.Context))
                return parameterValues;

            IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
            IDevice device = this.Context as IDevice;
            if(device == null)
                return parameterValues;

            List<IParameterValue> filteredParameterValues = new List<IParameterValue>();

            foreach (IParameterValue parameterValue in parameterValues)
            {
                // Values whose parameter is not an IIndexParameter are dropped from the result.
                IIndexParameter indexParameter = parameterValue.Parameter as IIndexParameter;
                if (indexParameter == null)
                    continue;

                bool found = false;
                foreach (var axisRange in this.axisRanges)
                {
                    if (axisRange.IsAxisObject(indexParameter.Index))
                    {
                        if (axisRange.IsAxisObject(indexParameter.Index, axis))
                        {
                            if (axis == 2)
                            {
                                // The extension test is case-insensitive through ToLower, and file
                                // must not be null once an axis-2 value reaches this line. For
                                // .gdc, a value at 5650 is rebuilt from the parameter at 5650 - 16
                                // = 5634 with the same Value and DeviceValue; other formats keep
                                // the second-axis index.
                                if (file.Extension.ToLower().Equals(".gdc"))
                                {
                                    var parameter = parameterManager.GetParameter(device, new IndexId(indexParameter.Index - axisRange.GetOffset(indexParameter.Index), indexParameter.SubIndex));
                                    var reducedParameterValue = parameterManager.CreateParameterValue(parameter, parameterValue.Value, parameterValue.DeviceValue);
                                    filteredParameterValues.Add(reducedParameterValue);
                                }
                                else
                                {
                                    filteredParameterValues.Add(parameterValue);
                                }
                            }
                            else if (axis == 1)
                                filteredParameterValues.Add(parameterValue);
                        }

                        // As on import, a hit for the other axis marks found and drops the value,
                        // while values outside all ranges are kept.
                        found = true;
                        break;
                    }
                }

                if (found == false)
                {
                    filteredParameterValues.Add(parameterValue);
                }
            }

            return filteredParameterValues;
        }
    }
}
