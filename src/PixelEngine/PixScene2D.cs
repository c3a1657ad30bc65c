/*
 * Adds a 2D camera, pixel-mask collision queries and a set of virtual draw methods to the base
 * scene. The camera members are plain virtual properties, which subclasses replace with their own
 * camera storage. The collision queries walk a named group in its stored order and test each
 * member with PixelCollision, skipping the querying entity itself. The draw methods here have
 * empty bodies, so drawing has an effect only through a subclass that forwards to GraphicsContext.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Text;

namespace PixelEngine;

public class PixScene2D : PixScene
{
    public PixScene2D()
    {
        // Every 2D scene starts out drawing through the host's shared 2D context. The public
        // setter allows a different context to be assigned later.
        GraphicsContext = PixGame.Instance.GameHost.GraphicsContext2D;
    }

    public Pix2DGraphicsContext GraphicsContext { get; set; }

    public virtual float CameraX { get; set; }
    public virtual float CameraY { get; set; }
    public virtual float CameraDX { get; set; }
    public virtual float CameraDY { get; set; }

    public virtual Vector2 CameraPosition { get; set; }
    /// <summary>
    /// A screen-sized rectangle whose top-left corner is the camera position truncated to int.
    /// </summary>
    public virtual Rectangle CameraRectangle => new Rectangle((int)CameraX, (int)CameraY, PixGame.Instance.ScreenWidth, PixGame.Instance.ScreenHeight);

    /// <summary>
    /// Returns the first colliding member in group order, not the nearest one. Looking up a missing
    /// group creates it empty and returns null.
    /// </summary>
    public Pix2DCollidableObject CheckCollision(Pix2DCollidableObject entity, string collisionGroup)
    {
        foreach (Pix2DCollidableObject ec in GetCollisionGroup(collisionGroup))
        {
            if (ec != entity)
            {
                if (PixelCollision.CheckCollision(entity, ec))
                {
                    return ec;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same as the overload above, except the querying entity is tested with the given mask instead
    /// of its own.
    /// </summary>
    public Pix2DCollidableObject CheckCollision(Pix2DCollidableObject entity, PixMask mask, string collisionGroup)
    {
        foreach (Pix2DCollidableObject ec in GetCollisionGroup(collisionGroup))
        {
            if (ec != entity)
            {
                if (PixelCollision.CheckCollision(entity, mask, ec, ec.Mask))
                {
                    return ec;
                }
            }
        }
        return null;
    }

    public Pix2DCollidableObject CheckClosestCollision(Pix2DCollidableObject entity, string collisionGroup)
    {
        return CheckClosestCollision(entity, entity.Mask, collisionGroup, null);
    }
    public Pix2DCollidableObject CheckClosestCollision(Pix2DCollidableObject entity, PixMask mask, string collisionGroup)
    {
        return CheckClosestCollision(entity, mask, collisionGroup, null);
    }
    /// <summary>
    /// Picks the hit with the highest CollisionPriority and breaks ties by the smallest horizontal
    /// distance between centres. Priority starts at 0, so members with negative priority are never
    /// considered. Example: A has priority 0 at distance 5 and B has priority 1 at distance 20, so
    /// B wins; a later C with priority 0 is then skipped by the first check. Here filterCheck
    /// returning true keeps a candidate, which is the opposite of FindClosest.
    /// </summary>
    public Pix2DCollidableObject CheckClosestCollision(Pix2DCollidableObject entity, PixMask mask, string collisionGroup, Func<Pix2DCollidableObject, bool> filterCheck)
    {
        float closestCollisionDistance = float.MaxValue;
        float closestCollisionPriority = 0f;
        Pix2DCollidableObject closestEntity = null;
        foreach (Pix2DCollidableObject ec in GetCollisionGroup(collisionGroup))
        {
            if (ec != entity && ec.CollisionPriority >= closestCollisionPriority)
            {
                if (PixelCollision.CheckCollision(entity, mask, ec, ec.Mask))
                {
                    // Only the X distance between centres counts; vertical separation is ignored.
                    var dist = Math.Abs(entity.MidX - ec.MidX);
                    //In the event of 2 collisions, choose the one with the higher priority
                    if (ec.CollisionPriority > closestCollisionPriority || (ec.CollisionPriority == closestCollisionPriority && dist < closestCollisionDistance))
                    {
                        // The filter runs after the priority comparison, so a rejected candidate
                        // leaves the current best unchanged.
                        if (filterCheck == null || filterCheck(ec))
                        {
                            closestEntity = ec;
                            closestCollisionDistance = dist;
                            closestCollisionPriority = ec.CollisionPriority;
                        }
                    }
                }
            }
        }
        return closestEntity;
    }

    public void AccumulateIntersectionCenter(Pix2DCollidableObject entity, PixMask mask, string collisionGroup, ref float centerX, ref float centerY, ref int numPixels)
    {
        AccumulateIntersectionCenter(entity, mask, collisionGroup, ref centerX, ref centerY, ref numPixels, false);
    }

    /// <summary>
    /// Adds the overlap pixels with every other member of the group into the caller's running
    /// centerX, centerY and numPixels totals, presumably for the caller to average. A missing group
    /// is left uncreated and nothing is added. When notifyCollisions is set, a member that reports
    /// an overlap and implements ICollisionReceiver gets Collide called with the querying entity.
    /// </summary>
    public void AccumulateIntersectionCenter(Pix2DCollidableObject entity, PixMask mask, string collisionGroup, ref float centerX, ref float centerY, ref int numPixels, bool notifyCollisions)
    {
        if (collisionGroups.ContainsKey(collisionGroup) == false) return;
        foreach (Pix2DCollidableObject ec in collisionGroups[collisionGroup])
        {
            if (ec != entity)
            {
                bool notify = false;
                if (ec.Mask == null) //The entity doesn't have a collision mask, so assume the whole box is a mask
                {
                    notify = PixelCollision.AccumulateIntersectionCenter(entity.BoundingBox, mask, ec.BoundingBox, ref centerX, ref centerY, ref numPixels);
                }
                else
                {
                    notify = PixelCollision.AccumulateIntersectionCenter(entity.BoundingBox, mask, ec.BoundingBox, ec.Mask, ref centerX, ref centerY, ref numPixels);
                }
                if (notify && notifyCollisions && ec is ICollisionReceiver)
                {
                    (ec as ICollisionReceiver).Collide(entity);
                }
            }
        }
    }

    /// <summary>
    /// The draw overloads below do nothing in this class. PixPixelScene and PixZoomableScene
    /// override them to forward to GraphicsContext.
    /// </summary>
    public virtual void DrawImage(PixImage image, float x, float y, float depth)
    {
    }

    public virtual void DrawImage(PixImage image, float x, float y, float depth, PixColor color)
    {
    }

    public virtual void DrawImage(PixImage image, float x, float y, float depth, PixColor color, float scale)
    {
    }

    public virtual void DrawImage(PixImage image, float x, float y, float depth, PixColor color, float scale, SpriteEffects spriteEffects)
    {
    }


    public virtual void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect)
    {
    }

    public virtual void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color)
    {
    }

    public virtual void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float scale)
    {
    }

    public virtual void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float scale, SpriteEffects spriteEffects)
    {
    }


    public virtual void DrawImage(PixImage image, float depth, ref Rectangle srcRect, ref Rectangle destRect)
    {
    }

    public virtual void DrawImage(PixImage image, float depth, ref Rectangle srcRect, ref Rectangle destRect, PixColor color)
    {
    }


    public virtual void DrawRectangle(ref Rectangle destRect, float depth, PixColor color)
    {
    }

    public virtual void DrawText(StringBuilder text, PixFont font, float x, float y, float depth, PixColor color, float scale)
    {
    }

    public virtual void DrawText(string text, PixFont font, float x, float y, float depth, PixColor color, float scale)
    {
    }
}
