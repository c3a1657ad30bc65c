namespace PixelEngine
{
    /// <summary>
    /// A value that can be blended toward another: lerp 0 gives this value, 1 gives end.
    /// </summary>
    public interface ILerpable<T>
    {
        T LerpTo(T end, float lerp);
    }
}
