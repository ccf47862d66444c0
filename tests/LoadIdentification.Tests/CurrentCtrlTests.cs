using System;
using LoadIdentificationAddIn.Interfaces;
using Xunit;

namespace LoadIdentification.Tests
{
    public class CurrentCtrlTests
    {
        /// <summary>
        /// Current controller data of a drive whose maximum current is 58.8 A: its nominal device
        /// current is 23.5 A, not the fallback 1.5 A.
        /// </summary>
        [Fact]
        public void Geraet_Set_nenn_Geraetestrom_FractionalMaxCurrent_GivesItsNominalCurrent()
        {
            Type dataType = typeof(IIdentificationDevice).Assembly.GetType("LoadIdentificationAddIn.ContainerClasses.CurrentCtrlDataStorage");
            object data = Activator.CreateInstance(dataType, true);

            dataType.GetMethod("Geraet_Set_nenn_Geraetestrom").Invoke(data, new object[] { 58.8 });

            Assert.Equal(23.5, (double)dataType.GetMethod("Geraet_Get_nenn_Geraetestrom").Invoke(data, null));
        }
    }
}
