using System;

namespace LoadIdentificationAddIn.Tools
{
    /// <summary>
    /// Fourier transform of scope signals into magnitude and phase (the same as CommissioningSequence.Tools).
    /// </summary>
    public static class FourierAnalysis
    {
        #region Cos/Sin Helper

        /// <summary>
        /// Parabolic sine approximation with a 0.225 correction term; the input is first folded
        /// into -π..π because the polynomial only holds there.
        /// </summary>
        private static double SinFast(double x)
        {
            x %= System.Math.PI * 2;
            if (x > System.Math.PI)
                x -= System.Math.PI * 2;

            if (x < -System.Math.PI)
                x += System.Math.PI * 2;

            var sin = 4 / System.Math.PI * x - 4 / (System.Math.PI * System.Math.PI) * x * System.Math.Abs(x);
            sin = 0.225 * (sin * System.Math.Abs(sin) - sin) + sin;
            return sin;
        }

        private static double CosFast(double x)
        {
            // Uses sin(x - π/2) = -cos(x), so the same folding and approximation apply.
            return -SinFast(x - System.Math.PI / 2);
        }

        #endregion

        /// <summary>
        /// Do a Fouriertransformation of the given signal
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        public static FourierResult Analyse(double[] signal)
        {
            // Direct O(n²) transform; any length works, but an odd sample drops its last bin
            // because halfCount rounds down. Only bins below n/2 are kept, since a real signal
            // mirrors the rest.
            int count = signal.Length;
            int halfCount = count / 2;
            double[] rValues = new double[halfCount];
            double[] iValues = new double[halfCount];
            double[] absValues = new double[halfCount];
            double[] phasing = new double[halfCount];

            // Gleicher abstand der Calculation points in rad:
            double dAngle = (2 * Math.PI) / (double)count;
            
            for (int i = 0; i < halfCount; i++)
            {
                rValues[i] = 0;
                iValues[i] = 0;
                for (int j = 0; j < count; j++)
                {
                    // i * j is an int product and can overflow for very long signals before it is
                    // converted.
                    double angle = Convert.ToDouble(i * j) * dAngle;

                    // Computerbedingte realteile (Kreisfunktionen) aufrechnen:
                    rValues[i] += (signal[j] * System.Math.Cos(angle));

                    // Imaginäre Anteile aufrechnen:
                    iValues[i] -= (signal[j] * System.Math.Sin(angle));
                }

                //Spektrale Koeffizienten absolut:
                absValues[i] = System.Math.Sqrt((rValues[i] * rValues[i]) + (iValues[i] * iValues[i]));
                //Normalisierung (bezogen auf n) :
                absValues[i] = absValues[i] / (double)halfCount;

                //Spektrale Koeffizienten Phase:
                phasing[i] = System.Math.Atan2(iValues[i], rValues[i]) * 180 / System.Math.PI;
            }

            return new FourierResult() { AbsoluteValues = absValues, Phasing = phasing };
        }

