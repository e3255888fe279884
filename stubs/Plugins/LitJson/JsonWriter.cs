// Replacement for LitJson's JsonWriter (outside plug-in), written from the game's calls: only the type is named.
namespace LitJson
{
    public class JsonWriter
    {
    }
}
