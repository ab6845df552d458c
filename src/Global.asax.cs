using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace AnalyticsGadget
{
    /// <summary>
    /// Serves the gadgets on their own, in place of the CMS dashboard that would embed them.
    /// </summary>
    public class GadgetApplication : HttpApplication
    {
        protected void Application_Start()
        {
            RouteTable.Routes.MapRoute("Gadget", "{controller}/{action}", new { action = "Index" });
        }
    }
}
