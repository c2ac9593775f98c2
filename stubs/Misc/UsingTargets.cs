// Stand-in for Lean Touch, DS.Helpers.Asyncronist and Tools: only named by using directives, one empty type each.
namespace Lean.Touch
{
    public class LeanTouch
    {
    }
}

namespace DS.Helpers.Asyncronist
{
    public static class Asyncronist
    {
    }
}

namespace Tools
{
    public static class Debug
    {
    }
}
