/*
 * Checks ParameterId: made from code 1 it takes index 0x5FFE, which the id string writes in
 * decimal as 24574, and it equals an id made directly from that index.
 */
using Lanrovel.Adapters.Communication.GDD.Contracts;
using Xunit;

public class GddContractsTests
{
    [Fact]
    public void ParameterIdsMapCodesToIndexesAndCompareByIdString()
    {
        var id = ParameterId.FromCode("c1", 1, 0, 3);
        Assert.Equal(0x5FFE, id.Index);
        Assert.Equal(1, id.Code);
        Assert.Equal("c1_pari24574d3", id.ToString());
        // A nonzero subindex shows up as "s2" in the id string; subindex 0 adds nothing.
        Assert.Equal("c1_pari5s2d3", ParameterId.FromIndex("c1", 5, 2, 3).IdString);
        Assert.True(id == ParameterId.FromIndex("c1", 0x5FFE, 0, 3));
        Assert.True(ParameterId.FromIndex("c1", 1, 0, 3) < ParameterId.FromIndex("c1", 2, 0, 3));
    }
}
