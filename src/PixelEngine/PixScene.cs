/*
 * Base scene that owns the object list, named collision groups and the per-frame update and draw
 * passes. Adding and removing objects is normally deferred into the toAdd and toRemove queues.
 * UpdateObjectList applies those queues at the start of each Update, so that Objects is not
 * changed while it is being iterated. Immediate changes are rejected while objects are being
 * updated. Collision groups are lists keyed by name, created on first lookup and searched by the
 * FindClosest methods.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PixelEngine;

public class PixScene
{
    /// <summary>
    /// Maps a group name to the objects registered in it. A group is created the first time
    /// GetCollisionGroup asks for its name.
    /// </summary>
    protected Dictionary<string, OrderedList<PixObject>> collisionGroups = new Dictionary<string, OrderedList<PixObject>>();
    protected XNAGame gameHost;
    protected List<PixObject> toAdd = new List<PixObject>();
    protected List<PixObject> toRemove = new List<PixObject>();
    /// <summary>
    /// True only while Update is iterating Objects. While it is set, immediate adds and removes
    /// throw.
    /// </summary>
    private bool inObjectUpdate;
    /// <summary>
    /// Reusable buffer for SortObjects, so that sorting does not allocate a new list each time.
    /// </summary>
    private List<PixObject> sorted = new List<PixObject>();

    public PixScene()
    {
        Objects = new List<PixObject>();

        this.gameHost = PixGame.Instance.GameHost;
    }
    public Rectangle ScissorRectangle { get; set; }

    public bool ScissorEnabled { get; set; }

    public List<PixObject> Objects { get; private set; }

    public virtual Matrix GetCameraTransform()
    {
        return Matrix.Identity;
    }


    public virtual void AddObject(PixObject obj)
    {
        AddObject(obj, false);
    }

    /// <summary>
    /// If the object is waiting to be removed, the pending removal is cancelled instead of queueing
    /// an add, because the object is still in Objects. AddedToGame runs in every case.
    /// </summary>
    public virtual void AddObject(PixObject obj, bool addRightNow)
    {
        obj.SetScene(this);

        if (toRemove.Contains(obj))
        {
            toRemove.Remove(obj);
        }
        else
        if (addRightNow)
        {
            if (inObjectUpdate)
            {
                // An immediate add while Update is iterating Objects would modify the list during
                // its own foreach, so it is refused.
                throw new InvalidOperationException("Can't add object while they are being iterated");
            }

            Objects.Add(obj);
        }
        else
        {
            toAdd.Add(obj);
        }
        // Runs even when the object was only queued, so the object is notified before it appears
        // in Objects.
        obj.AddedToGame();
    }

    public virtual void RemoveObject(PixObject obj)
    {
        RemoveObject(obj, false);
    }

    /// <summary>
    /// Mirrors AddObject: a pending add is cancelled first; otherwise the object is removed now, or
    /// queued only if it is currently in Objects. RemovedFromGame is called in every branch,
    /// including when the object was never in the scene.
    /// </summary>
    public virtual void RemoveObject(PixObject obj, bool removeRightNow)
    {
        if (toAdd.Contains(obj))
        {
            toAdd.Remove(obj);
        }
        else
        if (removeRightNow)
        {
            if (inObjectUpdate)
            {
                throw new InvalidOperationException("Can't remove object while they are being iterated");
            }

            Objects.Remove(obj);
        }
        else
        if (Objects.Contains(obj))
        {
            toRemove.Add(obj);
        }

        obj.RemovedFromGame();
    }

    public virtual void RemoveAllObjects()
    {
        // Uses the deferred RemoveObject, which only queues, so Objects is not modified while this
        // loop enumerates it.
        foreach (var entity in Objects)
        {
            RemoveObject(entity);
        }
    }
    public void RemoveAllObjectsExcept(PixObject keepObject)
    {
        foreach (var entity in Objects)
        {
            if (entity != keepObject)
                RemoveObject(entity);
        }
    }
    public void UpdateObjectList()
    {
        // add entities that are waiting
        foreach (var entity in toAdd)
        {
            // Adds are applied before removals. An object cannot sit in both queues, because each
            // path in AddObject and RemoveObject cancels the opposite pending entry.
            Objects.Add(entity);
        }
        toAdd.Clear();

        // remove entities
        foreach (var entity in toRemove)
        {
            Objects.Remove(entity);
        }
        toRemove.Clear();
    }

    //Sorts the objects (which makes them draw in the right order)
    public void SortObjects(Comparison<PixObject> compare)
    {
        sorted.Clear();
        foreach (var obj in Objects)
        {
            sorted.Add(obj);
        }
        // List.Sort is not stable, so objects that compare equal may change their relative draw
        // order between sorts.
        sorted.Sort(compare);
        // Objects is refilled in place rather than replaced, so the list instance that callers
        // hold stays valid.
        Objects.Clear();
        foreach (var item in sorted)
        {
            Objects.Add(item);
        }
    }

    public OrderedList<PixObject> GetCollisionGroup(string name)
    {
        OrderedList<PixObject> list = null;
        if (!collisionGroups.TryGetValue(name, out list))
        {
            list = new OrderedList<PixObject>();
            // A missing group is stored empty, so later lookups and the indexer in
            // UnregisterForCollisions find it.
            collisionGroups[name] = list;
        }
        return list;
    }

    public void RegisterForCollisions(PixObject entity)
    {
        // Uses the entity's current CollisionGroup. If that value changes while the entity is
        // registered, UnregisterForCollisions will look in the other group.
        GetCollisionGroup(entity.CollisionGroup).AddSorted(entity);
    }

    public void UnregisterForCollisions(PixObject entity)
    {
        // Uses the Dictionary indexer, which throws KeyNotFoundException when no group with that
        // name was ever created.
        collisionGroups[entity.CollisionGroup].Remove(entity);
    }

    public Pix2DCollidableObject FindClosest(Pix2DCollidableObject entity, string collisionGroup, float maxDistance)
    {
        return FindClosest(entity, collisionGroup, maxDistance, null);
    }
    /// <summary>
    /// Skips any entity for which filterCheck returns true. maxDistance shrinks to the best
    /// distance found so far, and the comparison is strict: a tie keeps the earlier entity, and
    /// nothing at exactly maxDistance or beyond is returned. The entity itself is never returned.
    /// </summary>
    public Pix2DCollidableObject FindClosest(Pix2DCollidableObject entity, string collisionGroup, float maxDistance, Func<Pix2DCollidableObject, bool> filterCheck)
    {
        var entities = GetCollisionGroup(collisionGroup);
        Pix2DCollidableObject closestEntity = null;
        foreach (Pix2DCollidableObject e in entities)
        {
            if (e != entity && (filterCheck == null || !filterCheck(e)))
            {
                float dist = entity.GetDistance(e);
                if (dist < maxDistance)
                {
                    maxDistance = dist;
                    closestEntity = e;
                }
            }
        }
        return closestEntity;
    }

    /// <summary>
    /// Unlike the entity overload, this one has no filter and excludes nothing. The same shrinking,
    /// strict maxDistance rule picks the first nearest member of the group.
    /// </summary>
    public Pix2DCollidableObject FindClosest(float x, float y, string collisionGroup, float maxDistance)
    {
        var entities = GetCollisionGroup(collisionGroup);
        Pix2DCollidableObject closestEntity = null;
        foreach (Pix2DCollidableObject e in entities)
        {
            float dist = e.GetDistance(x, y);
            if (dist < maxDistance)
            {
                maxDistance = dist;
                closestEntity = e;
            }
        }
        return closestEntity;
    }

    /// <summary>
    /// Pending adds and removes are applied before iteration, so changes queued during the previous
    /// frame take effect here.
    /// </summary>
    public virtual void Update(float secondsElapsed)
    {
        UpdateObjectList();

        inObjectUpdate = true;
        foreach (var obj in Objects)
        {
            obj.Update(secondsElapsed);
        }
        inObjectUpdate = false;
    }

    public virtual void Draw()
    {
        // The scissor rectangle is set only when enabled. Nothing here clears a scissor rectangle
        // that an earlier draw left in place.
        if(ScissorEnabled)
        {
            gameHost.SetScissorRectangle(ScissorRectangle);
        }
        foreach (var obj in Objects)
        {
            obj.Draw();
        }
    }
}
