/*
 * Runs test code on one UI thread with a message loop, as the program runs its windows, and
 * answers the modal dialogs that the code under test shows: each dialog's texts are recorded, and
 * the button named by the next queued answer is clicked (a dialog with no answer queued is closed;
 * one without buttons, such as a busy window, is left to close by itself).
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace DalnoVan.Tests
{
	internal static class Ui
	{
		private static Control marshal;
		private static SynchronizationContext uiContext;
		private static readonly Queue<object> answers = new Queue<object>();
		private static readonly List<Form> seen = new List<Form>();
		private static readonly Dictionary<Form, MethodInvoker> pending = new Dictionary<Form, MethodInvoker>();
		private static Exception answerError;

		/// <summary>
		/// The texts of every dialog shown since the last Answer call, one string per dialog.
		/// </summary>
		public static readonly List<string> Shown = new List<string>();

		private static void start()
		{
			ManualResetEvent ready = new ManualResetEvent(false);
			Thread thread = new Thread(() =>
			{
				marshal = new Control();
				IntPtr handle = marshal.Handle;
				uiContext = SynchronizationContext.Current;
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 50;
				timer.Tick += delegate { answerDialogs(); };
				timer.Start();
				ready.Set();
				Application.Run();
			});
			thread.IsBackground = true;
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			ready.WaitOne();
		}

		public static void Run(Action action)
		{
			Run<object>(() => { action(); return null; });
		}

		public static T Run<T>(Func<T> func)
		{
			lock (answers)
			{
				if (marshal == null)
					start();
			}
			T result = default(T);
			Exception error = null;
			IAsyncResult call = marshal.BeginInvoke(new MethodInvoker(() =>
			{
				// The call comes with the test thread's context: the UI thread's own is put back,
				// since a BackgroundWorker reports back through it
				SynchronizationContext.SetSynchronizationContext(uiContext);
				try { result = func(); }
				catch (Exception e) { error = e; }
			}));
			if (!call.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(120)))
			{
				string open = "";
				foreach (Form form in Application.OpenForms)
					open += " [" + form.GetType().Name + " '" + form.Text + "' modal=" + form.Modal + " enabled=" + form.Enabled + "]";
				throw new TimeoutException("The UI thread is still busy; open windows:" + open + "; dialogs seen: " + string.Join(" | ", Shown));
			}
			if (error == null)
				error = answerError;
			answerError = null;
			if (error != null)
				throw new Exception("On the UI thread: " + error.Message, error);
			return result;
		}

		/// <summary>
		/// Queues the answers to the dialogs that show next, and forgets the dialogs seen: the text
		/// of the button to click, or what to do with the dialog (an Action of Form).
		/// </summary>
		public static void Answer(params object[] buttons)
		{
			lock (answers)
			{
				answers.Clear();
				foreach (object button in buttons)
					answers.Enqueue(button);
				Shown.Clear();
			}
		}

		/// <summary>
		/// Waits until the dialogs shown have had their answers and gone.
		/// </summary>
		public static void WaitForDialogs()
		{
			Helpers.WaitFor(() => Run(() => pending.Count == 0 && new List<Form>(OpenModalForms()).Count == 0), 30);
		}

		/// <summary>
		/// Lets the UI thread handle its messages for a while (timers, invoked calls).
		/// </summary>
		public static void Pump(int milliseconds)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while (DateTime.Now < end)
			{
				Run(() => Application.DoEvents());
				Thread.Sleep(20);
			}
		}

		private static void answerDialogs()
		{
			// Answered after the timer's tick, so that a dialog the answer opens is answered too,
			// and only while the dialog is the one in front (another dialog above it disables it)
			foreach (KeyValuePair<Form, MethodInvoker> answer in new Dictionary<Form, MethodInvoker>(pending))
			{
				if (answer.Key.Enabled)
				{
					pending.Remove(answer.Key);
					marshal.BeginInvoke(new MethodInvoker(() =>
					{
						try { answer.Value(); }
						catch (Exception e) { answerError = e; }
					}));
				}
			}
			foreach (Form form in new List<Form>(OpenModalForms()))
			{
				if (seen.Contains(form))
					continue;
				seen.Add(form);
				// A window without buttons (busy, progress) goes by itself: it takes no answer
				if (!hasButton(form))
					continue;
				lock (answers)
				{
					Shown.Add(form.Text + ": " + textsOf(form) + messageBoxText(form));
					object answer = answers.Count > 0 ? answers.Dequeue() : null;
					Button button = answer as string != null ? findButton(form, (string)answer) : null;
					Form dialog = form;
					if (answer is Action<Form>)
						pending.Add(dialog, () => ((Action<Form>)answer)(dialog));
					else if (button != null)
						pending.Add(dialog, button.PerformClick);
					else
						pending.Add(dialog, dialog.Close);
				}
			}
		}

		private static IEnumerable<Form> OpenModalForms()
		{
			foreach (Form form in Application.OpenForms)
			{
				if (form.Visible && form.Modal)
					yield return form;
			}
		}

		// Mono's MessageBox draws its text itself instead of in a label.
		private static string messageBoxText(Form form)
		{
			System.Reflection.FieldInfo field = form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			return field == null ? "" : (string)field.GetValue(form);
		}

		private static string textsOf(Control control)
		{
			string text = "";
			foreach (Control child in control.Controls)
			{
				if (!(child is Button) && child.Text.Length > 0)
					text += child.Text + " ";
				text += textsOf(child);
			}
			return text;
		}

		private static bool hasButton(Control control)
		{
			foreach (Control child in control.Controls)
			{
				if (child is Button || hasButton(child))
					return true;
			}
			return false;
		}

		public static Button findButton(Control control, string text)
		{
			foreach (Control child in control.Controls)
			{
				if (child is Button && child.Text.Replace("&", "") == text)
					return (Button)child;
				Button found = findButton(child, text);
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
