/*
 * The base for things placed in rooms, covering naming, positional sound volume, looping sound,
 * placement settings, and lit drawing. Volume fades with distance from the camera centre, or from
 * the camera focus entity when one is set. Update uses that volume to start, stop and adjust a
 * looping sound. Draw goes through DrawObject, which culls by zone and screen, tints the colour by
 * room light, and restores it afterwards.
 */
using System;
using PixelEngine;

namespace AdventureLib
{
    public class RoomObject : PixEntity
    {
        /// <summary>
        /// Defaults are copied in by the constructor, so changing them affects only objects created
        /// afterwards.
        /// </summary>
        public static float DefaultHorizontalVolumeDecayFactor = 30;
        public static float DefaultVerticalVolumeDecayFactor = 15;
        private string shortName;
        private PixSoundInstance loopingSoundInstance;

        public virtual Room Room { get; set; }

        public virtual string Name { get; set; }

        /// <summary>
        /// Falls back to Name while no short name is set; an empty string counts as set.
        /// </summary>
        public virtual string ShortName
        {
            get { return shortName != null ? shortName : Name; }
            set { shortName = value; }
        }

        public virtual float RoomXCenter
        {
            get { return MidX; }
        }

        public float HorizontalVolumeDecayFactor { get; set; }
        public float VerticalVolumeDecayFactor { get; set; }
        public bool IsLit { get; set; }

        public virtual PixColor LightColor
        {
            get
            {
                return Room.LightColor;
            }
        }

        public bool SimpleDraw { get; set; }

        /// <summary>
        /// Zero when sounds are suppressed, when the object has no room, when it is in another
        /// zone, or when it has no scene.
        /// </summary>
        public virtual float Volume
        {
            get
            {
                if (AdventureGameState.Instance.SuppressSounds)
                    return 0f;
                if (Room == null || Room.Zone != AdventureGameState.Instance.CurrentRoom.Zone)
                    return 0f;
                if (Scene == null)
                    return 0f;
                float horiz;
                float vert;
                if (AdventureGameState.Instance.CameraFocusEntity == null)
                {
                    horiz = Math.Abs(MidX - Scene.CameraRectangle.Center.X);
                    vert = Math.Abs(MidY - Scene.CameraRectangle.Center.Y);
                }
                else
                {
                    horiz = Math.Abs(MidX - AdventureGameState.Instance.CameraFocusEntity.MidX);
                    vert = Math.Abs(MidY - AdventureGameState.Instance.CameraFocusEntity.MidY);
                }

                // Each axis scales by the decay distance over the actual distance, capped at 1.
                // Example with the defaults: 60 units away horizontally and 10 vertically gives
                // min(1, 30/60) = 0.5 and min(1, 15/10) = 1, so the result is 0.5 times FadeLevel.
                return System.Math.Min(1f, PixGame.PixelScale * HorizontalVolumeDecayFactor / horiz) *
                       System.Math.Min(1f, PixGame.PixelScale * VerticalVolumeDecayFactor / vert) *
                       AdventureGameState.Instance.FadeLevel;
            }
        }

        public virtual bool IsPlaceable { get; set; }
        public virtual EItemPlacement VerticalPlacement { get; set; }
        public virtual EItemStackable VerticalStackable { get; set; }
        public virtual float VerticalStackOffset { get; set; }

        /// <summary>
        /// The Y where something stacked on this object sits: its top plus VerticalStackOffset.
        /// </summary>
        public virtual float VerticalStackY
        {
            get { return Y + VerticalStackOffset; }
        }

        public bool VerticalStackInFront { get; set; }
        public virtual bool CanPlaceWallObjectBehind { get; set; }
        public string LoopingSound { get; set; }
        public virtual bool LoopingSoundOn { get; set; }

        public virtual float FindXPosition
        {
            get
            {
                return MidX;
            }
        }

        public RoomObject()
        {
            HorizontalVolumeDecayFactor = DefaultHorizontalVolumeDecayFactor;
            VerticalVolumeDecayFactor = DefaultVerticalVolumeDecayFactor;
            IsLit = true;
            IsPlaceable = true;
            VerticalPlacement = EItemPlacement.FloorMid;
            VerticalStackable = EItemStackable.None;
            VerticalStackOffset = PixGame.PixelScale;
            CanPlaceWallObjectBehind = true;
            LoopingSoundOn = true;
            Depth = 0.55f;
        }

        public void InitializeFromSimpleImage(string textureName)
        {
            Image = PixGame.Instance.GetImage(textureName);
        }

        public virtual void AddedToRoom()
        {
        }

        public virtual void RemovedFromRoom()
        {
        }

        public override void RemovedFromGame()
        {
            base.RemovedFromGame();
            if (loopingSoundInstance != null)
            {
                loopingSoundInstance.Stop();
                loopingSoundInstance = null;
            }
        }

        public virtual void PlaySound(string sound)
        {
            PixGame.Instance.PlaySound(sound, Volume);
        }

        public bool IsVisible(PixDrawable obj)
        {
            if (Room == null || Room.Zone != AdventureGameState.Instance.CurrentRoom.Zone)
                return false;
            if (X > Scene.CameraX + AdventureGame.Instance.ScreenWidth ||
                obj.BoundingBox.Right < Scene.CameraX ||
                Y > Scene.CameraY + AdventureGame.Instance.ScreenHeight ||
                obj.BoundingBox.Bottom < Scene.CameraY)
                return false;
            return true;
        }

        /// <summary>
        /// The looping sound starts when switched on and no instance exists, and stops when
        /// switched off. Its volume is refreshed every frame to follow the listener.
        /// </summary>
        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);
            if (!string.IsNullOrEmpty(LoopingSound))
            {
                if (LoopingSoundOn && loopingSoundInstance == null)
                {
                    loopingSoundInstance = PixGame.Instance.StartSound(LoopingSound, true, Volume);
                }

                if (!LoopingSoundOn && loopingSoundInstance != null)
                {
                    loopingSoundInstance.Stop();
                    loopingSoundInstance = null;
                }

                if (loopingSoundInstance != null)
                {
                    loopingSoundInstance.SetVolume(Volume);
                }
            }
        }

        public override void Draw()
        {
            DrawObject(this);
        }

        public void DrawObject(PixDrawable obj)
        {
            DrawObject(obj, IsLit);
        }

        /// <summary>
        /// Draws this object or another drawable with this object's scene and lighting; nothing is
        /// drawn when this object has no Image.
        /// </summary>
        protected virtual void DrawObject(PixDrawable obj, bool isLit)
        {
            if (Image == null)
            {
                return;
            }

            // Simple drawing skips the zone and screen checks and the light tint.
            if (SimpleDraw)
            {
                if (obj == this)
                {
                    base.Draw();
                }
                else
                {
                    obj.SetScene(Scene);
                    obj.Draw();
                }

                return;
            }

            if (!IsVisible(obj))
                return;
            // The original colour is saved and restored after drawing, so the light tint applies
            // to this frame only.
            var oldColor = obj.Color;
            if (isLit && Room != null)
            {
                obj.Color = obj.Color * LightColor;
            }

            if (obj == this)
            {
                base.Draw();
            }
            else
            {
                obj.SetScene(Scene);
                obj.Draw();
            }

            obj.Color = oldColor;
        }
    }
}
