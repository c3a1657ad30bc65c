/*
 * Runs the adventure play screen: it registers rooms into named zones on one world coordinate
 * grid, builds the HUD and touch controls, and each frame moves the scene camera toward a focus
 * entity. Derived states build the world with AddInitialRoom and then the relative AddRoom
 * overloads, which place each room flush against one already added and file it under that room's
 * zone, and they link rooms with the AddDoor family. Start pushes a fresh scene holding the fade
 * and sky, and rooms enter that scene a whole zone at a time when the current room changes, either
 * at once or on the next Update. Stop pops the scene and forgets rooms, zones and named objects,
 * and the most recently constructed state is reachable through the static Instance.
 */
using Microsoft.Xna.Framework;
using PixelEngine;
using System;
using System.Collections.Generic;
using System.Text;

namespace AdventureLib
{
    /// <summary>
    /// Popup-capable state that owns the adventure scene; the constructor stores itself in the
    /// static instance field, so Instance returns the last state constructed.
    /// </summary>
    public class AdventureGameState : PopupGameState
    {
        /// <summary>
        /// The sky gradient is on by default; setting DoSkyGradient to false before a state is
        /// constructed means no SkyBackdrop is created, and the sky colour lookups then return the
        /// gradient's colour at position 0.
        /// </summary>
        static AdventureGameState()
        {
            DoSkyGradient = true;
        }

        /// <summary>
        /// Height in screen pixels of the black bar above the play area, and the one below on the
        /// next line. Both start at 0 and become 5% of screen height on title-safe platforms, e.g.
        /// 24 for a 480-pixel screen. With touch controls UpdateCamera overwrites BottomLetterbox
        /// every call with the input dock's laid-out height.
        /// </summary>
        public float TopLetterbox;
        public float BottomLetterbox;
        public static bool DoSkyGradient { get; set; }
        /// <summary>
        /// Read only by the constructor: when a secondary UI exists and this is true, the action
        /// context display is placed on the second screen instead of the main dock.
        /// </summary>
        public static bool DoUIOnSecondary { get; set; }
        /// <summary>
        /// The item context display and edit mode dereference Player, so a derived state must
        /// assign it before those run.
        /// </summary>
        public AdventurePlayer Player { get; protected set; }
        /// <summary>
        /// One-shot flag read by UpdateCamera: the next call recomputes the focus entity's room,
        /// snaps straight to the goal position and clears the flag. UpdateCamera also raises it
        /// itself whenever the bottom letterbox height changes.
        /// </summary>
        public bool MoveCameraInstantly { get; set; }
        /// <summary>
        /// In room-following mode, true makes the camera follow the entity vertically within the
        /// zone; false frames the room's floor line instead.
        /// </summary>
        public bool FreeCameraY { get; set; }
        /// <summary>
        /// Skips clamping the goal position to the zone rectangle and ground line.
        /// </summary>
        public bool CameraIgnoreZoneBounds { get; set; }
        /// <summary>
        /// Update makes this entity's room the current room each frame, so moving the entity into
        /// another room drives the room change as well as the camera.
        /// </summary>
        public RoomObject CameraFocusEntity { get; set; }
        /// <summary>
        /// Centres the entity on screen in both axes, and lets the camera follow an entity whose
        /// Room is null, using the current room's zone for bounds.
        /// </summary>
        public bool CenterCameraOnEntity { get; set; }
        /// <summary>
        /// Only read in centred mode: pins the lower edge of the view to the ground line.
        /// </summary>
        public bool FixCameraToGround { get; set; }
        public PixelParticleSystem PixelParticleSystem { get; private set; }
        /// <summary>
        /// Name-to-room map; the indexer is used, so adding a room under an existing name replaces
        /// the entry.
        /// </summary>
        private Dictionary<string, Room> rooms = new Dictionary<string, Room>();
        /// <summary>
        /// Zones by name; AddRoom creates a zone automatically the first time a room names it.
        /// </summary>
        private Dictionary<string, Zone> zones = new Dictionary<string, Zone>();
        private Dictionary<string, RoomObject> namedObjects = new Dictionary<string, RoomObject>();
        /// <summary>
        /// Optional ground Y per zone set by SetZoneGroundLevel; GetGroundLevel prefers it and
        /// UpdateCamera uses it to bound the bottom of the view.
        /// </summary>
        private Dictionary<string, int> zoneGroundLevels = new Dictionary<string, int>();
        /// <summary>
        /// Current value of the full-screen fade overlay that FadeIn and FadeOut drive.
        /// </summary>
        public float FadeLevel
        {
            get
            {
                return screenFade.CurrentValue;
            }
        }
        public ActionContextDisplay ActionContextDisplay { get; private set; }
        public PixPixelScene Scene { get; private set; }
        public bool SuppressSounds { get; set; }
        /// <summary>
        /// Only created when there is no secondary UI; null otherwise.
        /// </summary>
        public GameTouchArea GameTouchArea { get; private set; }
        public List<InteractableEntity> SimpleInteractEntities { get; private set; }

        #region Room Positions
        /// <summary>
        /// Rectangle for a new room placed flush against otherRoom. Size comes from the backdrop
        /// image times PixelScale when sizeToBackdrop is set and a backdrop is named, else from the
        /// shared room size. Above and Below keep otherRoom's left edge; ToRight and ToLeft align
        /// bottom edges, so a taller room extends upward. E.g. with a default 512x192 room at
        /// (0,0), ToRight gives (512,0), Above gives (0,-192) and ToLeft gives (-512,0). Any other
        /// position leaves X and Y at 0.
        /// </summary>
        private static Rectangle GetRelativeRoomRectangle(Room otherRoom, ERoomPosition roomPosition, string backdropName, bool sizeToBackdrop)
        {
            Rectangle rect = Rectangle.Empty;
            if (sizeToBackdrop && !string.IsNullOrEmpty(backdropName))
            {
                PixImage image = PixGame.Instance.GetImage(backdropName);
                rect.Width = image.Width * PixGame.PixelScale;
                rect.Height = image.Height * PixGame.PixelScale;
            }
            else
            {
                rect.Width = Room.RoomWidth;
                rect.Height = Room.RoomHeight;
            }
            switch (roomPosition)
            {
                case ERoomPosition.Above:
                    rect.X = (int)otherRoom.StartX;
                    rect.Y = (int)otherRoom.StartY - rect.Height;
                    break;
                case ERoomPosition.Below:
                    rect.X = (int)otherRoom.StartX;
                    rect.Y = (int)otherRoom.EndY;
                    break;
                case ERoomPosition.ToRight:
                    rect.X = (int)otherRoom.EndX;
                    rect.Y = (int)otherRoom.EndY - rect.Height;
                    break;
                case ERoomPosition.ToLeft:
                    rect.X = (int)otherRoom.StartX - rect.Width;
                    rect.Y = (int)otherRoom.EndY - rect.Height;
                    break;
            }

            return rect;
        }

