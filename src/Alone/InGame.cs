/*
 * Runs the main play state. Start builds the house through AddRooms, scatters drifting clouds
 * across the whole span of rooms, places the player and brother, aims the camera and fades in.
 * AddRooms registers each room under a string name and wires doors between them, including
 * staircase doors whose OpenAction lambdas decide whether an entity may pass. Other classes reach
 * this state through the static Instance and the typed Player. EndGame, ShowCreditInterrupt and
 * ShowGameOver drive the ending, and Update keeps the time of day pinned at or below
 * AloneRoom.DesiredTimeOfDay.
 */
using AdventureLib;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using PixelEngine;
using System;
using System.Collections.Generic;

namespace Alone
{
    public class InGame : AdventureGameState
    {
        /// <summary>
        /// Ending cinematic.
        /// </summary>
        private EndingSequence endingSequence;
        /// <summary>
        /// Kittens in the game.
        /// </summary>
        private List<Kitten> kittens = new List<Kitten>();

        /// <summary>
        /// Reference to the singleton instance.
        /// </summary>
        public static new InGame Instance { get { return AdventureLib.AdventureGameState.Instance as InGame; } }
        /// <summary>
        /// The player.
        /// </summary>
        public new AlonePlayer Player
        {
            // The as-cast yields null when the base player is not an AlonePlayer, and the setter
            // is protected, so only this state (as in Start) assigns it.
            get { return base.Player as AlonePlayer; }
            protected set { base.Player = value; }
        }
        /// <summary>
        /// Returns the live list itself, not a copy, so callers that change it change the game's
        /// kitten list.
        /// </summary>
        public List<Kitten> Kittens { get { return kittens; } }

        /// <summary>
        /// Cleared in Start; nothing in this class sets it to true.
        /// </summary>
        public bool InCredits { get; set; }

        public InGame()
        {
            // The ending sequence is built once up front, so EndGame only has to add it to the
            // scene.
            endingSequence = new EndingSequence();
        }

        /// <summary>
        /// Do start-up stuff.
        /// </summary>
        public override void Start()
        {
            // The base start-up runs first, before any of the rooms and entities below are added.
            base.Start();

            // Hour 16 is written to both the live clock and the desired value. Update clamps the
            // clock down to the desired value, so the clock can never run past it.
            TimeOfDay = AloneRoom.DesiredTimeOfDay = 16; //Evening

            InCredits = false;

            // The input dock and menu button may be null, so each is checked before being shown
            // again; EndGame hides them.
            if (inputButtonDock != null)
                inputButtonDock.Visible = true;

            if (menuButton != null)
                menuButton.Visible = true;

            // Rooms must exist before the cloud span below is computed, because it looks up
            // FrontStreetLeft and BackerYardFront by name.
            AddRooms();

            // Draw some clouds in the sky. Can start drawing anywhere, but really looks better on the left/right edges of the screen
            float startX = GetRoom("FrontStreetLeft").StartX - Room.RoomWidth;
            // Clouds cover one room width past each end of that pair of rooms, and every cloud is
            // given the whole span as its MinX/MaxX.
            float endX = GetRoom("BackerYardFront").EndX + Room.RoomWidth;
            float x = startX;
            // Each cloud's depth is 0.0001 more than the last, starting at 0.99, so no two clouds
            // share a depth.
            float depth = 0.99f;
            while (x < endX)
            {
                Cloud cloud = new Cloud();
                cloud.Depth = depth;
                cloud.X = x;
                cloud.MinX = startX;
                cloud.MaxX = endX;
                // Next(20) gives 0 to 19, so the vertical offset runs from -15 to 4 pixels before
                // scaling by PixelScale.
                cloud.Y = (-15 + PixGame.Random.Next(20)) * PixGame.PixelScale;
                cloud.DX = 2f + PixGame.Random.Next() * 2.5f * PixGame.PixelScale;
                Scene.AddObject(cloud);
                x += Room.RoomWidth * (0.5f + PixGame.Random.Next() * 0.5f);
                depth += 0.0001f;
            }

            // The player is created after the clouds and added to the scene before being given a
            // room.
            Player = new AlonePlayer();
            this.Scene.AddObject(Player);

            Player.Room = GetRoom("FrontStreet");
            // SetRoom makes the player's room current, so CurrentRoom below refers to FrontStreet.
            SetRoom(Player.Room);

            Player.X = CurrentRoom.StartX + PixGame.PixelScale * 85;
            // The player starts 85 scaled pixels past the room's StartX, with Y chosen so the
            // bottom of the sprite rests on FloorMid.
            Player.Y = CurrentRoom.FloorMid - Player.Height;

            //Put brother in his room
            Brother brother = new Brother();
            brother.Room = GetRoom("BedroomBrother");
            // The brother is placed the same way: 40 scaled pixels past his room's StartX, feet on
            // its FloorMid.
            brother.X = brother.Room.StartX + PixGame.PixelScale * 40;
            brother.Y = brother.Room.FloorMid - brother.Height;
            Scene.AddObject(brother);

            // The camera follows the player without being fixed to the ground, which leaves its
            // vertical movement free.
            CameraFocusEntity = Player;
            FreeCameraY = true;
            FixCameraToGround = false;
            CenterCameraOnEntity = false;

            //Prevents weird camera issue momentarily seeing other rooms
            MoveCameraInstantly = true;
            UpdateCamera();

            // The fade-in runs last, once the camera has already been placed.
            FadeIn(2);
        }

