/*
 * Serves a statistics gadget. Each request looks up that gadget's saved profile and timespan by
 * gadget id in an EPiServer dynamic data store, then asks the subclass's GetReport for the
 * matching analytics data. It renders the Index view with the report and the profile and timespan
 * lists for the picker. Update first overwrites and saves the settings, then renders the same view
 * as Index.
 */
using System;
using System.Linq;
using System.Web.Mvc;

using EPiServer.Data.Dynamic;

using Google.GData.Analytics;
using AnalyticsGadget.Models;

namespace AnalyticsGadget.Controllers
{
    public abstract class BaseStatisticsController : Controller
    {
        public ActionResult Index(Guid GadgetId)
        {
            ReportSettings settings = LoadSettings(GadgetId);

            ReportModel model = new ReportModel();
            // The report always follows the stored settings, so a gadget seen for the first time
            // gets the defaults created in LoadSettings.
            model.Report = GetReport(settings.ProfileID, settings.Timespan);
            model.MetaData = new ReportMetaData { Profiles = StatisticsHelper.Profiles, Timespans = StatisticsHelper.Timespans };
            return View("Index", model);

        }

        [HttpPost, ValidateInput(false)]
        public ActionResult Update(string profileID, Timespan timespan, Guid GadgetId)
        {
            ReportSettings settings = LoadSettings(GadgetId);
            settings.Timespan = timespan;
            settings.ProfileID = profileID;
            // Saving comes before building the report, so the chosen profile and timespan stay
            // stored even if the report query then throws.
            SaveSettings(settings);

            ReportModel model = new ReportModel();
            model.Report = GetReport(settings.ProfileID, settings.Timespan);
            model.MetaData = new ReportMetaData { Profiles = StatisticsHelper.Profiles, Timespans = StatisticsHelper.Timespans };
            return View("Index", model);

        }

        protected void SaveSettings(ReportSettings settings)
        {
            //Create a new dynamic data store (or retrieve handle to existing).
            DynamicDataStore store = DynamicDataStoreFactory.Instance.GetStore("AnalyticsGadgetStore");
            if (store == null)
            {
                store = DynamicDataStoreFactory.Instance.CreateStore("AnalyticsGadgetStore", typeof(ReportSettings));
            }

            //Save in the dynamic data store
            store.Save(settings);
        }

        protected ReportSettings LoadSettings(Guid gadgetId)
        {
            //Create a new dynamic data store (or retrieve handle to existing).
            DynamicDataStore store = DynamicDataStoreFactory.Instance.GetStore("AnalyticsGadgetStore");
            // The store is bound to the ReportSettings type and created on first use, so loading
            // and saving need no setup done elsewhere.
            if (store == null)
            {
                store = DynamicDataStoreFactory.Instance.CreateStore("AnalyticsGadgetStore", typeof(ReportSettings));
            }

            //Look up the settings for this gadget in the dynamic data store
            ReportSettings result = store.Find<ReportSettings>("GadgetId", gadgetId).FirstOrDefault();
            if (result != null)
            {
                return result;
            }

            // With no saved row, the defaults are the first profile from the account feed and a
            // one-month span. Building them queries the analytics service, and an account with no
            // profiles makes this throw.
            result = new ReportSettings { GadgetId = gadgetId, ProfileID = StatisticsHelper.DefaultProfile.ID, Timespan = Timespan.Month };
            store.Save(result);
            return result;
        }

        protected abstract Report GetReport(string profileID, Timespan timespan);

    }


}
