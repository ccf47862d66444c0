/*
 * Groups the PRBS recordings into passes. The default constructor creates five empty passes. The
 * copy constructor deep-copies however many passes the source holds, and a null entry in the
 * source would throw.
 */
namespace LoadIdentificationAddIn.ContainerClasses
{
    public class PrbsScopeData
    {
        public PrbsPassScopeData[] Passes { get; set; }

        public PrbsScopeData()
        {
            Passes = new PrbsPassScopeData[5];

            for (int i = 0; i < 5; i++)
            {
                Passes[i] = new PrbsPassScopeData();
            }

        }

        public PrbsScopeData(PrbsScopeData a)
        {
            Passes = new PrbsPassScopeData[a.Passes.Length];

            for (int i = 0; i < a.Passes.Length; i++)
            {
                this.Passes[i] = new PrbsPassScopeData(a.Passes[i]);
            }
        }

    }
}
