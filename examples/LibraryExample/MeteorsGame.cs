using System.Collections;
using AdventureLib;
using Microsoft.Xna.Framework;
using PixelEngine;

namespace LibraryExample
{
    /// <summary>
    /// The shortest arcade game on the library's hi-score screens: one meteor falls at a time.
    /// Shooting it (ArcadeButton1) scores, letting it land costs a life, and the last life ends the
    /// game.
    /// </summary>
    public class MeteorsGame : HiScoreGameState
    {
        public const int Lives = 3;
        public const int MeteorScore = 100;
        private const int MeteorSize = 8;

        /// <summary>
        /// How far the meteor has fallen: 0 at the top of the screen, 1 on the ground.
        /// </summary>
        public float MeteorFall { get; set; }

        public MeteorsGame() : base("Meteors", "Meteors", 160, 120)
        {
            SetLifeHandler(new ArcadeLifeHandler() { HorizontalAlignment = EHorizontalAlignment.Center });
            arcadeButtonDock.Children.Add(new ScalableTouchButton("ArcadeButton1", "ArrowUp") { HorizontalAlignment = EHorizontalAlignment.Left, VerticalAlignment = EVerticalAlignment.Bottom });

            // What Help shows on the attract screen.
            helpDisplay = new HelpDisplay();
            helpDisplay.AddHelpToolText("Shoots the falling meteor", "ArrowUp");
            helpDisplay.AddHelpText("Three landed meteors end the game.");
        }

        public override void StartGame()
        {
            base.StartGame();
            LifeHandler.SetLives(Lives);
            StartWave();
        }

        protected override ArcadeGameWaveHandler GetWaveHandler()
        {
            return new MeteorWaves(this);
        }

        public override void DrawGame()
        {
            var meteor = new Rectangle((ArcadeScreenWidth - MeteorSize) / 2 * ArcadePixelScale, (int)(MeteorFall * (ArcadeScreenHeight - MeteorSize)) * ArcadePixelScale,
                MeteorSize * ArcadePixelScale, MeteorSize * ArcadePixelScale);
            scene.DrawRectangle(ref meteor, 0.5f, PixColor.White);
        }
    }

    /// <summary>
    /// Every wave is one meteor.
    /// </summary>
    public class MeteorWaves : ArcadeGameWaveHandler
    {
        private MeteorsGame game;

        public MeteorWaves(MeteorsGame game)
        {
            this.game = game;
        }

        protected override ArcadeGameWave GetNextWave()
        {
            return new MeteorWave(game);
        }
    }

    public class MeteorWave : ArcadeGameWave
    {
        private const float FallSeconds = 2;
        private MeteorsGame game;

        public MeteorWave(MeteorsGame game)
        {
            this.game = game;
        }

        public override IEnumerable Run()
        {
            for (game.MeteorFall = 0; game.MeteorFall < 1; game.MeteorFall += PixGame.Instance.SecondsElapsed / FallSeconds)
            {
                if (PixGame.InputManager.WasClicked("ArcadeButton1"))
                {
                    game.Score += MeteorsGame.MeteorScore;
                    yield break;
                }
                yield return null;
            }

            game.LifeHandler.DecrementLives();
            if (game.LifeHandler.LivesRemaining == 0)
            {
                game.GameOver();
            }
        }
    }
}
