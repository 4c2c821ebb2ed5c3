using Xunit;

public class SmokeTest : GameTest
{
    [Fact]
    public void MapBuilds()
    {
        Scenes.BuildManagers();
        var map = Scenes.BuildMap();
        Run(1);
        Assert.Equal(4, map.GetComponentsInChildren<StageButton>(true).Length);
    }
}
