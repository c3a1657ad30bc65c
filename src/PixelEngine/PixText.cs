/*
 * Keeps the text in one reusable StringBuilder that the setter, Append and Clear edit in place. It
 * hands that builder straight to the font for measuring and to the scene for drawing, so each
 * Width or Height read measures again.
 */
using System.Text;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// Text placed in a scene, drawn with Font (the game's default font unless set). Its size is
    /// the measured text times the scale.
    /// </summary>
    public class PixText : PixDrawable
    {
        private StringBuilder text = new StringBuilder();
        private PixFont font;

        public PixFont Font
        {
            // The fallback is read on every use, so a text without its own font follows later
            // changes of the default.
            get { return font ?? PixGame.Instance.DefaultFont; }
            set { font = value; }
        }

        public string Text
        {
            get { return text.ToString(); }
            set
            {
                text.Clear();
                text.Append(value);
            }
        }

        public override float Width
        {
            get { return Measure().X; }
        }

        public override float Height
        {
            get { return Measure().Y; }
        }

        private Vector2 Measure()
        {
            float textWidth;
            float textHeight;
            // Scale is passed in, so the size already includes it.
            Font.MeasureString(text, Scale, out textWidth, out textHeight);
            return new Vector2(textWidth, textHeight);
        }

        public void Append(string value)
        {
            text.Append(value);
        }

        public void Clear()
        {
            text.Clear();
        }

        public override void Draw()
        {
            if (!Visible)
            {
                return;
            }

            Scene.DrawText(text, Font, DrawX, DrawY, Depth, Color, Scale);
        }
    }
}
