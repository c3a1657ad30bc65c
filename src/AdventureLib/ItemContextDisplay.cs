/*
 * Shows the chosen inventory item as its short name followed by an enlarged image in a vertical
 * stack, or shows nothing when no item is given. UpdateItem caches the last item and its name. It
 * rebuilds the display and requests a layout pass only when the item reference or its short name
 * has changed, so calling it every frame costs only the comparison.
 */
using PixelEngine;

namespace AdventureLib
{
    public class ItemContextDisplay : UIElementWrapper
    {
        private VerticalStack itemDisplayStack;
        private TextBlock itemDisplayText;
        private ImageElement itemDisplayImage;
        private InventoryItem lastItem;
        private string lastItemName;

        public ItemContextDisplay()
        {
            itemDisplayStack = new VerticalStack()
            {
                HorizontalAlignment = EHorizontalAlignment.Center,
                VerticalAlignment = EVerticalAlignment.Center
            };
            itemDisplayStack.Children.Add(itemDisplayText = new TextBlock()
            {
                HorizontalAlignment = EHorizontalAlignment.Center
            });
            // The image is drawn at twice the default UI scale. It starts hidden, so the empty
            // display shows no image until UpdateItem supplies an item.
            itemDisplayStack.Children.Add(itemDisplayImage = new ImageElement()
            {
                HorizontalPadding = PixGame.PixelScale * 5,
                HorizontalAlignment = EHorizontalAlignment.Center,
                Greedy = true,
                Visible = false,
                Scale = PixUI.DefaultScale * 2
            });
            Child = itemDisplayStack;
        }

        public void UpdateItem(InventoryItem item)
        {
            // The name is compared too, because the same object can change its ShortName. For
            // example, if ShortName goes from "key" to "bent key" on the same item, the display
            // refreshes even though the reference is unchanged.
            if (item != lastItem || (item != null && item.ShortName != lastItemName))
            {
                if (item != null)
                {
                    // The source rectangle is recomputed before SrcRectangle is read below. This
                    // happens only at the moment of change, so later animation frames are not
                    // copied to the image.
                    if (item.Animation != null)
                    {
                        item.GetSrcRectangleFromAnimation();
                    }
                    itemDisplayText.Text = item.ShortName;
                    itemDisplayImage.Image = item.Image;
                    itemDisplayImage.SourceRectangle = item.SrcRectangle;
                    itemDisplayImage.Visible = true;
                }
                else
                {
                    itemDisplayText.Text = null;
                    itemDisplayImage.Visible = false;
                }
                PixGame.Instance.UserInterface.NeedLayoutUpdate = true;
                lastItem = item;
                if (item == null)
                {
                    lastItemName = null;
                }
                else
                {
                    lastItemName = item.ShortName;
                }
            }
        }
    }
}
