/*
 * Implements a playable arcade cabinet and the concrete cabinets built on it. Power is the
 * cabinet's own flag combined with its room's; Update checks it every frame, switches the overlay
 * between attract and off, and on power loss wipes the cabinet's high-score table. A player
 * interaction pushes the matching arcade game state. An NPC occupier instead plays for a random
 * span, during which Update plays the cabinet's sounds. When it stops, a score is generated from
 * the table's medal thresholds and entered under its initials.
 */
using Microsoft.Xna.Framework;
using System;
using PixelEngine;

namespace AdventureLib;

public class ArcadeCabinet : SimpleInteractObject
{
    /// <summary>
    /// Countdown to the next cabinet sound while occupied; held at 1 while empty, so a new occupier
    /// hears its first sound about a second after sitting down.
    /// </summary>
    private float soundSeconds;
    /// <summary>
    /// Power state seen by the last UpdatePower pass, used to act only on changes.
    /// </summary>
    private bool lastHasPower;
    /// <summary>
    /// Seconds left in the in-game loop that follows the attract sequence; zero or less means no
    /// timed return to "Attract" is pending.
    /// </summary>
    private float attractInGameSeconds;
    /// <summary>
    /// Key of the pushed arcade state, "Arcade" plus the base name; e.g. "Invaders" gives
    /// "ArcadeInvaders".
    /// </summary>
    private string gameStateName;

    /// <summary>
    /// Overlay offsets are in art pixels and are scaled by PixelScale when positioned; with
    /// PixelScale 4, an X offset of 3 moves the overlay 12 units right.
    /// </summary>
    public int AttractImageXOffset { get; set; }
    public int AttractImageYOffset { get; set; }

    public string BaseName { get; private set; }

    public PixEntity AttractImage { get; private set; }

    /// <summary>
    /// Sounds drawn by GetArcadeSound while occupied; each concrete cabinet fills it in its
    /// constructor.
    /// </summary>
    protected RandomBucket<GameSound> soundBucket = new RandomBucket<GameSound>();
    private bool hasPower = true;

    public bool HasPower
    {
        get
        {
            // Both the cabinet's own flag and the room's must be on.
            return hasPower && Room.HasPower;
        }
        set
        {
            hasPower = value;
        }
    }

    public ArcadeGameState GameState
    {
        get
        {
            // Looked up by name on each access rather than cached.
            return PixGame.Instance.GetGameState(gameStateName) as ArcadeGameState;
        }
    }

    public override bool CanSimpleInteract
    {
        get
        {
            return HasPower && base.CanSimpleInteract;
        }
    }

    public ArcadeCabinet(string baseName, string gameName)
    {
        BaseName = baseName;
        // The base name keys the game state here and the cabinet image and overlay animation
        // below, so all three assets must share it.
        gameStateName = "Arcade" + baseName;
        Name = gameName;
        ActionString = "Play \"" + Name + "\"";

        Depth = 0.8f;
        Image = PixGame.Instance.GetImage("ArcadeCabinet" + baseName);

        AttractImage = new PixEntity { Animation = new PixAnimation("ArcadeCabinet" + baseName + "Overlay"), Scale = PixGame.PixelScale };
        // Attract does not loop; when it finishes, AttractInGame shows "InGame" for ten seconds,
        // and Update then restarts "Attract", giving a repeating demo cycle.
        AttractImage.Animation.GetSequence("Attract").AnimationSpeed = 0.5f;
        AttractImage.Animation.GetSequence("InGame").AnimationSpeed = 1.5f;
        AttractImage.Animation.GetSequence("Attract").Loop = false;
        AttractImage.Animation.GetSequence("Attract").FinishAction = AttractInGame;
        // "Off" is a single frame at speed 0, shown while unpowered.
        AttractImage.Animation.AddSequence("Off", new[] { 0 }, 0f, false);

        // Registered under the display name, not the base name.
        AdventureGameState.Instance.AddNamedObject(Name, this);
        VerticalStackable = EItemStackable.Top;
    }

    public override void AddedToGame()
    {
        base.AddedToGame();

        // The overlay sits just off the cabinet's depth, and StartInteraction puts the occupier a
        // further step away, keeping a fixed layering order.
        AttractImage.Depth = Depth - 0.01f;
        AttractImage.X = X + (PixGame.PixelScale * AttractImageXOffset);
        AttractImage.Y = Y + (PixGame.PixelScale * AttractImageYOffset);

        // Forced so the overlay gets its first sequence even though lastHasPower starts out false.
        UpdatePower(force: true);

        if (GameState is HiScoreGameState)
        {
            (GameState as HiScoreGameState).InitializeScores();
        }
    }

