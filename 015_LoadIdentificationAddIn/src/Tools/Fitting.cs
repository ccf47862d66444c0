/*
 * Fits transfer-function models to a measured frequency response given as parallel arrays of
 * frequency in hertz, amplitude in dB and phase in degrees; the arrays must hold at least
 * Frequency.Length values. Most fits turn each sample into a complex number and run a
 * Levenberg–Marquardt loop from several start values. Each loop sums a Gauss–Newton normal matrix
 * and gradient, damps the diagonal, inverts with Ident_MatrixInvert and forms the step with
 * Ident_MatrixVectorMul; the run with the lowest error is kept. The mechanical fits first take a
 * level from Th_schaetzen and extreme points from ResonanzfrequenzenSuchen, divide known parts out
 * of the data, and hand fitted coefficients to Pol_Nullstellenberechnung.
 */
using System;
using System.Linq;

namespace LoadIdentificationAddIn.Tools
{
    /// <summary>
    /// Holds no fields. Every method allocates its own work arrays, so nothing carries over from
    /// one call to the next.
    /// </summary>
    public static class Fitting
    {
        /// <summary>
        /// Inverts the leading s32_P by s32_P block of M in place with Gauss–Jordan sweeps, one per
        /// diagonal entry in order and without row exchanges. Each sweep turns the pivot into
        /// -1/pivot, scales the pivot column, updates the remaining entries, then scales the pivot
        /// row. After every pivot has been swept the block holds the negated inverse, and the last
        /// loop flips all signs. The input is destroyed, so each fit rebuilds the matrix from its
        /// saved copy before every call.
        /// </summary>
        private static void Ident_MatrixInvert(
      double[,] M,
      int s32_P)
        {
            for (int pivot = 0; pivot < s32_P; ++pivot)
            {
                // Both nonzero branches store -1/pivot; they are split only to carve out the band
                // from -1E-100 to 1E-100. A pivot inside that band is not divided by: -1E+100 goes
                // in its place, so the sweep runs to the end without a division by zero, and the
                // block then holds large values rather than an inverse. Example: a pivot of 4
                // becomes -0.25.
                if (M[pivot, pivot] > 1E-100)
                    M[pivot, pivot] = -1.0 / M[pivot, pivot];
                else if (M[pivot, pivot] < -1E-100)
                    M[pivot, pivot] = -1.0 / M[pivot, pivot];
                else
                    M[pivot, pivot] = -1E+100;
                // Scales the pivot column by the new -1/pivot. Although the counter is named
                // column, it indexes the first subscript, so it walks the rows of column pivot and
                // skips the pivot entry itself.
                int column = 0;
                while (column < s32_P)
                {
                    if (column != pivot)
                        M[column, pivot] *= M[pivot, pivot];
                    ++column;
                }
                // Eliminates outside the pivot row and column with M[r,c] += M[r,p]·M[p,c]. M[r,p]
                // already carries the factor -1/pivot while the pivot row is still unscaled, so
                // this equals the usual M[r,c] - M[r,p]·M[p,c]/pivot. Moving the row scaling ahead
                // of this loop would apply the factor twice.
                int row = 0;
                while (row < s32_P)
                {
                    if (row != pivot)
                    {
                        for (int col = 0; col < s32_P; ++col)
                        {
                            if (col != pivot)
                                M[row, col] += M[row, pivot] * M[pivot, col];
                        }
                    }
                    ++row;
                }
                // Scales the pivot row last, by the same -1/pivot, which completes the sweep for
                // this pivot.
                for (int col = 0; col < s32_P; ++col)
                {
                    if (col != pivot)
                        M[pivot, col] *= M[pivot, pivot];
                }
            }
            // Worked example for [[2,1],[1,1]]: sweeping pivot 0 gives [[-0.5,-0.5],[-0.5,0.5]].
            // Sweeping pivot 1, now 0.5 and stored as -2, gives [[-1,1],[1,-2]]. Negation yields
            // [[1,-1],[-1,2]], the inverse of the input.
            for (int row = 0; row < s32_P; ++row)
            {
                for (int col = 0; col < s32_P; ++col)
                    M[row, col] = -M[row, col];
            }
        }

        /// <summary>
        /// Multiplies the first s32_N rows and s32_P columns of M by V into Result. Every caller
        /// passes N equal to P. In the fits, M is the inverted damped normal matrix and V the
        /// gradient, so Result is the parameter step; in FitDMS1 it is the Newton correction.
        /// </summary>
        private static void Ident_MatrixVectorMul(
      double[] Result,
      double[,] M,
      double[] V,
      int s32_P,
      int s32_N)
        {
            for (int row = 0; row < s32_N; ++row)
            {
                // Each Result entry is cleared before its sum, so the work array can be reused
                // across attempts without leftovers. Result and V must be different arrays,
                // because with one shared array the early rows would be overwritten while later
                // rows still read them.
                Result[row] = 0.0;
                for (int col = 0; col < s32_P; ++col)
                    Result[row] += M[row, col] * V[col];
            }
        }

        /// <summary>
        /// Reconsiders the best run of a dead-time fit. When the chosen run has a dead time above 1
        /// ms, it looks for other runs whose error is below 1.1 times the chosen error and whose
        /// dead time lies within ±1 ms, and returns the one with the smallest error; otherwise
        /// merker_minimum comes back unchanged. Example: Chi_Feld [2.0, 2.1, 5.0], Ttot_Feld
        /// [0.003, 0, 0] and merker_minimum 0. Run 1 has ratio 1.05 and zero dead time, run 2 has
        /// ratio 2.5, so 1 is returned.
        /// </summary>
        private static int Plausibilisierung_Totzeit(
  double[] Ttot_Feld,
  double[] Chi_Feld,
  int merker_minimum)
        {
            if (Ttot_Feld[merker_minimum] > 1.0 / 1000.0)
            {
                // Two passes over the same condition: the first counts matches so the candidate
                // array can be allocated at exactly that size, and the second fills it in index
                // order. Both conditions must stay identical, or the fill would overrun the array
                // or leave slots at zero.
                int length = Chi_Feld.Length;
                int candidateCount = 0;
                for (int index = 0; index < length; ++index)
                {
                    // The ratio is taken against the chosen run's error. The fits store errors
                    // that are sums of squares or the failure value 100000, so a zero chosen error
                    // makes each ratio infinite or NaN and no run qualifies.
                    double ratio = Chi_Feld[index] / Chi_Feld[merker_minimum];
                    if (ratio < 1.1 && index != merker_minimum && Math.Abs(Ttot_Feld[index]) <= 1.0 / 1000.0)
                        ++candidateCount;
                }
                if (candidateCount > 0)
                {
                    int[] candidates = new int[candidateCount];
                    int next = 0;
                    for (int index = 0; index < length; ++index)
                    {
                        double ratio = Chi_Feld[index] / Chi_Feld[merker_minimum];
                        if (ratio < 1.1 && index != merker_minimum && Math.Abs(Ttot_Feld[index]) <= 1.0 / 1000.0)
                        {
                            candidates[next] = index;
                            ++next;
                        }
                    }
                    // Scans the candidates for the smallest error. The comparison is strict, so
                    // among equal errors the lowest run index wins, and the winning candidate
                    // position is then mapped back to its run index.
                    double minChi = Chi_Feld[candidates[0]];
                    int bestCandidate = 0;
                    for (int index = 1; index < candidateCount; ++index)
                    {
                        if (Chi_Feld[candidates[index]] < minChi)
                        {
                            minChi = Chi_Feld[candidates[index]];
                            bestCandidate = index;
                        }
                    }
                    merker_minimum = candidates[bestCandidate];
                }
            }
            return merker_minimum;
        }

        /// <summary>
        /// Estimates an integrator level from the amplitude curve and returns it in dB as summe_h
        /// and as Tges = 1/(2π·gain), where gain is the linear magnitude at 1 Hz. In EMS_allgemein
        /// mode it averages A + 20·log10(f) from the amplitude maximum to the last sample. In the
        /// other mode it fits straight lines of amplitude against log10(f) over every window of at
        /// least two points up to an end index, and keeps the intercept of the line whose slope is
        /// closest to -20 dB per decade.
        /// </summary>
        private static Hochlaufzeit Th_schaetzen(
      double[] Frequency,
      double[] Amplitude,
      double[] Phase,
      Constants.Uebertragungsfunktion ue)
        {
            double exponent;
            double sum;
            int endIndex;
            Hochlaufzeit hochlaufzeit;
            int count = Frequency.Length;
            // EMS_allgemein mode uses the whole tail of the curve, so the end index is simply the
            // last sample. The window search below runs only in the other mode.
            if (ue == Constants.Uebertragungsfunktion.EMS_allgemein)
            {
                endIndex = count - 1;
            }
            else
            {
                double[] normalized = new double[count];
                // Both trackers start at 0 dB rather than at the first sample, so only a minimum
                // below 0 dB or a maximum above 0 dB moves an index. If neither occurs, endIndex
                // and peakIndex stay at 0.
                double minValue = 0.0;
                double maxValue = 0.0;
                endIndex = 0;
                int peakIndex = 0;
                for (int index = 0; index < count; ++index)
                {
                    // Adding 20·log10(f) cancels the -20 dB per decade fall of a pure integrator
                    // and turns its curve into a flat line; for example, -40 dB at 10 Hz becomes
                    // -20 dB. Frequencies must be positive here, since log10 of zero is negative
                    // infinity.
                    normalized[index] = Amplitude[index] + 20.0 * Math.Log10(Frequency[index]);
                    // Only samples above 3 Hz take part in the extreme search. Lower samples are
                    // still normalized because the fallback below reads them.
                    if (Frequency[index] > 3.0)
                    {
                        if (normalized[index] < minValue)
                        {
                            minValue = normalized[index];
                            endIndex = index;
                        }
                        if (normalized[index] > maxValue)
                        {
                            maxValue = normalized[index];
                            peakIndex = index;
                        }
                    }
                }
                // The end of the line-fit range must not lie past the highest normalized peak, so
                // a minimum found after the peak is pulled back to the peak index.
                if (endIndex > peakIndex)
                    endIndex = peakIndex;
                // Fallback when the range 0..endIndex would hold at most two points. From the
                // middle sample down to index 1 it finds the largest normalized value; from there
                // up to just before peakIndex it finds the smallest, and that point becomes the
                // end. Example: 9 samples give middle 4; with the maximum at index 2 and peakIndex
                // 6, indices 2 to 5 are searched. When peakIndex is not above upperIndex, the
                // second loop does not run and the end equals upperIndex.
                if (endIndex < 2)
                {
                    int middle = count / 2;
                    int upperIndex = middle;
                    double upperValue = normalized[middle];
                    for (int index = middle; index > 0; --index)
                    {
                        if (normalized[index] > upperValue)
                        {
                            upperValue = normalized[index];
                            upperIndex = index;
                        }
                    }
                    int lowIndex = upperIndex;
                    double lowValue = normalized[upperIndex];
                    for (int index = upperIndex; index < peakIndex; ++index)
                    {
                        if (normalized[index] < lowValue)
                        {
                            lowValue = normalized[index];
                            lowIndex = index;
                        }
                    }
                    endIndex = lowIndex;
                }
            }
            if (ue == Constants.Uebertragungsfunktion.EMS_allgemein)
            {
                // Finds the largest raw amplitude. Take over the full length reads every element,
                // and IndexOf returns the first index holding that maximum, so ties start the
                // average at the earliest sample.
                double maxAmplitude = Amplitude.Take(Amplitude.Length).Max();
                int startIndex = Amplitude.ToList().IndexOf(maxAmplitude);
                sum = 0.0;
                for (int index = startIndex; index <= endIndex; ++index)
                {
                    double frequency = Frequency[index];
                    // Frequencies below 0.01 Hz are read as 0.001 Hz before the logarithm, so zero
                    // or negative entries give log10 = -3 instead of an infinity or NaN.
                    if (frequency < 0.01)
                        frequency = 0.001;
                    double logFrequency = Math.Log10(frequency);
                    // For a pure integrator, A + 20·log10(f) is the same at every frequency,
                    // namely its level at 1 Hz, so averaging it over the tail estimates that level
                    // in dB.
                    sum = sum + 20.0 * logFrequency + Amplitude[index];
                }
                sum /= endIndex - startIndex;
                // The dB level becomes a base-10 exponent for the linear gain computed after both
                // branches.
                exponent = sum / 20.0;
            }
            else
            {
                // There is one window for each start s and end e with e ≥ s + 1, which gives
                // endIndex·(endIndex+1)/2 windows. Example: endIndex 3 gives six windows covering
                // samples [0,1], [0..2], [0..3], [1,2], [1..3] and [2,3].
                int segmentCount = (endIndex + 1) * endIndex / 2;
                double[] offsets = new double[segmentCount];
                double[] slopes = new double[segmentCount];
                int segment = 0;
                int segmentStart = 0;
                for (int outer = 0; outer < endIndex; ++outer)
                {
                    // Each window starts with two points and grows by one sample per inner pass,
                    // so every least-squares line rests on at least two points.
                    int segmentEnd = segmentStart + 2;
                    for (int inner = 0; inner < endIndex; ++inner)
                    {
                        double sumX = 0.0;
                        double sumXX = 0.0;
                        double sumY = 0.0;
                        double sumXY = 0.0;
                        int points = 0;
                        for (int index = segmentStart; index < segmentEnd; ++index)
                        {
                            // Same clamp as in the averaging branch: frequencies below 0.01 Hz are
                            // read as 0.001 Hz before the logarithm.
                            double frequency = Frequency[index];
                            if (frequency < 0.01)
                                frequency = 0.001;
                            double logFrequency = Math.Log10(frequency);
                            sumX += logFrequency;
                            sumXX += logFrequency * logFrequency;
                            sumY += Amplitude[index];
                            sumXY += logFrequency * Amplitude[index];
                            ++points;
                        }
                        // Closed-form least squares for Amplitude = offset + slope·log10(f) from
                        // the four running sums. The offset is the line's value at log10(f) = 0,
                        // that is, at 1 Hz. Example: points (0, -10 dB) and (1, -30 dB) give slope
                        // -20 and offset -10. Points with identical clamped frequencies make the
                        // shared denominator zero.
                        offsets[segment] = (sumXX * sumY - sumX * sumXY) / (points * sumXX - sumX * sumX);
                        slopes[segment] = (points * sumXY - sumX * sumY) / (points * sumXX - sumX * sumX);
                        ++segment;
                        ++segmentEnd;
                        // Stops growing the window once its end would pass endIndex, which keeps
                        // every read within samples 0..endIndex.
                        if (segmentEnd > endIndex + 1)
                            break;
                    }
                    ++segmentStart;
                    if (segmentStart > endIndex)
                        break;
                }
                // Chooses the window whose slope is closest to -20 dB per decade, the slope of an
                // integrator; ties keep the earliest window. That line's offset, the level at 1 Hz
                // in dB, becomes the estimate.
                segment = 0;
                int bestSegment = 0;
                double bestDeviation = Math.Abs(slopes[segment] + 20.0);
                while (segment < segmentCount)
                {
                    if (Math.Abs(slopes[segment] + 20.0) < bestDeviation)
                    {
                        bestDeviation = Math.Abs(slopes[segment] + 20.0);
                        bestSegment = segment;
                    }
                    ++segment;
                }
                sum = offsets[bestSegment];
                exponent = sum / 20.0;
            }
            // An integrator with time constant T has magnitude 1/(2π·f·T), which is 1/(2πT) at 1
            // Hz, so T = 1/(2π·gain). Example: a level of -20 dB gives gain 0.1 and T ≈ 1.59.
            double gain = Math.Pow(10.0, exponent);
            double runUpTime = 1.0 / (2.0 * Math.PI * gain);
            // A NaN or infinite time is replaced by 1E-09 before it is returned. summe_h keeps the
            // dB level as computed, and callers subtract it from their amplitudes.
            if (double.IsNaN(runUpTime) || double.IsPositiveInfinity(runUpTime) || double.IsNegativeInfinity(runUpTime))
                runUpTime = 1E-09;
            hochlaufzeit.Tges = runUpTime;
            hochlaufzeit.summe_h = sum;
            return hochlaufzeit;
        }

        /// <summary>
        /// Finds the extreme points of the amplitude curve after removing an integrator with time
        /// Th. For ZMS it returns one minimum and one maximum, moving the minimum below the maximum
        /// when needed. For DMS it returns two minimum/maximum pairs, found by splitting the curve
        /// around the first pair. Indices, dB values and frequencies are returned together; for any
        /// other typ the frequencies stay 0.
        /// </summary>
        public static Resonanzstellen ResonanzfrequenzenSuchen(
      double[] Frequency,
      double[] Amplitude,
      double[] Phase,
      FitErgebnis typ,
      double Th)
        {
            Resonanzstellen resonanzstellen;
            int length = Frequency.Length;
            double[] normalized = new double[length];
            double amplMin1 = 0.0;
            double amplMax1 = 0.0;
            double amplMin2 = 0.0;
            double amplMax2 = 0.0;
            int cntMin1 = 0;
            int cntMax1 = 0;
            int cntMin2 = 0;
            int cntMax2 = 0;
            double freqMin1 = 0.0;
            double freqMax1 = 0.0;
            double freqMin2 = 0.0;
            double freqMax2 = 0.0;
            for (int index = 0; index < length; ++index)
            {
                // Adding 20·log10(2π·f·Th) removes the integrator 1/(jωTh) and leaves the curve
                // relative to that line. Example: Th 0.1 s at 10 Hz adds 20·log10(6.28) ≈ 16 dB.
                normalized[index] = Amplitude[index] + 20.0 * Math.Log10(2.0 * Math.PI * Frequency[index] * Th);
                // As in Th_schaetzen, only samples above 3 Hz are searched, and both trackers
                // start at 0 dB. An index therefore stays 0 unless the curve dips below or rises
                // above 0 dB.
                if (Frequency[index] > 3.0)
                {
                    if (normalized[index] < amplMin1)
                    {
                        amplMin1 = normalized[index];
                        cntMin1 = index;
                    }
                    if (normalized[index] > amplMax1)
                    {
                        amplMax1 = normalized[index];
                        cntMax1 = index;
                    }
                }
            }
            switch (typ)
            {
                case FitErgebnis.ZMS:
                    // The pair must have its minimum below the maximum in index order. When the
                    // global minimum lies after the maximum, the minimum is searched again from
                    // sample 0 up to just before the maximum, without the 3 Hz limit.
                    if (cntMin1 > cntMax1)
                    {
                        amplMin1 = normalized[0];
                        cntMin1 = 0;
                        for (int index = 0; index < cntMax1; ++index)
                        {
                            if (normalized[index] < amplMin1)
                            {
                                amplMin1 = normalized[index];
                                cntMin1 = index;
                            }
                        }
                    }
                    freqMax1 = Frequency[cntMax1];
                    freqMin1 = Frequency[cntMin1];
                    break;
                case FitErgebnis.DMS:
                    // Minimum after maximum: that later minimum becomes the second minimum, the
                    // first minimum is searched below the first maximum, and the second maximum is
                    // the largest value from the second minimum to the end.
                    if (cntMin1 > cntMax1)
                    {
                        amplMin2 = amplMin1;
                        cntMin2 = cntMin1;
                        amplMin1 = normalized[0];
                        cntMin1 = 0;
                        for (int index = 0; index < cntMax1; ++index)
                        {
                            if (normalized[index] < amplMin1)
                            {
                                amplMin1 = normalized[index];
                                cntMin1 = index;
                            }
                        }
                        // The second-maximum search is seeded with the second minimum itself, so
                        // if nothing beyond it is higher, both indices of the second pair
                        // coincide.
                        amplMax2 = normalized[cntMin2];
                        cntMax2 = cntMin2;
                        for (int index = cntMin2; index < length; ++index)
                        {
                            if (normalized[index] > amplMax2)
                            {
                                amplMax2 = normalized[index];
                                cntMax2 = index;
                            }
                        }
                    }
                    else
                    {
                        // Minimum before maximum: the midpoint index of the pair sets a reference
                        // level. Example: cntMin1 10 and cntMax1 20 give middle 15, and its
                        // normalized value is the level the curve must fall below after the
                        // maximum.
                        int middle = (cntMax1 + cntMin1) / 2;
                        double middleValue = normalized[middle];
                        int start;
                        // Walks up from the first maximum to the first sample below the midpoint
                        // level. If there is none, the last sample is used so the indexing below
                        // stays in range.
                        for (start = cntMax1; start < length; ++start)
                        {
                            if (normalized[start] < middleValue)
                                break;
                        }
                        if (start == length)
                            --start;
                        amplMin2 = normalized[start];
                        amplMax2 = amplMin2;
                        cntMin2 = start;
                        cntMax2 = start;
                        // The second pair is the minimum and maximum of everything from that
                        // sample to the end, with both trackers starting at that sample.
                        for (int index = start; index < length; ++index)
                        {
                            if (normalized[index] < amplMin2)
                            {
                                amplMin2 = normalized[index];
                                cntMin2 = index;
                            }
                            if (normalized[index] > amplMax2)
                            {
                                amplMax2 = normalized[index];
                                cntMax2 = index;
                            }
                        }
                        // Also looks inside the first pair: the lowest value between the midpoint
                        // and the first maximum, and the highest between the first minimum and the
                        // midpoint, both seeded at the midpoint.
                        double innerMax = normalized[middle];
                        double innerMin = innerMax;
                        int innerMaxIndex = middle;
                        int innerMinIndex = innerMaxIndex;
                        for (int index = middle; index < cntMax1; ++index)
                        {
                            if (normalized[index] < innerMin)
                            {
                                innerMin = normalized[index];
                                innerMinIndex = index;
                            }
                        }
                        for (int index = cntMin1; index <= middle; ++index)
                        {
                            if (normalized[index] > innerMax)
                            {
                                innerMax = normalized[index];
                                innerMaxIndex = index;
                            }
                        }
                        // If either inner extreme beats the outer second pair, the pairs are
                        // regrouped. The inner minimum and the old first maximum become the second
                        // pair, and the inner maximum replaces the first maximum while the first
                        // minimum stays. The single | evaluates both sides but gives the same
                        // truth value as ||.
                        if (innerMin < amplMin2 | innerMax > amplMax2)
                        {
                            amplMin2 = innerMin;
                            cntMin2 = innerMinIndex;
                            amplMax2 = amplMax1;
                            cntMax2 = cntMax1;
                            amplMax1 = innerMax;
                            cntMax1 = innerMaxIndex;
                        }
                        else
                        {
                            // Otherwise it looks below the first minimum, up to a distance equal
                            // to the half-width of the first pair. Example: cntMin1 10 and cntMax1
                            // 20 give halfWidth 5 and lowerEnd 5, so samples 0 to 4 are searched.
                            // A lowerEnd of 0 or less skips the loop and leaves sample 0 as both
                            // lower extremes.
                            int halfWidth = cntMax1 - (cntMax1 + cntMin1) / 2;
                            int lowerEnd = cntMin1 - halfWidth;
                            double lowerMax = normalized[0];
                            double lowerMin = lowerMax;
                            int lowerMinIndex = 0;
                            int lowerMaxIndex = 0;
                            for (int index = 0; index < lowerEnd; ++index)
                            {
                                if (normalized[index] > lowerMax)
                                {
                                    lowerMax = normalized[index];
                                    lowerMaxIndex = index;
                                }
                                if (normalized[index] < lowerMin)
                                {
                                    lowerMin = normalized[index];
                                    lowerMinIndex = index;
                                }
                            }
                            // A lower maximum above the second maximum shifts everything up by one
                            // pair: the old first pair becomes the second, and the lower extremes
                            // become the first.
                            if (lowerMax > amplMax2)
                            {
                                amplMax2 = amplMax1;
                                cntMax2 = cntMax1;
                                amplMin2 = amplMin1;
                                cntMin2 = cntMin1;
                                amplMax1 = lowerMax;
                                cntMax1 = lowerMaxIndex;
                                amplMin1 = lowerMin;
                                cntMin1 = lowerMinIndex;
                            }
                        }
                    }
                    // Indices become frequencies only for ZMS and DMS. For DMS all four come from
                    // the final, possibly regrouped, indices.
                    freqMax1 = Frequency[cntMax1];
                    freqMin1 = Frequency[cntMin1];
                    freqMax2 = Frequency[cntMax2];
                    freqMin2 = Frequency[cntMin2];
                    break;
            }
            resonanzstellen.cnt_max1 = cntMax1;
            resonanzstellen.cnt_max2 = cntMax2;
            resonanzstellen.cnt_min1 = cntMin1;
            resonanzstellen.cnt_min2 = cntMin2;
            resonanzstellen.Ampl_max1 = amplMax1;
            resonanzstellen.Ampl_max2 = amplMax2;
            resonanzstellen.Ampl_min1 = amplMin1;
            resonanzstellen.Ampl_min2 = amplMin2;
            resonanzstellen.Freq_max1 = freqMax1;
            resonanzstellen.Freq_max2 = freqMax2;
            resonanzstellen.Freq_min1 = freqMin1;
            resonanzstellen.Freq_min2 = freqMin2;
            return resonanzstellen;
        }

