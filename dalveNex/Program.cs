/*
 * Reads the connection settings and a query from an XML file, config.dat, next to the executable,
 * and decrypts the stored password with SecurePassword. It then runs the query against SQL Server
 * and prints one status line. Main drives the run: MakeConnection opens the connection and leaves
 * the query's reader in the shared static dr. FillDataSet drains every result set of that reader
 * into the shared dataSet and also builds the shared counter and result. CloseConnection ends the
 * connection, and WriteDatasetToXml then saves dataSet to result.dat. Every console line starts
 * with UP, DOWN or UNDETERMINED, followed by a colon.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Text;
using System.Security.Cryptography;

namespace dalveNex
{
    /// <summary>
    /// All state is static and shared between the methods, so they must run in the order Main calls
    /// them: MakeConnection before FillDataSet, and CloseConnection only after the reader has been
    /// drained.
    /// </summary>
    class Program
    {
        // Initialisierung der globalen Variablen
        public static string basedir = System.Threading.Thread.GetDomain().BaseDirectory;
        public static string dbserver = string.Empty;
        public static string instanz = string.Empty;
        public static string user = string.Empty;
        public static string password = string.Empty;
        public static string database = string.Empty;
        public static string port = string.Empty;
        public static bool hotfix = true;
        public static string datenaustauschreferenz = string.Empty;
        public static string intervall = string.Empty;
        public static string absender = string.Empty;
        public static string empfaenger = string.Empty;
        /// <summary>
        /// The query text from the configuration; Main replaces each "[Minuten]" placeholder in it
        /// with the interval before the query runs.
        /// </summary>
        public static string selectstr = string.Empty;
        public static string zeitstempel = string.Empty;
        /// <summary>
        /// Counts every row read from every result set, including rows that add nothing to result.
        /// </summary>
        public static int counter = 0;
        /// <summary>
        /// Accumulates one "Absender#Empfaenger#Datenaustauschreferenz#An_EDI#FVHV;" entry per row
        /// that has a reference.
        /// </summary>
        public static string result = string.Empty;
        public static DataTable schemaTable = new DataTable();
        /// <summary>
        /// Receives one DataTable per result set and is written to result.dat even when the query
        /// failed, in which case it may hold no tables.
        /// </summary>
        public static DataSet dataSet = new DataSet();

        // Spaltennamen aus der Datenbank (welche auch im Select stehen muesssen)
        public static string drDatenaustauschreferenz = "Datenaustauschreferenz";
        /// <summary>
        /// FillDataSet looks these columns up by name in every row that has rows to read, so each
        /// such result set must contain all four, otherwise the DataRow indexer throws.
        /// </summary>
        public static string drAbsender = "Absender";
        public static string drEmpfaenger = "Empfaenger";
        public static string drEdiTime = "An_EDI";
        /// <summary>
        /// Opened by MakeConnection and read by FillDataSet; it is released when CloseConnection
        /// closes the connection.
        /// </summary>
        public static SqlDataReader dr;
        public static SqlConnection mssqlconn;

        static void Main(string[] args)
        {
            // Any argument at all stops the program after the message, with exit code 0.
            if (args.Length > 0)    // Pruefen ob ein Programmaufruf mit Startparametern angegeben wurde
            {
                Console.WriteLine("UNDETERMINED:Aufruf Programmname");
                System.Environment.Exit(0); // Abbrechen
            }
            if (File.Exists(basedir + "config.dat"))    // Prüfen ob eine config.dat Datei vorhanden ist
            {
                // Pruefung der Datei config.dat
                XmlSerializer deserializer = new XmlSerializer(typeof(ConfigFile));
                // basedir is joined to the file name without a separator, so this relies on the
                // application base directory ending in one.
                TextReader textReader = new StreamReader(basedir + "config.dat");
                ConfigFile config = (ConfigFile)deserializer.Deserialize(textReader);
                textReader.Close();
                // Einzelne Parameter aus der Config Datei werden den globalen Variablen uebergeben
                dbserver = config.DBServer;
                instanz = config.Instanz;
                database = config.Database;
                port = config.Port;
                user = config.User;

                // Das Passwort wurde in der Config Datei verschluesselt hinterlegt und muss hier wieder entschluesselt werden
                SecurePassword securePassword = new SecurePassword();
                // The stored value is the Base64 text produced by SecurePassword.Crypt, decrypted
                // with the same passphrase it was encrypted with.
                password = securePassword.DeCrypt(config.Password, "PASSPHRASE_PLACEHOLDER");

                hotfix = config.Hotfix;
                intervall = config.Intervall;
                selectstr = config.Selectstr;
            }
            else if (!File.Exists(basedir + "config.dat")) // Wenn keine config.data Datei vorhanden ist, erfolgt ab hier der Abbruch
            {
                Console.WriteLine("UNDETERMINED:Config muss ueber das Programm \"dalveNex_Configuration.exe\" erstellt werden");
                System.Environment.Exit(0); // Abbrechen
            }

            // For example, an interval of "15" turns "... > DATEADD(minute, -[Minuten], ...)" into
            // "... -15 ...", so the query only sees the configured time window.
            selectstr = selectstr.Replace("[Minuten]", intervall);

            // Only SqlException is caught here, and the finally block runs either way, so the
            // connection is closed before WriteDatasetToXml runs.
            try
            {
                // Pruefung und Vorbereitung des SQL-Statements
                if (MakeConnection())
                {
                    FillDataSet();  // Select
                    PrintStatus(counter, result);   // Ausgabe des End-Status
                }
                else
                {
                    Console.WriteLine("UNDETERMINED:Datenbank konnte nicht geöffnet werden!");
                }               
            }
            catch (SqlException ex)
            {
                Console.WriteLine("UNDETERMINED:" + ex.Message);
            }
            finally
            {
                CloseConnection();  // Schließen der DB-Verbindung
            }
            // This runs after the try, so result.dat is rewritten on every run that gets this far,
            // including runs where the database could not be opened.
            WriteDatasetToXml(basedir + "result.dat");
        }

        // Aufbau des DB-Connection-Strings
        public static bool MakeConnection()
        {
            // port "0" means no port is given; an empty instance name with a non-empty server
            // gives the plain server form, and every other case appends "\instance". For example,
            // server "db1", instance "", port "1433" gives "Data Source=db1,1433;Network
            // Library=DBMSSOCN;...", where DBMSSOCN selects TCP/IP.
            string connstr = string.Empty;
            // Aufbau des Connection-Strings ohne Port
            if (port == "0")
            {
                if (dbserver != string.Empty && instanz == string.Empty)
                {
                    connstr = "Data Source=" + dbserver + ";Initial Catalog=" + database + ";User Id=" + user + ";Password=" + password;
                }
                else
                {
                    connstr = "Data Source=" + dbserver + "\\" + instanz + ";Initial Catalog=" + database + ";User Id=" + user + ";Password=" + password;
                }
            }
            else // Aufbau des Connection-Strings mit Port
            {
                if (dbserver != string.Empty && instanz == string.Empty)
                {
                    connstr = "Data Source=" + dbserver + "," + port + ";Network Library=DBMSSOCN;Initial Catalog=" + database + ";User ID=" + user + ";Password=" + password;
                }
                else
                {
                    connstr = "Data Source=" + dbserver + "\\" + instanz + "," + port + ";Network Library=DBMSSOCN;Initial Catalog=" + database + ";User ID=" + user + ";Password=" + password;
                }
            }

            SqlConnectionStringBuilder dbcon = new SqlConnectionStringBuilder(connstr);
            // Forces SQL Server authentication with the configured user and password, whatever the
            // concatenated string contained.
            dbcon.IntegratedSecurity = false;

            // mssqlconn is assigned before Open, so CloseConnection has an object to close even
            // when Open fails.
            mssqlconn = new SqlConnection(dbcon.ConnectionString);
            try 
            {
                mssqlconn.Open();
                SqlCommand cmd = new SqlCommand(selectstr, mssqlconn);
                // The reader is left open and positioned before the first row of the first result
                // set; FillDataSet continues from here.
                dr = cmd.ExecuteReader();
                schemaTable = dr.GetSchemaTable();
                return true;
            }
            catch (SqlException ex)
            {
                // SqlException from Open or from running the query is reported here, and the false
                // return makes Main print a second UNDETERMINED line.
                Console.WriteLine("UNDETERMINED:" + ex.Message);
                return false;
            }
        }

        // Schließen der DB-Connection
        public static void CloseConnection()
        {
            // Every exception is caught and printed, so closing never stops Main from reaching
            // WriteDatasetToXml.
            try
            {
                mssqlconn.Close();
                mssqlconn.Dispose();
            }
            catch (Exception ex)
            {
                Console.WriteLine("UNDETERMINED:" + ex.Message);
            }
        }

        // Datensaetze in ein Dataset schreiben
        public static void FillDataSet()
        {
            try
            {
                string FVHV = string.Empty;
                string zzMonat = DateTime.Now.Month.ToString();
                // Prüfung ob der aktuelle Monat zu FV oder HV gehört
                
                string tmpYear = DateTime.Now.Year.ToString();
                // Months come back unpadded, for example "5", and the comparison below needs the
                // two-digit form "05".
                if (zzMonat.Length == 1)
                {
                    zzMonat = "0" + zzMonat;
                }
                // April to September map to "FV" and all other months to "HV"; the current
                // four-digit year is appended, so a run in May gives "FV" plus the year and a run
                // in November gives "HV" plus the year.
                if (zzMonat == "04" || zzMonat == "05" || zzMonat == "06" || zzMonat == "07" || zzMonat == "08" || zzMonat == "09")
                {
                    zzMonat = "FV";
                }
                else
                {
                    zzMonat = "HV";
                }
                FVHV = zzMonat + tmpYear;
                

                // A do-while is needed because ExecuteReader already positions the reader on the
                // first result set, and NextResult only moves to the following ones.
                do
                {
                    // Deklaration einer neuen DataTable
                    DataTable myTable = new DataTable();
                    // Each result set brings its own column list, or none for a statement without rows.
                    schemaTable = dr.GetSchemaTable();
                    if (schemaTable != null) // Wenn DataTable nicht null ist (Befüllung mit Schema) dann
                    {
                        // The columns are added in schema order, so position i in the table
                        // matches field i of the reader in the copy loop below.
                        for (int i = 0; i < schemaTable.Rows.Count; i++)
                        {
                            DataRow myRow = schemaTable.Rows[i];
                            // Deklaration einer neuen DataRow
                            // erhaelt den Wert des Spaltennamens aus der aktuellen myRow 
                            String columnName = (string)myRow["ColumnName"];
                            // Deklaration einer neuen DataColumn 
                            DataColumn myColumn = new DataColumn(columnName, (Type)myRow["DataType"]);
                            myTable.Columns.Add(myColumn);
                        }
                        // die neue Datatable wird in das Dataset eingefuegt
                        dataSet.Tables.Add(myTable);
                        // Lesen der Daten aus dem DataReader   
                        while (dr.Read())
                        {
                            DataRow myDataRow = myTable.NewRow();
                            // The values are copied by position; database NULLs arrive as
                            // DBNull.Value.
                            for (int i = 0; i < dr.FieldCount; i++)
                            {
                                // die Daten werden in die Spalten der Datenzeile eingefuegt
                                myDataRow[i] = dr.GetValue(i);
                            }
                            // The count is raised before the reference check, so the DOWN count
                            // can be higher than the number of entries in result.
                            counter += 1;
                            // A database NULL is stored in the row as DBNull.Value, so a row without
                            // a Datenaustauschreferenz is counted but adds no entry to the status line.
                            if (myDataRow[drDatenaustauschreferenz] != DBNull.Value)
                            {
                                // For example, Absender "A", Empfaenger "B" and reference "R1" add
                                // "A#B#R1#<An_EDI value>#FV<year>;" to result.
                                result += myDataRow[drAbsender] + "#" + myDataRow[drEmpfaenger] + "#" + myDataRow[drDatenaustauschreferenz] + "#" + myDataRow[drEdiTime] + "#" + FVHV + ";";
                            }
                            myTable.Rows.Add(myDataRow);
                        }
                    }
                    else
                    {
                        // A result set without columns, such as one from an UPDATE, is stored as a
                        // one-row table holding dr.RecordsAffected, which ADO.NET sets to -1 for
                        // plain SELECT statements.
                        DataColumn myColumn = new DataColumn("RecordsAffected");
                        myTable.Columns.Add(myColumn);
                        dataSet.Tables.Add(myTable);
                        DataRow myDataRow = myTable.NewRow();
                        myDataRow[0] = dr.RecordsAffected;
                        myTable.Rows.Add(myDataRow);
                    }
                } while (dr.NextResult());
            }
            catch (SqlException)
            {
                // Main reports the error as UNDETERMINED instead of a status from a partial count.
                throw;
            }
        }

        //Schreiben des DataSets in eine XML-Datei
        public static void WriteDatasetToXml(string path)
        {
            // StreamWriter replaces any existing result.dat.
            StreamWriter writer = new StreamWriter(path);
            // WriteSchema embeds the XSD, so column names and types survive a later read of the
            // file.
            dataSet.WriteXml(writer, XmlWriteMode.WriteSchema);
            writer.Close();
        }

        // Abschlussstatus in der Konsole ausgeben
        public static void PrintStatus(int counter, string result)
        {
            // Any counted row, even one without a reference, gives a DOWN line; an empty query
            // result gives UP.
            if (counter > 0)
            {
                Console.WriteLine("DOWN:" + counter + " new EDI entries found in Workflow " + result);
            }
            else
            {
                Console.WriteLine("UP:Keine neuen EDI Eintraege im Workflow gefunden.");
            }
        }
    }

    // XML Konfig Datei
    [Serializable()]
    public class ConfigFile
    {
        /// <summary>
        /// XmlSerializer fills these fields through the public properties below, each of which maps
        /// to an XML element of the same name.
        /// </summary>
        private string dbserver;
        private string instanz;
        private string database;
        private string port;
        private string user;
        private string password;
        private bool hotfix;
        private string intervall;
        private string selectstr;

        public string DBServer
        {
            get { return dbserver; }
            set { dbserver = value; }
        }
        public string Instanz
        {
            get { return instanz; }
            set { instanz = value; }
        }

        public string Database
        {
            get { return database; }
            set { database = value; }
        }

        public string Port
        {
            get { return port; }
            set { port = value; }
        }

        public string User
        {
            get { return user; }
            set { user = value; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }
        public bool Hotfix
        {
            get { return hotfix; }
            set { hotfix = value; }
        }
        public string Intervall
        {
            get { return intervall; }
            set { intervall = value; }
        }
        public string Selectstr
        {
            get { return selectstr; }
            set { selectstr = value; }
        }

    }

    // Klasse zur Ver- und Entschluesselung des Passwortes
    public class SecurePassword
    {
        /// <summary>
        /// The key is the 16-byte MD5 hash of pw, which makes it an AES-128 key. A fresh random IV
        /// is written in front of the ciphertext, and the IV plus ciphertext is returned as Base64.
        /// Encrypting the same text twice therefore gives different output, and DeCrypt reads the
        /// IV back from the first 16 bytes.
        /// </summary>
        public String Crypt(String str, String pw)
        {
            RijndaelManaged aes = new RijndaelManaged();
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] password = md5.ComputeHash(UTF8Encoding.UTF8.GetBytes(pw));
            md5.Clear();
            aes.Key = password;
            aes.GenerateIV();
            byte[] iv = aes.IV;
            MemoryStream mem = new MemoryStream();
            mem.Write(iv, 0, iv.Length);
            CryptoStream cry = new CryptoStream(mem, aes.CreateEncryptor(), CryptoStreamMode.Write);
            byte[] s = UTF8Encoding.UTF8.GetBytes(str);
            cry.Write(s, 0, s.Length);
            // FlushFinalBlock writes the padded last block before the buffer is read; without it,
            // mem.ToArray would miss the end of the ciphertext.
            cry.FlushFinalBlock();
            byte[] buf = mem.ToArray();
            cry.Close();
            aes.Clear();
            return Convert.ToBase64String(buf);
        }

        public String DeCrypt(String str, String pw)
        {
            RijndaelManaged aes = new RijndaelManaged();
            // 16 bytes is the default Rijndael block size used by Crypt, and therefore the length
            // of the IV prefix.
            int BlockSize = 16;
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] password = md5.ComputeHash(UTF8Encoding.UTF8.GetBytes(pw));
            md5.Clear();
            byte[] fileContents = Convert.FromBase64String(str);
            MemoryStream mem = new MemoryStream(fileContents);
            byte[] iv = new byte[BlockSize];
            // Reading the IV advances the stream, so the CryptoStream starts at the first
            // ciphertext byte.
            mem.Read(iv, 0, BlockSize);
            aes.IV = iv;
            aes.Key = password;
            CryptoStream cry = new CryptoStream(mem, aes.CreateDecryptor(), CryptoStreamMode.Read);
            // The plaintext is never longer than the ciphertext, so this buffer is large enough.
            // For example, a 3-byte password encrypts to 16 IV bytes plus one 16-byte block, which
            // gives a 17-byte buffer and e = 3.
            byte[] s = new byte[mem.Length - BlockSize + 1];
            int e = cry.Read(s, 0, s.Length);
            cry.Close();
            aes.Clear();
            // Only the e bytes reported by the Read call are decoded, so the unused end of the
            // buffer is ignored.
            return UTF8Encoding.UTF8.GetString(s,0,e);
        }
    }
}