    private void UpdatePower(bool force)
    {
        if (force || lastHasPower != HasPower)
        {
            // RandomizeFrame after each switch starts the sequence at a random frame.
            AttractImage.Animation.PlaySequence(HasPower ? "Attract" : "Off");
            AttractImage.Animation.RandomizeFrame();

            // Losing power wipes the table to zero-point "AAA" entries that are not player scores.
            if (!HasPower && GameState is HiScoreGameState)
            {
                var hiScoreState = GameState as HiScoreGameState;
                for (int i = 0; i < hiScoreState.HiScores.Length; i++)
                {
                    hiScoreState.HiScores[i].Score = 0;
                    hiScoreState.HiScores[i].Name = "AAA";
                    hiScoreState.HiScores[i].IsPlayerScore = false;
                }
            }

            lastHasPower = HasPower;
        }
    }

    public override bool CanInteract(RoomObject entity)
    {
        // Only an empty cabinet can be used; power is checked separately in CanSimpleInteract and
        // Interact.
        return Occupier == null;
    }

    public override bool Interact(RoomObject entity)
    {
        // Only the player is blocked by power or occupancy here; other entities go straight to the
        // base interaction.
        if (entity is AdventurePlayer)
        {
            if (!HasPower)
            {
                AdventureGameState.Instance.Player.SayText("It doesn't have any power!");

                return false;
            }

            if (Occupier != null)
            {
                return false;
            }

            StartGame();
        }

        return base.Interact(entity);
    }

    public virtual void StartGame()
    {
        // An empty line clears the player's speech before the game takes over.
        AdventureGameState.Instance.Player.SayText("");
        AdventureGameState.Instance.Player.Stop();
        // Adventure sounds stay muted until GameEnded runs as the pushed state's callback.
        AdventureGameState.Instance.SuppressSounds = true;
        // A zero-length tick of the adventure state runs after the player is stopped and sounds
        // are muted, before the arcade state is pushed on top.
        AdventureGameState.Instance.Update(0f);

        PixGame.Instance.PushGameState(gameStateName, false, GameEnded);
    }

    private void GameEnded()
    {
        AdventureGameState.Instance.SuppressSounds = false;
    }

    private void AttractInGame()
    {
        attractInGameSeconds = 10f;
        AttractImage.Animation.PlaySequence("InGame");
    }

    public override void StartInteraction()
    {
        PixGame.Instance.PlaySound("CoinInsert", Volume);

        // Zeroing the timer keeps Update from switching back to "Attract" while the occupier
        // plays.
        attractInGameSeconds = 0f;
        AttractImage.Animation.PlaySequence("InGame");

        Occupier.Depth = Depth - 0.02f;
        Occupier.Animation.PlaySequence("PlayGame");

        // The occupier leaves through FinishInteractAction after 20 seconds plus ten times a
        // random factor.
        DoBehaviorAction(FinishInteractAction, 20f + (PixGame.Random.Next() * 10f));
    }

