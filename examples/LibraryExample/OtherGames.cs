using System.Collections.Generic;
using AdventureLib;
using PixelEngine;

namespace LibraryExample
{
    /// <summary>
    /// The other-games screen with a Back button: the phone's touch screen has no MenuBack of its
    /// own.
    /// </summary>
    public class OtherGames : OtherGamesState
    {
        public OtherGames(List<GameDisplay> games) : base(games)
        {
            Element = new Dock()
            {
                HorizontalAlignment = EHorizontalAlignment.Stretch,
                VerticalAlignment = EVerticalAlignment.Stretch,
                Children = new List<UIElement>()
                {
                    Element,
                    new TextTouchButton("MenuBack", "Back") { HorizontalAlignment = EHorizontalAlignment.Right, VerticalAlignment = EVerticalAlignment.Bottom }
                }
            };
        }
    }
}
