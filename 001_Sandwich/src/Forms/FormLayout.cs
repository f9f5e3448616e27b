/*
 * Names a form and holds its layout configs, in a list that starts empty rather than null.
 */
using System.Collections.Generic;

namespace Sandwich.Forms
{
    public class FormLayout
    {
        public string FormName { get; set; }

        public List<FormLayoutConfig> FormLayoutConfigs { get; set; } = new List<FormLayoutConfig>();

    }
}
