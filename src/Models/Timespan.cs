/*
 * Report period, stored per gadget in ReportSettings and passed to ReportQuery.SetTimespan.
 */
using System.Web;

namespace AnalyticsGadget.Models
{
    public enum Timespan
    {
        Day,
        Week,
        Month,
        Year,
    }
}
