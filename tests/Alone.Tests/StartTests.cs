using PixelEngine;
using Xunit;

namespace Alone.Tests
{
    [Collection("Game")]
    public class StartTests
    {
        private readonly GameHost host;

        public StartTests(GameHost host)
        {
            this.host = host;
        }

        [Fact]
        public void LauncherStartsTheGameAtTheLogoWhichHandsOnToTheIntro()
        {
            host.OnGameThread(() => PixGame.Instance.SetGameState("BrarafenLogo"));
            Assert.Equal("BrarafenLogo", host.OnGameThread(() => PixGame.Instance.CurrentGameStateName));
            Assert.True(host.OnGameThread(() => PixGame.IsTouchOnly));
            Assert.Equal("Quiet, Please!", host.OnGameThread(() => PixGame.Instance.GameHost.Window.Title));

            host.WaitUntil(() => PixGame.Instance.CurrentGameStateName == "Intro", 15);
        }
    }
}
