/*
 * A wall socket the player toggles between plugged and unplugged, each change playing a sound and
 * showing a matching frame. It starts plugged in. Its action text always names the next action.
 */
using Microsoft.Xna.Framework;
using PixelEngine;

namespace AdventureLib;

public class WallOutlet : InteractableEntity
{
    public bool PluggedIn { get; private set; }

    public override string ActionString
    {
        get
        {
            if (PluggedIn)
            {
                return "Unplug Power Cord";
            }
            else
            {
                return "Plug in Power Cord";
            }
        }
    }

    public WallOutlet()
    {
        // Frame 0 of the switch art shows plugged, frame 1 unplugged.
        this.Animation = new PixAnimation("WallSwitch");
        this.Animation.AddSequence("Plugged", new int[1] { 0 }, 0f, false);
        this.Animation.AddSequence("Unplugged", new int[1] { 1 }, 0f, false);

        PluggedIn = true;
    }

    public override bool Interact(RoomObject entity)
    {
        // The toggle only happens once the base interaction accepts, and only for the player;
        // other entities still get true.
        if (!base.Interact(entity))
        {
            return false;
        }

        if (entity is AdventurePlayer)
        {
            if (PluggedIn)
            {
                Unplug();
            }
            else
            {
                PlugIn();
            }
        }

        return true;
    }

    /// <summary>
    /// Virtual, so subclasses can add effects to each change of state.
    /// </summary>
    public virtual void Unplug()
    {
        PlaySound("DefaultItem");
        Animation.PlaySequence("Unplugged");
        PluggedIn = false;
    }

    public virtual void PlugIn()
    {
        PlaySound("DefaultItem");
        Animation.PlaySequence("Plugged");
        PluggedIn = true;
    }
}
