/*
 * Holds the plugin's identifier, display name and version string as compile-time constants.
 */
namespace SimpleVikingsDoSwim
{
    public static class MyPluginInfo
    {
        public const string PLUGIN_GUID = "SimpleVikingsDoSwim";
        public const string PLUGIN_NAME = "Simple Vikings Do Swim";
        public const string PLUGIN_VERSION = "1.1.1";
    }
}
