using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    [Fact]
    public void SetplatformHandsOverToPrepareAfterTwoSeconds()
    {
        var player = new Player();
        player.Start();
        Assert.Equal("Setplatform", Engine.SceneName);
        Assert.NotNull(Object.FindObjectOfType<ToolkitPlatform>());
        Assert.Equal("2x", tk2dSystem.CurrentPlatform);
        player.Wait(1.9f);
        Assert.Equal("Setplatform", Engine.SceneName);
        player.Wait(0.2f);
        Assert.Equal("Prepare", Engine.SceneName);
        Assert.Null(Object.FindObjectOfType<ToolkitPlatform>());
        player.Stop();
    }
}
