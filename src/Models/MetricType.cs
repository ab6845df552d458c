/*
 * Lists the measures a report can request: ReportQuery takes one as its main value, as the
 * demographics controller does with Visits, and AddSortBy can order rows by one.
 */
namespace AnalyticsGadget.Models
{
    public enum MetricType
    {
        Bounces,
        Entrances,
        Exits,
        NewVisits,
        Pageviews,
        TimeOnPage,
        TimeOnSite,
        Visitors,
        Visits,
        AdClicks,
        AdCost,
        CPC,
        CPM,
        CTR,
        Impressions,
        UniquePageviews,
        ItemRevenue,
        ItemQuantity,
        TransactionRevenue,
        Transactions,
        TransactionShipping,
        TransactionTax,
        UniquePurchases,
        SearchDepth,
        SearchDuration,
        SearchExits,
        SearchRefinements,
        SearchUniques,
        SearchVisits,
        /// <summary>
        /// Goal measures come in numbered sets of four, each set followed by a member whose name
        /// ends in All.
        /// </summary>
        Goal1Completions,
        Goal2Completions,
        Goal3Completions,
        Goal4Completions,
        GoalCompletionsAll,
        Goal1Starts,
        Goal2Starts,
        Goal3Starts,
        Goal4Starts,
        GoalStartsAll,
        Goal1Value,
        Goal2Value,
        Goal3Value,
        Goal4Value,
        GoalValueAll,
        TotalEvents,
        UniqueEvents,
        EventValue,
    }
}
