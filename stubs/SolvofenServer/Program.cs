// Stand-in for the remote translation server, which cannot be had here. A small console server on
// 127.0.0.1 that implements IRpcMethods in memory over JSON-RPC (see RpcMethods), for the projects
// and users of settings.xml. Start: mono SolvofenServer.exe [port]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using GPI.JsonRPC.Channels.Http;
using Newtonsoft.Json.Linq;
using Selvonex.Web.Remoting;
using Selvonex.Web.Remoting.Serialization.Json;
using SOLVOFEN.SharedData;
using SOLVOFEN.SharedData.POCOs;

namespace SolvofenServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            var settings = Load<Settings>(Path.Combine(folder, "settings.xml"));
            if (args.Length > 0)
            {
                settings.Port = int.Parse(args[0]);
            }
            var methods = new RpcMethods(settings, Load<List<LanguageXlt>>(Path.Combine(folder, "languages.xml")));
            var server = new RpcServer(methods);

            var endPoint = "http://127.0.0.1:" + settings.Port + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(endPoint);
            listener.Start();

            foreach (var project in settings.Projects)
            {
                var token = new RemoteConfig { ProjectID = project.Id, ProjectName = project.Name, AuthorizationUsername = project.UserName, AuthorizationPassword = project.Password }.Encrypt();
                Console.WriteLine("Project {0} ({1})\n  endpoint: {2}rpc.axd\n  token:    {3}", project.Id, project.Name, endPoint, token);
            }
            Console.WriteLine("Listening on {0}", endPoint);

            while (true)
            {
                server.Serve(listener.GetContext());
            }
        }

        private static T Load<T>(string file)
        {
            using (var reader = File.OpenRead(file))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }

    /// <summary>
    /// Answers one JSON-RPC call at a time; a call to a method marked RequiresAuthentication needs
    /// a valid WSSE UsernameToken and gets 401 with a WSSE challenge otherwise.
    /// </summary>
    internal sealed class RpcServer : JsonRpcHttpHandler
    {
        private readonly RpcMethods _methods;

        public RpcServer(RpcMethods methods)
        {
            _methods = methods;
        }

        protected override void Initialize()
        {
            UseService<IRpcMethods>(_methods);
        }

        public void Serve(HttpListenerContext context)
        {
            var body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            string method = null;
            try
            {
                method = (string)JsonMapper.ToObject<JObject>(body)["method"];
            }
            catch (Exception)
            {
            }

            var caller = _methods.Authenticate(context.Request.Headers["X-WSSE"]);
            var protectedMethod = typeof(IRpcMethods).GetMethods().Any(m => m.Name == method && m.IsDefined(typeof(RequiresAuthentication), false));
            Console.WriteLine("{0:s} {1} {2}", DateTime.Now, method, caller == null ? "(anonymous)" : "by " + caller.UserName);
            if (caller == null && protectedMethod)
            {
                context.Response.StatusCode = 401;
                context.Response.AddHeader("WWW-Authenticate", "WSSE realm=\"SOLVOFEN\", profile=\"UsernameToken\"");
                context.Response.Close();
                return;
            }

            _methods.Caller = caller;
            var answer = Encoding.UTF8.GetBytes(Answer(body));
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }
    }
}
