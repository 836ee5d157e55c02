// Stand-in for the DevExpress utility and look-and-feel types used by this program, built on Windows Forms.
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { Default, True, False }
    public enum Locations { Default, Top, Bottom, Left, Right }
    public enum FormatType { None, Numeric, DateTime, Custom }
    public enum HorzAlignment { Default, Near, Center, Far }

    /// <summary>Cell appearance; only the horizontal text alignment is used (by the grid).</summary>
    public class AppearanceObject
    {
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();
    }

    public class SerializableAppearanceObject : AppearanceObject { }

    public class AppearanceOptions
    {
        public bool UseTextOptions { get; set; }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
    }

    public class KeyShortcut
    {
        public KeyShortcut(Keys key) { Key = key; }
        public Keys Key { get; }
    }

    /// <summary>How a value is shown: FormatString is a composite format such as "{0:N2}" or a plain one such as "N2".</summary>
    public class FormatInfo
    {
        public string FormatString { get; set; } = "";
        public FormatType FormatType { get; set; }
    }
}

namespace DevExpress.LookAndFeel
{
    /// <summary>Holds the skin name the designer sets; skins are not drawn.</summary>
    public class DefaultLookAndFeel : Component
    {
        public DefaultLookAndFeel() { }
        public DefaultLookAndFeel(IContainer container) { container?.Add(this); }
        public LookAndFeelSettings LookAndFeel { get; } = new LookAndFeelSettings();
    }

    public class LookAndFeelSettings
    {
        public string SkinName { get; set; }
    }
}
