/*
 * HTTP module that configures Web API once per process, on the first Init call. It puts a JSONP
 * formatter first, makes JSON enums serialize as names, registers areas, then adds four api
 * routes. Routes match in registration order, so a letters-only second segment is tried as an
 * action before id-style routes. For example, api/products/reviews/5 matches ActionApiWithId. In
 * api/products/5, the 5 fails the letters-only action constraint. The three-segment WithActionApi
 * route does not fit, so the request falls through to WithControllerApi with action List.
 */
using System.Web;
using System.Net.Http.Formatting;
using System.Web.Http;
using System.Web.Routing;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SeldaZa.WebApi.Filters;

//alias static methods
using web = System.Web;
using routing = System.Web.Routing;
using http = System.Web.Http;
using mediaTypeFormatting = System.Net.Http.Formatting;
using mvc = System.Web.Mvc;

namespace SeldaZa.WebApi
{
    public class WebApiModule : IHttpModule
    {
        /// <summary>
        /// These static fields are shared by every module instance, since ASP.NET may create
        /// several HttpApplication objects that each call Init.
        /// </summary>
        private static bool applicationStarted = false;
        private static object applicationStartLock = new object();

        public void Dispose() { }
        public void Init(HttpApplication context)
        {
            //attach on first call
            if (!applicationStarted)
            {
                lock (applicationStartLock)
                {
                    // Rechecked inside the lock so a thread that waited behind the first one does
                    // not add formatters and routes a second time.
                    if (!applicationStarted)
                    {
                        // Inserted at index 0 so it sits ahead of the default formatters in the
                        // collection.
                        http.GlobalConfiguration.Configuration.Formatters.Insert(0, new JsonpFormatter());
                        mediaTypeFormatting.JsonMediaTypeFormatter jsonFormatter = http.GlobalConfiguration.Configuration.Formatters.JsonFormatter;
                        // Makes the JSON formatter write enum values by name, for example
                        // Shippable as "Separately" instead of 2.
                        jsonFormatter.SerializerSettings.Converters.Add(new StringEnumConverter());

                        //Register our routing
                        mvc.AreaRegistration.RegisterAllAreas();
                        
                        //Register route to allow for Action aliases 
                        http.RouteCollectionExtensions.MapHttpRoute(
                            routes: RouteTable.Routes,
                            name: "ActionApi",
                            routeTemplate: "api/{controller}/{action}",
                            defaults: null,
                            constraints: new { action = "[a-zA-Z]+" });
                            
                        //Register route to allow for Action aliases 
                        http.RouteCollectionExtensions.MapHttpRoute(
                            routes: RouteTable.Routes,
                            name: "ActionApiWithId",
                            routeTemplate: "api/{controller}/{action}/{id}",
                            defaults: null,
                            constraints: new { action = "[a-zA-Z]+" });

                        //Register route to allow for controllers with actions and specific IDs
                        http.RouteCollectionExtensions.MapHttpRoute(
                            routes: RouteTable.Routes,
                            name: "WithActionApi",
                            routeTemplate: "api/{controller}/{id}/{action}");

                        //Register route to allow for controllers with default actions w/ IDs
                        http.RouteCollectionExtensions.MapHttpRoute(
                            routes: RouteTable.Routes,
                            name: "WithControllerApi",
                            routeTemplate: "api/{controller}/{id}",
                            defaults: new { action = "List", id = http.RouteParameter.Optional });

                        // Set last, after every registration above has run, so later Init calls
                        // skip the whole block.
                        applicationStarted = true;
                    }
                }
            }
        }
    }
}