        /// <summary>
        /// Do a Fouriertransformation of the given signal
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        public static FourierResult AnalyseFast(double[] signal)
        {
            // Radix-2 transform: count must be a power of two, otherwise the bit reversal and the
            // log2 iteration count do not match the data.
            int count = signal.Length;
            int halfCount = count / 2;
            double[] rValues = new double[halfCount];
            double[] iValues = new double[halfCount];
            double[] absValues = new double[halfCount];
            double[] phasing = new double[halfCount];
            double[] sigImaginary = new double[count];
            double[] sigReal = new double[count];

            for (int i = 0; i < count; i++)
            {
                sigReal[i] = signal[i];
                sigImaginary[i] = 0;
            }

            #region FFT 

            /* Vor der eigentlichen Rechnung folgt ein Bit-Swap. */
            int j = 0;

            // Reorders samples into bit-reversed index order so the butterflies can work in place;
            // swapping only when i < j exchanges each pair once.
            for (int i = 0; i < count - 1; i++)
            {
                double swapvar;
                if (i < j)
                {
                    /* Austausch der Werte */
                    swapvar = sigReal[i];
                    sigReal[i] = sigReal[j];
                    sigReal[j] = swapvar;
                }

                // Carry propagation of a reversed binary counter: clears high bits from the top
                // until a zero bit is found, then sets it.
                int m = halfCount;
                while (m <= j && m != 0)
                {
                    /* Anpassung der Wichtung */
                    j -= m;
                    m /= 2;
                }
                j += m;
            }

            /* Anzahl der erforderlichen Durchlaeufe */
            int iterations = Convert.ToInt32(
                System.Math.Log((double)count) / System.Math.Log(2));

            // exp starts at -1, the twiddle step for 2-point butterflies; each stage halves the
            // angle.
            double expreal = -1;    /* Real-Anteil des Exponenten */
            double expimg = 0;      /* Imaginaer-Anteil des Exponenten */
            double omegareal;      /* Real-Anteil des Omega */
            double omegaimg;       /* Imaginaer-Anteil des Omega */
            double temp;           /* Zwischenspeicher */
            int butterfly = 1;

            for (int i = 0; i < iterations; i++)
            {
                /* Anzahl der Butterflys pro Zeitschritt */
                int interval = butterfly;
                /* Anzahl der Butterflys im aktuellen Lauf */
                butterfly <<= 1;

                /* Einheit im Einheitskreis -> r=1 */
                omegareal = 1;
                omegaimg = 0;

                // omega steps through the twiddle factors of this stage, starting at 1 for the
                // first butterfly of each group.
                for (j = 0; j < interval; j++)
                {
                    // Butterflies interval apart are combined; partners interleave, so l steps by
                    // the full butterfly width.
                    for (int l = j; l < count; l += butterfly)
                    {
                        /* Index der Butterfly-Partner */
                        int even = l + interval;

                        /* Berechnung der Teilergebnisse */
                        double totalr = omegareal * sigReal[even] -
                                             omegaimg * sigImaginary[even];
                        double totali = omegareal * sigImaginary[even] +
                                             omegaimg * sigReal[even];

                        /* Rueckschreiben: obere Haelfte des Arrays */
                        sigReal[even] = sigReal[l] - totalr;
                        sigImaginary[even] = sigImaginary[l] - totali;

                        /* Rueckschreiben: untere Haelfte des Arrays */
                        sigReal[l] += totalr;
                        sigImaginary[l] += totali;
                    }

                    /* Omega beta fuer naechsten Butterflylauf berechnen */
                    temp = omegareal * expreal - omegaimg * expimg;
                    omegaimg = omegareal * expimg + omegaimg * expreal;
                    omegareal = temp;
                }



                /* neuen Exponent fuer die naechste Runde berechnen */
                expimg = System.Math.Sqrt((1 - expreal) / 2);
                expimg = -expimg;
                expreal = System.Math.Sqrt((1 + expreal) / 2);
            } //for Iterationen        
            #endregion

            //Spektrale Koeffizienten aus Werten ermitteln:
            for (int i = 0; i < halfCount; i++)
            {
                // Only the division by halfCount below scales the result, matching Analyse.
                rValues[i] = sigReal[i];
                iValues[i] = sigImaginary[i];

                //Spektrale Koeffizienten absolut:
                absValues[i] = System.Math.Sqrt((rValues[i] * rValues[i]) + (iValues[i] * iValues[i]));

                //Normalisierung (bezogen auf n) :
                absValues[i] = absValues[i] / (double)halfCount;

                //Spektrale Koeffizienten Phase:
                phasing[i] = System.Math.Atan2(iValues[i], rValues[i]) * 180 / System.Math.PI;
            }

            return new FourierResult() { AbsoluteValues = absValues, Phasing = phasing };
        }
    }
}
