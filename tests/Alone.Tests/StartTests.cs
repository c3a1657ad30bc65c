/*
 * Runs the start of the game. The logo state is entered and checked for touch-only input and the
 * window title, then left to hand on to the Intro by itself. In the Intro the girl on the bus
 * starts in "Sit"; once she reaches "StartOpen", one press of Interrupt leaves for InGame.
 */
using System.Linq;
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
            Assert.Equal("Alone", host.OnGameThread(() => PixGame.Instance.GameHost.Window.Title));

            // The logo switches on its own timing, so the test allows it up to fifteen seconds.
            host.WaitUntil(() => PixGame.Instance.CurrentGameStateName == "Intro", 15);
        }

        [Fact]
        public void TheIntroSeatsTheGirlOnTheBusAndATapSkipsToTheGame()
        {
            host.OnGameThread(() => PixGame.Instance.SetGameState("Intro"));
            Assert.Equal("Sit", host.OnGameThread(() => PixGame.Instance.Scene.Objects.OfType<GirlOnBus>().Single().Animation.CurrentSequence.Name));
            // The tap only comes after "StartOpen", so it tests skipping from that point of the
            // intro.
            host.WaitUntil(() => PixGame.Instance.Scene.Objects.OfType<GirlOnBus>().Single().Animation.CurrentSequence.Name == "StartOpen", 15);

            // Hold with a condition that is already true still keeps the finger down for at least
            // three frames, then lifts it.
            new Player(host).Hold("Interrupt", () => true, 1);
            host.WaitUntil(() => PixGame.Instance.CurrentGameStateName == "InGame", 5);
        }
    }
}
