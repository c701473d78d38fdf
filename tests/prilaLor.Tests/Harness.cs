using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using prilaLor.WiFi;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace prilaLor.Tests
{
	/// <summary>Runs the message loop of the test thread and reaches the program's private members.</summary>
	internal static class Ui
	{
		private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

		public static readonly string Repo = FindRepo();

		private static string FindRepo()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "prilaLor.sln"))) { dir = Path.GetDirectoryName(dir.TrimEnd('/')); }
			return dir;
		}

		public static void PumpUntil(Func<bool> done, int timeoutMs = 15000)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done() && watch.ElapsedMilliseconds < timeoutMs)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			Assert.True(done(), "timed out");
		}

		public static void Pump(int ms)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (watch.ElapsedMilliseconds < ms)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		public static T Get<T>(object target, string field)
		{
			return (T)target.GetType().GetField(field, Any).GetValue(target);
		}

		public static object Call(object target, string method, params object[] args)
		{
			return target.GetType().GetMethod(method, Any).Invoke(target, args);
		}

		/// <summary>Types the text into the box as the keyboard does, one character message at a time.</summary>
		public static void Type(TextBox box, string text)
		{
			foreach (char c in text) { Call(box, "WndProc", Message.Create(box.Handle, 0x102, (IntPtr)c, IntPtr.Zero)); }
		}

		/// <summary>The first shown window of the given type, or null.</summary>
		public static Form OpenForm(string typeName)
		{
			foreach (Form form in Application.OpenForms)
			{
				if (form.GetType().Name == typeName && form.Visible) { return form; }
			}
			return null;
		}

		/// <summary>A tap as the device reports it: the picture box reacts to the finger's move.</summary>
		public static void Tap(Control control, int x, int y)
		{
			Call(control, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, x, y, 0));
		}
	}

	/// <summary>Answers each question that opens with the given result, and each message with OK, and keeps its text.</summary>
	internal sealed class MessageBoxes : IDisposable
	{
		public readonly List<string> Texts = new List<string>();
		public DialogResult Answer;
		private readonly System.Windows.Forms.Timer m_Timer = new System.Windows.Forms.Timer();

		public MessageBoxes(DialogResult answer)
		{
			Answer = answer;
			m_Timer.Interval = 100;
			m_Timer.Tick += delegate { AnswerOpenBox(); };
			m_Timer.Start();
		}

		private void AnswerOpenBox()
		{
			Form box = Ui.OpenForm("MessageBoxForm");
			if (box == null) { return; }
			foreach (Button button in Ui.Get<Button[]>(box, "buttons"))
			{
				if (button != null && (button.Text == Answer.ToString() || button.Text == "OK"))
				{
					Texts.Add(Ui.Get<string>(box, "msgbox_text"));
					button.PerformClick();
					return;
				}
			}
		}

		public void Dispose() { m_Timer.Dispose(); }
	}

	/// <summary>
	/// The radar window built as Program.Main builds it, with an activation code stored, the fendevio
	/// stand-in reading a list this session writes, and message boxes answered.
	/// </summary>
	internal sealed class RadarSession : IDisposable
	{
		public readonly string ListFile = Path.GetTempFileName();
		public readonly MessageBoxes Boxes = new MessageBoxes(DialogResult.Yes);
		public frmRadar Form;

		public RadarSession(string list)
		{
			File.WriteAllText(ListFile, list ?? "");
			Environment.SetEnvironmentVariable("FENDEVIO_APS", list == null ? "/nonexistent/aps.txt" : ListFile);
			ProgramSettings.RegOptions.ActivationCode = "stored-by-test";
			Assert.NotNull(Environment.GetEnvironmentVariable("http_proxy"));
			Form = new frmRadar();
			Ui.Get<Label>(Form, "lblConnInfo").TextChanged += delegate(object sender, EventArgs e) { Log.Add(((Label)sender).Text); };
		}

		/// <summary>Every status line shown since the window was built, as several can follow in one step.</summary>
		public readonly List<string> Log = new List<string>();

		public string Status { get { return Ui.Get<Label>(Form, "lblConnInfo").Text; } }

		public bool Logged(string part)
		{
			return Status.Contains(part) || Log.Exists(delegate(string line) { return line.Contains(part); });
		}

		public Radar.RadarPictureBox Radar { get { return Ui.Get<Radar.RadarPictureBox>(Form, "picRadar"); } }

		public void WaitForStatus(string part, int timeoutMs = 15000)
		{
			Ui.PumpUntil(delegate { return Logged(part); }, timeoutMs);
		}

		public void Dispose()
		{
			// Lets the activation check that follows a connection finish before its window goes.
			if (Logged("You're online!")) { Ui.Pump(1000); }
			Boxes.Dispose();
			foreach (Form form in new List<Form>(Application.OpenForms.Cast<Form>())) { form.Dispose(); }
			Ui.Get<WiFiAdapter>(Form, "m_WiFi").CancelActivity();
			Ui.Get<Microsoft.WindowsCE.Forms.Notification>(Form, "m_Notification").Dispose();
			Form.Dispose();
			WiFiDllWrapper.DisconnectFromNdis();
			Registry.CurrentUser.DeleteSubKeyTree(@"Software\prilaLor", false);
			File.Delete(ListFile);
		}
	}

	/// <summary>The licence server stand-in from stubs/, on the port that http_proxy names.</summary>
	internal sealed class LicenceServer : IDisposable
	{
		private readonly Process m_Process;

		public LicenceServer()
		{
			Uri proxy = new Uri(Environment.GetEnvironmentVariable("http_proxy"));
			m_Process = Process.Start(new ProcessStartInfo("python3",
				"\"" + Path.Combine(Ui.Repo, "stubs/licence/licence_server.py") + "\" " + proxy.Port) { UseShellExecute = false });
			Ui.PumpUntil(delegate
			{
				try { using (new TcpClient(proxy.Host, proxy.Port)) { return true; } }
				catch (SocketException) { return false; }
			});
		}

		public void Dispose()
		{
			m_Process.Kill();
			m_Process.WaitForExit();
		}
	}
}
