/*
 * Reads new interchange records from a CS SQL Server database and records them in a B4 database,
 * and provides the settings form for that job. The constructor loads config.dat from the
 * application directory with XmlSerializer, fills the text boxes and applies defaults.
 * GetVariables then mirrors the input text boxes into the public fields, which all connection and
 * query code reads, so it must run before any of that code. The S buttons list network SQL servers
 * and their databases for each side. Test runs the CS query for the period since the last check
 * and copies the rows into dsCS, optionally inserting each one into B4 through a template; it then
 * saves the results and a new timestamp, runs the B4 query and shows its row count, while
 * Speichern writes the current settings back with both passwords passed through
 * SecurePassword.Crypt.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.Sql;
using System.Linq;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Security;
using System.Security.Cryptography;
using b4_MK_MK_Msg_Out;

namespace b4_MK_MK_Msg_Out_Configuration
{
    public partial class Config : Form
    {
        #region Variablendeklaration

        /// <summary>
        /// Connection settings for the CS database, copied from the text boxes by GetVariables. A
        /// portcs of "0" means no port goes into the connection string, and an empty instanzcs
        /// means the server is addressed without an instance name.
        /// </summary>
        public string dbservercs;
        public string instanzcs;
        public string usercs;
        public string passwordcs;
        public string databasecs;
        public string portcs;
        public string selectstrcs;
        /// <summary>
        /// selectstrcs after "[LetzterCheck]" was replaced by the capped number of seconds in
        /// buttonTest_Click; MakeConnectionCS executes this string, not selectstrcs.
        /// </summary>
        public string selectstrnewcs;
        /// <summary>
        /// Row count of the last FillDataSetCS run, reset to 0 at its start and passed to
        /// PrintStatusCS.
        /// </summary>
        public int countercs;
        /// <summary>
        /// Built by FillDataSetCS as one "Absender#Empfaenger#Referenz#EDI time#message type;"
        /// segment for each CS row whose reference is not DBNull.
        /// </summary>
        public string resultcs;
        /// <summary>
        /// Column names looked up in each row by name. The CS select must return columns with
        /// exactly these aliases, as the default query does, or the row indexer throws.
        /// </summary>
        public string drDatenaustauschreferenzcs;
        public string drAbsendercs;
        public string drEmpfaengercs;
        public string drEdiTimecs;
        /// <summary>
        /// B4 connection settings, where port "0" and an empty instance mean the same as on the CS
        /// side.
        /// </summary>
        public string dbserverb4;
        public string instanzb4;
        public string userb4;
        public string passwordb4;
        public string databaseb4;
        public string portb4;
        /// <summary>
        /// INSERT template with bracketed placeholders, filled for each CS row in FillDataSetCS. It
        /// has no text box and comes only from config.dat or the constructor default.
        /// </summary>
        public string selectstrinsertb4;
        /// <summary>
        /// The filled copy of the template for the current row. It is rebuilt from
        /// selectstrinsertb4 each time, so the template itself keeps its placeholders.
        /// </summary>
        public string selectstrinsertnewb4;
        /// <summary>
        /// Select run against B4 by MakeConnectionB4. Like the insert template, it is kept only in
        /// config.dat and the constructor default and is never edited on the form.
        /// </summary>
        public string selectstrb4;
        public int counterb4;
        public string resultb4;
        public string drDatenaustauschreferenzb4;
        public string drAbsenderb4;
        public string drEmpfaengerb4;
        public string drEdiTimeb4;

        /// <summary>
        /// Directory that config.dat, resultCS.dat and resultB4.dat are read from and written to;
        /// the file names are appended to it with no separator added.
        /// </summary>
        public string basedir;
        /// <summary>
        /// Maximum look-back in minutes, kept as text; buttonTest_Click converts it with
        /// Convert.ToInt32 and multiplies it by 60.
        /// </summary>
        public string maxtime;
        /// <summary>
        /// Timestamp text of the last completed CS check in the current culture's format, parsed
        /// back with Convert.ToDateTime in buttonTest_Click.
        /// </summary>
        public string lastcheck;

        

        /// <summary>
        /// Readers opened by MakeConnectionCS and MakeConnectionB4 and left open for FillDataSetCS
        /// and FillDataSetB4, which read them to the end. Each Make call therefore has to come
        /// before its Fill call.
        /// </summary>
        private SqlDataReader drCS;
        private SqlDataReader drB4;
        /// <summary>
        /// Column metadata of the first result set, taken once in the Make methods; every pass of
        /// the Fill loops builds its DataTable columns from it.
        /// </summary>
        DataTable schemaTableCS = new DataTable();
        DataTable schemaTableB4 = new DataTable();
        /// <summary>
        /// These hold only the table of the last result set processed, because the Fill loops reset
        /// them at the start of each pass.
        /// </summary>
        DataSet dsCS = new DataSet();
        DataSet dsB4 = new DataSet();

        /// <summary>
        /// mssqlconnB4 is shared: MakeConnectionInsertB4 and MakeConnectionB4 each assign a new
        /// connection to it, and CloseConnectionB4 closes whichever one it holds at that moment.
        /// </summary>
        private SqlConnection mssqlconnCS;
        private SqlConnection mssqlconnB4;

        #endregion

        #region Konstruktor

        /// <summary>
        /// Builds the form, loads config.dat when it exists, fills empty values with defaults and
        /// finally syncs the public fields from the text boxes.
        /// </summary>
        public Config()
        {
            // This must come first because it creates the controls the rest of the constructor
            // writes to. Each Text assignment below that changes a box fires that box's
            // TextChanged handler, which calls GetVariables and enables Speichern.
            InitializeComponent();

            // für Hauptnutzungs-DB
            dbservercs = string.Empty;
            instanzcs = string.Empty;
            databasecs = string.Empty;
            portcs = string.Empty;
            usercs = string.Empty;
            passwordcs = string.Empty;
            selectstrcs = string.Empty;
            selectstrnewcs = string.Empty;
            countercs = 0; // Empfangene Dateien
            resultcs = string.Empty;
            drDatenaustauschreferenzcs = "Datenaustauschreferenz";
            drAbsendercs = "Absender";
            drEmpfaengercs = "Empfaenger";
            drEdiTimecs = "An_EDI";

            // für B4-DB
            dbserverb4 = string.Empty;
            instanzb4 = string.Empty;
            databaseb4 = string.Empty;
            portb4 = string.Empty;
            userb4 = string.Empty;
            passwordb4 = string.Empty;
            selectstrinsertb4 = string.Empty;
            selectstrinsertnewb4 = string.Empty;
            selectstrb4 = string.Empty;
            counterb4 = 0; // Zu bearbeitende Dateien
            resultb4 = string.Empty;
            drDatenaustauschreferenzb4 = "Datenaustauschreferenz";
            drAbsenderb4 = "Absender";
            drEmpfaengerb4 = "Empfaenger";
            drEdiTimeb4 = "An_EDI";

            // Base directory of the current application domain, the folder the program runs from.
            basedir = Thread.GetDomain().BaseDirectory;
            maxtime = string.Empty;
            lastcheck = string.Empty;

            // Without config.dat all boxes stay empty at this point, and only the defaults further
            // down fill them.
            if (File.Exists(basedir + "config.dat"))
            {
                // Deserializiert die in config.dat gespeicherte Konfiguration

                XmlSerializer serializer;
                StreamReader reader;
                ConfigFile config;

                serializer = new XmlSerializer(typeof(ConfigFile));
                reader = new StreamReader(basedir + "config.dat");
                // The reader is closed right after deserializing, so the file is not held open
                // while the form is shown.
                config = (ConfigFile)serializer.Deserialize(reader);
                reader.Close();

                // Überträgt die Werte aus der config.dat in die zugewiesenen Textboxen

                textBoxDatenbankserverCS.Text = config.DBServerCS;
                textBoxInstanzCS.Text = config.InstanzCS;
                textBoxDatenbankCS.Text = config.DatabaseCS;
                textBoxPortCS.Text = config.PortCS;
                textBoxBenutzerCS.Text = config.UserCS;
                // Entschlüsselt das Passwort aus der config.dat
                SecurePassword spcs = new SecurePassword();
                // The text box shows the decrypted password. It is encrypted again only when the
                // settings are written in UpdateConfigFile or buttonSpeichern_Click.
                textBoxPasswortCS.Text = spcs.DeCrypt(config.PasswordCS, "<CS-PASSWORD-KEY>");
                textBoxSelectStringCS.Text = config.SelectstrCS;

                textBoxDatenbankserverB4.Text = config.DBServerB4;
                textBoxInstanzB4.Text = config.InstanzB4;
                textBoxDatenbankB4.Text = config.DatabaseB4;
                textBoxPortB4.Text = config.PortB4;
                textBoxBenutzerB4.Text = config.UserB4;
                // Entschlüsselt das Passwort aus der config.dat
                SecurePassword spb4 = new SecurePassword();
                textBoxPasswortB4.Text = spb4.DeCrypt(config.PasswordB4, "<B4-PASSWORD-KEY>");
                // These two values go straight into fields, since the form has no boxes for them.
                selectstrb4 = config.SelectstrB4;
                selectstrinsertb4 = config.SelectstrinsertB4;

                textBoxMaxTime.Text = config.Maxtime;
                textBoxLastCheck.Text = config.Lastcheck;
            }

            // The database search needs a server, so its button and list stay disabled until one
            // is known; textBoxDatenbankserverCS_TextChanged keeps this in step afterwards.
            if (textBoxDatenbankserverCS.Text == string.Empty)
            {
                buttonLocateDatabaseCS.Enabled = false;
                comboBoxLocateDatabaseCS.Enabled = false;
            }
            else
            {
                buttonLocateDatabaseCS.Enabled = true;
                comboBoxLocateDatabaseCS.Enabled = true;
            }

            if (textBoxDatenbankserverB4.Text == string.Empty)
            {
                buttonLocateDatabaseB4.Enabled = false;
                comboBoxLocateDatabaseB4.Enabled = false;
            }
            else
            {
                buttonLocateDatabaseB4.Enabled = true;
                comboBoxLocateDatabaseB4.Enabled = true;
            }

            // Defaults apply to any value that is empty after loading, whether config.dat was
            // missing or held an empty entry. The defaults are user "sa", port "0" (no port), 300
            // minutes, and the current time as last check.
            if (textBoxBenutzerCS.Text == string.Empty)
                textBoxBenutzerCS.Text = "sa";

            if (textBoxBenutzerB4.Text == string.Empty)
                textBoxBenutzerB4.Text = "sa";

            if (textBoxPortCS.Text == string.Empty)
                textBoxPortCS.Text = "0";

            if (textBoxPortB4.Text == string.Empty)
                textBoxPortB4.Text = "0";

            // Default CS query. Its aliases match the dr...cs column names, and it contains the
            // "[LetzterCheck]" placeholder that buttonTest_Click replaces with a number of
            // seconds, giving a window from that many seconds ago up to now.
            if (textBoxSelectStringCS.Text == string.Empty)
                textBoxSelectStringCS.Text = "SELECT edeicsenderid AS Absender, edeicempfaengerid AS Empfaenger, edeicreferenz AS Datenaustauschreferenz, edeictransmit_to AS An_EDI FROM edinterchange WHERE edeictransmit_to BETWEEN DATEADD(SECOND, - [LetzterCheck], CURRENT_TIMESTAMP) AND CURRENT_TIMESTAMP AND edeicdurchleitung = 'N' AND edekrcid ='S' AND edeictest = 'N' AND edeisstatus = '40000'";

            // Default B4 query with the same four aliases, so FillDataSetB4 and the grid setup
            // find the columns they index.
            if (selectstrb4 == string.Empty)
                selectstrb4 = "SELECT SenderID AS Absender, ReceiverID AS Empfaenger, ReferenceKey AS Datenaustauschreferenz, WFInTime AS An_EDI FROM b4EDI WHERE ReferenceKey LIKE '%CS%' AND ControlKey IS NULL";

            // Default insert template; FillDataSetCS replaces [DatumZeit], [ReferenzKey],
            // [SenderID], [ReceiverID] and [Nachrichtentyp] for each row.
            if (selectstrinsertb4 == string.Empty)
                selectstrinsertb4 = "INSERT INTO b4EDI (WFIn, WFInTime, ReferenceKey, SenderID, ReceiverID, MsgType) VALUES ('True', CONVERT(DATETIME,'[DatumZeit]', 105), '[ReferenzKey]', '[SenderID]', '[ReceiverID]', '[Nachrichtentyp]')";

            if (textBoxMaxTime.Text == string.Empty)
                textBoxMaxTime.Text = "300";

            // DateTime.Now.ToString() uses the current culture, the same format that
            // buttonTest_Click later parses with Convert.ToDateTime.
            if (textBoxLastCheck.Text == string.Empty)
                textBoxLastCheck.Text = DateTime.Now.ToString();

            // This covers the fields whose boxes did not change text above, since only an actual
            // change fires TextChanged.
            GetVariables();

        }

        

        #endregion

        #region Funktionen

        /// <summary>
        /// Copies the input text boxes into their fields, and every TextChanged handler calls it,
        /// so the fields follow the form. It leaves selectstrb4, selectstrinsertb4 and
        /// selectstrnewcs alone. It is also what turns passwordcs and passwordb4 back into plain
        /// text after a save has overwritten them.
        /// </summary>
        public void GetVariables()
        {
            dbservercs = textBoxDatenbankserverCS.Text;
            instanzcs = textBoxInstanzCS.Text;
            usercs = textBoxBenutzerCS.Text;
            passwordcs = textBoxPasswortCS.Text;
            databasecs = textBoxDatenbankCS.Text;
            portcs = textBoxPortCS.Text;
            selectstrcs = textBoxSelectStringCS.Text;

            dbserverb4 = textBoxDatenbankserverB4.Text;
            instanzb4 = textBoxInstanzB4.Text;
            userb4 = textBoxBenutzerB4.Text;
            passwordb4 = textBoxPasswortB4.Text;
            databaseb4 = textBoxDatenbankB4.Text;
            portb4 = textBoxPortB4.Text;

            maxtime = textBoxMaxTime.Text;
            lastcheck = textBoxLastCheck.Text;
        }

        /// <summary>
        /// Writes config.dat from the fields after setting lastcheck to now; buttonTest_Click calls
        /// it after the CS rows were processed.
        /// </summary>
        public void UpdateConfigFile()
        {
            lastcheck = DateTime.Now.ToString();

            // Verschlüsselt das Passwort
            SecurePassword spcs = new SecurePassword();
            // The password fields now hold encrypted text. They stay that way until the next
            // GetVariables call copies the plain passwords back from the text boxes.
            passwordcs = spcs.Crypt(passwordcs, "<CS-PASSWORD-KEY>");

            SecurePassword spb4 = new SecurePassword();
            passwordb4 = spb4.Crypt(passwordb4, "<B4-PASSWORD-KEY>");

            // Serialisiert die Konfiguration und schreibt sie in die config.dat
            
            XmlSerializer serializer;
            FileStream configWriter;
            ConfigFile config;

            config = new ConfigFile()
            {
                DBServerCS = dbservercs,
                InstanzCS = instanzcs,
                DatabaseCS = databasecs,
                PortCS = portcs,
                UserCS = usercs,
                PasswordCS = passwordcs,
                SelectstrCS = selectstrcs,

                DBServerB4 = dbserverb4,
                InstanzB4 = instanzb4,
                DatabaseB4 = databaseb4,
                PortB4 = portb4,
                UserB4 = userb4,
                PasswordB4 = passwordb4,
                SelectstrinsertB4 = selectstrinsertb4,
                SelectstrB4 = selectstrb4,

                Maxtime = maxtime,
                Lastcheck = lastcheck
            };

            // FileMode.Create replaces any existing config.dat completely.
            configWriter = new FileStream(basedir + "config.dat", FileMode.Create, FileAccess.Write);
            serializer = new XmlSerializer(typeof(ConfigFile));
            serializer.Serialize(configWriter, config);
            configWriter.Flush(); // gepuffert Daten löschen, Stream in Datei schreiben
            configWriter.Close();
        }


        // Sucht verfügbare SQL-Server Hauptnutzungs-DB auf im Netzwerk
        private void buttonLocateServerCS_Click(object sender, EventArgs e)
        {
            // Fills comboBoxLocateServerCS with the SQL Server instances that
            // SqlDataSourceEnumerator finds on the network. The search runs on the UI thread, so
            // the wait cursor shows until it returns.
            this.Cursor = Cursors.WaitCursor;

            string servername = string.Empty;
            string instanzname = string.Empty;
            string version = string.Empty;
            int pos = 0;


            SqlDataSourceEnumerator instance = SqlDataSourceEnumerator.Instance;
            // The returned table's columns are ServerName, InstanceName, IsClustered and Version,
            // which is why indexes 0, 1 and 3 are read below.
            DataTable dataTable = instance.GetDataSources();

            comboBoxLocateServerCS.Items.Clear();

            foreach (DataRow row in dataTable.Rows)
            {
                // Anything from a backslash on is cut from the server name, since the instance is
                // taken from its own column.
                servername = row[0].ToString();
                if (servername.Contains(@"\"))
                {
                    pos = servername.IndexOf(@"\");
                    servername = servername.Substring(0, pos).Trim();
                }
                instanzname = row[1].ToString();
                version = row[3].ToString();

                if (instanzname == string.Empty)
                {
                    // Entries look like "HOST     (V)" or "HOST\INST     (V)"; the selection
                    // handler cuts at the spaces before the version.
                    comboBoxLocateServerCS.Items.Add(servername + "     (" + version + ")");
                }
                else
                {
                    comboBoxLocateServerCS.Items.Add(servername + @"\" + instanzname + "     (" + version + ")");
                }
            }

            // Selecting the first entry raises SelectedIndexChanged, whose handler copies its
            // server and instance into the text boxes.
            if (comboBoxLocateServerCS.Items.Count > 0)
            {
                comboBoxLocateServerCS.SelectedIndex = 0;
            }
            else
            {
                MessageBox.Show("Keine SQL-Server gefunden!", "SQL-Server wählen", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Splits the chosen entry back into server and instance and writes them to the text boxes,
        /// whose TextChanged handlers then update the fields.
        /// </summary>
        private void comboBoxLocateServerCS_SelectedIndexChanged(object sender, EventArgs e)
        {
            int pos = 0;
            int posp = 0;
            string eintrag = string.Empty;
            string server = string.Empty;
            string instanz = string.Empty;

            eintrag = comboBoxLocateServerCS.SelectedItem.ToString();

            // Example: "HOST\INST     (V)" is cut at the first space to "HOST\INST", then split at
            // the backslash into server "HOST" and instance "INST"; "HOST     (V)" gives "HOST"
            // and an empty instance.
            if (eintrag.Contains(" "))
            {
                pos = eintrag.IndexOf(" ");
                eintrag = eintrag.Substring(0, pos);
            }

            if (!eintrag.Contains(@"\"))
            {
                server = eintrag.Trim();
                instanz = string.Empty;
            }
            else
            {
                posp = eintrag.IndexOf(@"\");
                server = eintrag.Substring(0, posp).Trim();
                instanz = eintrag.Substring(posp + 1).Trim();
            }

            // An empty server part, as when the entry starts with a space or a backslash, leaves
            // the text boxes as they were.
            if (server != string.Empty)
            {
                textBoxDatenbankserverCS.Text = server;
                textBoxInstanzCS.Text = instanz;
            }
            else
            {
                MessageBox.Show("Keine SQL-Server gefunden!", "SQL-Server wählen", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        // Sucht verfügbaten SQL-Datenbanken (Instanz) Hauptnutzungs-DB des gewählten SQL-Server auf
        private void buttonLocateDatabaseCS_Click(object sender, EventArgs e)
        {
            // Connects to the master catalog of the chosen server with the entered login and lists
            // its databases. GetVariables runs first so the connection string uses what is typed
            // right now.
            GetVariables();

            string connstrcs = string.Empty;
            // Port "0" builds a plain Data Source. Any other port text is appended after a comma,
            // with Network Library=DBMSSOCN selecting TCP/IP.
            if (portcs == "0")
            {
                if ((dbservercs != string.Empty) && (instanzcs == string.Empty))
                {
                    connstrcs = "Data Source=" + dbservercs + ";Initial Catalog=master" + ";User Id=" + usercs + ";Password=" + passwordcs + ";";
                }
                else
                {
                    // Every case except "server set, instance empty" takes the server\instance
                    // form, so an empty server gives a Data Source that starts with a backslash.
                    connstrcs = "Data Source=" + dbservercs + @"\" + instanzcs + ";Initial Catalog=master" + ";User Id=" + usercs + ";Password=" + passwordcs + ";";
                }
            }
            else
            {
                 if ((dbservercs != string.Empty) && (instanzcs == string.Empty))
                {
                    connstrcs = "Data Source=" + dbservercs + "," + portcs + ";Network Library=DBMSSOCN;Initial Catalog=master" + ";User ID=" + usercs + ";Password=" + passwordcs + ";";
                }
                else
                {
                    connstrcs = "Data Source=" + dbservercs + @"\" + instanzcs + "," + portcs + ";Network Library=DBMSSOCN;Initial Catalog=master" + ";User ID=" + usercs + ";Password=" + passwordcs + ";";
                }
            }

            
            try
            {
                // The using block closes this temporary connection on every path; it is separate
                // from mssqlconnCS.
                using (var conncs = new SqlConnection(connstrcs))
                {
                    this.Cursor = Cursors.WaitCursor;
                    conncs.Open();
                    // GetSchema("Databases") returns one row per database with a database_name
                    // column.
                    DataTable dt = conncs.GetSchema("Databases");
                    comboBoxLocateDatabaseCS.Items.Clear();

                    foreach (DataRow datcs in dt.Rows)
                    {
                        // Contains is a substring test, so besides the system databases, any name
                        // that includes master, tempdb, model or msdb is left out too, for example
                        // a name containing "model".
                        if ((!datcs["database_name"].ToString().Trim().Contains("master")) && (!datcs["database_name"].ToString().Trim().Contains("tempdb")) && (!datcs["database_name"].ToString().Trim().Contains("model")) && (!datcs["database_name"].ToString().Trim().Contains("msdb")))
                        comboBoxLocateDatabaseCS.Items.Add(datcs["database_name"].ToString().Trim());
                    }

                    // Ersten Eintrag der ComboBox comboBoxLocateDatabaseCS auswählen
                    if (comboBoxLocateDatabaseCS.Items.Count > 0)
                    {
                        // As with the server list, this raises SelectedIndexChanged, whose handler
                        // copies the name into textBoxDatenbankCS.
                        comboBoxLocateDatabaseCS.SelectedIndex = 0;
                    }

                }
            }
            catch (Exception ex)
            {
                // Login, network and schema errors all end here as a message. If Open failed, the
                // list keeps its old items, because Clear had not run yet.
                MessageBox.Show(ex.Message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void comboBoxLocateDatabaseCS_SelectedIndexChanged(object sender, EventArgs e)
        {
            string datenbank = string.Empty;

            datenbank = comboBoxLocateDatabaseCS.SelectedItem.ToString();

            if (datenbank != string.Empty)
            {
                textBoxDatenbankCS.Text = datenbank.Trim();
            }
            else
            {
                MessageBox.Show("Keine SQL-Datenbank gefunden!", "SQL-Datenbank wählen", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Like the other TextChanged handlers, it resyncs all fields and enables Speichern. In
        /// addition, it enables the database search only while a server name is present.
        /// </summary>
        private void textBoxDatenbankserverCS_TextChanged(object sender, EventArgs e)
        {
            GetVariables();
            buttonSpeichern.Enabled = true;

            if (dbservercs == string.Empty)
            {
                buttonLocateDatabaseCS.Enabled = false;
                comboBoxLocateDatabaseCS.Enabled = false;
            }
            else
            {
                buttonLocateDatabaseCS.Enabled = true;
                comboBoxLocateDatabaseCS.Enabled = true;
            }
        }

        private void textBoxInstanzCS_TextChanged(object sender, EventArgs e)
        {
            GetVariables();
            buttonSpeichern.Enabled = true;
        }

        private void textBoxBenutzerCS_TextChanged(object sender, EventArgs e)
        {
            GetVariables();
            buttonSpeichern.Enabled = true;
        }

        private void textBoxPasswortCS_TextChanged(object sender, EventArgs e)
        {
            GetVariables();
            buttonSpeichern.Enabled = true;
        }

        private void textBoxDatenbankCS_TextChanged(object sender, EventArgs e)
        {
            GetVariables();
            buttonSpeichern.Enabled = true;
        }

        private void textBoxPortCS_TextChanged(object sender, EventArgs e)
        {
            GetVariables();
            buttonSpeichern.Enabled = true;
        }

        private void textBoxSelectStringCS_TextChanged(object sender, EventArgs e)
        {
            GetVariables();
            buttonSpeichern.Enabled = true;
        }

        /// <summary>
        /// Builds the CS connection string the same way as the database search but with databasecs
        /// as catalog, opens it and executes selectstrnewcs. It returns true with drCS open and
        /// schemaTableCS set, or false after showing the message for a SqlException; other
        /// exceptions reach the caller.
        /// </summary>
        public bool MakeConnectionCS()
        {
            string csb = string.Empty;
            if (portcs == "0")
            {
                if ((dbservercs != string.Empty) && (instanzcs == string.Empty))
                {
                    csb = "Data Source=" + dbservercs + ";Initial Catalog=" + databasecs + ";User Id=" + usercs + ";Password=" + passwordcs;
                }
                else
                {
                    csb = "Data Source=" + dbservercs + @"\" + instanzcs + ";Initial Catalog=" + databasecs + ";User Id=" + usercs + ";Password=" + passwordcs;
                }
            }
            else
            {
                 if ((dbservercs != string.Empty) && (instanzcs == string.Empty))
                    {
                        csb = "Data Source=" + dbservercs + "," + portcs + ";Network Library=DBMSSOCN;Initial Catalog=" + databasecs + ";User ID=" + usercs + ";Password=" + passwordcs;
                    }
                    else
                    {
                        csb = "Data Source=" + dbservercs + @"\" + instanzcs + "," + portcs + ";Network Library=DBMSSOCN;Initial Catalog=" + databasecs + ";User ID=" + usercs + ";Password=" + passwordcs;
                    }
            }
            
            // Passing the string through SqlConnectionStringBuilder parses it and forces
            // IntegratedSecurity off, so the SQL login in the string is used.
            SqlConnectionStringBuilder sqlBuilderCS = new SqlConnectionStringBuilder(csb);
            sqlBuilderCS.IntegratedSecurity = false;
            mssqlconnCS = new SqlConnection(sqlBuilderCS.ConnectionString);

            try
            {
                // A failed Open throws a SqlException handled below; mssqlconnCS then stays
                // assigned but closed for CloseConnectionCS.
                mssqlconnCS.Open();

                // Ersten Read versuchen zur Ermittlung Fehler in SelectString
                SqlCommand myCommandCS = new SqlCommand(selectstrnewcs, mssqlconnCS);
                // The reader is not closed here. FillDataSetCS reads it, and it ends when
                // CloseConnectionCS closes the connection.
                drCS = myCommandCS.ExecuteReader();
                schemaTableCS = drCS.GetSchemaTable();

                return true;
            }
            catch (SqlException ex)
            {
                MessageBox.Show(ex.Message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            

        }

        /// <summary>
        /// Closes and disposes mssqlconnCS, which also ends the open drCS reader. If the field is
        /// still null or closing fails, the exception is shown instead of thrown.
        /// </summary>
        public void CloseConnectionCS()
        {
            try
            {
                mssqlconnCS.Close();
                mssqlconnCS.Dispose();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Reads every result set of drCS into dsCS, counts the rows and builds resultcs. Unless
        /// checkBoxDisableDbB4 is checked, it also inserts each row into B4 with the filled
        /// template. Exceptions go back to buttonTest_Click.
        /// </summary>
        public void FillDataSetCS()
        {
            try
            {
                resultcs = string.Empty;
                countercs = 0;

                // Nachrichtentyp wird benötigt beim schreiben in B4-DB b4EDI

                string nachrichtentyp = string.Empty;
                // The message type is "FV" for months 3 to 8 and "HV" otherwise, followed by a
                // year. Example: month 5 gives "FV" and the current year, month 11 gives "HV" and
                // the current year, and months 1 and 2 give "HV" and the previous year, so January
                // and February belong to the HV period that began the year before.
                string month = DateTime.Now.Month.ToString();
                string year = DateTime.Now.Year.ToString();

                // Padding to two digits lets months 3 to 8 match the two-digit strings compared
                // below.
                if (month.Length == 1)
                    month = "0" + month;

                if ((month == "03") || (month == "04") || (month == "05") || (month == "06") || (month == "07") || (month == "08"))
                    month = "FV";
                else
                    month = "HV";

                if ((DateTime.Now.Month == 1) || (DateTime.Now.Month == 2))
                    year = (Convert.ToInt16(year) - 1).ToString();

                nachrichtentyp = month + year;

                // Variablendeklaration zum befüllen des DataSet

                DataTable dtcs;
                int i;
                DataRow row;
                string ColumnName;
                DataColumn workCol;

                DataRow workRowcs;
                int z;

                // dbase.NextResult() = true, falls weitere Daten vorhanden
                // Verarbeitung im while-Zweig erscheint aufwendig, daher erstmal do-while verwendet

                do
                {
                    // Man zu Beginn das dsCS und leere Sätze hinein lädt, dann erscheint
                    // am Ende immer eine Dummydatenzeile, zudem wird bei u. U. Mehrzeilenrückgabe
                    // von Resultsets der eingabewert weitergetragen. Daher am Anfang immer leeren.

                    dsCS.Clear();
                    // Reset removes the tables as well as the rows, so after the loop dsCS holds
                    // only the last result set. buttonTest_Click relies on that by showing the
                    // last table.
                    dsCS.Reset();

                    // Spätestens jetzt muss neues dtcs Objekt erschaffen werden
                    // zum Clearen der DataTable

                    dtcs = new DataTable(); // DataTable initialisieren

                    // Aus drSchemaTable neues DataTable mit Columnnames erschaffen erschaffen

                    if (schemaTableCS != null)
                    {
                        // Opens the B4 insert connection once per result set, before the rows are
                        // read, and closes it after them. mssqlconnB4 is later replaced by
                        // MakeConnectionB4 in buttonTest_Click.
                        MakeConnectionInsertB4();

                        // Hier kommt SchemaTable ins Spiel um gefundene Column in drCS
                        // mit der gewünschten Typisierung im dtcs zu hinterlegen
                        // ansonsten wird immer cstring gedachte Whereclausel gematcht
                        // z. B. Objectid als int im Gegensatz zu string

                        // A DataRow contains information about the column, which you will use
                        // to build your DataTable.
                        for (i = 0; i < schemaTableCS.Rows.Count; i++)
                        {
                            row = schemaTableCS.Rows[i];
                            // A DataColumn must be created to contain column information.
                            ColumnName = (string)row["ColumnName"];
                            workCol = new DataColumn(ColumnName, (Type)row["DataType"]);
                            dtcs.Columns.Add(workCol);
                        }
                        // The table is added before any row is read, so dsCS holds it even when
                        // the result set is empty and the grid binding in buttonTest_Click finds a
                        // table.
                        dsCS.Tables.Add(dtcs);

                        // Nun werden zeilenweise die Daten aus drCS in DataTable aufgebaut
                        while (drCS.Read())
                        {
                            workRowcs = dtcs.NewRow();
                            // In for-Next-Zaehlschleife iterieren, damit alle Zeilen, nicht nur die mit gleicher ColumnCount verarbeitet werden
                            for (z = 0; z < drCS.FieldCount; z++)
                            {
                                // Values go in by position, which lines up only while the current
                                // result set has the same column order as the first one the schema
                                // came from.
                                workRowcs[z] = drCS.GetValue(z); // Werte einfügen in DataRow
                            }
                            // Every row is counted, including rows whose reference is DBNull and
                            // so add nothing to resultcs.
                            countercs = countercs + 1; // Zähler DatensätzeCS

                            // Example: a row with Absender A, Empfaenger E, reference R and EDI
                            // time T in month 5 adds "A#E#R#T#FVyyyy;", where yyyy is the current
                            // year.
                            if ((workRowcs[drDatenaustauschreferenzcs]) != DBNull.Value)
                                resultcs = resultcs + workRowcs[drAbsendercs] + "#" + workRowcs[drEmpfaengercs] + "#" + workRowcs[drDatenaustauschreferenzcs] + "#" + workRowcs[drEdiTimecs] + "#" + nachrichtentyp + ";";

                            dtcs.Rows.Add(workRowcs);

                            // Füllt INSERT-String für B4-DB mit Variablen/Replace-Methode aus CS-DB

                            selectstrinsertnewb4 = selectstrinsertb4.Replace("[DatumZeit]", workRowcs[drEdiTimecs].ToString().Replace("'", "''"));
                            // Each value in this chain has its single quotes doubled, so "O'X" is
                            // written as "O''X" inside the quoted SQL literal. The EDI time goes
                            // in as its ToString text in the current culture.
                            selectstrinsertnewb4 = selectstrinsertnewb4.Replace("[ReferenzKey]", workRowcs[drDatenaustauschreferenzcs].ToString().Replace("'", "''"));
                            selectstrinsertnewb4 = selectstrinsertnewb4.Replace("[SenderID]", workRowcs[drAbsendercs].ToString().Replace("'", "''"));
                            selectstrinsertnewb4 = selectstrinsertnewb4.Replace("[ReceiverID]", workRowcs[drEmpfaengercs].ToString().Replace("'", "''"));
                            // The message type consists only of letters and digits and is inserted
                            // as is.
                            selectstrinsertnewb4 = selectstrinsertnewb4.Replace("[Nachrichtentyp]", nachrichtentyp);

                            // In B4-DB einfügen
                            if (checkBoxDisableDbB4.Checked == false)
                            {
                                // Runs one INSERT per row before the next row is read; drCS stays
                                // open on its own connection meanwhile.
                                SqlCommand myCommandCS = new SqlCommand(selectstrinsertnewb4, mssqlconnB4);
                                // Each insert gets 60 seconds; a timeout throws and ends the whole
                                // run through buttonTest_Click's catch.
                                myCommandCS.CommandTimeout = 60;
                                myCommandCS.ExecuteNonQuery();
                            }

                        }
                        // Closes the insert connection after each result set; the next pass opens
                        // a fresh one through MakeConnectionInsertB4.
                        CloseConnectionB4();
                    }
                    else
                    {
                        // Application.Exit returns to this code, so the loop condition still calls
                        // drCS.NextResult afterwards.
                        Application.Exit();
                    }
                } while (drCS.NextResult()); // Ende do-while-Schleife

            }
            catch (Exception)
            {
                // buttonTest_Click shows the error and leaves lastcheck where it was.
                throw;
            }

        }

        /// <summary>
        /// StreamWriter(path) creates or overwrites the file. WriteSchema stores the XSD before the
        /// rows, so column types survive a later ReadXml.
        /// </summary>
        public void WriteDatasetToXmlCS(string path)
        {
            StreamWriter sw = new StreamWriter(path);
            dsCS.WriteXml(sw, XmlWriteMode.WriteSchema);
            sw.Close();
        }


        // Wird zwecks Test ins config-Tool geholt
        public void PrintStatusCS(int countercs, string resultcs)
        {
            // The parameters hide the fields of the same names, so the caller decides which count
            // and text appear. Example: 2 and "x" give "DOWN:2 neue MAKO-Eintraege gefunden x",
            // while 0 gives the "UP:" text without the result string.
            textBoxAusgabestringCS.Clear();

            if (countercs == 1)
            {
                textBoxAusgabestringCS.Text = "DOWN:" + countercs.ToString() + " neuen MAKO-Eintrag gefunden " + resultcs;

            }
            else if (countercs > 1)
            {
                textBoxAusgabestringCS.Text = "DOWN:" + countercs.ToString() + " neue MAKO-Eintraege gefunden " + resultcs;
            }
            else
            {
                textBoxAusgabestringCS.Text = "UP:Keine neuen MAKO-Eintraege gefunden.";
            }

        }

        /// <summary>
        /// Same enumeration as buttonLocateServerCS_Click, filling the B4 list instead.
        /// </summary>
        private void buttonLocateServerB4_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            string servername = string.Empty;
            string instanzname = string.Empty;
            string version = string.Empty;
            int pos = 0;


            SqlDataSourceEnumerator instance = SqlDataSourceEnumerator.Instance;
            DataTable dataTable = instance.GetDataSources();

            comboBoxLocateServerB4.Items.Clear();

            foreach (DataRow row in dataTable.Rows)
            {
                servername = row[0].ToString();
                if (servername.Contains(@"\"))
                {
                    pos = servername.IndexOf(@"\");
                    servername = servername.Substring(0, pos).Trim();
                }
                instanzname = row[1].ToString();
                version = row[3].ToString();

                if (instanzname == string.Empty)
                {
                    comboBoxLocateServerB4.Items.Add(servername + "     (" + version + ")");
                }
                else
                {
                    comboBoxLocateServerB4.Items.Add(servername + @"\" + instanzname + "     (" + version + ")");
                }
            }

            if (comboBoxLocateServerB4.Items.Count > 0)
            {
                comboBoxLocateServerB4.SelectedIndex = 0;
            }
            else
            {
                MessageBox.Show("Keine SQL-Server gefunden!", "SQL-Server wählen", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Same parsing as comboBoxLocateServerCS_SelectedIndexChanged, writing to the B4 server
        /// and instance boxes.
        /// </summary>
        private void comboBoxLocateServerB4_SelectedIndexChanged(object sender, EventArgs e)
        {
            int pos = 0;
            int posp = 0;
            string eintrag = string.Empty;
            string server = string.Empty;
            string instanz = string.Empty;

            eintrag = comboBoxLocateServerB4.SelectedItem.ToString();

            if (eintrag.Contains(" "))
            {
                pos = eintrag.IndexOf(" ");
                eintrag = eintrag.Substring(0, pos);
            }

            if (!eintrag.Contains(@"\"))
            {
                server = eintrag.Trim();
                instanz = string.Empty;
            }
            else
            {
                posp = eintrag.IndexOf(@"\");
                server = eintrag.Substring(0, posp).Trim();
                instanz = eintrag.Substring(posp + 1).Trim();
            }

            if (server != string.Empty)
            {
                textBoxDatenbankserverB4.Text = server;
                textBoxInstanzB4.Text = instanz;
            }
            else
            {
                MessageBox.Show("Keine SQL-Server gefunden!", "SQL-Server wählen", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        // Suche verfügbaten SQL-Datenbanken (Instanz) B4-DB des gewählten SQL-Server auf
        private void buttonLocateDatabaseB4_Click(object sender, EventArgs e)
        {
            // Same database listing as for CS, using the B4 fields and list; the same substring
            // filter applies.
            GetVariables();

            string connstrb4 = string.Empty;
            if (portb4 == "0")
            {
                if ((dbserverb4 != string.Empty) && (instanzb4 == string.Empty))
                {
                    connstrb4 = "Data Source=" + dbserverb4 + ";Initial Catalog=master" + ";User Id=" + userb4 + ";Password=" + passwordb4 + ";";
                }
                else
                {
                    connstrb4 = "Data Source=" + dbserverb4 + @"\" + instanzb4 + ";Initial Catalog=master" + ";User Id=" + userb4 + ";Password=" + passwordb4 + ";";
                }
            }
            else
            {
                if ((dbserverb4 != string.Empty) && (instanzb4 == string.Empty))
                {
                    connstrb4 = "Data Source=" + dbserverb4 + "," + portb4 + ";Network Library=DBMSSOCN;Initial Catalog=master" + ";User ID=" + userb4 + ";Password=" + passwordb4 + ";";
                }
                else
                {
                    connstrb4 = "Data Source=" + dbserverb4 + @"\" + instanzb4 + "," + portb4 + ";Network Library=DBMSSOCN;Initial Catalog=master" + ";User ID=" + userb4 + ";Password=" + passwordb4 + ";";
                }
            }

            try
            {
                using (var connb4 = new SqlConnection(connstrb4))
                {
                    this.Cursor = Cursors.WaitCursor;
                    connb4.Open();
                    DataTable dt = connb4.GetSchema("Databases");
                    comboBoxLocateDatabaseB4.Items.Clear();

                    foreach (DataRow datb4 in dt.Rows)
                    {
                        // As on the CS side, any name containing one of these four words is left
                        // out.
                        if ((!datb4["database_name"].ToString().Trim().Contains("master")) && (!datb4["database_name"].ToString().Trim().Contains("tempdb")) && (!datb4["database_name"].ToString().Trim().Contains("model")) && (!datb4["database_name"].ToString().Trim().Contains("msdb")))
                        comboBoxLocateDatabaseB4.Items.Add(datb4["database_name"].ToString().Trim());
                    }

                    // Ersten Eintrag der ComboBox comboBoxLocateDatabaseB4 auswählen
                    if (comboBoxLocateDatabaseB4.Items.Count > 0)
                    {
                        comboBoxLocateDatabaseB4.SelectedIndex = 0;
                    }

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void comboBoxLocateDatabaseB4_SelectedIndexChanged(object sender, EventArgs e)
        {
            string datenbank = string.Empty;

            datenbank = comboBoxLocateDatabaseB4.SelectedItem.ToString();

            if (datenbank != string.Empty)
            {
                textBoxDatenbankB4.Text = datenbank.Trim();
            }
            else
            {
                MessageBox.Show("Keine SQL-Datenbank gefunden!", "SQL-Datenbank wählen", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Enables the B4 database search only while a B4 server name is set.
        /// </summary>
        private void textBoxDatenbankserverB4_TextChanged(object sender, EventArgs e)
        {
            GetVariables();
            buttonSpeichern.Enabled = true;

            if (dbserverb4 == string.Empty)
            {
                buttonLocateDatabaseB4.Enabled = false;
                comboBoxLocateDatabaseB4.Enabled = false;
            }
            else
            {
                buttonLocateDatabaseB4.Enabled = true;
                comboBoxLocateDatabaseB4.Enabled = true;
            }
        }

        private void textBoxInstanzB4_TextChanged(object sender, EventArgs e)
        {
            GetVariables();
            buttonSpeichern.Enabled = true;
        }

        private void textBoxBenutzerB4_TextChanged(object sender, EventArgs e)
        {
            GetVariables();
            buttonSpeichern.Enabled = true;
        }

        private void textBoxPasswortB4_TextChanged(object sender, EventArgs e)
        {
            GetVariables();
            buttonSpeichern.Enabled = true;
        }

        private void textBoxDatenbankB4_TextChanged(object sender, EventArgs e)
        {
            GetVariables();
            buttonSpeichern.Enabled = true;
        }

        private void textBoxPortB4_TextChanged(object sender, EventArgs e)
        {
            GetVariables();
            buttonSpeichern.Enabled = true;
        }

        /// <summary>
        /// Opens the connection used for the b4EDI inserts. If it fails, the error is shown and the
        /// connection stays closed, so the first insert throws and buttonTest_Click reports it.
        /// </summary>
        public void MakeConnectionInsertB4()
        {
            string csb = string.Empty;

            if (portb4 == "0")
            {
                if ((dbserverb4 != string.Empty) && (instanzb4 == string.Empty))
                {
                    csb = "Data Source=" + dbserverb4 + ";Initial Catalog=" + databaseb4 + ";User Id=" + userb4 + ";Password=" + passwordb4;
                }
                else
                {
                    csb = "Data Source=" + dbserverb4 + @"\" + instanzb4 + ";Initial Catalog=" + databaseb4 + ";User Id=" + userb4 + ";Password=" + passwordb4;
                }
            }
            else
            {
                if ((dbserverb4 != string.Empty) && (instanzb4 == string.Empty))
                {
                    csb = "Data Source=" + dbserverb4 + "," + portb4 + ";Network Library=DBMSSOCN;Initial Catalog=" + databaseb4 + ";User ID=" + userb4 + ";Password=" + passwordb4;
                }
                else
                {
                    csb = "Data Source=" + dbserverb4 + @"\" + instanzb4 + "," + portb4 + ";Network Library=DBMSSOCN;Initial Catalog=" + databaseb4 + ";User ID=" + userb4 + ";Password=" + passwordb4;
                }
            }
            
            // Unlike MakeConnectionB4, this passes the string straight to SqlConnection without
            // SqlConnectionStringBuilder. A string the constructor rejects throws outside the try
            // and reaches buttonTest_Click through FillDataSetCS.
            mssqlconnB4 = new SqlConnection(csb);

            try
            {
                mssqlconnB4.Open();
            }
            catch (SqlException ex)
            {
                MessageBox.Show(ex.Message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                
            }
        }

        /// <summary>
        /// Opens a new B4 connection into mssqlconnB4, replacing the insert connection reference,
        /// and executes selectstrb4. It returns true with drB4 open and schemaTableB4 set, or false
        /// after a SqlException message.
        /// </summary>
        public bool MakeConnectionB4()
        {
            string csb = string.Empty;
            if (portb4 == "0")
            {
                if ((dbserverb4 != string.Empty) && (instanzb4 == string.Empty))
                {
                    csb = "Data Source=" + dbserverb4 + ";Initial Catalog=" + databaseb4 + ";User Id=" + userb4 + ";Password=" + passwordb4;
                }
                else
                {
                    csb = "Data Source=" + dbserverb4 + @"\" + instanzb4 + ";Initial Catalog=" + databaseb4 + ";User Id=" + userb4 + ";Password=" + passwordb4;
                }
            }
            else
            {
                if ((dbserverb4 != string.Empty) && (instanzb4 == string.Empty))
                {
                    csb = "Data Source=" + dbserverb4 + "," + portb4 + ";Network Library=DBMSSOCN;Initial Catalog=" + databaseb4 + ";User ID=" + userb4 + ";Password=" + passwordb4;
                }
                else
                {
                    csb = "Data Source=" + dbserverb4 + @"\" + instanzb4 + "," + portb4 + ";Network Library=DBMSSOCN;Initial Catalog=" + databaseb4 + ";User ID=" + userb4 + ";Password=" + passwordb4;
                }
            }

            SqlConnectionStringBuilder sqlBuilderb4 = new SqlConnectionStringBuilder(csb);
            sqlBuilderb4.IntegratedSecurity = false;
            mssqlconnB4 = new SqlConnection(sqlBuilderb4.ConnectionString);

            try
            {
                mssqlconnB4.Open();
                
                // Ersten Read versuchen zur Ermittlung Fehler in SelectString
                SqlCommand myCommandb4 = new SqlCommand(selectstrb4, mssqlconnB4);
                // Left open for FillDataSetB4, like drCS is for FillDataSetCS.
                drB4 = myCommandb4.ExecuteReader();
                schemaTableB4 = drB4.GetSchemaTable();

                return true;
            }
            catch (SqlException ex)
            {
                MessageBox.Show(ex.Message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }


        }

        /// <summary>
        /// Closes whichever connection mssqlconnB4 holds at that moment: the insert connection when
        /// FillDataSetCS calls it, and the select connection when buttonTest_Click's finally block
        /// calls it.
        /// </summary>
        public void CloseConnectionB4()
        {
            try
            {
                mssqlconnB4.Close();
                mssqlconnB4.Dispose();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Copies drB4 into dsB4 the same way FillDataSetCS copies drCS, but without any inserts.
        /// Unlike the CS version, it shows its own exceptions instead of rethrowing them.
        /// </summary>
        public void FillDataSetB4()
        {
            try
            {
                resultb4 = string.Empty;
                counterb4 = 0;

                // Nachrichtentyp wird benötigt beim schreiben in B4-DB b4EDI

                string nachrichtentyp = string.Empty;
                // The message type is computed the same way as in FillDataSetCS and appears only
                // in resultb4.
                string month = DateTime.Now.Month.ToString();
                string year = DateTime.Now.Year.ToString();

                if (month.Length == 1)
                    month = "0" + month;

                if ((month == "03") || (month == "04") || (month == "05") || (month == "06") || (month == "07") || (month == "08"))
                    month = "FV";
                else
                    month = "HV";

                if ((DateTime.Now.Month == 1) || (DateTime.Now.Month == 2))
                    year = (Convert.ToInt16(year) - 1).ToString();

                nachrichtentyp = month + year;

                // Variablendeklaration zum befüllen des DataSet

                DataTable dtb4;
                int i;
                DataRow row;
                string ColumnName;
                DataColumn workCol;

                DataRow workRowb4;
                int z;

                do
                {
                    // Man zu Beginn das dsb4 und leere Sätze hinein lädt, dann erscheint
                    // am Ende immer eine Dummydatenzeile, zudem wird bei u. U. Mehrzeilenrückgabe
                    // von Resultsets der eingabewert weitergetragen. Daher am Anfang immer leeren.

                    dsB4.Clear();
                    dsB4.Reset();

                    dtb4 = new DataTable(); // DataTable initialisieren

                    // Aus drSchemaTable neues DataTable mit Columnnames erschaffen erschaffen

                    if (schemaTableB4 != null)
                    {
                        // Hier kommt SchemaTable ins Spiel um gefundene Column in drB4
                        // mit der gewünschten Typisierung im dtb4 zu hinterlegen
                        // ansonsten wird immer cstring gedachte Whereclausel gematcht
                        // z. B. Objectid als int im Gegensatz zu string

                        // A DataRow contains information about the column, which you will use
                        // to build your DataTable.
                        for (i = 0; i < schemaTableB4.Rows.Count; i++)
                        {
                            row = schemaTableB4.Rows[i];
                            // A DataColumn must be created to contain column information.
                            ColumnName = (string)row["ColumnName"];
                            workCol = new DataColumn(ColumnName, (Type)row["DataType"]);
                            dtb4.Columns.Add(workCol);
                        }
                        dsB4.Tables.Add(dtb4);

                        // Nun werden zeilenweise die Daten aus drB4 in DataTable aufgebaut
                        while (drB4.Read())
                        {
                            workRowb4 = dtb4.NewRow();
                            // In for-Next-Zaehlschleife iterieren, damit alle Zeilen, nicht nur die mit gleicher ColumnCount verarbeitet werden
                            for (z = 0; z < drB4.FieldCount; z++)
                            {
                                workRowb4[z] = drB4.GetValue(z); // Werte einfügen in DataRow
                            }
                            counterb4 = counterb4 + 1; // Zähler Datensätze B4-DB

                            // Same segment format as resultcs.
                            if ((workRowb4[drDatenaustauschreferenzb4]) != DBNull.Value)
                                resultb4 = resultb4 + workRowb4[drAbsenderb4] + "#" + workRowb4[drEmpfaengerb4] + "#" + workRowb4[drDatenaustauschreferenzb4] + "#" + workRowb4[drEdiTimeb4] + "#" + nachrichtentyp + ";";

                            dtb4.Rows.Add(workRowb4);

                        }
                    }
                    else
                    {
                        Application.Exit();
                    }
                } while (drB4.NextResult()); // Ende do-while-Schleife
            }
            catch (Exception ex)
            {
                // After this message, buttonTest_Click carries on and binds whatever rows dsB4
                // received before the error.
                MessageBox.Show(ex.Message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        public void WriteDatasetToXmlB4(string path)
        {
            StreamWriter sw = new StreamWriter(path);
            dsB4.WriteXml(sw, XmlWriteMode.WriteSchema);
            sw.Close();
        }


        // Wird zwecks Test ins config-Tool geholt
        public void PrintStatusB4(int counterb4, string resultb4)
        {
            // Example: 3 gives "3 unbearbeitete MAKO-Eintraege in B4-DB gefunden.", 1 the singular
            // text, and 0 the "Keine" text.
            textBoxAusgabestringB4.Clear();

            if (counterb4 == 1)
            {
                textBoxAusgabestringB4.Text = counterb4.ToString() + " unbearbeiteten MAKO-Eintrag in B4-DB gefunden.";
            }
            else if (counterb4 > 1)
            {
                textBoxAusgabestringB4.Text = counterb4.ToString() + " unbearbeitete MAKO-Eintraege in B4-DB gefunden.";
            }
            else
            {
                textBoxAusgabestringB4.Text = "Keine unbearbeiteten MAKO-Eintraege in B4-DB gefunden.";
            }
        }




        /// <summary>
        /// Resyncs after a change to the look-back limit; the value is checked only when
        /// buttonTest_Click converts it.
        /// </summary>
        private void textBoxMaxTime_TextChanged(object sender, EventArgs e)
        {
            GetVariables();
            buttonSpeichern.Enabled = true;
        }

        /// <summary>
        /// This also fires when buttonTest_Click writes the new timestamp into the box, which is
        /// what reloads the plain passwords there.
        /// </summary>
        private void textBoxLastCheck_TextChanged(object sender, EventArgs e)
        {
            GetVariables();
            buttonSpeichern.Enabled = true;
        }


        

        #endregion

        #region Buttons

        #region CsAndManagerWorks

        /// <summary>
        /// Writes config.dat from the form as it is now. Unlike UpdateConfigFile, it keeps
        /// lastcheck as it stands in the box instead of setting it to now, and it encrypts the
        /// passwords taken directly from the text boxes.
        /// </summary>
        private void buttonSpeichern_Click(object sender, EventArgs e)
        {
            GetVariables();
            // Speichern stays disabled until a TextChanged handler enables it again.
            buttonSpeichern.Enabled = false;

            // Verschlüsselt das Passwort
            SecurePassword spcs = new SecurePassword();
            // The fields hold encrypted passwords until the next GetVariables call; the text boxes
            // keep the plain ones.
            passwordcs = spcs.Crypt(textBoxPasswortCS.Text, "<CS-PASSWORD-KEY>");

            SecurePassword spb4 = new SecurePassword();
            passwordb4 = spb4.Crypt(textBoxPasswortB4.Text, "<B4-PASSWORD-KEY>");

            // Serialisiert die Konfiguration und schreibt sie in die config.dat

            XmlSerializer serializer;
            FileStream configWriter;
            ConfigFile config;

            config = new ConfigFile()
            {
                DBServerCS = dbservercs,
                InstanzCS = instanzcs,
                DatabaseCS = databasecs,
                PortCS = portcs,
                UserCS = usercs,
                PasswordCS = passwordcs,
                SelectstrCS = selectstrcs,

                DBServerB4 = dbserverb4,
                InstanzB4 = instanzb4,
                DatabaseB4 = databaseb4,
                PortB4 = portb4,
                UserB4 = userb4,
                PasswordB4 = passwordb4,
                SelectstrinsertB4 = selectstrinsertb4,
                SelectstrB4 = selectstrb4,

                Maxtime = maxtime,
                Lastcheck = lastcheck
            };

            // Replaces config.dat completely, like UpdateConfigFile.
            configWriter = new FileStream(basedir + "config.dat", FileMode.Create, FileAccess.Write);
            serializer = new XmlSerializer(typeof(ConfigFile));
            serializer.Serialize(configWriter, config);
            configWriter.Flush(); // gepuffert Daten löschen, Stream in Datei schreiben
            configWriter.Close();

        }

        /// <summary>
        /// Runs one full check cycle: compute the look-back window, query CS, and fill dsCS with
        /// optional inserts into B4, then save the result file and new timestamp, query B4 and show
        /// its count. The order matters because the CS pass opens and closes mssqlconnB4 for the
        /// inserts before MakeConnectionB4 assigns its own connection to that field.
        /// </summary>
        private void buttonTest_Click(object sender, EventArgs e)
        {
            GetVariables();

            // Disabled during the test; writing the new timestamp into textBoxLastCheck re-enables
            // it through that box's TextChanged handler.
            buttonSpeichern.Enabled = false;

            
            try
            {
                // Bestimmt die Differenz des letzten Check zur aktuellen Zeit in Sekunden
                string timedifference = string.Empty;
                // Parsed with the current culture, matching how the timestamp was written. An
                // unparsable value throws and ends the test in the catch below before any
                // connection opens.
                DateTime lastchecktime = Convert.ToDateTime(lastcheck);

                long elapsedTicks = DateTime.Now.Ticks - lastchecktime.Ticks;
                // Convert.ToInt32 rounds the fractional seconds to the nearest whole number, and
                // an exact half goes to the even neighbour.
                int secondsdifference = Convert.ToInt32(TimeSpan.FromTicks(elapsedTicks).TotalSeconds);
                
                // Caps the window at maxtime minutes. Example: maxtime "300" allows at most 18000
                // seconds, so a last check 2 hours ago gives 7200 and stays, while one 10 hours
                // ago gives 36000 and is cut to 18000.
                if (secondsdifference > (Convert.ToInt32(maxtime) * 60))
                    secondsdifference = (Convert.ToInt32(maxtime) * 60);
                
                // "0" on an int gives just the digits, for example 600 becomes "600" and 0 stays "0".
                timedifference = secondsdifference.ToString("0");

                // Every "[LetzterCheck]" in the CS query becomes that number, and a query without
                // the placeholder runs unchanged.
                selectstrnewcs = selectstrcs.Replace("[LetzterCheck]", timedifference);


                // 
                // Nachdem SelectString CS_DB, dann Insert B4-DB folgt vor Befüllung DataSet
                // Im code unten erscheint die Reihenfolge erst verkehrt
                // Vermutlich wegen drCs und drB4 Belegung richtige Reihenfolge entscheidend

                if (MakeConnectionCS())
                {
                    // An error in FillDataSetCS goes to the catch below, so lastcheck only moves
                    // on after every row was read and inserted.
                    FillDataSetCS();

                    // The last table is the last result set, because FillDataSetCS resets dsCS on
                    // every pass.
                    dataGridViewErgebnisCS.DataSource = dsCS.Tables[dsCS.Tables.Count - 1];
                    // Indexes 0 to 3 assume the query returns at least four columns, as both
                    // defaults do. With fewer, the indexer throws and the catch below shows the
                    // error.
                    dataGridViewErgebnisCS.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    dataGridViewErgebnisCS.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    dataGridViewErgebnisCS.Columns[2].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    dataGridViewErgebnisCS.Columns[3].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

                    // resultCS.dat is overwritten on each test that gets this far.
                    WriteDatasetToXmlCS(basedir + @"resultCS.dat");
                    PrintStatusCS(countercs, resultcs);
                    // Sets lastcheck to now and saves it, so the next test starts its window here;
                    // it also leaves both password fields encrypted.
                    UpdateConfigFile();
                    // When the new text differs from what the box holds, its TextChanged handler
                    // runs GetVariables. That restores the plain passwords in the fields before
                    // MakeConnectionB4 builds its connection string from passwordb4.
                    textBoxLastCheck.Text = lastcheck;
                }

                // This is a separate if, so it also runs when MakeConnectionCS returned false.
                if (MakeConnectionB4())
                {
                    FillDataSetB4();

                    dataGridViewErgebnisB4.DataSource = dsB4.Tables[dsB4.Tables.Count - 1];
                    dataGridViewErgebnisB4.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    dataGridViewErgebnisB4.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    dataGridViewErgebnisB4.Columns[2].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    dataGridViewErgebnisB4.Columns[3].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

                    WriteDatasetToXmlB4(basedir + @"resultB4.dat");
                    PrintStatusB4(counterb4, resultb4);
                }

                

            }
            catch (Exception ex)
            {
                // An exception from the CS part skips both UpdateConfigFile and the whole B4 part,
                // so lastcheck keeps its old value.
                MessageBox.Show(ex.Message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Datenbankverbnindung schließen
                CloseConnectionCS();
                // Both closes run even when a connection was not opened in this test. Each method
                // catches its own exception, for example a null field on the first run, and shows
                // it.
                CloseConnectionB4();
                
            }

            // Runs after every test, so inserts into b4EDI happen only if the box is unchecked
            // again before the next Test.
            checkBoxDisableDbB4.Checked = true; // Nach Test löschen der Daten durch deaktivieren zur späteren Verarbeitung in B4-DB verhindern

        }

        /// <summary>
        /// Ends the application. The designer also sets this button as the form's CancelButton, so
        /// Escape triggers the same click.
        /// </summary>
        private void buttonBeenden_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }
        #endregion 

        

        #endregion

    }
}
