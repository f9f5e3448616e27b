/*
 * Shows one transaction as a row with the id as a link, a confirmations count and a "Copied!"
 * label that starts hidden. Both count setters store their value and rebuild the label from one
 * template, so they can be set in either order. Clicks on the link are forwarded to LinkClicked
 * with this control as the sender, and the host reaches the hidden label through CopyLabel.
 */
using System;
using System.Windows.Forms;

using Sandwich.Theming;

namespace Sandwich.Forms.Billing
{
    public partial class ucPaymentTransaction : UserControl
    {
        public event EventHandler LinkClicked;

        /// <summary>
        /// With Confirmations 2 and RequiredConfirmations 6, the setters produce
        /// "Confirmations:\r\n2 of 6"; a value not yet set shows as 0.
        /// </summary>
        private const string confirmationsString = "Confirmations:\r\n[Confirmed] of [Required]";

        public int RequiredConfirmations
        {
            set
            {
                _requiredConfirmations = value;
                lblConfirmations.Text = confirmationsString.Replace("[Required]", _requiredConfirmations.ToString()).Replace("[Confirmed]", _confirmations.ToString());
            }
        }

        public int Confirmations
        {
            set
            {
                _confirmations = value;
                lblConfirmations.Text = confirmationsString.Replace("[Required]", _requiredConfirmations.ToString()).Replace("[Confirmed]", _confirmations.ToString());
            }
        }

        /// <summary>
        /// Reads and writes the link's text, not the user control's own Text.
        /// </summary>
        public string Text
        {
            get
            {
                return lnkTransactionId.Text;
            }
            set
            {
                lnkTransactionId.Text = value;
            }
        }

        public Label CopyLabel
        {
            get
            {
                return lblTransactionIdCopied;
            }
        }

        //Privates
        #region Privates

        private int _requiredConfirmations = 0;
        private int _confirmations = 0;

        #endregion

        public ucPaymentTransaction()
        {
            InitializeComponent();
            this.lblTransactionIdCopied.Visible = false;
        }

        private void lnkTransactionId_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The null check makes a click do nothing when no handler is subscribed.
            if (LinkClicked != null)
            {
                LinkClicked.Invoke(this, e);
            }
        }
    }
}
