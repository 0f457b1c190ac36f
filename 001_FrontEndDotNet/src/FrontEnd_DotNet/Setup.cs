/*
 * Sets up the user's account through the account service, telling the user what went wrong.
 */
using System;
using System.Windows.Forms;
using SafetyNet;

namespace FrontEnd_DotNet
{
	internal static class Setup
	{
		/// <summary>
		/// Creates the account and signs this client in with it; false when that failed, after
		/// the user is told why. The referrer, existing-account and quiet choices aren't offered
		/// by this client.
		/// </summary>
		public static unsafe bool setupUserUI(string userName, string password, string email, string referrer, bool existingAccount, Form owner, bool quiet)
		{
			switch (AccountService.Create(userName, password, email))
			{
				case AccountResult.OK:
					Engine.Instance.SetCredentials(userName, password);
					return true;
				case AccountResult.PASSWORD_TOO_SHORT:
					Module1.ShowPasswordTooShortError(Module1.windowsInterface);
					return false;
				case AccountResult.NAME_IN_USE:
					Module1.ShowUsernameInUseError(Module1.windowsInterface, userName);
					return false;
				default:
					Module1.ShowCannotConnectDialog(Module1.windowsInterface, owner);
					return false;
			}
		}
	}
}
