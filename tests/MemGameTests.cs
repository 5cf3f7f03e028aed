/*
 * Drives the memory game window from xUnit by calling its click handler with synthetic mouse
 * events at pixels computed from tile coordinates, by clicking menu items, and by answering modal
 * dialogs from a timer. GameTests shows one form per test and follows its state from
 * PICK_FIRST_TILE through PICK_SECOND_TILE and LOOK_AT_PICKS to GAME_OVER, and also covers
 * restarting, resizing, scrolling and the about box. RuleTests checks TileLayout and whichTile
 * directly. The helpers read a tile's colour straight from the layout's tileStatus, so a test can
 * find a matching pair before uncovering anything.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// the forms share one display, so the tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    // ------------- helpers ---------------------

    static MemGameMainForm startGame()
    {
        MemGameMainForm form = new MemGameMainForm();

        form.Show();

        return form;
    }

    /// <summary>
    /// Lists the board row by row: index i maps to column i % width and row i / width, so on a
    /// 7-wide board index 9 is (2, 1).
    /// </summary>
    static Point[] tiles(MemGameMainForm.TileLayout layout)
    {
        return Enumerable.Range(0, layout.numXTiles() * layout.numYTiles())
            .Select(i => new Point(i % layout.numXTiles(), i / layout.numXTiles())).ToArray();
    }

    // the tile's colour whether covered or not
    internal static unsafe int colourOf(MemGameMainForm.TileLayout layout, Point tile)
    {
        // tileLoc gives the tile's index into tileStatus, and masking off bit 12 makes a covered
        // tile and an uncovered tile of the same colour compare equal.
        return layout.tileStatus[layout.tileLoc(ref tile)] & ~(1 << 12);
    }

    // a click at a pixel of the window, as the mouse gives it
    static void clickAt(MemGameMainForm form, int x, int y)
    {
        // Calls the handler directly with a single left click, so no real mouse input or message
        // loop is involved.
        form.clickMe(form, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
    }

    static void clickTile(MemGameMainForm form, Point tile)
    {
        // The board starts at (10, 40) with a 60-pixel pitch and 50-pixel tiles, as the whichTile
        // test shows, so 35 and 65 aim at a tile's middle. Adding AutoScrollPosition, which is
        // negative when scrolled, turns board coordinates into window coordinates. Tile (2, 1)
        // unscrolled gives (155, 125).
        clickAt(form, 35 + tile.X * 60 + form.AutoScrollPosition.X, 65 + tile.Y * 60 + form.AutoScrollPosition.Y);
    }

    static void playPair(MemGameMainForm form, Point a, Point b)
    {
        clickTile(form, a);

        clickTile(form, b);

        // The third click lands above the board, at y 5, and ends the look-at-picks phase, which
        // either clears or re-covers the pair.
        clickAt(form, 300, 5);
    }

    static Point partnerOf(MemGameMainForm.TileLayout layout, Point a)
    {
        // Takes the first other uncleared tile of the same colour. First throws if none is left.
        return tiles(layout).First(t => t != a && !layout.isCleared(ref t) && colourOf(layout, t) == colourOf(layout, a));
    }

    // while the dialog titled title is shown, act on it
    static void answerDialog(string title, Action<Form> act)
    {
        // A Windows Forms timer ticks on the UI thread and keeps running while a modal dialog
        // pumps its own messages, so it can find and work the dialog. It must be started before
        // the call that opens the dialog.
        Timer timer = new Timer();

        timer.Interval = 100;

        timer.Tick += (pSender, pArgs) =>
        {
            Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == title);

            if (dialog != null)
            {
                // Stopping first makes act run once, even if the dialog is still open on a later
                // tick.
                timer.Stop();

                act(dialog);
            }
        };

        timer.Start();
    }

    static void changeGame(MemGameMainForm form, int numXT, int numYT, string button)
    {
        answerDialog("Change Game", dialog =>
        {
            // The first NumericUpDown in control order is taken as the width and the second as the
            // height.
            NumericUpDown[] sizes = dialog.Controls.OfType<NumericUpDown>().ToArray();

            sizes[0].Value = numXT;

            sizes[1].Value = numYT;

            dialog.Controls.OfType<Button>().First(b => b.Text == button).PerformClick();
        });

        // The second item of the first menu opens the Change Game dialog. The tests assert right
        // after changeGame, so they rely on this call not returning until the dialog closes.
        form.Menu.MenuItems[0].MenuItems[1].PerformClick();
    }

    // ------------- the game ---------------------

    [Fact]
    public void startShowsCoveredSevenBySixBoard()
    {
        using (MemGameMainForm form = startGame())
        {
            // The default board is 7 by 6, which gives 42 tiles.
            Assert.Equal(7, form.layout.numXTiles());

            Assert.Equal(6, form.layout.numYTiles());

            Assert.All(tiles(form.layout), t => Assert.True(form.layout.isCovered(ref t)));

            Assert.Equal(MemGameMainForm.GameState.PICK_FIRST_TILE, form.gameState);

            Assert.Equal("Pick a tile", form.mainLabel.Text);
        }
    }

    [Fact]
    public void turnClearsMatchCoversMismatchAndIgnoresOtherClicks()
    {
        using (MemGameMainForm form = startGame())
        {
            MemGameMainForm.TileLayout layout = form.layout;

            Point a = new Point(0, 0);

            // The partner can be found before any click because colourOf also reads covered tiles.
            Point b = partnerOf(layout, a);

            clickTile(form, a);

            Assert.Equal(MemGameMainForm.GameState.PICK_SECOND_TILE, form.gameState);

            Assert.False(layout.isCovered(ref a));

            clickTile(form, b);

            Assert.Equal(MemGameMainForm.GameState.LOOK_AT_PICKS, form.gameState);

            // In LOOK_AT_PICKS the label must be wide enough to show its whole text.
            Assert.True(form.mainLabel.Width >= form.mainLabel.PreferredWidth);

            clickAt(form, 300, 5);

            Assert.True(layout.isCleared(ref a) && layout.isCleared(ref b));

            // A matched pair leaves 42 - 2 = 40 tiles.
            Assert.Equal(40, layout.numNotCleared);

            Assert.Equal(MemGameMainForm.GameState.PICK_FIRST_TILE, form.gameState);

            Point c = tiles(layout).First(t => !layout.isCleared(ref t));

            // Picking a different colour guarantees a mismatch, so both tiles are covered again
            // and the count stays at 40.
            Point d = tiles(layout).First(t => !layout.isCleared(ref t) && colourOf(layout, t) != colourOf(layout, c));

            playPair(form, c, d);

            Assert.True(layout.isCovered(ref c) && layout.isCovered(ref d));

            Assert.Equal(40, layout.numNotCleared);

            // a separator, then a cleared tile
            clickAt(form, 65, 65);

            clickTile(form, a);

            // Neither click changes the state, and no tile is left uncovered.
            Assert.Equal(MemGameMainForm.GameState.PICK_FIRST_TILE, form.gameState);

            Assert.All(tiles(layout), t => Assert.True(layout.isCleared(ref t) || layout.isCovered(ref t)));
        }
    }

    [Fact]
    public void lastPairEndsGameAndPlayAgainStartsNewOne()
    {
        using (MemGameMainForm form = startGame())
        {
            MemGameMainForm.TileLayout layout = form.layout;

            // Each pass clears the first uncleared tile and its partner, so a 7 by 6 board takes
            // 21 passes.
            while (!layout.allCleared())
            {
                Point a = tiles(layout).First(t => !layout.isCleared(ref t));

                playPair(form, a, partnerOf(layout, a));
            }

            Assert.Equal(MemGameMainForm.GameState.GAME_OVER, form.gameState);

            // At game over the form adds the play-again and exit buttons. Play again removes them
            // and deals 42 fresh tiles.
            Assert.Contains(form.playAgainButton, form.Controls.Cast<Control>());

            Assert.Contains(form.exitButton, form.Controls.Cast<Control>());

            form.playAgainButton.PerformClick();

            Assert.Equal(MemGameMainForm.GameState.PICK_FIRST_TILE, form.gameState);

            Assert.Equal(42, form.layout.numNotCleared);

            Assert.DoesNotContain(form.playAgainButton, form.Controls.Cast<Control>());

            Assert.DoesNotContain(form.exitButton, form.Controls.Cast<Control>());
        }
    }

    [Fact]
    public void restartMenuDealsNewLayoutOfSameSize()
    {
        using (MemGameMainForm form = startGame())
        {
            MemGameMainForm.TileLayout before = form.layout;

            // Uncovering a tile first shows that a restart covers everything again.
            clickTile(form, new Point(0, 0));

            // The first item of the first menu restarts with the current size.
            form.Menu.MenuItems[0].MenuItems[0].PerformClick();

            Assert.NotSame(before, form.layout);

            Assert.Equal(7, form.layout.numXTiles());

            Assert.Equal(6, form.layout.numYTiles());

            Assert.All(tiles(form.layout), t => Assert.True(form.layout.isCovered(ref t)));

            Assert.Equal(MemGameMainForm.GameState.PICK_FIRST_TILE, form.gameState);
        }
    }

    [Fact]
    public void changeGameRestartTakesNewSizeAndCancelKeepsOld()
    {
        using (MemGameMainForm form = startGame())
        {
            // A 3 by 3 board has 9 cells, so only 8 are dealt and cell (2, 2) starts cleared.
            changeGame(form, 3, 3, "Restart");

            MemGameMainForm.TileLayout layout = form.layout;

            Assert.Equal(3, layout.numXTiles());

            Assert.Equal(3, layout.numYTiles());

            // an odd board leaves its last tile empty
            Point last = new Point(2, 2);

            Assert.True(layout.isCleared(ref last));

            Assert.Equal(8, layout.numNotCleared);

            changeGame(form, 4, 4, "Cancel");

            // Cancel keeps the very same layout object.
            Assert.Same(layout, form.layout);
        }
    }

    [Fact]
    public void bigBoardIsCappedToScreenAndScrolledClickPicksTileUnderIt()
    {
        using (MemGameMainForm form = startGame())
        {
            // A 30 by 20 board is far wider than 1800 pixels, so the client size is limited to the
            // screen less 100 pixels on each axis, and the form scrolls.
            form.restartGame(30, 20);

            Size screen = Screen.FromControl(form).Bounds.Size;

            Assert.True(form.ClientSize.Width <= screen.Width - 100 && form.ClientSize.Height <= screen.Height - 100);

            form.AutoScrollPosition = new Point(600, 700);

            // Windows Forms takes positive values but reads AutoScrollPosition back as negative
            // offsets.
            Assert.True(form.AutoScrollPosition.X < 0 && form.AutoScrollPosition.Y < 0);

            Point tile = new Point(15, 15);

            clickTile(form, tile);

            // The scrolled click still picks tile (15, 15), because clickTile adds the negative
            // offsets.
            Assert.Equal(tile, form.firstTile);

            Assert.False(form.layout.isCovered(ref tile));
        }
    }

    [Fact]
    public void aboutShowsBoxAndOkClosesIt()
    {
        using (MemGameMainForm form = startGame())
        {
            bool named = false;

            answerDialog("About Memory Game", box =>
            {
                // The callback runs during the modal dialog, so named is set before the menu click
                // returns.
                named = box.Controls.OfType<Label>().Any(l => l.Text.Contains("Memory Game"));

                ((Button)box.AcceptButton).PerformClick();
            });

            form.Menu.MenuItems[1].MenuItems[0].PerformClick();

            Assert.True(named);

            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Text == "About Memory Game");
        }
    }
}

/// <summary>
/// Checks TileLayout and whichTile without showing a window.
/// </summary>
public class RuleTests
{
    [Fact]
    public void layoutDealsEachColourInPairs()
    {
        // 50 pairs: the eight colours wrap around
        MemGameMainForm.TileLayout layout = new MemGameMainForm.TileLayout(10, 10);

        Assert.Equal(100, layout.numNotCleared);

        // Colour values index this array. The first assertion confines them to 2 through 9, and
        // the second requires each count to be even.
        int[] counts = new int[10];

        for (int x = 0; x < 10; x++)
        {
            for (int y = 0; y < 10; y++)
            {
                Point t = new Point(x, y);

                Assert.True(layout.isCovered(ref t));

                counts[GameTests.colourOf(layout, t)]++;
            }
        }

        Assert.Equal(0, counts[0] + counts[1]);

        Assert.All(counts, n => Assert.Equal(0, n % 2));
    }

    [Fact]
    public void clearCountsTileOnce()
    {
        MemGameMainForm.TileLayout layout = new MemGameMainForm.TileLayout(2, 2);

        Point t = new Point(1, 0);

        // Clearing the same tile twice lowers the count only once, from 4 to 3.
        layout.clear(ref t);

        layout.clear(ref t);

        Assert.Equal(3, layout.numNotCleared);

        Assert.False(layout.allCleared());
    }

    [Fact]
    public void whichTileRejectsSeparatorsAndPointsOffBoard()
    {
        using (MemGameMainForm form = new MemGameMainForm())
        {
            Point tile = default(Point);

            Func<int, int, bool> hit = (x, y) =>
            {
                Point click = new Point(x, y);

                return form.whichTile(ref click, ref tile);
            };

            // The last pixel inside tile (6, 5) is at (419, 389), and tile receives the hit
            // through the ref.
            Assert.True(hit(10 + 6 * 60 + 49, 40 + 5 * 60 + 49));

            Assert.Equal(new Point(6, 5), tile);

            // x 60 is the first pixel of the separator between columns 0 and 1.
            Assert.False(hit(10 + 50, 60));

            // y 95 falls in the separator below row 0.
            Assert.False(hit(20, 40 + 55));

            // x 5 lies in the left margin, and y 35 on the next check lies above the board.
            Assert.False(hit(5, 60));

            Assert.False(hit(20, 35));

            // Column 7 and row 6 on the next check are one past the default 7 by 6 board.
            Assert.False(hit(10 + 7 * 60 + 10, 60));

            Assert.False(hit(20, 40 + 6 * 60 + 10));
        }
    }
}
