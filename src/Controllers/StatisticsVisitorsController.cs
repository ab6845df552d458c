using System.Web;
using System.Web.Mvc;

using EPiServer.Data.Dynamic;
using EPiServer.Shell.Gadgets;

using AnalyticsGadget.Models;

namespace AnalyticsGadget.Controllers
{
    [Gadget(Name="Statistics - Visitors")]
    public class StatisticsVisitorsController : BaseStatisticsController
    {
        protected override Report GetReport(string profileID, Timespan timespan)
        {

            //Create query based on appropriate profile and metric; visits
            ReportQuery query = new ReportQuery(profileID, MetricType.Visits);

            //For the year view - set date type to "Month" and sort the report by month (ascending)
            //Else, set date type to date and sort the report by date (ascending)
            switch (timespan)
            {
                // A year is grouped by month so the chart has twelve-odd points instead of
                // hundreds of days.
                case Timespan.Year:
                    query.AddDimension(DimensionType.Month);
                    query.AddSortBy(DimensionType.Month, SortDirection.Ascending);
                    break;

                case Timespan.Month:
                    query.AddDimension(DimensionType.Date);
                    query.AddSortBy(DimensionType.Date, SortDirection.Ascending);
                    break;

                // Week shares Month's daily grouping; only the date range set below differs.
                case Timespan.Week:
                    query.AddDimension(DimensionType.Date);
                    query.AddSortBy(DimensionType.Date, SortDirection.Ascending);
                    break;

                // A single day is broken down by hour.
                case Timespan.Day:
                    query.AddDimension(DimensionType.Hour);
                    query.AddSortBy(DimensionType.Hour, SortDirection.Ascending);
                    break;
            }

            //Set the timespan
            query.SetTimespan(timespan);

            //Get the report
            return StatisticsHelper.GetReport(query);
        }

    }

}
