/*
 * Stand-in of the sign-in (account) service: it keeps the accounts (user name, e-mail, password) in
 * a local file, in the folder named by the "accountService" setting (by default AccountService in
 * the data folder). The service can't be reached when that folder doesn't exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace SafetyNet
{
	public class Account
	{
		public string Name;
		public string Email;
		public string Password;
	}

	public enum AccountResult
	{
		OK,
		PASSWORD_TOO_SHORT,
		NAME_IN_USE,
		INCORRECT_PASSWORD,
		CANNOT_CONNECT,
	}

	public static class AccountService
	{
		public const int MinPasswordLength = 6;

		private static string folder
		{
			get
			{
				string setting = Settings.GetString("accountService");
				if (setting.Length > 0)
					return setting;
				string standard = Path.Combine(Engine.DataFolder, "AccountService");
				Directory.CreateDirectory(standard);
				return standard;
			}
		}

		private static List<Account> load()
		{
			string file = Path.Combine(folder, "accounts.xml");
			if (!File.Exists(file))
				return new List<Account>();
			using (FileStream stream = File.OpenRead(file))
			{
				return (List<Account>)new XmlSerializer(typeof(List<Account>)).Deserialize(stream);
			}
		}

		private static void save(List<Account> accounts)
		{
			using (FileStream stream = File.Create(Path.Combine(folder, "accounts.xml")))
			{
				new XmlSerializer(typeof(List<Account>)).Serialize(stream, accounts);
			}
		}

		/// <summary>
		/// Runs a change on the accounts unless the service can't be reached.
		/// </summary>
		private static AccountResult change(Func<List<Account>, AccountResult> work)
		{
			if (!Directory.Exists(folder))
				return AccountResult.CANNOT_CONNECT;
			lock (typeof(AccountService))
			{
				List<Account> accounts = load();
				AccountResult result = work(accounts);
				if (result == AccountResult.OK)
					save(accounts);
				return result;
			}
		}

		public static AccountResult Create(string name, string password, string email)
		{
			return change(accounts =>
			{
				if (password.Length < MinPasswordLength)
					return AccountResult.PASSWORD_TOO_SHORT;
				if (accounts.Exists(a => a.Name == name))
					return AccountResult.NAME_IN_USE;
				accounts.Add(new Account { Name = name, Password = password, Email = email });
				return AccountResult.OK;
			});
		}

		private static AccountResult withAccount(string name, string password, Action<Account> work)
		{
			return change(accounts =>
			{
				Account account = accounts.Find(a => a.Name == name);
				if (account == null || account.Password != password)
					return AccountResult.INCORRECT_PASSWORD;
				work(account);
				if (account.Password == null)
					accounts.Remove(account);
				return AccountResult.OK;
			});
		}

		public static AccountResult ChangeEmail(string name, string password, string email)
		{
			return withAccount(name, password, account => account.Email = email);
		}

		public static AccountResult ChangePassword(string name, string oldPassword, string newPassword)
		{
			if (newPassword.Length < MinPasswordLength)
				return AccountResult.PASSWORD_TOO_SHORT;
			return withAccount(name, oldPassword, account => account.Password = newPassword);
		}

		public static AccountResult Delete(string name, string password)
		{
			return withAccount(name, password, account => account.Password = null);
		}

		/// <summary>
		/// The account's e-mail, or null when the service can't be reached.
		/// </summary>
		public static string Email(string name)
		{
			if (!Directory.Exists(folder))
				return null;
			Account account = load().Find(a => a.Name == name);
			return account == null ? null : account.Email;
		}
	}
}
