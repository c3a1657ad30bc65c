namespace PixelEngine
{
    /// <summary>
    /// A source for a named axis in PixInputManager.
    /// </summary>
    public interface IInputAxis
    {
        /// <summary>
        /// The current value, from -1 to 1 (0 to 1 for triggers); 0 when the axis is at rest.
        /// </summary>
        float GetValue(PixInputManager inputManager);
    }
}
