/*
 * Plain data holder that pairs a Color with its category, name, reference name and description.
 */
using System.Drawing;

namespace Sandwich.Theming
{
    public class FileColor
    {
        public string Category { get; set; }

        public string Name { get; set; }

        public Color Color { get; set; }

        public string ReferenceName { get; set; }

        public string Description { get; set; }
    }
}
