/*
 * Tests the PixelEngine UI layer alone and inside the running game. Elements are built on the game
 * thread and laid out by a PixUI update, and their layouts are compared with hand-worked numbers.
 * Touches and inputs go through Frame, which repeats the order PixGame.Update uses, so buttons,
 * menus and popup dialogs respond as they do in play. The pause-menu test drives the live game
 * through Player and Press; its finally block pops the menu if it is still open and resumes, so
 * the shared game is left running for later tests.
 */
using System.Collections.Generic;
using System.Linq;
using AdventureLib;
using Microsoft.Xna.Framework;
using PixelEngine;
using Xunit;

namespace Alone.Tests
{
    [Collection("Game")]
    public class UITests
    {
        private readonly GameHost host;

        public UITests(GameHost host)
        {
            this.host = host;
        }

        [Theory]
        [InlineData(EHorizontalAlignment.Left, EVerticalAlignment.Top, 5, 5, 40, 20)]
        [InlineData(EHorizontalAlignment.Center, EVerticalAlignment.Center, 80, 40, 40, 20)]
        [InlineData(EHorizontalAlignment.Right, EVerticalAlignment.Bottom, 155, 75, 40, 20)]
        [InlineData(EHorizontalAlignment.Stretch, EVerticalAlignment.Stretch, 5, 5, 190, 90)]
        public void AnElementSitsInItsAreaByItsAlignmentInsideItsPadding(EHorizontalAlignment horizontal, EVerticalAlignment vertical,
            float x, float y, float width, float height)
        {
            // In a 200 by 100 area with padding 5, the element's box is 190 by 90 from (5, 5).
            // Center gives x 5 + (190 - 40) / 2 = 80 and y 5 + (90 - 20) / 2 = 40. Right and
            // bottom give 5 + 190 - 40 = 155 and 5 + 90 - 20 = 75. Stretch takes the whole 190 by
            // 90.
            UILayout placed = host.OnGameThread(() =>
            {
                var element = new UIElement { Width = 40, Height = 20, HorizontalPadding = 5, VerticalPadding = 5, HorizontalAlignment = horizontal, VerticalAlignment = vertical };
                var dock = new Dock();
                dock.Children.Add(element);
                // Layout is worked out in the PixUI update, here with a zero time step.
                new PixUI(0, 0, 200, 100) { RootUIElement = dock }.Update(0);
                return element.ContentLayout;
            });

            Assert.Equal(new Vector2(x, y), placed.Offset);
            Assert.Equal(width, placed.Width);
            Assert.Equal(height, placed.Height);
        }

