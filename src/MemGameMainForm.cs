using System;
using System.Drawing;
using System.Windows.Forms;

public partial class MemGameMainForm : Form
{
    public enum GameState
    {
        PICK_FIRST_TILE = 0,
        PICK_SECOND_TILE,
        LOOK_AT_PICKS,
        GAME_OVER
    }






    public TileLayout layout;

    public SolidBrush[] brush;

    // upper left respective to the displayed window
    public Point upperLeftOfUpperLeftTile;

    // x -> width, y-> height
    public Size tileSize;

    public int xTileSep;

    public int yTileSep;

    // note: pick a tile by setting this point
    public Point firstTile;

    public Point secondTile;

    public GameState gameState;

    // this label displays message for users to know what to do
    public Label mainLabel;

    public Button playAgainButton;

    public Button exitButton;



    public MemGameMainForm()
    {
        MainMenu mainMenu = new MainMenu();

        MenuItem gameMenu = mainMenu.MenuItems.Add("&Game");

        gameMenu.MenuItems.Add("&Restart", new EventHandler(actRestartGameMenuItem));

        gameMenu.MenuItems.Add("&Change Game...", new EventHandler(actChangeGameMenuItem));

        gameMenu.MenuItems.Add("E&xit", new EventHandler(actExit));

        MenuItem helpMenu = mainMenu.MenuItems.Add("&Help");

        helpMenu.MenuItems.Add("&About...", new EventHandler(actAboutMenuItem));

        Text = "Memory Game";

        // cleared tiles and the restart erase use brush[0], so the background matches it
        BackColor = Color.Pink;

        // the menu sits above the client area, so the label and the board stay clear of it
        Menu = mainMenu;

        setupGraphics();

        // long state texts stay readable
        mainLabel.AutoSize = true;

        Paint += new PaintEventHandler(paintForm);

        MouseDown += new MouseEventHandler(clickMe);
    }

    // ---------------------- callback functions ------------------------

    private void actAboutMenuItem(Object pSender, EventArgs pArgs)
    {
        new AboutBox().ShowDialog();
    }

    private void actRestartGameMenuItem(Object pSender, EventArgs pArgs)
    {
        restartGameSameDimensions();
    }

    private void actChangeGameMenuItem(Object pSender, EventArgs pArgs)
    {
        ChangeGame newDim = new ChangeGame(layout.numXTiles(), layout.numYTiles());

        newDim.ShowDialog();

        if (!newDim.canceled())
        {
            restartGame(newDim.numXTiles(), newDim.numYTiles());
        }
    }



    private void actExit(Object pSender, EventArgs pArgs)
    {
        Application.Exit();
    }


    private void playAgainClicked(Object pSender, EventArgs pArgs)
    {
        restartGameSameDimensions();
    }

    // --------------------- support methods -----------------------
    public void setGameState(GameState newState)
        // // change label too
    {
        gameState = newState;

        labelForState();
    }

    public void labelForState()
    {
        if (gameState == GameState.PICK_FIRST_TILE)
        {
            mainLabel.Text = "Pick a tile";
        }
        else if (gameState == GameState.PICK_SECOND_TILE)
        {
            mainLabel.Text = "Pick a second tile";
        }
        else if (gameState == GameState.LOOK_AT_PICKS)
        {
            mainLabel.Text = "Click anywhere to go on";
        }
        else
        {
            mainLabel.Text = "Game over: play again?";
        }
    }


