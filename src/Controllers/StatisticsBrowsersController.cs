/*
 * Supplies the browser report for its gadget: visits grouped by browser over the saved timespan,
 * highest counts first, with browser names ascending to order ties, then handed to
 * StatisticsHelper to run.
 */
using System.Web;
using System.Web.Mvc;

using EPiServer.Data.Dynamic;
using EPiServer.Shell.Gadgets;

using AnalyticsGadget.Models;

namespace AnalyticsGadget.Controllers
{
    [Gadget(Name="Statistics - Browsers")]
    public class StatisticsBrowsersController : BaseStatisticsController
    {
        protected override Report GetReport(string profileID, Timespan timespan)
        {
            ReportQuery query = new ReportQuery(profileID, MetricType.Visits);
            query.AddDimension(DimensionType.Browser);
            query.AddSortBy(MetricType.Visits, SortDirection.Descending);
            query.AddSortBy(DimensionType.Browser, SortDirection.Ascending);

            query.SetTimespan(timespan);
            return StatisticsHelper.GetReport(query);
        }

    }

}
