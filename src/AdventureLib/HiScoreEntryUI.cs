/*
 * A screen for entering three initials after a high score. Start shows the first letter of the
 * last saved initials and blanks the other two slots. MenuDown and MenuUp step the current letter
 * through A to Z with wrap-around, and ArcadeButton1 moves on to the next slot, seeding it from
 * the saved initials. After the third slot the initials are saved under "ArcadeInitials" and
 * FinishAction runs, so FinishAction must be set.
 */
using System;
using Microsoft.Xna.Framework;
using PixelEngine;

namespace AdventureLib
{
    public class HiScoreEntryUI : VerticalStack
    {
        private ArcadeTextBlock[] initialBlocks;
        private int letterIndex;
        /// <summary>
        /// The default value, used unless the constructor's save-state lookup replaces it.
        /// </summary>
        private string lastInitials = "AAA";
        public Action FinishAction { get; set; }
        /// <summary>
        /// Built from the first character of each of the three slots.
        /// </summary>
        public string Initials { get {
                string initials = "";
                for (int i = 0; i < 3; i++)
                {
                    initials += initialBlocks[i].Text[0];
                }
                return initials;
            } }

        public HiScoreEntryUI()
        {
            Children.Add(new ArcadeTextBlock("\n\nNew Hi Score!") { HorizontalAlignment = EHorizontalAlignment.Center });
            Children.Add(new ArcadeTextBlock("\n\nPlease enter") { HorizontalAlignment = EHorizontalAlignment.Center });
            Children.Add(new ArcadeTextBlock("\nyour initials") { HorizontalAlignment = EHorizontalAlignment.Center });
            HorizontalStack stack = new HorizontalStack() { HorizontalAlignment = EHorizontalAlignment.Center, VerticalPadding = ArcadeGameState.ArcadePixelScale * 10 };
            Children.Add(stack);
            initialBlocks = new ArcadeTextBlock[3];
            for (int i = 0; i < 3; i++)
            {
                initialBlocks[i] = new ArcadeTextBlock(" ");
                initialBlocks[i].HorizontalPadding = ArcadeGameState.ArcadePixelScale * 3;
                stack.Children.Add(initialBlocks[i]);
            }
            PixSaveState.TryGetString("ArcadeInitials", ref lastInitials);
        }

        public void Start()
        {
            for (int i = 0; i < 3; i++)
            {
                initialBlocks[i].Text = (i == 0) ? lastInitials[0].ToString() : " ";
            }
            letterIndex = 0;
        }

        public override void HandleInput(PixInputManager inputManager)
        {
            base.HandleInput(inputManager);
            if (inputManager.WasClicked("ArcadeButton1"))
            {
                PixGame.Instance.PlaySound("DefaultItem");
                letterIndex++;
                if (letterIndex == 3)
                {
                    lastInitials = Initials;
                    PixSaveState.SetString("ArcadeInitials", lastInitials);
                    FinishAction();
                }
                else
                {
                    // Seeds the new slot from the saved initials; for example, with "JKL" saved,
                    // confirming the first slot shows K in the second.
                    initialBlocks[letterIndex].Text = lastInitials[letterIndex].ToString();
                }
            }
            else if (inputManager.WasClicked("MenuDown"))
            {
                char c = initialBlocks[letterIndex].Text[0];
                // MenuDown moves forward through the alphabet, so 'Z' wraps to 'A'.
                c++;
                if (c > 'Z') c = 'A';
                initialBlocks[letterIndex].Text = c.ToString();
                PixGame.Instance.PlaySound("DefaultItem");
            }
            else if (inputManager.WasClicked("MenuUp"))
            {
                char c = initialBlocks[letterIndex].Text[0];
                // MenuUp moves backward, so 'A' wraps to 'Z'.
                c--;
                if (c < 'A') c = 'Z';
                initialBlocks[letterIndex].Text = c.ToString();
                PixGame.Instance.PlaySound("DefaultItem");
            }
        }
    }
}