        /// <summary>
        /// Fits a first-order lag K/(1 + jωT1) to the measured complex response by
        /// Levenberg–Marquardt in the two parameters T1 and K. Four runs start from T1 = 0.01,
        /// 0.001, 0.0001 and 0.00001 with K = 1. Each run ends when the error changes by at most
        /// 1E-09 between iterations or after 300 iterations. The run with the smallest stored error
        /// supplies T1 and the convergence flag.
        /// </summary>
        public static FittingResult FitCTRL_PT1(
      double[] Frequency,
      double[] Amplitude,
      double[] Phase)
        {
            int paramCount = 2;
            double[] jacobianRe = new double[paramCount];
            double[] jacobianIm = new double[paramCount];
            double[,] hessianBase = new double[paramCount, paramCount];
            double[,] hessian = new double[paramCount, paramCount];
            double[] gradient = new double[paramCount];
            double[] step = new double[paramCount];
            bool converged = false;
            // Start values for T1 span four decades; the arrays below keep one result per start.
            double[] startValues = new double[4]
            {
        1.0 / 100.0,
        1.0 / 1000.0,
        1.0 / 10000.0,
        1.0 / 100000.0
            };
            double[] t1Results = new double[4];
            double[] chiResults = new double[4];
            bool[] convergedResults = new bool[4];
            int best = 0;
            int count = Frequency.Length;
            int run = 0;
            foreach (double startValue in startValues)
            {
                double t1Result = 0.0;
                // λ, the Marquardt damping, restarts at 0.001 for each run and then carries over
                // between iterations of that run.
                double lambda = 1.0 / 1000.0;
                double chiSquarePrevious = 0.0;
                double gain = 1.0;
                double t1 = startValue;
                double chiSquareNew = 0.0;
                int iteration = 0;
                bool finished = false;
                while (!finished)
                {
                    // Gradient and normal matrix are sums over all samples, so they are cleared
                    // before each iteration.
                    double chiSquare = 0.0;
                    for (int row = 0; row < paramCount; ++row)
                    {
                        gradient[row] = 0.0;
                        for (int col = 0; col < paramCount; ++col)
                            hessian[row, col] = 0.0;
                    }
                    for (int index = 0; index < count; ++index)
                    {
                        // For each sample, ω = 2πf, and the denominator 1 + ω²T1² is shared by the
                        // real part K/(1 + ω²T1²) and the imaginary part -KωT1/(1 + ω²T1²).
                        double omega = Frequency[index] * 2.0 * Math.PI;
                        double omega2 = omega * omega;
                        double omega3 = omega2 * omega;
                        double t1Squared = t1 * t1;
                        double denominator = 1.0 + omega2 * t1Squared;
                        double denominator2 = denominator * denominator;
                        // Builds the measured complex value from dB and degrees: 10^(0.05·A) is
                        // 10^(A/20), the linear magnitude, and the phase is converted to radians.
                        // Example: -6.02 dB at -90° gives about (0, -0.5). Every fit in this class
                        // repeats this conversion.
                        double measuredRe = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Cos(Phase[index] * Math.PI / 180.0);
                        double measuredIm = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Sin(Phase[index] * Math.PI / 180.0);
                        // Errors are measurement minus model. The imaginary error adds
                        // KωT1/(1+ω²T1²) because the model's imaginary part is its negative.
                        double errorRe = measuredRe - gain / denominator;
                        double errorIm = measuredIm + gain * t1 * omega / denominator;
                        chiSquare = chiSquare + errorRe * errorRe + errorIm * errorIm;
                        // Gradient entry 0 collects each error times the model's derivative with
                        // respect to T1, and entry 1 does the same for K, so the gradient is
                        // Jᵀ·error. The terms equal the Jacobian values set just below.
                        double termRe = errorRe * (-2.0 * gain * t1 * omega2) / denominator2;
                        double termIm = errorIm * (2.0 * t1Squared * gain * omega3 / denominator2 - gain * omega / denominator);
                        gradient[0] = gradient[0] + termRe + termIm;
                        termRe = errorRe / denominator;
                        termIm = errorIm * (-t1 * omega) / denominator;
                        gradient[1] = gradient[1] + termRe + termIm;
                        // Jacobian of the model's real and imaginary parts. The normal matrix
                        // accumulates JᵀJ, the Gauss–Newton approximation of the Hessian, which
                        // needs no second derivatives.
                        jacobianRe[0] = -2.0 * t1 * gain * omega2 / denominator2;
                        jacobianRe[1] = 1.0 / denominator;
                        jacobianIm[0] = 2.0 * t1Squared * gain * omega3 / denominator2 - gain * omega / denominator;
                        jacobianIm[1] = -t1 * omega / denominator;
                        for (int row = 0; row < paramCount; ++row)
                        {
                            for (int col = 0; col < paramCount; ++col)
                                hessian[row, col] = hessian[row, col] + jacobianRe[row] * jacobianRe[col] + jacobianIm[row] * jacobianIm[col];
                        }
                    }
                    // Keeps an undamped copy, because the inversion destroys the working matrix
                    // and every retry with a larger λ has to start again from the undamped sums.
                    for (int row = 0; row < paramCount; ++row)
                    {
                        for (int col = 0; col < paramCount; ++col)
                            hessianBase[row, col] = hessian[row, col];
                    }
                    bool improving = true;
                    int attempts = 0;
                    // Marquardt retry loop. Each attempt multiplies the diagonal by 1 + λ, solves
                    // for a step and tests it. A higher error multiplies λ by 10 and tries again;
                    // an equal or lower error accepts the step and halves λ. Example: λ 0.001
                    // rejected three times grows to 1.0, and an accepted fourth attempt leaves 0.5
                    // for the next iteration.
                    while (improving && attempts < 10)
                    {
                        for (int row = 0; row < paramCount; ++row)
                        {
                            for (int col = 0; col < paramCount; ++col)
                            {
                                if (row == col)
                                    hessian[row, col] = hessianBase[row, col] * (1.0 + lambda);
                                else
                                    hessian[row, col] = hessianBase[row, col];
                            }
                        }
                        // The damped matrix is inverted in place and multiplied by the gradient,
                        // giving step = (JᵀJ + λ·diag(JᵀJ))⁻¹·Jᵀ·error. A larger λ gives a shorter
                        // step that points closer to the gradient direction.
                        Fitting.Ident_MatrixInvert(hessian, paramCount);
                        Fitting.Ident_MatrixVectorMul(step, hessian, gradient, paramCount, paramCount);
                        double t1Trial = t1 + step[0];
                        double gainTrial = gain + step[1];
                        chiSquareNew = 0.0;
                        // Only the error sum at the trial point is needed to judge the step, so no
                        // derivatives are formed here.
                        for (int index = 0; index < count; ++index)
                        {
                            double omega = Frequency[index] * 2.0 * Math.PI;
                            double omega2 = omega * omega;
                            double t1Squared = t1Trial * t1Trial;
                            double denominator = 1.0 + omega2 * t1Squared;
                            double measuredRe = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Cos(Phase[index] * Math.PI / 180.0);
                            double measuredIm = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Sin(Phase[index] * Math.PI / 180.0);
                            double errorRe = measuredRe - gainTrial / denominator;
                            double errorIm = measuredIm + gainTrial * t1Trial * omega / denominator;
                            chiSquareNew = chiSquareNew + errorRe * errorRe + errorIm * errorIm;
                        }
                        if (chiSquareNew > chiSquare)
                        {
                            lambda *= 10.0;
                            ++attempts;
                            // After the tenth rejection the last trial is accepted anyway, with λ
                            // then 10^10 times its value at the start of this iteration. The retry
                            // loop then ends because attempts has reached 10.
                            if (attempts == 10)
                            {
                                t1 = t1Trial;
                                gain = gainTrial;
                            }
                        }
                        else
                        {
                            lambda *= 0.5;
                            t1 = t1Trial;
                            gain = gainTrial;
                            improving = false;
                        }
                    }
                    // Convergence compares the error after this iteration with the error after the
                    // previous one. Iteration 0 compares against the initial 0, so the test is
                    // skipped there.
                    double change = chiSquareNew - chiSquarePrevious;
                    chiSquarePrevious = chiSquareNew;
                    if (change < 0.0)
                        change = -change;
                    if (iteration > 0 && (change <= 1E-09 || iteration == 300))
                    {
                        // There are three ways out. Reaching 300 iterations, or finishing with T1
                        // not positive, counts as failure: T1 is stored as 0 and the error as
                        // 100000, so the run loses to any run with a smaller error. Otherwise T1
                        // is kept, with NaN or infinity replaced by 0.
                        if (iteration == 300)
                        {
                            t1Result = 0.0;
                            chiSquareNew = 100000.0;
                            converged = false;
                        }
                        else if (t1 > 0.0)
                        {
                            t1Result = t1;
                            if (double.IsNaN(t1Result) || double.IsPositiveInfinity(t1Result) || double.IsNegativeInfinity(t1Result))
                                t1Result = 0.0;
                            converged = true;
                        }
                        else
                        {
                            t1Result = 0.0;
                            chiSquareNew = 100000.0;
                            converged = false;
                        }
                        finished = true;
                    }
                    ++iteration;
                }
                // Stores the run's result. best starts at run 0 and moves only on a strictly
                // smaller error, so equal errors keep the earlier start value.
                t1Results[run] = t1Result;
                chiResults[run] = chiSquareNew;
                convergedResults[run] = converged;
                if (run > 0 && chiResults[run] < chiResults[best])
                    best = run;
                ++run;
            }
            // The returned T1 and Converged come from the best run; the other time fields are zero
            // and Typ is NON_MECHANIK.
            return new FittingResult
            {
                Tsi = 0.0,
                T1 = t1Results[best],
                T2 = 0.0,
                Th = 0.0,
                Summe_h = 0.0,
                TM = 0.0,
                TL = 0.0,
                TC = 0.0,
                D = 0.0,
                Converged = convergedResults[best],
                Typ = FitErgebnis.NON_MECHANIK
            };
        }

        /// <summary>
        /// Fits the unit-gain second-order lag 1/(1 + jωT1 - ω²T2²) by the same Levenberg–Marquardt
        /// scheme in T1 and T2. Four runs start at T1 = s and T2 = -s, for s from 0.01 down to
        /// 0.00001. A run stops at an error change of at most 1E-12 or after 300 iterations, and
        /// succeeds only with T1 positive. The best run's T1 and |T2| are returned; FitEMS1 uses
        /// this fit on its normalized data.
        /// </summary>
        public static FittingResult FitCTRL_PT2(
      double[] Frequency,
      double[] Amplitude,
      double[] Phase)
        {
            int paramCount = 2;
            double[] jacobianRe = new double[paramCount];
            double[] jacobianIm = new double[paramCount];
            double[,] hessianBase = new double[paramCount, paramCount];
            double[,] hessian = new double[paramCount, paramCount];
            double[] gradient = new double[paramCount];
            double[] step = new double[paramCount];
            bool converged = false;
            double[] startValues = new double[4]
            {
        1.0 / 100.0,
        1.0 / 1000.0,
        1.0 / 10000.0,
        1.0 / 100000.0
            };
            double[] t1Results = new double[4];
            double[] t2Results = new double[4];
            double[] chiResults = new double[4];
            bool[] convergedResults = new bool[4];
            int best = 0;
            int count = Frequency.Length;
            int run = 0;
            foreach (double startValue in startValues)
            {
                double t1Result = 0.0;
                double t2Result = 0.0;
                double lambda = 1.0 / 1000.0;
                double chiSquarePrevious = 0.0;
                double t1 = startValue;
                // T2 starts negative. Only T2² enters the model, so the sign has no effect on the
                // fit, and the result takes |T2|. Every T2 derivative carries a factor T2, so a
                // start of zero would make the T2 row of the gradient and of the normal matrix
                // zero.
                double t2 = -startValue;
                double chiSquareNew = 0.0;
                int iteration = 0;
                bool finished = false;
                while (!finished)
                {
                    double chiSquare = 0.0;
                    for (int row = 0; row < paramCount; ++row)
                    {
                        gradient[row] = 0.0;
                        for (int col = 0; col < paramCount; ++col)
                            hessian[row, col] = 0.0;
                    }
                    for (int index = 0; index < count; ++index)
                    {
                        double omega = 2.0 * Math.PI * Frequency[index];
                        double omega2 = omega * omega;
                        double omega3 = omega2 * omega;
                        double t1Squared = t1 * t1;
                        double t2Squared = t2 * t2;
                        // realPart is T2²ω² - 1, the negated real part of the denominator, and
                        // imagPart is T1ω. The model is (1 - T2²ω² - jT1ω)/den with den =
                        // realPart² + imagPart², so both errors add realPart/den and imagPart/den.
                        double realPart = t2Squared * omega2 - 1.0;
                        double imagPart = t1 * omega;
                        double denominator = realPart * realPart + imagPart * imagPart;
                        double denominator2 = denominator * denominator;
                        double measuredRe = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Cos(Phase[index] * Math.PI / 180.0);
                        double measuredIm = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Sin(Phase[index] * Math.PI / 180.0);
                        double errorRe = measuredRe + realPart / denominator;
                        double errorIm = measuredIm + imagPart / denominator;
                        chiSquare = chiSquare + errorRe * errorRe + errorIm * errorIm;
                        // Entries 0 and 1 are the T1 and T2 derivatives of the model, each times
                        // its error. For T1, den changes by 2·T1·ω², which turns the real part
                        // -realPart/den into the first term, 2·T1·ω²·realPart/den².
                        double termRe = errorRe * (2.0 * t1 * omega2 * realPart) / denominator2;
                        double termIm = errorIm * (2.0 * t1Squared * omega3 / denominator2 - omega / denominator);
                        gradient[0] = gradient[0] + termRe + termIm;
                        termRe = errorRe * (4.0 * t2 * omega2 * realPart * realPart / denominator2 - 2.0 * t2 * omega2 / denominator);
                        termIm = errorIm * (4.0 * t1 * t2 * realPart * omega3) / denominator2;
                        gradient[1] = gradient[1] + termRe + termIm;
                        jacobianRe[0] = 2.0 * t1 * omega2 * realPart / denominator2;
                        jacobianRe[1] = 4.0 * t2 * omega2 * realPart * realPart / denominator2 - 2.0 * t2 * omega2 / denominator;
                        jacobianIm[0] = 2.0 * t1Squared * omega3 / denominator2 - omega / denominator;
                        jacobianIm[1] = 4.0 * t1 * t2 * omega3 * realPart / denominator2;
                        for (int row = 0; row < paramCount; ++row)
                        {
                            for (int col = 0; col < paramCount; ++col)
                                hessian[row, col] = hessian[row, col] + jacobianRe[row] * jacobianRe[col] + jacobianIm[row] * jacobianIm[col];
                        }
                    }
                    // Undamped copy for the retries, because the inversion overwrites the working
                    // matrix.
                    for (int row = 0; row < paramCount; ++row)
                    {
                        for (int col = 0; col < paramCount; ++col)
                            hessianBase[row, col] = hessian[row, col];
                    }
                    bool improving = true;
                    int attempts = 0;
                    // Up to ten attempts per iteration: λ is multiplied by 10 on a rejected trial
                    // and halved on acceptance, and the tenth trial is kept regardless.
                    while (improving && attempts < 10)
                    {
                        for (int row = 0; row < paramCount; ++row)
                        {
                            for (int col = 0; col < paramCount; ++col)
                            {
                                if (row == col)
                                    hessian[row, col] = hessianBase[row, col] * (1.0 + lambda);
                                else
                                    hessian[row, col] = hessianBase[row, col];
                            }
                        }
                        Fitting.Ident_MatrixInvert(hessian, paramCount);
                        Fitting.Ident_MatrixVectorMul(step, hessian, gradient, paramCount, paramCount);
                        double t1Trial = t1 + step[0];
                        double t2Trial = t2 + step[1];
                        chiSquareNew = 0.0;
                        for (int index = 0; index < count; ++index)
                        {
                            double omega = 2.0 * Math.PI * Frequency[index];
                            double omega2 = omega * omega;
                            double t2Squared = t2Trial * t2Trial;
                            double realPart = t2Squared * omega2 - 1.0;
                            double imagPart = t1Trial * omega;
                            double denominator = realPart * realPart + imagPart * imagPart;
                            double measuredRe = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Cos(Phase[index] * Math.PI / 180.0);
                            double measuredIm = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Sin(Phase[index] * Math.PI / 180.0);
                            double errorRe = measuredRe + realPart / denominator;
                            double errorIm = measuredIm + imagPart / denominator;
                            chiSquareNew = chiSquareNew + errorRe * errorRe + errorIm * errorIm;
                        }
                        if (chiSquareNew > chiSquare)
                        {
                            lambda *= 10.0;
                            ++attempts;
                            if (attempts == 10)
                            {
                                t1 = t1Trial;
                                t2 = t2Trial;
                            }
                        }
                        else
                        {
                            lambda *= 0.5;
                            t1 = t1Trial;
                            t2 = t2Trial;
                            improving = false;
                        }
                    }
                    double change = chiSquareNew - chiSquarePrevious;
                    chiSquarePrevious = chiSquareNew;
                    if (change < 0.0)
                        change = -change;
                    // This fit demands a tighter change of 1E-12 between iterations than the
                    // first-order fit, with the same 300-iteration limit.
                    if (iteration > 0 && (change <= 1E-12 || iteration == 300))
                    {
                        if (iteration == 300)
                        {
                            t1Result = 0.0;
                            t2Result = 0.0;
                            chiSquareNew = 100000.0;
                            converged = false;
                        }
                        else if (t1 > 0.0)
                        {
                            // Success needs T1 positive. T2 is reported as its magnitude, and each
                            // value that is NaN or infinite becomes 0.
                            t1Result = t1;
                            t2Result = Math.Abs(t2);
                            if (double.IsNaN(t1Result) || double.IsPositiveInfinity(t1Result) || double.IsNegativeInfinity(t1Result))
                                t1Result = 0.0;
                            if (double.IsNaN(t2Result) || double.IsPositiveInfinity(t2Result) || double.IsNegativeInfinity(t2Result))
                                t2Result = 0.0;
                            converged = true;
                        }
                        else
                        {
                            t1Result = 0.0;
                            t2Result = 0.0;
                            chiSquareNew = 100000.0;
                            converged = false;
                        }
                        finished = true;
                    }
                    ++iteration;
                }
                t1Results[run] = t1Result;
                t2Results[run] = t2Result;
                chiResults[run] = chiSquareNew;
                convergedResults[run] = converged;
                if (run > 0 && chiResults[run] < chiResults[best])
                    best = run;
                ++run;
            }
            // T1 and T2 of the lowest-error run are returned; Tsi is zero for this model.
            return new FittingResult
            {
                Tsi = 0.0,
                T1 = t1Results[best],
                T2 = t2Results[best],
                Th = 0.0,
                Summe_h = 0.0,
                TM = 0.0,
                TL = 0.0,
                TC = 0.0,
                D = 0.0,
                Converged = convergedResults[best],
                Typ = FitErgebnis.NON_MECHANIK
            };
        }

        /// <summary>
        /// Fits 1/(1 + jωT1 - ω²T2² - jω³T3³), a unit-gain third-order lag whose coefficients are
        /// T1, T2² and T3³, by Levenberg–Marquardt in three parameters. Four runs start with all
        /// three values equal to s, for s from 0.01 down to 0.00001. Runs stop at an error change
        /// of at most 1E-12 or after 300 iterations, and succeed only with T1 positive. The best
        /// run's T3 is returned in Tsi, T1 in T1 and |T2| in T2.
        /// </summary>
        public static FittingResult FitCTRL_PT3(
      double[] Frequency,
      double[] Amplitude,
      double[] Phase)
        {
            int paramCount = 3;
            double[] jacobianRe = new double[paramCount];
            double[] jacobianIm = new double[paramCount];
            double[,] hessianBase = new double[paramCount, paramCount];
            double[,] hessian = new double[paramCount, paramCount];
            double[] gradient = new double[paramCount];
            double[] step = new double[paramCount];
            bool converged = false;
            double[] startValues = new double[4]
            {
        1.0 / 100.0,
        1.0 / 1000.0,
        1.0 / 10000.0,
        1.0 / 100000.0
            };
            double[] t1Results = new double[4];
            double[] t2Results = new double[4];
            double[] t3Results = new double[4];
            double[] chiResults = new double[4];
            bool[] convergedResults = new bool[4];
            int best = 0;
            int count = Frequency.Length;
            int run = 0;
            foreach (double startValue in startValues)
            {
                double t1Result = 0.0;
                double t2Result = 0.0;
                double t3Result = 0.0;
                double lambda = 1.0 / 1000.0;
                double chiSquareNew = 0.0;
                double chiSquarePrevious = 0.0;
                double t1 = startValue;
                double t2 = startValue;
                double t3 = startValue;
                int iteration = 0;
                bool finished = false;
                while (!finished)
                {
                    double chiSquare = 0.0;
                    for (int row = 0; row < paramCount; ++row)
                    {
                        gradient[row] = 0.0;
                        for (int col = 0; col < paramCount; ++col)
                            hessian[row, col] = 0.0;
                    }
                    for (int index = 0; index < count; ++index)
                    {
                        double omega = 2.0 * Math.PI * Frequency[index];
                        double omega2 = omega * omega;
                        double omega3 = omega2 * omega;
                        double t2Squared = t2 * t2;
                        double t3Squared = t3 * t3;
                        double t3Cubed = t3Squared * t3;
                        // realPart = 1 - T2²ω² and imagPart = T3³ω³ - T1ω. The model (realPart +
                        // j·imagPart)/den equals 1/(realPart - j·imagPart), so the errors subtract
                        // realPart/den and imagPart/den directly.
                        double realPart = 1.0 - t2Squared * omega2;
                        double imagPart = t3Cubed * omega3 - t1 * omega;
                        double denominator = realPart * realPart + imagPart * imagPart;
                        double denominator2 = denominator * denominator;
                        double measuredRe = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Cos(Phase[index] * Math.PI / 180.0);
                        double measuredIm = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Sin(Phase[index] * Math.PI / 180.0);
                        double errorRe = measuredRe - realPart / denominator;
                        double errorIm = measuredIm - imagPart / denominator;
                        chiSquare = chiSquare + errorRe * errorRe + errorIm * errorIm;
                        // Each gradient entry pairs an error with its model derivative. For T1,
                        // den changes by -2ω·imagPart, so the real part's derivative is
                        // 2ω·realPart·imagPart/den². T3 enters through 3·T3²·ω³, which gives the
                        // factors 6 and 3 in entry 2.
                        double termRe = errorRe * (2.0 * omega * realPart * imagPart / denominator2);
                        double termIm = errorIm * (2.0 * omega * imagPart * imagPart / denominator2 - omega / denominator);
                        gradient[0] = gradient[0] + termRe + termIm;
                        termRe = errorRe * (4.0 * t2 * omega2 * realPart * realPart / denominator2 - 2.0 * t2 * omega2 / denominator);
                        termIm = errorIm * (4.0 * t2 * omega2 * realPart * imagPart / denominator2);
                        gradient[1] = gradient[1] + termRe + termIm;
                        termRe = errorRe * (-6.0 * t3Squared * omega3 * realPart * imagPart / denominator2);
                        termIm = errorIm * (-6.0 * t3Squared * omega3 * imagPart * imagPart / denominator2 + 3.0 * t3Squared * omega3 / denominator);
                        gradient[2] = gradient[2] + termRe + termIm;
                        jacobianRe[0] = 2.0 * omega * realPart * imagPart / denominator2;
                        jacobianRe[1] = 4.0 * t2 * omega2 * realPart * realPart / denominator2 - 2.0 * t2 * omega2 / denominator;
                        jacobianRe[2] = -6.0 * t3Squared * omega3 * realPart * imagPart / denominator2;
                        jacobianIm[0] = 2.0 * omega * imagPart * imagPart / denominator2 - omega / denominator;
                        jacobianIm[1] = 4.0 * t2 * omega2 * realPart * imagPart / denominator2;
                        jacobianIm[2] = -6.0 * t3Squared * omega3 * imagPart * imagPart / denominator2 + 3.0 * t3Squared * omega3 / denominator;
                        for (int row = 0; row < paramCount; ++row)
                        {
                            for (int col = 0; col < paramCount; ++col)
                                hessian[row, col] = hessian[row, col] + jacobianRe[row] * jacobianRe[col] + jacobianIm[row] * jacobianIm[col];
                        }
                    }
                    // Saved before damping because Ident_MatrixInvert replaces the matrix with its
                    // inverse.
                    for (int row = 0; row < paramCount; ++row)
                    {
                        for (int col = 0; col < paramCount; ++col)
                            hessianBase[row, col] = hessian[row, col];
                    }
                    bool improving = true;
                    int attempts = 0;
                    // Up to ten damped attempts per iteration; the tenth is accepted even if it
                    // raised the error.
                    while (improving && attempts < 10)
                    {
                        for (int row = 0; row < paramCount; ++row)
                        {
                            for (int col = 0; col < paramCount; ++col)
                            {
                                if (row == col)
                                    hessian[row, col] = hessianBase[row, col] * (1.0 + lambda);
                                else
                                    hessian[row, col] = hessianBase[row, col];
                            }
                        }
                        Fitting.Ident_MatrixInvert(hessian, paramCount);
                        Fitting.Ident_MatrixVectorMul(step, hessian, gradient, paramCount, paramCount);
                        double t1Trial = t1 + step[0];
                        double t2Trial = t2 + step[1];
                        double t3Trial = t3 + step[2];
                        chiSquareNew = 0.0;
                        for (int index = 0; index < count; ++index)
                        {
                            double omega = 2.0 * Math.PI * Frequency[index];
                            double omega2 = omega * omega;
                            double omega3 = omega2 * omega;
                            double t2Squared = t2Trial * t2Trial;
                            double t3Squared = t3Trial * t3Trial;
                            double t3Cubed = t3Squared * t3Trial;
                            double realPart = 1.0 - t2Squared * omega2;
                            double imagPart = t3Cubed * omega3 - t1Trial * omega;
                            double denominator = realPart * realPart + imagPart * imagPart;
                            double measuredRe = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Cos(Phase[index] * Math.PI / 180.0);
                            double measuredIm = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Sin(Phase[index] * Math.PI / 180.0);
                            double errorRe = measuredRe - realPart / denominator;
                            double errorIm = measuredIm - imagPart / denominator;
                            chiSquareNew = chiSquareNew + errorRe * errorRe + errorIm * errorIm;
                        }
                        if (chiSquareNew > chiSquare)
                        {
                            lambda *= 10.0;
                            ++attempts;
                            if (attempts == 10)
                            {
                                t1 = t1Trial;
                                t2 = t2Trial;
                                t3 = t3Trial;
                            }
                        }
                        else
                        {
                            lambda *= 0.5;
                            t1 = t1Trial;
                            t2 = t2Trial;
                            t3 = t3Trial;
                            improving = false;
                        }
                    }
                    double change = chiSquareNew - chiSquarePrevious;
                    chiSquarePrevious = chiSquareNew;
                    if (change < 0.0)
                        change = -change;
                    // Same stop test as the other fits, with tolerance 1E-12. Reaching 300
                    // iterations marks failure with error 100000.
                    if (iteration > 0 && (change <= 1E-12 || iteration == 300))
                    {
                        if (iteration == 300)
                        {
                            t1Result = 0.0;
                            t2Result = 0.0;
                            t3Result = 0.0;
                            chiSquareNew = 100000.0;
                            converged = false;
                        }
                        else if (t1 > 0.0)
                        {
                            // T3 keeps its sign because T3³ does. T2 is reported as a magnitude,
                            // since only T2² enters the model.
                            t1Result = t1;
                            t2Result = Math.Abs(t2);
                            t3Result = t3;
                            if (double.IsNaN(t1Result) || double.IsPositiveInfinity(t1Result) || double.IsNegativeInfinity(t1Result))
                                t1Result = 0.0;
                            if (double.IsNaN(t2Result) || double.IsPositiveInfinity(t2Result) || double.IsNegativeInfinity(t2Result))
                                t2Result = 0.0;
                            if (double.IsNaN(t3Result) || double.IsPositiveInfinity(t3Result) || double.IsNegativeInfinity(t3Result))
                                t3Result = 0.0;
                            converged = true;
                        }
                        else
                        {
                            t1Result = 0.0;
                            t2Result = 0.0;
                            t3Result = 0.0;
                            chiSquareNew = 100000.0;
                            converged = false;
                        }
                        finished = true;
                    }
                    ++iteration;
                }
                t1Results[run] = t1Result;
                t2Results[run] = t2Result;
                t3Results[run] = t3Result;
                chiResults[run] = chiSquareNew;
                convergedResults[run] = converged;
                if (run > 0 && chiResults[run] < chiResults[best])
                    best = run;
                ++run;
            }
            // The third time constant is returned through Tsi; all returned fields come from the
            // run with the smallest error.
            return new FittingResult
            {
                Tsi = t3Results[best],
                T1 = t1Results[best],
                T2 = t2Results[best],
                Th = 0.0,
                Summe_h = 0.0,
                TM = 0.0,
                TL = 0.0,
                TC = 0.0,
                D = 0.0,
                Converged = convergedResults[best],
                Typ = FitErgebnis.NON_MECHANIK
            };
        }

