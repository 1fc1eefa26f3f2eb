using Xunit;

public class SmokeTests
{
    [Fact]
    public void StubsAssemblyLoads()
    {
        Assert.NotNull(typeof(SmokeTests).Assembly);
    }
}
