// The other names under which the code reads the one string table.
namespace App.Resources
{
    internal class TextResources : StringTable { }
    internal class Messages : StringTable { }
}
namespace App.Text { internal class StringTable : App.Resources.StringTable { } }