    public override void StopInteraction()
    {
        // Only occupiers with non-empty initials, on a cabinet whose state keeps high scores, get
        // a score.
        if (Occupier is IArcadePlayer)
        {
            var arcadePlayer = (Occupier as IArcadePlayer);
            if (!string.IsNullOrEmpty(arcadePlayer.Initials))
            {
                if (GameState is HiScoreGameState)
                {
                    var hsState = (GameState as HiScoreGameState);
                    int score = 0;

                    // Exact type match, so only the occupier's favorite cabinet class gets the
                    // higher score band.
                    if (GetType() == arcadePlayer.FavoriteCabinetType)
                    {
                        // With Bronze 1000, Silver 2000 and Gold 4000: middleScore 500,
                        // avgGoldSilverScore 3000.
                        int middleScore = hsState.BronzeScore / 2;
                        int avgGoldSilverScore = (hsState.SilverScore + hsState.GoldScore) / 2;

                        // The two random factors multiply, so results cluster near middleScore and
                        // reach up toward the gold and silver scores.
                        score = middleScore + (int)((avgGoldSilverScore - middleScore) * PixGame.Random.Next() * PixGame.Random.Next());

                        // If the top entry is a player's and beats the drawn score, the NPC
                        // instead scores that top score raised by a tenth of a random factor.
                        if (hsState.HiScores[0].IsPlayerScore && hsState.HiScores[0].Score > score)
                        {
                            score = (int)(hsState.HiScores[0].Score * (1f + (PixGame.Random.Next() * 0.1f)));
                        }
                    }
                    else
                    {
                        // With Bronze 1000 and Silver 2000: lowestScore 250, avgSilverScore 1250,
                        // built with the same two-factor spread as the favorite band.
                        int lowestScore = hsState.BronzeScore / 4;
                        int avgSilverScore = (hsState.SilverScore + (hsState.BronzeScore * 3)) / 4;

                        score = lowestScore + (int)((avgSilverScore - lowestScore) * PixGame.Random.Next() * PixGame.Random.Next());
                    }

                    // Integer division truncates to a multiple of ScoreRound; 12345 with
                    // ScoreRound 10 becomes 12340.
                    score = score / hsState.ScoreRound * hsState.ScoreRound;

                    // The occupier exclaims only when AddScore returns true.
                    if (hsState.AddScore(score, arcadePlayer.Initials, false))
                    {
                        arcadePlayer.Exclaim();
                    }
                }
            }
        }

        attractInGameSeconds = 0f;
        // Leaving restarts the attract demo for the next passer-by.
        AttractImage.Animation.PlaySequence("Attract");
        base.StopInteraction();
    }

    public GameSound GetArcadeSound()
    {
        return soundBucket.Choose();
    }

    public override void Update(float secondsElapsed)
    {
        base.Update(secondsElapsed);

        // HasPower reads Room.HasPower, so power is only polled while the cabinet is in a room.
        if (Room != null)
        {
            UpdatePower(force: false);
        }

        if (attractInGameSeconds > 0f)
        {
            attractInGameSeconds -= secondsElapsed;
            if (attractInGameSeconds <= 0f)
            {
                AttractImage.Animation.PlaySequence("Attract");
            }
        }

        // Repositioned every frame so the overlay follows the cabinet if it moves.
        AttractImage.X = X + (PixGame.PixelScale * AttractImageXOffset);
        AttractImage.Y = Y + (PixGame.PixelScale * AttractImageYOffset);

        if (Occupier != null)
        {
            soundSeconds -= secondsElapsed;
            if (soundSeconds < 0f)
            {
                var sound = GetArcadeSound();

                // A random sound from the bucket at half the cabinet's volume, with the next one
                // due 0.25 seconds plus a random factor later.
                PixGame.Instance.PlaySound(sound.Name, Volume * 0.5f);
                soundSeconds = 0.25f + PixGame.Random.Next();

                // Sounds flagged active make the occupier change pose, so it looks like it is
                // pressing controls.
                if (sound.IsActive)
                {
                    Occupier.SwitchPose();
                }
            }
        }
        else
        {
            soundSeconds = 1f;
        }

        AttractImage.Update(secondsElapsed);
    }

    public override void Draw()
    {
        base.Draw();

        if (Visible)
        {
            if (HasPower)
            {
                DrawObject(AttractImage, false);
            }
            else
            {
                // Unpowered, a black rectangle covers the overlay area in place of the screen.
                Rectangle rect = AttractImage.BoundingBox;
                Scene.DrawRectangle(ref rect, AttractImage.Depth, PixColor.Black);
            }
        }
    }
}

/// <summary>
/// Each concrete cabinet passes the base name that keys its assets and the title shown to the
/// player. It sets its overlay offset and fills the sound bucket; the number after an entry goes to
/// RandomBucket.Add with it.
/// </summary>
public class CabinetFaceInvaders : ArcadeCabinet
{
    public CabinetFaceInvaders()
        : base("Invaders", "Face Invaders")
    {
        AttractImageXOffset = 3;
        AttractImageYOffset = 5;

        soundBucket.Add(new GameSound("InvaderShoot", isActive: true), 3);
        soundBucket.Add(new GameSound("InvaderExplode", isActive: false));
    }
}

public class CabinetBadger : ArcadeCabinet
{
    public CabinetBadger()
        : base("Badger", "Badger")
    {
        AttractImageXOffset = 3;
        AttractImageYOffset = 5;

        soundBucket.Add(new GameSound("BadgerPlayerMove", isActive: true), 5);
        soundBucket.Add(new GameSound("BadgerPlayerSplat", isActive: false));
        soundBucket.Add(new GameSound("BadgerPlayerSplash", isActive: false));
        soundBucket.Add(new GameSound("BadgerPlayerGoal", isActive: false));
    }
}

