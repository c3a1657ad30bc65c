/*
 * Shader wrapper whose constructor and SetValue overloads all have empty bodies, so it accepts a
 * shader name and named parameter values of each type without doing anything with them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Resources;

namespace PixelEngine;

public class PixShader
{
    public PixShader(string name)
    {
    }

    public void SetValue(String name, bool value)
    {
    }

    public void SetValue(String name, int value)
    {
    }

    public void SetValue(String name, float value)
    {
    }

    public void SetValue(String name, Vector2 value)
    {
    }

    public void SetValue(String name, Vector3 value)
    {
    }

    public void SetValue(String name, Vector4 value)
    {
    }

    public void SetValue(String name, Matrix value)
    {
    }
}
