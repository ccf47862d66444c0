/*
 * Holds a vector of double parameters together with a fitness score. The parameterised constructor
 * and Initialisieren draw each parameter from ICtrlManager.deltarand using consecutive pairs of a
 * bounds array, and reset Fitness to 400000.0 until set_Fitness stores a computed value.
 * gleichoperator copies another instance's values into this one.
 */
using Lanrovel.Engineering;
using System;

namespace LoadIdentificationAddIn.Manager
{
    internal class CIndividuum
    {
        private ITracing Tracer;
        protected int Anz_Parameter;
        protected double[] Parameter;
        protected double Fitness;

        public CIndividuum() //default-Konstruktor  
        {
            Tracer = SystemManager.GetTracing(this);
            Anz_Parameter = 1;
            Parameter = new double[1];
            Fitness = 400000.0;
            Parameter[0] = 0.0;
        }

        ~CIndividuum()
        {
            Parameter = null;
        }

        /// <summary>
        /// Grenzen_par needs at least 2*par entries: parameter a uses indices 2a and 2a+1, so par=2
        /// reads indices 0 to 3.
        /// </summary>
        public CIndividuum(int par, ref double[] Grenzen_par)
        {
            Tracer = SystemManager.GetTracing(this);
            Anz_Parameter = par;
            Parameter = new double[Anz_Parameter];
            Fitness = 400000.0;

            for (int a = 0; a < Anz_Parameter; a++)
                Parameter[a] = ICtrlManager.deltarand(Grenzen_par[2 * a], Grenzen_par[2 * a + 1]);
        }

        /// <summary>
        /// Reuses this instance in place: it allocates a new array sized par and resets Fitness,
        /// but keeps the existing Tracer.
        /// </summary>
        public void Initialisieren(int par, ref double[] Grenzen_par)
        {
            Parameter = null;
            Anz_Parameter = par;
            Parameter = new double[Anz_Parameter];
            Fitness = 400000.0;
            for (int a = 0; a < Anz_Parameter; a++)
            {
                Parameter[a] = ICtrlManager.deltarand(Grenzen_par[2 * a], Grenzen_par[2 * a + 1]);
            }
        }

        /// <summary>
        /// An index at or above Anz_Parameter yields 0.0 and a trace entry; a negative index is not
        /// checked and throws on the array access.
        /// </summary>
        public double get_Parameter(int index)
        {
            if (index < Anz_Parameter)
                return Parameter[index];
            else {
                Tracer.LeaveMethod("Parameter[" + index.ToString() + "] = 0 (Index nicht zulässig)");
                return 0.0;
            }
        }

        public double GetFitness()
        {
            return Fitness;
        }

        public void set_Fitness(double fitness)
        {
            Fitness = fitness;
        }

        /// <summary>
        /// Unlike get_Parameter, there is no range check, so an index outside 0..Anz_Parameter-1
        /// throws.
        /// </summary>
        public void SetParameter(int index, double wert)
        {
            Parameter[index] = wert;
        }

        public int GetAnzParameter()
        {
            return Anz_Parameter;
        }

        /// <summary>
        /// Allocates a fresh array before copying, so later SetParameter calls on either instance
        /// do not affect the other.
        /// </summary>
        public void gleichoperator(ref CIndividuum kopie)
        {
            Parameter = null;
            Anz_Parameter = kopie.Anz_Parameter;
            Parameter = new double[Anz_Parameter];
            for (int a = 0; a < Anz_Parameter; a++)
                Parameter[a] = kopie.Parameter[a];
            Fitness = kopie.Fitness;
        }
    }
}
