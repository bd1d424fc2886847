// Namespaces that the app's scripts only import (a JSON helper, ActionScript utilities, Rooms): declared empty.
namespace Boomlagoon.JSON
{
    public static class ImportedOnly
    {
    }
}

namespace ActionscriptUtils
{
    public static class ImportedOnly
    {
    }
}

namespace Rooms
{
    public static class ImportedOnly
    {
    }
}
