using System.Security.Principal;
using System.Web.Security;

namespace SeldaZa.WebApi.Filters
{
    /// <summary>
    /// Extends the BasicAuthenticationAttribute to authenticate against the 
    /// system membership.
    /// </summary>
    /// <remarks>
    /// To allow authentication by all users:
    /// [BasicMembershipAuthentication]
    /// 
    /// To allow authentication by users of a certain role:
    /// [BasicMembershipAuthentication(Roles = "Administrator, Superuser")]
    /// </remarks>
    internal class BasicMembershipAuthenticationAttribute : BasicAuthenticationAttribute
    {
        protected override bool TryCreatePrincipal(string user, string password, out IPrincipal principal)
        {
            // The out parameter must be set on every path, so a failed login leaves it null.
            principal = null;
            if (!Membership.Provider.ValidateUser(user, password))
            {
                return false;
            }
            // Roles are looked up only after the password has been validated. They are then fixed
            // into the principal for this request.
            string[] roles = System.Web.Security.Roles.Provider.GetRolesForUser(user);
            principal = new GenericPrincipal(new GenericIdentity(user), roles);
            return true;
        }
    }
}
