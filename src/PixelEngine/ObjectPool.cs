using System.Collections.Generic;

namespace PixelEngine
{
    /// <summary>
    /// Reuses objects instead of allocating new ones. Every object handed out is initialized
    /// first; when the pool runs dry it makes another.
    /// </summary>
    public class ObjectPool<T> where T : IInitializable, new()
    {
        private readonly Stack<T> freeObjects;

        public ObjectPool(int initialSize)
        {
            freeObjects = new Stack<T>(initialSize);
            for (int i = 0; i < initialSize; i++)
            {
                freeObjects.Push(new T());
            }
        }

        public T ObtainObject()
        {
            T obj = freeObjects.Count > 0 ? freeObjects.Pop() : new T();
            obj.Initialize();
            return obj;
        }

        public void ReleaseObject(T obj)
        {
            freeObjects.Push(obj);
        }
    }
}
