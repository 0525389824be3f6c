/*
 * Maps Web API routes of the form api/{controller}/{id}, with id optional, and registers the two
 * message handlers in the order requests pass through them.
 */
using System.Web.Http;
using MelraDex.Web.RESTApi.Handlers;

namespace MelraDex.Web.RESTApi
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            config.Routes.MapHttpRoute("DefaultApi", "api/{controller}/{id}", new { id = RouteParameter.Optional });

            // Preflight requests are answered before the site is looked up.
            config.MessageHandlers.Add(new PreflightRequestsHandler());
            config.MessageHandlers.Add(new ContextHandler());
        }
    }
}
