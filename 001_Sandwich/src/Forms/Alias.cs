namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// A name the user gave a command line in the CLI window; Key is the name.
    /// </summary>
    public class Alias
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
