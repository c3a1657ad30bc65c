namespace PixelEngine
{
    /// <summary>
    /// What a tile layer is for. None, the default, is a plain drawn layer; Collision layers hold
    /// the tiles that entities are tested against. Both get a tile set.
    /// </summary>
    public enum ETileLayerType
    {
        None,
        Collision
    }
}
