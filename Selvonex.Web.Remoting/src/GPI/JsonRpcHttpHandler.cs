using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using Newtonsoft.Json.Linq;
using Selvonex.Web.Remoting.Serialization.Json;

namespace GPI.JsonRPC.Channels.Http
{
	/// <summary>
	/// Serves JSON-RPC over HTTP POST: the method named in the request is looked up on the
	/// interface given to UseService, its parameters are bound from the request's params array
	/// (optional ones may be left out), and the result or the error message is written back.
	/// </summary>
	public abstract class JsonRpcHttpHandler : IHttpHandler
	{
		private Type _contract;
		private object _service;
		private bool _initialized;

		public bool IsReusable
		{
			get { return false; }
		}

		/// <summary>
		/// Called once, before the first request, to register the service.
		/// </summary>
		protected virtual void Initialize()
		{
		}

		protected void UseService<T>( T pService )
		{
			_contract = typeof( T );
			_service = pService;
		}

		public void ProcessRequest( HttpContext pContext )
		{
			string body;
			using( var reader = new StreamReader( pContext.Request.InputStream, pContext.Request.ContentEncoding ) )
			{
				body = reader.ReadToEnd();
			}
			pContext.Response.ContentType = "application/json";
			pContext.Response.ContentEncoding = System.Text.Encoding.UTF8;
			pContext.Response.Write( Answer( body ) );
		}

		/// <summary>
		/// Runs the JSON-RPC request and gives the answer, a result or an error message.
		/// </summary>
		protected string Answer( string pRequest )
		{
			if( !_initialized )
			{
				Initialize();
				_initialized = true;
			}

			JToken id = null;
			object answer;
			try
			{
				var request = JsonMapper.ToObject<JObject>( pRequest );
				id = request["id"];
				answer = new { id, result = Invoke( (string)request["method"], request["params"] as JArray ?? new JArray() ) };
			}
			catch( Exception e )
			{
				var error = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				answer = new { id, error = new { message = error.Message } };
			}
			return JsonMapper.ToJson( answer, false );
		}

		private object Invoke( string pMethod, JArray pParams )
		{
			var method = new[] { _contract }.Concat( _contract.GetInterfaces() )
				.SelectMany( type => type.GetMethods() )
				.FirstOrDefault( m => m.Name == pMethod && m.GetParameters().Count( p => !p.IsOptional ) <= pParams.Count && m.GetParameters().Length >= pParams.Count );
			if( method == null )
			{
				throw new MissingMethodException( _contract.Name, pMethod );
			}

			var parameters = method.GetParameters();
			var args = new object[parameters.Length];
			for( var i = 0; i < parameters.Length; i++ )
			{
				args[i] = i < pParams.Count ? pParams[i].ToObject( parameters[i].ParameterType ) : parameters[i].DefaultValue;
			}
			return method.Invoke( _service, args );
		}
	}
}
