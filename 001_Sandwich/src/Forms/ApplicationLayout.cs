/*
 * Holds one named layout, with an ID, a panel dock configuration string and a list of per-form
 * layouts.
 */
using System;
using System.Collections.Generic;

namespace Sandwich.Forms
{
    public class ApplicationLayout
    {
        public Guid ID { get; set; }
        public string Name { get; set; }

        public string PanelDockConfig { get; set; }
        
        public List<FormLayout> FormLayouts { get; set; } = new List<FormLayout>();
    }
}