    public void startOrRestart(int numXT, int numYT)
        // determine a good dimension for form, setup a new game
    {
        int w;

        int h;

        bool firstTime = true;

        if (layout != null)
        {
            // game is in progress, test for same dimensions

            if (numXT == layout.numXTiles())
            {
                w = 0;
            }
            else
            {
                w = 1;
            }


            if (numYT == layout.numYTiles())
            {
                h = 0;
            }
            else
            {
                h = 1;
            }


            // Only when both dimensions are unchanged is the window sizing skipped; any change
            // resizes the scroll area and the form.
            if (h == 0 && w == 0)
            {
                firstTime = false;
            }
            else
            {
                firstTime = true;
            }

            // Releases the old tile buffer before a new layout replaces it.
            layout.__dtor();
        }


        layout = new TileLayout(numXT, numYT);

        if (firstTime)
        {
            // setup scrollbars

            Size scrollMinSize;

            // Scroll size covers every tile plus its trailing separator. E.g. 7x6 tiles: 10+7*60 =
            // 430 wide, 40+6*60 = 400 high.
            scrollMinSize = new Size(upperLeftOfUpperLeftTile.X +
                                     layout.numXTiles() *
                                      (tileSize.Width + xTileSep),
                                     upperLeftOfUpperLeftTile.Y +
                                     layout.numYTiles() *
                                      (tileSize.Height + yTileSep));

            // Keeps the width at least 600 so the label and end-of-game buttons fit.
            if (scrollMinSize.Width < 600)
            {
                // house button
                scrollMinSize.Width = 600;
            }

            AutoScroll = true;

            // -1 to keep from scrolling extra to right or below
            AutoScrollMinSize = new Size(scrollMinSize.Width - 1,
                                          scrollMinSize.Height - 1);
            // now set size of form ...

            Rectangle bounds = Screen.FromControl(this).Bounds;


            Size screenSize = bounds.Size; // size of visible screen

            // give 50 pixels in each direction
            Size maxFormSize = screenSize;

            // Leaves 50 pixels on each side of the screen; larger boards are reached by scrolling.
            maxFormSize.Width = maxFormSize.Width - 100;

            maxFormSize.Height = maxFormSize.Height - 100;

            if (scrollMinSize.Width > maxFormSize.Width)
            {
                scrollMinSize.Width = maxFormSize.Width;
            }

            if (scrollMinSize.Height > maxFormSize.Height)
            {
                scrollMinSize.Height = maxFormSize.Height;
            }

            // setup the client size of the form
            ClientSize = scrollMinSize;
        }




        // Also updates the label for the new game.
        setGameState(GameState.PICK_FIRST_TILE);
    }

    public void restartGame(int numXT, int numYT)
    {
        Graphics g = null;

        PaintEventArgs paintEvent = null;

        // The buttons are only in Controls after a game ended, so they are removed only then.
        if (gameState == GameState.GAME_OVER)
        {
            // remove the 2 buttons
            Controls.Remove(playAgainButton);

            Controls.Remove(exitButton);
        }

        startOrRestart(numXT, numYT);

        g = CreateGraphics();

        Rectangle r = ClientRectangle;

        // Erases the whole client area with the background brush before tiles are redrawn over it.
        g.FillRectangle(brush[0], r);

        paintEvent = new PaintEventArgs(g, ClientRectangle);

        OnPaint(paintEvent);

        g.Dispose();
    }
    public void restartGameSameDimensions()
    {
        restartGame(layout.numXTiles(), layout.numYTiles());
    }
    public void setupGraphics()
    {
        Font font;

        // ----------------- setup colors ----------------
        // add 2 to color to make locating tile correctly in
        // paintForm function handy

        brush = new SolidBrush[10];

        brush[0] = new SolidBrush(Color.Pink);

        brush[1] = new SolidBrush(Color.Black);

        brush[2] = new SolidBrush(Color.Brown);

        brush[3] = new SolidBrush(Color.Blue);

        brush[4] = new SolidBrush(Color.Purple);

        brush[5] = new SolidBrush(Color.Green);

        brush[6] = new SolidBrush(Color.Red);

        brush[7] = new SolidBrush(Color.Yellow);

        brush[8] = new SolidBrush(Color.Orange);

        brush[9] = new SolidBrush(Color.White);


        upperLeftOfUpperLeftTile = new Point(10, 40);

        tileSize = new Size(50, 50);

        xTileSep = 10;

        yTileSep = 10;

        layout = null; // no current tile arrangement

        // ---------- main label ----------------------
        // this label explains what user to do to play game

        mainLabel = new Label();

        mainLabel.Location = new Point(10, 10);

        font = new Font(mainLabel.Font.FontFamily, 16);

        mainLabel.Font = font;

        mainLabel.ForeColor = Color.Blue;


        // ----------------- buttons ---------------------

        // Two buttons appear when game is over
        // button: play again
        playAgainButton = new Button();

        playAgainButton.Text = "Play Again";

        playAgainButton.Size = new Size(80, 25);

        playAgainButton.Location = new Point(10, 40);

        playAgainButton.BackColor = Color.White;

        playAgainButton.Click += new EventHandler(playAgainClicked);


        // button: Exit game
        exitButton = new Button();

        exitButton.Text = "Exit";

        exitButton.Size = new Size(40, 25);

        exitButton.Location = new Point(100, 40);

        exitButton.BackColor = Color.White;

        exitButton.Click += new EventHandler(actExit);

        // will set client size of form
        startOrRestart(7, 6);

        Controls.Add(mainLabel);
    }

