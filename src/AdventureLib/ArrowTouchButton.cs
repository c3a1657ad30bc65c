/*
 * A touch button at 80% opacity that turns fully opaque while pressed and refreshes its layout on
 * each change.
 */
using PixelEngine;

namespace AdventureLib;

public class ArrowTouchButton : TouchButton
{
    public ArrowTouchButton(string name)
        : base(name)
    {
        Alpha = 0.8f;
    }

    protected override void PressedChanged()
    {
        base.PressedChanged();

        Alpha = Pressed ? 1f : 0.8f;
        UpdateContentLayout();
    }
}
