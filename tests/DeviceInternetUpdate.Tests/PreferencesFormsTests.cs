/*
 * Drives the e-mail entry dialog and the Preferences dialog through their controls, then checks
 * what they show, what they return and what they leave in Preferences.Default, the settings object
 * both dialogs share with the rest of the program. Each test sets the values it needs in memory
 * and shows the dialog with ShowAndDo. It acts on the controls inside the callback, then asserts
 * on the result or on the settings. Because the settings are shared, Dispose drops unsaved values
 * after each test, and the tests that save either reset the stored defaults or first point the
 * settings at files of their own. The collection attribute runs these tests one at a time with
 * FormsTests' other dialog tests.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using DeviceInternetUpdate_Net2;
using DeviceInternetUpdate_Net2.Properties;
using Xunit;
using static DeviceInternetUpdate.Tests.FormsTests;

namespace DeviceInternetUpdate.Tests
{
    /// <summary>
    /// The dialogs that read or write Properties.Preferences: the e-mail entry of the update loop
    /// and the Preferences screen, shown as FormsTests shows its dialogs.
    /// </summary>
    [Collection(FormsTests.Collection)]
    public class PreferencesFormsTests : IDisposable
    {
        /// <summary>
        /// xunit calls this after each test: it drops the preference values a test set but did
        /// not save.
        /// </summary>
        public void Dispose()
        {
            // Reload rereads the stored values, so anything a test assigned without Save, such as
            // what SetPreferences sets, does not carry into the next test.
            Preferences.Default.Reload();
        }

        #region frmEmailEntry

        /// <summary>
        /// OK with padded text gives the address trimmed; Cancel gives an empty string even though
        /// an address was typed.
        /// </summary>
        [Theory]
        [InlineData("btnOk", "  owner@example.org ", DialogResult.OK, "owner@example.org")]
        [InlineData("btnCancel", "owner@example.org", DialogResult.Cancel, "")]
        public void EmailEntry_GivesTheTypedAddressOnOkOnly(string Button, string Typed, DialogResult Expected, string Address)
        {
            // With the default address switched off the box starts empty, so the typed text is the
            // only thing the dialog can return.
            Preferences.Default.UseDefaultEmail = false;
            using (frmEmailEntry lDialog = new frmEmailEntry())
            {
                // The button click inside the callback closes the dialog, and its DialogResult
                // comes back as lResult.
                DialogResult lResult = ShowAndDo(lDialog, () =>
                {
                    Find<TextBox>(lDialog, "txtEmailAddress").Text = Typed;
                    Find<Button>(lDialog, Button).PerformClick();
                });

                Assert.Equal(Expected, lResult);
                // The callers read EmailAddress.Length, so a cancel gives "", not null.
                Assert.Equal(Address, lDialog.EmailAddress);
            }
        }

        /// <summary>
        /// When UseDefaultEmail is set, the dialog starts with DefaultEmail filled in and OK
        /// returns it untouched; when it is clear, the same OK returns an empty string.
        /// </summary>
        [Theory]
        [InlineData(true, "saved@example.org")]
        [InlineData(false, "")]
        public void EmailEntry_StartsFromTheDefaultAddressWhenItsUseIsSet(bool UseDefault, string Expected)
        {
            Preferences.Default.DefaultEmail = "saved@example.org";
            Preferences.Default.UseDefaultEmail = UseDefault;
            using (frmEmailEntry lDialog = new frmEmailEntry())
            {
                ShowAndDo(lDialog, () => Find<Button>(lDialog, "btnOk").PerformClick());

                Assert.Equal(Expected, lDialog.EmailAddress);
            }
        }

        #endregion

        #region frmPreferences

        /// <summary>
        /// Sets every Boolean preference the dialog shows to one value and empties DefaultEmail, in
        /// memory only; a caller must Save if the dialog is to start from stored values.
        /// </summary>
        private static void SetPreferences(bool Value)
        {
            Preferences.Default.DefaultEmail = "";
            Preferences.Default.UseDefaultEmail = Value;
            Preferences.Default.HideRegistrationPrompt = Value;
            Preferences.Default.DefaultProxyEnable = Value;
            Preferences.Default.DefaultProxyUseDefaultCredentials = Value;
            Preferences.Default.Expect100Continue = Value;
        }

        /// <summary>
        /// Types one address and sets every check box to one value, so after OK each preference
        /// shows whether the dialog wrote it back.
        /// </summary>
        private static void Edit(frmPreferences Dialog, bool Value)
        {
            Find<TextBox>(Dialog, "txtDefaultEmail").Text = "me@example.org";
            Find<CheckBox>(Dialog, "chkUseDefaultEmail").Checked = Value;
            Find<CheckBox>(Dialog, "chkHideRegistrationPrompt").Checked = Value;
            Find<CheckBox>(Dialog, "chkDefaultProxyEnable").Checked = Value;
            Find<CheckBox>(Dialog, "chkDefaultProxyUseDefaultCredentials").Checked = Value;
            Find<CheckBox>(Dialog, "chkExpect100Continue").Checked = Value;
        }

        [Fact]
        public void Preferences_OkSavesEachValueAndTellsTheMainForm()
        {
            List<string> lChanged = new List<string>();
            System.ComponentModel.PropertyChangedEventHandler lHandler = (s, e) => lChanged.Add(e.PropertyName);
            try
            {
                // Everything is stored as false first, so any true value found after Reload can
                // only come from the dialog's save.
                SetPreferences(false);
                Preferences.Default.Save();
                // The handler is attached after the save, so lChanged records only the changes
                // made while the dialog is open.
                Preferences.Default.PropertyChanged += lHandler;
                using (frmPreferences lDialog = new frmPreferences())
                {
                    ShowAndDo(lDialog, () =>
                    {
                        Edit(lDialog, true);
                        Find<Button>(lDialog, "btnOk").PerformClick();
                    });
                }
                // Detached before Reload so only events raised while the dialog was open are in
                // lChanged; removing a handler that is no longer attached does nothing, so the
                // finally can remove it again.
                Preferences.Default.PropertyChanged -= lHandler;

                // Reload reads back what Save wrote.
                Preferences.Default.Reload();
                Assert.Equal("me@example.org", Preferences.Default.DefaultEmail);
                Assert.True(Preferences.Default.UseDefaultEmail);
                Assert.True(Preferences.Default.HideRegistrationPrompt);
                Assert.True(Preferences.Default.DefaultProxyEnable);
                Assert.True(Preferences.Default.DefaultProxyUseDefaultCredentials);
                Assert.True(Preferences.Default.Expect100Continue);
                // Change notifications for these two settings must have been raised; other names
                // may also be in the list.
                Assert.Contains("HideRegistrationPrompt", lChanged);
                Assert.Contains("DefaultProxyEnable", lChanged);
            }
            finally
            {
                Preferences.Default.PropertyChanged -= lHandler;
                // Leaves the stored settings at their defaults for whatever runs next.
                Preferences.Default.Reset();
            }
        }

        [Fact]
        public void Preferences_StartFromTheStoredValuesAndCancelKeepsThem()
        {
            // Set in memory only, so the dialog can only have shown them by reading
            // Preferences.Default.
            SetPreferences(true);
            Preferences.Default.DefaultEmail = "kept@example.org";
            using (frmPreferences lDialog = new frmPreferences())
            {
                bool lShownHide = false;
                string lShownEmail = null;
                DialogResult lResult = ShowAndDo(lDialog, () =>
                {
                    // The controls are read before Edit overwrites them, to check that the dialog
                    // loaded the current values.
                    lShownHide = Find<CheckBox>(lDialog, "chkHideRegistrationPrompt").Checked;
                    lShownEmail = Find<TextBox>(lDialog, "txtDefaultEmail").Text;
                    Edit(lDialog, false);
                    Find<Button>(lDialog, "btnCancel").PerformClick();
                });

                Assert.True(lShownHide);
                Assert.Equal("kept@example.org", lShownEmail);
                Assert.Equal(DialogResult.Cancel, lResult);
            }
            // After Cancel, neither the edited false values nor the typed address may reach the
            // settings.
            Assert.Equal("kept@example.org", Preferences.Default.DefaultEmail);
            Assert.True(Preferences.Default.HideRegistrationPrompt);
            Assert.True(Preferences.Default.Expect100Continue);
        }

        // Preferences > Application Preferences, OK, then a restart: the preferences read back
        // from disk, with the program's own .config beneath them as when it runs, are those saved.
        [Fact]
        public void ApplicationPreferences_AreKeptAcrossARestart()
        {
            // Mono's settings read the .config of the entry assembly, which a test host has not:
            // once loaded, they are pointed at the program's, and at a user.config of this test's.
            SettingsProvider lProvider = Preferences.Default.Properties["DefaultEmail"].Provider;
            // Reading a setting makes the provider load, and loading fills the file map that the
            // next line fetches and edits in place.
            _ = Preferences.Default.DefaultEmail;
            ExeConfigurationFileMap lMap = MainFormMenuTests.Field<ExeConfigurationFileMap>(MainFormMenuTests.Field<object>(lProvider, "impl"), "exeMapCurrent");
            // The clone keeps the original paths so the finally can put them back into the same
            // map object that the provider goes on using.
            ExeConfigurationFileMap lKept = (ExeConfigurationFileMap)lMap.Clone();
            // A fresh folder for each run, so the user.config that is read back can only hold what
            // this test saved.
            string lFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "user-config-" + Guid.NewGuid().ToString("N"))).FullName;
            lMap.ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceInternetUpdate_Net2.exe.config");
            lMap.RoamingUserConfigFilename = Path.Combine(lFolder, "roaming.config");
            lMap.LocalUserConfigFilename = Path.Combine(lFolder, "user.config");
            try
            {
                // Start-up's dialogs (no update service here) are closed.
                MainFormMenuTests.Click("applicationPreferencesToolStripMenuItem", OnDialog: d =>
                {
                    if (!(d is frmPreferences))
                    {
                        d.Close();
                        return;
                    }
                    // The same edits as the other save test; OK writes them to the redirected
                    // user.config.
                    Edit((frmPreferences)d, true);
                    Find<Button>(d, "btnOk").PerformClick();
                });
                // Reload discards the values in memory and reads the files again, giving what a
                // restarted program would see.
                Preferences.Default.Reload();

                Assert.Equal("me@example.org", Preferences.Default.DefaultEmail);
                Assert.True(Preferences.Default.UseDefaultEmail);
                Assert.True(Preferences.Default.HideRegistrationPrompt);
                Assert.True(Preferences.Default.DefaultProxyUseDefaultCredentials);
            }
            finally
            {
                // Dispose reloads the preferences the other tests keep.
                lMap.ExeConfigFilename = lKept.ExeConfigFilename;
                lMap.RoamingUserConfigFilename = lKept.RoamingUserConfigFilename;
                lMap.LocalUserConfigFilename = lKept.LocalUserConfigFilename;
                // Removes the test's user.config and roaming.config together with the folder.
                Directory.Delete(lFolder, true);
            }
        }

        #endregion
    }
}
