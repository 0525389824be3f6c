using System.Web;
using MelraDex.Core.Data.Entities;

namespace MelraDex.Web.RESTApi
{
    /// <summary>
    /// The site and location of the current request, kept in the request's items.
    /// </summary>
    public class SiteContext
    {
        private const string ItemKey = "MelraDex.SiteContext";

        private SiteContext(Site site)
        {
            Site = site;
        }

        public static SiteContext Current
        {
            get { return HttpContext.Current.Items[ItemKey] as SiteContext; }
        }

        public Site Site { get; }

        public GeoLocation Location { get; set; }

        public static SiteContext Create(Site site)
        {
            var context = new SiteContext(site);
            HttpContext.Current.Items[ItemKey] = context;
            return context;
        }
    }
}