        /// <summary>
        /// Fits a second-order lag with dead time, e^(-jωTt)/(1 + jωT1 - ω²T2²), by
        /// Levenberg–Marquardt in T1, T2 and Tt. Five runs start with all three at 0.1, 0.01,
        /// 0.001, 0.0001 or 0.00001. A run stops at an error change of at most 1E-22 or after 900
        /// iterations, and no sign condition on T1 is imposed. Afterwards,
        /// Plausibilisierung_Totzeit may swap the chosen run for one with near-equal error and
        /// negligible dead time, and an error above 1000 marks the result as not converged.
        /// </summary>
        public static FittingResult FitCTRL_PT2_mTz(
      double[] Frequency,
      double[] Amplitude,
      double[] Phase)
        {
            int paramCount = 3;
            double[] jacobianRe = new double[paramCount];
            double[] jacobianIm = new double[paramCount];
            double[,] hessianBase = new double[paramCount, paramCount];
            double[,] hessian = new double[paramCount, paramCount];
            double[] gradient = new double[paramCount];
            double[] step = new double[paramCount];
            bool converged = false;
            // Five start values, one decade more than the other fits, each used for T1, T2 and the
            // dead time alike.
            double[] startValues = new double[5]
            {
        1.0 / 10.0,
        1.0 / 100.0,
        1.0 / 1000.0,
        1.0 / 10000.0,
        1.0 / 100000.0
            };
            double[] t1Results = new double[5];
            double[] t2Results = new double[5];
            double[] deadTimeResults = new double[5];
            double[] chiResults = new double[5];
            bool[] convergedResults = new bool[5];
            int best = 0;
            int count = Frequency.Length;
            int run = 0;
            foreach (double startValue in startValues)
            {
                double t1Result = 0.0;
                double t2Result = 0.0;
                double deadTimeResult = 0.0;
                double lambda = 1.0 / 1000.0;
                double chiSquareNew = 0.0;
                double chiSquarePrevious = 0.0;
                double t1 = startValue;
                double t2 = startValue;
                double deadTime = startValue;
                int iteration = 0;
                bool finished = false;
                while (!finished)
                {
                    double chiSquare = 0.0;
                    for (int row = 0; row < paramCount; ++row)
                    {
                        gradient[row] = 0.0;
                        for (int col = 0; col < paramCount; ++col)
                            hessian[row, col] = 0.0;
                    }
                    for (int index = 0; index < count; ++index)
                    {
                        double omega = 2.0 * Math.PI * Frequency[index];
                        double omega2 = omega * omega;
                        double t2Squared = t2 * t2;
                        double realPart = t2Squared * omega2 - 1.0;
                        double imagPart = t1 * omega;
                        // The dead time enters as a rotation by -ωTt. Its sine and cosine are
                        // formed once per sample and used in both errors and all derivatives.
                        double sinDelay = Math.Sin(deadTime * omega);
                        double cosDelay = Math.Cos(deadTime * omega);
                        double denominator = realPart * realPart + imagPart * imagPart;
                        double denominator2 = denominator * denominator;
                        double measuredRe = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Cos(Phase[index] * Math.PI / 180.0);
                        double measuredIm = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Sin(Phase[index] * Math.PI / 180.0);
                        // The model's real part is (cos·(1 - T2²ω²) - sin·T1ω)/den, which equals
                        // -(cos·realPart + sin·imagPart)/den, so the error adds that bracket. The
                        // imaginary part follows the same way from rotating (1 - T2²ω² - jT1ω) by
                        // -ωTt.
                        double errorRe = measuredRe + (cosDelay * realPart + sinDelay * imagPart) / denominator;
                        double errorIm = measuredIm + (cosDelay * imagPart - sinDelay * realPart) / denominator;
                        chiSquare = chiSquare + errorRe * errorRe + errorIm * errorIm;
                        double termRe = errorRe * (2.0 * omega * imagPart * (cosDelay * realPart + sinDelay * imagPart) / denominator2 - omega * sinDelay / denominator);
                        double termIm = errorIm * (2.0 * omega * imagPart * (cosDelay * imagPart - sinDelay * realPart) / denominator2 - omega * cosDelay / denominator);
                        gradient[0] = gradient[0] + termRe + termIm;
                        termRe = errorRe * (4.0 * t2 * omega2 * realPart * (cosDelay * realPart + sinDelay * imagPart) / denominator2 - 2.0 * t2 * omega2 * cosDelay / denominator);
                        termIm = errorIm * (4.0 * t2 * omega2 * realPart * (cosDelay * imagPart - sinDelay * realPart) / denominator2 + 2.0 * t2 * omega2 * sinDelay / denominator);
                        gradient[1] = gradient[1] + termRe + termIm;
                        // Entry 2 is the dead-time derivative. Differentiating the rotation by
                        // -ωTt multiplies by -jω, which swaps and re-signs the two brackets and
                        // adds the factor ω. There is no den² term because den does not depend on
                        // Tt.
                        termRe = errorRe * ((sinDelay * realPart - cosDelay * imagPart) * omega / denominator);
                        termIm = errorIm * ((sinDelay * imagPart + cosDelay * realPart) * omega / denominator);
                        gradient[2] = gradient[2] + termRe + termIm;
                        jacobianRe[0] = 2.0 * omega * imagPart * (cosDelay * realPart + sinDelay * imagPart) / denominator2 - sinDelay * omega / denominator;
                        jacobianRe[1] = 4.0 * t2 * omega2 * realPart * (cosDelay * realPart + sinDelay * imagPart) / denominator2 - 2.0 * t2 * omega2 * cosDelay / denominator;
                        jacobianRe[2] = (sinDelay * realPart - cosDelay * imagPart) * omega / denominator;
                        jacobianIm[0] = 2.0 * omega * imagPart * (cosDelay * imagPart - sinDelay * realPart) / denominator2 - cosDelay * omega / denominator;
                        jacobianIm[1] = 4.0 * t2 * omega2 * realPart * (cosDelay * imagPart - sinDelay * realPart) / denominator2 + 2.0 * t2 * omega2 * sinDelay / denominator;
                        jacobianIm[2] = (sinDelay * imagPart + cosDelay * realPart) * omega / denominator;
                        for (int row = 0; row < paramCount; ++row)
                        {
                            for (int col = 0; col < paramCount; ++col)
                                hessian[row, col] = hessian[row, col] + jacobianRe[row] * jacobianRe[col] + jacobianIm[row] * jacobianIm[col];
                        }
                    }
                    for (int row = 0; row < paramCount; ++row)
                    {
                        for (int col = 0; col < paramCount; ++col)
                            hessianBase[row, col] = hessian[row, col];
                    }
                    bool improving = true;
                    int attempts = 0;
                    // Damped attempts as in the other fits; all three parameters move together,
                    // and the tenth trial is kept even if it is worse.
                    while (improving && attempts < 10)
                    {
                        for (int row = 0; row < paramCount; ++row)
                        {
                            for (int col = 0; col < paramCount; ++col)
                            {
                                if (row == col)
                                    hessian[row, col] = hessianBase[row, col] * (1.0 + lambda);
                                else
                                    hessian[row, col] = hessianBase[row, col];
                            }
                        }
                        Fitting.Ident_MatrixInvert(hessian, paramCount);
                        Fitting.Ident_MatrixVectorMul(step, hessian, gradient, paramCount, paramCount);
                        double t1Trial = t1 + step[0];
                        double t2Trial = t2 + step[1];
                        double deadTimeTrial = deadTime + step[2];
                        chiSquareNew = 0.0;
                        for (int index = 0; index < count; ++index)
                        {
                            double omega = 2.0 * Math.PI * Frequency[index];
                            double omega2 = omega * omega;
                            double t2Squared = t2Trial * t2Trial;
                            double realPart = t2Squared * omega2 - 1.0;
                            double imagPart = t1Trial * omega;
                            double sinDelay = Math.Sin(deadTimeTrial * omega);
                            double cosDelay = Math.Cos(deadTimeTrial * omega);
                            double denominator = realPart * realPart + imagPart * imagPart;
                            double measuredRe = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Cos(Phase[index] * Math.PI / 180.0);
                            double measuredIm = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Sin(Phase[index] * Math.PI / 180.0);
                            double errorRe = measuredRe + (cosDelay * realPart + sinDelay * imagPart) / denominator;
                            double errorIm = measuredIm + (cosDelay * imagPart - sinDelay * realPart) / denominator;
                            chiSquareNew = chiSquareNew + errorRe * errorRe + errorIm * errorIm;
                        }
                        if (chiSquareNew > chiSquare)
                        {
                            lambda *= 10.0;
                            ++attempts;
                            if (attempts == 10)
                            {
                                t1 = t1Trial;
                                t2 = t2Trial;
                                deadTime = deadTimeTrial;
                            }
                        }
                        else
                        {
                            lambda *= 0.5;
                            t1 = t1Trial;
                            t2 = t2Trial;
                            deadTime = deadTimeTrial;
                            improving = false;
                        }
                    }
                    double change = chiSquareNew - chiSquarePrevious;
                    chiSquarePrevious = chiSquareNew;
                    if (change < 0.0)
                        change = -change;
                    // The tolerance 1E-22 is far below the other fits' 1E-09 and 1E-12, and the
                    // limit is 900 iterations instead of 300. Reaching the limit counts as failure
                    // with error 100000.
                    if (iteration > 0 && (change <= 1E-22 || iteration == 900))
                    {
                        if (iteration == 900)
                        {
                            t1Result = 0.0;
                            t2Result = 0.0;
                            deadTimeResult = 0.0;
                            chiSquareNew = 100000.0;
                            converged = false;
                        }
                        else
                        {
                            // Without a T1 sign test, every run that stops before 900 iterations
                            // counts as converged. T2 is reported as a magnitude. A dead time that
                            // is negative, NaN or infinite becomes 0, as do NaN or infinite T1 and
                            // T2.
                            t1Result = t1;
                            t2Result = Math.Abs(t2);
                            deadTimeResult = deadTime;
                            if (double.IsNaN(t1Result) || double.IsPositiveInfinity(t1Result) || double.IsNegativeInfinity(t1Result))
                                t1Result = 0.0;
                            if (double.IsNaN(t2Result) || double.IsPositiveInfinity(t2Result) || double.IsNegativeInfinity(t2Result))
                                t2Result = 0.0;
                            if (double.IsNaN(deadTimeResult) || double.IsPositiveInfinity(deadTimeResult) || double.IsNegativeInfinity(deadTimeResult) || deadTimeResult < 0.0)
                                deadTimeResult = 0.0;
                            converged = true;
                        }
                        finished = true;
                    }
                    ++iteration;
                }
                t1Results[run] = t1Result;
                t2Results[run] = t2Result;
                deadTimeResults[run] = deadTimeResult;
                chiResults[run] = chiSquareNew;
                convergedResults[run] = converged;
                if (run > 0 && chiResults[run] < chiResults[best])
                    best = run;
                ++run;
            }
            // Before reporting, the chosen run may be replaced by one whose error is within 10
            // percent and whose dead time is at most 1 ms, provided the chosen one has more than 1
            // ms.
            best = Fitting.Plausibilisierung_Totzeit(deadTimeResults, chiResults, best);
            // An error sum above 1000 marks the reported run as not converged, even after a swap.
            if (chiResults[best] > 1000.0)
                convergedResults[best] = false;
            // The dead time is returned through Tsi, together with T1 and T2 of the same run.
            return new FittingResult
            {
                Tsi = deadTimeResults[best],
                T1 = t1Results[best],
                T2 = t2Results[best],
                Th = 0.0,
                Summe_h = 0.0,
                TM = 0.0,
                TL = 0.0,
                TC = 0.0,
                D = 0.0,
                Converged = convergedResults[best],
                Typ = FitErgebnis.NON_MECHANIK
            };
        }

        /// <summary>
        /// Fits a single rigid mass. Th_schaetzen in EMS_allgemein mode gives the integrator level;
        /// the data are multiplied by jω and divided by that level, and FitCTRL_PT2 fits what
        /// remains. The coefficient set stays all zero, so its root set holds only NaN with
        /// prefactor 1.
        /// </summary>
        public static FittingResult FitEMS1(
      double[] Frequency,
      double[] Amplitude,
      double[] Phase)
        {
            Hochlaufzeit hochlaufzeit = Fitting.Th_schaetzen(Frequency, Amplitude, Phase, Constants.Uebertragungsfunktion.EMS_allgemein);
            double Th = hochlaufzeit.Tges;
            double summe_h = hochlaufzeit.summe_h;
            Koeffizienten koeffizienten;
            koeffizienten.A1 = 0.0;
            koeffizienten.A2 = 0.0;
            koeffizienten.A3 = 0.0;
            koeffizienten.A4 = 0.0;
            koeffizienten.B1 = 0.0;
            koeffizienten.B2 = 0.0;
            koeffizienten.B3 = 0.0;
            koeffizienten.B4 = 0.0;
            koeffizienten.D1 = 0.0;
            koeffizienten.D2 = 0.0;
            koeffizienten.DF1 = 0.0;
            koeffizienten.DF2 = 0.0;
            // With every coefficient zero, none of the root branches runs, so every root field
            // stays NaN and vorfaktor stays 1.
            Pol_Nullstellen nullstellenberechnung = Fitting.Pol_Nullstellenberechnung(koeffizienten);
            int length = Frequency.Length;
            double[] phases = new double[length];
            double[] amplitudes = new double[length];
            for (int index = 0; index < length; ++index)
            {
                // Adding 90° and dividing out the level undo 1/(jω·T): the integrator's -90° and
                // its -20 dB per decade are removed. The phase is wrapped once into the ±180°
                // range. Example: -100° becomes -10°, and 100° becomes 190° and then -170°.
                double phase = Phase[index] + 90.0;
                if (phase >= 180.0)
                    phase -= 360.0;
                else if (phase <= -180.0)
                    phase += 360.0;
                phases[index] = phase;
                // For a pure integrator, A + 20·log10(f) equals summe_h at every frequency, so the
                // corrected amplitude is 0 dB there and only the remaining dynamics show.
                amplitudes[index] = Amplitude[index] + 20.0 * Math.Log10(Frequency[index]) - summe_h;
            }
            // Sample 0 is overwritten with sample 1, so whatever the first frequency produced (a
            // frequency of 0 would give log10 = -infinity) never enters the fit. The arrays need
            // at least two entries.
            phases[0] = phases[1];
            amplitudes[0] = amplitudes[1];
            // The PT2 fit sees the original frequencies but the corrected amplitudes and phases.
            // Its Tsi is 0, and Th and summe_h come from the level estimate.
            FittingResult fittingResult = Fitting.FitCTRL_PT2(Frequency, amplitudes, phases);
            return new FittingResult
            {
                Tsi = fittingResult.Tsi,
                T1 = fittingResult.T1,
                T2 = fittingResult.T2,
                Th = Th,
                Summe_h = summe_h,
                TM = 0.0,
                TL = 0.0,
                TC = 0.0,
                D = 0.0,
                Converged = fittingResult.Converged,
                Koeffizient = koeffizienten,
                PolNullstellen = nullstellenberechnung,
                Typ = FitErgebnis.EMS
            };
        }

