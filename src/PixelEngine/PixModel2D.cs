/*
 * Groups meshes under one position, rotation and depth. Draw sets the shared ModelEffect world
 * matrix once and then draws every mesh with that same transform.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace PixelEngine
{
    public class PixModel2D : PixObject
    {
        public List<PixMesh2D> Meshes { get; set; }

        public Vector2 Position { get; set; }
        public float Rotation { get; set; }
        public float Depth { get; set; }

        public PixModel2D()
        {
            Meshes = new List<PixMesh2D>();
            // With this default, the world rotation in Draw is π/2 - (-π/2) = π, a half turn about
            // Z.
            Rotation = -MathHelper.PiOver2;
        }

        public override void Draw()
        {
            // The rotation is applied before the translation. Depth becomes a negative Z offset,
            // so Depth 5 places the model at Z = -5.
            PixGame.Instance.GameHost.ModelEffect.World =
                Matrix.CreateRotationZ(MathHelper.PiOver2 - Rotation) *
                Matrix.CreateTranslation(Position.X, Position.Y, -Depth);

            foreach (PixMesh2D mesh in Meshes)
            {
                mesh.Draw();
            }
        }
    }
}
