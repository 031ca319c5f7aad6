using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace SeldaZa.WebApi.Filters
{
    /// <summary>
    /// Lets a request in when its "Authorization: Basic base64(user:password)" header names a user
    /// that TryCreatePrincipal accepts and, when Roles is set, that is in one of those comma separated
    /// roles. Any other request is answered 401 with a Basic challenge.
    /// </summary>
    public abstract class BasicAuthenticationAttribute : AuthorizationFilterAttribute
    {
        public string Roles { get; set; }

        protected abstract bool TryCreatePrincipal(string user, string password, out IPrincipal principal);

        public override void OnAuthorization(HttpActionContext actionContext)
        {
            AuthenticationHeaderValue authorization = actionContext.Request.Headers.Authorization;
            string[] credentials = null;
            if (authorization != null && authorization.Scheme == "Basic" && authorization.Parameter != null)
            {
                try
                {
                    credentials = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Parameter)).Split(new[] { ':' }, 2);
                }
                catch (FormatException) { }
            }
            IPrincipal principal;
            if (credentials != null && credentials.Length == 2 && TryCreatePrincipal(credentials[0], credentials[1], out principal)
                && (string.IsNullOrEmpty(Roles) || Roles.Split(',').Any(role => principal.IsInRole(role.Trim()))))
            {
                Thread.CurrentPrincipal = principal;
                if (HttpContext.Current != null) HttpContext.Current.User = principal;
                return;
            }
            actionContext.Response = new HttpResponseMessage(HttpStatusCode.Unauthorized);
            actionContext.Response.Headers.WwwAuthenticate.Add(new AuthenticationHeaderValue("Basic", "realm=\"" + actionContext.Request.RequestUri.Host + "\""));
        }
    }
}