        [Fact]
        public void StacksLineUpTheirVisibleChildrenSpacedAndGiveTheRoomLeftToGreedyOrStretchingOnes()
        {
            host.OnGameThread(() =>
            {
                var first = new UIElement { Width = 50, Height = 10 };
                var greedy = new UIElement { Width = 70, Height = 10, Greedy = true };
                var last = new UIElement { Width = 30, Height = 10 };
                var row = new HorizontalStack { ChildSpacing = 10, HorizontalAlignment = EHorizontalAlignment.Stretch };
                // The hidden 500-wide child takes neither width nor spacing, as the offsets below
                // show.
                row.Children.AddRange(new[] { first, new UIElement { Width = 500, Visible = false }, greedy, last });

                var top = new UIElement { Width = 40, Height = 20 };
                var filler = new UIElement { Width = 40, VerticalAlignment = EVerticalAlignment.Stretch };
                var bottom = new UIElement { Width = 40, Height = 20 };
                var column = new VerticalStack { ChildSpacing = 5, HorizontalAlignment = EHorizontalAlignment.Right, VerticalAlignment = EVerticalAlignment.Stretch };
                column.Children.AddRange(new[] { top, filler, bottom });

                var halves = new[] { new UIElement(), new UIElement() };
                var even = new HorizontalStack { ChildSpacing = 10, ChildrenEqualSize = true, HorizontalAlignment = EHorizontalAlignment.Stretch };
                even.Children.AddRange(halves);

                // A dock gives each child the whole area; each then takes its own place in it.
                var dock = new Dock();
                dock.Children.AddRange(new UIElement[] { row, column, even });
                new PixUI(0, 0, 300, 100) { RootUIElement = dock }.Update(0);

                // 300 wide, 50 + 10 + 70 + 10 + 30 taken: the greedy child gets the other 130.
                Assert.Equal(new[] { 0f, 60f, 270f }, new[] { first, greedy, last }.Select(e => e.Layout.Offset.X));
                Assert.Equal(new[] { 50f, 200f, 30f }, new[] { first, greedy, last }.Select(e => e.Layout.Width));
                // The row is as high as its children (10), not the 100 of the dock, because only
                // its horizontal alignment stretches.
                Assert.Equal(10, row.ContentLayout.Height);

                // 100 high, 20 + 5 + 0 + 5 + 20 taken: the stretching child gets the other 50.
                Assert.Equal(new[] { 0f, 25f, 80f }, new[] { top, filler, bottom }.Select(e => e.Layout.Offset.Y));
                Assert.Equal(new[] { 20f, 50f, 20f }, new[] { top, filler, bottom }.Select(e => e.Layout.Height));
                // A right-aligned column 40 wide in a 300-wide dock sits at 300 - 40 = 260.
                Assert.Equal(new Vector2(260, 0), column.ContentLayout.Offset);

                // Equal shares split what the spacing leaves: 300 - 10 in two.
                Assert.Equal(new[] { 0f, 155f }, halves.Select(e => e.Layout.Offset.X));
                // Each half is 145 wide, and the second starts after the first plus the spacing:
                // 145 + 10 = 155.
                Assert.Equal(new[] { 145f, 145f }, halves.Select(e => e.Layout.Width));
            });
        }

        [Fact]
        public void ATextBlockAndANinePatchKeepTheSizesTheyAreGiven()
        {
            host.OnGameThread(() =>
            {
                float width, height, textWidth, textHeight;
                // SizeToText sizes an empty block as if it showed "x0", so its size must equal
                // that of a block really showing "x0" at the same font scale.
                new TextBlock { FontScale = 2, SizeToText = "x0" }.GetSize(out width, out height);
                new TextBlock("x0") { FontScale = 2 }.GetSize(out textWidth, out textHeight);
                Assert.Equal(new Vector2(textWidth, textHeight), new Vector2(width, height));

                // On a 24 by 24 image, the corner sizes of 4 and 6 texels are kept as given.
                var patch = new NinePatch(new PixImage { Width = 24, Height = 24 }, 4, 6, true);
                Assert.Equal(new[] { 4, 6 }, new[] { patch.CornerTexelWidth, patch.CornerTexelHeight });
            });
        }

        [Fact]
        public void AValueEditorsLeftArrowWrapsFromTheMinimumToTheTopOfTheRange()
        {
            float value = host.OnGameThread(() =>
            {
                // From its starting value, one frame with the left arrow pressed must wrap to the
                // top of the range, 0.99, rather than stop at the minimum.
                var editor = new LeftRightValueEditor("Volume") { WrapAround = true };
                ((TouchButton)editor.Children[0]).SetPressed(true);
                // The pressed arrow is read during this single one-sixtieth-of-a-second update.
                editor.Update(1 / 60f);
                return editor.Value;
            });

            // The 3 is the number of decimal places compared.
            Assert.Equal(0.99, value, 3);
        }

