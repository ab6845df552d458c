/*
 * Checks the gadget controllers and StatisticsHelper against the analytics stub, which reads a
 * visits file that this class writes before any test runs. Visit times are set relative to one
 * clock reading, so each span's expected counts hold whenever the tests run. Most tests pass a new
 * Guid as the gadget, so they start from the default profile and span. Only the settings test
 * reuses a Guid, to see what a first call stored.
 */
using System;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using Xunit;

using AnalyticsGadget;
using AnalyticsGadget.Controllers;
using AnalyticsGadget.Models;

namespace AnalyticsGadget.Tests
{
    public class GadgetTests
    {
        /// <summary>
        /// Read once and shared by the file and the assertions, so the labels a test expects match
        /// the times the visits were written with.
        /// </summary>
        static readonly DateTime Now = DateTime.Now;

        static GadgetTests()
        {
            // Every time span ends now, so the visits are placed relative to it.
            string[] visits =
            {
                "profile,name,time,browser,country",
                Visit("ga:1,Site A", 1, "Firefox,Sweden"),
                Visit("ga:1,Site A", 2, "Chrome,Norway"),
                Visit("ga:1,Site A", 3, "Firefox,Sweden"),
                Visit("ga:1,Site A", 3 * 24, "Chrome,Sweden"),
                Visit("ga:1,Site A", 3 * 24, "Safari,Denmark"),
                Visit("ga:1,Site A", 20 * 24, "Opera,Norway"),
                Visit("ga:1,Site A", 200 * 24, "Firefox,Norway"),
                Visit("ga:1,Site A", 400 * 24, "Chrome,Norway"),
                Visit("ga:2,Site B", 1, "Safari,Finland"),
            };
            // Profile ga:1 has six visits within the last month, five within a week and seven
            // within a year; ga:2 has one.
            File.WriteAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "visits.csv"), visits);
        }

        /// <summary>
        /// For example, hoursAgo 72 gives the time three days before Now, in the yyyy-MM-dd HH:mm
        /// form that the stub parses.
        /// </summary>
        static string Visit(string profile, int hoursAgo, string dimensions)
        {
            return profile + "," + Now.AddHours(-hoursAgo).ToString("yyyy-MM-dd HH:mm") + "," + dimensions;
        }

        static ReportModel Model(ActionResult result)
        {
            return (ReportModel)((ViewResult)result).ViewData.Model;
        }

        static string Rows(Report report, string key)
        {
            return string.Join(" ", report.DataItems.Select(d => d[key] + "=" + d.Value));
        }

        [Fact]
        public void BrowsersListsVisitsPerBrowserHighestFirstNameBreakingTies()
        {
            Report report = Model(new StatisticsBrowsersController().Index(Guid.NewGuid())).Report;

            // A new gadget covers ga:1 over a month. Chrome and Firefox have two visits each and
            // Opera and Safari one each, so equal counts come out in name order, and the 200- and
            // 400-day visits stay out of the total.
            Assert.Equal("Chrome=2 Firefox=2 Opera=1 Safari=1", Rows(report, "Browser"));
            Assert.Equal(6, report.Total);
        }

        [Fact]
        public void DemographicsListsVisitsPerCountryHighestFirst()
        {
            Report report = Model(new StatisticsDemographicsController().Index(Guid.NewGuid())).Report;

            // Sweden counts the visits one hour, three hours and three days ago; Norway counts
            // those two hours and twenty days ago.
            Assert.Equal("Sweden=3 Norway=2 Denmark=1", Rows(report, "Country"));
        }

        [Fact]
        public void VisitorsGroupsByHourDateOrMonthAndLeavesOutVisitsBeforeTheSpan()
        {
            var controller = new StatisticsVisitorsController();

            Report day = Model(controller.Update("ga:1", Timespan.Day, Guid.NewGuid())).Report;
            Assert.Equal(new[] { "Hour" }, day.DataItems.SelectMany(d => d.Keys).Distinct());
            Assert.Equal(3, day.Total);

            Report week = Model(controller.Update("ga:1", Timespan.Week, Guid.NewGuid())).Report;
            // Three recent visits plus the two from three days ago make five, and the earliest
            // date comes first.
            Assert.Equal(Now.AddDays(-3).ToString("dd/MM-yyyy") + "=2", week.DataItems.Select(d => d["Date"] + "=" + d.Value).First());
            Assert.Equal(5, week.Total);

            Report year = Model(controller.Update("ga:1", Timespan.Year, Guid.NewGuid())).Report;
            string[] months = year.DataItems.Select(d => d["Month"]).ToArray();
            Assert.Equal(months.OrderBy(m => m, StringComparer.Ordinal), months);
            Assert.Contains(Now.ToString("MM"), months);
            // The year adds the 20- and 200-day visits to the week's five; the 400-day visit falls
            // before the span.
            Assert.Equal(7, year.Total);
        }

        [Fact]
        public void SettingsAreKeptPerGadgetAndANewGadgetStartsOnTheFirstProfileAndMonth()
        {
            Guid gadget = Guid.NewGuid();
            var controller = new StatisticsBrowsersController();

            ReportModel updated = Model(controller.Update("ga:2", Timespan.Week, gadget));
            // Only the Safari visit belongs to ga:2, so the switch shows in the rows at once.
            Assert.Equal("Safari=1", Rows(updated.Report, "Browser"));

            ReportModel kept = Model(controller.Index(gadget));
            Assert.Equal("ga:2", kept.Report.CurrentProfileID);
            Assert.Equal(Timespan.Week, kept.Report.CurrentTimespan);
            Assert.Equal(new[] { "Site A", "Site B" }, kept.MetaData.Profiles.Select(p => p.Name));
            Assert.Equal(new[] { "Day", "Week", "Month", "Year" }, kept.MetaData.Timespans);

            Report fresh = Model(controller.Index(Guid.NewGuid())).Report;
            Assert.Equal("ga:1", fresh.CurrentProfileID);
            Assert.Equal(Timespan.Month, fresh.CurrentTimespan);
        }

        [Fact]
        public void MaxRecordsCapsTheRows()
        {
            var query = new ReportQuery("ga:1", MetricType.Visits);
            query.AddDimension(DimensionType.Browser);
            query.AddSortBy(MetricType.Visits, SortDirection.Descending);
            query.SetTimespan(Timespan.Month);
            query.MaxRecords = 2;

            // ga:1 has four browsers in the month, so exactly two rows show that the cap reached
            // the query.
            Assert.Equal(2, StatisticsHelper.GetReport(query).DataItems.Count);
        }
    }
}
