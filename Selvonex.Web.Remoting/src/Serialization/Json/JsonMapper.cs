using Newtonsoft.Json;

namespace Selvonex.Web.Remoting.Serialization.Json
{
	/// <summary>
	/// Writes and reads JSON with Newtonsoft.Json; public fields are carried as well as properties.
	/// </summary>
	public static class JsonMapper
	{
		public static string ToJson( object pValue, bool pIndented )
		{
			return JsonConvert.SerializeObject( pValue, pIndented ? Formatting.Indented : Formatting.None );
		}

		public static T ToObject<T>( string pJson )
		{
			return JsonConvert.DeserializeObject<T>( pJson );
		}
	}
}