        /// <summary>
        /// Fits a two-mass model in stages. Th_schaetzen gives the integrator time and level, and
        /// ResonanzfrequenzenSuchen the first minimum and maximum. The data are multiplied by jω,
        /// divided by the level and by the given lag with dead time, and the rest is fitted as (1 +
        /// jωc1 - ω²c3)/(1 + jωc1 - ω²c2) from 16 starts. The best run is mapped to TM, TL, TC and
        /// D. If that run failed, or its roots miss the measured extremes by over 20 percent,
        /// formulas using the two extreme points replace it.
        /// </summary>
        public static FittingResult FitZMS1(
      double[] Frequency,
      double[] Amplitude,
      double[] Phase,
      double T1,
      double T2,
      double Ttot)
        {
            bool converged = false;
            int paramCount = 3;
            double[] jacobianRe = new double[paramCount];
            double[] jacobianIm = new double[paramCount];
            double[,] hessianBase = new double[paramCount, paramCount];
            double[,] hessian = new double[paramCount, paramCount];
            double[] gradient = new double[paramCount];
            double[] step = new double[paramCount];
            double[] startValues = new double[4]
            {
        1.0 / 100.0,
        1.0 / 1000.0,
        1.0 / 10000.0,
        1.0 / 100000.0
            };
            // Second start grid: coeff2 starts at the start value divided by 1, 10, 100 or 1000.
            // Each start value therefore gives four runs, and the result arrays need 4·4 = 16
            // slots.
            double[] ratios = new double[4]
            {
        1.0,
        10.0,
        100.0,
        1000.0
            };
            double[] tlResults = new double[16];
            double[] tmResults = new double[16];
            double[] tcResults = new double[16];
            double[] dampingResults = new double[16];
            double[] chiResults = new double[16];
            bool[] convergedResults = new bool[16];
            int best = 0;
            int count = Frequency.Length;
            // All 16 result slots start as a failed run with zero values before any fit.
            for (int run = 0; run < 16; ++run)
            {
                tlResults[run] = 0.0;
                tmResults[run] = 0.0;
                tcResults[run] = 0.0;
                dampingResults[run] = 0.0;
                chiResults[run] = 0.0;
                convergedResults[run] = false;
            }
            // Both helpers see the raw data: the level estimate runs in the non-EMS mode, and the
            // extreme search is normalized with the resulting time.
            Hochlaufzeit hochlaufzeit = Fitting.Th_schaetzen(Frequency, Amplitude, Phase, Constants.Uebertragungsfunktion.MMS_allgemein);
            double runUpTime = hochlaufzeit.Tges;
            double summe_h = hochlaufzeit.summe_h;
            Resonanzstellen resonanzstellen = Fitting.ResonanzfrequenzenSuchen(Frequency, Amplitude, Phase, FitErgebnis.ZMS, runUpTime);
            Koeffizienten koeffizienten;
            double[] phases = new double[count];
            double[] amplitudes = new double[count];
            for (int index = 0; index < count; ++index)
            {
                double phase = Phase[index] + 90.0;
                if (phase >= 180.0)
                    phase -= 360.0;
                else if (phase <= -180.0)
                    phase += 360.0;
                phases[index] = phase;
                amplitudes[index] = Amplitude[index] + 20.0 * Math.Log10(Frequency[index]) - summe_h;
            }
            // Divides out the given lag with dead time, e^(-jωTtot)/(1 - ω²T2² + jωT1). Its phase,
            // from Atan2 in degrees, is subtracted and wrapped once, and its magnitude in dB is
            // subtracted. T1, T2 and Ttot are taken as given and not refined.
            for (int index = 0; index < count; ++index)
            {
                double omega = 2.0 * Math.PI * Frequency[index];
                double realPart = 1.0 - omega * omega * T2 * T2;
                double imagPart = omega * T1;
                double denominator = realPart * realPart + imagPart * imagPart;
                double cosDelay = Math.Cos(omega * Ttot);
                double sinDelay = Math.Sin(omega * Ttot);
                double modelRe = (realPart * cosDelay - imagPart * sinDelay) / denominator;
                double modelIm = -(imagPart * cosDelay + realPart * sinDelay) / denominator;
                double magnitude = Math.Sqrt(modelRe * modelRe + modelIm * modelIm);
                double phase = phases[index] - Math.Atan2(modelIm, modelRe) * 180.0 / Math.PI;
                if (phase >= 180.0)
                    phase -= 360.0;
                else if (phase <= -180.0)
                    phase += 360.0;
                phases[index] = phase;
                amplitudes[index] -= 20.0 * Math.Log10(magnitude);
            }
            // runIndex numbers the 16 runs as startIndex·4 + ratioIndex, following the nested
            // loops.
            int runIndex = 0;
            foreach (double startValue in startValues)
            {
                foreach (double ratio in ratios)
                {
                    double damping = 0.0;
                    double tc = 0.0;
                    double tl = 0.0;
                    double tm = 0.0;
                    double lambda = 0.001;
                    double chiSquareNew = 0.0;
                    double chiSquarePrevious = 0.0;
                    // coeff1 is the first-order coefficient shared by numerator and denominator,
                    // coeff2 the denominator's second-order coefficient and coeff3 the
                    // numerator's.
                    double coeff1 = startValue;
                    double coeff2 = startValue / ratio;
                    double coeff3 = startValue;
                    int iteration = 0;
                    bool finished = false;
                    while (!finished)
                    {
                        double chiSquare = 0.0;
                        for (int row = 0; row < 3; ++row)
                        {
                            gradient[row] = 0.0;
                            for (int col = 0; col < 3; ++col)
                                hessian[row, col] = 0.0;
                        }
                        // Model and derivatives are summed over every sample of the corrected
                        // arrays.
                        for (int index = 0; index < Frequency.Length; ++index)
                        {
                            double omega = 2.0 * Math.PI * Frequency[index];
                            double omega2 = omega * omega;
                            double omega3 = omega2 * omega;
                            // realA and realB are the negated real parts ω²c2 - 1 and ω²c3 - 1.
                            // Multiplying the numerator by the conjugate denominator gives real
                            // part realA·realB + ω²c1² and imaginary part c1·(c3 - c2)·ω³, both
                            // over den = realA² + ω²c1².
                            double realA = omega2 * coeff2 - 1.0;
                            double realB = omega2 * coeff3 - 1.0;
                            double dampingTerm = omega2 * coeff1 * coeff1;
                            double denominator = realA * realA + dampingTerm;
                            double modelRe = realA * realB + dampingTerm;
                            double modelIm = coeff1 * (coeff3 - coeff2) * omega3;
                            double measuredRe = Math.Pow(10.0, 0.05 * amplitudes[index]) * Math.Cos(phases[index] * Math.PI / 180.0);
                            double measuredIm = Math.Pow(10.0, 0.05 * amplitudes[index]) * Math.Sin(phases[index] * Math.PI / 180.0);
                            double errorRe = measuredRe - modelRe / denominator;
                            double errorIm = measuredIm - modelIm / denominator;
                            chiSquare = chiSquare + errorRe * errorRe + errorIm * errorIm;
                            // Both errors are divided by den once here, so the derivative
                            // expressions below carry one factor 1/den less. The error sum was
                            // taken before this division.
                            errorRe /= denominator;
                            errorIm /= denominator;
                            // Entry 0 is the coeff1 derivative, entry 1 the coeff2 derivative and
                            // entry 2 the coeff3 derivative. coeff3 sits only in the numerator, so
                            // its terms have no den² part.
                            double termRe = errorRe * 2.0 * coeff1 * omega2 * (1.0 - modelRe / denominator);
                            double termIm = errorIm * ((coeff3 - coeff2) * omega3 - 2.0 * coeff1 * omega2 * modelIm / denominator);
                            gradient[0] = gradient[0] + termRe + termIm;
                            termRe = errorRe * (omega2 * realB - 2.0 * omega2 * realA * modelRe / denominator);
                            termIm = errorIm * (-omega3 * coeff1 - 2.0 * omega2 * realA * modelIm / denominator);
                            gradient[1] = gradient[1] + termRe + termIm;
                            termRe = errorRe * (omega2 * realA);
                            termIm = errorIm * (omega3 * coeff1);
                            gradient[2] = gradient[2] + termRe + termIm;
                            // The Jacobian entries are the same derivatives written with their
                            // full 1/den and 1/den² factors, for the normal matrix.
                            jacobianRe[0] = 2.0 * coeff1 * omega2 / denominator - 2.0 * coeff1 * omega2 * modelRe / (denominator * denominator);
                            jacobianRe[1] = omega2 * realB / denominator - 2.0 * omega2 * realA * modelRe / (denominator * denominator);
                            jacobianRe[2] = omega2 * realA / denominator;
                            jacobianIm[0] = (coeff3 - coeff2) * omega3 / denominator - 2.0 * coeff1 * omega2 * modelIm / (denominator * denominator);
                            jacobianIm[1] = -omega3 * coeff1 / denominator - 2.0 * omega2 * realA * modelIm / (denominator * denominator);
                            jacobianIm[2] = coeff1 * omega3 / denominator;
                            for (int row = 0; row < 3; ++row)
                            {
                                for (int col = 0; col < 3; ++col)
                                    hessian[row, col] = hessian[row, col] + jacobianRe[row] * jacobianRe[col] + jacobianIm[row] * jacobianIm[col];
                            }
                        }
                        for (int row = 0; row < 3; ++row)
                        {
                            for (int col = 0; col < 3; ++col)
                                hessianBase[row, col] = hessian[row, col];
                        }
                        bool improving = true;
                        int attempts = 0;
                        // Damped attempts with the same rules as the single-run fits; λ belongs to
                        // the run and restarts at 0.001 for each (start, ratio) pair.
                        while (improving && attempts < 10)
                        {
                            for (int row = 0; row < 3; ++row)
                            {
                                for (int col = 0; col < 3; ++col)
                                {
                                    if (row == col)
                                        hessian[row, col] = hessianBase[row, col] * (1.0 + lambda);
                                    else
                                        hessian[row, col] = hessianBase[row, col];
                                }
                            }
                            Fitting.Ident_MatrixInvert(hessian, 3);
                            Fitting.Ident_MatrixVectorMul(step, hessian, gradient, 3, 3);
                            double coeff1Trial = coeff1 + step[0];
                            double coeff2Trial = coeff2 + step[1];
                            double coeff3Trial = coeff3 + step[2];
                            chiSquareNew = 0.0;
                            for (int index = 0; index < Frequency.Length; ++index)
                            {
                                double omega = 2.0 * Math.PI * Frequency[index];
                                double omega2 = omega * omega;
                                double omega3 = omega2 * omega;
                                double realA = omega2 * coeff2Trial - 1.0;
                                double realB = omega2 * coeff3Trial - 1.0;
                                double dampingTerm = omega2 * coeff1Trial * coeff1Trial;
                                double denominator = realA * realA + dampingTerm;
                                double modelRe = realA * realB + dampingTerm;
                                double modelIm = coeff1Trial * (coeff3Trial - coeff2Trial) * omega3;
                                double measuredRe = Math.Pow(10.0, 0.05 * amplitudes[index]) * Math.Cos(phases[index] * Math.PI / 180.0);
                                double measuredIm = Math.Pow(10.0, 0.05 * amplitudes[index]) * Math.Sin(phases[index] * Math.PI / 180.0);
                                double errorRe = measuredRe - modelRe / denominator;
                                double errorIm = measuredIm - modelIm / denominator;
                                chiSquareNew = chiSquareNew + errorRe * errorRe + errorIm * errorIm;
                            }
                            if (chiSquareNew > chiSquare)
                            {
                                lambda *= 10.0;
                                ++attempts;
                                if (attempts == 10)
                                {
                                    coeff1 = coeff1Trial;
                                    coeff2 = coeff2Trial;
                                    coeff3 = coeff3Trial;
                                }
                            }
                            else
                            {
                                lambda *= 0.5;
                                coeff1 = coeff1Trial;
                                coeff2 = coeff2Trial;
                                coeff3 = coeff3Trial;
                                improving = false;
                            }
                        }
                        double change = chiSquareNew - chiSquarePrevious;
                        chiSquarePrevious = chiSquareNew;
                        if (change < 0.0)
                            change = -change;
                        // Each run stops at an error change of at most 1E-09 or at 300 iterations.
                        if (iteration > 0 && (change <= 1E-09 || iteration == 300))
                        {
                            if (iteration == 300)
                            {
                                damping = 0.0;
                                tc = 0.0;
                                tl = 0.0;
                                tm = runUpTime;
                                converged = false;
                            }
                            else if (coeff2 * coeff3 > 0.0)
                            {
                                double product = coeff2 * runUpTime;
                                tm = product / coeff3;
                                // When tm is not below Th, which for positive Th means
                                // coeff2/coeff3 is at least 1, tl and tc are set to 0 and tm to
                                // Th.
                                if (runUpTime > tm)
                                {
                                    tl = runUpTime - tm;
                                    tc = product / (tm * tl);
                                }
                                else
                                {
                                    tl = 0.0;
                                    tc = 0.0;
                                    tm = runUpTime;
                                }
                                // D = |coeff1/tc|, so tc·D recovers |coeff1|. With tc = 0 this is
                                // infinite, or NaN for coeff1 = 0, and the checks below turn it
                                // into 0; the same guard cleans tm, tl and tc.
                                damping = Math.Abs(coeff1 / tc);
                                if (double.IsNaN(damping) || double.IsPositiveInfinity(damping) || double.IsNegativeInfinity(damping))
                                    damping = 0.0;
                                if (double.IsNaN(tm) || double.IsPositiveInfinity(tm) || double.IsNegativeInfinity(tm))
                                    tm = 0.0;
                                if (double.IsNaN(tl) || double.IsPositiveInfinity(tl) || double.IsNegativeInfinity(tl))
                                    tl = 0.0;
                                if (double.IsNaN(tc) || double.IsPositiveInfinity(tc) || double.IsNegativeInfinity(tc))
                                    tc = 0.0;
                                converged = true;
                            }
                            else
                            {
                                damping = 0.0;
                                tc = 0.0;
                                tl = 0.0;
                                tm = runUpTime;
                                converged = false;
                            }
                            finished = true;
                        }
                        ++iteration;
                    }
                    // Results are stored per (start, ratio) pair in loop order, and best moves
                    // only on a strictly smaller error.
                    tlResults[runIndex] = tl;
                    tmResults[runIndex] = tm;
                    tcResults[runIndex] = tc;
                    dampingResults[runIndex] = damping;
                    chiResults[runIndex] = chiSquareNew;
                    convergedResults[runIndex] = converged;
                    if (runIndex > 0 && chiResults[runIndex] < chiResults[best])
                        best = runIndex;
                    ++runIndex;
                }
            }
            // Coefficients of the fitted form: A1 = B1 = tc·D, A2 = tc·tl·tm/Th and B2 = tc·tl.
            // When tc is positive these reproduce |coeff1|, coeff2 and coeff3. Only first- and
            // second-order terms are set.
            if (convergedResults[best])
            {
                koeffizienten.A1 = tcResults[best] * dampingResults[best];
                koeffizienten.A2 = tcResults[best] * tlResults[best] * tmResults[best] / runUpTime;
                koeffizienten.A3 = 0.0;
                koeffizienten.A4 = 0.0;
                koeffizienten.B1 = tcResults[best] * dampingResults[best];
                koeffizienten.B2 = tcResults[best] * tlResults[best];
                koeffizienten.B3 = 0.0;
                koeffizienten.B4 = 0.0;
                koeffizienten.D1 = 0.0;
                koeffizienten.D2 = 0.0;
                koeffizienten.DF1 = 0.0;
                koeffizienten.DF2 = 0.0;
                // double.Epsilon is the smallest positive double, so the test passes only for
                // exact zeros, and only an all-zero set marks failure. The single & evaluates
                // every operand but gives the same truth value as &&.
                if (Math.Abs(koeffizienten.A1) < double.Epsilon & Math.Abs(koeffizienten.A2) < double.Epsilon & Math.Abs(koeffizienten.B1) < double.Epsilon & Math.Abs(koeffizienten.B2) < double.Epsilon)
                    convergedResults[best] = false;
            }
            else
            {
                koeffizienten.A1 = 0.0;
                koeffizienten.A2 = 0.0;
                koeffizienten.A3 = 0.0;
                koeffizienten.A4 = 0.0;
                koeffizienten.B1 = 0.0;
                koeffizienten.B2 = 0.0;
                koeffizienten.B3 = 0.0;
                koeffizienten.B4 = 0.0;
                koeffizienten.D1 = 0.0;
                koeffizienten.D2 = 0.0;
                koeffizienten.DF1 = 0.0;
                koeffizienten.DF2 = 0.0;
            }
            // Only A1, A2, B1 and B2 can be nonzero, so the quadratic branches fill roots 1 and 2
            // of each polynomial and leave roots 3 and 4 as NaN. This is why only the first eight
            // fields are checked here.
            Pol_Nullstellen nullstellenberechnung = Fitting.Pol_Nullstellenberechnung(koeffizienten);
            if (double.IsNaN(nullstellenberechnung.Re_N1) | double.IsNaN(nullstellenberechnung.Re_N2) | double.IsNaN(nullstellenberechnung.Re_P1) | double.IsNaN(nullstellenberechnung.Re_P2) | double.IsNaN(nullstellenberechnung.Im_N1) | double.IsNaN(nullstellenberechnung.Im_N2) | double.IsNaN(nullstellenberechnung.Im_P1) | double.IsNaN(nullstellenberechnung.Im_P2))
                convergedResults[best] = false;
            // Relative mismatch between the measured maximum's angular frequency and the imaginary
            // part of the first denominator root. Example: Freq_max1 50 Hz gives 314.2 rad/s;
            // against Im_P1 = 300 the deviation is |1 - 1.047| ≈ 0.047. A NaN, or an imaginary
            // part below double.Epsilon (which includes real roots), scores 1000.
            double poleDeviation;
            if (double.IsNaN(nullstellenberechnung.Im_P1) | nullstellenberechnung.Im_P1 < double.Epsilon)
                poleDeviation = 1000.0;
            else
                poleDeviation = Math.Abs(1.0 - resonanzstellen.Freq_max1 * 2.0 * Math.PI / nullstellenberechnung.Im_P1);
            // The same test for the measured minimum against the first numerator root.
            double zeroDeviation;
            if (double.IsNaN(nullstellenberechnung.Im_N1) | nullstellenberechnung.Im_N1 < double.Epsilon)
                zeroDeviation = 1000.0;
            else
                zeroDeviation = Math.Abs(1.0 - resonanzstellen.Freq_min1 * 2.0 * Math.PI / nullstellenberechnung.Im_N1);
            bool deviationTooLarge = false;
            // A mismatch above 20 percent at either point, or a failed fit, triggers the
            // closed-form estimate below.
            if (poleDeviation > 0.2 | zeroDeviation > 0.2)
                deviationTooLarge = true;
            if (deviationTooLarge | !convergedResults[best])
            {
                // Closed-form fallback from the two extreme points alone. It uses the form (1 +
                // 2·DF·s/wZero + s²/wZero²)/(1 + 2·D·s/wPole + s²/wPole²). The measured magnitudes
                // at wZero and wPole give two equations that are linear in D² and DF².
                double wZero = 2.0 * Math.PI * resonanzstellen.Freq_min1;
                double wPole = 2.0 * Math.PI * resonanzstellen.Freq_max1;
                double ampZero = Math.Pow(10.0, resonanzstellen.Ampl_min1 / 20.0);
                double ampPole = Math.Pow(10.0, resonanzstellen.Ampl_max1 / 20.0);
                // Equation at wZero: the numerator reduces to 2j·DF, so 4·DF² =
                // ampZero²·(zeroRatioRe² + zeroRatioIm²·D²), written as zeroFactor·DF² +
                // zeroCoeff·D² = zeroConst.
                double zeroRatioRe = 1.0 - wZero * wZero / (wPole * wPole);
                double zeroRatioIm = 2.0 * wZero / wPole;
                double zeroConst = ampZero * ampZero * zeroRatioRe * zeroRatioRe;
                double zeroFactor = 4.0;
                double zeroCoeff = -ampZero * ampZero * zeroRatioIm * zeroRatioIm;
                // Equation at wPole: the denominator reduces to 2j·D, so 4·ampPole²·D² =
                // poleRatioRe² + poleRatioIm²·DF², written as poleCoeff·DF² + poleFactor·D² =
                // poleConst.
                double poleRatioRe = 1.0 - wPole * wPole / (wZero * wZero);
                double poleRatioIm = 2.0 * wPole / wZero;
                double poleConst = -poleRatioRe * poleRatioRe;
                double poleCoeff = poleRatioIm * poleRatioIm;
                double poleFactor = -4.0 * ampPole * ampPole;
                // Substituting DF² from the first equation into the second gives D² directly, and
                // DF² then follows from the first. A negative result makes the square roots below
                // NaN.
                double poleDampingSquared = (poleConst - poleCoeff * zeroConst / zeroFactor) / (poleFactor - poleCoeff * zeroCoeff / zeroFactor);
                double zeroDampingSquared = (zeroConst - zeroCoeff * poleDampingSquared) / zeroFactor;
                koeffizienten.D1 = Math.Sqrt(poleDampingSquared);
                koeffizienten.D2 = 0.0;
                koeffizienten.DF1 = Math.Sqrt(zeroDampingSquared);
                koeffizienten.DF2 = 0.0;
                // Coefficients of that form: A1 = 2D/wPole, A2 = 1/wPole², B1 = 2DF/wZero and B2 =
                // 1/wZero². Example: wPole 100 rad/s with D 0.5 gives A1 0.01 and A2 0.0001, whose
                // roots are -50 ± 86.6j.
                koeffizienten.A1 = 2.0 * Math.Sqrt(poleDampingSquared) / wPole;
                koeffizienten.A2 = 1.0 / (wPole * wPole);
                koeffizienten.A3 = 0.0;
                koeffizienten.A4 = 0.0;
                koeffizienten.B1 = 2.0 * Math.Sqrt(zeroDampingSquared) / wZero;
                koeffizienten.B2 = 1.0 / (wZero * wZero);
                koeffizienten.B3 = 0.0;
                koeffizienten.B4 = 0.0;
                nullstellenberechnung = Fitting.Pol_Nullstellenberechnung(koeffizienten);
                // tm follows from A2/B2 = tm/Th, so tm = Th·wZero²/wPole². Example: a minimum at
                // 20 Hz and a maximum at 40 Hz give tm = Th/4. Values below 0 or above Th fall
                // back to Th.
                double tmEstimate = koeffizienten.A2 * runUpTime / koeffizienten.B2;
                if (tmEstimate < 0.0 | tmEstimate > runUpTime)
                    tmEstimate = runUpTime;
                // tl is held at 1E-06 or more, so the division for tc stays finite.
                double tlEstimate = runUpTime - tmEstimate;
                if (tlEstimate < double.Epsilon)
                    tlEstimate = 1E-06;
                // tc = B2/tl reproduces B2 = tc·tl. D averages the two first-order coefficients as
                // (A1 + B1)/(2·tc), because the iterative model uses one shared first-order
                // coefficient.
                double tcEstimate = koeffizienten.B2 / tlEstimate;
                double dampingEstimate = (koeffizienten.A1 + koeffizienten.B1) / (2.0 * tcEstimate);
                tmResults[best] = tmEstimate;
                tlResults[best] = tlEstimate;
                tcResults[best] = tcEstimate;
                dampingResults[best] = dampingEstimate;
                // Once the fallback runs, the result is reported as converged regardless of the
                // earlier checks.
                convergedResults[best] = true;
            }
            // T1, T2 and Ttot are passed through unchanged. Th, summe_h, the extreme points,
            // coefficients and roots are returned with the mapped times.
            return new FittingResult
            {
                Tsi = Ttot,
                T1 = T1,
                T2 = T2,
                Th = runUpTime,
                Summe_h = summe_h,
                TM = tmResults[best],
                TL = tlResults[best],
                TC = tcResults[best],
                D = dampingResults[best],
                Converged = convergedResults[best],
                Resonanz = resonanzstellen,
                Koeffizient = koeffizienten,
                PolNullstellen = nullstellenberechnung,
                Typ = FitErgebnis.ZMS
            };
        }

