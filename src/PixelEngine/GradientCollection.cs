using System.Collections.Generic;

namespace PixelEngine
{
    /// <summary>
    /// Values keyed by position, added in increasing order. A position between two keys blends
    /// their values; before the first key or after the last, that key's value holds.
    /// </summary>
    public class GradientCollection<T> : List<KeyValuePair<float, T>> where T : ILerpable<T>
    {
        public T GetGradientValue(float position)
        {
            if (position <= this[0].Key)
            {
                return this[0].Value;
            }

            for (int i = 1; i < Count; i++)
            {
                if (position < this[i].Key)
                {
                    var start = this[i - 1];
                    var end = this[i];
                    return start.Value.LerpTo(end.Value, (position - start.Key) / (end.Key - start.Key));
                }
            }

            return this[Count - 1].Value;
        }
    }
}
