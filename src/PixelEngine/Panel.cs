/*
 * Lays out a panel as two layers, a padded inner dock for content and a stretched outline image,
 * and routes the children that callers add into the inner layer.
 */
using Microsoft.Xna.Framework.Input;
using RalraLix.IO;
using System.Collections.Generic;

namespace PixelEngine
{
    /// <summary>
    /// Displays another UIElement inside a panel with a nice image border around it.
    /// </summary>
    public class Panel : Dock
    {
        private Dock wrapper;

        /// <summary>
        /// Overriding Children sends callers' additions into wrapper, while base.Children holds
        /// only wrapper and the outline.
        /// </summary>
        public override List<UIElement> Children
        {
            get
            {
                return wrapper.Children;
            }
        }

        public Panel() : base()
        {
            wrapper = new Dock() { HorizontalAlignment = EHorizontalAlignment.Stretch, VerticalAlignment = EVerticalAlignment.Stretch };
            wrapper.BackgroundColor = PixColor.Transparent;
            // Padding of 12 × PixelScale on each axis keeps the content clear of the outline
            // image.
            wrapper.HorizontalPadding = 12 * PixGame.PixelScale;
            wrapper.VerticalPadding = 12 * PixGame.PixelScale;
            base.Children.Add(wrapper);
            base.Children.Add(new NinePatch(PixGame.Instance.GetImage("PanelOutline"), false) { HorizontalAlignment = EHorizontalAlignment.Stretch, VerticalAlignment = EVerticalAlignment.Stretch });
        }
    }
}
