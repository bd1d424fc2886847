// Stand-in for the Sfs2X client API (SmartFoxServer 2X): namespaces that src only imports.

namespace Sfs2X.Entities.Variables
{
    internal static class VariablesPlaceholder
    {
    }
}

namespace Sfs2X.Logging
{
    internal static class LoggingPlaceholder
    {
    }
}

namespace Sfs2X.Util
{
    internal static class UtilPlaceholder
    {
    }
}

namespace Sfs2X.Protocol.Serialization
{
    internal static class SerializationPlaceholder
    {
    }
}