        /// <summary>
        /// Places a room at absolute coordinates, the anchor that later rooms are positioned
        /// against. Any non-null backdrop name sizes the room to its image here, with no flag to
        /// opt out as the relative overloads have.
        /// </summary>
        protected void AddInitialRoom(string zoneName, string name, Room room, int startX, int startY)
        {
            int roomWidth = Room.RoomWidth;
            int roomHeight = Room.RoomHeight;
            if (room.BackdropName != null)
            {
                PixImage image = PixGame.Instance.GetImage(room.BackdropName);
                roomWidth = image.Width * PixGame.PixelScale;
                roomHeight = image.Height * PixGame.PixelScale;
            }
            room.InitializeRoom(zoneName, new Rectangle(startX, startY, roomWidth, roomHeight));
            AddRoom(name, room);
        }
        
        /// <summary>
        /// The neighbour is found by name, so it must already be added; the dictionary lookup in
        /// GetRoom throws KeyNotFoundException otherwise.
        /// </summary>
        protected void AddRoom(string name, Room room, string otherRoomName, ERoomPosition roomPosition)
        {
            AddRoom(name, room, GetRoom(otherRoomName), roomPosition);
        }

        /// <summary>
        /// Keeps the shared room size whatever backdrop the room has.
        /// </summary>
        protected void AddRoom(string name, Room room, Room otherRoom, ERoomPosition roomPosition)
        {
            AddRoom(name, room, otherRoom, roomPosition, false);
        }

        /// <summary>
        /// The new room takes otherRoom's zone, so every room chained through these overloads
        /// shares the anchor's zone; starting another zone takes AddInitialRoom.
        /// </summary>
        protected void AddRoom(string name, Room room, Room otherRoom, ERoomPosition roomPosition, bool sizeToBackdrop)
        {
            room.InitializeRoom(otherRoom.Zone, GetRelativeRoomRectangle(otherRoom, roomPosition, room.BackdropName, sizeToBackdrop));
            AddRoom(name, room);
        }

        /// <summary>
        /// Final step of every overload; InitializeRoom has to have run first because room.Zone
        /// picks the zone this room is filed under.
        /// </summary>
        protected void AddRoom(string name, Room room)
        {
            room.Name = name;
            rooms[name] = room;
            if (!zones.ContainsKey(room.Zone))
            {
                AddZone(new Zone() { Name = room.Zone });
            }
            zones[room.Zone].AddRoom(room);
        }

        /// <summary>
        /// Can be called before AddRoom to supply a preconfigured Zone. Registering the same name
        /// again replaces the Zone object, and rooms filed in the earlier one are no longer reached
        /// through the map.
        /// </summary>
        public void AddZone(Zone zone)
        {
            zones[zone.Name] = zone;
        }
        #endregion

