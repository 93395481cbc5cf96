/*
 * Builds a SharePoint ClientContext for a site from connection details. The private constructor
 * creates the context, then passes itself as a visitor to the user info, so the matching Visit
 * overload sets up either network credentials or forms authentication. CreateClientContext returns
 * the configured context.
 */
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Microsoft.SharePoint.Client;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Core
{
	internal sealed class ClientContextFactory : IUserInfoVisitor
	{
		private ClientContext fContext;

		private ClientContextFactory(ConnectionInfo connectionInfo)
		{
			fContext = new ClientContext( connectionInfo.SiteLocation );
			connectionInfo.UserInfo.Accept( this );
		}

		static ClientContextFactory()
		{
			// Runs once, before the type is first used, and replaces the process-wide certificate
			// callback; a server certificate passes only when SslPolicyErrors is None.
			ServicePointManager.ServerCertificateValidationCallback = delegate( object sender1, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors )
			{
				return sslPolicyErrors == SslPolicyErrors.None;
			};
		}

		public ClientContext ClientContext
		{
			// The finally clears the field after the value has been read, so only the first read
			// returns the context and later reads return null.
			get { try { return fContext; } finally { fContext = null; } }
		}

		#region IUserInfoVisitor

		/*
		** IUserVisitor
		*/
		public void Visit(CredentialInfo credentials)
		{
			fContext.AuthenticationMode		= ClientAuthenticationMode.Default;
			fContext.Credentials			= new NetworkCredential( credentials.UserName, credentials.Password, credentials.DomainName );

			// The handler is attached to this context only and adds the header to each request it
			// executes.
			fContext.ExecutingWebRequest += delegate( object sender, WebRequestEventArgs e ) 
			{
                e.WebRequestExecutor.WebRequest.Headers.Add("X-FORMS_BASED_AUTH_ACCEPTED", "f");
			};
		}

		public void Visit(FormAuthInfo formAuth)
		{
			fContext.AuthenticationMode					= ClientAuthenticationMode.FormsAuthentication;
			fContext.FormsAuthenticationLoginInfo		= new FormsAuthenticationLoginInfo( formAuth.UserName, formAuth.Password );
		}

		#endregion

		public static ClientContext CreateClientContext(ConnectionInfo connectionInfo)
		{
			// The getter hands over the context and drops the factory's own reference.
			return new ClientContextFactory( connectionInfo ).ClientContext;
		}
	}
}
