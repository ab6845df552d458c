/*
 * Chooses ascending or descending order for each key passed to ReportQuery.AddSortBy.
 */
namespace AnalyticsGadget.Models
{
    public enum SortDirection
    {
        Ascending,
        Descending,
    }
}
