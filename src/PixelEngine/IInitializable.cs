namespace PixelEngine
{
    /// <summary>
    /// An object that can be put back into its starting state, as pooled objects are each time
    /// they are handed out again.
    /// </summary>
    public interface IInitializable
    {
        void Initialize();
    }
}
