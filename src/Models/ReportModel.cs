/*
 * Pairs a report with the profile and timespan choice lists that the Index view renders together.
 */
namespace AnalyticsGadget.Models
{
    public class ReportModel
    {
        Report report;
        ReportMetaData metaData;

        public Report Report
        {
            get { return report; }
            set { report = value; }
        }

        public ReportMetaData MetaData
        {
            get { return metaData; }
            set { metaData = value; }
        }
    }
}
