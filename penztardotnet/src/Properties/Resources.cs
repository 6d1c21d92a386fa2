using System.Resources;

namespace penztardotnet.Properties
{
    /// <summary>The program's resources (Resources.resx): SQL scripts named SQLCommand1, 2, …</summary>
    internal static class Resources
    {
        internal static ResourceManager ResourceManager { get; } = new ResourceManager(typeof(Resources));
    }

    internal sealed class Settings
    {
        internal static Settings Default { get; } = new Settings();
        /// <summary>Extensions of the two XML kinds that KixConvert rewrites.</summary>
        internal string LvwXmlExtension => ".lvw";
        internal string OpsXmlExtension => ".ops";
    }
}
