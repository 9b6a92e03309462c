/*
 * Serves the translation-connector dashboard gadget: it renders the gadget view and exposes JSON
 * endpoints that read, save and delete the connector settings, fetch log entries and related
 * content, and publish content. Each endpoint passes its work straight to the static
 * ConnectorModels helpers. The Log method writes timestamped lines to a text file under the
 * module's App_Data folder. It guards those writes with ConnectorModels.LogFileLock, the same lock
 * object the Connector user control uses for its own writes to that file.
 */
using EPiServer;
using EPiServer.DataAbstraction;
using EPiServer.DataAccess;
using EPiServer.Shell.ViewComposition;
using EPiServer.Web.Mvc;
using EPiServer.Web;
using EPiServer.Shell;
using AlmeFen.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.Mvc;
using AlmeFen;
using Connector.Models;


namespace AlmeFen.Controllers
{
    /// <summary>
    /// Only users granted the GPI_SOLVOFEN_Administrators permission reach these actions; the dashboard
    /// shows the controller as an iframe gadget.
    /// </summary>
    [AuthorizePermission(GPITSCPermissions.GroupName, "GPI_SOLVOFEN_Administrators")]
    [IFrameComponent(Url = "Connector", Categories = "dashboard",
        Title = "Translation Services Connector", Description = "Import / Export Translation.", MaxHeight = 800)]
    public class ConnectorController : Controller
    {
        public static void Log(String msg)
        {

            // The path is rebuilt on each call from the application root, so the file lands in
            // modules\AlmeFen\App_Data beneath the site.
            var logFile = Path.Combine(HttpRuntime.AppDomainAppPath, @"modules\AlmeFen\App_Data\EPiServerHelper_Log.txt").ToString();

            // The shared lock keeps concurrent requests from interleaving lines. Because the
            // create-or-append choice is made inside the lock, two first writers cannot both try
            // to create the file.
            lock (ConnectorModels.LogFileLock)
            {
                if (!System.IO.File.Exists(logFile))
                {
                    // Create a file to write to.
                    using (StreamWriter sw = System.IO.File.CreateText(logFile))
                    {
                        sw.WriteLine((DateTime.Now) + " -- " + msg);
                    }
                }
                else
                {
                    // This text is always added, making the file longer over time
                    // if it is not deleted.
                    using (StreamWriter sw = System.IO.File.AppendText(logFile))
                    {
                        sw.WriteLine((DateTime.Now) + " -- " + msg);
                    }
                }
            }
        }

        public ActionResult Index()
        {
            try
            {
                return View();
            }
            catch (Exception ex)
            {
                // The exception code, message and inner exception are logged first. The bare throw
                // then passes the original exception and its stack trace on to the caller.
                Log(string.Format("{0} {1} {2}|| {3} Index()", (int)enumLogging.Exception, CultureInfo.InvariantCulture, ex.Message, ex.InnerException));
                throw;
            }
        }



        [HttpPost]
        public void SaveConnectorSettings(SettingsModel model)
        {
            // Settings are saved only when the token or the endpoint holds text. A post with both
            // empty is ignored, and the client gets no response body either way.
            if (string.IsNullOrEmpty(model.AuthorizationToken) && string.IsNullOrEmpty(model.SolvofenServerEndPoint))
            {
            }
            else
            {
                ConnectorModels.SaveSettings(model);
            }
        }

        [HttpGet]
        public JsonResult GetConnectorSettings()
        {
            SettingsModel settings = ConnectorModels.LoadSettings();
            // MVC refuses to return JSON from a GET request unless AllowGet is passed.
            return Json(settings, JsonRequestBehavior.AllowGet);
        }


        [HttpPost]
        [ValidateAntiForgeryToken]
        public void DeleteConnectorSettings()
        {
            ConnectorModels.DeleteSettings();
        }


        /// <summary>
        /// daysBack is -1 when the client omits it; how that value is read is decided by
        /// ConnectorModels.GetLogEntries.
        /// </summary>
        [HttpPost]
        public JsonResult GetLogEntries(int daysBack = -1)
        {
            IEnumerable<string> events = ConnectorModels.GetLogEntries(daysBack);
            return Json(events, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public JsonResult GetRelatedContent(int IdContent)
        {
            IEnumerable<string> content = ConnectorModels.GetRelatedContent(IdContent);
            return Json(content, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public JsonResult PublishContent(string[] contentIds)
        {
            var ret = ConnectorModels.Publish(contentIds);
            return Json(ret, JsonRequestBehavior.AllowGet);
        }

    }
}