        /// <summary>
        /// Hides the on-screen controls, removes the player from the game, drops the camera target,
        /// and then hands over to the ending sequence built in the constructor.
        /// </summary>
        public void EndGame()
        {
            if (inputButtonDock != null)
                inputButtonDock.Visible = false;
            if (menuButton != null)
                menuButton.Visible = false;
            //Disable player
            PixGame.Instance.RemoveObject(Player);
            CameraFocusEntity = null;

            //Start the ending sequence
            Scene.AddObject(endingSequence);
        }

        public void ShowCreditInterrupt()
        {
            // The game is paused before the popup appears. Only the Close button resumes it; the
            // Main Menu button opens the pause menu instead.
            PixGame.Instance.PauseGame();
            ShowPopup("Thanks for playing!\n\nIf you haven't already, be sure\nto check out our other games!",
                new DialogInput[]
                {
                    new DialogInput()
                    {
                        Text = "Close",
                        ButtonName = "ContinueOrBack",
                        Action = PixGame.Instance.ResumeGame,
                        CloseOnInput = true,
                    },
                    new DialogInput()
                    {
                        Text = "Main Menu",
                        ButtonName = "VisitWebsite",
                        CloseOnInput = true,
                        Action = AdventureGame.Instance.ShowPauseMenu,
                    }
                });
        }

        public void ShowGameOver()
        {
            // Unlike the credit interrupt, this does not pause the game, and its single button
            // keeps the popup open (CloseOnInput is false) while it opens the pause menu.
            ShowPopup("Thanks for playing!\n\nIf you haven't already, be sure\nto check out our other games!",
                new DialogInput[]
                {
                    new DialogInput()
                    {
                        Text = "Main Menu",
                        ButtonName = "ContinueOrBack",
                        CloseOnInput = false,
                        Action = AdventureGame.Instance.ShowPauseMenu,
                    }
                });
        }

        /// <summary>
        /// Show  upsell that will be shown when you try to go upstairs.
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool ShowUpstairsUpsell(PixEntity entity)
        {
            // Passes on whatever ShowUpsell returns.
            return ShowUpsell(entity, "Uh oh - you can't go upstairs");
        }