    public bool adjustRectangle(ref Rectangle r)
        // this function takes the rectangle r in coordinates
        // relative to the drawing area and makes sure that the
        // changes triggered by the scroll bars has been taken
        // into account.  ie. the adjusted rectangle will
        // fit in the current client area.  if a problem, change
        // the adjusted rectangle's size to 0
    {
        Point scrollPosition;
        Point newLoc;
        Point newEndPt;
        Size sizeR;

        scrollPosition = AutoScrollPosition;


        // adjust the given rectangle's location
        // first take care of autoscroll

        newLoc = r.Location + new Size(scrollPosition);

        newEndPt = newLoc + r.Size;

        // look at out of bounds condition

        if (newLoc.X < 0)
        {
            newLoc.X = 0;
        }

        if (newLoc.Y < 0)
        {
            newLoc.Y = 0;
        }

        sizeR = ClientSize;

        if (newEndPt.X > sizeR.Width)
        {
            newEndPt.X = sizeR.Width;
        }

        if (newEndPt.Y > sizeR.Height)
        {
            newEndPt.Y = sizeR.Height;
        }

        // A rectangle entirely outside the client area gets size 0 and false; its location is then
        // left unchanged.
        if (newLoc.X >= sizeR.Width || newLoc.Y >= sizeR.Height ||
             newEndPt.X <= 0 || newEndPt.Y <= 0)
        {
            // non ok rectangle -> set size temporarily to
            // 0 and return trivial rectangle
            // location of frame is useless
            r.Size = new Size(0, 0);

            return false;
        }

        // ok rectangle
        r.Location = newLoc;

        r.Size = new Size(newEndPt.X - newLoc.X, newEndPt.Y - newLoc.Y);

        return true;
    }

    public bool tileClientRectangle(ref Point tileCoord, ref Rectangle r)
        // compute a rectangle for the given tileCoord, taking into
        // account the current scroll bar positions
        // if not possible, the rectangle's size will be nonsense
    {
        Point upperLeftOfTile;
        Size sizeR;

        sizeR = new Size(tileCoord.X * (tileSize.Width + xTileSep),
                         tileCoord.Y * (tileSize.Height + yTileSep));

        upperLeftOfTile = upperLeftOfUpperLeftTile + sizeR;

        // so far client coords, but not taking scroll bars into
        // account -> adjust rectangle

        r.Location = upperLeftOfTile;
        r.Size = tileSize;

        return adjustRectangle(ref r);
    }

