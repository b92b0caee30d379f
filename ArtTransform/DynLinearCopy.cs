/*
 * The dialog collects X and Y offsets and a copy count for a linear copy, seeding them from saved
 * settings on load and writing them back only when it is closed through OK. The Validating
 * handlers in the designer part parse the boxes into the public fields and convert offsets with
 * Units.toMM. OK runs ValidateChildren first, so the fields hold checked values before FormClosed
 * stores them. The Z box is disabled and never parsed, so ZOffset passes from settings back to
 * settings unchanged.
 */
using System;
using System.Windows.Forms;

using SettingsData;

namespace ArtTransform
{
    public partial class DynLinearCopy : Form
    {
        public double XOffset;
        public double YOffset;
        public double ZOffset;
        public int Quantity;        

        private object Sender;
        /// <summary>
        /// Set only after validation passes; FormClosed stores the values only when it is true.
        /// </summary>
        private bool OKButtonClicked;

        public DynLinearCopy(object sender)
        {
            InitializeComponent();
            Sender = sender;
            XOffset = 0;
            YOffset = 0;
            ZOffset = 0;
            Quantity = 1;
            OKButtonClicked = false;

        }

        private void DynLinearCopy_Load(object sender, System.EventArgs e)
        {
            // Load runs after the constructor, so these settings replace the constructor defaults.
            Quantity = Properties.Settings.Default.LinearCopyQuantity;
            XOffset = Properties.Settings.Default.LinearCopyX;
            YOffset = Properties.Settings.Default.LinearCopyY;
            ZOffset = Properties.Settings.Default.LinearCopyZ;
            msktxtXOffset.Text = Units.GetFString(XOffset);
            msktxtYOffset.Text = Units.GetFString(YOffset);
            msktxtZOffset.Text = string.Empty;
            // The box must later parse as an integer of at least 1, or validation cancels the
            // close.
            txtQuantity.Text = string.Format(Properties.Resources.CURRENT_VALUE_IS, Quantity);
            msktxtXOffset.SelectAll();
        }

        private void txtQuantity_Validated(object sender, System.EventArgs e)
        {
            //
            // On validated, we clear any error messages
            //
            Control ctrlFocus;
            ctrlFocus = sender as Control;
            if (ctrlFocus != null)
                this.errMsg.SetError(ctrlFocus, string.Empty);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            //
            // Validate the entries and close the dialog
            //
            if (this.ValidateChildren())
            {
                OKButtonClicked = true;
                // Close raises FormClosed, which sees the flag and stores the values.
                Close();
            }
            
        }

        private void msktxtXOffset_Enter(object sender, System.EventArgs e)
        {
            //
            // Select text for easy overtyping
            //
            this.msktxtXOffset.SelectAll();
        }

        private void msktxtZOffset_Enter(object sender, System.EventArgs e )
        {
            //
            // Select text for easy overtyping
            //
            this.msktxtZOffset.SelectAll();
        }

        private void DynLinearCopy_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (OKButtonClicked)
            {
                Properties.Settings.Default.LinearCopyQuantity = Quantity;
                Properties.Settings.Default.LinearCopyX = XOffset;
                Properties.Settings.Default.LinearCopyY = YOffset;
                Properties.Settings.Default.LinearCopyZ = ZOffset;
            }
        }
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Cancel has CausesValidation off, so it closes even while a box holds invalid text.
            OKButtonClicked = false;
            Close();
        }
    }
}
