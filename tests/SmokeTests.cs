using Xunit;

public class SmokeTests : GameTest
{
    [Fact]
    public void LoginShowsTheSecondPanel()
    {
        Menu();
        Wait(1);
        Assert.NotNull(Find("Canvas_UI/Button_Panel/SecondPanel/StartButton"));
        Play();
        Wait(6);
        Assert.Equal("0", Text("ScoreText"));
    }
}
