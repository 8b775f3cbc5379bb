namespace GooglePlayGames
{
    // Constants used for Version Handling
    // NOTE: This file is also used in the Native GPGS and Nearby plugins, make
    // sure it compiles in all those contexts
    public class PluginVersion
    {
        // Versions delivered with CPP 2.x plugin
        public const string VersionKeyCPP = "00911";

        // Versions delivered with Unity 5.x native SDK
        public const string VersionKeyU5 = "00915";

        // Version delivery with the 27 Patch Release to the Native SDK
        // PATCH Release
        public const string VersionKey27Patch = "00927a";

        // Version delivered with the jar resolution support
        public const string VersionKeyJarResolver = "00928";

        // Version delivered with native client request handling
        public const string VersionKeyNativeCRM = "00930";

        // Version delivered with Stats interface
        public const string VersionKeyJNIStats = "00934";

        // Version delivered with Deploy Window and JarResolver code separation
        public const string VersionKeyJarResolverDLL = "00935";

        // The current version of this file.
        public const int VersionInt = 2404;
        /// <summary>
        /// Keep this in step with VersionKey below, which carries the same release as digits
        /// without dots: 0.9.64 becomes 00964.
        /// </summary>
        public const string VersionString = "0.9.64";

        // SDK / Nearby / GPGS Release
        public const string VersionKey = "00964";

        // The minimum version code required to use this plugin.  It is the lowest value of
        // GoogleApiAvailability.GOOGLE_PLAY_SERVICES_VERSION_CODE that the plugin will accept.
        // It is in the form MMmmmmmbb.
        public const int MinGmsCoreVersionCode = 10200000;

        // String indicating the constraint used for requiring play services
        // when resolving jars.
        public const string PlayServicesVersionConstraint = "10+";
    }
}
