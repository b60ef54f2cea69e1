/*
 * Stand-in for the FontAwesome.WPF package, which the registry here does not serve. It maps the
 * package's XAML namespace and keeps the members that the pages use: an image control with an
 * Icon and a Spin flag. It draws no glyph.
 */
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.fontawesome.io/icons/", "FontAwesome.WPF")]

namespace FontAwesome.WPF
{
    public enum FontAwesomeIcon
    {
        Database,
        Spinner
    }

    public class ImageAwesome : Image
    {
        public FontAwesomeIcon Icon { get; set; }
        public bool Spin { get; set; }
    }
}
