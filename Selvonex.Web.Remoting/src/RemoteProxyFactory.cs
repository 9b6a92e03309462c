/*
 * Turns calls on an interface into HTTP POSTs. Create wraps a RealProxy, and its Invoke receives
 * every call made on the returned transparent proxy and hands the method and arguments to Call.
 * Call numbers the request and posts a JSON body with id, method name and params to the end point,
 * using the given credentials. It then reads the whole answer and either throws when the error is
 * not null or converts the result to the method's return type. Any exception, HTTP failures from
 * GetResponse included, travels back in the ReturnMessage, so the proxy's caller sees it thrown.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Selvonex.Web.Remoting.Serialization.Json;

namespace Selvonex.Web.Remoting
{
	/// <summary>
	/// Makes proxies of remote interfaces: each call is posted to the end point as a JSON-RPC
	/// request, and the answer's result is read into the method's return type.
	/// </summary>
	public static class RemoteProxyFactory
	{
		public static T Create<T>( string pEndPoint, NetworkCredential pCredential )
		{
			return (T)new RemoteProxy( typeof( T ), pEndPoint, pCredential ).GetTransparentProxy();
		}

		private sealed class RemoteProxy : RealProxy
		{
			/// <summary>
			/// Shared by all proxies. Interlocked.Increment keeps ids unique under concurrent
			/// calls, and past int.MaxValue it wraps to negative values.
			/// </summary>
			private static int _lastId;
			private readonly string _endPoint;
			private readonly NetworkCredential _credential;

			public RemoteProxy( Type pType, string pEndPoint, NetworkCredential pCredential ) : base( pType )
			{
				_endPoint = pEndPoint;
				_credential = pCredential;
			}

			public override IMessage Invoke( IMessage pMessage )
			{
				var call = (IMethodCallMessage)pMessage;
				try
				{
					// No out arguments are passed back, so ref and out parameters keep the values
					// the caller gave them.
					return new ReturnMessage( Call( (MethodInfo)call.MethodBase, call.Args ), null, 0, call.LogicalCallContext, call );
				}
				catch( Exception e )
				{
					return new ReturnMessage( e, call );
				}
			}

			private object Call( MethodInfo pMethod, object[] pArgs )
			{
				var id = Interlocked.Increment( ref _lastId );
				var body = Encoding.UTF8.GetBytes( JsonMapper.ToJson( new { id, method = pMethod.Name, @params = pArgs }, false ) );

				var request = (HttpWebRequest)WebRequest.Create( _endPoint );
				request.Method = "POST";
				request.ContentType = "application/json; charset=utf-8";
				request.Credentials = _credential;
				request.ContentLength = body.Length;
				using( var stream = request.GetRequestStream() )
				{
					stream.Write( body, 0, body.Length );
				}

				string answer;
				using( var response = request.GetResponse() )
				using( var reader = new StreamReader( response.GetResponseStream(), Encoding.UTF8 ) )
				{
					answer = reader.ReadToEnd();
				}

				var json = JsonMapper.ToObject<JObject>( answer );
				var error = json["error"];
				if( error != null && error.Type != JTokenType.Null )
				{
					throw new RemotingException( (string)error["message"] );
				}
				var result = json["result"];
				// A void method gives null, and so does an answer whose result is missing or JSON
				// null.
				if( pMethod.ReturnType == typeof( void ) || result == null || result.Type == JTokenType.Null )
				{
					return null;
				}
				return result.ToObject( pMethod.ReturnType );
			}
		}
	}
}
