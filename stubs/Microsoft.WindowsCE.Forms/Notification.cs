// Stand-in for the Windows Mobile shell's notification bubble (Microsoft.WindowsCE.Forms.Notification):
// a small top-most window that shows the caption, the HTML text without its tags and one button for each
// <input type=button name=N value=V>. A button raises ResponseSubmitted with N; the shell's own "cmd:2"
// only hides the bubble. The window never takes activation from the program's windows.
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
	public class ResponseSubmittedEventArgs : EventArgs
	{
		private readonly string m_Response;
		public ResponseSubmittedEventArgs(string response) { m_Response = response; }
		public string Response { get { return m_Response; } }
	}

	public delegate void ResponseSubmittedEventHandler(object sender, ResponseSubmittedEventArgs e);

	public class Notification : IDisposable
	{
		private const string HIDE_COMMAND = "cmd:2";
		private static readonly Regex InputButton = new Regex(@"<input\b[^>]*\btype\s*=\s*['""]?button\b[^>]*>", RegexOptions.IgnoreCase);
		private static readonly Regex Tag = new Regex(@"<[^>]*>");

		private string m_Text = "";
		private bool m_Visible;
		private BubbleWindow m_Window;

		public event ResponseSubmittedEventHandler ResponseSubmitted;

		public string Caption;
		public Icon Icon;
		public bool Critical;
		/// <summary>
		/// Critical and InitialDuration are never read in this stub, and neither is Icon. The .NET
		/// Compact Framework class works differently: it hides the bubble after InitialDuration
		/// seconds and shows a critical notification with its own emphasis. This bubble stays until
		/// it is hidden.
		/// </summary>
		public int InitialDuration;

		public string Text
		{
			get { return m_Text; }
			set
			{
				m_Text = value;
				if (m_Visible) { Fill(); }
			}
		}

		public bool Visible
		{
			get { return m_Visible; }
			set
			{
				m_Visible = value;
				if (!value)
				{
					if (m_Window != null) { m_Window.Hide(); }
					return;
				}
				if (m_Window == null || m_Window.IsDisposed) { m_Window = new BubbleWindow(); }
				Fill();
				m_Window.Show();
			}
		}

		public void Dispose()
		{
			m_Visible = false;
			if (m_Window != null) { m_Window.Dispose(); m_Window = null; }
		}

		private static string Attribute(string tag, string name)
		{
			Match m = Regex.Match(tag, @"\b" + name + @"\s*=\s*(?:'([^']*)'|""([^""]*)""|([^\s>]+))", RegexOptions.IgnoreCase);
			if (!m.Success) { return ""; }
			return m.Groups[1].Success ? m.Groups[1].Value : (m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value);
		}

		private void Fill()
		{
			m_Window.SuspendLayout();
			while (m_Window.Controls.Count > 0) { m_Window.Controls[0].Dispose(); }
			m_Window.Text = Caption;

			Label message = new Label();
			message.Text = Tag.Replace(InputButton.Replace(m_Text, ""), "").Trim();
			message.SetBounds(4, 4, 232, 60);
			m_Window.Controls.Add(message);

			int left = 4;
			foreach (Match input in InputButton.Matches(m_Text))
			{
				string response = Attribute(input.Value, "name");
				Button button = new Button();
				button.Text = Attribute(input.Value, "value");
				button.SetBounds(left, 68, 90, 24);
				// Answered after the click is over, as the answer may rebuild the buttons.
				button.Click += delegate(object sender, EventArgs e) { m_Window.BeginInvoke(new MethodInvoker(delegate { Respond(response); })); };
				m_Window.Controls.Add(button);
				left += 94;
			}
			m_Window.ResumeLayout();
		}

		private void Respond(string response)
		{
			if (response == HIDE_COMMAND)
			{
				Visible = false;
				return;
			}
			if (ResponseSubmitted != null) { ResponseSubmitted(this, new ResponseSubmittedEventArgs(response)); }
		}

		private class BubbleWindow : Form
		{
			public BubbleWindow()
			{
				FormBorderStyle = FormBorderStyle.FixedToolWindow;
				StartPosition = FormStartPosition.Manual;
				Location = new Point(0, 0);
				ClientSize = new Size(240, 96);
				ShowInTaskbar = false;
				TopMost = true;
			}

			protected override bool ShowWithoutActivation { get { return true; } }
		}
	}
}
