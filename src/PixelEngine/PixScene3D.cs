/*
 * A 3D scene variant that runs physics collisions over the base class's named groups. FindClosest
 * picks the nearest PhysicsEntity under a shrinking maximum distance. The Collide methods resolve
 * one entity against a group or every pair across two groups. InterCollide resolves each pair
 * within one group once. Missing groups are skipped without being created, and members whose
 * CollisionEnabled is false are skipped.
 */
using Microsoft.Xna.Framework;
using System;
using System.Linq;

namespace PixelEngine;

public class PixScene3D : PixScene
{
    public PhysicsEntity FindClosest(PhysicsEntity entity, String collisionGroup, float maxDistance)
    {
        var entities = GetCollisionGroup(collisionGroup);
        PhysicsEntity closestEntity = null;
        foreach (PhysicsEntity e in entities)
        {
            // The distance is computed before the self check, including for the entity itself. The
            // strict < keeps the earlier member on ties and rejects anything at maxDistance.
            float dist = entity.GetDistance(e);
            if (e != entity && dist < maxDistance)
            {
                maxDistance = dist;
                closestEntity = e;
            }
        }
        return closestEntity;
    }

    public void Collide(PhysicsEntity entity, string collisionGroup)
    {
        // Only the group members' CollisionEnabled flag is checked; the entity passed in is
        // collided regardless of its own flag.
        if (collisionGroups.ContainsKey(collisionGroup) == false) return;
        var group = collisionGroups[collisionGroup];
        foreach (PhysicsEntity e in group)
        {
            if (e.CollisionEnabled == false)
                continue;
            entity.CollideXY(e);
        }
    }

    public void Collide(string collisionGroup1, string collisionGroup2)
    {
        if (collisionGroups.ContainsKey(collisionGroup1) == false) return;
        if (collisionGroups.ContainsKey(collisionGroup2) == false) return;
        var group1 = collisionGroups[collisionGroup1];
        var group2 = collisionGroups[collisionGroup2];
        // Every enabled member of group1 is collided with every enabled member of group2, so the
        // work grows with the product of the group sizes.
        foreach (PhysicsEntity e1 in group1)
        {
            if (e1.CollisionEnabled == false)
                continue;
            foreach (PhysicsEntity e2 in group2)
            {
                if (e2.CollisionEnabled == false)
                    continue;
                e1.CollideXY(e2);
            }
        }
    }

    public void InterCollide(string collisionGroup)
    {
        if (collisionGroups.ContainsKey(collisionGroup) == false) return;
        // ToList takes a snapshot of the group, so the indexed loops below run over a fixed list.
        var entities = collisionGroups[collisionGroup].ToList();

        for (int i = 0; i < entities.Count; i++)
        {
            if (entities[i].CollisionEnabled == false)
                continue;

            // Starting j at i + 1 collides each unordered pair once and never pairs an entity with
            // itself.
            for (int j = i + 1; j < entities.Count; j++)
            {
                if (entities[j].CollisionEnabled == false)
                    continue;
                (entities[i] as PhysicsEntity).CollideXY(entities[j] as PhysicsEntity);
            }
        }
    }

    /// <summary>
    /// Both DrawQuad overloads have empty bodies, so calls have no effect.
    /// </summary>
    public void DrawQuad(PixImage image, Vector3 bottomLeft, PixColor blColor, Vector3 topLeft, PixColor tlColor, Vector3 topRight, PixColor trColor, Vector3 bottomRight, PixColor brColor)
    {
    }

    public void DrawQuad(PixImage image, Rectangle srcRectangle, Vector3 bottomLeft, PixColor blColor, Vector3 topLeft, PixColor tlColor, Vector3 topRight, PixColor trColor, Vector3 bottomRight, PixColor brColor)
    {
    }
}
