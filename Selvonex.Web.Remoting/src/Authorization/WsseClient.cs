/*
 * Builds a WSSE UsernameToken for a web request when the server's challenge names WSSE. It takes
 * the request's credential for the WSSE scheme and makes a fresh 16-byte random nonce and a UTC
 * creation time. It writes the token into the X-WSSE header and returns an Authorization marked
 * complete. GetDigest hashes the raw nonce bytes followed by the UTF-8 bytes of the time and the
 * password.
 */
using System;
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace Selvonex.Web.Authorization
{
	/// <summary>
	/// Answers a WSSE challenge: the request's credential becomes a UsernameToken in the X-WSSE
	/// header (nonce, creation time, Base64(SHA1(nonce + created + password))).
	/// </summary>
	public sealed class WsseClient : IAuthenticationModule
	{
		public string AuthenticationType
		{
			get { return "WSSE"; }
		}

		/// <summary>
		/// False, so the token is sent only in answer to a challenge; PreAuthenticate below always
		/// gives null.
		/// </summary>
		public bool CanPreAuthenticate
		{
			get { return false; }
		}

		public System.Net.Authorization Authenticate( string pChallenge, WebRequest pRequest, ICredentials pCredentials )
		{
			// The challenge only has to contain WSSE somewhere, in any letter case.
			if( pChallenge == null || pCredentials == null || pChallenge.IndexOf( "WSSE", StringComparison.OrdinalIgnoreCase ) < 0 )
			{
				return null;
			}
			var credential = pCredentials.GetCredential( pRequest.RequestUri, AuthenticationType );
			if( credential == null )
			{
				return null;
			}

			var nonce = new byte[16];
			using( var random = RandomNumberGenerator.Create() )
			{
				random.GetBytes( nonce );
			}
			var created = DateTime.UtcNow.ToString( "yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture );
			pRequest.Headers["X-WSSE"] = string.Format( "UsernameToken Username=\"{0}\", PasswordDigest=\"{1}\", Nonce=\"{2}\", Created=\"{3}\"",
				credential.UserName, GetDigest( nonce, created, credential.Password ), Convert.ToBase64String( nonce ), created );
			return new System.Net.Authorization( "WSSE profile=\"UsernameToken\"", true );
		}

		public System.Net.Authorization PreAuthenticate( WebRequest pRequest, ICredentials pCredentials )
		{
			return null;
		}

		/// <summary>
		/// Base64(SHA1(nonce + created + password)), the nonce as raw bytes.
		/// </summary>
		public static string GetDigest( byte[] pNonce, string pCreated, string pPassword )
		{
			// A null password adds nothing to the concatenation. Example: a 16-byte nonce, the
			// 20-character time and the password "pw" make 38 bytes; SHA1 turns them into 20
			// bytes, which are 28 Base64 characters.
			var text = Encoding.UTF8.GetBytes( pCreated + pPassword );
			var data = new byte[pNonce.Length + text.Length];
			pNonce.CopyTo( data, 0 );
			text.CopyTo( data, pNonce.Length );
			using( var sha1 = SHA1.Create() )
			{
				return Convert.ToBase64String( sha1.ComputeHash( data ) );
			}
		}
	}
}
