/*
 * End-to-end tests run the configuration window, b4_MK_MK_Msg_Out.exe, dalveNex.exe and
 * b4_MK_WF_Ctrl_In.exe against the CS and B4 databases that StandIn addresses, and compare their
 * status lines with strings built here. Each test seeds rows through StandIn, saves a config.dat
 * into the program's folder (or lets the window save one), runs the program through Programs, and
 * then checks the output, the rows in b4EDI, the result files and the Lastcheck left in
 * config.dat. Entry and Nachrichtentyp rebuild the expected text of one MAKO entry. Every fault
 * case must give UNDETERMINED and leave Lastcheck unchanged, so a later run still copies the
 * entry.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using MsgOut = b4_MK_MK_Msg_Out;

namespace b4.Tests
{
    /// <summary>
    /// The xUnit collection keeps these tests from running in parallel with each other. That
    /// matters because they all clear and fill the same edinterchange and b4EDI tables.
    /// </summary>
    [Collection("StandIn")]
    public class StandInTests
    {
        /// <summary>
        /// Times in expected outputs are formatted with this culture so that they match the text
        /// the programs print.
        /// </summary>
        static readonly CultureInfo German = new CultureInfo("de-DE");

        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts with both tables
        /// emptied.
        /// </summary>
        public StandInTests()
        {
            StandIn.Sql("CS", "DELETE FROM edinterchange");
            StandIn.Sql("B4", "DELETE FROM b4EDI");
        }

        // FV for March to August, else HV; January and February belong to the year before.
        static string Nachrichtentyp()
        {
            // Example: May gives FV plus the current year, October gives HV plus the current year,
            // and January gives HV plus the year before.
            int month = DateTime.Now.Month, year = DateTime.Now.Year;
            return (month >= 3 && month <= 8 ? "FV" : "HV") + (month <= 2 ? year - 1 : year);
        }

        static string Entry(string sender, string receiver, string reference, DateTime time)
        {
            // One entry reads sender#receiver#reference#time#type and ends with a semicolon.
            // Several entries are joined with no separator.
            return sender + "#" + receiver + "#" + reference + "#" + time.ToString(German) + "#" + Nachrichtentyp() + ";";
        }

        [Fact]
        public void MakoCheckCopiesNewInterchangesIntoB4()
        {
            Programs.InWindowDomain(MakoCheck);
        }

        // The MAKO check with the config.dat that the window saved: CS plain server, B4 through server\instance.
        static void MakoCheck()
        {
            DateTime now = DateTime.Now;
            // Example: if now is 10:15:30.7, then first is 10:14:30, second is 10:05:30 and
            // outside is 08:14:30. With Lastcheck set to one hour back, only first and second fall
            // inside. Dropping the fraction of a second lets the time read back from b4EDI equal
            // first and second exactly.
            DateTime first = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond)).AddMinutes(-1), second = first.AddMinutes(-9), outside = first.AddHours(-2);
            StandIn.Interchange("ABS1", "EMPF1", "CS0001", first);
            StandIn.Interchange("ABS2", "EMPF2", "CS0002", second);
            StandIn.Interchange("ABS3", "EMPF3", "CS0003", outside);
            Programs.Clean();
            Programs.Window(window =>
            {
                // Lastcheck is set one hour back. The instance SQLEXPRESS sends B4 through
                // server\instance.
                window.Fill("127.0.0.1", "SQLEXPRESS", StandIn.Password, now.AddHours(-1));
                window.Press("buttonSpeichern");
            });
            string dir = Programs.Folder("b4_MK_MK_Msg_Out.exe");
            // The check reads the config.dat that the window saved in Programs.Bin.
            File.Copy(Path.Combine(Programs.Bin, "config.dat"), Path.Combine(dir, "config.dat"));

            // Both entries inside the hour must be reported, first before second, and CS0003 must
            // not appear.
            Assert.Equal("DOWN:2 neue MAKO-Eintraege gefunden " + Entry("ABS1", "EMPF1", "CS0001", first) + Entry("ABS2", "EMPF2", "CS0002", second),
                Programs.Run(dir, "b4_MK_MK_Msg_Out.exe").TrimEnd());

            DataTable b4 = StandIn.Select("B4", "SELECT WFIn, WFInTime, ReferenceKey, SenderID, ReceiverID, MsgType FROM b4EDI ORDER BY ReferenceKey");
            Assert.Equal(new[] { "CS0001", "CS0002" }, b4.Rows.Cast<DataRow>().Select(r => (string)r["ReferenceKey"]));
            // Rows are ordered by ReferenceKey, so CS0001 lines up with first and CS0002 with
            // second.
            Assert.Equal(new[] { first, second }, b4.Rows.Cast<DataRow>().Select(r => (DateTime)r["WFInTime"]));
            Assert.All(b4.Rows.Cast<DataRow>(), r => Assert.Equal(Nachrichtentyp(), r["MsgType"]));
            Assert.All(b4.Rows.Cast<DataRow>(), r => Assert.True((bool)r["WFIn"]));
            Assert.Equal("EMPF2", b4.Rows[1]["ReceiverID"]);

            var result = new DataSet();
            result.ReadXml(Path.Combine(dir, "resultCS.dat"));
            Assert.Equal(new[] { "CS0001", "CS0002" }, result.Tables[0].Rows.Cast<DataRow>().Select(r => (string)r["Datenaustauschreferenz"]));
            // Lastcheck must have moved forward to about the time of the run.
            DateTime lastcheck = Convert.ToDateTime(Programs.Load<MsgOut.ConfigFile>(Path.Combine(dir, "config.dat")).Lastcheck);
            Assert.True(lastcheck >= now.AddSeconds(-1), "Lastcheck moved on");

            // The second run finds nothing newer than the moved Lastcheck, and b4EDI keeps its two
            // rows with no duplicates.
            Assert.Equal("UP:Keine neuen MAKO-Eintraege gefunden.", Programs.Run(dir, "b4_MK_MK_Msg_Out.exe").TrimEnd());
            Assert.Equal(2, StandIn.Select("B4", "SELECT ReferenceKey FROM b4EDI").Rows.Count);

            // A refused CS select, a refused B4 login and a failing B4 insert give UNDETERMINED and
            // leave Lastcheck, so the run after them still copies the interchange.
            StandIn.Sql("CS", "DELETE FROM edinterchange");
            StandIn.Interchange("ABS4", "EMPF4", "CS0004", first);
            string config = Path.Combine(dir, "config.dat");
            var good = Programs.Load<MsgOut.ConfigFile>(config);
            // A Lastcheck five minutes back keeps CS0004, dated about one minute back, inside the
            // window.
            good.Lastcheck = now.AddMinutes(-5).ToString();
            // Each fault breaks one step: the CS select names a table that does not exist, the B4
            // password is encrypted from another word, and the B4 database is swapped.
            var faults = new Action<MsgOut.ConfigFile>[]
            {
                c => c.SelectstrCS = "SELECT edeicreferenz AS Datenaustauschreferenz FROM keinetabelle",
                c => c.PasswordB4 = new MsgOut.SecurePassword().Crypt("falsch", "<B4-PASSWORD-KEY>"),
                c => c.DatabaseB4 = "CS"
            };
            foreach (Action<MsgOut.ConfigFile> fault in faults)
            {
                // The good config is restored before every fault, so each run carries exactly one
                // fault.
                Programs.Save(config, good);
                var broken = Programs.Load<MsgOut.ConfigFile>(config);
                fault(broken);
                Programs.Save(config, broken);
                string output = Programs.Run(dir, "b4_MK_MK_Msg_Out.exe");
                Assert.StartsWith("UNDETERMINED:", output);
                Assert.DoesNotContain("DOWN:", output);
                // The failed run must not have moved Lastcheck.
                Assert.Equal(good.Lastcheck, Programs.Load<MsgOut.ConfigFile>(config).Lastcheck);
            }
            Programs.Save(config, good);
            // Because no fault run moved Lastcheck, the restored config still reports CS0004, in
            // the singular form of the message.
            Assert.Equal("DOWN:1 neuen MAKO-Eintrag gefunden " + Entry("ABS4", "EMPF4", "CS0004", first), Programs.Run(dir, "b4_MK_MK_Msg_Out.exe").TrimEnd());
            // Three rows means the two from before plus CS0004, so none of the fault runs added a
            // row to b4EDI.
            Assert.Equal(3, StandIn.Select("B4", "SELECT ReferenceKey FROM b4EDI").Rows.Count);
        }

        [Fact]
        public void WindowTestShowsCsAndB4Results()
        {
            Programs.InWindowDomain(WindowTest);
        }

        // The window's Test with "B4-DB Eintrag unterdrücken" unticked.
        static void WindowTest()
        {
            DateTime now = DateTime.Now;
            StandIn.Interchange("ABS1", "EMPF1", "CS0001", now.AddMinutes(-1));
            StandIn.Interchange("ABS2", "EMPF2", "CS0002", now.AddMinutes(-2));
            Programs.Clean();
            Programs.Window(window =>
            {
                // An empty instance connects to the plain server. Lastcheck ten minutes back
                // covers both interchanges.
                window.Fill("127.0.0.1", "", StandIn.Password, now.AddMinutes(-10));
                window.Get<CheckBox>("checkBoxDisableDbB4").Checked = false;
                window.Press("buttonTest");

                // IsNewRow leaves out the grid's empty row for new entries.
                Assert.Equal(2, window.Get<DataGridView>("dataGridViewErgebnisCS").Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
                Assert.StartsWith("DOWN:2 neue MAKO-Eintraege gefunden ABS1#EMPF1#CS0001#", window.Get<TextBox>("textBoxAusgabestringCS").Text);
                DataGridView b4 = window.Get<DataGridView>("dataGridViewErgebnisB4");
                Assert.Equal(new[] { "CS0001", "CS0002" }, b4.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Cells["Datenaustauschreferenz"].Value));
                // After the insert, the B4 grid lists the two copied entries as not yet processed.
                Assert.Equal("2 unbearbeitete MAKO-Eintraege in B4-DB gefunden.", window.Get<TextBox>("textBoxAusgabestringB4").Text);
                Assert.True(Convert.ToDateTime(window.Get<TextBox>("textBoxLastCheck").Text) >= now.AddSeconds(-1));
                // The Test ticks the suppression box again, so a second Test does not insert
                // without being asked.
                Assert.True(window.Get<CheckBox>("checkBoxDisableDbB4").Checked);

                // A failing insert into B4 is shown and leaves "Letzte Prüfung" where it was.
                string lastcheck = now.AddMinutes(-10).ToString();
                // "Letzte Prüfung" is moved back, so the check below can tell whether the failing
                // Test moved it.
                window.Get<TextBox>("textBoxLastCheck").Text = lastcheck;
                window.Get<TextBox>("textBoxDatenbankB4").Text = "CS";
                window.Get<CheckBox>("checkBoxDisableDbB4").Checked = false;
                // Exactly one message box is expected, reported as "Fehler".
                Assert.Equal(new[] { "Fehler" }, window.PressPastMessageBoxes("buttonTest"));
                Assert.Equal(lastcheck, window.Get<TextBox>("textBoxLastCheck").Text);
            });
            // Still two rows: the first Test inserted both entries, and the failing one added
            // none.
            Assert.Equal(2, StandIn.Select("B4", "SELECT ReferenceKey FROM b4EDI").Rows.Count);
            Assert.True(File.Exists(Path.Combine(Programs.Bin, "resultCS.dat")));
            Assert.True(File.Exists(Path.Combine(Programs.Bin, "resultB4.dat")));
            // The config.dat in Bin keeps the Lastcheck from the first, successful Test.
            Assert.True(Convert.ToDateTime(Programs.Load<MsgOut.ConfigFile>(Path.Combine(Programs.Bin, "config.dat")).Lastcheck) >= now.AddSeconds(-1));
        }

        [Fact]
        public void DatabaseSearchListsUserDatabases()
        {
            Programs.InWindowDomain(DatabaseSearch);
        }

        // SQL-Datenbank suchen, CS with the plain server, B4 through server\instance.
        static void DatabaseSearch()
        {
            Programs.Clean();
            Programs.Window(window =>
            {
                window.Get<TextBox>("textBoxDatenbankserverCS").Text = "127.0.0.1";
                window.Get<TextBox>("textBoxPasswortCS").Text = StandIn.Password;
                // With the server and password filled in, the search lists the user databases of
                // the plain server.
                window.Press("buttonLocateDatabaseCS");
                ComboBox cs = window.Get<ComboBox>("comboBoxLocateDatabaseCS");
                Assert.Equal(new[] { "B4", "CS" }, cs.Items.Cast<string>());
                // The first database found is copied into the database field.
                Assert.Equal("B4", window.Get<TextBox>("textBoxDatenbankCS").Text);
                cs.SelectedIndex = 1;
                // Choosing another entry in the combo box overwrites the database field.
                Assert.Equal("CS", window.Get<TextBox>("textBoxDatenbankCS").Text);

                window.Get<TextBox>("textBoxDatenbankserverB4").Text = "127.0.0.1";
                window.Get<TextBox>("textBoxInstanzB4").Text = "SQLEXPRESS";
                window.Get<TextBox>("textBoxPasswortB4").Text = StandIn.Password;
                // The same search for B4 goes through server\instance.
                window.Press("buttonLocateDatabaseB4");
                Assert.Equal(new[] { "B4", "CS" }, window.Get<ComboBox>("comboBoxLocateDatabaseB4").Items.Cast<string>());
                Assert.Equal("B4", window.Get<TextBox>("textBoxDatenbankB4").Text);
            });
        }

        /// <summary>
        /// Saves a dalveNex config.dat for B4 on the plain server, with the given password
        /// encrypted and the given select, and returns the program's folder.
        /// </summary>
        static string DalveNex(string password, string select)
        {
            string dir = Programs.Folder("dalveNex.exe");
            Programs.Save(Path.Combine(dir, "config.dat"), new dalveNex.ConfigFile
            {
                DBServer = "127.0.0.1", Instanz = "", Database = "B4", Port = "0", User = "sa",
                Password = new dalveNex.SecurePassword().Crypt(password, "PASSPHRASE_PLACEHOLDER"),
                Hotfix = true, Intervall = "10", Selectstr = select
            });
            return dir;
        }

        /// <summary>
        /// Saves a b4_MK_WF_Ctrl_In config.dat for B4 through the SQLEXPRESS instance, with
        /// Intervall 0 and the given select, and returns the program's folder.
        /// </summary>
        static string CtrlIn(string select)
        {
            string dir = Programs.Folder("b4_MK_WF_Ctrl_In.exe");
            Programs.Save(Path.Combine(dir, "config.dat"), new b4_MK_WF_Ctrl_In.ConfigFile
            {
                DBServer = "127.0.0.1", Instanz = "SQLEXPRESS", Database = "B4", Port = "0", User = "sa",
                Password = new b4_MK_WF_Ctrl_In.SecurePassword().Crypt(StandIn.Password, "CONFIG_PASSWORD_KEY"),
                Hotfix = true, Intervall = "0", Selectstr = select
            });
            return dir;
        }

        // The workflow check: the entries of the last [Minuten] minutes.
        [Fact]
        public void WorkflowCheckReportsEntriesOfInterval()
        {
            DateTime recent = DateTime.Now.AddMinutes(-1);
            StandIn.B4Entry("ABS1", "EMPF1", "REF1", recent, null);
            // REF2, about 31 minutes back, lies outside the interval that dalveNex is configured
            // with, so only REF1 is expected.
            StandIn.B4Entry("ABS2", "EMPF2", "REF2", recent.AddMinutes(-30), null);
            string select = "SELECT SenderID AS Absender, ReceiverID AS Empfaenger, ReferenceKey AS Datenaustauschreferenz, WFInTime AS An_EDI FROM b4EDI WHERE WFInTime BETWEEN DATEADD(MINUTE, -[Minuten], CURRENT_TIMESTAMP) AND CURRENT_TIMESTAMP";
            string dir = DalveNex(StandIn.Password, select);

            // For dalveNex, April to September count as FV, and the current year is used in every
            // month.
            string month = DateTime.Now.Month >= 4 && DateTime.Now.Month <= 9 ? "FV" : "HV";
            Assert.Equal("DOWN:1 new EDI entries found in Workflow ABS1#EMPF1#REF1#" + recent.ToString(German) + "#" + month + DateTime.Now.Year + ";",
                Programs.Run(dir, "dalveNex.exe").TrimEnd());
            Assert.True(File.Exists(Path.Combine(dir, "result.dat")));

            // An error while the results are read gives UNDETERMINED, not a status from the rows before it.
            string output = Programs.Run(DalveNex(StandIn.Password, select + "; SELECT ReferenceKey FROM keinetabelle"), "dalveNex.exe");
            // The select that fails comes after a set that has rows, yet only the error is
            // reported.
            Assert.StartsWith("UNDETERMINED:SQLite Error 1: 'no such table: keinetabelle'.", output);
            Assert.DoesNotContain("DOWN:", output);

            StandIn.Sql("B4", "DELETE FROM b4EDI WHERE ReferenceKey = @reference", new SqlParameter("@reference", "REF1"));
            // Once REF1 is deleted, nothing falls in the interval, and the status is UP.
            Assert.Equal("UP:Keine neuen EDI Eintraege im Workflow gefunden.", Programs.Run(dir, "dalveNex.exe").TrimEnd());
        }

        // The control check: the control entry of one Datenaustauschreferenz.
        [Fact]
        public void ControlCheckFindsEntryOfReference()
        {
            // Only REF1 has a ControlKey, so only REF1 satisfies ControlKey IS NOT NULL.
            StandIn.B4Entry("ABS1", "EMPF1", "REF1", DateTime.Now, "CTRL1");
            StandIn.B4Entry("ABS2", "EMPF2", "REF2", DateTime.Now, null);
            string select = "SELECT ReferenceKey AS Datenaustauschreferenz FROM b4EDI WHERE ReferenceKey = '[Datenaustauschreferenz]' AND ControlKey IS NOT NULL";
            string dir = CtrlIn(select);

            // The arguments come in the order reference, receiver, sender, and the output names
            // them as Datenaustauschreferenz, Empfaenger and Absender.
            Assert.Equal("DOWN:EDI Control Eintrag im Workflow gefunden. Absender: ABS1, Empfaenger: EMPF1, Datenaustauschreferenz: REF1",
                Programs.Run(dir, "b4_MK_WF_Ctrl_In.exe", "REF1 EMPF1 ABS1").TrimEnd());
            Assert.Equal("UP:EDI Control Eintrag im Workflow nicht gefunden! Absender: ABS2, Empfaenger: EMPF2, Datenaustauschreferenz: REF2",
                Programs.Run(dir, "b4_MK_WF_Ctrl_In.exe", "REF2 EMPF2 ABS2").TrimEnd());
            Assert.True(File.Exists(Path.Combine(dir, "result.dat")));

            // A second result set with other columns is read with its own columns.
            string twoSets = CtrlIn(select + "; SELECT ControlKey, ReferenceKey AS Datenaustauschreferenz FROM b4EDI WHERE ReferenceKey = '[Datenaustauschreferenz]'");
            // The reference appears once per result set, joined with no separator.
            Assert.Equal("DOWN:EDI Control Eintrag im Workflow gefunden. Absender: ABS1, Empfaenger: EMPF1, Datenaustauschreferenz: REF1REF1",
                Programs.Run(twoSets, "b4_MK_WF_Ctrl_In.exe", "REF1 EMPF1 ABS1").TrimEnd());
        }

        // A login and a select that the server refuses give UNDETERMINED with the server's message.
        [Fact]
        public void RefusalsOfTheServerAreUndetermined()
        {
            string wrongPassword = DalveNex("falsch", "SELECT ReferenceKey AS Datenaustauschreferenz FROM b4EDI");
            // A wrong password is reported with the server's login message after UNDETERMINED.
            Assert.StartsWith("UNDETERMINED:Login failed for user 'sa'.", Programs.Run(wrongPassword, "dalveNex.exe"));

            string wrongSelect = CtrlIn("SELECT Datenaustauschreferenz FROM keinetabelle");
            // A select on a table that does not exist is reported with the error text after
            // UNDETERMINED.
            Assert.StartsWith("UNDETERMINED:SQLite Error 1: 'no such table: keinetabelle'.", Programs.Run(wrongSelect, "b4_MK_WF_Ctrl_In.exe", "REF1"));
        }
    }
}
