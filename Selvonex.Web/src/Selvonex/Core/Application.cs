using System;
using System.IO;
using System.Web.Hosting;

namespace Selvonex.Core
{
    /// <summary>
    /// Facts about the running application.
    /// </summary>
    public static class Application
    {
        /// <summary>
        /// Joins the parts into a file path. A leading "~/" stands for the web application's folder
        /// when hosted, and for the application's base folder otherwise.
        /// </summary>
        public static string GetFilePath(string[] parts)
        {
            var path = string.Concat(parts);
            if (!path.StartsWith("~/"))
            {
                return path;
            }
            var root = HostingEnvironment.ApplicationPhysicalPath ?? AppDomain.CurrentDomain.BaseDirectory;
            return Path.Combine(root, path.Substring(2).Replace('/', Path.DirectorySeparatorChar));
        }
    }
}
