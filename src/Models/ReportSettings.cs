/*
 * Stores one gadget's profile and timespan as a dynamic data store record, with Id as its
 * identity.
 */
using System;
using EPiServer.Data;
using EPiServer.Data.Dynamic;

namespace AnalyticsGadget.Models
{
    public class ReportSettings : IDynamicData
    {
        public Guid GadgetId { get; set; }
        public string ProfileID { get; set; }
        public Timespan Timespan { get; set; }
        public Identity Id { get; set; }
    }
}
