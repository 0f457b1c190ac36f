/*
 * The signed-in user's account details as the account service holds them.
 */
using SafetyNet;

namespace bbfrontend
{
	public static class AppDataHelper
	{
		/// <summary>
		/// The account's e-mail, or null when the account service can't be reached.
		/// </summary>
		public static string getEmail()
		{
			return AccountService.Email(Engine.Instance.UserName);
		}
	}
}
