// Stand-in for the analytics data-export client and its service, which no registry serves.
// Instead of the network it answers from a local visits file named by the appSetting
// AnalyticsStub.DataFile (relative to the application's base directory). The file's first line
// names its columns: profile id, profile name, visit time (yyyy-MM-dd HH:mm), then one column per
// dimension it holds (browser, country); each further line is one visit.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Google.GData.Analytics
{
    public class Field
    {
        public string Value { get; set; }
    }

    public class Title
    {
        public string Text { get; set; }
    }

    public class Metric
    {
        public int IntegerValue { get; set; }
    }

    public class AccountQuery
    {
    }

    public class AccountEntry
    {
        public Field ProfileId { get; set; }
        public Title Title { get; set; }
    }

    public class AccountFeed
    {
        public List<AccountEntry> Entries { get; set; }
    }

    public class DataQuery
    {
        /// <summary>
        /// The url is ignored here, while the real DataQuery takes the feed address it will
        /// request; this stub never reaches the network and answers from the visits file.
        /// </summary>
        public DataQuery(string url)
        {
        }

        public string Ids { get; set; }
        public string Metrics { get; set; }
        public string Dimensions { get; set; }
        public string Sort { get; set; }
        public int NumberToRetrieve { get; set; }
        public string GAStartDate { get; set; }
        public string GAEndDate { get; set; }
    }

    public class DataEntry
    {
        public List<Field> Dimensions { get; set; }
        public List<Metric> Metrics { get; set; }
    }

    public class DataFeed
    {
        public List<DataEntry> Entries { get; set; }
    }

    public class AnalyticsService
    {
        public AnalyticsService(string applicationName)
        {
        }

        /// <summary>Accepted as given: there is no sign-in service here.</summary>
        public void setUserCredentials(string username, string password)
        {
        }

        /// <summary>Each profile of the visits file once, in file order.</summary>
        public AccountFeed Query(AccountQuery query)
        {
            string[] header;
            return new AccountFeed
            {
                Entries = ReadVisits(out header).GroupBy(v => v[0])
                    .Select(g => new AccountEntry { ProfileId = new Field { Value = g.Key }, Title = new Title { Text = g.First()[1] } })
                    .ToList()
            };
        }

        /// <summary>Counts the profile's visits from the start date to the end date inclusive,
        /// grouped by the requested dimensions, ordered by Sort.</summary>
        public DataFeed Query(DataQuery query)
        {
            // Only ga:visits is counted here, while the real service also answers other metrics,
            // such as ga:pageviews, and returns one Metric per requested metric.
            if (query.Metrics != "ga:visits")
            {
                throw new ArgumentException("Metric not served: " + query.Metrics);
            }
            string[] header;
            List<string[]> visits = ReadVisits(out header);
            DateTime start = DateTime.ParseExact(query.GAStartDate, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            DateTime end = DateTime.ParseExact(query.GAEndDate, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            string[] dimensions = Split(query.Dimensions);
            Func<string[], DateTime, string>[] readers = dimensions.Select(d => Reader(d, header)).ToArray();

            var rows = visits
                .Select(v => new { Visit = v, Time = DateTime.ParseExact(v[2], "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) })
                .Where(v => v.Visit[0] == query.Ids && v.Time.Date >= start && v.Time.Date <= end)
                .Select(v => readers.Select(r => r(v.Visit, v.Time)).ToArray())
                .GroupBy(values => string.Join("\n", values))
                .Select(g => new { Values = g.First(), Count = g.Count() });

            var sorted = rows.OrderBy(r => 0);
            foreach (string field in Split(query.Sort))
            {
                string name = field.TrimStart('-');
                bool descending = field.StartsWith("-");
                int index = Array.IndexOf(dimensions, name);
                if (name == query.Metrics)
                {
                    sorted = descending ? sorted.ThenByDescending(r => r.Count) : sorted.ThenBy(r => r.Count);
                }
                else if (index >= 0)
                {
                    sorted = descending ? sorted.ThenByDescending(r => r.Values[index], StringComparer.Ordinal)
                                        : sorted.ThenBy(r => r.Values[index], StringComparer.Ordinal);
                }
                else
                {
                    throw new ArgumentException("Sort field not requested: " + name);
                }
            }

            var result = query.NumberToRetrieve > 0 ? sorted.Take(query.NumberToRetrieve) : sorted;
            return new DataFeed
            {
                Entries = result.Select(r => new DataEntry
                {
                    Dimensions = r.Values.Select(v => new Field { Value = v }).ToList(),
                    Metrics = new List<Metric> { new Metric { IntegerValue = r.Count } }
                }).ToList()
            };
        }

        static Func<string[], DateTime, string> Reader(string dimension, string[] header)
        {
            switch (dimension)
            {
                case "ga:date": return (v, t) => t.ToString("yyyyMMdd");
                case "ga:month": return (v, t) => t.ToString("MM");
                case "ga:hour": return (v, t) => t.ToString("HH");
            }
            // Only ga:date, ga:month, ga:hour and the dimension columns named in the file's header
            // (browser, country) are served; the real service offers many more dimensions.
            int column = Array.IndexOf(header, dimension.Substring(dimension.IndexOf(':') + 1), 3);
            if (!dimension.StartsWith("ga:") || column < 0)
            {
                throw new ArgumentException("Dimension not served: " + dimension);
            }
            return (v, t) => v[column];
        }

        static string[] Split(string fields)
        {
            return (fields ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        static List<string[]> ReadVisits(out string[] header)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["AnalyticsStub.DataFile"]);
            string[] lines = File.ReadAllLines(path).Where(l => l.Trim().Length > 0).ToArray();
            header = lines[0].Split(',');
            return lines.Skip(1).Select(l => l.Split(',')).ToList();
        }
    }
}
