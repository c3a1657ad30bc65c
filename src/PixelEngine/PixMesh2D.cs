/*
 * Uploads a textured triangle list into GPU vertex and index buffers and draws it through the game
 * host's shared ModelEffect, using the mesh's image, tint and alpha. GenerateCircle builds a
 * triangle fan and hands it to Generate. Generate must run before Draw, because Draw uses the
 * buffers and the graphics device that Generate stores. The world matrix is not set here;
 * PixModel2D sets it on the same effect before drawing its meshes.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace PixelEngine
{
    public class PixMesh2D
    {
        private VertexBuffer vertexBuffer;
        private IndexBuffer indexBuffer;
        private int numVertices;
        private int numIndices;
        private int numPrimitives;
        private GraphicsDevice graphicsDevice;

        public PixImage Image { get; set; }
        public PixColor Color { get; set; }
        public float Alpha { get; set; }

        public PixMesh2D()
        {
            Image = PixGame.Instance.SingleWhitePixelImage;
            Color = PixColor.White;
            Alpha = 1;
        }

        public void Generate(VertexPositionTexture[] sourceVertices, short[] sourceIndices)
        {
            graphicsDevice = PixGame.Instance.GameHost.GraphicsDevice;
            numVertices = sourceVertices.Length;
            numIndices = sourceIndices.Length;
            // Indices past the last multiple of three are not drawn; for example, 12 indices give
            // 4 triangles.
            numPrimitives = numIndices / 3; // 3 vertexPerPrimitive

            vertexBuffer = new VertexBuffer(graphicsDevice,
                VertexPositionTexture.VertexDeclaration, numVertices, BufferUsage.WriteOnly);
            vertexBuffer.SetData(sourceVertices);

            indexBuffer = new IndexBuffer(graphicsDevice,
                typeof(short), numIndices, BufferUsage.WriteOnly);
            indexBuffer.SetData(sourceIndices);
        }

        public void Draw()
        {
            // These values go onto the one effect that every mesh shares, so each Draw overwrites
            // whatever the previous mesh set.
            PixGame.Instance.GameHost.ModelEffect.Texture = Image.Texture;
            PixGame.Instance.GameHost.ModelEffect.DiffuseColor = Color.ToVector3();
            PixGame.Instance.GameHost.ModelEffect.Alpha = Alpha;

            graphicsDevice.SetVertexBuffer(vertexBuffer);

            graphicsDevice.Indices = indexBuffer;
            foreach (EffectPass pass in PixGame.Instance.GameHost.ModelEffect.CurrentTechnique.Passes)
            {
                pass.Apply();
                graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, numVertices, 0, numPrimitives);
            }
        }

        public void GenerateCircle(float centerX, float centerY, float radius, short numEdges)
        {
            // Create the circle.
            VertexPositionTexture[] vertices = new VertexPositionTexture[numEdges + 1];
            short[] indices = new short[numEdges * 3];

            vertices[0] = new VertexPositionTexture
            {
                Position = new Vector3(centerX, centerY, 0)
            };

            // Fan layout: triangle i uses the centre vertex 0, rim vertex i+1 and the next rim
            // vertex, and the modulo on the last edge wraps back to rim vertex 1. With numEdges 4
            // this gives 5 vertices and the index triples (0,1,2), (0,2,3), (0,3,4) and (0,4,1).
            int trianglePoint = 0;
            for (short i = 0; i < numEdges; i++)
            {
                // Rim vertex i sits at angle 2π·i/numEdges. With i = 0 its position is (0,
                // radius), and a quarter turn later it is (-radius, 0).
                float angle = (MathHelper.TwoPi * (i / (float)numEdges));
                vertices[i + 1] = new VertexPositionTexture
                {
                    Position = new Vector3(radius * -(float)Math.Sin(angle), radius * (float)Math.Cos(angle), 0),
                };

                short index = (short)(((i + 1) % numEdges));

                indices[trianglePoint++] = 0;
                indices[trianglePoint++] = (short)(i + 1);
                indices[trianglePoint++] = (short)(index + 1);
            }

            Generate(vertices, indices);
        }
    }
}
