/*
 * Drives the two options screens, frmOptions and WirelessSettingsForm, through their private
 * controls with the Ui reflection helpers, then checks what RegOptions holds. Each test seeds the
 * registry through RegOptions, shows the form, ticks boxes or sets and types text, and presses
 * save. A successful save closes and disposes the form. Message boxes are answered by a
 * MessageBoxes timer, and its recorded texts tell how many warnings appeared. The
 * Software\prilaLor key is deleted in finally, so the next test starts with nothing stored.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using prilaLor.ProgramSettings;
using Screens.WirelessSettings;
using Xunit;

namespace prilaLor.Tests
{
	public class OptionsTests
	{
		/// <summary>
		/// The text frmOptions puts into the key box when it is left blank; the second test shows
		/// that a blank key is saved as an empty string, not as this text.
		/// </summary>
		private const string Prompt = "WEP-key must be 10 or 26 digits";
		/// <summary>
		/// Both long values are typed one character message at a time, so the saved values come
		/// from keystrokes rather than from setting Text.
		/// </summary>
		private const string LongUrl = "http://www.hotspot-directory.example/city/center";
		private const string LongPath = "/usr/local/bin/hotspot-mail-client";

		[Fact]
		public void Options_LoadWhatIsStored_AndSaveWhatIsEntered()
		{
			RegOptions.RadarSound = true;
			RegOptions.WepKey = "0123456789";
			RegOptions.SaveAction(ActionWhenConnected.OpenWebPage, true, "http://a.example/");
			RegOptions.SaveAction(ActionWhenConnected.RunMailClient, true, "");
			try
			{
				using (frmOptions form = new frmOptions())
				{
					form.Show();
					Assert.True(Ui.Get<CheckBox>(form, "cbRadarSound").Checked);
					Assert.Equal("0123456789", Ui.Get<TextBox>(form, "tbWepKey").Text);
					Assert.True(Ui.Get<TextBox>(form, "tbOpenURL").Enabled);
					Assert.Equal("http://a.example/", Ui.Get<TextBox>(form, "tbOpenURL").Text);
					Assert.True(Ui.Get<CheckBox>(form, "cbRunMailClient").Checked);
					Assert.False(Ui.Get<CheckBox>(form, "cbOpenMSNHotSpot").Checked);
					// Disabled because the stored RunApplication action was never switched on,
					// while the two saved actions come back ticked.
					Assert.False(Ui.Get<Button>(form, "btnChooseApp").Enabled);

					Ui.Get<CheckBox>(form, "cbRadarSound").Checked = false;
					// Twenty-six letters and not hexadecimal, yet the assertion after saving
					// expects it stored unchanged.
					Ui.Get<TextBox>(form, "tbWepKey").Text = "abcdefghijklmnopqrstuvwxyz";
					Ui.Get<CheckBox>(form, "cbOpenMSNHotSpot").Checked = true;
					Ui.Get<CheckBox>(form, "cbRunApplication").Checked = true;
					Ui.Type(Ui.Get<TextBox>(form, "tbUserApp"), LongPath);
					// Cleared first because Ui.Type appends to the URL loaded from the registry
					// instead of replacing it.
					Ui.Get<TextBox>(form, "tbOpenURL").Text = "";
					Ui.Type(Ui.Get<TextBox>(form, "tbOpenURL"), LongUrl);
					Ui.Get<Button>(form, "btnSave").PerformClick();
					Assert.True(form.IsDisposed);
				}
				Assert.False(RegOptions.RadarSound);
				Assert.Equal("abcdefghijklmnopqrstuvwxyz", RegOptions.WepKey);
				// cbOpenMSNHotSpot is saved as the OpenHotSpotsPage action.
				Assert.True(RegOptions.GetActionState(ActionWhenConnected.OpenHotSpotsPage));
				Assert.True(RegOptions.GetActionState(ActionWhenConnected.RunApplication));
				Assert.Equal(LongPath, RegOptions.GetActionValue(ActionWhenConnected.RunApplication));
				Assert.Equal(LongUrl, RegOptions.GetActionValue(ActionWhenConnected.OpenWebPage));
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(@"Software\prilaLor", false);
			}
		}

		[Fact]
		public void WepKey_MustBe10Or26Characters_AndAnEmptyOneIsThePromptAndStoredAsNone()
		{
			RegOptions.WepKey = "0123456789";
			try
			{
				using (MessageBoxes boxes = new MessageBoxes(DialogResult.OK))
				using (frmOptions form = new frmOptions())
				{
					form.Show();
					TextBox key = Ui.Get<TextBox>(form, "tbWepKey");
					foreach (string valid in new string[] { "0123456789", "0123456789ABCDEF0123456789" })
					{
						key.Text = valid;
						// Validate returns the Cancel flag, so false means the key was accepted
						// and focus may leave the box.
						Assert.False(Validate(form));
					}
					key.Text = "12345";
					// Five characters are refused with exactly one warning, whose text is checked
					// next.
					Assert.True(Validate(form));
					Assert.Equal(new string[] { "WEP key should be 10 or 26 symbols long" }, boxes.Texts.ToArray());

					// Whitespace only is accepted and replaced by the prompt; saving then stores
					// an empty key.
					key.Text = "   ";
					Assert.False(Validate(form));
					Assert.Equal(Prompt, key.Text);
					Ui.Get<Button>(form, "btnSave").PerformClick();
				}
				Assert.Equal("", RegOptions.WepKey);
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(@"Software\prilaLor", false);
			}
		}

		[Fact]
		public void WirelessSettings_SaveNothingWhileRunApplicationHasNoPath_AndSaveLongTypedAddresses()
		{
			RegOptions.RadarSound = true;
			try
			{
				using (MessageBoxes boxes = new MessageBoxes(DialogResult.OK))
				using (WirelessSettingsForm form = new WirelessSettingsForm())
				{
					form.Show();
					Ui.Get<CheckBox>(form, "soundCheckBox").Checked = false;
					Ui.Get<CheckBox>(form, "runAppCheckBox").Checked = true;
					// With run-application ticked and no path, save warns once, keeps the form
					// open and stores nothing, so RadarSound is still true.
					Ui.Get<Button>(form, "saveButton").PerformClick();
					Assert.Single(boxes.Texts);
					Assert.False(form.IsDisposed);
					Assert.True(RegOptions.RadarSound);

					// Once a path is typed the same save succeeds and also keeps the typed URL.
					Ui.Type(Ui.Get<TextBox>(form, "appPathTextBox"), LongPath);
					Ui.Get<CheckBox>(form, "openBrowserCheckBox").Checked = true;
					Ui.Type(Ui.Get<TextBox>(form, "openUrlTextBox"), LongUrl);
					Ui.Get<Button>(form, "saveButton").PerformClick();
					Assert.True(form.IsDisposed);
				}
				Assert.False(RegOptions.RadarSound);
				Assert.Equal(LongUrl, RegOptions.GetActionValue(ActionWhenConnected.OpenWebPage));
				Assert.Equal(LongPath, RegOptions.GetActionValue(ActionWhenConnected.RunApplication));
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(@"Software\prilaLor", false);
			}
		}

		/// <summary>
		/// Runs the key box's Validating handler directly, with the box as sender, as WinForms does
		/// when focus leaves it, and returns whether it cancelled.
		/// </summary>
		private static bool Validate(frmOptions form)
		{
			CancelEventArgs e = new CancelEventArgs();
			Ui.Call(form, "tbWepKey_Validating", Ui.Get<TextBox>(form, "tbWepKey"), e);
			return e.Cancel;
		}
	}
}
