/*
 * Defines a WCF callback contract through which a client is notified that a user was logged out.
 */
using Common;
using Common.WebServiceTypes;
using MyAssays.PlugIns.Interfaces.Security;
using System.ServiceModel;
using XmlAuthenticationLibrary;

namespace AuthenticationWebService
{
	public interface IXmlAuthenticationServiceCallback
	{
		/// <summary>
		/// One-way, so the caller gets no reply and does not wait for the client to handle it.
		/// </summary>
		[OperationContract(IsOneWay = true)]
		void OnLoggedOut(string userName, LogOutType logOutType);
	}
}
