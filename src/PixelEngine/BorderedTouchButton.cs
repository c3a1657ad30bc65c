/*
 * A touch button that frames its content with an image and swaps between a pressed and an
 * unpressed version of that image whenever the pressed state or either image changes. Setting
 * Child does not store the value directly. It builds a wrapper: a stretched NinePatch that holds
 * the content, or, in simple-image mode, a Dock with a centered ImageElement followed by the
 * content. UpdateImages reads that wrapper back through Child and replaces its image.
 */
using System.Collections.Generic;

namespace PixelEngine;

public class BorderedTouchButton : TouchButton
{
	private PixImage unpressedNinePatch;
	private PixImage pressedNinePatch;
	/// <summary>
	/// Only assigned in the constructor, before Child is first set, because the wrapper shape
	/// depends on it.
	/// </summary>
	protected bool useSimpleImages;

	public PixImage UnpressedNinePatch
    {
        get => unpressedNinePatch;
        set
        {
            unpressedNinePatch = value;
            UpdateNinePatch();
        }
    }

    public PixImage PressedNinePatch
    {
        get => pressedNinePatch;
        set
        {
	        pressedNinePatch = value;
            UpdateNinePatch();
        }
    }

    public override UIElement Child
    {
        get => base.Child;
        set
        {
            if (useSimpleImages)
            {
                // The ImageElement must stay first in the list, because UpdateImages reaches it as
                // Children[0].
                base.Child = new Dock()
                {
                    HorizontalAlignment = EHorizontalAlignment.Stretch,
                    VerticalAlignment = EVerticalAlignment.Stretch,
                    Children = value != null
                        ? new List<UIElement>() {
                            new ImageElement(unpressedNinePatch)
                            {
                                HorizontalAlignment = EHorizontalAlignment.Center,
                                VerticalAlignment = EVerticalAlignment.Center
                            },
                            value
                        }
                        : new List<UIElement>() {
                            new ImageElement(unpressedNinePatch)
                            {
                                HorizontalAlignment = EHorizontalAlignment.Center,
                                VerticalAlignment = EVerticalAlignment.Center
                            }
                        }
                };
            }
            else
            {
                // The Child getter returns this wrapper, not the value passed in.
                base.Child = new NinePatch(unpressedNinePatch)
                {
                    HorizontalAlignment = EHorizontalAlignment.Stretch, VerticalAlignment = EVerticalAlignment.Stretch,
                    Child = value
                };
            }
        }
    }

    public BorderedTouchButton(string name) : this(name, null)
    {
    }

    public BorderedTouchButton(string name, UIElement child) : this(name, child, false)
    {
    }

    public BorderedTouchButton(string name, UIElement child, bool useSimpleImages) : base(name)
    {
	    this.useSimpleImages = useSimpleImages;
	    // Assigned to the fields rather than the properties, so UpdateNinePatch does not run
	    // before the wrapper exists. Child is set last, so the wrapper starts with the unpressed
	    // image.
	    pressedNinePatch = PixUI.DefaultPressedNinePatch;
        unpressedNinePatch = PixUI.DefaultUnpressedNinePatch;
        Child = child;
    }

    protected virtual void UpdateNinePatch()
    {
        UpdateImages();
        // Only the NinePatch wrapper has UpdateImage. A Dock wrapper needs nothing beyond
        // UpdateImages.
        if(useSimpleImages==false)
            (Child as NinePatch).UpdateImage();
    }

    protected override void PressedChanged()
    {
        UpdateImages();
    }

    private void UpdateImages()
    {
        if (Child != null)
        {
	        if (useSimpleImages)
	        {
		        ((Child as Dock).Children[0] as ImageElement).Image = Pressed ? PressedNinePatch : UnpressedNinePatch;
	        }
	        else
	        {
		        (Child as NinePatch).Image = Pressed ? PressedNinePatch : UnpressedNinePatch;
	        }
			// Runs only when a wrapper exists, after its image has been replaced.
			ContentsChanged();
        }
    }
}