        [Fact]
        public void AMenuKeepsItsSelectionOnATapBesideItsItemsAndWhenNoItemIsVisible()
        {
            host.OnGameThread(() =>
            {
                var items = new[] { new UIElement { Width = 40, Height = 20 }, new UIElement { Width = 40, Height = 20 } };
                // CountingMenu fails the test if the selection keeps changing, so a menu searching
                // forever for a visible item can't hang the run.
                var menu = new CountingMenu { ChildSpacing = 10 };
                menu.Children.AddRange(items);
                new PixUI(0, 0, 200, 100) { RootUIElement = menu }.Update(0);
                // The selection is set before the tap and the inputs, so the checks can see it
                // left unchanged.
                menu.SelectIndex(1);

                // Between the two items.
                menu.HandleMouseLeftButtonPressed(new MouseClickEventArgs(new Vector2(20, 25)));
                // Two 20-high items with 10 spacing leave y 20 to 30 empty, so a tap at y 25 hits
                // neither item and index 1 stays selected.
                Assert.Equal(1, menu.SelectedIndex);

                foreach (UIElement item in items)
                    item.Visible = false;
                // With every item hidden, neither Next nor Previous has anywhere to land, and the
                // selection must stay where it was.
                foreach (string input in new[] { "MenuNext", "MenuPrevious" })
                {
                    // The press is added before the manager's update, so it counts in the frame
                    // that HandleInput then reads.
                    PixGame.InputManager.AddPressed(input);
                    PixGame.InputManager.Update(1 / 60f);
                    menu.HandleInput(PixGame.InputManager);
                }
                Assert.Equal(1, menu.SelectedIndex);
            });
        }

        [Fact]
        public void ATouchPressesOnlyTheButtonUnderItAndItsReleaseClicksThatButtonsInput()
        {
            host.OnGameThread(() =>
            {
                var left = new TouchButton("UITestLeft") { Width = 50, Height = 30 };
                var right = new TouchButton("UITestRight") { Width = 50, Height = 30 };
                var row = new HorizontalStack();
                row.Children.AddRange(new UIElement[] { left, right });
                var ui = new PixUI(0, 0, 200, 100) { RootUIElement = row };
                PixInputManager input = PixGame.InputManager;
                // The first frame has no touch; its UI update lays out the buttons, so the touches
                // below land on placed buttons.
                Frame(ui);

                // x 75 lies past the 50-wide left button, on the right one.
                Frame(ui, Touch(901, EPixTouchState.Pressed, 75, 15));
                Assert.True(input.IsDown("UITestRight"));
                Assert.False(input.IsDown("UITestLeft"));
                // Releasing the same touch ID over the same button is what produces the click.
                Frame(ui, Touch(901, EPixTouchState.Released, 75, 15));
                Assert.True(input.WasClicked("UITestRight"));
                Assert.False(input.WasClicked("UITestLeft"));

                // Beside the buttons nothing is pressed, and sliding onto one from there presses nothing.
                Frame(ui, Touch(902, EPixTouchState.Pressed, 150, 15));
                // The same ID 902 makes this a move of one finger; because the touch began off
                // every button, sliding onto the left one presses nothing.
                Frame(ui, Touch(902, EPixTouchState.Moved, 25, 15));
                Assert.False(input.IsDown("UITestLeft") || input.IsDown("UITestRight"));
                Frame(ui, Touch(902, EPixTouchState.Released, 25, 15));
                Assert.False(input.WasClicked("UITestLeft") || input.WasClicked("UITestRight"));
            });
        }

