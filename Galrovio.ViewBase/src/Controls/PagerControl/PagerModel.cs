/*
 * Holds a current page and a page count, each starting at 1.
 */
namespace Braletor.Galrovio.UI.Controls.PagerControl
{
    public class PagerModel
    {
        public int CurrentPage { get; set; } = 1;
        public int PageCount { get; set; } = 1;
    }
}
