// An engine namespace that source files here import. Nothing they use lives in it, so it is
// declared empty; an empty namespace is only seen inside its own assembly, so it is declared here.
namespace PixelEngine.Attributes { }