        [Fact]
        public void APopupDialogsButtonsRunTheirActionsAndTheClosingOneClosesIt()
        {
            host.OnGameThread(() =>
            {
                // The popup state gets its own full-screen UI. It is started here and stopped in
                // the finally block.
                var ui = new PixUI(0, 0, PixGame.Instance.ScreenWidth, PixGame.Instance.ScreenHeight);
                var state = new PopupGameState { UserInterface = ui };
                state.Start();
                try
                {
                    int again = 0, done = 0;
                    Frame(ui);
                    // The press that opens the dialog must not answer an input that waits for its release.
                    PixGame.InputManager.AddPressed("UITestDone");
                    // The Done button's WaitForRelease makes it ignore the UITestDone press
                    // already held when the dialog opens, which the check after the next frame
                    // confirms.
                    state.ShowPopup("Test",
                        new DialogInput { Text = "Again", ButtonName = "UITestAgain", Action = () => again++ },
                        new DialogInput { Text = "Done", ButtonName = "UITestDone", Action = () => done++, CloseOnInput = true, WaitForRelease = true });
                    Frame(ui);
                    Assert.Equal(0, done);
                    // FindAll returns the buttons in tree order: Again first, then Done, which the
                    // counters below bear out.
                    DialogButton[] buttons = FindAll<DialogButton>(ui.RootUIElement).ToArray();

                    Frame(ui, Touch(903, EPixTouchState.Pressed, Centre(buttons[0])));
                    Frame(ui, Touch(903, EPixTouchState.Released, Centre(buttons[0])));
                    Assert.Equal(1, again);
                    // Again has no CloseOnInput, so its dialog stays open after it runs.
                    Assert.Equal(1, state.PopupCount);

                    Frame(ui, Touch(904, EPixTouchState.Pressed, Centre(buttons[1])));
                    // Done waits for release, so pressing it alone runs nothing.
                    Assert.Equal(0, done);
                    Frame(ui, Touch(904, EPixTouchState.Released, Centre(buttons[1])));
                    Assert.Equal(1, done);
                    Assert.Equal(0, state.PopupCount);
                    // Closing the last popup leaves no element holding the UI's input.
                    Assert.Null(ui.ActiveInputUIElement);
                }
                finally
                {
                    // Stop runs even when an assertion fails, so the popup state doesn't outlast
                    // the test.
                    state.Stop();
                }
            });
        }

        [Fact]
        public void APopupStateShowsTheSecondaryElementLastGiven()
        {
            host.OnGameThread(() =>
            {
                var state = new SecondaryPopupState { UserInterface = new PixUI(0, 0, 100, 100) };
                var second = new UIElement();
                state.Show(new UIElement());
                state.Show(second);
                // A second Show replaces the first element rather than adding to it.
                Assert.Same(second, state.SecondaryElement);
            });
        }

        [Fact]
        public void ThePauseMenuOpensOverTheGameAndIsDrivenByTheMenuInputs()
        {
            var player = new Player(host);
            player.NewGame();
            try
            {
                player.Tap("ShowPauseMenu");
                host.WaitUntil(() => PixGame.Instance.CurrentGameStateName == "PauseMenu", 5);
                // The pause state's element is a Dock whose first child is the menu; that menu's
                // index is what the loop below watches.
                var pause = (PauseMenuState)host.OnGameThread(() => PixGame.Instance.CurrentGameState);
                var menu = host.OnGameThread(() => (GameMenu)((Dock)pause.Element).Children[0]);
                Assert.True(host.OnGameThread(() => PixGame.Instance.Paused));
                // The full Google Play version: no purchase item; rating, more games and exit allowed.
                Assert.Equal(new[] { "Continue", "Start Over", "How To Play", "Rate Game", "More Games", "About", "Exit Game" },
                    host.OnGameThread(() => menu.Children.Where(c => c.Visible).Select(c => ((GameMenuButton)c).MenuItem.Name).ToArray()));

                // Moves wrap at both ends and step over the hidden purchase item (index 3).
                foreach (var (input, index) in new[] { ("MenuPrevious", 7), ("MenuNext", 0), ("MenuNext", 1), ("MenuNext", 2), ("MenuNext", 4), ("MenuPrevious", 2) })
                {
                    // A press is only read on a later game frame, so each step waits for the
                    // expected index. With eight items (0 to 7), Previous from 0 wraps to 7 and
                    // Next from 7 wraps to 0.
                    Press(input);
                    host.WaitUntil(() => menu.SelectedIndex == index, 5);
                }

                // After the loop the selection is index 2, How To Play, which opens one popup;
                // ContinueOrBack then closes it.
                Press("MenuSelect");
                host.WaitUntil(() => pause.PopupCount == 1, 5);
                player.Tap("ContinueOrBack");
                Assert.Equal(0, host.OnGameThread(() => pause.PopupCount));

                // MenuBack leaves the pause menu and the game must be unpaused as well as back
                // InGame.
                Press("MenuBack");
                host.WaitUntil(() => PixGame.Instance.CurrentGameStateName == "InGame" && !PixGame.Instance.Paused, 5);

                // Start Over, "Yes, Restart": a new day, and the next menu opens without the question.
                player.Tap("ShowPauseMenu");
                host.WaitUntil(() => PixGame.Instance.CurrentGameStateName == "PauseMenu", 5);
                Press("MenuNext");
                // Index 1 is Start Over.
                host.WaitUntil(() => menu.SelectedIndex == 1, 5);
                Press("MenuSelect");
                host.WaitUntil(() => pause.PopupCount == 1, 5);
                // In the Start Over question the confirming button is named PurchaseGame; the
                // finger stays on it until the game is back InGame.
                player.Hold("PurchaseGame", () => PixGame.Instance.CurrentGameStateName == "InGame", 5);
                player.Tap("ShowPauseMenu");
                host.WaitUntil(() => PixGame.Instance.CurrentGameStateName == "PauseMenu", 5);
                // After the restart the menu opens with no popup left over.
                Assert.Equal(0, host.OnGameThread(() => pause.PopupCount));
                Press("MenuBack");
                host.WaitUntil(() => PixGame.Instance.CurrentGameStateName == "InGame", 5);
            }
            finally
            {
                host.OnGameThread(() =>
                {
                    // The menu is popped only if it is still showing, but ResumeGame always runs,
                    // so a failure partway still leaves the game unpaused.
                    if (PixGame.Instance.CurrentGameStateName == "PauseMenu")
                        PixGame.Instance.PopGameState();
                    PixGame.Instance.ResumeGame();
                });
            }
        }

