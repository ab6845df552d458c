/*
 * Builds a report of visits per country for the demographics gadget, and hands the query to the
 * shared StatisticsHelper to run.
 */
using AnalyticsGadget.Models;
using EPiServer.Shell.Gadgets;

namespace AnalyticsGadget.Controllers
{
    [Gadget(Name = "Statistics - Demographics")]
    public class StatisticsDemographicsController : BaseStatisticsController
    {
        protected override Report GetReport(string profileID, Timespan timespan)
        {
            var query = new ReportQuery(profileID, MetricType.Visits);
            query.AddDimension(DimensionType.Country);
            // Visits are sorted first so the busiest countries lead, and the country sort breaks
            // ties alphabetically.
            query.AddSortBy(MetricType.Visits, SortDirection.Descending);
            query.AddSortBy(DimensionType.Country, SortDirection.Ascending);
            query.SetTimespan(timespan);

            return StatisticsHelper.GetReport(query);
        }
    }
}
