using System;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// A round body for PixScene3D: it moves by its velocity, and two bodies that overlap in the
    /// XY plane are pushed apart, half the overlap each.
    /// </summary>
    public class PhysicsEntity : PixObject
    {
        public Vector3 Position;
        public Vector3 Velocity;
        public float Radius;

        public override void Update(float secondsElapsed)
        {
            Position += Velocity * secondsElapsed;
        }

        public override float GetDistance(PixObject otherObject)
        {
            return Vector3.Distance(Position, ((PhysicsEntity)otherObject).Position);
        }

        public void CollideXY(PhysicsEntity other)
        {
            Vector2 offset = new Vector2(other.Position.X - Position.X, other.Position.Y - Position.Y);
            float distance = offset.Length();
            float overlap = Radius + other.Radius - distance;
            if (overlap <= 0 || distance == 0)
            {
                return;
            }

            Vector2 push = offset / distance * (overlap / 2);
            Position.X -= push.X;
            Position.Y -= push.Y;
            other.Position.X += push.X;
            other.Position.Y += push.Y;
        }
    }
}