        /// <summary>
        /// Adds all the rooms.
        /// </summary>
        public void AddRooms()
        {
            AddZone(new Zone
            {
                Name = "HouseFront"
            });
            // The HouseFront zone is added first, then its ground level is set to 48 scaled
            // pixels.
            SetZoneGroundLevel("HouseFront", PixGame.PixelScale * 48);

            //First row
            AddRoom("FrontStreetLeft", new OutsideRoom("HouseFront", -3, 0, "FrontStreetLeft"));
            AddRoom("FrontStreet", new FrontStreet());
            FrontYard yard = new FrontYard();
            AddRoom("FrontYard", yard);
            LivingRoom living = new LivingRoom();
            AddRoom("LivingRoom", living);
            // Only the front yard to living room door gets the extra offset of 2 scaled pixels;
            // the other side doors use the default.
            AddSideDoor(new SideDoor(), yard, living, PixGame.PixelScale * 2);
            Kitchen kitchen = new Kitchen();
            AddRoom("Kitchen", kitchen);
            AddSideDoor(new SideDoor(), living, kitchen);
            Hallway upstairs = new Hallway();
            AddRoom("Hallway", upstairs);
            
            //Upstairs going up
            AddDoor(kitchen, new StairsUp()
            {
                OpenAction = entity =>
                {
                    // Only the player is gated; any other entity may always use these stairs.
                    if (!(entity is AdventurePlayer))
                        return true;
                    // Mom's check comes before the trial check, so trial players also see this
                    // exchange while she is not distracted.
                    if (!Mom.Instance.Distracted)
                    {
                        // The player's reply runs as the callback after Mom's 3-second line, and
                        // the door stays shut.
                        Mom.Instance.SayText("Finish your homework\nbefore you go upstairs!", 3f, () =>
                        {
                            Instance.Player.SayText("I don't even *have*\nhomework! I need to\ndistract her somehow...", 3f);
                        });
                        return false;
                    }
                    if (PixGame.Instance.IsTrialMode)
                    {
                        // In trial mode the upsell is shown and passage is refused, even once Mom
                        // is distracted.
                        ShowUpstairsUpsell(entity);
                        return false;
                    }
                    return true;
                }
            }, PixGame.PixelScale * 11, 0, upstairs, new StairsDown(), PixGame.PixelScale * 25, 0, "Ladder", "Ladder");
            DiningRoom dining = new DiningRoom();
            AddRoom("DiningRoom", dining);
            AddSideDoor(new SideDoor(), kitchen, dining);
            AtticRight atticRight = new AtticRight();
            AddRoom("AtticRight", atticRight);
            AtticLeft atticLeft = new AtticLeft();
            AddRoom("AtticLeft", atticLeft);

            //Third row
            Porch porch = new Porch();
            AddRoom("Porch", porch);
            AddDoorToFlipside(living, new Door(), PixGame.PixelScale * 100, 0, porch, new Door(), "OpenDoor");
            Garage garage = new Garage();
            AddRoom("Garage", garage);
            AddSideDoor(new SideDoor(), garage, porch);
            Backyard backyard = new Backyard();
            AddRoom("Backyard", backyard);

            //Upstairs going down
            Bedroom bedroom = new Bedroom();
            AddRoom("Bedroom", bedroom);
            AddSideDoor(new SideDoor(), bedroom, upstairs);
            BedroomBrother bedroomBrother = new BedroomBrother();
            AddRoom("BedroomBrother", bedroomBrother);
            AddDoorToFlipside(upstairs, new Door(), PixGame.PixelScale * 45, 0,
                bedroomBrother, new Door(), "OpenDoor");
            BedroomParents bedroomParents = new BedroomParents();
            AddRoom("BedroomParents", bedroomParents);
            // The parents' bedroom door is set not to open from the left.
            AddSideDoor(new SideDoor()
            {
                OpenableFromLeft = false
            }, upstairs, bedroomParents);
            WallOutsideBack wallOutsideBack = new WallOutsideBack();
            AddRoom("WallOutsideBack", wallOutsideBack);
            // The two windows are linked to each other in both directions by hand.
            bedroomParents.Window.OtherDoor = wallOutsideBack.Window;
            wallOutsideBack.Window.OtherDoor = bedroomParents.Window;

            //Back of house
            AddRoom("WallOutsideFront", new OutsideRoom("HouseBack", 0, -1, "HouseWallFront"));
            AddRoom("FrontFromBehind", new OutsideRoom("HouseBack", 1, 0, "FrontYard"));
            AddRoom("RoofOutsideBack", new OutsideRoom("HouseBack", -Room.RoomWidth, -77f * PixGame.PixelScale, "RoofOutsideBack"));
            AddRoom("RoofOutsideFront", new OutsideRoom("HouseBack", 0, -2, "RoofOutsideFront"));

            //Middle
            BackRoomFront backRoomFront = new BackRoomFront();
            AddRoom("BackRoomFront", backRoomFront);
            AddSideDoor(new SideDoor(), dining, backRoomFront);
            AddRoom("BackerYardFront", new BackerYardFront());
            AddRoom("BackerYardUnderground", new OutsideRoom("HouseFront", 4, 1, "Underground"));

            //Back
            BackRoomBack backRoomBack = new BackRoomBack();
            AddRoom("BackRoomBack", backRoomBack);
            AddRoom("BackerYardBack", new OutsideRoom("HouseBack", -4, 0, "FrontYard"));

            AddDoorToFlipside(backRoomFront, new Door(), PixGame.PixelScale * 10, 0, backRoomBack, new Door(), "OpenDoor");
            BackRoomBasement backRoomBasement = new BackRoomBasement();
            AddRoom("BackRoomBasement", backRoomBasement);
            AddDoor(backRoomFront, new StairsDown()
            {
                OpenAction = entity =>
                {
                    // Trial mode closes the basement stairs to every entity, but only a player is
                    // shown the upsell.
                    if (PixGame.Instance.IsTrialMode)
                    {
                        if (entity is AdventurePlayer)
                            Instance.ShowUpsell(entity, "Uh oh, you can't go down there");
                        return false;
                    }
                    return true;
                }
            }, PixGame.PixelScale * 30, 0, backRoomBasement, new StairsUp(), PixGame.PixelScale * 10, 0, "Ladder", "Ladder");
            LaundryRoom laundry = new LaundryRoom();
            AddRoom("LaundryRoom", laundry);
            AddSideDoor(new SideDoor(), laundry, backRoomBasement);

            //Underground
            AddRoom("Underground", new OutsideRoom("HouseFront", 1, 1, "Underground"));
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);
            //TimeOfDay snapping
            if (TimeOfDay > AloneRoom.DesiredTimeOfDay)
            {
                // Example: with the desired hour at 16, a clock that ticks to 16.02 is set back to
                // 16 and its speed is set to 0.
                TimeOfDay = AloneRoom.DesiredTimeOfDay;
                TimeOfDaySpeed = 0f;
            }
        }
    }
}