        /// <summary>
        /// Builds the whole UI tree once: baseDock holds a vertical screenStack of an optional top
        /// bar, mainDock with the game HUD, an optional touch input dock and an optional bottom
        /// bar. Room placement reads the static room size at call time, so rooms should be added
        /// after a state is constructed.
        /// </summary>
        public AdventureGameState() : base(PixGame.Instance.GetImage("PopupOutlineNinePatch"))
        {
            // Shared by every room; each new state resets it to 128x48 game pixels, e.g. 512x192
            // at PixelScale 4.
            Room.RoomWidth = 128 * PixGame.PixelScale;
            Room.RoomHeight = 48 * PixGame.PixelScale;

            InventoryItem.DepthOffset = 0;
            DrawScene = true;
            UpdateWhenPaused = false;
            // Set before the rest of construction; members such as ToggleEditMode and
            // ShowItemCursor reach the state through Instance.
            instance = this;
            SimpleInteractEntities = new List<InteractableEntity>();
            PixelParticleSystem = new PixelParticleSystem(PixGame.PixelScale, 256);
            // Bars are only added further down when their height is above 0, so on other platforms
            // neither bar exists.
            if (AppStore.NeedsTitleSafeArea)
            {
                TopLetterbox = BottomLetterbox = PixGame.Instance.ScreenHeight * 0.05f;
            }
            baseDock = new Dock();
            if (AdventureGame.DoDebug)
            {
                baseDock.Children.Add(new TextBlock("** DEBUG **") { VerticalAlignment = EVerticalAlignment.Bottom });
            }

            baseDock.HorizontalAlignment = EHorizontalAlignment.Stretch;
            baseDock.VerticalAlignment = EVerticalAlignment.Stretch;

            Element = baseDock;
            VerticalStack screenStack = new VerticalStack();
            screenStack.HorizontalAlignment = EHorizontalAlignment.Stretch;
            screenStack.VerticalAlignment = EVerticalAlignment.Stretch;
            baseDock.Children.Add(screenStack);
            if (TopLetterbox > 0)
            {
                var topLetterboxBar = new UIElement();
                topLetterboxBar.HorizontalAlignment = EHorizontalAlignment.Stretch;
                topLetterboxBar.Height = TopLetterbox;
                topLetterboxBar.BackgroundColor = PixColor.Black;
                screenStack.Children.Add(topLetterboxBar);
            }

            mainDock = new Dock();
            mainDock.VerticalAlignment = EVerticalAlignment.Stretch;
            mainDock.HorizontalAlignment = EHorizontalAlignment.Stretch;
            screenStack.Children.Add(mainDock);

            mainDock.VerticalPadding = PixGame.PixelScale * 2;
            // At least two game pixels, widened to the title-safe inset when that is larger.
            mainDock.HorizontalPadding = Math.Max(PixGame.Instance.TitleSafeArea.X, PixGame.PixelScale * 2);

            // Without a second screen the main dock gets a full-area touch region and a stretched
            // Interrupt button; with one, the second screen gets a backdrop and the held-item
            // display, so itemContextDisplay is non-null only in that case.
            if (PixGame.Instance.SecondaryUI == null)
            {
                GameTouchArea = new GameTouchArea();
                GameTouchArea.HorizontalAlignment = EHorizontalAlignment.Stretch;
                GameTouchArea.VerticalAlignment = EVerticalAlignment.Stretch;
                mainDock.Children.Add(GameTouchArea);
                mainDock.Children.Add(new TouchButton("Interrupt") { HorizontalAlignment = EHorizontalAlignment.Stretch, VerticalAlignment = EVerticalAlignment.Stretch, AllowMultiTouch = true });
            }
            else
            {
                secondaryDock = new Dock();
                this.SecondaryElement = secondaryDock;
                secondaryDock.Children.Add(new ImageElement("SecondScreenBackdrop") { Scale = 4 });

                itemContextDisplay = new ItemContextDisplay();
                itemContextDisplay.HorizontalAlignment = EHorizontalAlignment.Stretch;
                itemContextDisplay.VerticalAlignment = EVerticalAlignment.Stretch;
                secondaryDock.Children.Add(itemContextDisplay);
            }
            // Priority: a type forced by AdventureGame, then gamepad when the input manager has an
            // image for the Continue input, then keyboard when a mouse is present, else touch.
            EActionContextDisplayType displayType;
            if (AdventureGame.ForceActionContextDisplayType != null)
            {
                displayType = AdventureGame.ForceActionContextDisplayType.Value;
            }
            else if (PixGame.InputManager.GetInputImage("Continue") != null)
            {
                displayType = EActionContextDisplayType.GamePad;
            }
            else if (AppStore.HasMouse)
            {
                displayType = EActionContextDisplayType.Keyboard;
            }
            else
            {
                displayType = EActionContextDisplayType.Touch;
            }
            ActionContextDisplay = new ActionContextDisplay(PixGame.Instance.DefaultFont, PixColor.Yellow, PixColor.White, displayType);
            // Needs secondaryDock, which exists only when a secondary UI exists, so both
            // conditions are checked together.
            if (PixGame.Instance.SecondaryUI != null && DoUIOnSecondary)
            {
                ActionContextDisplay.HorizontalAlignment = EHorizontalAlignment.Center;
                ActionContextDisplay.VerticalAlignment = EVerticalAlignment.Center;
                secondaryDock.Children.Add(ActionContextDisplay);
            }
            else
            {
                mainDock.Children.Add(ActionContextDisplay);
            }

            upperRightStack = new VerticalStack() { HorizontalAlignment = EHorizontalAlignment.Right, VerticalAlignment = EVerticalAlignment.Top };
            mainDock.Children.Add(upperRightStack);

            // Touch builds get a Menu button at the top right and a black dock at the bottom with
            // Left and Right arrow buttons and, pushed right, Interact and Item buttons. Sizes
            // scale with ScalableUI.Scale: at a scale of 3 the arrow padding and the text padding
            // are both 15.
            if (AdventureGame.UseTouchControls)
            {
                upperRightStack.Children.Add(menuButton = new TextTouchButton("ShowPauseMenu", "Menu") { HorizontalAlignment = EHorizontalAlignment.Right });

                var uiScale = ScalableUI.Scale;

                var arrowButtonSize = uiScale * 5f;
                var arrowImageHorizontalPadding = uiScale * 5f;
                // Added to screenStack rather than mainDock, so it takes space below the game view
                // instead of overlaying it; UpdateCamera reads its laid-out height as the bottom
                // letterbox.
                inputButtonDock = new Dock()
                {
                    BackgroundColor = PixColor.Black,
                    HorizontalAlignment = EHorizontalAlignment.Stretch,
                    VerticalAlignment = EVerticalAlignment.Bottom,
                    Children = new List<UIElement>()
        {
            new VerticalStack()
            {
                Children = new List<UIElement>()
                {
                    new UIElement(){ Height = uiScale * 1f },
                    new HorizontalStack()
                    {
                        VerticalAlignment = EVerticalAlignment.Stretch,
                        Children = new List<UIElement>()
                        {
                            new ArrowTouchButton("Left")
                            {
                                Child = new ImageElement()
                                {
                                    Image = PixGame.Instance.GetImage("ArrowLeft"),
                                    Scale = uiScale,
                                    HorizontalAlignment = EHorizontalAlignment.Center,
                                    VerticalAlignment = EVerticalAlignment.Center,
                                    HorizontalPadding = arrowImageHorizontalPadding,
                                },
                                VerticalAlignment = EVerticalAlignment.Stretch,
                        },
                            new ArrowTouchButton("Right")
                            {
                                Child = new ImageElement()
                                {
                                    Image = PixGame.Instance.GetImage("ArrowRight"),
                                    Scale = uiScale,
                                    HorizontalAlignment = EHorizontalAlignment.Center,
                                    VerticalAlignment = EVerticalAlignment.Center,
                                    HorizontalPadding = arrowImageHorizontalPadding,
                                },
                                VerticalAlignment = EVerticalAlignment.Stretch,
                            },
                        }
                    },
                    new UIElement(){ Height = uiScale * 5 },
                }
                },
                new HorizontalStack()
                {
                    VerticalAlignment = EVerticalAlignment.Stretch,
                    HorizontalAlignment = EHorizontalAlignment.Right,
                    Greedy = true,
                    Children = new List<UIElement>()
                    {
                        new TextTouchButton("Interact")
                        {
                            VerticalAlignment = EVerticalAlignment.Stretch,
                            TextVerticalPadding = arrowButtonSize,
                            TextHorizontalPadding = arrowImageHorizontalPadding,
                        },
                        new TextTouchButton("Item", "  Item  ")
                        {
                            HorizontalPadding = arrowImageHorizontalPadding,
                            VerticalAlignment = EVerticalAlignment.Stretch,
                            TextVerticalPadding = arrowButtonSize,
                            TextHorizontalPadding = arrowImageHorizontalPadding,
                        },
                    }
                }
            }
        };
                inputButtonDock.Visible = true;
                screenStack.Children.Add(inputButtonDock);
            }
            if (BottomLetterbox > 0)
            {
                var bottomLetterboxBar = new UIElement();
                bottomLetterboxBar.HorizontalAlignment = EHorizontalAlignment.Stretch;
                bottomLetterboxBar.VerticalAlignment = EVerticalAlignment.Bottom;
                bottomLetterboxBar.Height = BottomLetterbox;
                bottomLetterboxBar.BackgroundColor = PixColor.Black;
                screenStack.Children.Add(bottomLetterboxBar);
            }

            // Created in the constructor so FadeIn, FadeOut and FadeLevel can be used before
            // Start; Start adds it to each new scene.
            screenFade = new ScreenFade(PixColor.Black, 0.01f);
            screenFade.FadeIn(0);

            // GetSkyColor, GetSkyColorPercent, ResizeScreen and UpdateTimeOfDay all test for null
            // here, so a state without the gradient is handled throughout.
            if (DoSkyGradient)
            {
                skyBackdrop = new SkyBackdrop();
            }
        }
        /// <summary>
        /// Resets the clock to hour 8 with time standing still, closes popups and pushes a new
        /// scene. No rooms are added here; they enter the scene on the first room change, and
        /// SetRoom, UpdateCamera and the item cursor all use Scene, so Start has to run first.
        /// </summary>
        public override void Start()
        {
            base.Start();
            TimeOfDay = 8;
            TimeOfDaySpeed = 0;
            TimeOfDayColor = TimeOfDayColor.GetTimeOfDayColor(TimeOfDay);

            CloseAllPopups();
            Scene = new PixPixelScene();
            PixGame.Instance.PushScene(Scene);
            PixelParticleSystem.SetScene(Scene);
            Scene.AddObject(screenFade, true);
            if (skyBackdrop != null)
            {
                Scene.AddObject(skyBackdrop);
            }
        }

