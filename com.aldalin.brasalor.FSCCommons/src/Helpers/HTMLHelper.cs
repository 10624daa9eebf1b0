/*
 * Wraps HTML in an element carrying CSS classes. The classes are joined with spaces, so `("x",
 * "div", "a", "b")` gives `<div class="a b">x</div>`, and no classes gives `class=""`. The content
 * is inserted without encoding, so callers must encode text themselves.
 */
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;

namespace com.aldalin.brasalor.FSCCommons.Classes.Helpers
{
    public static class HTMLHelper
    {
        public static string WrapHTMLIntoContainer(this string html, string container, params string[] cssClasses)
        {
            return "<{1} class=\"{2}\">{0}</{1}>".FillWith(html, container, string.Join(" ", cssClasses));
        }
    }
}
