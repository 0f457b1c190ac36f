/*
 * Rates a new password as it is typed and shows whether a confirmation box matches it, using two
 * labels the caller supplies. The constructor hooks TextChanged on both boxes. An edit to the
 * first box refreshes the strength label and then the match label, while an edit to the second box
 * refreshes only the match label. The match label stays blank until the confirmation box has been
 * edited once, and disposing unhooks both handlers.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace FrontEnd_DotNet
{
	public class PasswordStrengthLabel : IDisposable
	{
		private bool startedTypingPasswordAgain;
		private int minPasswordLen;
		private Label strengthLabel, matchesLabel;
		private TextBox password, passwordAgain;
		public PasswordStrengthLabel(TextBox password, TextBox passwordAgain, Label strengthLabel, Label matchesLabel, int minPasswordLen)
		{
			this.minPasswordLen = minPasswordLen;
			this.strengthLabel = strengthLabel;
			this.matchesLabel = matchesLabel;
			this.password = password;
			this.passwordAgain = passwordAgain;
			password.TextChanged += new EventHandler(passwordTextChanged);
			passwordAgain.TextChanged += new EventHandler(passwordAgainTextChanged);
			strengthLabel.Text = "";
			matchesLabel.Text = "";
			startedTypingPasswordAgain = false;
		}

		private void UnsubscribeEvents()
		{
			// Removing a newly created delegate still works because delegates with the same target
			// and method compare equal, so the handlers added in the constructor are the ones
			// removed.
			password.TextChanged -= new EventHandler(this.passwordTextChanged);
			passwordAgain.TextChanged -= new EventHandler(this.passwordAgainTextChanged);
		}

		/// <summary>
		/// Gives 4 points per character plus bonuses for character mixes, clamped to 0..100. For
		/// example, "Abcdef12!" scores 36 for length, +15 for mixed case and +15 for digits with
		/// symbols, 66 in all. An empty string scores -20, which is clamped to 0.
		/// </summary>
		public static int passwordStrength(string password)
		{
			// Inspired by http://www.passwordmeter.com/
			int score = 0, upperScore = 0, lowerScore = 0, numberScore = 0, symbolScore = 0;
			int middleNumberScore = 0, middleSymbolScore = 0;
			
			for (int i = 0; i < password.Length; ++i)
			{
				char ch = password[i];
				if (Char.IsDigit(ch))
				{
					++numberScore;
					continue;
				}
				if (Char.IsLetter(ch))
				{
					if (Char.IsUpper(ch))
						++upperScore;
					else
						++lowerScore;
					continue;
				}
				// Anything that is neither a digit nor a letter, including a space, counts as a
				// symbol.
				++symbolScore;
			}
			score = password.Length * 4;

			if (numberScore >= 3)
				score += 5;

			if (symbolScore >= 2)
				score += 5;

			if (upperScore > 0 && lowerScore > 0)
				score += 15;

			if (numberScore > 0 && symbolScore > 0)
				score += 15;

			int middleScore = middleNumberScore + middleSymbolScore;
			if (numberScore > 0 && middleScore > 0)
				score += 15;

			if (symbolScore > 0 && middleScore > 0)
				score += 15;

			if (numberScore == 0 && symbolScore == 0)
				score -= 10;

			if (symbolScore == 0 && middleScore == 0)
				score -= 10;

			if (score < 0)
				score = 0;

			if (score > 100)
				score = 100;

			return score;
		}

		public unsafe bool checkMatches()
		{
			if (password.Text != passwordAgain.Text)
			{
				global::Module1.ShowPasswordMismatchMessage(global::Module1.windowsInterfaceAlias);
				return false;
			}
			return true;
		}

		private void passwordTextChanged(object sender, EventArgs args)
		{
			// Length is checked before scoring, so a password shorter than minPasswordLen is never
			// rated, whatever its mix of characters.
			if (password.Text.Length < minPasswordLen)
			{
				strengthLabel.ForeColor = Color.Red;
				strengthLabel.Text = "Too short";
				updateMatch(password.Text, passwordAgain.Text);
				return;
			}
			int score = passwordStrength(password.Text);
			// The thresholds are exclusive, so a score of 70 shows Strong and a score of 50 shows
			// Medium.
			if (score > 70)
			{	// Very strong
				strengthLabel.ForeColor = Color.Green;
				strengthLabel.Text = "Very strong";
			}
			else if (score > 50)
			{	// Strong
				strengthLabel.ForeColor = Color.Green;
				strengthLabel.Text = "Strong";
			}
			else if (score > 30)
			{	// Medium
				strengthLabel.ForeColor = Color.DarkOrange;
				strengthLabel.Text = "Medium";
			}
			else
			{	// Weak
				strengthLabel.ForeColor = Color.DarkOrange;
				strengthLabel.Text = "Weak";
			}
			updateMatch(password.Text, passwordAgain.Text);
		}

		private void passwordAgainTextChanged(object sender, EventArgs args)
		{
			// The flag is never cleared, so after the first edit here the match label follows
			// every change in either box.
			startedTypingPasswordAgain = true;
			updateMatch(password.Text, passwordAgain.Text);
		}

		private void updateMatch(string password, string passwordCheckAgain)
		{
			if (startedTypingPasswordAgain)
			{
				if (passwordCheckAgain != password)
				{
					matchesLabel.ForeColor = Color.Red;
					matchesLabel.Text = "Mismatch";
				}
				else
				{
					matchesLabel.ForeColor = Color.Green;
					matchesLabel.Text = "Matches";
				}
			}
		}
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
				UnsubscribeEvents();
		}
		public void Dispose()
		{
            Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