        /// <summary>
        /// Fits a three-mass form whose numerator and denominator are fourth-order polynomials in s
        /// = jω sharing the first-order coefficient: (1 + a1·s + b2·s² + b3·s³ + b4·s⁴)/(1 + a1·s +
        /// a2·s² + a3·s³ + a4·s⁴). The data are normalized as in FitZMS1. Forty-five
        /// Levenberg–Marquardt runs are seeded from the two extreme pairs and a damping grid. The
        /// best run's coefficients yield dampings and roots.
        /// </summary>
        public static FittingResult FitDMS2(
      double[] Frequency,
      double[] Amplitude,
      double[] Phase,
      double T1,
      double T2,
      double Ttot)
        {
            bool converged = false;
            int paramCount = 7;
            double[] jacobianRe = new double[paramCount];
            double[] jacobianIm = new double[paramCount];
            double[,] hessianBase = new double[paramCount, paramCount];
            double[,] hessian = new double[paramCount, paramCount];
            double[] gradient = new double[paramCount];
            double[] step = new double[paramCount];
            // Damping guesses over five decades, each scaled by nine factors from 0.8 to 1.2, give
            // 5·9 = 45 runs; the product dampingStart·factor enters every seed below.
            double[] dampingStarts = new double[5]
            {
        100.0,
        10.0,
        1.0,
        0.1,
        0.01
            };
            double[] factors = new double[9]
            {
        0.8,
        0.85,
        0.9,
        0.95,
        1.0,
        1.05,
        1.1,
        1.15,
        1.2
            };
            int runCount = 45;
            double[] a1Results = new double[runCount];
            double[] a2Results = new double[runCount];
            double[] a3Results = new double[runCount];
            double[] a4Results = new double[runCount];
            double[] b2Results = new double[runCount];
            double[] b3Results = new double[runCount];
            double[] b4Results = new double[runCount];
            double[] chiResults = new double[runCount];
            bool[] convergedResults = new bool[runCount];
            int best = 0;
            int count = Frequency.Length;
            for (int run = 0; run < runCount; ++run)
            {
                a1Results[run] = 0.0;
                a2Results[run] = 0.0;
                a3Results[run] = 0.0;
                a4Results[run] = 0.0;
                b2Results[run] = 0.0;
                b3Results[run] = 0.0;
                b4Results[run] = 0.0;
                chiResults[run] = 0.0;
                convergedResults[run] = false;
            }
            Hochlaufzeit hochlaufzeit = Fitting.Th_schaetzen(Frequency, Amplitude, Phase, Constants.Uebertragungsfunktion.MMS_allgemein);
            double runUpTime = hochlaufzeit.Tges;
            double summe_h = hochlaufzeit.summe_h;
            // Starts from the default struct, so fields not written later stay zero.
            Koeffizienten koeffizienten = default(Koeffizienten);
            Resonanzstellen resonanzstellen = Fitting.ResonanzfrequenzenSuchen(Frequency, Amplitude, Phase, FitErgebnis.DMS, runUpTime);
            double[] phases = new double[count];
            double[] amplitudes = new double[count];
            // Normalization and removal of the given lag with dead time follow the same steps as
            // in FitZMS1, applied again to the raw inputs.
            for (int index = 0; index < count; ++index)
            {
                double phase = Phase[index] + 90.0;
                if (phase >= 180.0)
                    phase -= 360.0;
                else if (phase <= -180.0)
                    phase += 360.0;
                phases[index] = phase;
                amplitudes[index] = Amplitude[index] + 20.0 * Math.Log10(Frequency[index]) - summe_h;
            }
            for (int index = 0; index < count; ++index)
            {
                double omega = 2.0 * Math.PI * Frequency[index];
                double realPart = 1.0 - omega * omega * T2 * T2;
                double imagPart = omega * T1;
                double denominator = realPart * realPart + imagPart * imagPart;
                double cosDelay = Math.Cos(omega * Ttot);
                double sinDelay = Math.Sin(omega * Ttot);
                double modelRe = (realPart * cosDelay - imagPart * sinDelay) / denominator;
                double modelIm = -(imagPart * cosDelay + realPart * sinDelay) / denominator;
                double magnitude = Math.Sqrt(modelRe * modelRe + modelIm * modelIm);
                double phase = phases[index] - Math.Atan2(modelIm, modelRe) * 180.0 / Math.PI;
                if (phase >= 180.0)
                    phase -= 360.0;
                else if (phase <= -180.0)
                    phase += 360.0;
                phases[index] = phase;
                amplitudes[index] -= 20.0 * Math.Log10(magnitude);
            }
            int runIndex = 0;
            // Angular frequencies of the two minima and two maxima from the DMS search. The seeds
            // below divide by them, so a zero frequency gives infinite seeds.
            double wMin1 = 2.0 * Math.PI * resonanzstellen.Freq_min1;
            double wMin2 = 2.0 * Math.PI * resonanzstellen.Freq_min2;
            double wMax1 = 2.0 * Math.PI * resonanzstellen.Freq_max1;
            double wMax2 = 2.0 * Math.PI * resonanzstellen.Freq_max2;
            foreach (double dampingStart in dampingStarts)
            {
                foreach (double factor in factors)
                {
                    double lambda = 0.001;
                    double chiSquareNew = 0.0;
                    double chiSquarePrevious = 0.0;
                    // Denominator seeds come from the maxima and numerator seeds from the minima.
                    // a4 and b4 are the products 1/(w1²·w2²); a2 and b2 add 1/w1² + 1/w2² and a
                    // damping term; a1, a3 and b3 carry the damping guess. The numerator has no
                    // first-order seed of its own because it shares a1.
                    double a1 = 2.0 * dampingStart * factor * (1.0 / wMax1 + 1.0 / wMax2);
                    double a2 = 1.0 / (wMax1 * wMax1) + 1.0 / (wMax2 * wMax2) + 4.0 * dampingStart * factor / (wMax1 * wMax2);
                    double a3 = 2.0 * dampingStart * factor / (wMax1 * wMax2) * (1.0 / wMax2 + 1.0 / wMax1);
                    double a4 = 1.0 / (wMax1 * wMax1 * wMax2 * wMax2);
                    double b2 = 1.0 / (wMin1 * wMin1) + 1.0 / (wMin2 * wMin2) + 4.0 * dampingStart * factor / (wMin1 * wMin2);
                    double b3 = 2.0 * dampingStart * factor / (wMin1 * wMin2) * (1.0 / wMin2 + 1.0 / wMin1);
                    double b4 = 1.0 / (wMin1 * wMin1 * wMin2 * wMin2);
                    int iteration = 0;
                    bool finished = false;
                    while (!finished)
                    {
                        double chiSquare = 0.0;
                        for (int row = 0; row < 7; ++row)
                        {
                            gradient[row] = 0.0;
                            for (int col = 0; col < 7; ++col)
                                hessian[row, col] = 0.0;
                        }
                        for (int index = 0; index < Frequency.Length; ++index)
                        {
                            double omega = 2.0 * Math.PI * Frequency[index];
                            double omega2 = omega * omega;
                            double omega3 = omega2 * omega;
                            double omega4 = omega2 * omega2;
                            // With s = jω, the denominator is denRe + j·denIm = (1 - a2ω² + a4ω⁴)
                            // + j(a1ω - a3ω³), and the numerator is built the same way from a1,
                            // b2, b3 and b4. modelRe and modelIm are the numerator times the
                            // conjugate denominator, to be divided by den = |denominator|².
                            double numIm = omega * a1 - omega3 * b3;
                            double denIm = omega * a1 - omega3 * a3;
                            double numRe = 1.0 - omega2 * b2 + omega4 * b4;
                            double denRe = 1.0 - omega2 * a2 + omega4 * a4;
                            double denominator = denRe * denRe + denIm * denIm;
                            double modelRe = numRe * denRe + numIm * denIm;
                            double modelIm = numIm * denRe - numRe * denIm;
                            double denominator2 = denominator * denominator;
                            double measuredRe = Math.Pow(10.0, 0.05 * amplitudes[index]) * Math.Cos(phases[index] * Math.PI / 180.0);
                            double measuredIm = Math.Pow(10.0, 0.05 * amplitudes[index]) * Math.Sin(phases[index] * Math.PI / 180.0);
                            // Here the error is model minus measurement, the opposite of the other
                            // fits, and the gradient terms are signed to match. For b2, the term
                            // errorRe·ω²·denRe/den equals (measurement - model) times the model
                            // derivative -ω²·denRe/den, so the step still moves toward the data.
                            double errorRe = modelRe / denominator - measuredRe;
                            double errorIm = modelIm / denominator - measuredIm;
                            chiSquare = chiSquare + errorRe * errorRe + errorIm * errorIm;
                            // Dividing the errors by den once lets the terms below omit one power
                            // of den.
                            errorRe /= denominator;
                            errorIm /= denominator;
                            // a1 sits in both numerator and denominator, so entry 0 gets numIm and
                            // denIm contributions. Entries 1 to 3 hold a2, a3 and a4, and entries
                            // 4 to 6 hold b2, b3 and b4, matching step[0] to step[6] below.
                            double termRe = errorRe * omega * (-numIm - denIm + 2.0 * modelRe * denIm / denominator);
                            double termIm = errorIm * omega * (numRe - denRe + 2.0 * modelIm * denIm / denominator);
                            gradient[0] = gradient[0] + termRe + termIm;
                            termRe = errorRe * omega2 * (numRe - 2.0 * modelRe * denRe / denominator);
                            termIm = errorIm * omega2 * (numIm - 2.0 * modelIm * denRe / denominator);
                            gradient[1] = gradient[1] + termRe + termIm;
                            termRe = errorRe * omega3 * (numIm - 2.0 * modelRe * denIm / denominator);
                            termIm = errorIm * omega3 * (-numRe - 2.0 * modelIm * denIm / denominator);
                            gradient[2] = gradient[2] + termRe + termIm;
                            termRe = errorRe * omega4 * (-numRe + 2.0 * modelRe * denRe / denominator);
                            termIm = errorIm * omega4 * (-numIm + 2.0 * modelIm * denRe / denominator);
                            gradient[3] = gradient[3] + termRe + termIm;
                            termRe = errorRe * omega2 * denRe;
                            termIm = -errorIm * omega2 * denIm;
                            gradient[4] = gradient[4] + termRe + termIm;
                            termRe = errorRe * omega3 * denIm;
                            termIm = errorIm * omega3 * denRe;
                            gradient[5] = gradient[5] + termRe + termIm;
                            termRe = -errorRe * omega4 * denRe;
                            termIm = errorIm * omega4 * denIm;
                            gradient[6] = gradient[6] + termRe + termIm;
                            // Jacobian written with the full den and den² factors. Entries 4 to 6
                            // have no den² part because b2, b3 and b4 appear only in the
                            // numerator.
                            jacobianRe[0] = omega * (numIm + denIm) / denominator - 2.0 * omega * modelRe * denIm / denominator2;
                            jacobianRe[1] = -omega2 * numRe / denominator + 2.0 * omega2 * modelRe * denRe / denominator2;
                            jacobianRe[2] = -omega3 * numIm / denominator + 2.0 * omega3 * modelRe * denIm / denominator2;
                            jacobianRe[3] = omega4 * numRe / denominator - 2.0 * omega4 * modelRe * denRe / denominator2;
                            jacobianRe[4] = -omega2 * denRe / denominator;
                            jacobianRe[5] = -omega3 * denIm / denominator;
                            jacobianRe[6] = omega4 * denRe / denominator;
                            jacobianIm[0] = omega * (numRe - denRe) / denominator + 2.0 * omega * modelIm * denIm / denominator2;
                            jacobianIm[1] = omega2 * numIm / denominator - 2.0 * omega2 * modelIm * denRe / denominator2;
                            jacobianIm[2] = -omega3 * numRe / denominator - 2.0 * omega3 * modelIm * denIm / denominator2;
                            jacobianIm[3] = -omega4 * numIm / denominator + 2.0 * omega4 * modelIm * denRe / denominator2;
                            jacobianIm[4] = -omega2 * denIm / denominator;
                            jacobianIm[5] = omega3 * denRe / denominator;
                            jacobianIm[6] = omega4 * denIm / denominator;
                            for (int row = 0; row < 7; ++row)
                            {
                                for (int col = 0; col < 7; ++col)
                                    hessian[row, col] = hessian[row, col] + jacobianRe[row] * jacobianRe[col] + jacobianIm[row] * jacobianIm[col];
                            }
                        }
                        for (int row = 0; row < 7; ++row)
                        {
                            for (int col = 0; col < 7; ++col)
                                hessianBase[row, col] = hessian[row, col];
                        }
                        bool improving = true;
                        int attempts = 0;
                        // Seven-parameter damped attempts with the same acceptance rules; λ
                        // restarts at 0.001 for each of the 45 runs.
                        while (improving && attempts < 10)
                        {
                            for (int row = 0; row < 7; ++row)
                            {
                                for (int col = 0; col < 7; ++col)
                                {
                                    if (row == col)
                                        hessian[row, col] = hessianBase[row, col] * (1.0 + lambda);
                                    else
                                        hessian[row, col] = hessianBase[row, col];
                                }
                            }
                            Fitting.Ident_MatrixInvert(hessian, 7);
                            Fitting.Ident_MatrixVectorMul(step, hessian, gradient, 7, 7);
                            double a1Trial = a1 + step[0];
                            double a2Trial = a2 + step[1];
                            double a3Trial = a3 + step[2];
                            double a4Trial = a4 + step[3];
                            double b2Trial = b2 + step[4];
                            double b3Trial = b3 + step[5];
                            double b4Trial = b4 + step[6];
                            chiSquareNew = 0.0;
                            for (int index = 0; index < Frequency.Length; ++index)
                            {
                                double omega = 2.0 * Math.PI * Frequency[index];
                                double omega2 = omega * omega;
                                double omega3 = omega2 * omega;
                                double omega4 = omega2 * omega2;
                                double numIm = omega * a1Trial - omega3 * b3Trial;
                                double denIm = omega * a1Trial - omega3 * a3Trial;
                                double numRe = 1.0 - omega2 * b2Trial + omega4 * b4Trial;
                                double denRe = 1.0 - omega2 * a2Trial + omega4 * a4Trial;
                                double denominator = denRe * denRe + denIm * denIm;
                                double modelRe = numRe * denRe + numIm * denIm;
                                double modelIm = numIm * denRe - numRe * denIm;
                                double measuredRe = Math.Pow(10.0, 0.05 * amplitudes[index]) * Math.Cos(phases[index] * Math.PI / 180.0);
                                double measuredIm = Math.Pow(10.0, 0.05 * amplitudes[index]) * Math.Sin(phases[index] * Math.PI / 180.0);
                                double errorRe = modelRe / denominator - measuredRe;
                                double errorIm = modelIm / denominator - measuredIm;
                                chiSquareNew = chiSquareNew + errorRe * errorRe + errorIm * errorIm;
                            }
                            if (chiSquareNew > chiSquare)
                            {
                                lambda *= 10.0;
                                ++attempts;
                                if (attempts == 10)
                                {
                                    a1 = a1Trial;
                                    a2 = a2Trial;
                                    a3 = a3Trial;
                                    a4 = a4Trial;
                                    b2 = b2Trial;
                                    b3 = b3Trial;
                                    b4 = b4Trial;
                                }
                            }
                            else
                            {
                                lambda *= 0.5;
                                a1 = a1Trial;
                                a2 = a2Trial;
                                a3 = a3Trial;
                                a4 = a4Trial;
                                b2 = b2Trial;
                                b3 = b3Trial;
                                b4 = b4Trial;
                                improving = false;
                            }
                        }
                        double change = chiSquareNew - chiSquarePrevious;
                        chiSquarePrevious = chiSquareNew;
                        if (change < 0.0)
                            change = -change;
                        // A run ends at an error change of at most 1E-09 or at 300 iterations.
                        // Success also needs b4 nonzero; failures store error 100000.
                        if (iteration > 0 && (change <= 1E-09 || iteration == 300))
                        {
                            if (iteration == 300)
                            {
                                chiSquareNew = 100000.0;
                                converged = false;
                            }
                            else if (b4 != 0.0)
                            {
                                converged = true;
                            }
                            else
                            {
                                chiSquareNew = 100000.0;
                                converged = false;
                            }
                            finished = true;
                        }
                        ++iteration;
                    }
                    // All seven values are stored even for failed runs, but a failed run carries
                    // error 100000 and loses to any lower error.
                    a1Results[runIndex] = a1;
                    a2Results[runIndex] = a2;
                    a3Results[runIndex] = a3;
                    a4Results[runIndex] = a4;
                    b2Results[runIndex] = b2;
                    b3Results[runIndex] = b3;
                    b4Results[runIndex] = b4;
                    chiResults[runIndex] = chiSquareNew;
                    convergedResults[runIndex] = converged;
                    if (runIndex > 0 && chiResults[runIndex] < chiResults[best])
                        best = runIndex;
                    ++runIndex;
                }
            }
            // B1 is set equal to A1 because the model shares that coefficient.
            if (convergedResults[best])
            {
                koeffizienten.A1 = a1Results[best];
                koeffizienten.A2 = a2Results[best];
                koeffizienten.A3 = a3Results[best];
                koeffizienten.A4 = a4Results[best];
                koeffizienten.B1 = koeffizienten.A1;
                koeffizienten.B2 = b2Results[best];
                koeffizienten.B3 = b3Results[best];
                koeffizienten.B4 = b4Results[best];
                // Inverts A1 = 2·D1/w1 + 2·D2/w2 and A3 = 2·D1/(w1·w2²) + 2·D2/(w1²·w2), where w1
                // and w2 are the maxima. A3·w2³·w1² - A1·w2·w1² equals 2·D2·(w2² - w1²), so
                // halving and dividing gives D2, and D1 follows from A1. Equal w1 and w2 make the
                // denominator zero.
                koeffizienten.D2 = 0.5 * (koeffizienten.A3 * wMax2 * wMax2 * wMax2 * wMax1 * wMax1 - koeffizienten.A1 * wMax2 * wMax1 * wMax1) / (wMax2 * wMax2 - wMax1 * wMax1);
                koeffizienten.D1 = 0.5 * koeffizienten.A1 * wMax1 - koeffizienten.D2 * wMax1 / wMax2;
                // The same inversion gives the numerator dampings from B1, B3 and the minima.
                koeffizienten.DF2 = 0.5 * (koeffizienten.B3 * wMin2 * wMin2 * wMin2 * wMin1 * wMin1 - koeffizienten.B1 * wMin2 * wMin1 * wMin1) / (wMin2 * wMin2 - wMin1 * wMin1);
                koeffizienten.DF1 = 0.5 * koeffizienten.B1 * wMin1 - koeffizienten.DF2 * wMin1 / wMin2;
                // Magnitudes below double.Epsilon mean exact zeros, so only an all-zero set of
                // eight coefficients marks failure.
                if (Math.Abs(koeffizienten.A1) < double.Epsilon & Math.Abs(koeffizienten.A2) < double.Epsilon & Math.Abs(koeffizienten.A3) < double.Epsilon & Math.Abs(koeffizienten.A4) < double.Epsilon & Math.Abs(koeffizienten.B1) < double.Epsilon & Math.Abs(koeffizienten.B2) < double.Epsilon & Math.Abs(koeffizienten.B3) < double.Epsilon & Math.Abs(koeffizienten.B4) < double.Epsilon)
                    convergedResults[best] = false;
            }
            else
            {
                koeffizienten.A1 = 0.0;
                koeffizienten.A2 = 0.0;
                koeffizienten.A3 = 0.0;
                koeffizienten.A4 = 0.0;
                koeffizienten.B1 = 0.0;
                koeffizienten.B2 = 0.0;
                koeffizienten.B3 = 0.0;
                koeffizienten.B4 = 0.0;
                koeffizienten.D1 = 0.0;
                koeffizienten.D2 = 0.0;
                koeffizienten.DF1 = 0.0;
                koeffizienten.DF2 = 0.0;
            }
            // When A4 and B4 are nonzero, the quartic branches fill all four roots of each
            // polynomial, so all sixteen fields are checked. Any NaN, including slots that a
            // lower-degree branch leaves unset, clears Converged.
            Pol_Nullstellen nullstellenberechnung = Fitting.Pol_Nullstellenberechnung(koeffizienten);
            if (double.IsNaN(nullstellenberechnung.Re_N1) | double.IsNaN(nullstellenberechnung.Re_N2) | double.IsNaN(nullstellenberechnung.Re_P1) | double.IsNaN(nullstellenberechnung.Re_P2) | double.IsNaN(nullstellenberechnung.Im_N1) | double.IsNaN(nullstellenberechnung.Im_N2) | double.IsNaN(nullstellenberechnung.Im_P1) | double.IsNaN(nullstellenberechnung.Im_P2) | double.IsNaN(nullstellenberechnung.Re_N3) | double.IsNaN(nullstellenberechnung.Re_N4) | double.IsNaN(nullstellenberechnung.Re_P3) | double.IsNaN(nullstellenberechnung.Re_P4) | double.IsNaN(nullstellenberechnung.Im_N3) | double.IsNaN(nullstellenberechnung.Im_N4) | double.IsNaN(nullstellenberechnung.Im_P3) | double.IsNaN(nullstellenberechnung.Im_P4))
                convergedResults[best] = false;
            // The time fields are zero for this model; the dampings are returned in Koeffizient,
            // and Typ is DMS.
            return new FittingResult
            {
                Tsi = Ttot,
                T1 = T1,
                T2 = T2,
                Th = runUpTime,
                Summe_h = summe_h,
                TM = 0.0,
                TL = 0.0,
                TC = 0.0,
                D = 0.0,
                Converged = convergedResults[best],
                Resonanz = resonanzstellen,
                Koeffizient = koeffizienten,
                PolNullstellen = nullstellenberechnung,
                Typ = FitErgebnis.DMS
            };
        }

        /// <summary>
        /// Solves for the two numerator and two denominator dampings directly, without fitting the
        /// curve. The form is a product of two factors (1 + 2·DF·s/wMin + s²/wMin²) over a product
        /// of two factors (1 + 2·D·s/wMax + s²/wMax²). The measured magnitude at each of the four
        /// extreme frequencies gives one equation in the squared dampings. Twenty Newton steps from
        /// 0.1 solve the system, and the dampings are turned into coefficients and roots. Converged
        /// is cleared only by a NaN root.
        /// </summary>
        public static FittingResult FitDMS1(
      double[] Frequency,
      double[] Amplitude,
      double[] Phase,
      double T1,
      double T2,
      double Ttot)
        {
            // Size of the 4 by 4 Newton system: one equation per extreme point and one unknown per
            // damping.
            int numRows = 4;
            double[,] jacobian = new double[numRows, numRows];
            double[] residual = new double[numRows];
            double[] solution = new double[numRows];
            double[] correction = new double[numRows];
            bool converged = true;
            Hochlaufzeit hochlaufzeit = Fitting.Th_schaetzen(Frequency, Amplitude, Phase, Constants.Uebertragungsfunktion.MMS_allgemein);
            double runUpTime = hochlaufzeit.Tges;
            double summe_h = hochlaufzeit.summe_h;
            Koeffizienten koeffizienten;
            Resonanzstellen resonanzstellen = Fitting.ResonanzfrequenzenSuchen(Frequency, Amplitude, Phase, FitErgebnis.DMS, runUpTime);
            // Angular frequencies of both pairs, and their linear magnitudes 10^(dB/20); for
            // example, -6 dB gives about 0.5.
            double wMin1 = 2.0 * Math.PI * resonanzstellen.Freq_min1;
            double wMin2 = 2.0 * Math.PI * resonanzstellen.Freq_min2;
            double wMax1 = 2.0 * Math.PI * resonanzstellen.Freq_max1;
            double wMax2 = 2.0 * Math.PI * resonanzstellen.Freq_max2;
            double ampMin1 = Math.Pow(10.0, resonanzstellen.Ampl_min1 / 20.0);
            double ampMin2 = Math.Pow(10.0, resonanzstellen.Ampl_min2 / 20.0);
            double ampMax1 = Math.Pow(10.0, resonanzstellen.Ampl_max1 / 20.0);
            double ampMax2 = Math.Pow(10.0, resonanzstellen.Ampl_max2 / 20.0);
            // For each evaluation frequency w and each other second-order factor k, the factor is
            // (1 - w²/wk²) + j·(2w/wk)·Dk, so |factor|² = Re² + Im²·Dk². These Re and Im pairs
            // feed the equation coefficients.
            double min1Max1Re = 1.0 - wMin1 * wMin1 / (wMax1 * wMax1);
            double min1Max1Im = 2.0 * wMin1 / wMax1;
            double min1Min2Re = 1.0 - wMin1 * wMin1 / (wMin2 * wMin2);
            double min1Min2Im = 2.0 * wMin1 / wMin2;
            double min1Max2Re = 1.0 - wMin1 * wMin1 / (wMax2 * wMax2);
            double min1Max2Im = 2.0 * wMin1 / wMax2;
            // Equation 1 at wMin1: the wMin1 numerator factor reduces to 2j·DF1, so |numerator|² =
            // 4·DF1²·(min1Min2Re² + min1Min2Im²·DF2²). ampMin1² times the expanded |denominator|²
            // supplies the constant and the D1², D2² and D1²·D2² terms, with negative signs.
            double eq1Const = ampMin1 * ampMin1 * min1Max1Re * min1Max1Re * min1Max2Re * min1Max2Re;
            double eq1X0 = 4.0 * min1Min2Re * min1Min2Re;
            double eq1X01 = 4.0 * min1Min2Im * min1Min2Im;
            double eq1X2 = -ampMin1 * ampMin1 * min1Max1Im * min1Max1Im * min1Max2Re * min1Max2Re;
            double eq1X3 = -ampMin1 * ampMin1 * min1Max1Re * min1Max1Re * min1Max2Im * min1Max2Im;
            double eq1X23 = -ampMin1 * ampMin1 * min1Max1Im * min1Max1Im * min1Max2Im * min1Max2Im;
            double max1Min1Re = 1.0 - wMax1 * wMax1 / (wMin1 * wMin1);
            double max1Min1Im = 2.0 * wMax1 / wMin1;
            double max1Min2Re = 1.0 - wMax1 * wMax1 / (wMin2 * wMin2);
            double max1Min2Im = 2.0 * wMax1 / wMin2;
            double max1Max2Re = 1.0 - wMax1 * wMax1 / (wMax2 * wMax2);
            double max1Max2Im = 2.0 * wMax1 / wMax2;
            // Equation 2 at wMax1: here the wMax1 denominator factor reduces to 2j·D1. The
            // numerator product expands into DF1², DF2² and DF1²·DF2² terms, and
            // -ampMax1²·4·D1²·(max1Max2Re² + max1Max2Im²·D2²) gives the D1² and D1²·D2² terms.
            double eq2Const = -max1Min1Re * max1Min1Re * max1Min2Re * max1Min2Re;
            double eq2X0 = max1Min1Im * max1Min1Im * max1Min2Re * max1Min2Re;
            double eq2X1 = max1Min1Re * max1Min1Re * max1Min2Im * max1Min2Im;
            double eq2X01 = max1Min1Im * max1Min1Im * max1Min2Im * max1Min2Im;
            double eq2X2 = -ampMax1 * ampMax1 * 4.0 * max1Max2Re * max1Max2Re;
            double eq2X23 = -ampMax1 * ampMax1 * 4.0 * max1Max2Im * max1Max2Im;
            double min2Min1Re = 1.0 - wMin2 * wMin2 / (wMin1 * wMin1);
            double min2Min1Im = 2.0 * wMin2 / wMin1;
            double min2Max1Re = 1.0 - wMin2 * wMin2 / (wMax1 * wMax1);
            double min2Max1Im = 2.0 * wMin2 / wMax1;
            double min2Max2Re = 1.0 - wMin2 * wMin2 / (wMax2 * wMax2);
            double min2Max2Im = 2.0 * wMin2 / wMax2;
            // Equation 3 at wMin2 mirrors equation 1, with the roles of the two numerator factors
            // swapped.
            double eq3Const = ampMin2 * ampMin2 * min2Max1Re * min2Max1Re * min2Max2Re * min2Max2Re;
            double eq3X1 = 4.0 * min2Min1Re * min2Min1Re;
            double eq3X01 = 4.0 * min2Min1Im * min2Min1Im;
            double eq3X2 = -ampMin2 * ampMin2 * min2Max1Im * min2Max1Im * min2Max2Re * min2Max2Re;
            double eq3X3 = -ampMin2 * ampMin2 * min2Max1Re * min2Max1Re * min2Max2Im * min2Max2Im;
            double eq3X23 = -ampMin2 * ampMin2 * min2Max1Im * min2Max1Im * min2Max2Im * min2Max2Im;
            double max2Min1Re = 1.0 - wMax2 * wMax2 / (wMin1 * wMin1);
            double max2Min1Im = 2.0 * wMax2 / wMin1;
            double max2Max1Re = 1.0 - wMax2 * wMax2 / (wMax1 * wMax1);
            double max2Max1Im = 2.0 * wMax2 / wMax1;
            double max2Min2Re = 1.0 - wMax2 * wMax2 / (wMin2 * wMin2);
            double max2Min2Im = 2.0 * wMax2 / wMin2;
            // Equation 4 at wMax2 mirrors equation 2, with the two denominator factors swapped.
            double eq4Const = -max2Min1Re * max2Min1Re * max2Min2Re * max2Min2Re;
            double eq4X0 = max2Min1Im * max2Min1Im * max2Min2Re * max2Min2Re;
            double eq4X1 = max2Min1Re * max2Min1Re * max2Min2Im * max2Min2Im;
            double eq4X01 = max2Min1Im * max2Min1Im * max2Min2Im * max2Min2Im;
            double eq4X3 = -ampMax2 * ampMax2 * 4.0 * max2Max1Re * max2Max1Re;
            double eq4X23 = -ampMax2 * ampMax2 * 4.0 * max2Max1Im * max2Max1Im;
            // solution holds DF1, DF2, D1 and D2 in that order, and all start at 0.1.
            for (int index = 0; index < numRows; ++index)
                solution[index] = 0.1;
            // A fixed 20 Newton steps, with no damping and no convergence test. The unknowns enter
            // only squared, so a solution and its sign-flipped copy satisfy the equations alike.
            for (int iteration = 0; iteration < 20; ++iteration)
            {
                // The rows are the partial derivatives of residuals 1 to 4 with respect to DF1,
                // DF2, D1 and D2. Example: residual 1 contains eq1X0·x0² + eq1X01·x0²·x1², whose
                // x0 derivative is 2·x0·(eq1X0 + eq1X01·x1²).
                jacobian[0, 0] = 2.0 * solution[0] * (eq1X01 * solution[1] * solution[1] + eq1X0);
                jacobian[0, 1] = 2.0 * solution[0] * solution[0] * solution[1] * eq1X01;
                jacobian[0, 2] = 2.0 * solution[2] * (eq1X23 * solution[3] * solution[3] + eq1X2);
                jacobian[0, 3] = 2.0 * solution[3] * (eq1X23 * solution[2] * solution[2] + eq1X3);
                jacobian[1, 0] = 2.0 * solution[0] * (eq2X01 * solution[1] * solution[1] + eq2X0);
                jacobian[1, 1] = 2.0 * solution[1] * (eq2X01 * solution[0] * solution[0] + eq2X1);
                jacobian[1, 2] = 2.0 * solution[2] * (eq2X23 * solution[3] * solution[3] + eq2X2);
                jacobian[1, 3] = 2.0 * solution[2] * solution[2] * solution[3] * eq2X23;
                jacobian[2, 0] = 2.0 * solution[0] * solution[1] * solution[1] * eq3X01;
                jacobian[2, 1] = 2.0 * solution[1] * (eq3X01 * solution[0] * solution[0] + eq3X1);
                jacobian[2, 2] = 2.0 * solution[2] * (eq3X23 * solution[3] * solution[3] + eq3X2);
                jacobian[2, 3] = 2.0 * solution[3] * (eq3X23 * solution[2] * solution[2] + eq3X3);
                jacobian[3, 0] = 2.0 * solution[0] * (eq4X01 * solution[1] * solution[1] + eq4X0);
                jacobian[3, 1] = 2.0 * solution[1] * (eq4X01 * solution[0] * solution[0] + eq4X1);
                jacobian[3, 2] = 2.0 * solution[2] * solution[3] * solution[3] * eq4X23;
                jacobian[3, 3] = 2.0 * solution[3] * (eq4X23 * solution[2] * solution[2] + eq4X3);
                // Each residual is an equation's left side minus its constant; at a solution all
                // four are zero.
                residual[0] = eq1X0 * solution[0] * solution[0] + eq1X01 * solution[0] * solution[0] * solution[1] * solution[1] + eq1X2 * solution[2] * solution[2] + eq1X3 * solution[3] * solution[3] + eq1X23 * solution[2] * solution[2] * solution[3] * solution[3] - eq1Const;
                residual[1] = eq2X0 * solution[0] * solution[0] + eq2X1 * solution[1] * solution[1] + eq2X01 * solution[0] * solution[0] * solution[1] * solution[1] + eq2X2 * solution[2] * solution[2] + eq2X23 * solution[2] * solution[2] * solution[3] * solution[3] - eq2Const;
                residual[2] = eq3X1 * solution[1] * solution[1] + eq3X01 * solution[0] * solution[0] * solution[1] * solution[1] + eq3X2 * solution[2] * solution[2] + eq3X3 * solution[3] * solution[3] + eq3X23 * solution[2] * solution[2] * solution[3] * solution[3] - eq3Const;
                residual[3] = eq4X0 * solution[0] * solution[0] + eq4X1 * solution[1] * solution[1] + eq4X01 * solution[0] * solution[0] * solution[1] * solution[1] + eq4X3 * solution[3] * solution[3] + eq4X23 * solution[2] * solution[2] * solution[3] * solution[3] - eq4Const;
                // Newton update x ← x - J⁻¹·F, with the inverse formed in place by the sweep
                // routine.
                Fitting.Ident_MatrixInvert(jacobian, numRows);
                Fitting.Ident_MatrixVectorMul(correction, jacobian, residual, numRows, numRows);
                for (int index = 0; index < numRows; ++index)
                    solution[index] = solution[index] - correction[index];
            }
            double zeroDamping1 = solution[0];
            double zeroDamping2 = solution[1];
            double poleDamping1 = solution[2];
            double poleDamping2 = solution[3];
            koeffizienten.D1 = poleDamping1;
            koeffizienten.D2 = poleDamping2;
            koeffizienten.DF1 = zeroDamping1;
            koeffizienten.DF2 = zeroDamping2;
            // Expanding (1 + 2·D1·s/w1 + s²/w1²)(1 + 2·D2·s/w2 + s²/w2²) gives these four
            // denominator coefficients, and the numerator follows the same way from the minima.
            koeffizienten.A1 = 2.0 * poleDamping1 / wMax1 + 2.0 * poleDamping2 / wMax2;
            koeffizienten.A2 = 1.0 / (wMax1 * wMax1) + 1.0 / (wMax2 * wMax2) + 4.0 * poleDamping1 * poleDamping2 / (wMax1 * wMax2);
            koeffizienten.A3 = 2.0 * poleDamping1 / (wMax1 * wMax2 * wMax2) + 2.0 * poleDamping2 / (wMax1 * wMax1 * wMax2);
            koeffizienten.A4 = 1.0 / (wMax1 * wMax1 * wMax2 * wMax2);
            koeffizienten.B1 = 2.0 * zeroDamping1 / wMin1 + 2.0 * zeroDamping2 / wMin2;
            koeffizienten.B2 = 1.0 / (wMin1 * wMin1) + 1.0 / (wMin2 * wMin2) + 4.0 * zeroDamping1 * zeroDamping2 / (wMin1 * wMin2);
            koeffizienten.B3 = 2.0 * zeroDamping1 / (wMin1 * wMin2 * wMin2) + 2.0 * zeroDamping2 / (wMin1 * wMin1 * wMin2);
            koeffizienten.B4 = 1.0 / (wMin1 * wMin1 * wMin2 * wMin2);
            // Unlike the fitted variants, converged starts true here, and only a NaN root clears
            // it.
            Pol_Nullstellen nullstellenberechnung = Fitting.Pol_Nullstellenberechnung(koeffizienten);
            if (double.IsNaN(nullstellenberechnung.Re_N1) | double.IsNaN(nullstellenberechnung.Re_N2) | double.IsNaN(nullstellenberechnung.Re_P1) | double.IsNaN(nullstellenberechnung.Re_P2) | double.IsNaN(nullstellenberechnung.Im_N1) | double.IsNaN(nullstellenberechnung.Im_N2) | double.IsNaN(nullstellenberechnung.Im_P1) | double.IsNaN(nullstellenberechnung.Im_P2) | double.IsNaN(nullstellenberechnung.Re_N3) | double.IsNaN(nullstellenberechnung.Re_N4) | double.IsNaN(nullstellenberechnung.Re_P3) | double.IsNaN(nullstellenberechnung.Re_P4) | double.IsNaN(nullstellenberechnung.Im_N3) | double.IsNaN(nullstellenberechnung.Im_N4) | double.IsNaN(nullstellenberechnung.Im_P3) | double.IsNaN(nullstellenberechnung.Im_P4))
                converged = false;
            return new FittingResult
            {
                Tsi = Ttot,
                T1 = T1,
                T2 = T2,
                Th = runUpTime,
                Summe_h = summe_h,
                TM = 0.0,
                TL = 0.0,
                TC = 0.0,
                D = 0.0,
                Converged = converged,
                Resonanz = resonanzstellen,
                Koeffizient = koeffizienten,
                PolNullstellen = nullstellenberechnung,
                Typ = FitErgebnis.DMS
            };
        }

