using System;
using System.Collections.Generic;

namespace AdventureLib
{
    /// <summary>
    /// For the room-decorating mode: the object types that can be browsed and placed, and how
    /// many of each are in storage. Taking an object out of a saveable room stores it; placing one
    /// takes it out of storage.
    /// </summary>
    public class ItemInventory
    {
        public static ItemInventory Instance;

        private Dictionary<string, Type> itemTypes = new Dictionary<string, Type>();
        private Dictionary<string, int> available = new Dictionary<string, int>();

        /// <summary>
        /// The type names, in the order the game's assembly declares them.
        /// </summary>
        public IEnumerable<string> ItemNames
        {
            get { return itemTypes.Keys; }
        }

        /// <summary>
        /// Lists every room object type the game itself declares that is not abstract, not an
        /// actor, and has a public parameterless constructor, so a saved room can create it again
        /// from its name. Storage starts empty.
        /// </summary>
        public ItemInventory()
        {
            Instance = this;
            foreach (Type type in AdventureGame.Instance.GetType().Assembly.GetTypes())
            {
                if (!type.IsAbstract &&
                    typeof(RoomObject).IsAssignableFrom(type) &&
                    !typeof(MovingActor).IsAssignableFrom(type) &&
                    type.GetConstructor(Type.EmptyTypes) != null)
                {
                    itemTypes[type.Name] = type;
                    available[type.Name] = 0;
                }
            }
        }

        public bool IsBrowseable(Type type)
        {
            Type itemType;
            return itemTypes.TryGetValue(type.Name, out itemType) && itemType == type;
        }

        public Type GetItemType(string name)
        {
            return itemTypes[name];
        }

        public int GetAvailable(string name)
        {
            return available[name];
        }

        public void IncrementAvailable(string name)
        {
            available[name]++;
        }

        /// <summary>
        /// Never goes below zero: objects a room starts with were never in storage.
        /// </summary>
        public void DecrementAvailable(string name)
        {
            if (available[name] > 0)
            {
                available[name]--;
            }
        }
    }
}
