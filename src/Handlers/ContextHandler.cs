/*
 * Runs ahead of the API controllers as a message handler. It resolves the site from the request's
 * host and port and stores it in SiteContext, together with a location taken from the browser's
 * first preferred language. Requests for an unknown site stop here with a 403 and never reach a
 * controller.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using MelraDex.Core;
using MelraDex.Core.Data.Entities;
using MelraDex.Core.Services;

namespace MelraDex.Web.RESTApi.Handlers
{
    /// <summary>
    /// Message handler for setting the context
    /// </summary>
    public class ContextHandler : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Authority includes the port when it is not the default, so the same host on another
            // port is looked up separately.
            var site = GetSite(request.RequestUri.Authority);

            if (site == null)
            {
                Log.Error("Site not found for " + request.RequestUri.Host);
                var exceptionResponse = new HttpResponseMessage(HttpStatusCode.Forbidden);
                // A completed task returns the 403 without calling the inner handler.
                var tcs = new TaskCompletionSource<HttpResponseMessage>();
                tcs.SetResult(exceptionResponse);
                return tcs.Task;
            }

            // Set the site context
            SiteContext.Create(site);
            
            // Set location
            SiteContext.Current.Location = GetUserLocationFromRequestParameters();
            
            // Site and location are set before passing the request on, so that code further down
            // can read SiteContext.Current.
            return base.SendAsync(request, cancellationToken);
        }

        private Site GetSite(string hostUrl)
        {
            Site site = null;

            if (!string.IsNullOrEmpty(hostUrl))
            {
                var siteService = ServiceFactory.CreateService<SiteService>();
                site = siteService.GetSiteByApiAlias(hostUrl);

                // If the full host has no alias, a second lookup drops the leading "api." prefix,
                // so api.host.tld is tried again as host.tld.
                if (site == null && hostUrl.StartsWith("api."))
                {
                    site = siteService.GetSiteByApiAlias(hostUrl.Substring("api.".Length));
                }
            }

            return site;
        }

        private GeoLocation GetUserLocationFromRequestParameters()
        {
            // US remains the country whenever the header is absent or empty, or cannot be mapped
            // to a region.
            var countryCode = "US";
            var userLanguages = HttpContext.Current.Request.UserLanguages;
            if (userLanguages != null && userLanguages.Length > 0)
            {
                if (!string.IsNullOrEmpty(userLanguages[0]))
                {
                    try
                    {
                        // Only the first Accept-Language entry is used; a neutral tag such as "de"
                        // becomes the specific culture "de-DE", whose region gives "DE".
                        var cultureInformation = CultureInfo.CreateSpecificCulture(userLanguages[0]);
                        if (cultureInformation != null)
                        {
                            // Get the two letter ISO name
                            var regionInfo = new RegionInfo(cultureInformation.LCID);
                            countryCode = regionInfo.TwoLetterISORegionName;
                        }
                    }
                    catch (ArgumentException)
                    {
                        // Do nothing
                    }
                    catch (NullReferenceException)
                    {
                        // Do nothing
                    }
                }
            }
            
            //Get Country by iso
            var country = ServiceFactory.CreateService<LocationService>().GetCountryByIsoCode(countryCode);

            //Create GeoLocation from it

            return new GeoLocation(country.Flag1, country.Flag2, country.Flag3, country.Flag4, 0);
        }
    }
}
