using System;
using System.Windows.Forms;

public partial class MemGameMainForm : Form
{
    private partial class ChangeGame : Form
    {
        // ------------- private data ---------------------

        bool canceled_;

        /// <summary>
        /// Read through numXTiles(); the decimal value is truncated to int.
        /// </summary>
        NumericUpDown numXTCntl;

        NumericUpDown numYTCntl;
        private void cancelClicked(Object pSender, EventArgs pArgs)
        {
            Close();
        }

        private void restartGameClicked(Object pSender, EventArgs pArgs)
        {
            // Only the restart button sets canceled_ to false; closing any other way keeps its
            // earlier value.
            canceled_ = false;

            Close();
        }


        public int numXTiles()
        {
            decimal f = numXTCntl.Value;

            decimal f1 = f;

            int g = (int)f1;

            return g;
        }

        public int numYTiles()
        {
            decimal f = numYTCntl.Value;

            decimal f1 = f;

            int g = (int)f1;

            return g;
        }

        /// <summary>
        /// Checked after ShowDialog returns to decide whether to restart with the chosen sizes.
        /// </summary>
        public bool canceled()
        {
            bool b = canceled_;

            return b;
        }
    }
    private class AboutBox : Form
    {

        private void okClicked(Object pSender, EventArgs pArgs)
        {
            Close();
        }
    }
}