        /// <summary>
        /// Reverses Start: stops the current room, pops and empties the scene, and forgets rooms,
        /// zones and named objects, so a restarted state has to rebuild its world. Zone ground
        /// levels are not cleared here.
        /// </summary>
        public override void Stop()
        {
            base.Stop();
            if (CurrentRoom != null)
            {
                CurrentRoom.Stop();
            }
            PixGame.Instance.PopScene();
            Scene.RemoveAllObjects();
            Scene = null;
            rooms.Clear();
            zones.Clear();
            namedObjects.Clear();
            PixelParticleSystem.Clear();
            // With no current room, the next DoRoomChange treats its room as the first one and
            // adds that room's whole zone to the new scene.
            currentRoom = null;
        }

        private Room currentRoom;
        protected Dock baseDock;
        protected Dock mainDock;
        protected Dock secondaryDock;
        protected VerticalStack upperRightStack;
        protected TextTouchButton menuButton;
        private ScreenFade screenFade;
        protected Dock inputButtonDock;
        private StringBuilder interactText;
        private StringBuilder itemText;
        /// <summary>
        /// Pending change recorded by SetRoom with updateSceneRightNow false; Update applies it
        /// right after advancing the clock.
        /// </summary>
        private bool needRoomChange;
        private Room newRoom;
        private SkyBackdrop skyBackdrop;
        private ItemContextDisplay itemContextDisplay;
        /// <summary>
        /// Written by the constructor and protected so derived states can read it.
        /// </summary>
        protected static AdventureGameState instance;

        public static AdventureGameState Instance
        {
            get
            {
                return instance;
            }
        }

        public Room CurrentRoom
        {
            get
            {
                return currentRoom;
            }
        }

        /// <summary>
        /// These return the live dictionary views; adding rooms or zones while enumerating them
        /// throws InvalidOperationException.
        /// </summary>
        public IEnumerable<Room> AllRooms
        {
            get
            {
                return rooms.Values;
            }
        }


