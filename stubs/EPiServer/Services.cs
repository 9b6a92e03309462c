// Stand-in for the CMS host program (EPiServer): the services the add-on asks the service locator
// for, the language branches, the current user, permissions and the attributes the add-on uses.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Web;
using EPiServer.Core;
using EPiServer.DataAbstraction;
using EPiServer.DataAccess;
using EPiServer.Security;

namespace EPiServer
{
    public interface IContentLoader
    {
        T Get<T>(ContentReference contentLink);
        T Get<T>(ContentReference contentLink, LoaderOptions options);
        bool TryGet<T>(ContentReference contentLink, out T content);
        IEnumerable<T> GetChildren<T>(ContentReference contentLink);
        IEnumerable<T> GetChildren<T>(ContentReference contentLink, LoaderOptions options);
        IEnumerable<IContent> GetAncestors(ContentReference contentLink);
    }

    public interface IContentRepository : IContentLoader
    {
        /// <summary>
        /// A new, unsaved version of the content in the language, made from its master language.
        /// </summary>
        T CreateLanguageBranch<T>(ContentReference contentLink, LoaderOptions options) where T : IContentData;

        ContentReference Save(IContent content, SaveAction action);
    }

    public interface IContentVersionRepository
    {
        IEnumerable<ContentVersion> List(ContentReference contentLink);
    }

    public sealed class ContentVersion
    {
        public ContentReference ContentLink { get; set; }
        public string LanguageBranch { get; set; }
        public string Name { get; set; }
        public VersionStatus Status { get; set; }
        public string SavedBy { get; set; }
        public DateTime Saved { get; set; }
    }
}

namespace EPiServer.DataAccess
{
    public enum SaveAction
    {
        Save,
        Publish
    }
}

namespace EPiServer.DataAbstraction
{
    public sealed class LanguageBranch
    {
        public LanguageBranch(string languageId)
        {
            LanguageID = languageId;
            Culture = new CultureInfo(languageId);
        }

        public string LanguageID { get; private set; }
        public CultureInfo Culture { get; private set; }
    }

    public interface ILanguageBranchRepository
    {
        IList<LanguageBranch> ListEnabled();
    }
}

namespace EPiServer.ServiceLocation
{
    /// <summary>
    /// Hands out the one content store for every service interface it implements.
    /// </summary>
    public sealed class ServiceLocator
    {
        private static readonly Lazy<ServiceLocator> _current = new Lazy<ServiceLocator>(() => new ServiceLocator());
        private readonly ContentStore _store = new ContentStore();

        public static ServiceLocator Current
        {
            get { return _current.Value; }
        }

        public T GetInstance<T>()
        {
            return (T)(object)_store;
        }
    }
}

namespace EPiServer.Security
{
    public enum AccessLevel
    {
        NoAccess,
        Read
    }

    /// <summary>
    /// Who may read a page: everybody when Readers is empty.
    /// </summary>
    public sealed class AccessControlList
    {
        public List<string> Readers { get; set; } = new List<string>();

        public AccessLevel QueryAccess(IPrincipal principal)
        {
            return Readers.Count == 0 || (principal != null && Readers.Contains(principal.Identity.Name)) ? AccessLevel.Read : AccessLevel.NoAccess;
        }
    }

    public static class PrincipalAccessor
    {
        public static IPrincipal Current
        {
            get { return HttpContext.Current != null ? HttpContext.Current.User : Thread.CurrentPrincipal; }
        }
    }

    public sealed class PermissionType
    {
        public PermissionType(string groupName, string name)
        {
            GroupName = groupName;
            Name = name;
        }

        public string GroupName { get; private set; }
        public string Name { get; private set; }

        /// <summary>
        /// The users granted this permission: the appSetting "episerver:permission:Group:Name", a
        /// comma-separated list of user names.
        /// </summary>
        public bool IsPermitted(IPrincipal principal)
        {
            var users = (ConfigurationManager.AppSettings["episerver:permission:" + GroupName + ":" + Name] ?? string.Empty)
                .Split(',').Select(u => u.Trim());
            return principal != null && principal.Identity.IsAuthenticated && users.Contains(principal.Identity.Name);
        }
    }

    /// <summary>
    /// Signs in the one user configured by the appSettings "episerver:signin:user" and
    /// "episerver:signin:password" through HTTP Basic authentication, and asks for it on a 401.
    /// </summary>
    public sealed class SignInModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.AuthenticateRequest += (sender, e) =>
            {
                var context = ((HttpApplication)sender).Context;
                var header = context.Request.Headers["Authorization"];
                if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return;
                string credentials;
                try
                {
                    credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
                }
                catch (FormatException)
                {
                    return;
                }
                var user = ConfigurationManager.AppSettings["episerver:signin:user"];
                if (!string.IsNullOrEmpty(user) && credentials == user + ":" + ConfigurationManager.AppSettings["episerver:signin:password"])
                {
                    context.User = new GenericPrincipal(new GenericIdentity(user, "Basic"), new string[0]);
                    Thread.CurrentPrincipal = context.User;
                }
            };
            application.EndRequest += (sender, e) =>
            {
                var context = ((HttpApplication)sender).Context;
                if (context.Response.StatusCode == 401) context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"CMS\"");
            };
        }

        public void Dispose()
        {
        }
    }
}

namespace EPiServer.DataAnnotations
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PermissionTypesAttribute : Attribute
    {
    }
}

namespace EPiServer.Web.Mvc
{
    /// <summary>
    /// Lets only users granted the permission reach the controller; others get 401.
    /// </summary>
    public sealed class AuthorizePermissionAttribute : System.Web.Mvc.AuthorizeAttribute
    {
        private readonly PermissionType _permission;

        public AuthorizePermissionAttribute(string groupName, string permissionName)
        {
            _permission = new PermissionType(groupName, permissionName);
        }

        protected override bool AuthorizeCore(HttpContextBase httpContext)
        {
            return _permission.IsPermitted(httpContext.User);
        }
    }
}

namespace EPiServer.Shell.ViewComposition
{
    /// <summary>
    /// Shows a controller as a gadget in an iframe of the CMS's views.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class IFrameComponentAttribute : Attribute
    {
        public string Url { get; set; }
        public string Categories { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int MaxHeight { get; set; }
    }
}
