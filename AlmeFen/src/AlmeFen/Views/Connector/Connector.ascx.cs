/*
 * Code-behind for the connector user control; each time the control loads, it appends a line to
 * the module's text log.
 */
using EPiServer.Core;
using System.IO;
using System.Web.UI;
using System.Web;
using System;
using EPiServer.Data;

namespace AlmeFen.Views.Connector
{
    public class Connector : System.Web.UI.UserControl
    {
        public static void Log(String msg)
        {

            var logFile = Path.Combine(HttpRuntime.AppDomainAppPath, @"modules\AlmeFen\App_Data\EPiServerHelper_Log.txt").ToString();

            // Sharing ConnectorModels.LogFileLock with the controller's logger serializes writes
            // from both classes to the same file.
            lock (global::Connector.Models.ConnectorModels.LogFileLock)
            {
                if (!File.Exists(logFile))
                {
                    // Create a file to write to.
                    using (StreamWriter sw = File.CreateText(logFile))
                    {
                        sw.WriteLine((DateTime.Now) + " -- " + msg);
                    }
                }
                else
                {
                    // This text is always added, making the file longer over time
                    // if it is not deleted.
                    using (StreamWriter sw = File.AppendText(logFile))
                    {
                        sw.WriteLine((DateTime.Now) + " -- " + msg);
                    }
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The line starts with the Info level number, so after the timestamp it reads "2
            // Connector loaded Load()".
            Log(AlmeFen.Models.ClsLog.LEVEL_INFO + " Connector loaded " + "Load()");
        }
    }
}