        /// <summary>
        /// What a TouchButton does when touched: the game sees the input on its next frame.
        /// </summary>
        private void Press(string input)
        {
            // This only queues the input; callers must wait for a frame before checking its
            // effect.
            host.OnGameThread(() => PixGame.InputManager.AddPressed(input));
        }

        /// <summary>
        /// One frame of input as PixGame.Update runs it for a UI: the input manager's update, the
        /// touch screen's reports, then the UI's update, where the input element reads the inputs.
        /// </summary>
        private static void Frame(PixUI ui, params PixTouch[] touches)
        {
            // The input manager updates first, so the touches and the UI update that follow count
            // in the new frame.
            PixGame.InputManager.Update(1 / 60f);
            foreach (PixTouch touch in touches)
                PixGame.InputManager.HandleTouch(ui, touch);
            ui.Update(1 / 60f);
        }

        private static PixTouch Touch(int touchID, EPixTouchState state, float x, float y)
        {
            return Touch(touchID, state, new Vector2(x, y));
        }

        private static PixTouch Touch(int touchID, EPixTouchState state, Vector2 position)
        {
            return new PixTouch { TouchID = touchID, TouchState = state, Position = position };
        }

        private static Vector2 Centre(UIElement element)
        {
            // Offset plus half the size: a 40 by 20 element at (80, 40) gives (100, 50).
            return element.ContentLayout.Offset + new Vector2(element.ContentLayout.Width, element.ContentLayout.Height) / 2;
        }

        private class CountingMenu : UIMenu
        {
            private int changes;

            // A menu that steps on forever fails the test instead of hanging it.
            public override void SelectionChanged(int oldIndex, int newIndex, bool userInitiated)
            {
                // Every change counts, whether the user made it or not; the hundredth fails the
                // test.
                Assert.True(++changes < 100, "The menu never stopped stepping.");
            }
        }

        private class SecondaryPopupState : PopupGameState
        {
            public void Show(UIElement element)
            {
                // SecondaryElement is set through this subclass, so the test can set it directly.
                SecondaryElement = element;
            }
        }

        private static IEnumerable<T> FindAll<T>(UIElement element) where T : UIElement
        {
            // A match is returned without searching its children, so matches nested inside a found
            // element are not listed.
            if (element is T found)
                return new[] { found };
            // The search descends only into list elements and into wrappers that have a child; any
            // other element ends the search there.
            var children = element is ListUIElement list ? list.Children
                : element is UIElementWrapper wrapper && wrapper.Child != null ? new List<UIElement> { wrapper.Child }
                : new List<UIElement>();
            return children.SelectMany(FindAll<T>);
        }
    }
}