    public void paintForm(Object pSender, PaintEventArgs pe)
    {
        int minX;

        int minY;

        int maxX;

        int maxY;

        Graphics g = null;

        if (gameState == GameState.GAME_OVER)
        {
            // don't paint anything
        }
        else
        {

            Point tl;
            Rectangle clientRectangle;
            Point topLeft = default(Point);
            Point bottomRight = default(Point);
            Point tileCoord = default(Point);
            Rectangle tmpR = default(Rectangle);

            g = pe.Graphics;

            // handle possible opaque points ->
            // paint only appropriate tiles w/in bounds

            tl = AutoScrollPosition;

            // minX/minY are the board pixels at the window's top-left edge, relative to the first
            // tile; e.g. scrolled 100 down with the board at y=40 gives minY 60.
            minY = -tl.Y - upperLeftOfUpperLeftTile.Y;

            minX = -tl.X - upperLeftOfUpperLeftTile.X;

            clientRectangle = ClientRectangle;

            maxY = minY + clientRectangle.Height - 1;

            maxX = minX + clientRectangle.Width - 1;

            if (maxY < 0 || maxX < 0)
            {
                // off visible area
            }
            else
            {

                if (minX < 0)
                {
                    minX = 0;
                }

                if (minY < 0)
                {
                    minY = 0;
                }


                topLeft.X = minX / (tileSize.Width + xTileSep);

                // A start that falls in the gap after a tile begins with the next tile. E.g. minX
                // 55 with 50+10 spacing: 55 % 60 = 55 >= 50, so column 1.
                if (minX % (tileSize.Width + xTileSep) >= tileSize.Width)
                {
                    topLeft.X = topLeft.X + 1;
                }

                topLeft.Y = minY / (tileSize.Height + yTileSep);

                if (minY % (tileSize.Height + yTileSep) >= tileSize.Height)
                {
                    topLeft.Y = topLeft.Y + 1;
                }

                bottomRight.X = maxX / (tileSize.Width + xTileSep);

                // Clamped so the loops never index past the last column or row.
                if (bottomRight.X >= layout.numXTiles())
                {
                    bottomRight.X = layout.numXTiles() - 1;
                }

                bottomRight.Y = maxY / (tileSize.Height + yTileSep);

                if (bottomRight.Y >= layout.numYTiles())
                {
                    bottomRight.Y = layout.numYTiles() - 1;
                }


                // get ready to go through all coords of interest

                for (tileCoord.X = topLeft.X; tileCoord.X <= bottomRight.X;
                     tileCoord.X++)
                {
                    for (tileCoord.Y = topLeft.Y; tileCoord.Y <= bottomRight.Y;
                         tileCoord.Y++)
                    {
                        if (!layout.isCleared(ref tileCoord))
                        {
                            tileClientRectangle(ref tileCoord, ref tmpR);

                            g.FillRectangle(brush[layout.colorNum(ref tileCoord)], tmpR);
                        }
                    }
                }

            }
        }
    }

    public bool whichTile(ref Point click, ref Point tileCoord)
        // map the given pixel point (with respect to the upper left corner
        // of the tile layout) to a coordinate in the tile layout.
    {
        int rem1;
        int rem2;
        Size s;

        s = new Size(upperLeftOfUpperLeftTile);

        click = click - s;

        if (click.X >= 0 && click.Y >= 0)
        {
            // Remainders inside the gap after a tile fall on a separator and select no tile.
            rem1 = click.X % (tileSize.Width + xTileSep);

            rem2 = click.Y % (tileSize.Height + yTileSep);

            if (rem1 < tileSize.Width && rem2 < tileSize.Height)
            {
                // in a tile and not in a seperator -> determine which tile
                tileCoord.X = click.X / (tileSize.Width + xTileSep);

                tileCoord.Y = click.Y / (tileSize.Height + yTileSep);

                // Negative clicks were rejected before, so only the upper bounds are checked here.
                if (tileCoord.X < layout.numXTiles() && tileCoord.Y < layout.numYTiles())
                {
                    return true;
                }
            }
        }

        return false;
    }

