/*
 * Model types for analytics reports. ReportQuery collects a profile, one metric, dimensions, sort
 * order, a date window and an optional row cap, which StatisticsHelper turns into a feed request.
 * The results come back as a Report of ReportData rows, each mapping dimension names to values
 * with one integer metric. SortBy holds one lowercased field name and a direction, Profile one
 * account profile, and ReportMetaData the choice lists shown beside a report.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AnalyticsGadget.Models
{
    public class SortBy
    {
        string dataField;
        SortDirection direction;

        public string DataField
        {
            get { return dataField; }
            set { dataField = value; }
        }

        public SortDirection Direction
        {
            get { return direction; }
            set { direction = value; }
        }

    }

    public class Report
    {
        /// <summary>
        /// Starts at Day; StatisticsHelper.GetReport replaces this with the query's timespan.
        /// </summary>
        public Report()
        {
            CurrentTimespan = Timespan.Day;
        }

        string name;
        Timespan timespan;
        string profileID;
        List<ReportData> items;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public Timespan CurrentTimespan
        {
            get { return timespan; }
            set { timespan = value; }
        }
        public string CurrentProfileID
        {
            get { return profileID; }
            set { profileID = value; }
        }
        public List<ReportData> DataItems
        {
            get { return items; }
            set { items = value; }
        }

        /// <summary>
        /// Sum gives 0 for an empty list; like MinValue and MaxValue, it needs DataItems to be set
        /// first.
        /// </summary>
        public int Total
        {
            get { return DataItems.Sum(di => di.Value); }
        }

        /// <summary>
        /// Min and Max throw InvalidOperationException when DataItems holds no rows, which happens
        /// when the feed returns no entries.
        /// </summary>
        public int MinValue
        {
            get { return DataItems.Min(di => di.Value); }
        }

        public int MaxValue
        {
            get { return DataItems.Max(di => di.Value); }
        }

    }

    public class ReportQuery
    {

        List<DimensionType> _dimensionList;
        List<SortBy> _sortByList;

        DateTime? _startDate, _stopDate;
        string _profileID;
        MetricType _metric;
        Timespan _timespan;
        int _maxRecords;


        /// <summary>
        /// Profile and metric are fixed here; dimensions and sorts start empty and are added
        /// afterwards.
        /// </summary>
        public ReportQuery(string profileID, MetricType metric)
        {
            ProfileID = profileID;
            Metric = metric;
            _dimensionList = new List<DimensionType>();
            _sortByList = new List<SortBy>();
        }

        #region Public Properties

        public DateTime? StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }

        public DateTime? StopDate
        {
            get { return _stopDate; }
            set { _stopDate = value; }
        }

        public string ProfileID
        {
            get { return _profileID; }
            private set { _profileID = value; }
        }

        public MetricType Metric
        {
            get { return _metric; }
            private set { _metric = value; }
        }

        /// <summary>
        /// Set only by SetTimespan; until that is called, the date window stays null and no dates
        /// go into the request.
        /// </summary>
        public Timespan Timespan
        {
            get { return _timespan; }
            private set { _timespan = value; }
        }

        /// <summary>
        /// Returns a copy, so items can only be added through AddDimension. Position matters
        /// because StatisticsHelper pairs each returned feed dimension with the one at the same
        /// index.
        /// </summary>
        public DimensionType[] Dimensions
        {
            get { return _dimensionList.ToArray(); }
        }

        /// <summary>
        /// The first entry is the primary sort, and later ones break ties.
        /// </summary>
        public SortBy[] SortByList
        {
            get { return _sortByList.ToArray(); }
        }

        /// <summary>
        /// Zero, the default, leaves the request's row count unset.
        /// </summary>
        public int MaxRecords
        {
            get { return _maxRecords; }
            set { _maxRecords = value; }
        }

        #endregion

        /// <summary>
        /// Field names are lowercased enum names, e.g. DimensionType.Browser becomes browser, which
        /// StatisticsHelper then prefixes to ga:browser.
        /// </summary>
        public void AddSortBy(DimensionType dimension, SortDirection direction)
        {
            AddSortBy(dimension.ToString().ToLower(), direction);
        }

        public void AddSortBy(MetricType metric, SortDirection direction)
        {
            AddSortBy(metric.ToString().ToLower(), direction);
        }

        void AddSortBy(string dataField, SortDirection direction)
        {
            _sortByList.Add(new SortBy { DataField = dataField, Direction = direction });
        }

        public void AddDimension(DimensionType dimension)
        {
            _dimensionList.Add(dimension);
        }

        /// <summary>
        /// The window ends now and reaches back one calendar year, one calendar month, seven days
        /// or one day; for Week, a query run now covers the last seven days up to this moment. A
        /// value outside these four cases leaves StartDate as it was.
        /// </summary>
        public void SetTimespan(Timespan timespan)
        {
            this.Timespan = timespan;
            StopDate = DateTime.Now;

            switch (timespan)
            {
                case Timespan.Year:
                    StartDate = StopDate.Value.AddYears(-1);
                    break;

                case Timespan.Month:
                    StartDate = StopDate.Value.AddMonths(-1);
                    break;

                case Timespan.Week:
                    StartDate = StopDate.Value.AddDays(-7);
                    break;

                case Timespan.Day:
                    StartDate = StopDate.Value.AddDays(-1);
                    break;
            }

        }


    }

    public class ReportMetaData
    {
        List<Profile> profiles;
        string[] timespans;

        public List<Profile> Profiles
        {
            get { return profiles; }
            set { profiles = value; }
        }

        public string[] Timespans
        {
            get { return timespans; }
            set { timespans = value; }
        }


    }

    public class ReportData
    {

        /// <summary>
        /// Keys are dimension enum names such as Date or Browser. Add overwrites a repeated key,
        /// and the indexer throws KeyNotFoundException for a key that was never added.
        /// </summary>
        Dictionary<string, string> _data;
        int _value;

        public ReportData()
        {
            _data = new Dictionary<string, string>();
        }

        public void Add(string key, string value)
        {
            _data[key] = value;
        }
        public string this[string key]
        {
            get { return _data[key]; }
        }

        public string[] Keys
        {
            get { return _data.Keys.ToArray(); }
        }

        /// <summary>
        /// The row's metric count, taken from the first metric of the feed entry.
        /// </summary>
        public int Value
        {
            get { return _value; }
            set { _value = value; }
        }

    }

    public class Profile
    {

        string _ID;
        string _name;

        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }




}
