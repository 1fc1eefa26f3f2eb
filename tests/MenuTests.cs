using Xunit;

public class MenuTests
{
    [Fact]
    public void GuestLoginReachesTheMap()
    {
        Commands game = Game.Start();
        game.Run("tap BtnGuest LoginWithGuest", "wait 2");
        Assert.Equal("map", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.NotNull(Game.Find("BtnSetting"));
    }
}
