/*
 * Starts on a fresh save without claiming, then checks the offline page, the saved car file, and
 * the home page at level one.
 */
using System.IO;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstStartShowsOfflinePageThenHomeOverLevelOne()
    {
        Start(claim: false);
        Assert.IsType<OfflinePage>(Top);
        Assert.True(File.Exists(Path.Combine(save, "Car.bin")));
        Click("btnGet");
        Assert.IsType<HomePage>(Top);
        Assert.Equal(1, Data.Level);
        Assert.Equal(2, LoadScene.Instance.cars.Count);
    }
}
