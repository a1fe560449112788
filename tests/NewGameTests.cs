using UnityEngine;
using Xunit;

public class NewGameTests : Game
{
    [Fact]
    public void ANewGameOpensOnTheGeneratedMapWithItsFirstVillagers()
    {
        NewGame();
        Assert.NotNull(GameController.GetInstance());
        Assert.True(WorkerManager.GetInstance().GetTotalWorkers() > 0);
        Headless.RunFrames(300);
        Assert.True(WorkerManager.GetInstance().GetTotalWorkers() > 0);
    }
}
