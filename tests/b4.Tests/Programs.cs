using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using b4_MK_MK_Msg_Out_Configuration;
using Xunit;

// The window reads and writes config.dat beside the test assembly, and the stand-in listens on the fixed ports 1433/1434.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace b4.Tests
{
    static class Programs
    {
        public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

        // A new temporary folder holding copies of the given exes from the build.
        public static string Folder(params string[] exes)
        {
            string dir = Path.Combine(Path.GetTempPath(), "b4test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (string exe in exes)
                File.Copy(Path.Combine(Bin, exe), Path.Combine(dir, exe));
            return dir;
        }

        // Starts the exe with mono from dir and returns what it printed.
        public static string Run(string dir, string exe, string args = "")
        {
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(dir, exe) + "\" " + args)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = dir
            };
            start.EnvironmentVariables["LANG"] = "de_DE.UTF-8";
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        public static void Save<T>(string path, T config)
        {
            using (var stream = new FileStream(path, FileMode.Create))
                new XmlSerializer(typeof(T)).Serialize(stream, config);
        }

        public static T Load<T>(string path)
        {
            using (var reader = new StreamReader(path))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }

        static readonly Lazy<AppDomain> windowDomain = new Lazy<AppDomain>(() =>
            AppDomain.CreateDomain("window", null, new AppDomainSetup { ApplicationBase = Bin.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar }));

        // The window appends file names to AppDomain.BaseDirectory as it is. The test host's domain gives it
        // without the closing separator, so tests with the window run in a domain whose base ends in one,
        // as it does when the exe is started.
        public static void InWindowDomain(CrossAppDomainDelegate test)
        {
            AppDomain domain = windowDomain.Value;
            domain.SetData("test", test);
            domain.DoCallBack(RunTest);
            var failure = (string)domain.GetData("failure");
            if (failure != null)
                throw new Xunit.Sdk.XunitException(failure);
        }

        // Assertion exceptions cannot cross the domain border, their text can.
        static void RunTest()
        {
            AppDomain.CurrentDomain.SetData("failure", null);
            try
            {
                ((CrossAppDomainDelegate)AppDomain.CurrentDomain.GetData("test"))();
            }
            catch (Exception ex)
            {
                AppDomain.CurrentDomain.SetData("failure", ex.ToString());
            }
        }

        // Removes what the window and the check left beside the test assembly.
        public static void Clean()
        {
            foreach (string file in new[] { "config.dat", "resultCS.dat", "resultB4.dat" })
                File.Delete(Path.Combine(Bin, file));
        }

        // Opens the real window beside the test assembly on a thread of its own: a MessageBox,
        // which would wait for a click, fails the test instead of hanging it.
        public static void Window(Action<Config> job)
        {
            ExceptionDispatchInfo error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    using (var window = new Config())
                    {
                        window.Show();
                        Application.DoEvents();
                        job(window);
                    }
                }
                catch (Exception ex)
                {
                    error = ExceptionDispatchInfo.Capture(ex);
                }
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(120000), "the window waits for a click (MessageBox?)");
            error?.Throw();
        }

        public static T Get<T>(this Form window, string name) where T : Control
        {
            return (T)window.Controls.Find(name, true).Single();
        }

        public static void Press(this Form window, string button)
        {
            window.Get<Button>(button).PerformClick();
            Application.DoEvents();
        }

        // Presses the button while a timer closes each MessageBox that it opens; gives their captions.
        public static List<string> PressPastMessageBoxes(this Form window, string button)
        {
            var captions = new List<string>();
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != window).ToList())
                    {
                        captions.Add(box.Text);
                        box.Close();
                    }
                };
                timer.Start();
                window.Press(button);
            }
            return captions;
        }

        // Fills the CS and B4 settings of the window as a user would type them.
        public static void Fill(this Form window, string server, string instanceB4, string password, DateTime lastcheck)
        {
            window.Get<TextBox>("textBoxDatenbankserverCS").Text = server;
            window.Get<TextBox>("textBoxPasswortCS").Text = password;
            window.Get<TextBox>("textBoxDatenbankCS").Text = "CS";
            window.Get<TextBox>("textBoxDatenbankserverB4").Text = server;
            window.Get<TextBox>("textBoxInstanzB4").Text = instanceB4;
            window.Get<TextBox>("textBoxPasswortB4").Text = password;
            window.Get<TextBox>("textBoxDatenbankB4").Text = "B4";
            window.Get<TextBox>("textBoxLastCheck").Text = lastcheck.ToString();
        }
    }

    // The SQL Server stand-in from stubs/, started for the tests with an empty CS and B4 database
    // made from the schemas shipped beside it.
    public sealed class StandIn : IDisposable
    {
        public const string Password = "geheim";
        readonly Process process;

        public StandIn()
        {
            string root = Programs.Bin;
            while (!Directory.Exists(Path.Combine(root, "stubs")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            string home = Path.Combine(root, "stubs", "SqlServerStandIn");
            string dll = Directory.GetFiles(Path.Combine(home, "bin"), "SqlServerStandIn.dll", SearchOption.AllDirectories)
                .OrderBy(File.GetLastWriteTimeUtc).Last();
            string data = Programs.Folder();
            File.Create(Path.Combine(data, "CS.db")).Dispose();
            File.Create(Path.Combine(data, "B4.db")).Dispose();
            process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" --data \"" + data + "\" --password " + Password)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            Assert.NotNull(process.StandardOutput.ReadLine());
            Sql("CS", File.ReadAllText(Path.Combine(home, "cs.sql")));
            Sql("B4", File.ReadAllText(Path.Combine(home, "b4.sql")));
        }

        public static int Sql(string database, string sql, params SqlParameter[] parameters)
        {
            using (var connection = new SqlConnection("Data Source=127.0.0.1;Initial Catalog=" + database + ";User Id=sa;Password=" + Password))
            using (var command = new SqlCommand(sql, connection))
            {
                command.Parameters.AddRange(parameters);
                connection.Open();
                return command.ExecuteNonQuery();
            }
        }

        public static DataTable Select(string database, string sql)
        {
            var table = new DataTable();
            new SqlDataAdapter(sql, "Data Source=127.0.0.1;Initial Catalog=" + database + ";User Id=sa;Password=" + Password).Fill(table);
            return table;
        }

        public static void Interchange(string sender, string receiver, string reference, DateTime transmitted)
        {
            Sql("CS", "INSERT INTO edinterchange VALUES (@sender, @receiver, @reference, @transmitted, @n, @s, @n, @status)",
                new SqlParameter("@sender", sender), new SqlParameter("@receiver", receiver), new SqlParameter("@reference", reference),
                new SqlParameter("@transmitted", transmitted), new SqlParameter("@n", "N"), new SqlParameter("@s", "S"), new SqlParameter("@status", 40000));
        }

        public static void B4Entry(string sender, string receiver, string reference, DateTime time, string controlKey)
        {
            Sql("B4", "INSERT INTO b4EDI (WFIn, WFInTime, ReferenceKey, SenderID, ReceiverID, ControlKey) VALUES (@in, @time, @reference, @sender, @receiver, @control)",
                new SqlParameter("@in", true), new SqlParameter("@time", time), new SqlParameter("@reference", reference),
                new SqlParameter("@sender", sender), new SqlParameter("@receiver", receiver), new SqlParameter("@control", (object)controlKey ?? DBNull.Value));
        }

        public void Dispose()
        {
            SqlConnection.ClearAllPools();
            process.Kill();
            process.WaitForExit();
        }
    }

    [CollectionDefinition("StandIn")]
    public class StandInCollection : ICollectionFixture<StandIn> { }
}