        /// <summary>
        /// Returns phaseResponse - phaseSignal with one 360° correction toward the ±180° range;
        /// exactly 180° maps to -180° and -180° to 180°. Example: signal 170° and response -170°
        /// give -340°, which becomes 20°. Differences beyond ±540° stay outside the range.
        /// </summary>
        public static double CalculatePhase(double phaseSignal, double phaseResponse)
        {
            double phaseDifference = phaseResponse - phaseSignal;
            if (phaseDifference >= 180.0)
                phaseDifference -= 360.0;
            else if (phaseDifference <= -180.0)
                phaseDifference += 360.0;
            return phaseDifference;
        }

        /// <summary>
        /// Finds the roots of the denominator 1 + A1·s + A2·s² + A3·s³ + A4·s⁴ (P fields) and of
        /// the numerator 1 + B1·s + … + B4·s⁴ (N fields). The highest nonzero A coefficient sets
        /// the degree: quartic by Ferrari's method, cubic by Cardano or the trigonometric form,
        /// quadratic and linear in closed form. Each branch handles the numerator the same way, but
        /// only up to the denominator's degree. vorfaktor is the leading B coefficient over the
        /// leading A coefficient.
        /// </summary>
        public static Pol_Nullstellen Pol_Nullstellenberechnung(Koeffizienten koef)
        {
            Pol_Nullstellen pol_Nullstellen;
            double vorfaktor = 1.0;
            pol_Nullstellen.vorfaktor = 1.0;
            pol_Nullstellen.Re_N1 = double.NaN;
            pol_Nullstellen.Re_N2 = double.NaN;
            pol_Nullstellen.Re_N3 = double.NaN;
            pol_Nullstellen.Re_N4 = double.NaN;
            pol_Nullstellen.Im_N1 = double.NaN;
            pol_Nullstellen.Im_N2 = double.NaN;
            pol_Nullstellen.Im_N3 = double.NaN;
            pol_Nullstellen.Im_N4 = double.NaN;
            pol_Nullstellen.Re_P1 = double.NaN;
            pol_Nullstellen.Re_P2 = double.NaN;
            pol_Nullstellen.Re_P3 = double.NaN;
            pol_Nullstellen.Re_P4 = double.NaN;
            pol_Nullstellen.Im_P1 = double.NaN;
            pol_Nullstellen.Im_P2 = double.NaN;
            pol_Nullstellen.Im_P3 = double.NaN;
            pol_Nullstellen.Im_P4 = double.NaN;
            double cubicA, cubicB, cubicC, cubicD, cubicP, cubicQ, cubicDiscriminant, first, second, rootS, rootU;
            double half, halfSquared, radicand;
            if (Math.Abs(koef.A4) > 0.0)
            {
                double p = -(3.0 * koef.A3 * koef.A3) / (8.0 * koef.A4 * koef.A4) + koef.A2 / koef.A4;
                double q = koef.A3 * koef.A3 * koef.A3 / (8.0 * koef.A4 * koef.A4 * koef.A4) - koef.A3 * koef.A2 / (2.0 * koef.A4 * koef.A4) + koef.A1 / koef.A4;
                double r = -(3.0 * koef.A3 * koef.A3 * koef.A3 * koef.A3) / (256.0 * koef.A4 * koef.A4 * koef.A4 * koef.A4) + koef.A3 * koef.A3 * koef.A2 / (16.0 * koef.A4 * koef.A4 * koef.A4) - koef.A3 * koef.A1 / (4.0 * koef.A4 * koef.A4) + 1.0 / koef.A4;
                double resolventP = -p * p / 12.0 - r;
                double resolventQ = -p * p * p / 108.0 + p * r / 3.0 - q * q / 8.0;
                double discriminant = 0.25 * resolventQ * resolventQ + resolventP * resolventP * resolventP / 27.0;
                double re, im, magnitude, angle;
                double uRe, uIm, uMagnitude, uAngle;
                if (discriminant < 0.0)
                {
                    re = -0.5 * resolventQ;
                    im = Math.Sqrt(-discriminant);
                    magnitude = Math.Sqrt(re * re + im * im);
                    angle = Math.Atan2(im, re);
                    uMagnitude = Math.Pow(magnitude, 0.3333333);
                    uAngle = angle / 3.0;
                    uRe = uMagnitude * Math.Cos(uAngle);
                    uIm = uMagnitude * Math.Sin(uAngle);
                }
                else
                {
                    double cubeRadicand = -0.5 * resolventQ + Math.Sqrt(discriminant);
                    uRe = cubeRadicand < 0.0 ? -Math.Pow(-cubeRadicand, 0.3333333) : Math.Pow(cubeRadicand, 0.3333333);
                    uIm = 0.0;
                    uMagnitude = uRe;
                    uAngle = 0.0;
                }
                double yRe, yIm;
                if (Math.Abs(resolventP) <= double.Epsilon)
                {
                    yRe = -Math.Pow(resolventQ, 0.3333333);
                    yIm = 0.0;
                }
                else
                {
                    magnitude = 1.0 / uMagnitude;
                    angle = -uAngle;
                    re = magnitude * Math.Cos(angle);
                    im = magnitude * Math.Sin(angle);
                    yRe = uRe - resolventP / 3.0 * re;
                    yIm = uIm - resolventP / 3.0 * im;
                }
                double wRe, wIm, invMagnitude, invAngle;
                double zRe = yRe - 5.0 / 6.0 * p;
                double zIm = yIm;
                re = 2.0 * zRe + p;
                im = 2.0 * zIm;
                magnitude = Math.Sqrt(re * re + im * im);
                angle = Math.Atan2(im, re);
                magnitude = Math.Sqrt(magnitude);
                angle = 0.5 * angle;
                wRe = magnitude * Math.Cos(angle);
                wIm = magnitude * Math.Sin(angle);
                double vRe, vIm;
                if (Math.Abs(q) < double.Epsilon)
                {
                    vRe = 0.0;
                    vIm = 0.0;
                }
                else if (magnitude > 0.0)
                {
                    invMagnitude = 1.0 / magnitude;
                    invAngle = -angle;
                    re = invMagnitude * Math.Cos(invAngle);
                    im = invMagnitude * Math.Sin(invAngle);
                    vRe = 0.5 * q * re;
                    vIm = 0.5 * q * im;
                }
                else
                {
                    vRe = 1.23456789E+09;
                    vIm = 1.23456789E+09;
                }
                re = -2.0 * zRe - 4.0 * vRe - 3.0 * p;
                im = -2.0 * zIm - 4.0 * vIm;
                magnitude = Math.Sqrt(re * re + im * im);
                angle = Math.Atan2(im, re);
                magnitude = Math.Sqrt(magnitude);
                angle = 0.5 * angle;
                re = magnitude * Math.Cos(angle);
                im = magnitude * Math.Sin(angle);
                pol_Nullstellen.Re_P1 = 0.5 * (wRe + re) - 0.25 * koef.A3 / koef.A4;
                pol_Nullstellen.Im_P1 = 0.5 * (wIm + im);
                pol_Nullstellen.Re_P2 = 0.5 * (wRe - re) - 0.25 * koef.A3 / koef.A4;
                pol_Nullstellen.Im_P2 = 0.5 * (wIm - im);
                re = -2.0 * zRe + 4.0 * vRe - 3.0 * p;
                im = -2.0 * zIm + 4.0 * vIm;
                magnitude = Math.Sqrt(re * re + im * im);
                angle = Math.Atan2(im, re);
                magnitude = Math.Sqrt(magnitude);
                angle = 0.5 * angle;
                re = magnitude * Math.Cos(angle);
                im = magnitude * Math.Sin(angle);
                pol_Nullstellen.Re_P3 = 0.5 * (-wRe + re) - 0.25 * koef.A3 / koef.A4;
                pol_Nullstellen.Im_P3 = 0.5 * (-wIm + im);
                pol_Nullstellen.Re_P4 = 0.5 * (-wRe - re) - 0.25 * koef.A3 / koef.A4;
                pol_Nullstellen.Im_P4 = 0.5 * (-wIm - im);
                if (Math.Abs(koef.B4) > 0.0)
                {
                    vorfaktor = koef.B4 / koef.A4;
                    p = -(3.0 * koef.B3 * koef.B3) / (8.0 * koef.B4 * koef.B4) + koef.B2 / koef.B4;
                    q = koef.B3 * koef.B3 * koef.B3 / (8.0 * koef.B4 * koef.B4 * koef.B4) - koef.B3 * koef.B2 / (2.0 * koef.B4 * koef.B4) + koef.B1 / koef.B4;
                    r = -(3.0 * koef.B3 * koef.B3 * koef.B3 * koef.B3) / (256.0 * koef.B4 * koef.B4 * koef.B4 * koef.B4) + koef.B3 * koef.B3 * koef.B2 / (16.0 * koef.B4 * koef.B4 * koef.B4) - koef.B3 * koef.B1 / (4.0 * koef.B4 * koef.B4) + 1.0 / koef.B4;
                    resolventP = -p * p / 12.0 - r;
                    resolventQ = -p * p * p / 108.0 + p * r / 3.0 - q * q / 8.0;
                    discriminant = 0.25 * resolventQ * resolventQ + resolventP * resolventP * resolventP / 27.0;
                    if (discriminant < 0.0)
                    {
                        re = -0.5 * resolventQ;
                        im = Math.Sqrt(-discriminant);
                        magnitude = Math.Sqrt(re * re + im * im);
                        angle = Math.Atan2(im, re);
                        uMagnitude = Math.Pow(magnitude, 0.3333333);
                        uAngle = angle / 3.0;
                        uRe = uMagnitude * Math.Cos(uAngle);
                        uIm = uMagnitude * Math.Sin(uAngle);
                    }
                    else
                    {
                        double cubeRadicand = -0.5 * resolventQ + Math.Sqrt(discriminant);
                        uRe = cubeRadicand < 0.0 ? -Math.Pow(-cubeRadicand, 0.3333333) : Math.Pow(cubeRadicand, 0.3333333);
                        uIm = 0.0;
                        uMagnitude = uRe;
                        uAngle = 0.0;
                    }
                    if (Math.Abs(resolventP) <= double.Epsilon)
                    {
                        yRe = -Math.Pow(resolventQ, 0.3333333);
                        yIm = 0.0;
                    }
                    else
                    {
                        magnitude = 1.0 / uMagnitude;
                        angle = -uAngle;
                        re = magnitude * Math.Cos(angle);
                        im = magnitude * Math.Sin(angle);
                        yRe = uRe - resolventP / 3.0 * re;
                        yIm = uIm - resolventP / 3.0 * im;
                    }
                    zRe = yRe - 5.0 / 6.0 * p;
                    zIm = yIm;
                    re = 2.0 * zRe + p;
                    im = 2.0 * zIm;
                    magnitude = Math.Sqrt(re * re + im * im);
                    angle = Math.Atan2(im, re);
                    magnitude = Math.Sqrt(magnitude);
                    angle = 0.5 * angle;
                    wRe = magnitude * Math.Cos(angle);
                    wIm = magnitude * Math.Sin(angle);
                    invMagnitude = 1.0 / magnitude;
                    invAngle = -angle;
                    re = invMagnitude * Math.Cos(invAngle);
                    im = invMagnitude * Math.Sin(invAngle);
                    vRe = 0.5 * q * re;
                    vIm = 0.5 * q * im;
                    re = -2.0 * zRe - 4.0 * vRe - 3.0 * p;
                    im = -2.0 * zIm - 4.0 * vIm;
                    magnitude = Math.Sqrt(re * re + im * im);
                    angle = Math.Atan2(im, re);
                    magnitude = Math.Sqrt(magnitude);
                    angle = 0.5 * angle;
                    re = magnitude * Math.Cos(angle);
                    im = magnitude * Math.Sin(angle);
                    pol_Nullstellen.Re_N1 = 0.5 * (wRe + re) - 0.25 * koef.B3 / koef.B4;
                    pol_Nullstellen.Im_N1 = 0.5 * (wIm + im);
                    pol_Nullstellen.Re_N2 = 0.5 * (wRe - re) - 0.25 * koef.B3 / koef.B4;
                    pol_Nullstellen.Im_N2 = 0.5 * (wIm - im);
                    re = -2.0 * zRe + 4.0 * vRe - 3.0 * p;
                    im = -2.0 * zIm + 4.0 * vIm;
                    magnitude = Math.Sqrt(re * re + im * im);
                    angle = Math.Atan2(im, re);
                    magnitude = Math.Sqrt(magnitude);
                    angle = 0.5 * angle;
                    re = magnitude * Math.Cos(angle);
                    im = magnitude * Math.Sin(angle);
                    pol_Nullstellen.Re_N3 = 0.5 * (-wRe + re) - 0.25 * koef.B3 / koef.B4;
                    pol_Nullstellen.Im_N3 = 0.5 * (-wIm + im);
                    pol_Nullstellen.Re_N4 = 0.5 * (-wRe - re) - 0.25 * koef.B3 / koef.B4;
                    pol_Nullstellen.Im_N4 = 0.5 * (-wIm - im);
                }
                else if (Math.Abs(koef.B3) > 0.0)
                {
                    vorfaktor = koef.B3 / koef.A4;
                    cubicD = 1.0 / koef.B3;
                    cubicC = koef.B1 / koef.B3;
                    cubicB = koef.B2 / koef.B3;
                    cubicA = 1.0;
                    cubicP = (9.0 * cubicA * cubicC - 3.0 * cubicB * cubicB) / (9.0 * cubicA * cubicA);
                    cubicQ = (2.0 * cubicB * cubicB * cubicB - 9.0 * cubicA * cubicB * cubicC + 27.0 * cubicA * cubicA * cubicD) / (27.0 * cubicA * cubicA * cubicA);
                    cubicDiscriminant = (27.0 * cubicA * cubicA * cubicD * cubicD + 4.0 * cubicB * cubicB * cubicB * cubicD - 18.0 * cubicA * cubicB * cubicC * cubicD + 4.0 * cubicA * cubicC * cubicC * cubicC - cubicB * cubicB * cubicC * cubicC) / (108.0 * cubicA * cubicA * cubicA * cubicA);
                    if (cubicDiscriminant > 0.0)
                    {
                        first = -0.5 * cubicQ + Math.Sqrt(cubicDiscriminant);
                        rootS = first < 0.0 ? -Math.Pow(Math.Abs(first), 0.333333) : Math.Pow(first, 0.333333);
                        second = -0.5 * cubicQ - Math.Sqrt(cubicDiscriminant);
                        rootU = second < 0.0 ? -Math.Pow(Math.Abs(second), 0.333333) : Math.Pow(second, 0.333333);
                        pol_Nullstellen.Re_N1 = rootS + rootU - cubicB / (3.0 * cubicA);
                        pol_Nullstellen.Im_N1 = 0.0;
                        pol_Nullstellen.Re_N2 = -0.5 * (rootS + rootU) - cubicB / (3.0 * cubicA);
                        pol_Nullstellen.Im_N2 = Math.Sqrt(3.0) * 0.5 * (rootS - rootU);
                        pol_Nullstellen.Re_N3 = pol_Nullstellen.Re_N2;
                        pol_Nullstellen.Im_N3 = -pol_Nullstellen.Im_N2;
                    }
                    else if (cubicDiscriminant < 0.0)
                    {
                        first = Math.Sqrt(-4.0 * cubicP / 3.0);
                        second = -0.5 * cubicQ * Math.Sqrt(-27.0 / (cubicP * cubicP * cubicP));
                        pol_Nullstellen.Re_N1 = first * Math.Cos(Math.Acos(second) / 3.0) - cubicB / (3.0 * cubicA);
                        pol_Nullstellen.Re_N2 = -first * Math.Cos(Math.Acos(second) / 3.0 + Math.PI / 3.0) - cubicB / (3.0 * cubicA);
                        pol_Nullstellen.Re_N3 = -first * Math.Cos(Math.Acos(second) / 3.0 - Math.PI / 3.0) - cubicB / (3.0 * cubicA);
                        pol_Nullstellen.Im_N1 = 0.0;
                        pol_Nullstellen.Im_N2 = 0.0;
                        pol_Nullstellen.Im_N3 = 0.0;
                    }
                    else
                    {
                        if (Math.Abs(cubicP) > 0.0)
                        {
                            pol_Nullstellen.Re_N1 = 3.0 * cubicQ / cubicP - cubicB / (3.0 * cubicA);
                            pol_Nullstellen.Re_N2 = -1.5 * cubicQ / cubicP - cubicB / (3.0 * cubicA);
                            pol_Nullstellen.Re_N3 = -1.5 * cubicQ / cubicP - cubicB / (3.0 * cubicA);
                            pol_Nullstellen.Im_N1 = 0.0;
                            pol_Nullstellen.Im_N2 = 0.0;
                            pol_Nullstellen.Im_N3 = 0.0;
                        }
                        else
                        {
                            pol_Nullstellen.Re_N1 = -cubicB / (3.0 * cubicA);
                            pol_Nullstellen.Re_N2 = pol_Nullstellen.Re_N1;
                            pol_Nullstellen.Re_N3 = pol_Nullstellen.Re_N1;
                            pol_Nullstellen.Im_N1 = 0.0;
                            pol_Nullstellen.Im_N2 = 0.0;
                            pol_Nullstellen.Im_N3 = 0.0;
                        }
                    }
                }
                else if (Math.Abs(koef.B2) > 0.0)
                {
                    vorfaktor = koef.B2 / koef.A4;
                    half = 0.5 * koef.B1 / koef.B2;
                    halfSquared = half * half;
                    radicand = halfSquared - 1.0 / koef.B2;
                    if (radicand < 0.0)
                    {
                        pol_Nullstellen.Re_N1 = -half;
                        pol_Nullstellen.Re_N2 = -half;
                        pol_Nullstellen.Im_N1 = Math.Sqrt(-radicand);
                        pol_Nullstellen.Im_N2 = -Math.Sqrt(-radicand);
                    }
                    else
                    {
                        pol_Nullstellen.Re_N1 = -half + Math.Sqrt(radicand);
                        pol_Nullstellen.Re_N2 = -half - Math.Sqrt(radicand);
                        pol_Nullstellen.Im_N1 = 0.0;
                        pol_Nullstellen.Im_N2 = 0.0;
                    }
                }
                else if (Math.Abs(koef.B1) > 0.0)
                {
                    vorfaktor = koef.B1 / koef.A4;
                    pol_Nullstellen.Re_N1 = -1.0 / koef.B1;
                    pol_Nullstellen.Im_N1 = 0.0;
                }
                else
                    vorfaktor = 1.0 / koef.A4;
            }
            else if (Math.Abs(koef.A3) > 0.0)
            {
                cubicD = 1.0 / koef.A3;
                cubicC = koef.A1 / koef.A3;
                cubicB = koef.A2 / koef.A3;
                cubicA = 1.0;
                cubicP = (9.0 * cubicA * cubicC - 3.0 * cubicB * cubicB) / (9.0 * cubicA * cubicA);
                cubicQ = (2.0 * cubicB * cubicB * cubicB - 9.0 * cubicA * cubicB * cubicC + 27.0 * cubicA * cubicA * cubicD) / (27.0 * cubicA * cubicA * cubicA);
                cubicDiscriminant = (27.0 * cubicA * cubicA * cubicD * cubicD + 4.0 * cubicB * cubicB * cubicB * cubicD - 18.0 * cubicA * cubicB * cubicC * cubicD + 4.0 * cubicA * cubicC * cubicC * cubicC - cubicB * cubicB * cubicC * cubicC) / (108.0 * cubicA * cubicA * cubicA * cubicA);
                if (cubicDiscriminant > 0.0)
                {
                    first = -0.5 * cubicQ + Math.Sqrt(cubicDiscriminant);
                    rootS = first < 0.0 ? -Math.Pow(Math.Abs(first), 0.333333) : Math.Pow(first, 0.333333);
                    second = -0.5 * cubicQ - Math.Sqrt(cubicDiscriminant);
                    rootU = second < 0.0 ? -Math.Pow(Math.Abs(second), 0.333333) : Math.Pow(second, 0.333333);
                    pol_Nullstellen.Re_P1 = rootS + rootU - cubicB / (3.0 * cubicA);
                    pol_Nullstellen.Im_P1 = 0.0;
                    pol_Nullstellen.Re_P2 = -0.5 * (rootS + rootU) - cubicB / (3.0 * cubicA);
                    pol_Nullstellen.Im_P2 = Math.Sqrt(3.0) * 0.5 * (rootS - rootU);
                    pol_Nullstellen.Re_P3 = pol_Nullstellen.Re_P2;
                    pol_Nullstellen.Im_P3 = -pol_Nullstellen.Im_P2;
                }
                else if (cubicDiscriminant < 0.0)
                {
                    first = Math.Sqrt(-4.0 * cubicP / 3.0);
                    second = -0.5 * cubicQ * Math.Sqrt(-27.0 / (cubicP * cubicP * cubicP));
                    pol_Nullstellen.Re_P1 = first * Math.Cos(Math.Acos(second) / 3.0) - cubicB / (3.0 * cubicA);
                    pol_Nullstellen.Re_P2 = -first * Math.Cos(Math.Acos(second) / 3.0 + Math.PI / 3.0) - cubicB / (3.0 * cubicA);
                    pol_Nullstellen.Re_P3 = -first * Math.Cos(Math.Acos(second) / 3.0 - Math.PI / 3.0) - cubicB / (3.0 * cubicA);
                    pol_Nullstellen.Im_P1 = 0.0;
                    pol_Nullstellen.Im_P2 = 0.0;
                    pol_Nullstellen.Im_P3 = 0.0;
                }
                else
                {
                    if (Math.Abs(cubicP) > 0.0)
                    {
                        pol_Nullstellen.Re_P1 = 3.0 * cubicQ / cubicP - cubicB / (3.0 * cubicA);
                        pol_Nullstellen.Re_P2 = -1.5 * cubicQ / cubicP - cubicB / (3.0 * cubicA);
                        pol_Nullstellen.Re_P3 = -1.5 * cubicQ / cubicP - cubicB / (3.0 * cubicA);
                        pol_Nullstellen.Im_P1 = 0.0;
                        pol_Nullstellen.Im_P2 = 0.0;
                        pol_Nullstellen.Im_P3 = 0.0;
                    }
                    else
                    {
                        pol_Nullstellen.Re_P1 = -cubicB / (3.0 * cubicA);
                        pol_Nullstellen.Re_P2 = pol_Nullstellen.Re_P1;
                        pol_Nullstellen.Re_P3 = pol_Nullstellen.Re_P1;
                        pol_Nullstellen.Im_P1 = 0.0;
                        pol_Nullstellen.Im_P2 = 0.0;
                        pol_Nullstellen.Im_P3 = 0.0;
                    }
                }
                if (Math.Abs(koef.B3) > 0.0)
                {
                    vorfaktor = koef.B3 / koef.A3;
                    cubicD = 1.0 / koef.B3;
                    cubicC = koef.B1 / koef.B3;
                    cubicB = koef.B2 / koef.B3;
                    cubicA = 1.0;
                    cubicP = (9.0 * cubicA * cubicC - 3.0 * cubicB * cubicB) / (9.0 * cubicA * cubicA);
                    cubicQ = (2.0 * cubicB * cubicB * cubicB - 9.0 * cubicA * cubicB * cubicC + 27.0 * cubicA * cubicA * cubicD) / (27.0 * cubicA * cubicA * cubicA);
                    cubicDiscriminant = (27.0 * cubicA * cubicA * cubicD * cubicD + 4.0 * cubicB * cubicB * cubicB * cubicD - 18.0 * cubicA * cubicB * cubicC * cubicD + 4.0 * cubicA * cubicC * cubicC * cubicC - cubicB * cubicB * cubicC * cubicC) / (108.0 * cubicA * cubicA * cubicA * cubicA);
                    if (cubicDiscriminant > 0.0)
                    {
                        first = -0.5 * cubicQ + Math.Sqrt(cubicDiscriminant);
                        rootS = first < 0.0 ? -Math.Pow(Math.Abs(first), 0.333333) : Math.Pow(first, 0.333333);
                        second = -0.5 * cubicQ - Math.Sqrt(cubicDiscriminant);
                        rootU = second < 0.0 ? -Math.Pow(Math.Abs(second), 0.333333) : Math.Pow(second, 0.333333);
                        pol_Nullstellen.Re_N1 = rootS + rootU - cubicB / (3.0 * cubicA);
                        pol_Nullstellen.Im_N1 = 0.0;
                        pol_Nullstellen.Re_N2 = -0.5 * (rootS + rootU) - cubicB / (3.0 * cubicA);
                        pol_Nullstellen.Im_N2 = Math.Sqrt(3.0) * 0.5 * (rootS - rootU);
                        pol_Nullstellen.Re_N3 = pol_Nullstellen.Re_N2;
                        pol_Nullstellen.Im_N3 = -pol_Nullstellen.Im_N2;
                    }
                    else if (cubicDiscriminant < 0.0)
                    {
                        first = Math.Sqrt(-4.0 * cubicP / 3.0);
                        second = -0.5 * cubicQ * Math.Sqrt(-27.0 / (cubicP * cubicP * cubicP));
                        pol_Nullstellen.Re_N1 = first * Math.Cos(Math.Acos(second) / 3.0) - cubicB / (3.0 * cubicA);
                        pol_Nullstellen.Re_N2 = -first * Math.Cos(Math.Acos(second) / 3.0 + Math.PI / 3.0) - cubicB / (3.0 * cubicA);
                        pol_Nullstellen.Re_N3 = -first * Math.Cos(Math.Acos(second) / 3.0 - Math.PI / 3.0) - cubicB / (3.0 * cubicA);
                        pol_Nullstellen.Im_N1 = 0.0;
                        pol_Nullstellen.Im_N2 = 0.0;
                        pol_Nullstellen.Im_N3 = 0.0;
                    }
                    else
                    {
                        if (Math.Abs(cubicP) > 0.0)
                        {
                            pol_Nullstellen.Re_N1 = 3.0 * cubicQ / cubicP - cubicB / (3.0 * cubicA);
                            pol_Nullstellen.Re_N2 = -1.5 * cubicQ / cubicP - cubicB / (3.0 * cubicA);
                            pol_Nullstellen.Re_N3 = -1.5 * cubicQ / cubicP - cubicB / (3.0 * cubicA);
                            pol_Nullstellen.Im_N1 = 0.0;
                            pol_Nullstellen.Im_N2 = 0.0;
                            pol_Nullstellen.Im_N3 = 0.0;
                        }
                        else
                        {
                            pol_Nullstellen.Re_N1 = -cubicB / (3.0 * cubicA);
                            pol_Nullstellen.Re_N2 = pol_Nullstellen.Re_N1;
                            pol_Nullstellen.Re_N3 = pol_Nullstellen.Re_N1;
                            pol_Nullstellen.Im_N1 = 0.0;
                            pol_Nullstellen.Im_N2 = 0.0;
                            pol_Nullstellen.Im_N3 = 0.0;
                        }
                    }
                }
                else if (Math.Abs(koef.B2) > 0.0)
                {
                    vorfaktor = koef.B2 / koef.A3;
                    half = 0.5 * koef.B1 / koef.B2;
                    halfSquared = half * half;
                    radicand = halfSquared - 1.0 / koef.B2;
                    if (radicand < 0.0)
                    {
                        pol_Nullstellen.Re_N1 = -half;
                        pol_Nullstellen.Re_N2 = -half;
                        pol_Nullstellen.Im_N1 = Math.Sqrt(-radicand);
                        pol_Nullstellen.Im_N2 = -Math.Sqrt(-radicand);
                    }
                    else
                    {
                        pol_Nullstellen.Re_N1 = -half + Math.Sqrt(radicand);
                        pol_Nullstellen.Re_N2 = -half - Math.Sqrt(radicand);
                        pol_Nullstellen.Im_N1 = 0.0;
                        pol_Nullstellen.Im_N2 = 0.0;
                    }
                }
                else if (Math.Abs(koef.B1) > 0.0)
                {
                    vorfaktor = koef.B1 / koef.A3;
                    pol_Nullstellen.Re_N1 = -1.0 / koef.B1;
                    pol_Nullstellen.Im_N1 = 0.0;
                }
                else
                    vorfaktor = 1.0 / koef.A3;
            }
            else if (Math.Abs(koef.A2) > 0.0)
            {
                half = 0.5 * koef.A1 / koef.A2;
                halfSquared = half * half;
                radicand = halfSquared - 1.0 / koef.A2;
                if (radicand < 0.0)
                {
                    pol_Nullstellen.Re_P1 = -half;
                    pol_Nullstellen.Re_P2 = -half;
                    pol_Nullstellen.Im_P1 = Math.Sqrt(-radicand);
                    pol_Nullstellen.Im_P2 = -Math.Sqrt(-radicand);
                }
                else
                {
                    pol_Nullstellen.Re_P1 = -half + Math.Sqrt(radicand);
                    pol_Nullstellen.Re_P2 = -half - Math.Sqrt(radicand);
                    pol_Nullstellen.Im_P1 = 0.0;
                    pol_Nullstellen.Im_P2 = 0.0;
                }
                if (Math.Abs(koef.B2) > 0.0)
                {
                    vorfaktor = koef.B2 / koef.A2;
                    half = 0.5 * koef.B1 / koef.B2;
                    halfSquared = half * half;
                    radicand = halfSquared - 1.0 / koef.B2;
                    if (radicand < 0.0)
                    {
                        pol_Nullstellen.Re_N1 = -half;
                        pol_Nullstellen.Re_N2 = -half;
                        pol_Nullstellen.Im_N1 = Math.Sqrt(-radicand);
                        pol_Nullstellen.Im_N2 = -Math.Sqrt(-radicand);
                    }
                    else
                    {
                        pol_Nullstellen.Re_N1 = -half + Math.Sqrt(radicand);
                        pol_Nullstellen.Re_N2 = -half - Math.Sqrt(radicand);
                        pol_Nullstellen.Im_N1 = 0.0;
                        pol_Nullstellen.Im_N2 = 0.0;
                    }
                }
                else if (Math.Abs(koef.B1) > 0.0)
                {
                    vorfaktor = koef.B1 / koef.A2;
                    pol_Nullstellen.Re_N1 = -1.0 / koef.B1;
                    pol_Nullstellen.Im_N1 = 0.0;
                }
                else
                    vorfaktor = 1.0 / koef.A2;
            }
            else if (Math.Abs(koef.A1) > 0.0)
            {
                pol_Nullstellen.Re_P1 = -1.0 / koef.A1;
                pol_Nullstellen.Im_P1 = 0.0;
                if (Math.Abs(koef.B1) > 0.0)
                {
                    vorfaktor = koef.B1 / koef.A1;
                    pol_Nullstellen.Re_N1 = -1.0 / koef.B1;
                    pol_Nullstellen.Im_N1 = 0.0;
                }
                else
                    vorfaktor = 1.0 / koef.A1;
            }
            pol_Nullstellen.vorfaktor = vorfaktor;
            return pol_Nullstellen;
        }

