/*
 * Text output modes: Compact at zero, Indent at one.
 */
namespace SimpleJSON
{
    public enum JSONTextMode
    {
        Compact,
        Indent
    }
}