public class CabinetKarate : ArcadeCabinet
{
    public CabinetKarate()
        : base("Karate", "Karate BATTLE!")
    {
        AttractImageXOffset = 3;
        AttractImageYOffset = 4;

        soundBucket.Add(new GameSound("KaratePunch", isActive: true), 2);
        soundBucket.Add(new GameSound("KarateJump", isActive: true), 2);
        soundBucket.Add(new GameSound("KarateDie", isActive: false));
        soundBucket.Add(new GameSound("KarateEnemyDie", isActive: true), 2);
    }
}

public class CabinetPede : ArcadeCabinet
{
    public CabinetPede()
        : base("Pede", "Decipod")
    {
        AttractImageXOffset = 3;
        AttractImageYOffset = 5;

        soundBucket.Add(new GameSound("PedePlayerShoot", isActive: true), 5);
        soundBucket.Add(new GameSound("PedePlayerDie", isActive: true));
        soundBucket.Add(new GameSound("PedeSpiderFall", isActive: true));
    }
}

public class CabinetDig : ArcadeCabinet
{
    public CabinetDig()
        : base("Dig", "Dino Dig")
    {
        AttractImageXOffset = 3;
        AttractImageYOffset = 5;

        soundBucket.Add(new GameSound("DigFire", isActive: true), 2);
        soundBucket.Add(new GameSound("DigEnemyDie", isActive: true));
        soundBucket.Add(new GameSound("DigPlayerDie", isActive: true));
        soundBucket.Add(new GameSound("DigCartLand", isActive: true));
    }
}

public class CabinetMeteors : ArcadeCabinet
{
    public CabinetMeteors()
        : base("Meteors", "Meteors")
    {
        AttractImageXOffset = 3;
        AttractImageYOffset = 5;

        soundBucket.Add(new GameSound("MeteorShoot", isActive: true), 5);
        soundBucket.Add(new GameSound("MeteorPlayerExplode", isActive: false));
        soundBucket.Add(new GameSound("MeteorExplode", isActive: false));
    }
}

public class CabinetGuard : ArcadeCabinet
{
    public CabinetGuard()
        : base("Guard", "Guardian")
    {
        AttractImageXOffset = 3;
        AttractImageYOffset = 4;
        soundBucket.Add(new GameSound("GuardPlayerShoot", isActive: true), 5);
        soundBucket.Add(new GameSound("GuardEnemyShoot", isActive: false), 1);
        soundBucket.Add(new GameSound("GuardPersonSnatched", isActive: false), 1);
        soundBucket.Add(new GameSound("GuardPersonFall", isActive: false), 1);
    }
}

public class CabinetMissile : ArcadeCabinet
{
    public CabinetMissile()
        : base("Missile", "Space Attack!")
    {
        AttractImageXOffset = 3;
        AttractImageYOffset = 5;

        soundBucket.Add(new GameSound("MissileShoot", isActive: true), 5);
        soundBucket.Add(new GameSound("MissileExplosion", isActive: false), 5);
        soundBucket.Add(new GameSound("MissileCityExplode", isActive: false), 1);
        soundBucket.Add(new GameSound("MissileSiteExplode", isActive: false), 1);
    }
}

public class CabinetNebula : ArcadeCabinet
{
    public CabinetNebula()
        : base("Nebula", "Nebula")
    {
        AttractImageXOffset = 3;
        AttractImageYOffset = 5;

        soundBucket.Add(new GameSound("NebulaPlayerShoot", isActive: true), 5);
        soundBucket.Add(new GameSound("NebulaExplode", isActive: false), 1);
        soundBucket.Add(new GameSound("NebulaPlayerExplode", isActive: false), 1);
        soundBucket.Add(new GameSound("NebulaAttack", isActive: false), 1);
    }
}

public class CabinetBump : ArcadeCabinet
{
    public CabinetBump()
        : base("Bump", "Bound n' Bash")
    {
        AttractImageXOffset = 3;
        AttractImageYOffset = 5;

        soundBucket.Add(new GameSound("BumpBump", isActive: false), 5);
        soundBucket.Add(new GameSound("BumpJump", isActive: true), 1);
        soundBucket.Add(new GameSound("BumpCrash", isActive: false));
    }
}