    public void clickMe(Object pSender, MouseEventArgs pe)
    {
        Graphics g = null;

        if (gameState == GameState.GAME_OVER)
        {
            // do nothing
            return;
        }

        Point p;

        Rectangle r = default(Rectangle);

        Point tileCoord = default(Point);

        Size s;

        // AutoScrollPosition is negative when scrolled, so subtracting it turns a window click
        // into a position on the whole board.
        s = new Size(AutoScrollPosition);

        p = pe.Location - s;

        g = CreateGraphics();

        // In this state any click, wherever it lands, resolves the two picks; the click position
        // is not used.
        if (gameState == GameState.LOOK_AT_PICKS)
        {
            // time to look at 2 tiles that were picked

            if (layout.colorNum(ref firstTile) == layout.colorNum(ref secondTile))
            {
                layout.clear(ref firstTile);

                // remove the covering of tile

                if (tileClientRectangle(ref firstTile, ref r))
                {
                    g.FillRectangle(brush[0], r);
                }

                layout.clear(ref secondTile);

                // remove the cover

                if (tileClientRectangle(ref secondTile, ref r))
                {
                    g.FillRectangle(brush[0], r);
                }
            }
            else
            {
                // no good, re-cover them

                layout.cover(ref firstTile);

                if (tileClientRectangle(ref firstTile, ref r))
                {
                    g.FillRectangle(brush[1], r);
                }

                layout.cover(ref secondTile);

                if (tileClientRectangle(ref secondTile, ref r))
                {
                    g.FillRectangle(brush[1], r);
                }
            }

            //// everyone free?

            if (layout.allCleared())
            {
                setGameState(GameState.GAME_OVER);

                // Scrolls to the origin so the buttons, placed at fixed client coordinates, are
                // visible.
                AutoScrollPosition = new Point(0, 0);

                // get buttons going
                Controls.Add(playAgainButton);

                Controls.Add(exitButton);
            }
            else
            {
                setGameState(GameState.PICK_FIRST_TILE);
            }
        }
        else
        {
            // looking to pick a tile

            if (whichTile(ref p, ref tileCoord) && !layout.isCleared(ref tileCoord) && layout.isCovered(ref tileCoord))
            {
                // 2 conditions above is added to insure that no clicking
                // on a tile when it is being shown.  so only if the last
                // game had pending tiles will they look cleared/uncovered
                // as user is viewing the last status in this test

                // so unconver it and move along
                layout.uncover(ref tileCoord);

                // The return value is ignored; when the tile is scrolled out of view the rectangle
                // has zero size, so the fill draws nothing.
                tileClientRectangle(ref tileCoord, ref r);

                g.FillRectangle(brush[layout.colorNum(ref tileCoord)], r);

                // if here then ok coord

                if (gameState == GameState.PICK_FIRST_TILE)
                {
                    firstTile = tileCoord;

                    setGameState(GameState.PICK_SECOND_TILE);
                }
                else
                {
                    // already know that game state == PICK_SECOND_TILE
                    secondTile = tileCoord;

                    setGameState(GameState.LOOK_AT_PICKS);
                }
            }
        }

        g.Dispose();
    }

    public class TileLayout
    {
        public int numXTiles_;

        public int numYTiles_;

        // tileStatus[i] =
        // cleared          ->  0
        // covered          ->  color | 4096 (1 << 12)
        // uncovered        ->  color   (2 .. 9)
        public unsafe int* tileStatus;




        public int numNotCleared;



        public int tileLoc(ref Point tileCoord)
        {
            int tileIndex;

            // Row-major index; tileCoord must lie inside the layout, since no bounds check is made
            // before the pointer arithmetic that uses it.
            tileIndex = tileCoord.Y * numXTiles_ + tileCoord.X;

            return tileIndex;
        }
        // ---------------------public entities-------------------


