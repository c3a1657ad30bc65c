using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PixelEngine
{
    /// <summary>
    /// Handle with no state; Release does nothing, so calling it any number of times has no effect.
    /// </summary>
    public class SaveDataHandle
    {
        public void Release()
        {
        }
    }
    
    /// <summary>
    /// an action to execute after a certain number of frames have passed
    /// </summary>
    public class FrameDelayedAction
    {
        /// <summary>
        /// The amount of frames to wait before invoking the action
        /// </summary>
        public int FrameDelay { get; set; }

        /// <summary>
        /// The action to execute when the frame delay has passed
        /// </summary>
        public Action Action { get; set; }
    }

    /// <summary>
    /// 2D game on top of PixGame. It owns the camera shake, which is applied only while drawing and
    /// undone at the end of every Draw.
    /// </summary>
    public class PixGame2D : PixGame
    {
        /// <summary>
        /// Assigned in the constructor but never read here. Instance reads PixGame.Instance
        /// instead, so it is null when the running game is not a PixGame2D.
        /// </summary>
        private static PixGame2D instance;

        //
        // Public Static Members
        //
        /// <summary>
        /// The current instance of the PixGame2D
        /// </summary>
        public static new PixGame2D Instance
        {
            // The 'as' cast yields null rather than throwing when the base instance is some other
            // PixGame subclass.
            get { return PixGame.Instance as PixGame2D; }
        }

        private float cameraShakeDX, cameraShakeDY, cameraShakeSeconds, cameraShakeSecondsLeft;

        /// <summary>
        /// The camera properties forward to Scene, so they throw if the scene is not a PixScene2D
        /// (or is not yet created before Initialize).
        /// </summary>
        public float CameraX
        {
            get => Scene.CameraX;
            set => Scene.CameraX = value;
        }

        public float CameraDX
        {
            get => Scene.CameraDX;
            set => Scene.CameraDX = value;
        }

        public float CameraY
        {
            get => Scene.CameraY;
            set => Scene.CameraY = value;
        }

        public float CameraDY
        {
            get => Scene.CameraDY;
            set => Scene.CameraDY = value;
        }

        public PixScene2D Scene
        {
            // Null when scene is unset or is not a PixScene2D.
            get => scene as PixScene2D;
        }
        
        /// <summary>
        /// Constructs a new pixel engine game
        /// </summary>
        /// <param name="screenWidth">The width of the game's display area</param>
        /// <param name="screenHeight">The height of the game's display area</param>
        public PixGame2D(int screenWidth, int screenHeight): base(screenWidth, screenHeight)
        {
            // The 2D engine draws at one screen pixel per game pixel. This is global state on
            // PixGame, so it affects every user of PixelScale.
            PixGame.PixelScale = 1;
            instance = this;
        }

        /// <summary>
        /// Called when the game should perform all its pre-run initialization
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // The scene is created here, not in the constructor, so scene-dependent members such
            // as CameraX can only be used after Initialize.
            scene = new PixPixelScene();
            // Game and UI share one scene object.
            UIScene = scene as PixPixelScene;
            UIGraphicsContext = GameHost.GraphicsContext2D;
        }

        /// <summary>
        /// Restarts the shake from full strength. A call during a running shake replaces it rather
        /// than adding to it. The shake decays linearly to zero over shakeSeconds.
        /// </summary>
        public void ShakeCamera(float dx, float dy, float shakeSeconds)
        {
            cameraShakeDX = dx;
            cameraShakeDY = dy;
            cameraShakeSeconds = shakeSeconds;
            cameraShakeSecondsLeft = shakeSeconds;
        }
        
        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            // While paused, neither the scene nor the shake timer advances, so a shake freezes at
            // its current strength.
            if (Paused == false)
            {
                if (scene != null)
                {
                    // Update the current scene.
                    scene.Update(secondsElapsed);
                }

                if (cameraShakeSecondsLeft > 0)
                {
                    // This may go below zero. Draw only checks for > 0, so the overshoot does
                    // nothing.
                    cameraShakeSecondsLeft -= secondsElapsed;
                }
            }
        }

        /// <summary>
        /// Renders the current scene.
        /// </summary>
        public override void Draw()
        {

            // The camera is saved before the shake offset is added and restored at the end of
            // Draw, so the shake never builds up in the scene's real camera position.
            float oldCameraX = PixGame2D.Instance.CameraX;
            float oldCameraY = PixGame2D.Instance.CameraY;
            

            // apply screen shake
            if (cameraShakeSecondsLeft > 0)
            {
                // subtract half the dx, then add dx times a random number from 0 to 1, for an offset
                // within half the dx either way; then scale that by the share of shake time left
                float shakePercentage = cameraShakeSecondsLeft / cameraShakeSeconds;
                // shakePercentage runs from 1 down toward 0 as the shake time runs out. For
                // example, 0.25 s left of a 1 s shake scales the offset to a quarter.
                Instance.CameraX += (-(cameraShakeDX / 2) + PixGame.Random.Next() * cameraShakeDX) * shakePercentage;
                Instance.CameraY += (-(cameraShakeDY / 2) + PixGame.Random.Next() * cameraShakeDY) * shakePercentage;

                // camera exists in space in increments wider than a pixel, so drawing at a non-int location causes artifacts.
                // so make sure to bump it to a location that will properly line up with pixel locations
                Instance.CameraX = (int)Math.Round(Instance.CameraX);
                // Rounding to whole pixels keeps sprites aligned to the pixel grid while the
                // camera is offset.
                Instance.CameraY = (int)Math.Round(Instance.CameraY);
            }

            // Order matters. Scene images are drawn with the camera transform, immediate images
            // and UI with identity, then PostDraw, a depth clear, and finally the UI on top.
            gameHost.ClearScreen(backgroundColor);
            gameHost.ClearScissorRectangle();

            if (scene != null)
            {
                // If there is no scene, the transform left over from the previous setting is kept.
                gameHost.CameraTransform = scene.GetCameraTransform();
            }

            // Render the scene images.
            if (currentGameState == null || currentGameState.DrawScene == true)
            {
                DrawImages();
            }

            // Immediate images are drawn in screen space, not camera space.
            gameHost.CameraTransform = Matrix.Identity;

            // Render the immediate images.
            gameHost.BeginDrawImages(false);
            DrawImagesImmediate();
            gameHost.EndDrawImages();

            if (currentGameState != null)
            {
                currentGameState.PostDraw();
            }
            
            // Clearing depth keeps the UI from being hidden by the depth of scene sprites.
            ClearDepth();

            gameHost.ClearScissorRectangle();

            // Render the UI.
            DrawUserInterface();

            // Restores the unshaken camera. This must stay last so that everything above used the
            // shaken position.
            Instance.CameraX = oldCameraX;
            Instance.CameraY = oldCameraY;
        }

        /// <summary>
        /// Draws all the sprites in the current scene.
        /// </summary>
        public virtual void DrawImages()
        {
            if (scene != null)
            {
                // Depth sorting is on unless SuppressDepthSort is set. The game state draws first
                // within the same batch as the scene.
                gameHost.BeginDrawImages(!SuppressDepthSort);

                if (currentGameState != null)
                {
                    currentGameState.DrawImages();
                }

                // Render the scene images.
                scene.Draw();

                gameHost.EndDrawImages();
            }
        }

        /// <summary>
        /// immediate draws of sprites in the current scene
        /// </summary>
        public virtual void DrawImagesImmediate()
        {
            if (currentGameState != null)
            {
                currentGameState.DrawImmediate();
            }
        }
    }
}
