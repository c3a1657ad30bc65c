/*
 * Base class for engine objects, with empty Initialize, Update and Draw hooks, a scene reference
 * and collision settings. A subclass sets a collision group through the protected
 * SetCollisionGroup, and the scene is assigned with SetScene. AddedToGame then registers the
 * object with that scene for collisions, and RemovedFromGame unregisters it under the same
 * conditions. CompareTo orders objects by CollisionPriority, lowest first.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
namespace PixelEngine
{
    public class PixObject : IInitializable, IDrawable, IUpdateable, IComparable
    {
        /// <summary>
        /// Null means the object is never registered for collisions; only SetCollisionGroup changes
        /// it.
        /// </summary>
        private string collisionGroup;
        private bool collisionEnabled;
        private float collisionPriority = 0.5f;

        public PixScene Scene { get; protected set; }

        /// <summary>
        /// Priority used when sorting objects for collision checks
        /// Objects are sorted by priority lowest to highest.
        /// By default, priority is 0.5f.
        /// </summary>
        [XmlIgnore]
        public virtual float CollisionPriority
        {
            get { return collisionPriority; }
            set { collisionPriority = value; }
        }

        [XmlIgnore]
        public virtual bool CollisionEnabled
        {
            get { return collisionEnabled; }
            set { collisionEnabled = value; }
        }

        [XmlIgnore]
        public string CollisionGroup
        {
            get { return collisionGroup; }
        }

        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Sets the Scene for this Object
        /// </summary>
        /// <param name="scene">The Scene being set</param>
        public virtual void SetScene(PixScene scene)
        {
            this.Scene = scene;
        }

        public virtual void Update(float secondsElapsed)
        {
        }

        public virtual void Draw()
        {
        }

        protected void SetCollisionGroup(string collisionGroup)
        {
            // The single-argument form also turns collision on.
            SetCollisionGroup(collisionGroup, true);
        }

        protected void SetCollisionGroup(string collisionGroup, bool collisionEnabled)
        {
            // Registration happens only in AddedToGame. A group set after the object was added is
            // therefore not registered until the object is added again.
            this.collisionGroup = collisionGroup;
            this.collisionEnabled = collisionEnabled;
        }

        public virtual void AddedToGame()
        {
            // Both the group and the scene must be set before this call; otherwise nothing is
            // registered.
            if (collisionGroup != null && Scene != null)
                Scene.RegisterForCollisions(this);
        }

        public virtual void RemovedFromGame()
        {
            if (collisionGroup != null && Scene != null)
                Scene.UnregisterForCollisions(this);
        }

        /// <summary>
        /// Implementing comparable to sort by CollisionPriority value
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(Object obj)
        {
            // obj must be a PixObject. Any other type makes the cast throw InvalidCastException,
            // and null leads to a NullReferenceException on the next line.
            PixObject other = (PixObject)obj;
            return CollisionPriority.CompareTo(other.CollisionPriority);
        }

        public virtual float GetDistance(PixObject otherObject)
        {
            throw new Exception();
        }
    }
}