        public static FittingResult FitZMS2(
      double[] Frequency,
      double[] Amplitude,
      double[] Phase)
        {
            bool converged = false;
            int paramCount = 6;
            double[] jacobianRe = new double[paramCount];
            double[] jacobianIm = new double[paramCount];
            double[,] hessianBase = new double[paramCount, paramCount];
            double[,] hessian = new double[paramCount, paramCount];
            double[] gradient = new double[paramCount];
            double[] step = new double[paramCount];
            double[] startValues = new double[4]
            {
        1.0 / 100.0,
        1.0 / 1000.0,
        1.0 / 10000.0,
        1.0 / 100000.0
            };
            double[] tsiResults = new double[4];
            double[] tlResults = new double[4];
            double[] tmResults = new double[4];
            double[] tcResults = new double[4];
            double[] dampingResults = new double[4];
            double[] chiResults = new double[4];
            bool[] convergedResults = new bool[4];
            int best = 0;
            double runUpTime = Fitting.Th_schaetzen(Frequency, Amplitude, Phase, Constants.Uebertragungsfunktion.MMS_allgemein).Tges;
            Resonanzstellen resonanzstellen = Fitting.ResonanzfrequenzenSuchen(Frequency, Amplitude, Phase, FitErgebnis.ZMS, runUpTime);
            int run = 0;
            foreach (double startValue in startValues)
            {
                int iteration = 0;
                double tgesValue = 0.0;
                double dampingValue = 0.0;
                double tcValue = 0.0;
                double tlValue = 0.0;
                double tmValue = 0.0;
                double tsiValue = 0.0;
                double lambda = 0.001;
                double chiSquareNew = 0.0;
                double chiSquarePrevious = 0.0;
                double coeff1 = 0.1;
                double coeff2 = 0.01;
                double coeff3 = 0.01;
                double coeff4 = 1E-09;
                double coeff5 = 5E-05;
                double coeff6 = 1E-05;
                bool finished = false;
                while (!finished)
                {
                    double chiSquare = 0.0;
                    for (int row = 0; row < 6; ++row)
                    {
                        gradient[row] = 0.0;
                        for (int col = 0; col < 6; ++col)
                            hessian[row, col] = 0.0;
                    }
                    for (int index = 0; index < Frequency.Length; ++index)
                    {
                        double omega = 2.0 * Math.PI * Frequency[index];
                        double omega2 = omega * omega;
                        double omega3 = omega2 * omega;
                        double omega4 = omega2 * omega2;
                        double omega5 = omega3 * omega2;
                        double denIm = omega3 * coeff3 - omega * coeff1;
                        double numRe = omega2 * coeff6 - 1.0;
                        double denRe = omega2 * coeff2 - omega4 * coeff4;
                        double denominator = denIm * denIm + denRe * denRe;
                        double modelRe = numRe * denRe - omega * coeff5 * denIm;
                        double modelIm = numRe * denIm + omega * coeff5 * denRe;
                        double measuredRe = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Cos(Phase[index] * Math.PI / 180.0);
                        double measuredIm = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Sin(Phase[index] * Math.PI / 180.0);
                        double errorRe = measuredRe - modelRe / denominator;
                        double errorIm = measuredIm + modelIm / denominator;
                        chiSquare = chiSquare + errorRe * errorRe + errorIm * errorIm;
                        errorRe /= denominator;
                        errorIm /= denominator;
                        double termRe = errorRe * (omega2 * coeff5 + 2.0 * omega * modelRe * denIm / denominator);
                        double termIm = errorIm * (omega * numRe - 2.0 * omega * modelIm * denIm / denominator);
                        gradient[0] = gradient[0] + termRe + termIm;
                        termRe = errorRe * (omega2 * numRe - 2.0 * omega2 * denRe * modelRe / denominator);
                        termIm = errorIm * (-omega3 * coeff5 + 2.0 * omega2 * denRe * modelIm / denominator);
                        gradient[1] = gradient[1] + termRe + termIm;
                        termRe = errorRe * (-omega4 * coeff5 - 2.0 * omega3 * modelRe * denIm / denominator);
                        termIm = errorIm * (-omega3 * numRe + 2.0 * omega3 * modelIm * denIm / denominator);
                        gradient[2] = gradient[2] + termRe + termIm;
                        termRe = errorRe * (-omega4 * numRe + 2.0 * omega4 * denRe * modelRe / denominator);
                        termIm = errorIm * (omega5 * coeff5 - 2.0 * omega4 * denRe * modelIm / denominator);
                        gradient[3] = gradient[3] + termRe + termIm;
                        termRe = -errorRe * omega * denIm;
                        termIm = -errorIm * omega * denRe;
                        gradient[4] = gradient[4] + termRe + termIm;
                        termRe = errorRe * omega2 * denRe;
                        termIm = -errorIm * omega2 * denIm;
                        gradient[5] = gradient[5] + termRe + termIm;
                        jacobianRe[0] = omega2 * coeff5 / denominator + 2.0 * omega * denIm * modelRe / (denominator * denominator);
                        jacobianRe[1] = omega2 * numRe / denominator - 2.0 * omega2 * denRe * modelRe / (denominator * denominator);
                        jacobianRe[2] = -omega4 * coeff5 / denominator - 2.0 * omega3 * denIm * modelRe / (denominator * denominator);
                        jacobianRe[3] = -omega4 * numRe / denominator + 2.0 * omega4 * denRe * modelRe / (denominator * denominator);
                        jacobianRe[4] = -omega * denIm / denominator;
                        jacobianRe[5] = omega2 * denRe / denominator;
                        jacobianIm[0] = numRe * omega / denominator - 2.0 * omega * denIm * modelIm / (denominator * denominator);
                        jacobianIm[1] = -omega3 * coeff5 / denominator + 2.0 * omega2 * denRe * modelIm / (denominator * denominator);
                        jacobianIm[2] = -numRe * omega3 / denominator + 2.0 * omega3 * denIm * modelIm / (denominator * denominator);
                        jacobianIm[3] = omega5 * coeff5 / denominator - 2.0 * omega4 * denRe * modelIm / (denominator * denominator);
                        jacobianIm[4] = -omega * denRe / denominator;
                        jacobianIm[5] = -omega2 * denIm / denominator;
                        for (int row = 0; row < paramCount; ++row)
                        {
                            for (int col = 0; col < paramCount; ++col)
                                hessian[row, col] = hessian[row, col] + jacobianRe[row] * jacobianRe[col] + jacobianIm[row] * jacobianIm[col];
                        }
                    }
                    for (int row = 0; row < 6; ++row)
                    {
                        for (int col = 0; col < 6; ++col)
                            hessianBase[row, col] = hessian[row, col];
                    }
                    bool improving = true;
                    int attempts = 0;
                    while (improving && attempts < 10)
                    {
                        for (int row = 0; row < 6; ++row)
                        {
                            for (int col = 0; col < 6; ++col)
                            {
                                if (row == col)
                                    hessian[row, col] = hessianBase[row, col] * (1.0 + lambda);
                                else
                                    hessian[row, col] = hessianBase[row, col];
                            }
                        }
                        Fitting.Ident_MatrixInvert(hessian, 6);
                        Fitting.Ident_MatrixVectorMul(step, hessian, gradient, 6, 6);
                        double coeff1Trial = coeff1 + step[0];
                        double coeff2Trial = coeff2 + step[1];
                        double coeff3Trial = coeff3 + step[2];
                        double coeff4Trial = coeff4 + step[3];
                        double coeff5Trial = coeff5 + step[4];
                        double coeff6Trial = coeff6 + step[5];
                        chiSquareNew = 0.0;
                        for (int index = 0; index < Frequency.Length; ++index)
                        {
                            double omega = 2.0 * Math.PI * Frequency[index];
                            double omega2 = omega * omega;
                            double omega3 = omega2 * omega;
                            double omega4 = omega2 * omega2;
                            double denIm = omega3 * coeff3Trial - omega * coeff1Trial;
                            double numRe = omega2 * coeff6Trial - 1.0;
                            double denRe = omega2 * coeff2Trial - omega4 * coeff4Trial;
                            double denominator = denIm * denIm + denRe * denRe;
                            double modelRe = numRe * denRe - omega * coeff5Trial * denIm;
                            double modelIm = numRe * denIm + omega * coeff5Trial * denRe;
                            double measuredRe = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Cos(Phase[index] * Math.PI / 180.0);
                            double measuredIm = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Sin(Phase[index] * Math.PI / 180.0);
                            double errorRe = measuredRe - modelRe / denominator;
                            double errorIm = measuredIm + modelIm / denominator;
                            chiSquareNew = chiSquareNew + errorRe * errorRe + errorIm * errorIm;
                        }
                        if (chiSquareNew > chiSquare)
                        {
                            lambda *= 10.0;
                            ++attempts;
                            if (attempts == 10)
                            {
                                coeff1 = coeff1Trial;
                                coeff2 = coeff2Trial;
                                coeff3 = coeff3Trial;
                                coeff4 = coeff4Trial;
                                coeff5 = coeff5Trial;
                                coeff6 = coeff6Trial;
                            }
                        }
                        else
                        {
                            lambda *= 0.5;
                            coeff1 = coeff1Trial;
                            coeff2 = coeff2Trial;
                            coeff3 = coeff3Trial;
                            coeff4 = coeff4Trial;
                            coeff5 = coeff5Trial;
                            coeff6 = coeff6Trial;
                            improving = false;
                        }
                    }
                    double change = chiSquareNew - chiSquarePrevious;
                    chiSquarePrevious = chiSquareNew;
                    if (change < 0.0)
                        change = -change;
                    if (iteration > 0 && (change <= 1E-09 || iteration == 600))
                    {
                        if (iteration == 600)
                        {
                            tgesValue = 0.02;
                            dampingValue = 0.0;
                            tcValue = 0.0;
                            tlValue = 0.0;
                            tmValue = tgesValue;
                            tsiValue = 0.0;
                            converged = false;
                        }
                        else if (coeff1 > 0.0)
                        {
                            tgesValue = coeff1;
                            double ratio = coeff2 / coeff1;
                            tsiValue = ratio - coeff5;
                            if (double.IsNaN(tgesValue) || double.IsPositiveInfinity(tgesValue) || double.IsNegativeInfinity(tgesValue))
                                tgesValue = 0.0;
                            converged = true;
                        }
                        else
                        {
                            tgesValue = 0.02;
                            dampingValue = 0.0;
                            tcValue = 0.0;
                            tlValue = 0.0;
                            tmValue = tgesValue;
                            tsiValue = 0.0;
                            converged = false;
                        }
                        finished = true;
                    }
                    ++iteration;
                }
                tsiResults[run] = tsiValue;
                tlResults[run] = tlValue;
                tmResults[run] = tmValue;
                tcResults[run] = tcValue;
                dampingResults[run] = dampingValue;
                chiResults[run] = chiSquareNew;
                convergedResults[run] = converged;
                if (run > 0 && chiResults[run] < chiResults[best])
                    best = run;
                ++run;
            }
            double Tges = tmResults[best] + tlResults[best];
            Koeffizienten koeffizienten;
            if (convergedResults[best])
            {
                koeffizienten.A1 = tcResults[best] * dampingResults[best];
                koeffizienten.A2 = tcResults[best] * tlResults[best] * tmResults[best] / Tges;
                koeffizienten.A3 = 0.0;
                koeffizienten.A4 = 0.0;
                koeffizienten.B1 = tcResults[best] * dampingResults[best];
                koeffizienten.B2 = tcResults[best] * tlResults[best];
                koeffizienten.B3 = 0.0;
                koeffizienten.B4 = 0.0;
                koeffizienten.D1 = 0.0;
                koeffizienten.D2 = 0.0;
                koeffizienten.DF1 = 0.0;
                koeffizienten.DF2 = 0.0;
                if (Math.Abs(koeffizienten.A1) < double.Epsilon & Math.Abs(koeffizienten.A2) < double.Epsilon & Math.Abs(koeffizienten.B1) < double.Epsilon & Math.Abs(koeffizienten.B2) < double.Epsilon)
                    convergedResults[best] = false;
            }
            else
            {
                koeffizienten.A1 = 0.0;
                koeffizienten.A2 = 0.0;
                koeffizienten.A3 = 0.0;
                koeffizienten.A4 = 0.0;
                koeffizienten.B1 = 0.0;
                koeffizienten.B2 = 0.0;
                koeffizienten.B3 = 0.0;
                koeffizienten.B4 = 0.0;
                koeffizienten.D1 = 0.0;
                koeffizienten.D2 = 0.0;
                koeffizienten.DF1 = 0.0;
                koeffizienten.DF2 = 0.0;
            }
            Pol_Nullstellen nullstellenberechnung = Fitting.Pol_Nullstellenberechnung(koeffizienten);
            if (double.IsNaN(nullstellenberechnung.Re_N1) | double.IsNaN(nullstellenberechnung.Re_N2) | double.IsNaN(nullstellenberechnung.Re_P1) | double.IsNaN(nullstellenberechnung.Re_P2) | double.IsNaN(nullstellenberechnung.Im_N1) | double.IsNaN(nullstellenberechnung.Im_N2) | double.IsNaN(nullstellenberechnung.Im_P1) | double.IsNaN(nullstellenberechnung.Im_P2))
                convergedResults[best] = false;
            return new FittingResult
            {
                Tsi = tsiResults[best],
                T1 = 0.0,
                T2 = 0.0,
                Th = Tges,
                Summe_h = 0.0,
                TM = tmResults[best],
                TL = tlResults[best],
                TC = tcResults[best],
                D = dampingResults[best],
                Converged = convergedResults[best],
                Resonanz = resonanzstellen,
                Koeffizient = koeffizienten,
                PolNullstellen = nullstellenberechnung,
                Typ = FitErgebnis.ZMS
            };
        }

