using System.Collections.Generic;

namespace PixelEngine
{
    /// <summary>
    /// Weighted random choice: each value is added with a count, and Choose picks one with a
    /// chance of its count over the total. Adds chain: new RandomBucket&lt;string&gt;().Add("a", 3).Add("b").
    /// </summary>
    public class RandomBucket<T>
    {
        private readonly PixRandom random;
        private readonly List<T> values = new List<T>();
        private readonly List<int> counts = new List<int>();
        private int totalCount;

        public RandomBucket() : this(PixGame.Random)
        {
        }

        public RandomBucket(PixRandom random)
        {
            this.random = random;
        }

        public RandomBucket<T> Add(T value)
        {
            return Add(value, 1);
        }

        public RandomBucket<T> Add(T value, int count)
        {
            values.Add(value);
            counts.Add(count);
            totalCount += count;
            return this;
        }

        public int TotalCount()
        {
            return totalCount;
        }

        public T Choose()
        {
            int pick = random.Next(totalCount);
            for (int i = 0; i < values.Count; i++)
            {
                pick -= counts[i];
                if (pick < 0)
                {
                    return values[i];
                }
            }

            return default(T);
        }
    }
}
