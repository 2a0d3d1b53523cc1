/*
 * Four sort orders: by name or by date, each ascending or descending.
 */
namespace BelraTec
{
    public enum SortByTags
    {
        SortNameAscending, SortNameDescending, SortDateAscending, SortDateDescending
    }
}