        public static FittingResult FitZMS_Allpass(
      double[] Frequency,
      double[] Amplitude,
      double[] Phase,
      double T1,
      double T2,
      double Ttot,
      double TL1,
      double TC1,
      double D1,
      double Tm,
      double Tges,
      double summe_h)
        {
            bool converged = false;
            int paramCount = 3;
            double[] jacobianRe = new double[paramCount];
            double[] jacobianIm = new double[paramCount];
            double[,] hessianBase = new double[paramCount, paramCount];
            double[,] hessian = new double[paramCount, paramCount];
            double[] gradient = new double[paramCount];
            double[] step = new double[paramCount];
            double[] startValues = new double[4]
            {
        1.0 / 100.0,
        1.0 / 1000.0,
        1.0 / 10000.0,
        1.0 / 100000.0
            };
            double[] ratios = new double[4]
            {
        1.0,
        10.0,
        100.0,
        1000.0
            };
            double[] tlResults = new double[16];
            double[] tmResults = new double[16];
            double[] tcResults = new double[16];
            double[] dampingResults = new double[16];
            double[] chiResults = new double[16];
            bool[] convergedResults = new bool[16];
            int best = 0;
            int count = Frequency.Length;
            for (int run = 0; run < 16; ++run)
            {
                tlResults[run] = 0.0;
                tmResults[run] = 0.0;
                tcResults[run] = 0.0;
                dampingResults[run] = 0.0;
                chiResults[run] = 0.0;
                convergedResults[run] = false;
            }
            double[] phases = new double[count];
            double[] amplitudes = new double[count];
            for (int index = 0; index < count; ++index)
            {
                double phase = Phase[index] + 90.0;
                if (phase >= 180.0)
                    phase -= 360.0;
                else if (phase <= -180.0)
                    phase += 360.0;
                phases[index] = phase;
                amplitudes[index] = Amplitude[index] + 20.0 * Math.Log10(Frequency[index]) - summe_h;
            }
            for (int index = 0; index < count; ++index)
            {
                double omega = 2.0 * Math.PI * Frequency[index];
                double realPart = 1.0 - omega * omega * T2 * T2;
                double imagPart = omega * T1;
                double denominator = realPart * realPart + imagPart * imagPart;
                double cosDelay = Math.Cos(omega * Ttot);
                double sinDelay = Math.Sin(omega * Ttot);
                double modelRe = (realPart * cosDelay - imagPart * sinDelay) / denominator;
                double modelIm = -(imagPart * cosDelay + realPart * sinDelay) / denominator;
                double magnitude = Math.Sqrt(modelRe * modelRe + modelIm * modelIm);
                double phase = phases[index] - Math.Atan2(modelIm, modelRe) * 180.0 / Math.PI;
                if (phase >= 180.0)
                    phase -= 360.0;
                else if (phase <= -180.0)
                    phase += 360.0;
                phases[index] = phase;
                amplitudes[index] -= 20.0 * Math.Log10(magnitude);
            }
            for (int index = 0; index < count; ++index)
            {
                double omega = 2.0 * Math.PI * Frequency[index];
                double denRe = 1.0 - omega * omega * TL1 * Tm * TC1 / Tges;
                double dampingPart = omega * TC1 * D1;
                double numRe = 1.0 - omega * omega * TL1 * TC1;
                double denominator = denRe * denRe + dampingPart * dampingPart;
                double modelRe = (denRe * numRe + dampingPart * dampingPart) / denominator;
                double modelIm = (denRe * dampingPart - dampingPart * numRe) / denominator;
                double magnitude = Math.Sqrt(modelRe * modelRe + modelIm * modelIm);
                double phase = phases[index] - Math.Atan2(modelIm, modelRe) * 180.0 / Math.PI;
                if (phase >= 180.0)
                    phase -= 360.0;
                else if (phase <= -180.0)
                    phase += 360.0;
                phases[index] = phase;
                amplitudes[index] -= 20.0 * Math.Log10(magnitude);
            }
            int runIndex = 0;
            foreach (double startValue in startValues)
            {
                foreach (double ratio in ratios)
                {
                    double damping = 0.0;
                    double tc = 0.0;
                    double tl = 0.0;
                    double tm = 0.0;
                    double lambda = 0.001;
                    double chiSquareNew = 0.0;
                    double chiSquarePrevious = 0.0;
                    double coeff1 = startValue;
                    double coeff2 = startValue / ratio;
                    double coeff3 = startValue;
                    int iteration = 0;
                    bool finished = false;
                    while (!finished)
                    {
                        double chiSquare = 0.0;
                        for (int row = 0; row < 3; ++row)
                        {
                            gradient[row] = 0.0;
                            for (int col = 0; col < 3; ++col)
                                hessian[row, col] = 0.0;
                        }
                        for (int index = 0; index < Frequency.Length; ++index)
                        {
                            double omega = 2.0 * Math.PI * Frequency[index];
                            double omega2 = omega * omega;
                            double omega3 = omega2 * omega;
                            double realA = omega2 * coeff2 - 1.0;
                            double realB = omega2 * coeff3 - 1.0;
                            double dampingTerm = omega2 * coeff1 * coeff1;
                            double denominator = realA * realA + dampingTerm;
                            double modelRe = realA * realB + dampingTerm;
                            double modelIm = coeff1 * (coeff3 - coeff2) * omega3;
                            double measuredRe = Math.Pow(10.0, 0.05 * amplitudes[index]) * Math.Cos(phases[index] * Math.PI / 180.0);
                            double measuredIm = Math.Pow(10.0, 0.05 * amplitudes[index]) * Math.Sin(phases[index] * Math.PI / 180.0);
                            double errorRe = measuredRe - modelRe / denominator;
                            double errorIm = measuredIm - modelIm / denominator;
                            chiSquare = chiSquare + errorRe * errorRe + errorIm * errorIm;
                            errorRe /= denominator;
                            errorIm /= denominator;
                            double termRe = errorRe * 2.0 * coeff1 * omega2 * (1.0 - modelRe / denominator);
                            double termIm = errorIm * ((coeff3 - coeff2) * omega3 - 2.0 * coeff1 * omega2 * modelIm / denominator);
                            gradient[0] = gradient[0] + termRe + termIm;
                            termRe = errorRe * (omega2 * realB - 2.0 * omega2 * realA * modelRe / denominator);
                            termIm = errorIm * (-omega3 * coeff1 - 2.0 * omega2 * realA * modelIm / denominator);
                            gradient[1] = gradient[1] + termRe + termIm;
                            termRe = errorRe * (omega2 * realA);
                            termIm = errorIm * (omega3 * coeff1);
                            gradient[2] = gradient[2] + termRe + termIm;
                            jacobianRe[0] = 2.0 * coeff1 * omega2 / denominator - 2.0 * coeff1 * omega2 * modelRe / (denominator * denominator);
                            jacobianRe[1] = omega2 * realB / denominator - 2.0 * omega2 * realA * modelRe / (denominator * denominator);
                            jacobianRe[2] = omega2 * realA / denominator;
                            jacobianIm[0] = (coeff3 - coeff2) * omega3 / denominator - 2.0 * coeff1 * omega2 * modelIm / (denominator * denominator);
                            jacobianIm[1] = -omega3 * coeff1 / denominator - 2.0 * omega2 * realA * modelIm / (denominator * denominator);
                            jacobianIm[2] = coeff1 * omega3 / denominator;
                            for (int row = 0; row < 3; ++row)
                            {
                                for (int col = 0; col < 3; ++col)
                                    hessian[row, col] = hessian[row, col] + jacobianRe[row] * jacobianRe[col] + jacobianIm[row] * jacobianIm[col];
                            }
                        }
                        for (int row = 0; row < 3; ++row)
                        {
                            for (int col = 0; col < 3; ++col)
                                hessianBase[row, col] = hessian[row, col];
                        }
                        bool improving = true;
                        int attempts = 0;
                        while (improving && attempts < 10)
                        {
                            for (int row = 0; row < 3; ++row)
                            {
                                for (int col = 0; col < 3; ++col)
                                {
                                    if (row == col)
                                        hessian[row, col] = hessianBase[row, col] * (1.0 + lambda);
                                    else
                                        hessian[row, col] = hessianBase[row, col];
                                }
                            }
                            Fitting.Ident_MatrixInvert(hessian, 3);
                            Fitting.Ident_MatrixVectorMul(step, hessian, gradient, 3, 3);
                            double coeff1Trial = coeff1 + step[0];
                            double coeff2Trial = coeff2 + step[1];
                            double coeff3Trial = coeff3 + step[2];
                            chiSquareNew = 0.0;
                            for (int index = 0; index < Frequency.Length; ++index)
                            {
                                double omega = 2.0 * Math.PI * Frequency[index];
                                double omega2 = omega * omega;
                                double omega3 = omega2 * omega;
                                double realA = omega2 * coeff2Trial - 1.0;
                                double realB = omega2 * coeff3Trial - 1.0;
                                double dampingTerm = omega2 * coeff1Trial * coeff1Trial;
                                double denominator = realA * realA + dampingTerm;
                                double modelRe = realA * realB + dampingTerm;
                                double modelIm = coeff1Trial * (coeff3Trial - coeff2Trial) * omega3;
                                double measuredRe = Math.Pow(10.0, 0.05 * amplitudes[index]) * Math.Cos(phases[index] * Math.PI / 180.0);
                                double measuredIm = Math.Pow(10.0, 0.05 * amplitudes[index]) * Math.Sin(phases[index] * Math.PI / 180.0);
                                double errorRe = measuredRe - modelRe / denominator;
                                double errorIm = measuredIm - modelIm / denominator;
                                chiSquareNew = chiSquareNew + errorRe * errorRe + errorIm * errorIm;
                            }
                            if (chiSquareNew > chiSquare)
                            {
                                lambda *= 10.0;
                                ++attempts;
                                if (attempts == 10)
                                {
                                    coeff1 = coeff1Trial;
                                    coeff2 = coeff2Trial;
                                    coeff3 = coeff3Trial;
                                }
                            }
                            else
                            {
                                lambda *= 0.5;
                                coeff1 = coeff1Trial;
                                coeff2 = coeff2Trial;
                                coeff3 = coeff3Trial;
                                improving = false;
                            }
                        }
                        double change = chiSquareNew - chiSquarePrevious;
                        chiSquarePrevious = chiSquareNew;
                        if (change < 0.0)
                            change = -change;
                        if (iteration > 0 && (change <= 1E-09 || iteration == 300))
                        {
                            if (iteration == 300)
                            {
                                damping = 0.0;
                                tc = 0.0;
                                tl = 0.0;
                                tm = Tges;
                                converged = false;
                            }
                            else if (coeff2 * coeff3 > 0.0)
                            {
                                double product = coeff2 * Tges;
                                tm = product / coeff3;
                                if (Tges > tm)
                                {
                                    tl = Tges - tm;
                                    tc = product / (tm * tl);
                                }
                                else
                                {
                                    tl = 0.0;
                                    tc = 0.0;
                                    tm = Tges;
                                }
                                damping = Math.Abs(coeff1 / tc);
                                if (double.IsNaN(damping) || double.IsPositiveInfinity(damping) || double.IsNegativeInfinity(damping))
                                    damping = 0.0;
                                if (double.IsNaN(tm) || double.IsPositiveInfinity(tm) || double.IsNegativeInfinity(tm))
                                    tm = 0.0;
                                if (double.IsNaN(tl) || double.IsPositiveInfinity(tl) || double.IsNegativeInfinity(tl))
                                    tl = 0.0;
                                if (double.IsNaN(tc) || double.IsPositiveInfinity(tc) || double.IsNegativeInfinity(tc))
                                    tc = 0.0;
                                converged = true;
                            }
                            else
                            {
                                damping = 0.0;
                                tc = 0.0;
                                tl = 0.0;
                                tm = Tges;
                                converged = false;
                            }
                            finished = true;
                        }
                        ++iteration;
                    }
                    tlResults[runIndex] = tl;
                    tmResults[runIndex] = tm;
                    tcResults[runIndex] = tc;
                    dampingResults[runIndex] = damping;
                    chiResults[runIndex] = chiSquareNew;
                    convergedResults[runIndex] = converged;
                    if (runIndex > 0 && chiResults[runIndex] < chiResults[best])
                        best = runIndex;
                    ++runIndex;
                }
            }
            return new FittingResult
            {
                Tsi = Ttot,
                T1 = T1,
                T2 = T2,
                Th = Tges,
                Summe_h = 0.0,
                TM = tmResults[best],
                TL = tlResults[best],
                TC = tcResults[best],
                D = dampingResults[best],
                Converged = convergedResults[best]
            };
        }

        public static FittingResult FitEMS2(
      double[] Frequency,
      double[] Amplitude,
      double[] Phase)
        {
            int paramCount = 3;
            double[] jacobianRe = new double[paramCount];
            double[] jacobianIm = new double[paramCount];
            double[,] hessianBase = new double[paramCount, paramCount];
            double[,] hessian = new double[paramCount, paramCount];
            double[] gradient = new double[paramCount];
            double[] step = new double[paramCount];
            bool converged = false;
            double[] startValues = new double[4]
            {
        1.0 / 100.0,
        1.0 / 1000.0,
        1.0 / 10000.0,
        1.0 / 100000.0
            };
            double[] t1Results = new double[4];
            double[] t2Results = new double[4];
            double[] thResults = new double[4];
            double[] chiResults = new double[4];
            bool[] convergedResults = new bool[4];
            int best = 0;
            Hochlaufzeit hochlaufzeit = Fitting.Th_schaetzen(Frequency, Amplitude, Phase, Constants.Uebertragungsfunktion.EMS_allgemein);
            int count = Frequency.Length;
            double t1Result = 0.0;
            double t2Result = 0.0;
            double thResult = 0.0;
            int run = 0;
            foreach (double startValue in startValues)
            {
                double lambda = 0.001;
                double chiSquareNew = 0.0;
                double chiSquarePrevious = 0.0;
                double runUp = hochlaufzeit.Tges;
                double coeffA = startValue;
                double coeffB = startValue;
                int iteration = 0;
                bool finished = false;
                while (!finished)
                {
                    double chiSquare = 0.0;
                    for (int row = 0; row < paramCount; ++row)
                    {
                        gradient[row] = 0.0;
                        for (int col = 0; col < paramCount; ++col)
                            hessian[row, col] = 0.0;
                    }
                    for (int index = 0; index < count; ++index)
                    {
                        double omega = Frequency[index] * 2.0 * Math.PI;
                        double omega2 = omega * omega;
                        double omega3 = omega2 * omega;
                        double omega4 = omega2 * omega2;
                        double omega5 = omega3 * omega2;
                        double omega6 = omega3 * omega3;
                        double coeffASquared = coeffA * coeffA;
                        double realSquare = coeffASquared * omega4;
                        double imagPart = coeffB * omega3 - runUp * omega;
                        double imagSquare = imagPart * imagPart;
                        double shift = runUp - coeffB * omega2;
                        double denominator = realSquare + imagSquare;
                        double denominator2 = denominator * denominator;
                        double measuredRe = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Cos(Phase[index] * Math.PI / 180.0);
                        double measuredIm = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Sin(Phase[index] * Math.PI / 180.0);
                        double errorRe = measuredRe + coeffA * omega2 / denominator;
                        double errorIm = measuredIm + omega * shift / denominator;
                        chiSquare = chiSquare + errorRe * errorRe + errorIm * errorIm;
                        double termRe = errorRe * (2.0 * coeffA * omega4 * shift) / denominator2;
                        double termIm = errorIm * (2.0 * omega * imagSquare / denominator2 - omega / denominator);
                        gradient[0] = gradient[0] + termRe + termIm;
                        termRe = errorRe * (2.0 * coeffASquared * omega6 / denominator2 - omega2 / denominator);
                        termIm = errorIm * (2.0 * coeffA * omega5 * shift) / denominator2;
                        gradient[1] = gradient[1] + termRe + termIm;
                        termRe = errorRe * (-2.0 * coeffA * omega6 * shift / denominator2);
                        termIm = errorIm * (omega3 / denominator - 2.0 * omega3 * imagSquare / denominator2);
                        gradient[2] = gradient[2] + termRe + termIm;
                        jacobianRe[0] = 2.0 * coeffA * omega4 * shift / denominator2;
                        jacobianRe[1] = 2.0 * coeffASquared * omega6 / denominator2 - omega2 / denominator;
                        jacobianRe[2] = -2.0 * coeffA * omega6 * shift / denominator2;
                        jacobianIm[0] = 2.0 * omega * imagSquare / denominator2 - omega / denominator;
                        jacobianIm[1] = 2.0 * coeffA * omega5 * shift / denominator2;
                        jacobianIm[2] = -2.0 * omega3 * imagSquare / denominator2 + omega3 / denominator;
                        for (int row = 0; row < paramCount; ++row)
                        {
                            for (int col = 0; col < paramCount; ++col)
                                hessian[row, col] = hessian[row, col] + jacobianRe[row] * jacobianRe[col] + jacobianIm[row] * jacobianIm[col];
                        }
                    }
                    for (int row = 0; row < paramCount; ++row)
                    {
                        for (int col = 0; col < paramCount; ++col)
                            hessianBase[row, col] = hessian[row, col];
                    }
                    bool improving = true;
                    int attempts = 0;
                    while (improving && attempts < 10)
                    {
                        for (int row = 0; row < paramCount; ++row)
                        {
                            for (int col = 0; col < paramCount; ++col)
                            {
                                if (row == col)
                                    hessian[row, col] = hessianBase[row, col] * (1.0 + lambda);
                                else
                                    hessian[row, col] = hessianBase[row, col];
                            }
                        }
                        Fitting.Ident_MatrixInvert(hessian, paramCount);
                        Fitting.Ident_MatrixVectorMul(step, hessian, gradient, paramCount, paramCount);
                        double runUpTrial = runUp + step[0];
                        double coeffATrial = coeffA + step[1];
                        double coeffBTrial = coeffB + step[2];
                        chiSquareNew = 0.0;
                        for (int index = 0; index < count; ++index)
                        {
                            double omega = Frequency[index] * 2.0 * Math.PI;
                            double omega2 = omega * omega;
                            double omega3 = omega2 * omega;
                            double omega4 = omega2 * omega2;
                            double coeffASquared = coeffATrial * coeffATrial;
                            double realSquare = coeffASquared * omega4;
                            double imagPart = coeffBTrial * omega3 - runUpTrial * omega;
                            double imagSquare = imagPart * imagPart;
                            double shift = runUpTrial - coeffBTrial * omega2;
                            double denominator = realSquare + imagSquare;
                            double measuredRe = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Cos(Phase[index] * Math.PI / 180.0);
                            double measuredIm = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Sin(Phase[index] * Math.PI / 180.0);
                            double errorRe = measuredRe + coeffATrial * omega2 / denominator;
                            double errorIm = measuredIm + omega * shift / denominator;
                            chiSquareNew = chiSquareNew + errorRe * errorRe + errorIm * errorIm;
                        }
                        if (chiSquareNew > chiSquare)
                        {
                            lambda *= 10.0;
                            ++attempts;
                            if (attempts == 10)
                            {
                                runUp = runUpTrial;
                                coeffA = coeffATrial;
                                coeffB = coeffBTrial;
                            }
                        }
                        else
                        {
                            lambda *= 0.5;
                            runUp = runUpTrial;
                            coeffA = coeffATrial;
                            coeffB = coeffBTrial;
                            improving = false;
                        }
                    }
                    double change = chiSquareNew - chiSquarePrevious;
                    chiSquarePrevious = chiSquareNew;
                    if (change < 0.0)
                        change = -change;
                    if (iteration > 0 && (change <= 1E-22 || iteration == 300))
                    {
                        if (iteration == 300)
                        {
                            t1Result = 0.0;
                            t2Result = 0.0;
                            thResult = 0.02;
                            converged = false;
                        }
                        else if (runUp > 0.0 && coeffB / runUp > 0.0)
                        {
                            thResult = runUp;
                            t1Result = Math.Abs(coeffA / runUp);
                            t2Result = Math.Sqrt(coeffB / runUp);
                            if (double.IsNaN(thResult) || double.IsPositiveInfinity(thResult) || double.IsNegativeInfinity(thResult))
                                thResult = 0.02;
                            if (double.IsNaN(t1Result) || double.IsPositiveInfinity(t1Result) || double.IsNegativeInfinity(t1Result))
                                t1Result = 0.0;
                            if (double.IsNaN(t2Result) || double.IsPositiveInfinity(t2Result) || double.IsNegativeInfinity(t2Result))
                                t2Result = 0.0;
                            converged = true;
                        }
                        else
                        {
                            t1Result = 0.0;
                            t2Result = 0.0;
                            thResult = 0.02;
                            converged = false;
                        }
                        finished = true;
                    }
                    ++iteration;
                }
                t1Results[run] = t1Result;
                t2Results[run] = t2Result;
                thResults[run] = thResult;
                chiResults[run] = chiSquareNew;
                convergedResults[run] = converged;
                if (run > 0 && chiResults[run] < chiResults[best])
                    best = run;
                ++run;
            }
            return new FittingResult
            {
                Tsi = 0.0,
                T1 = -t1Results[best],
                T2 = t2Results[best],
                Th = thResults[best],
                Summe_h = 0.0,
                TM = 0.0,
                TL = 0.0,
                TC = 0.0,
                D = 0.0,
                Converged = convergedResults[best]
            };
        }

        public static FittingResult FitEMS3(
      double[] Frequency,
      double[] Amplitude,
      double[] Phase)
        {
            int paramCount = 4;
            double[] jacobianRe = new double[paramCount];
            double[] jacobianIm = new double[paramCount];
            double[,] hessianBase = new double[paramCount, paramCount];
            double[,] hessian = new double[paramCount, paramCount];
            double[] gradient = new double[paramCount];
            double[] step = new double[paramCount];
            bool converged = false;
            double[] startValues = new double[4]
            {
        1.0 / 100.0,
        1.0 / 1000.0,
        1.0 / 10000.0,
        1.0 / 100000.0
            };
            double[] t1Results = new double[4];
            double[] t2Results = new double[4];
            double[] thResults = new double[4];
            double[] tsiResults = new double[4];
            double[] chiResults = new double[4];
            bool[] convergedResults = new bool[4];
            int best = 0;
            Hochlaufzeit hochlaufzeit = Fitting.Th_schaetzen(Frequency, Amplitude, Phase, Constants.Uebertragungsfunktion.EMS_allgemein);
            int count = Frequency.Length;
            int run = 0;
            foreach (double startValue in startValues)
            {
                double t1Result = 0.0;
                double t2Result = 0.0;
                double thResult = 0.0;
                double tsiResult = 0.0;
                double lambda = 0.001;
                double chiSquareNew = 0.0;
                double chiSquarePrevious = 0.0;
                double deadTime = 0.001 * startValue;
                double runUp = hochlaufzeit.Tges;
                double coeffA = 0.001 * startValue;
                double coeffB = 1E-06 * startValue;
                int iteration = 0;
                bool finished = false;
                while (!finished)
                {
                    double chiSquare = 0.0;
                    for (int row = 0; row < paramCount; ++row)
                    {
                        gradient[row] = 0.0;
                        for (int col = 0; col < paramCount; ++col)
                            hessian[row, col] = 0.0;
                    }
                    for (int index = 0; index < count; ++index)
                    {
                        double omega = Frequency[index] * 2.0 * Math.PI;
                        double omega2 = omega * omega;
                        double omega3 = omega2 * omega;
                        double sinDelay = Math.Sin(deadTime * omega);
                        double cosDelay = Math.Cos(deadTime * omega);
                        double realPart = coeffA * omega2;
                        double imagPart = coeffB * omega3 - runUp * omega;
                        double modelRe = sinDelay * imagPart - cosDelay * realPart;
                        double modelIm = cosDelay * imagPart + sinDelay * realPart;
                        double denominator = realPart * realPart + imagPart * imagPart;
                        double denominator2 = denominator * denominator;
                        double measuredRe = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Cos(Phase[index] * Math.PI / 180.0);
                        double measuredIm = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Sin(Phase[index] * Math.PI / 180.0);
                        double errorRe = measuredRe - modelRe / denominator;
                        double errorIm = measuredIm - modelIm / denominator;
                        chiSquare = chiSquare + errorRe * errorRe + errorIm * errorIm;
                        double termRe = errorRe * (-sinDelay / denominator + 2.0 * imagPart * modelRe / denominator2) * omega;
                        double termIm = errorIm * (-cosDelay / denominator + 2.0 * imagPart * modelIm / denominator2) * omega;
                        gradient[0] = gradient[0] + termRe + termIm;
                        termRe = errorRe * (-cosDelay / denominator - 2.0 * realPart * modelRe / denominator2) * omega2;
                        termIm = errorIm * (sinDelay / denominator - 2.0 * realPart * modelIm / denominator2) * omega2;
                        gradient[1] = gradient[1] + termRe + termIm;
                        termRe = errorRe * (sinDelay / denominator - 2.0 * imagPart * modelRe / denominator2) * omega3;
                        termIm = errorIm * (cosDelay / denominator - 2.0 * imagPart * modelIm / denominator2) * omega3;
                        gradient[2] = gradient[2] + termRe + termIm;
                        termRe = errorRe * (sinDelay * realPart + cosDelay * imagPart) * omega / denominator;
                        termIm = errorIm * (cosDelay * realPart - sinDelay * imagPart) * omega / denominator;
                        gradient[3] = gradient[3] + termRe + termIm;
                        jacobianRe[0] = (-sinDelay / denominator + 2.0 * imagPart * modelRe / denominator2) * omega;
                        jacobianRe[1] = (-cosDelay / denominator - 2.0 * realPart * modelRe / denominator2) * omega2;
                        jacobianRe[2] = (sinDelay / denominator - 2.0 * imagPart * modelRe / denominator2) * omega3;
                        jacobianRe[3] = (sinDelay * realPart + cosDelay * imagPart) * omega / denominator;
                        jacobianIm[0] = (-cosDelay / denominator + 2.0 * imagPart * modelIm / denominator2) * omega;
                        jacobianIm[1] = (sinDelay / denominator - 2.0 * realPart * modelIm / denominator2) * omega2;
                        jacobianIm[2] = (cosDelay / denominator - 2.0 * imagPart * modelIm / denominator2) * omega3;
                        jacobianIm[3] = (cosDelay * realPart - sinDelay * imagPart) * omega / denominator;
                        for (int row = 0; row < paramCount; ++row)
                        {
                            for (int col = 0; col < paramCount; ++col)
                                hessian[row, col] = hessian[row, col] + jacobianRe[row] * jacobianRe[col] + jacobianIm[row] * jacobianIm[col];
                        }
                    }
                    for (int row = 0; row < paramCount; ++row)
                    {
                        for (int col = 0; col < paramCount; ++col)
                            hessianBase[row, col] = hessian[row, col];
                    }
                    bool improving = true;
                    int attempts = 0;
                    while (improving && attempts < 10)
                    {
                        for (int row = 0; row < paramCount; ++row)
                        {
                            for (int col = 0; col < paramCount; ++col)
                            {
                                if (row == col)
                                    hessian[row, col] = hessianBase[row, col] * (1.0 + lambda);
                                else
                                    hessian[row, col] = hessianBase[row, col];
                            }
                        }
                        Fitting.Ident_MatrixInvert(hessian, paramCount);
                        Fitting.Ident_MatrixVectorMul(step, hessian, gradient, paramCount, paramCount);
                        double runUpTrial = runUp + step[0];
                        double coeffATrial = coeffA + step[1];
                        double coeffBTrial = coeffB + step[2];
                        double deadTimeTrial = deadTime + step[3];
                        chiSquareNew = 0.0;
                        for (int index = 0; index < count; ++index)
                        {
                            double omega = Frequency[index] * 2.0 * Math.PI;
                            double omega2 = omega * omega;
                            double omega3 = omega2 * omega;
                            double sinDelay = Math.Sin(deadTimeTrial * omega);
                            double cosDelay = Math.Cos(deadTimeTrial * omega);
                            double realPart = coeffATrial * omega2;
                            double imagPart = coeffBTrial * omega3 - runUpTrial * omega;
                            double modelRe = sinDelay * imagPart - cosDelay * realPart;
                            double modelIm = cosDelay * imagPart + sinDelay * realPart;
                            double denominator = realPart * realPart + imagPart * imagPart;
                            double measuredRe = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Cos(Phase[index] * Math.PI / 180.0);
                            double measuredIm = Math.Pow(10.0, 0.05 * Amplitude[index]) * Math.Sin(Phase[index] * Math.PI / 180.0);
                            double errorRe = measuredRe - modelRe / denominator;
                            double errorIm = measuredIm - modelIm / denominator;
                            chiSquareNew = chiSquareNew + errorRe * errorRe + errorIm * errorIm;
                        }
                        if (chiSquareNew > chiSquare)
                        {
                            lambda *= 10.0;
                            ++attempts;
                            if (attempts == 10)
                            {
                                runUp = runUpTrial;
                                coeffA = coeffATrial;
                                coeffB = coeffBTrial;
                                deadTime = deadTimeTrial;
                            }
                        }
                        else
                        {
                            lambda *= 0.5;
                            runUp = runUpTrial;
                            coeffA = coeffATrial;
                            coeffB = coeffBTrial;
                            deadTime = deadTimeTrial;
                            improving = false;
                        }
                    }
                    double change = chiSquareNew - chiSquarePrevious;
                    chiSquarePrevious = chiSquareNew;
                    if (change < 0.0)
                        change = -change;
                    if (iteration > 0 && (change <= 1E-22 || iteration == 300))
                    {
                        if (iteration == 300)
                        {
                            t1Result = 0.0;
                            t2Result = 0.0;
                            tsiResult = 0.0;
                            thResult = 0.02;
                            converged = false;
                        }
                        else if (runUp > 0.0 && coeffB / runUp > 0.0)
                        {
                            tsiResult = deadTime;
                            thResult = runUp;
                            t1Result = coeffA / runUp;
                            t2Result = Math.Sqrt(coeffB / runUp);
                            if (double.IsNaN(thResult) || double.IsPositiveInfinity(thResult) || double.IsNegativeInfinity(thResult))
                                thResult = 0.02;
                            if (double.IsNaN(t1Result) || double.IsPositiveInfinity(t1Result) || double.IsNegativeInfinity(t1Result))
                                t1Result = 0.0;
                            if (double.IsNaN(t2Result) || double.IsPositiveInfinity(t2Result) || double.IsNegativeInfinity(t2Result))
                                t2Result = 0.0;
                            converged = true;
                        }
                        else
                        {
                            t1Result = 0.0;
                            t2Result = 0.0;
                            tsiResult = 0.0;
                            thResult = 0.02;
                            converged = false;
                        }
                        finished = true;
                    }
                    ++iteration;
                }
                t1Results[run] = t1Result;
                t2Results[run] = t2Result;
                thResults[run] = thResult;
                tsiResults[run] = tsiResult;
                chiResults[run] = chiSquareNew;
                convergedResults[run] = converged;
                if (run > 0 && chiResults[run] < chiResults[best])
                    best = run;
                ++run;
            }
            return new FittingResult
            {
                Tsi = tsiResults[best],
                T1 = t1Results[best],
                T2 = t2Results[best],
                Th = thResults[best],
                Summe_h = 0.0,
                TM = 0.0,
                TL = 0.0,
                TC = 0.0,
                D = 0.0,
                Converged = convergedResults[best]
            };
        }
    }
}
