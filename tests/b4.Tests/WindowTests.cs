/*
 * Round-trips one configuration through the window and the MAKO check. The window first shows its
 * defaults, then Fill and Speichern write config.dat to Programs.Bin, and the saved fields are
 * read back. Running b4_MK_MK_Msg_Out.exe on that file must fail only at connecting and leave
 * Lastcheck as saved. A second window must load the same values, including the decrypted password.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;
using MsgOut = b4_MK_MK_Msg_Out;

namespace b4.Tests
{
    public class WindowTests
    {
        // The window: defaults, Speichern, the check reads that config.dat, the window shows the saved values again.
        [Fact]
        public void SavedConfigurationIsReadByCheckAndWindow()
        {
            Programs.InWindowDomain(SaveAndCheck);
        }

        static void SaveAndCheck()
        {
            string config = Path.Combine(Programs.Bin, "config.dat");
            DateTime lastcheck = DateTime.Now.AddMinutes(-5);
            Programs.Clean();
            Programs.Window(window =>
            {
                Assert.Equal("sa", window.Get<TextBox>("textBoxBenutzerCS").Text);
                Assert.Equal("0", window.Get<TextBox>("textBoxPortB4").Text);
                Assert.Equal("300", window.Get<TextBox>("textBoxMaxTime").Text);
                Assert.StartsWith("SELECT edeicsenderid AS Absender", window.Get<TextBox>("textBoxSelectStringCS").Text);
                // The database search starts disabled in a fresh window.
                Assert.False(window.Get<Button>("buttonLocateDatabaseCS").Enabled);

                window.Fill("127.0.0.1", "", "geheim", lastcheck);
                window.Press("buttonSpeichern");
                // Speichern turns itself off after saving.
                Assert.False(window.Get<Button>("buttonSpeichern").Enabled);
            });
            var saved = Programs.Load<MsgOut.ConfigFile>(config);
            Assert.Equal("127.0.0.1", saved.DBServerCS);
            // The password is saved in a form other than the text that was typed.
            Assert.NotEqual("geheim", saved.PasswordCS);
            Assert.StartsWith("INSERT INTO b4EDI", saved.SelectstrinsertB4);
            // Lastcheck is saved as the plain ToString of the time that was entered.
            Assert.Equal(lastcheck.ToString(), saved.Lastcheck);

            // No database server here: the check gets past decrypting, reports the connection error
            // and leaves Lastcheck for the next run.
            string output = Programs.Run(Programs.Bin, "b4_MK_MK_Msg_Out.exe");
            Assert.StartsWith("UNDETERMINED:", output);
            // The output must not mention "Config muss" or an Exception.
            Assert.DoesNotContain("Config muss", output);
            Assert.DoesNotContain("Exception", output);
            Assert.Equal(lastcheck.ToString(), Programs.Load<MsgOut.ConfigFile>(config).Lastcheck);

            Programs.Window(window =>
            {
                Assert.Equal("127.0.0.1", window.Get<TextBox>("textBoxDatenbankserverB4").Text);
                Assert.Equal("geheim", window.Get<TextBox>("textBoxPasswortCS").Text);
                // The single password passed to Fill comes back decrypted in both the CS and the
                // B4 field.
                Assert.Equal("geheim", window.Get<TextBox>("textBoxPasswortB4").Text);
                Assert.Equal("B4", window.Get<TextBox>("textBoxDatenbankB4").Text);
                // Once saved values are loaded, the database search is enabled.
                Assert.True(window.Get<Button>("buttonLocateDatabaseCS").Enabled);
            });
        }
    }
}