        public unsafe TileLayout(int numXT, int numYT)
        {
            int numTiles;

            int i;

            int* tileCoordsInRandomOrder;

            int color;

            Random rand = null;

            // --------------------checking given dimensions------------

            numXTiles_ = numXT;

            numYTiles_ = numYT;

            numTiles = numXTiles_ * numYTiles_;

            // --------------------- setup tiles ---------------

            tileStatus = (int*)Module.@new((uint)(numTiles * sizeof(int)));

            if (tileStatus == null)
            {
                MessageBox.Show("allocation failed in class TileLayout, function" +
                                "constructor");

                Application.Exit();
            }

            // adjust number of tiles in hard to clear condition
            if ((numTiles & 1) != 0)
            {
                // if number of tiles is odd
                numTiles = numTiles - 1;

                // no tile in last tile position (to speed clearing)
                tileStatus[numTiles] = 0;
            }

            numNotCleared = numTiles;

            // random number generator for remaining tiles


            tileCoordsInRandomOrder = (int*)Module.@new((uint)(numTiles * sizeof(int)));

            if (tileCoordsInRandomOrder == null)
            {
                MessageBox.Show("allocation failed in class TileLayout, function" +
                                "constructor");

                Application.Exit();
            }

            // set up initial sequence in array

            for (i = 0; i < numTiles; i++)
            {
                tileCoordsInRandomOrder[i] = i;
            }

            // now choose random positions team them and assign colors
            rand = new Random();

            color = 2;

            for (; numTiles > 0; )
            {
                // Picks a random slot among the first numTiles entries; the chosen entry is then
                // overwritten by the last one, so each position is drawn once. E.g. numTiles 4, i
                // 1: entry 1 takes entry 3's value.
                i = (int)((rand.NextDouble() * numTiles));

                numTiles = numTiles - 1;

                int position = tileCoordsInRandomOrder[i];

                tileCoordsInRandomOrder[i] = tileCoordsInRandomOrder[numTiles];

                // assign a pair of positions the current color

                tileStatus[position] = color | (1 << 12);

                // After the decrement, an even count means two positions got this colour, so the
                // next pair gets a new one; colours wrap so more than eight pairs reuse them.
                if ((numTiles & 1) == 0)
                {
                    // just asigned even-numbered tile -> bump to new color
                    color = color + 1;

                    if (color == 10)
                    {
                        // colors range from [2, 9]
                        color = 2;
                    }
                }
            }

            // The shuffle buffer is only needed during construction.
            Module.delete(tileCoordsInRandomOrder);
        }
        public int numXTiles()
        {
            return numXTiles_;
        }

        public int numYTiles()
        {
            return numYTiles_;
        }
        public unsafe int colorNum(ref Point tileCoord)
        {
            // Covered tiles report 1 (the black brush) whatever their colour; uncovered ones
            // return 2..9 and cleared ones 0, so the result is always a valid brush index.
            int i = tileStatus[tileLoc(ref tileCoord)];

            // test for covered
            if ((i & (1 << 12)) != 0)
            {
                return 1; // black color
            }

            // uncovered so return color (and maybe uncolor)
            return i;
        }

        public unsafe void clear(ref Point tileCoord)
        {
            int* t = tileStatus + tileLoc(ref tileCoord);

            // check for value of 0
            if (*t != 0)
            {
                // one less not cleared
                numNotCleared = numNotCleared - 1;

                // clear it
                *t = 0;
            }
        }

        public unsafe bool isCovered(ref Point tileCoord)
        {
            // test for covered
            return (tileStatus[tileLoc(ref tileCoord)] & (1 << 12)) != 0;
        }

        public unsafe bool isCleared(ref Point tileCoord)
        {
            return tileStatus[tileLoc(ref tileCoord)] == 0;
        }

        public bool allCleared()
        {
            return numNotCleared == 0;
        }

        public unsafe void cover(ref Point tileCoord)
        {
            tileStatus[tileLoc(ref tileCoord)] |= 1 << 12;
        }

        public unsafe void uncover(ref Point tileCoord)
        {
            tileStatus[tileLoc(ref tileCoord)] &= ~(1 << 12);
        }

        // frees the tile buffer; called before a new layout replaces this one
        public unsafe void __dtor()
        {
            Module.delete(tileStatus);
        }
    }
}
