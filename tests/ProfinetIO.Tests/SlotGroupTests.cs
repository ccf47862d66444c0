using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.Import;
using Xunit;

namespace ProfinetIO.Tests
{
    /// <summary>279: the slots of an imported access point or module, grouped into the adapters its device description gets (SlotManager).</summary>
    public class SlotGroupTests
    {
        private static string Groups(ushort maxSlot)
        {
            var slots = new SlotManager(new ModuleItemT(), null);
            // One module for slots 1 to 4, fixed in slot 1.
            var refs = new List<ModuleRef> { new ModuleRef("M", "1..4", "", "1") };
            List<ModuleGroup> groups = slots.GroupSlots(new List<ushort> { 1, 2, 3, 4 }, refs, maxSlot);
            return string.Join(" ", groups.Select(g => g.AdapterType + "[" + string.Join(",", g.Slots) + "]"));
        }

        [Fact]
        public void SlotsBehindAFixedSlotGetTheirOwnSlotAndVariableGroups()
        {
            Assert.Equal("Fixed[1] Var[2,3,4]", Groups(0));
            Assert.Equal("Fixed[1] Slot[2,3] Var[4]", Groups(3));
        }
    }
}
