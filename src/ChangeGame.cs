/*
 * Two fixed-size modal dialogs nested in the main form. ChangeGame lets the player set column and
 * row counts and reports whether Restart was pressed. AboutBox shows the game name with an OK
 * button. The main form builds ChangeGame with the current counts, shows it, then reads canceled()
 * and both counts once it has closed. Closing it any way other than Restart leaves canceled()
 * true.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public partial class MemGameMainForm : Form
{
    private class ChangeGame : Form
    {
        // ------------- private data ---------------------

        bool canceled_;

        NumericUpDown numXTCntl;

        NumericUpDown numYTCntl;

        public ChangeGame(int numXT, int numYT)
        {
            Label numXTLabel = new Label();

            Label numYTLabel = new Label();

            Button restartButton = new Button();

            Button cancelButton = new Button();

            // only the restart button clears it
            canceled_ = true;

            Text = "Change Game";

            FormBorderStyle = FormBorderStyle.FixedDialog;

            ClientSize = new Size(250, 110);

            numXTLabel.Text = "Columns:";

            numXTLabel.Location = new Point(10, 12);

            numYTLabel.Text = "Rows:";

            numYTLabel.Location = new Point(10, 42);

            // a side below 2 can leave no pair
            numXTCntl = new NumericUpDown();

            numXTCntl.Minimum = 2;

            // Value must lie between Minimum and the control's default Maximum of 100, or this
            // assignment throws, so the counts passed in must be 2 to 100.
            numXTCntl.Value = numXT;

            numXTCntl.Location = new Point(120, 10);

            numYTCntl = new NumericUpDown();

            numYTCntl.Minimum = 2;

            numYTCntl.Value = numYT;

            numYTCntl.Location = new Point(120, 40);

            restartButton.Text = "Restart";

            restartButton.Location = new Point(10, 75);

            restartButton.Click += new EventHandler(restartGameClicked);

            cancelButton.Text = "Cancel";

            cancelButton.Location = new Point(120, 75);

            cancelButton.Click += new EventHandler(cancelClicked);

            Controls.AddRange(new Control[] { numXTLabel, numXTCntl, numYTLabel, numYTCntl, restartButton, cancelButton });
        }

        private void cancelClicked(Object pSender, EventArgs pArgs)
        {
            Close();
        }

        private void restartGameClicked(Object pSender, EventArgs pArgs)
        {
            // Set before Close so the flag is already false when ShowDialog returns to the caller.
            canceled_ = false;

            Close();
        }


        public int numXTiles()
        {
            // Value is a decimal, but with the default of zero decimal places it holds a whole
            // number, so the cast loses nothing.
            return (int)numXTCntl.Value;
        }

        public int numYTiles()
        {
            return (int)numYTCntl.Value;
        }

        public bool canceled()
        {
            return canceled_;
        }
    }
    private class AboutBox : Form
    {
        public AboutBox()
        {
            Label nameLabel = new Label();

            Button okButton = new Button();

            Text = "About Memory Game";

            FormBorderStyle = FormBorderStyle.FixedDialog;

            ClientSize = new Size(220, 90);

            nameLabel.Text = "Memory Game";

            nameLabel.AutoSize = true;

            nameLabel.Location = new Point(10, 15);

            okButton.Text = "OK";

            okButton.Location = new Point(135, 55);

            okButton.Click += new EventHandler(okClicked);

            // Pressing Enter also clicks OK and closes the box.
            AcceptButton = okButton;

            Controls.AddRange(new Control[] { nameLabel, okButton });
        }

        private void okClicked(Object pSender, EventArgs pArgs)
        {
            Close();
        }
    }
}
