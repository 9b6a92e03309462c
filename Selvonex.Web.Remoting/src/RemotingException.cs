/*
 * Defines a sealed exception for remoting failures, with message, inner-exception and
 * serialization constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Selvonex.Web.Remoting
{
	[Serializable]
	public sealed class RemotingException : Exception
	{
		public RemotingException()
		{
		}

		public RemotingException( string pMessage ) : base( pMessage )
		{
		}

		public RemotingException( string pMessage, Exception pInnerException ) : base( pMessage, pInnerException )
		{
		}

		/// <summary>
		/// Rebuilds the exception from serialized data when it is deserialized.
		/// </summary>
		internal RemotingException( SerializationInfo pInfo, StreamingContext pContext ) : base( pInfo, pContext )
		{
		}
	}
}
