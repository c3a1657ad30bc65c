/*
 * Models one rectangular area of the game world: its bounds, floor lanes, ceiling, side exits with
 * optional doors, the objects placed in it, and a backdrop image tinted by its light. Constructors
 * end in InitializeRoom, which sets the geometry and backdrop and creates the Doors list. Until it
 * runs, Doors is null and Initialized is false. AddObject and RemoveObject keep the object list,
 * the Doors list and the live scene in step; the scene is only touched when the current room
 * shares this room's zone. Update rebuilds the light color every frame, and Draw applies it to the
 * backdrop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PixelEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AdventureLib
{
    [Serializable]
    public class Room: PixObject
    {
        /// <summary>
        /// The floor offsets measure up from the room's bottom edge (Floor + Height) to the three
        /// walking lanes. With PixelScale 8, FloorFront is 16, FloorMid 24 and FloorBack 32 pixels
        /// above the bottom. They read PixelScale when the room is constructed.
        /// </summary>
        public int FloorFrontOffset = PixGame.PixelScale * 2;
        public int FloorMidOffset = PixGame.PixelScale * 3;
        public int FloorBackOffset = PixGame.PixelScale * 4;
        /// <summary>
        /// Used by GetCeiling as the distance below StartY.
        /// </summary>
        public int CeilingOffset = PixGame.PixelScale * 2;

        /// <summary>
        /// Default size for rooms built from a start point. When a backdrop is named, its scaled
        /// image size replaces these values.
        /// </summary>
        public static int RoomWidth; 
        public static int RoomHeight;

        /// <summary>
        /// Float bounds are truncated to int here.
        /// </summary>
        public Rectangle BoundingBox { get { return new Rectangle((int)StartX, (int)StartY, (int)Width, (int)Height); } }
        
        public float MidX { get { return (StartX + EndX) / 2; } }
        public float MidY { get { return (StartY + EndY) / 2; } }

        public string Name { get; set; }
        public bool Initialized { get; private set; }
        public string Zone { get; protected set; }
        public float StartX { get; protected set; }
        public float StartY { get; protected set; }
        public virtual float StartMoveX { get; set; }
        public virtual float EndMoveX { get; set; }
        public float CameraYOffset { get; set; }
        public virtual string PlayerSayText { get; set; }

        /// <summary>
        /// Filled by AddObject with every Door added.
        /// </summary>
        public List<Door> Doors { get; private set; }

        /// <summary>
        /// InitializeRoom sets this to StartY. The lane properties measure from Floor + Height.
        /// </summary>
        public float Floor { get; protected set; }

        public virtual PixColor BackgroundColor { get { return AdventureGameState.Instance.GetSkyColorPercent(0); } }
        

        /// <summary>
        /// Stays true until Stop runs for the first time.
        /// </summary>
        protected bool firstStart = true;

        /// <summary>
        /// The setter writes both the current and the base color. Update overwrites the current
        /// color from the base each frame, so a value set here lasts only as the base, scaled by
        /// LightLevel and blended with the modifications.
        /// </summary>
        public virtual PixColor LightColor {
            get
            {
                return lightColor;
            }
            set
            {
                lightColor = value;
                baseLightColor = value;
            }
        }


        /// <summary>
        /// Update multiplies the base light color by this value.
        /// </summary>
        public virtual float LightLevel { get; set; }

        public virtual PixColor ColorWhenLit { get; set; }
        public virtual PixColor ColorWhenUnlit { get; set; }

        public float Width { get; protected set; }
        public float Height { get; protected set; }
        public string BackdropName { get; set; }

        /// <summary>
        /// These flags are set by AddLeftExit and AddRightExit. HasLeftExit and HasRightExit
        /// combine them with the door state.
        /// </summary>
        protected bool hasLeftExit;
        protected bool hasRightExit;
        
        public float SecondsSinceLastSpeech { get; set; }

        public virtual SideDoor LeftDoor { get; protected set; }

        public virtual bool HasLeftExit
        {
            get
            {
                // The exit counts if it was added and there is no door, or the door is open, or
                // the door can be opened from its right side (the side facing into this room).
                return hasLeftExit && (LeftDoor == null || LeftDoor.Open || LeftDoor.OpenableFromRight);
            }
        }

        public virtual SideDoor RightDoor { get; protected set; }


        public virtual bool HasRightExit
        {
            get
            {
                // Mirror of HasLeftExit, using the right door's left side.
                return hasRightExit && (RightDoor == null || RightDoor.Open || RightDoor.OpenableFromLeft);
            }
        }

        public virtual bool HasCeiling { get; set; }
        public virtual bool HasFloor { get; set; }

        public virtual bool HasPower { get; set; }

        /// <summary>
        /// Kept in insertion order. Adding the same object twice is not prevented here; Debug
        /// detects it.
        /// </summary>
        protected List<RoomObject> roomObjects = new List<RoomObject>();

        /// <summary>
        /// This is null if the scene passed to SetScene is not a PixPixelScene.
        /// </summary>
        protected PixPixelScene scene;


        protected PixDrawable backdrop;


        public float EndX
        {
            get
            {
                return StartX + Width;
            }
        }

        public float EndY
        {
            get
            {
                return StartY + Height;
            }
        }

        public float FloorFront
        {
            get
            {
                // Example: Floor 0, Height 768, FloorFrontOffset 16 gives 752.
                return Floor + Height - FloorFrontOffset;
            }
        }

        public float FloorMid
        {
            get
            {
                return Floor + Height - FloorMidOffset;
            }
        }

        public float FloorBack
        {
            get
            {
                return Floor + Height - FloorBackOffset;
            }
        }

        public override string ToString()
        {
            return Name;
        }

        private PixColor lightColor;
        private PixColor baseLightColor;
        private List<PixColor> lightColorModifications = new List<PixColor>();
        private string playerSaidText;

        /// <summary>
        /// Sets only the lighting defaults. Geometry, Doors and Initialized come from
        /// InitializeRoom, which the other constructors call.
        /// </summary>
        public Room(string backdropName)
        {
            BackdropName = backdropName;

            this.ColorWhenLit = PixColor.White;
            // The unlit color is 40% of the lit color.
            this.ColorWhenUnlit = ColorWhenLit * 0.4f;
            // Goes through the LightColor setter so the base color is set too.
            this.LightColor = ColorWhenLit;

            this.LightLevel = 1;
            this.HasPower = true;
        }

        /// <summary>
        /// The float start point is truncated to int before delegating.
        /// </summary>
        public Room(string zone, float startX, float startY, string backdropName) : this(zone, (int)startX, (int)startY, backdropName)
        {

        }

        public Room(string zone, int startX, int startY, string backdropName) : this(backdropName)
        { 
            // A backdrop replaces the default size with its image size times PixelScale. For
            // example, a 64x48 image at scale 8 gives a 512x384 room.
            Rectangle roomRectangle = new Rectangle(startX, startY, RoomWidth, RoomHeight);
            if (BackdropName != null)
            {
                roomRectangle.Width = PixGame.Instance.GetImage(BackdropName).Width * PixGame.PixelScale;
                roomRectangle.Height = PixGame.Instance.GetImage(BackdropName).Height * PixGame.PixelScale;
            } 
  
            // This is a virtual call from a constructor, so an override runs before the derived
            // class's constructor body.
            this.InitializeRoom(zone, roomRectangle);
            
        }

        public Room(string zone, Rectangle roomRectangle, string backdropName) : this(backdropName)
        {
            this.InitializeRoom(zone, roomRectangle);
          
        }

        public virtual void InitializeRoom(string zone, Rectangle roomRectangle)
        {
            this.Zone = zone;
            StartX = roomRectangle.X;
            StartY = roomRectangle.Y;

            Width = roomRectangle.Width;
            Height = roomRectangle.Height;

            Floor = StartY;

            HasCeiling = true;
            HasFloor = true;

            if (BackdropName != null)
            {
                // The backdrop is placed at the room origin and drawn at PixelScale.
                this.backdrop = new PixDrawable()
                {
                    Image = PixGame.Instance.GetImage(BackdropName),
                    X = this.StartX, 
                    Y = this.StartY,
                    Scale = PixGame.PixelScale,
                    Depth = 0.98f,
                };
                
                // A backdrop shorter than the room is moved down so its bottom lines up with the
                // room's bottom. For example, a 768-tall room with a 640-tall backdrop moves the
                // backdrop down by 128.
                if (backdrop.Height < roomRectangle.Height)
                {
                    backdrop.Y += roomRectangle.Height - backdrop.Height;
                }
            }

            // By default, movement spans the whole room width. These properties are virtual, so
            // subclasses can narrow them.
            this.StartMoveX = StartX;
            this.EndMoveX = EndX;

            this.Doors = new List<Door>();
            // Starts high, as though nothing had been said for a long time.
            this.SecondsSinceLastSpeech = 1000;
            Initialized = true;
        }

        public override void SetScene(PixScene scene)
        {
            this.scene = scene as PixPixelScene;
            if(backdrop != null)
            {
                // The backdrop gets the original scene argument, not the cast field.
                this.backdrop.SetScene(scene);
            }
        }

        /// <summary>
        /// Pushes every object in the list into the scene, so SetScene must have run first.
        /// </summary>
        public override void AddedToGame()
        {
            base.AddedToGame();
            foreach (RoomObject roomObj in roomObjects)
            {
                this.scene.AddObject(roomObj);
            }
        }

        /// <summary>
        /// Takes every object in the list back out of the scene.
        /// </summary>
        public override void RemovedFromGame()
        {
            base.RemovedFromGame();
            foreach (RoomObject roomObj in roomObjects)
            {
                this.scene.RemoveObject(roomObj);
            }
        }

        private Dictionary<object, bool> objDebug;

        /// <summary>
        /// Throws on the first object found twice in roomObjects. The dictionary is cleared after a
        /// full pass, so each call starts empty.
        /// </summary>
        public void Debug()
        {
            if(objDebug == null)
            {
                objDebug = new Dictionary<object, bool>();
            }

            foreach (RoomObject roomObj in roomObjects)
            {
                if (objDebug.ContainsKey(roomObj))
                {
                    throw new Exception("Object is in Room more than once: " + roomObj.ToString());
                }
                objDebug[roomObj] = true;
            }

            objDebug.Clear();
        }

        public override void Draw()
        {
            //Outside the camera
            if(StartX > this.scene.CameraX + AdventureGame.Instance.ScreenWidth || EndX < this.scene.CameraX || StartY > this.scene.CameraY + AdventureGame.Instance.ScreenHeight || EndY < this.scene.CameraY)
            {
                return;
            }

            if (this.backdrop != null)
            {
                // The tint is taken each draw from the color that Update computed.
                this.backdrop.Color = LightColor;
                this.backdrop.Draw();
            }
        }

        public void AddLeftExit()
        {
            hasLeftExit = true;
        }

        public void AddLeftExit(SideDoor door)
        {
            this.AddLeftExit();
            LeftDoor = door;
        }

        public void AddRightExit()
        {
            hasRightExit = true;
        }

        public void AddRightExit(SideDoor door)
        {
            this.AddRightExit();
            RightDoor = door;
        }

        public virtual bool HasObjectLeft()
        {
            return HasObjectLeft(FloorMid);
        }

        /// <summary>
        /// The y argument is not read. Unlike HasLeftExit, a closed door that is merely openable
        /// does not count here.
        /// </summary>
        public virtual bool HasObjectLeft(float y)
        {
            return this.HasLeftExit && (LeftDoor == null || LeftDoor.Open);
        }

        /// <summary>
        /// With an open door, the box passes only if it fits within the door's vertical span. The
        /// check copies the box, replaces its Y and Height with the door's, and tests containment.
        /// Example: a door spanning Y 100 to 300 accepts a box at Y 150 with height 100, but
        /// rejects one at Y 50.
        /// </summary>
        public virtual bool HasObjectLeft(Rectangle boundingBox)
        {
            if (HasLeftExit)
            {
                if(LeftDoor != null)
                {
                    if (LeftDoor.Open)
                    {
                        Rectangle doorBox = boundingBox;
                        doorBox.Y = LeftDoor.BoundingBox.Y;
                        doorBox.Height = LeftDoor.BoundingBox.Height;
                        return doorBox.Contains(boundingBox);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        public virtual bool HasObjectRight()
        {
            return HasObjectRight(FloorMid);
        }

        /// <summary>
        /// The y argument is not read. A closed door that is merely openable does not count here.
        /// </summary>
        public virtual bool HasObjectRight(float y)
        {
            return this.HasRightExit && (RightDoor == null || RightDoor.Open);
        }

        /// <summary>
        /// Mirror of the left check: with an open right door, the box must lie within the door's
        /// vertical span.
        /// </summary>
        public virtual bool HasObjectRight(Rectangle boundingBox)
        {
            if (HasRightExit)
            {
                if(RightDoor != null)
                {
                    if (RightDoor.Open)
                    {
                        Rectangle doorBox = boundingBox;
                        doorBox.Y = RightDoor.BoundingBox.Y;
                        doorBox.Height = RightDoor.BoundingBox.Height;
                        return doorBox.Contains(boundingBox);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return true;
                }
               
            }
            return false;
        }


        public Room GetRoomToLeft()
        {
            // Probes the point one pixel left of StartX and one pixel above the bottom edge, in
            // the same zone.
            return AdventureGameState.Instance.GetContainingRoom(this.Zone, StartX - 1, EndY - 1);
        }

        public Room GetRoomToRight()
        {
            return AdventureGameState.Instance.GetContainingRoom(this.Zone, EndX  + 1, EndY - 1);
        }

        /// <summary>
        /// The ceiling height is the same for every x here; the method is virtual so subclasses can
        /// vary it.
        /// </summary>
        public virtual float GetCeiling(float x)
        {
            return StartY + CeilingOffset;
        }

        public void AddNamedObject(string name, RoomObject obj)
        {
            AdventureGameState.Instance.AddNamedObject(name, obj);
        }

        public void RemoveNamedObject(string name)
        {
            AdventureGameState.Instance.RemoveNamedObject(name);
        }

        /// <summary>
        /// xOffset is relative to StartX, while bottomY is absolute. The object's Y is set so its
        /// bottom edge sits on bottomY. For example, bottomY 700 and Height 40 give Y 660.
        /// </summary>
        public void AddObject(RoomObject roomObject, float xOffset, float bottomY)
        {
            roomObject.X = StartX + xOffset;
            this.AddObject(roomObject, bottomY);
        }

        public void AddObject(RoomObject roomObject, float bottomY)
        {
            roomObject.Y = bottomY - roomObject.Height;
            this.AddObject(roomObject);
        }

        public void AddObject(RoomObject roomObject)
        {
            this.AddObject(roomObject, true);
        }

        /// <summary>
        /// Order of steps: the owner is set, then the object goes into the list and Doors, moving
        /// objects get the FloorMid lane, and the scene is updated. AddedToRoom is called last,
        /// when all of that is in place.
        /// </summary>
        public virtual void AddObject(RoomObject roomObject, bool addToScene)
        {
            roomObject.Room = this;
            this.roomObjects.Add(roomObject);
            if (roomObject is Door)
            {
                this.Doors.Add(roomObject as Door);
            }
            if(roomObject is MovingRoomObject)
            {
                (roomObject as MovingRoomObject).FloorLevel = FloorMid;
            }

            // The object enters the live scene only when the current room is in this room's zone.
            // Otherwise it waits for AddedToGame.
            if(addToScene && AdventureGameState.Instance.CurrentRoom != null && AdventureGameState.Instance.CurrentRoom.Zone == this.Zone)
            {
                AdventureGameState.Instance.Scene.AddObject(roomObject, false);
            }
            roomObject.AddedToRoom();
        }

        public void RemoveObject(RoomObject roomObject)
        {
            this.RemoveObject(roomObject, true);
        }

        /// <summary>
        /// Removes the object from the list, then from the scene (only if a scene is set and this
        /// zone is current), then calls RemovedFromRoom.
        /// </summary>
        public virtual void RemoveObject(RoomObject roomObject, bool removeFromScene)
        {
            this.roomObjects.Remove(roomObject);
            if (removeFromScene && scene != null && AdventureGameState.Instance.CurrentRoom != null && AdventureGameState.Instance.CurrentRoom.Zone == this.Zone)
            {
                this.scene.RemoveObject(roomObject);
            }
            roomObject.RemovedFromRoom();
        }

        public bool ContainsObject(RoomObject obj)
        {
            return roomObjects.Contains(obj);
        }

        public IEnumerable<RoomObject> GetRoomObjects()
        {
            // Returns the internal list, not a copy. Adding or removing objects while enumerating
            // it breaks that enumeration.
            return this.roomObjects;
        }

        /// <summary>
        /// Returns the first match in insertion order, including subclasses of the type, or null if
        /// there is none.
        /// </summary>
        public RoomObject FindObjectOfType(Type type)
        {
            foreach(RoomObject roomObject in this.roomObjects)
            {
                if(type.IsAssignableFrom(roomObject.GetType()))
                {
                    return roomObject;
                }
            }
            return null;
        }

        public List<RoomObject> FindAllObjectsOfType(Type type)
        {
            var objs = new List<RoomObject>();
            foreach (RoomObject roomObject in this.roomObjects)
            {
                if (type.IsAssignableFrom(roomObject.GetType()))
                {
                    objs.Add(roomObject);
                }
            }
            return objs;
        }


        public virtual void AddItemToContainer(InventoryItem item, ItemContainer container)
        {
            container.AddItem(item, true);
        }

        /// <summary>
        /// Duplicates are allowed. RemoveLightModification removes only the first equal entry.
        /// </summary>
        public void AddLightModification(PixColor mod)
        {
            this.lightColorModifications.Add(mod);
        }

        public void RemoveLightModification(PixColor mod)
        {
            this.lightColorModifications.Remove(mod); 
        }

        public override void Update(float secondsElapsed)
        {
            this.SecondsSinceLastSpeech += secondsElapsed;
            // The light is rebuilt from the base each frame, so modifications never compound
            // across frames. Example: white base at LightLevel 0.5 gives half white, then each
            // modification is blended in, in the order it was added.
            lightColor = baseLightColor * LightLevel; 
            foreach(PixColor mod in lightColorModifications)
            {   
                this.lightColor = PixColor.Blend(mod, this.lightColor);
            }
        }

        public virtual void Start()
        {
            // Speaks PlayerSayText when the player is in this room. The same text is not repeated
            // until PlayerSayText changes.
            if(AdventureGameState.Instance.Player.Room == this && PlayerSayText != null && PlayerSayText != this.playerSaidText)
            {
                AdventureGameState.Instance.Player.SayText(PlayerSayText);
                playerSaidText = PlayerSayText;
            }
        }

        public virtual void Stop()
        {
            this.firstStart = false;
        }

    }
}
