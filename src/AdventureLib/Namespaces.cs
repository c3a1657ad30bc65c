// Engine namespaces that source files here import. Nothing they use lives in them, so they are
// declared empty; an empty namespace is only seen inside its own assembly, so it is declared here.
namespace PixelEngine.Audio { }
namespace PixelEngine.Collision { }
namespace PixelEngine.Graphics { }
namespace PixelEngine.Input { }
namespace PixelEngine.Serialization { }
namespace PixelEngine.Utils { }
