/*
 * Talks to the Google Analytics data API. It lists the account's profiles once per process and
 * caches them. It turns a ReportQuery into a data-feed query with ga:-prefixed dimension, metric
 * and sort strings, and maps each returned entry into a ReportData row. Every call opens a fresh
 * service client using the user name and password from app settings.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

using Google.GData.Analytics;
using AnalyticsGadget.Models;


namespace AnalyticsGadget
{
    public static class StatisticsHelper
    {
        const string DataFeedUrl = "https://www.google.com/analytics/feeds/data";

        /// <summary>
        /// Filled on the first read of Profiles and then reused for the life of the process, so
        /// profiles added to the account later are not seen until a restart.
        /// </summary>
        static List<Profile> _profiles = null;
        public static List<Profile> Profiles
        {
            get
            {
                try
                {
                    if (_profiles == null)
                    {

                        List<Profile> result = new List<Profile>();
                        AnalyticsService analyticsService = CreateServiceProxy();

                        AccountQuery accountQuery = new AccountQuery();
                        AccountFeed profileFeed = analyticsService.Query(accountQuery);
                        foreach (AccountEntry entry in profileFeed.Entries)
                        {
                            Profile profile = new Profile { ID = entry.ProfileId.Value, Name = entry.Title.Text };
                            result.Add(profile);
                        }

                        _profiles = result;
                    }
                    return _profiles;
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Built from the Timespan enum names in declaration order, so the picker offers the names
        /// that Update binds back to Timespan.
        /// </summary>
        public static string[] Timespans
        {
            get
            {
                List<string> result = new List<string>();
                foreach (Timespan ts in Enum.GetValues(typeof(Timespan)))
                {
                    result.Add(ts.ToString());
                }
                return result.ToArray();
            }
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException if the account has no profiles.
        /// </summary>
        public static Profile DefaultProfile
        {
            get
            {
                return Profiles[0];
            }
        }

        public static Report GetReport(ReportQuery query)
        {

            Report report = new Report();
            report.CurrentTimespan = query.Timespan;

            List<ReportData> result = new List<ReportData>();
            report.CurrentProfileID = query.ProfileID;

            string dimensions = string.Empty;
            string metrics = string.Empty;
            string sortBy = string.Empty;

            // Joins dimensions with commas, e.g. Month and Date give ga:month,ga:date; no
            // dimensions leaves an empty string.
            foreach (DimensionType dt in query.Dimensions)
            {
                if (dimensions != string.Empty)
                {
                    dimensions += ",";
                }
                dimensions += "ga:" + dt.ToString().ToLower();
            }

            metrics = "ga:" + query.Metric.ToString().ToLower();

            // Descending fields get a leading minus: Visits descending then Browser ascending
            // yields -ga:visits,ga:browser.
            foreach (SortBy sort in query.SortByList)
            {
                if (sortBy != string.Empty)
                {
                    sortBy += ",";
                }

                if (sort.Direction == SortDirection.Descending)
                {
                    sortBy += "-";
                }
                sortBy += "ga:" + sort.DataField;
            }

            // Create and configure the query
            DataQuery dQuery = new DataQuery(DataFeedUrl);
            // The profile ID is sent unchanged as the feed's ids value.
            dQuery.Ids = query.ProfileID;
            dQuery.Metrics = metrics;
            dQuery.Dimensions = dimensions;
            dQuery.Sort = sortBy;

            // Maximum records to retrieve
            if (query.MaxRecords > 0)
            {
                dQuery.NumberToRetrieve = query.MaxRecords;
            }

            // Date available
            if (query.StartDate.HasValue)
            {
                // Only the date part is sent, so the time of day in StartDate and StopDate is
                // dropped and the range spans whole days.
                dQuery.GAStartDate = query.StartDate.Value.ToString("yyyy-MM-dd");
            }

            if (query.StopDate.HasValue)
            {
                dQuery.GAEndDate = query.StopDate.Value.ToString("yyyy-MM-dd");
            }


            AnalyticsService analyticsService = CreateServiceProxy();
            DataFeed dataFeed = analyticsService.Query(dQuery);


            foreach (DataEntry entry in dataFeed.Entries)
            {

                ReportData rd = new ReportData();

                // Each feed dimension is paired with the query dimension at the same index, so the
                // feed is expected to return them in request order. The stored key keeps the
                // enum's casing, e.g. Date.
                for (int i = 0; i < entry.Dimensions.Count; i++)
                {
                    string key = query.Dimensions[i].ToString();
                    string value = entry.Dimensions[i].Value;

                    // Dates arrive as yyyyMMdd and are reformatted to dd/MM-yyyy for display;
                    // ParseExact throws FormatException on any other shape.
                    if (key.ToLower() == DimensionType.Date.ToString().ToLower())
                    {
                        value = DateTime.ParseExact(value, "yyyyMMdd", null).ToString("dd/MM-yyyy");
                    }
                    rd.Add(key, value);
                }

                // Only the first metric is read, which matches the single metric a ReportQuery can
                // hold.
                rd.Value = entry.Metrics[0].IntegerValue;
                result.Add(rd);
            }

            report.DataItems = result;

            return report;

        }

        private static Profile GetProfile(string profileID)
        {
            IEnumerable<Profile> result = from p in Profiles
                                          where p.ID == profileID
                                          select p;
            return result.SingleOrDefault();
        }


        /// <summary>
        /// A blank user name leaves the client without credentials; otherwise the configured user
        /// name and password are both passed on.
        /// </summary>
        private static AnalyticsService CreateServiceProxy()
        {
            string username = ConfigurationManager.AppSettings["AnalyticsGadget.Username"];
            string password = ConfigurationManager.AppSettings["AnalyticsGadget.Password"];

            AnalyticsService analyticsService = new AnalyticsService("AnalyticsSampleApp");
            if (!string.IsNullOrEmpty(username))
            {
                analyticsService.setUserCredentials(username, password);
            }
            return analyticsService;
        }

    }
}
