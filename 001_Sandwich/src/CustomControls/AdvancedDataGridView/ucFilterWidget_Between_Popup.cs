/*
 * Edits a decimal min to max range in two text boxes, parsing them whenever the values are read;
 * Done and Clear both raise FilterConfigured, Clear after zeroing both boxes.
 */
namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public partial class ucFilterWidget_Between_Popup : UserControl
    {
        public event EventHandler<EventArgs>? FilterConfigured;
        public decimal MinValue
        {
            get
            {
                // Empty or unparsable min text reads as decimal.MinValue, leaving the lower bound
                // open.
                if(decimal.TryParse(txtMinValue.Text, out decimal value))
                    return value;
                return decimal.MinValue;
            }
            set
            {
                txtMinValue.Text = value.ToString();
            } 
        }
        public decimal MaxValue
        {
            get
            {
                // Likewise, bad max text reads as decimal.MaxValue.
                if (decimal.TryParse(txtMaxValue.Text, out decimal value))
                    return value;
                return decimal.MaxValue;
            }
            set
            {
                txtMaxValue.Text = value.ToString();
            }
        }
        public ucFilterWidget_Between_Popup()
        {
            InitializeComponent();
           
        }

        private void btnDone_Click(object? sender, EventArgs e)
        {
            FilterConfigured?.Invoke(this, EventArgs.Empty);
        }

        private void btnClear_Click(object? sender, EventArgs e)
        {
            // Zero for both is the pair the owner treats as no filter.
            MinValue = 0;
            MaxValue = 0;
            FilterConfigured?.Invoke(this, EventArgs.Empty);
        }
    }
}
