/*
 * An empty class whose only member is a default constructor; it holds no state or behavior.
 */
namespace NanoTools.Views
{
    public class StyleUserControl
    {
        public StyleUserControl()
        {
        }
    }
}