        public IEnumerable<Zone> Zones
        {
            get
            {
                return zones.Values;
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown zone name.
        /// </summary>
        public Zone GetZone(string zone)
        {
            return zones[zone];
        }

        public float TimeOfDay { get; set; }
        public float TimeOfDaySpeed { get; set; }
        public TimeOfDayColor TimeOfDayColor { get; private set; }

        /// <summary>
        /// Starts at -1, outside the 0–24 range, so the first UpdateTimeOfDay sees a change and
        /// computes the colour and sky image.
        /// </summary>
        private float lastTimeOfDay = -1;

        /// <summary>
        /// The constructor does not call this, so it has to run before ShowItemBrowser,
        /// ToggleEditMode or ShowItemCursor, which use these objects.
        /// </summary>
        public virtual void InitializeItemBrowser()
        {
            itemInventory = new ItemInventory();
            itemBrowser = new ItemBrowser();
            itemCursor = new ItemCursor();
        }

        /// <summary>
        /// Unlike Stop, leaves the scene, the current room and named objects as they are; rooms
        /// already in the scene stay there.
        /// </summary>
        public void ClearRooms()
        {
            zones.Clear();
            rooms.Clear();
        }

        /// <summary>
        /// Outside trial mode returns true so the caller proceeds. In trial mode it returns false,
        /// and only when the player triggered it opens the pause menu with a popup offering
        /// purchase; upsellText is the start of a sentence that continues with "in the trial
        /// version of the game".
        /// </summary>
        public bool ShowUpsell(PixEntity entity, string upsellText)
        {
            bool show = PixGame.Instance.IsTrialMode;
            if (show)
            {
                if (entity is AdventurePlayer)
                {
                    AdventureGame.Instance.ShowPauseMenu();
                    PauseMenuState.Instance.ShowPopup(upsellText + " in the trial\nversion of the game.\n\nFortunately, that problem is easy to solve!",
                        new DialogInput() { Text = "Get Full Game", ButtonName = "PurchaseGame", Action = PixGame.Instance.PurchaseGame, CloseOnInput = true },
                        new DialogInput() { Text = "Continue", ButtonName = "ContinueOrBack", CloseOnInput = true });
                    return false;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        public void FadeIn(float seconds)
        {
            screenFade.FadeIn(seconds);
        }

        public void FadeOut(float seconds)
        {
            FadeOut(seconds, PixColor.Black);
        }

        /// <summary>
        /// The colour is assigned before the fade starts; FadeIn does not set a colour here.
        /// </summary>
        public void FadeOut(float seconds, PixColor fadeColor)
        {
            screenFade.FadeColor = fadeColor;
            screenFade.FadeOut(seconds);
        }

        /// <summary>
        /// Requests a layout pass because the input dock's visibility changes the screenStack
        /// layout, and UpdateCamera takes the bottom letterbox from that dock's height.
        /// </summary>
        public void ShowUI()
        {
            if (menuButton != null)
            {
                menuButton.Visible = true;
            }
            if (inputButtonDock != null)
            {
                inputButtonDock.Visible = true;
            }
            PixGame.Instance.UserInterface.NeedLayoutUpdate = true;
        }

        /// <summary>
        /// Once the dock is hidden, UpdateCamera reads 0 for the bottom letterbox because it checks
        /// the dock's Visible flag, and the height change makes the camera snap.
        /// </summary>
        public void HideUI()
        {
            if (menuButton != null)
            {
                menuButton.Visible = false;
            }
            if (inputButtonDock != null)
            {
                inputButtonDock.Visible = false;
                
            }
        }

        /// <summary>
        /// Registering a name that is already used replaces the earlier object.
        /// </summary>
        public void AddNamedObject(string name, RoomObject obj)
        {
            namedObjects[name] = obj;
        }

        public void RemoveNamedObject(string name)
        {
            namedObjects.Remove(name);
        }

        /// <summary>
        /// Returns null for an unknown name, unlike GetRoom and GetZone, which throw.
        /// </summary>
        public RoomObject GetNamedObject(string name)
        {
            if (!namedObjects.ContainsKey(name))
            {
                return null;
            }
            return namedObjects[name];
        }

        public void AddSimpleInteractEntity(InteractableEntity entity)
        {
            SimpleInteractEntities.Add(entity);
        }

        public void RemoveSimpleInteractEntity(InteractableEntity entity)
        {
            SimpleInteractEntities.Remove(entity);
        }

        /// <summary>
        /// Returns null on an empty list; otherwise the choice is limited to entities whose
        /// CanSimpleInteract is true, and what GetRandomElement returns when none qualifies is up
        /// to that helper.
        /// </summary>
        public InteractableEntity GetRandomSimpleInteractEntity()
        {
            if (SimpleInteractEntities.Count == 0)
            {
                return null;
            }
            return PixGame.Random.GetRandomElement(SimpleInteractEntities, entity => entity.CanSimpleInteract);
        }

        /// <summary>
        /// Ground Y in world pixels; it takes precedence over GetGroundLevel's fallback and limits
        /// how low UpdateCamera lets the view go.
        /// </summary>
        public void SetZoneGroundLevel(string zoneName, int level)
        {
            zoneGroundLevels[zoneName] = level;
        }

        /// <summary>
        /// No horizontal or vertical offset.
        /// </summary>
        protected void AddSideDoor(SideDoor door, Room leftRoom, Room rightRoom)
        {
            AddSideDoor(door, leftRoom, rightRoom, 0, 0);
        }

        /// <summary>
        /// Puts the door on the boundary between side-by-side rooms: its right edge sits one game
        /// pixel past leftRoom's right edge and its bottom on leftRoom's front floor line. E.g.
        /// EndX 512, door width 16 and PixelScale 4 give X = 500. The door object belongs to
        /// leftRoom only but is registered as leftRoom's right exit and rightRoom's left exit.
        /// </summary>
        protected void AddSideDoor(SideDoor door, Room leftRoom, Room rightRoom, float xOffset, float yOffset = 0)
        {
            door.X = leftRoom.EndX - door.Width + PixGame.PixelScale + xOffset;
            door.Y = leftRoom.FloorFront + yOffset - door.Height;
            leftRoom.AddRightExit(door);
            leftRoom.AddObject(door);
            rightRoom.AddLeftExit(door);
        }

        /// <summary>
        /// Pairs a door in an outside room with one at the left wall of an interior. The outside
        /// door stands xOffset from the room's left edge at FloorBack + yOffset, and its entity
        /// offset is the gap from there to FloorMid: FloorBack 100, FloorMid 120 and yOffset 4
        /// place it at 104 with offset 16. StartMoveX keeps walkers two game pixels in from the
        /// inside door. Both doors teleport instantly and refer to each other.
        /// </summary>
        protected void AddDoorToInterior(Room outsideRoom, Door outsideDoor, float xOffset, float yOffset, Room insideRoom, Door insideDoor)
        {
            outsideDoor.InstantTransport = true;
            outsideDoor.X = outsideRoom.StartX + xOffset;
            outsideDoor.DoorEntityYOffset = outsideRoom.FloorMid - outsideRoom.FloorBack - yOffset;
            outsideRoom.AddObject(outsideDoor, outsideRoom.FloorBack + yOffset);

            insideDoor.InstantTransport = true;
            insideDoor.Depth = 0.2f;
            insideDoor.X = insideRoom.StartX;
            insideDoor.DoorEntityYOffset = -PixGame.PixelScale;
            insideDoor.DoorEntityXOffset = PixGame.PixelScale * 2;
            insideRoom.StartMoveX = insideRoom.StartX + PixGame.PixelScale * 2;
            insideRoom.AddObject(insideDoor, insideRoom.FloorFront);

            outsideDoor.OtherDoor = insideDoor;
            insideDoor.OtherDoor = outsideDoor;
        }

        /// <summary>
        /// Same as AddDoorToInterior except the inside door is flush with the interior's right
        /// edge, EndMoveX stops walkers two game pixels short of that edge, the entity offset
        /// points four game pixels left and the depth is 0.7 rather than 0.2.
        /// </summary>
        protected void AddDoorToInteriorRight(Room outsideRoom, Door outsideDoor, float xOffset, float yOffset, Room insideRoom, Door insideDoor)
        {
            outsideDoor.InstantTransport = true;
            outsideDoor.X = outsideRoom.StartX + xOffset;
            outsideDoor.DoorEntityYOffset = outsideRoom.FloorMid - outsideRoom.FloorBack - yOffset;
            outsideRoom.AddObject(outsideDoor, outsideRoom.FloorBack + yOffset);

            insideDoor.InstantTransport = true;
            insideDoor.Depth = 0.7f;
            insideDoor.X = insideRoom.EndX - insideDoor.Width;
            insideDoor.DoorEntityYOffset = -PixGame.PixelScale;
            insideDoor.DoorEntityXOffset = -PixGame.PixelScale * 4;
            insideRoom.EndMoveX = insideRoom.EndX - PixGame.PixelScale * 2;
            insideRoom.AddObject(insideDoor, insideRoom.FloorFront);

            outsideDoor.OtherDoor = insideDoor;
            insideDoor.OtherDoor = outsideDoor;
        }

        /// <summary>
        /// No door sounds are assigned, so both doors keep the sounds they already had.
        /// </summary>
        protected void AddDoor(Room room1, Door door1, float room1XOffset, float room1YOffset, Room room2, Door door2, float room2XOffset, float room2YOffset)
        {
            AddDoor(room1, door1, room1XOffset, room1YOffset, room2, door2, room2XOffset, room2YOffset, null, null);
        }

        /// <summary>
        /// General door pair: each door stands at its room's StartX plus its X offset and at
        /// FloorBack plus its Y offset, with an entity offset down to FloorMid as in
        /// AddDoorToInterior. Transport is instant only when the rooms lie in different zones. A
        /// null sound leaves that door's DoorSound as it was.
        /// </summary>
        protected virtual void AddDoor(Room room1, Door door1, float room1XOffset, float room1YOffset, Room room2, Door door2, float room2XOffset, float room2YOffset, string sound, string sound2)
        {
            bool instantTransport = room1.Zone != room2.Zone;
            if (sound != null)
            {
                door1.DoorSound = sound;
            }
            door1.InstantTransport = instantTransport;
            door1.DoorEntityYOffset = room1.FloorMid - room1.FloorBack - room1YOffset;
            door1.X = room1.StartX + room1XOffset;
            room1.AddObject(door1, room1.FloorBack + room1YOffset);

            if (sound2 != null)
            {
                door2.DoorSound = sound2;
            }
            door2.InstantTransport = instantTransport;
            door2.DoorEntityYOffset = room2.FloorMid - room2.FloorBack - room2YOffset;
            door2.X = room2.StartX + room2XOffset;
            room2.AddObject(door2, room2.FloorBack + room2YOffset);

            door1.OtherDoor = door2;
            door2.OtherDoor = door1;
        }

        /// <summary>
        /// Uses "OpenDoor" as the sound for both doors.
        /// </summary>
        protected void AddDoorToFlipside(Room room1, Door door1, float xOffset, float yOffset, Room room2, Door door2)
        {
            AddDoorToFlipside(room1, door1, xOffset, yOffset, room2, door2, "OpenDoor");
        }

        /// <summary>
        /// Mirrors the door position in room2, measured from the far edge: RoomWidth 512, xOffset
        /// 40 and door2 width 32 give 440, so door2 ends 40 pixels from the right. The shared
        /// RoomWidth is used, not room2's own width.
        /// </summary>
        protected void AddDoorToFlipside(Room room1, Door door1, float xOffset, float yOffset, Room room2, Door door2, string sound)
        {
            AddDoor(room1, door1, xOffset, yOffset, room2, door2, Room.RoomWidth - xOffset - door2.Width, yOffset, sound, sound);
        }

        /// <summary>
        /// Like AddDoorToInterior except the outside door's entity offset is a fixed one game pixel
        /// rather than the gap to FloorMid, and the inside depth is 0.1.
        /// </summary>
        protected void AddGate(Room outsideRoom, Door outsideDoor, float xOffset, float yOffset, Room insideRoom, Door insideDoor)
        {
            outsideDoor.InstantTransport = true;
            outsideDoor.X = outsideRoom.StartX + xOffset;
            outsideDoor.DoorEntityYOffset = PixGame.PixelScale;
            outsideRoom.AddObject(outsideDoor, outsideRoom.FloorBack + yOffset);

            insideDoor.InstantTransport = true;
            insideDoor.Depth = 0.1f;
            insideDoor.X = insideRoom.StartX;
            insideDoor.DoorEntityYOffset = -PixGame.PixelScale;
            insideDoor.DoorEntityXOffset = PixGame.PixelScale * 2;
            insideRoom.StartMoveX = insideRoom.StartX + PixGame.PixelScale * 2;
            insideRoom.AddObject(insideDoor, insideRoom.FloorFront);

            outsideDoor.OtherDoor = insideDoor;
            insideDoor.OtherDoor = outsideDoor;
        }

        /// <summary>
        /// Searches the entity's current zone at its horizontal centre and vertical middle, so an
        /// entity that has walked past its room's edge resolves to the neighbouring room, or to
        /// null outside every room; an entity with no room gives null.
        /// </summary>
        public Room GetContainingRoom(RoomObject entity)
        {
            if (entity.Room == null)
            {
                return null;
            }
            return GetContainingRoom(entity.Room.Zone, entity.RoomXCenter, entity.MidY);
        }

        /// <summary>
        /// Bounds are half-open, so a point on a shared edge belongs to the room that starts there:
        /// with rooms over 0–512 and 512–1024, x = 512 is in the second. The first match in the
        /// zone's room order wins. Throws for an unknown zone.
        /// </summary>
        public Room GetContainingRoom(string zone, float x, float y)
        {
            foreach (Room r in zones[zone].Rooms)
            {
                if (x >= r.StartX && x < r.EndX && y >= r.StartY && y < r.EndY)
                {
                    return r;
                }
            }
            return null;
        }

        /// <summary>
        /// An explicit level wins; otherwise the height of the room covering (0,0), which equals
        /// its bottom edge when that room starts at y 0; with neither, 0.
        /// </summary>
        public float GetGroundLevel(string zone)
        {
            if (zoneGroundLevels.ContainsKey(zone))
            {
                return zoneGroundLevels[zone];
            }

            Room r = GetContainingRoom(zone, 0, 0);
            if (r != null)
            {
                return r.Height;
            }

            return 0;
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown name.
        /// </summary>
        public void SetRoom(string roomName)
        {
            SetRoom(GetRoom(roomName));
        }

        public void SetRoom(Room room)
        {
            SetRoom(room, true);
        }

        /// <summary>
        /// A null room or the room already current does nothing. When the change is deferred, a
        /// second call before the next Update replaces the pending room.
        /// </summary>
        public void SetRoom(Room room, bool updateSceneRightNow)
        {
            if (room != null && currentRoom != room)
            {
                newRoom = room;
                if (updateSceneRightNow)
                {
                    DoRoomChange();
                }
                else
                {
                    needRoomChange = true;
                }
            }
        }

        /// <summary>
        /// Stops the old room; on a zone change it also clears particles and removes all rooms of
        /// the old zone from the scene, then adds every room of the new zone. Within one zone those
        /// rooms are already in the scene, so only the current room changes. UpdateObjectList runs
        /// before the new room's Start, and the screen background takes the new room's colour.
        /// </summary>
        private void DoRoomChange()
        {
            if (currentRoom != null)
            {
                currentRoom.Stop();
                if (currentRoom.Zone != newRoom.Zone)
                {
                    this.PixelParticleSystem.Clear();
                    foreach (Room r in zones[currentRoom.Zone].Rooms)
                    {
                        Scene.RemoveObject(r);
                    }
                }
            }
            if (currentRoom == null || currentRoom.Zone != newRoom.Zone)
            {
                currentRoom = newRoom;
                foreach (Room r in zones[newRoom.Zone].Rooms)
                {
                    Scene.AddObject(r, true);
                } 
            }
            currentRoom = newRoom;
            Scene.UpdateObjectList();
            currentRoom.Start();
            PixGame.Instance.BackgroundColor = currentRoom.BackgroundColor;
            needRoomChange = false;
        }

        public Room GetRoom(string name)
        {
            return rooms[name];
        }

        /// <summary>
        /// Leaves the display as it is until the next Update.
        /// </summary>
        public void SetActionContext(StringBuilder interactText, StringBuilder itemText)
        {
            SetActionContext(interactText, itemText, false);
        }

        /// <summary>
        /// Keeps the builders by reference; Update passes them to ActionContextDisplay every frame,
        /// so later edits to the same StringBuilder appear without another call. forceUpdate shows
        /// them at once instead of at the next Update.
        /// </summary>
        public void SetActionContext(StringBuilder interactText, StringBuilder itemText, bool forceUpdate)
        {
            this.interactText = interactText;
            this.itemText = itemText;
            if (forceUpdate)
            {
                ActionContextDisplay.SetText(interactText, itemText);
            }
        }

        /// <summary>
        /// Hook for derived states; the base does nothing.
        /// </summary>
        public virtual void TextWasSaid(Speaker speaker, string text)
        {
        }

        /// <summary>
        /// Advances a 0–24 hour clock by secondsElapsed times TimeOfDaySpeed. Going past 24 resets
        /// to 0 without carrying the remainder: 23.9 plus a step of 0.3 becomes 0, not 0.2. Colour
        /// and sky image are recomputed when the value differs from lastTimeOfDay.
        /// </summary>
        protected virtual void UpdateTimeOfDay(float secondsElapsed)
        {
            TimeOfDay += secondsElapsed * TimeOfDaySpeed;
            if (TimeOfDay > 24)
            {
                TimeOfDay = 0;
            }
            if (TimeOfDay != lastTimeOfDay)
            {
                TimeOfDayColor = TimeOfDayColor.GetTimeOfDayColor(TimeOfDay);
                if (skyBackdrop != null)
                {
                    skyBackdrop.UpdateImage();
                }
            }
        }

        /// <summary>
        /// Destroys the old sky image and adds a newly constructed SkyBackdrop to the scene; does
        /// nothing before Start or when there is no sky gradient.
        /// </summary>
        public void ResizeScreen()
        {
            if (Scene != null)
            {
                if (skyBackdrop != null)
                {
                    Scene.RemoveObject(skyBackdrop, true);
                    skyBackdrop.Image.Destroy();
                    skyBackdrop = new SkyBackdrop();
                    Scene.AddObject(skyBackdrop, true);
                }
            }
        }

        /// <summary>
        /// percent is passed straight to the gradient; without a sky backdrop every percent gives
        /// the colour at 0.
        /// </summary>
        public PixColor GetSkyColorPercent(float percent)
        {
            if (skyBackdrop == null)
            {
                return TimeOfDayColor.GetGradientColor(0);
            }
            return TimeOfDayColor.GetGradientColor(percent);
        }

        /// <summary>
        /// Toggles in order: a visible cursor is hidden, else an active placer is removed, else
        /// edit mode starts. The first two unfreeze the player and give the camera back to her.
        /// </summary>
        public void ToggleEditMode()
        {
            // Set on every toggle, including those that leave edit mode; Stop does not reset it.
            DidEditing = true;
            if (Instance.ItemCursorIsVisible)
            {
                Instance.HideItemCursor();
                Instance.Player.Unfreeze();
                Instance.CameraFocusEntity = Instance.Player;
            }
            else if (ItemPlacer.ActivePlacer != null)
            {
                Instance.Scene.RemoveObject(ItemPlacer.ActivePlacer);
                ItemPlacer.ActivePlacer = null;
                Instance.Player.Unfreeze();
                Instance.CameraFocusEntity = Instance.Player;
            }
            else
            {
                DoEditMode();
            }
        }

        /// <summary>
        /// Freezes the player and places the cursor at the player's horizontal middle and the
        /// vertical middle of the player's room.
        /// </summary>
        public void DoEditMode()
        {
            Instance.Player.Freeze();
            ShowItemCursor((int)Player.MidX, (int)Player.Room.MidY);
        }

        /// <summary>
        /// A cursor already shown is removed first so it is not added to the scene twice. Its room
        /// comes from the current room's zone and the camera follows it; if the point lies outside
        /// every room, Room is null and UpdateCamera leaves the camera alone unless
        /// CenterCameraOnEntity is set.
        /// </summary>
        public void ShowItemCursor(int x, int y)
        {
            if (ItemCursorIsVisible)
            {
                HideItemCursor();
            }
            itemCursor.MidX = x;
            itemCursor.MidY = y;
            Scene.AddObject(itemCursor);
            ItemCursorIsVisible = true;

            itemCursor.Room = Instance.GetContainingRoom(Instance.CurrentRoom.Zone, itemCursor.MidX, itemCursor.MidY);

            Instance.CameraFocusEntity = itemCursor;
        }

        /// <summary>
        /// Does not hand the camera back or unfreeze the player; ToggleEditMode does both itself.
        /// </summary>
        public void HideItemCursor()
        {
            Scene.RemoveObject(itemCursor);
            ItemCursorIsVisible = false;
        }

        public void ShowItemBrowser()
        {
            ShowPopup(itemBrowser);
        }

        public bool ItemCursorIsVisible { get; set; }
        private ItemBrowser itemBrowser;
        private ItemInventory itemInventory;
        private ItemCursor itemCursor;
        private float lastBottomLetterbox;

        /// <summary>
        /// Order per frame: base update, clock, any pending room change, debug, pause input, then
        /// the focus entity's room becomes current immediately, then camera, particles and text.
        /// SetRoom ignores null, so an entity with no room leaves the current room unchanged.
        /// </summary>
        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);
            UpdateTimeOfDay(secondsElapsed);
            if (needRoomChange)
            {
                DoRoomChange();
            }
            if (AdventureGame.DoDebug)
            {
                DebugScene();
            }

            if (PixGame.InputManager.WasClicked("ShowPauseMenu"))
            {
                AdventureGame.Instance.ShowPauseMenu();
            }

            if (CameraFocusEntity != null)
            {
                this.SetRoom(CameraFocusEntity.Room);
            }

            if (CurrentRoom != null && CameraFocusEntity != null)
            {
                PixGame.Instance.BackgroundColor = CurrentRoom.BackgroundColor;
            }

            UpdateCamera();
            PixelParticleSystem.Update(secondsElapsed);
            ActionContextDisplay.SetText(interactText, itemText);
            // Only set up on secondary-screen layouts; Player must be assigned by then.
            if (itemContextDisplay != null)
            {
                itemContextDisplay.UpdateItem(Player.Item);
            }
        }

        /// <summary>
        /// Computes a goal position for the focus entity and moves the camera toward it. The
        /// visible height excludes the bottom letterbox, e.g. 480 − 60 = 420, and a change in that
        /// letterbox, such as the touch dock showing or hiding, forces a snap.
        /// </summary>
        public void UpdateCamera()
        {
            if (AdventureGame.UseTouchControls)
            {
                this.BottomLetterbox = inputButtonDock != null && inputButtonDock.Visible ? inputButtonDock.ContentLayout.Height : 0;
            }
            if (lastBottomLetterbox != BottomLetterbox)
            {
                MoveCameraInstantly = true;
            }
            lastBottomLetterbox = BottomLetterbox;
            var cameraHeight = PixGame.Instance.ScreenHeight - BottomLetterbox;
            // Before a snap, the entity's room is recomputed from its position, so a teleported
            // entity frames the room it now stands in.
            if (MoveCameraInstantly && CameraFocusEntity != null)
            {
                CameraFocusEntity.Room = GetContainingRoom(CameraFocusEntity);
            }
            if (CameraFocusEntity != null && (CameraFocusEntity.Room != null || CenterCameraOnEntity))
            {
                // An entity outside every room is framed within the current room's zone.
                var zone = GetZone(CameraFocusEntity.Room != null ? CameraFocusEntity.Room.Zone : CurrentRoom.Zone);
                zone.GetZoneRectangle(out float zoneStartX, out float zoneStartY, out float zoneEndX, out float zoneEndY);

                float goalCameraX, goalCameraY;
                // Centred mode: the entity sits mid-screen. Unless bounds are ignored, the view's
                // lower edge may not pass the ground line (the zone bottom, or the current zone's
                // explicit level) and its top may not rise above the zone top; the top check runs
                // last, so it wins when both conflict.
                if (CenterCameraOnEntity)
                {
                    goalCameraX = CameraFocusEntity.MidX - PixGame.Instance.ScreenWidth / 2;
                    goalCameraY = CameraFocusEntity.MidY - cameraHeight / 2;
                    if (!CameraIgnoreZoneBounds)
                    {
                        var groundLevel = zoneEndY;
                        if (CurrentRoom != null && zoneGroundLevels.ContainsKey(CurrentRoom.Zone))
                        {
                            groundLevel = zoneGroundLevels[CurrentRoom.Zone];
                        }

                        // Ignores the entity's height and keeps the lower edge exactly on the
                        // ground line.
                        if (FixCameraToGround)
                        {
                            goalCameraY = groundLevel - cameraHeight;
                        }
                        else
                        {
                            if (goalCameraY + cameraHeight > groundLevel)
                            {
                                goalCameraY = groundLevel - cameraHeight;
                            }

                            if (goalCameraY < zoneStartY)
                            {
                                goalCameraY = zoneStartY;
                            }
                        }
                    }
                }
                else
                {
                    // An explicit ground level replaces the zone bottom only while the entity's
                    // bottom is above that line; once the entity goes below it, the full zone
                    // depth is allowed.
                    if (CurrentRoom != null && zoneGroundLevels.ContainsKey(CurrentRoom.Zone))
                    {
                        int zoneGroundLevel = zoneGroundLevels[CurrentRoom.Zone];
                        if (CameraFocusEntity.BoundingBox.Bottom < zoneGroundLevel)
                        {
                            zoneEndY = zoneGroundLevel;
                        }
                    }
                    goalCameraX = CameraFocusEntity.MidX - PixGame.Instance.ScreenWidth / 2;
                    // Follows the entity but keeps the view inside the zone; the Min runs last, so
                    // the zone bottom wins when the zone is shorter than the view.
                    if (FreeCameraY)
                    {
                        goalCameraY = CameraFocusEntity.MidY - cameraHeight / 2;
                        goalCameraY = Math.Max(zoneStartY, goalCameraY);
                        goalCameraY = Math.Min(zoneEndY - cameraHeight, goalCameraY);
                    }
                    else
                    {
                        // Puts FloorMid (cameraHeight − BottomLetterbox − FloorMidOffset) below
                        // the top of the view, moved by CameraYOffset. E.g. FloorMid 150,
                        // cameraHeight 420, BottomLetterbox 60, FloorMidOffset 40 and
                        // CameraYOffset 0 give 150 − 320 = −170.
                        goalCameraY = CameraFocusEntity.Room.FloorMid - (cameraHeight - BottomLetterbox - CameraFocusEntity.Room.FloorMidOffset) + CameraFocusEntity.Room.CameraYOffset;
                    }
                    // A room narrower than the screen is centred; a wider one lets the camera
                    // follow the entity but no more than ten game pixels past either room edge.
                    // E.g. PixelScale 4, room 0–1024 and screen 800 keep the goal X between −40
                    // and 264.
                    if (CameraFocusEntity.Room.Width < PixGame.Instance.ScreenWidth)
                    {
                        goalCameraX = CameraFocusEntity.Room.StartX + CameraFocusEntity.Room.Width / 2f - PixGame.Instance.ScreenWidth / 2;
                    }
                    else
                    {
                        float extended = PixGame.PixelScale * 10;
                        if (goalCameraX + PixGame.Instance.ScreenWidth > CameraFocusEntity.Room.EndX + extended)
                        {
                            goalCameraX = CameraFocusEntity.Room.EndX + extended - PixGame.Instance.ScreenWidth;
                        }
                        else if (goalCameraX < CameraFocusEntity.Room.StartX - extended)
                        {
                            goalCameraX = CameraFocusEntity.Room.StartX - extended;
                        }
                    }
                }

                // Only applies when the zone is wider than the screen, so narrow zones keep the X
                // chosen above.
                if (!CameraIgnoreZoneBounds && zoneEndX - zoneStartX > PixGame.Instance.ScreenWidth)
                {
                    if (goalCameraX < zoneStartX)
                    {
                        goalCameraX = zoneStartX;
                    }
                    else if (goalCameraX + PixGame.Instance.ScreenWidth > zoneEndX)
                    { 
                        goalCameraX = zoneEndX - PixGame.Instance.ScreenWidth; 
                    }
                }

                // A snap clears the flag. Otherwise each call moves X 5% and Y 10% of the
                // remaining distance and snaps once within one pixel; the rate is per call, not
                // scaled by elapsed time.
                if (MoveCameraInstantly)
                {
                    MoveCameraInstantly = false;
                    Scene.CameraX = goalCameraX;
                    Scene.CameraY = goalCameraY;
                }
                else
                {
                    if (Math.Abs(Scene.CameraX - goalCameraX) < 1)
                    {
                        Scene.CameraX = goalCameraX;
                    }
                    else
                    {
                        Scene.CameraX = PixUtil.Lerp(Scene.CameraX, goalCameraX, 0.05f);
                    }

                    if (Math.Abs(Scene.CameraY - goalCameraY) < 1)
                    {
                        Scene.CameraY = goalCameraY;
                    }
                    else
                    {
                        Scene.CameraY = PixUtil.Lerp(Scene.CameraY, goalCameraY, 0.1f);
                    }
                }
            }
        }

        /// <summary>
        /// Snaps the camera with the same floor-based Y as room mode but using the full screen
        /// height instead of cameraHeight; the next UpdateCamera with a focus entity may move it
        /// toward that entity's goal again.
        /// </summary>
        public void CenterCameraOnRoom()
        {
            Scene.CameraX = (CurrentRoom.EndX + CurrentRoom.StartX) / 2 - PixGame.Instance.ScreenWidth / 2;
            Scene.CameraY = CurrentRoom.FloorMid - (PixGame.Instance.ScreenHeight - BottomLetterbox - CurrentRoom.FloorMidOffset) + CurrentRoom.CameraYOffset;

        }

        /// <summary>
        /// Needs a current room, because the room at (0,0) is searched in the current room's zone.
        /// </summary>
        public PixColor GetSkyColor(float y)
        {
            if (skyBackdrop == null)
            {
                return TimeOfDayColor.GetGradientColor(0);
            }
            // Sky gradient starts one screen height above the bottom of the room containing (0,0),
            // so percent runs 0 at that point and 1 at the room's bottom edge. With a screen
            // height of 480 and a room height of 144, skyStartY is -336 and y = 144 gives (144 +
            // 336) / 480 = 1. A zone with no room at (0,0) takes the bottom as 0, as GetGroundLevel
            // does.
            Room originRoom = GetContainingRoom(Instance.CurrentRoom.Zone, 0, 0);
            float skyStartY = -PixGame.Instance.ScreenHeight + (originRoom != null ? originRoom.Height : 0);
            float percent =(y - skyStartY) / PixGame.Instance.ScreenHeight;
            return TimeOfDayColor.GetGradientColor(percent);

        }

        /// <summary>
        /// Runs every frame while AdventureGame.DoDebug is set.
        /// </summary>
        private void DebugScene()
        {
            if (CurrentRoom != null)
            {
                CurrentRoom.Debug();
            }
        }

        /// <summary>
        /// Particles are drawn after the base state's images.
        /// </summary>
        public override void DrawImages()
        {
            base.DrawImages();
            PixelParticleSystem.Draw();
        }

        /// <summary>
        /// Becomes true the first time ToggleEditMode runs; nothing in this class sets it back.
        /// </summary>
        public bool DidEditing { get; private set; }
    }
}
