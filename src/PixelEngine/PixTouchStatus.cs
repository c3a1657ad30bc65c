using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// What PixInputManager tracks about one touch from its start, to make gestures. A value
    /// type: the manager reads it from its table, changes it and stores it back.
    /// </summary>
    public struct PixTouchStatus
    {
        /// <summary>Where the touch started.</summary>
        public Vector2 StartPosition;
        /// <summary>Where the touch was at its last move.</summary>
        public Vector2 LastPosition;
        /// <summary>The movement at the last move.</summary>
        public Vector2 LastDelta;
        /// <summary>Whether the touch has been handled this frame.</summary>
        public bool GotInfoThisFrame;
        /// <summary>Seconds of the frame in which it was last handled.</summary>
        public float LastSecondsElapsed;
        /// <summary>Seconds the touch has been down, counted from its second report.</summary>
        public float TotalSecondsElapsed;
        /// <summary>How many frames the touch has been handled in.</summary>
        public int NumSamples;
        /// <summary>Whether the touch has strayed far enough that it can no longer make a Hold.</summary>
        public bool Moved;
        /// <summary>Position when the velocity was last sampled.</summary>
        public Vector2 PositionOfLastVelocitySample;
        /// <summary>Seconds since the velocity was last sampled.</summary>
        public float SecondsSinceLastVelocitySample;
        /// <summary>The last sampled velocity, in pixels per second.</summary>
        public Vector2 Velocity;
    }
}
