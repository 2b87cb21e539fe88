/*
 * Reads new rows from one SQL Server database (the CS settings) for a time window since the last
 * successful run, inserts one row per source row into a second database (the B4 settings) through
 * a statement template, and prints one status line starting with UP, DOWN or UNDETERMINED. Main
 * loads config.dat as XML, decrypts both passwords and computes the window in seconds.
 * MakeConnectionCS then opens the source and starts the reader that FillDataSetCS drains, and
 * every method shares state through the static fields, so this call order matters. After a fill
 * without SqlException, UpdateConfigFile re-encrypts the passwords and writes config.dat back with
 * a new lastcheck, and the dataset is then written to resultCS.dat.
 */
using System;
using System.Text;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.IO;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Threading;
using Microsoft.SqlServer.Server;
namespace b4_MK_MK_Msg_Out
{
    class Program
    {
        /// <summary>
        /// Schema of the current CS result set; FillDataSetCS reloads it for each result set.
        /// </summary>
        public static DataTable schemaTableCS = new DataTable();
        public static DataTable schemaTableB4 = new DataTable();
        /// <summary>
        /// Holds only the table of the most recent CS result set, because FillDataSetCS resets it
        /// per result set; WriteDatasetToXmlCS writes it out.
        /// </summary>
        public static DataSet dsCS = new DataSet();
        public static DataSet dsB4 = new DataSet();
        public static string dbservercs = string.Empty;
        public static string instanzcs = string.Empty; //SQL2012 oder bei mehreren Instanzen zb SldDeveloper
        public static string usercs = string.Empty;
        public static string passwordcs = string.Empty; //Eintrag mit \
        public static string databasecs = string.Empty;
        public static string portcs = string.Empty;
        /// <summary>
        /// Query template from config.dat; it keeps its [LetzterCheck] placeholder so it can be
        /// written back unchanged.
        /// </summary>
        public static string selectstrcs = string.Empty;
        /// <summary>
        /// The query actually run, with [LetzterCheck] replaced by the window in seconds.
        /// </summary>
        public static string selectstrnewcs = string.Empty;
        /// <summary>
        /// Row count and "#"-separated summary built by FillDataSetCS and printed by PrintStatusCS.
        /// </summary>
        public static int countercs = 0;
        public static string resultcs = string.Empty;
        /// <summary>
        /// Column names that FillDataSetCS looks up by name in each CS row; a result set without
        /// these columns fails on the lookup.
        /// </summary>
        public static string drDatenaustauschreferenzcs = "Datenaustauschreferenz";
        public static string drAbsendercs = "Absender";
        public static string drEmpfaengercs = "Empfaenger";
        public static string drEdiTimecs = "An_EDI";
        public static string dbserverb4 = string.Empty;
        public static string instanzb4 = string.Empty; //SQL2012 oder bei mehreren Instanzen zb SldDeveloper
        public static string userb4 = string.Empty;
        public static string passwordb4 = string.Empty; //Eintrag mit \
        public static string databaseb4 = string.Empty;
        public static string portb4 = string.Empty;
        /// <summary>
        /// Insert template with the placeholders [DatumZeit], [ReferenzKey], [SenderID],
        /// [ReceiverID] and [Nachrichtentyp].
        /// </summary>
        public static string selectstrinsertb4 = string.Empty; //Eintrag mit "";
        public static string selectstrinsertnewb4 = string.Empty;
        public static string selectstrb4 = string.Empty;
        public static int counterb4 = 0;
        public static string resultb4 = string.Empty;
        public static string drDatenaustauschreferenzb4 = "Datenaustauschreferenz";
        public static string drAbsenderb4 = "Absender";
        public static string drEmpfaengerb4 = "Empfaenger";
        public static string drEdiTimeb4 = "An_EDI";
        /// <summary>
        /// The application base directory ends in a separator, so file names are appended directly.
        /// </summary>
        public static string basedir = Thread.GetDomain().BaseDirectory;
        /// <summary>
        /// Upper limit of the window in minutes, kept as text and parsed with Convert.ToInt32.
        /// </summary>
        public static string maxtime = string.Empty;
        /// <summary>
        /// Time of the last successful run, as text in the current culture's date format.
        /// </summary>
        public static string lastcheck = string.Empty;
        /// <summary>
        /// Reader opened by MakeConnectionCS and consumed by FillDataSetCS; it stays open between
        /// the two calls.
        /// </summary>
        public static SqlDataReader drCS;
        public static SqlConnection mssqlconnCS;
        public static SqlConnection mssqlconnB4;

        static void Main(string[] args)
        {
            // The program accepts no arguments. Any argument prints this line and ends with exit
            // code 0, so the result is carried only by the printed prefix.
            if (args.Length > 0)
            {
                Console.WriteLine("UNDETERMINED:Aufruf Programmname");
                Environment.Exit(0);
            }
            if (File.Exists(basedir + "config.dat"))
            {
                //Get Config infos.

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(ConfigFile));
                // Despite the .dat extension the file is XML, mapped onto ConfigFile by property
                // names.
                StreamReader stream = new StreamReader(basedir + "config.dat");
                ConfigFile config = (ConfigFile)xmlSerializer.Deserialize(stream);
                stream.Close();
                dbservercs = config.DBServerCS;
                instanzcs = config.InstanzCS;
                databasecs = config.DatabaseCS;
                portcs = config.PortCS;
                usercs = config.UserCS;
                SecurePassword secpwdCS = new SecurePassword();

                // The key string here must match the one used by Crypt in UpdateConfigFile and by
                // b4_MK_MK_Msg_Out_Configuration.exe, or the stored password can no longer be read.
                passwordcs = secpwdCS.DeCrypt(config.PasswordCS, "<CS-PASSWORD-KEY>");
                selectstrcs = config.SelectstrCS;
                dbserverb4 = config.DBServerB4;
                instanzb4 = config.InstanzB4;
                databaseb4 = config.DatabaseB4;
                portb4 = config.PortB4;
                userb4 = config.UserB4;
                SecurePassword secpwdb4 = new SecurePassword();

                passwordb4 = secpwdb4.DeCrypt(config.PasswordB4, "<B4-PASSWORD-KEY>");
                selectstrb4 = config.SelectstrB4;

                selectstrinsertb4 = config.SelectstrinsertB4;
                maxtime = config.Maxtime;
                lastcheck = config.Lastcheck;
            }
            else if (!File.Exists(basedir + "config.dat"))
            {
                Console.WriteLine("UNDETERMINED:Config muss ueber das Programm \"b4_MK_MK_Msg_Out_Configuration.exe\" erstellt werden");
                Environment.Exit(0);
            }

            string zeitDiff = string.Empty;
            // Convert.ToDateTime uses the current culture, the same one DateTime.Now.ToString()
            // uses in UpdateConfigFile, so the text must be read under the culture it was written
            // in.
            DateTime startDatum = Convert.ToDateTime(lastcheck);
            Int64 timedifferenz = DateTime.Now.Ticks - startDatum.Ticks;
            // Example: a last check 12 minutes ago with maxtime "5" gives 720 seconds, which is
            // more than 300 and is cut to 300 below.
            Int32 seconds = Convert.ToInt32(TimeSpan.FromTicks(timedifferenz).TotalSeconds);
            if ((seconds > (Convert.ToInt32(maxtime) * 60)))
            {
                seconds = Convert.ToInt32(maxtime) * 60;
            }
            // The format "0" prints plain digits (300 gives "300") and also "0" for a run in the
            // same second as the last one, so [LetzterCheck] never becomes empty.
            zeitDiff = seconds.ToString("0");
            // The window goes into the query as plain digits; selectstrcs itself stays untouched
            // for the write-back.
            selectstrnewcs = selectstrcs.Replace("[LetzterCheck]", zeitDiff);

            try
            {
                // False means opening or running the query raised a SqlException that
                // MakeConnectionCS already printed, so the else branch adds a second UNDETERMINED
                // line.
                bool mssqlconnectionCS = MakeConnectionCS();
                if (mssqlconnectionCS == true)
                {

                    FillDataSetCS();
                    PrintStatusCS(countercs, resultcs);
                    // lastcheck advances only after a run that read and copied every row, so
                    // after an UNDETERMINED run the next one reads the same window again.
                    UpdateConfigFile();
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
                // Runs after success and after a SqlException; each close method catches and
                // prints its own errors instead of throwing.
                CloseConnectionCS();
                CloseConnectionB4();
            }

            // resultCS.dat is written whether or not the database steps succeeded.
            WriteDatasetToXmlCS(basedir + "resultCS.dat");
        }


        /// <summary>
        /// Builds one of four connection strings. Port "0" leaves the port out. A set server with
        /// an empty instance gives the server alone; any other case gives server\instance. Example:
        /// server db1, instance SQL2012, port 1433 gives "db1\SQL2012,1433" over TCP/IP (DBMSSOCN).
        /// It then opens the connection and starts the query, returning true, or prints the
        /// SqlException and returns false.
        /// </summary>
        public static bool MakeConnectionCS()
        {
            string connstr = string.Empty;
            if (portcs == "0")
            {
                if (dbservercs != string.Empty && instanzcs == string.Empty)
                {
                    connstr = "Data Source=" + dbservercs + ";Initial Catalog=" + databasecs + ";User Id=" + usercs + ";Password=" + passwordcs;
                }
                else
                {
                    connstr = "Data Source=" + dbservercs + @"\" + instanzcs + ";Initial Catalog=" + databasecs + ";User Id=" + usercs + ";Password=" + passwordcs;
                }
            }
            else
            {
                if (dbservercs != string.Empty && instanzcs == string.Empty)
                {
                    connstr = "Data Source=" + dbservercs + "," + portcs + ";Network Library=DBMSSOCN;Initial Catalog=" + databasecs + ";User ID=" + usercs + ";Password=" + passwordcs;
                }
                else
                {
                    connstr = "Data Source=" + dbservercs + @"\" + instanzcs + "," + portcs + ";Network Library=DBMSSOCN;Initial Catalog=" + databasecs + ";User ID=" + usercs + ";Password=" + passwordcs;
                }
            }

            // The builder parses the string, and IntegratedSecurity false forces a SQL login with
            // the given user and password.
            SqlConnectionStringBuilder conn = new SqlConnectionStringBuilder(connstr);
            conn.IntegratedSecurity = false;

            mssqlconnCS = new SqlConnection(conn.ConnectionString);
            try
            {
                mssqlconnCS.Open();


                //Holen Schema in schemaTable
                SqlCommand mssqlselectCS = new SqlCommand(selectstrnewcs, mssqlconnCS);
                // The reader is left open on purpose: FillDataSetCS reads it, and Main's finally
                // closes the connection.
                drCS = mssqlselectCS.ExecuteReader();
                schemaTableCS = drCS.GetSchemaTable();
                return true;

            }
            catch (SqlException ex)
            {
                Console.WriteLine("UNDETERMINED:" + ex.Message);
                return false;
            }
        }
        public static void CloseConnectionCS()
        {
            try
            {
                mssqlconnCS.Close();
                mssqlconnCS.Dispose();
            }
            catch (Exception ex)
            {
                Console.WriteLine("UNDETERMINED:" + ex.Message );
            }
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted literal of the insert
        /// template, for example O'Neil becomes O''Neil; DBNull gives an empty string.
        /// </summary>
        private static string SqlValue(object value)
        {
            return value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Walks every result set of the open CS reader. For a result set with columns it copies
        /// each row into a DataTable, adds it to the status summary and runs one insert into B4;
        /// for one without columns it stores RecordsAffected. The counter and summary grow across
        /// all result sets.
        /// </summary>
        public static void FillDataSetCS()
        {
            try
            {
                resultcs = String.Empty;
                countercs = 0;
                String NachrichtenTyp = String.Empty;

                String sMonth = DateTime.Now.Month.ToString();
                String sYear  = DateTime.Now.Year.ToString();              

                // Padding makes "1" into "01" so the month matches the two-digit literals below.
                if (sMonth.Length == 1) { sMonth = "0" + sMonth; }
                //Nachrichtentype Berechnung
                if (sMonth == "01" || sMonth == "02")
                {
                    // January and February count toward the HV period of the previous year.
                    sYear = (Convert.ToInt16(sYear) - 1).ToString();
                }

                // Example: May of year N gives FV plus N, October gives HV plus N, and February
                // gives HV plus N-1.
                if (sMonth == "03" || sMonth == "04" || sMonth == "05" || sMonth == "06" || sMonth == "07" || sMonth == "08")
               {
                   sMonth = "FV";
               }
                else
               {
                   sMonth = "HV";
               }      

                NachrichtenTyp = sMonth + sYear;

                do
                {
                    // Clear and Reset remove the previous table and its schema, so at the end dsCS
                    // holds only the last result set.
                    dsCS.Clear();
                    dsCS.Reset();
                    DataTable datatable = new DataTable();
                    // Each result set brings its own columns, or none for a statement without rows.
                    schemaTableCS = drCS.GetSchemaTable();

                    if (schemaTableCS != null)
                    {

                        // Opens a new B4 connection for this result set; it is closed after the
                        // row loop.
                        MakeConnectionInsertB4();

                        // Columns are built from the schema of this result set, and values are
                        // then copied by position.
                        for (int e = 0; e < schemaTableCS.Rows.Count; e++)
                        {
                            DataRow r = schemaTableCS.Rows[e];
                            string drName = (string)r["ColumnName"];
                            DataColumn column = new DataColumn(drName, (Type)r["DataType"]);
                            datatable.Columns.Add(column);
                        }

                        dsCS.Tables.Add(datatable);



                        while (drCS.Read())
                        {
                            DataRow row = datatable.NewRow();
                            // Values are copied by position, so column k of the reader must match
                            // column k built from the schema above.
                            for (int k = 0; k < drCS.FieldCount; k++)
                            {

                                row[k] = drCS.GetValue(k);
                            }

                            // Every row is counted, but only rows with a non-null reference enter
                            // the summary, as Absender#Empfaenger#Referenz#An_EDI#Typ followed by
                            // ";".
                            countercs = countercs + 1;
                            if (row[drDatenaustauschreferenzcs] != DBNull.Value)
                            {
                                resultcs = resultcs + row[drAbsendercs] + "#" + row[drEmpfaengercs] + "#" + row[drDatenaustauschreferenzcs] + "#" + row[drEdiTimecs] + "#" + NachrichtenTyp + ";";
                            }
                            datatable.Rows.Add(row);



                            // Each row starts again from the unchanged template, so no values
                            // carry over from the previous row.
                            selectstrinsertnewb4 = selectstrinsertb4.Replace("[DatumZeit]", SqlValue(row[drEdiTimecs]));
                            selectstrinsertnewb4 = selectstrinsertnewb4.Replace("[ReferenzKey]", SqlValue(row[drDatenaustauschreferenzcs]));
                            selectstrinsertnewb4 = selectstrinsertnewb4.Replace("[SenderID]", SqlValue(row[drAbsendercs]));
                            selectstrinsertnewb4 = selectstrinsertnewb4.Replace("[ReceiverID]", SqlValue(row[drEmpfaengercs]));
                            // The message type is built from FV or HV and digits, so it goes in
                            // without quote doubling.
                            selectstrinsertnewb4 = selectstrinsertnewb4.Replace("[Nachrichtentyp]", NachrichtenTyp);

                            // One insert runs per CS row on the B4 connection, inside the read
                            // loop. A failing insert raises a SqlException, which ends the whole
                            // fill; the rows already inserted stay and are read again next run.
                            SqlCommand baancmd = new SqlCommand(selectstrinsertnewb4, mssqlconnB4);
                            baancmd.CommandTimeout = 60; //in Sekunden
                            baancmd.ExecuteNonQuery();

                        }
                        CloseConnectionB4();

                    }
                    else
                    {
                        // A statement without a result schema gets a one-column table holding its
                        // affected-row count.
                        DataColumn column = new DataColumn("RecordsAffected");
                        datatable.Columns.Add(column);

                        ///Add to Dataset
                        dsCS.Tables.Add(datatable);
                        DataRow row = datatable.NewRow();
                        row[0] = drCS.RecordsAffected;

                        datatable.Rows.Add(row);
                    }
                } while (drCS.NextResult());
            }
            catch (SqlException)
            {
                // Main reports the error and leaves lastcheck, so the rows are read again next run.
                throw;
            }
        }

        /// <summary>
        /// WriteSchema embeds the column types so the file can be read back with them. The file is
        /// overwritten each run and holds whatever dsCS has, which is empty if no fill ran.
        /// </summary>
        public static void WriteDatasetToXmlCS(string path)
        {
            StreamWriter writer = new StreamWriter(path);
            dsCS.WriteXml(writer, XmlWriteMode.WriteSchema);
            writer.Close();
        }
        /// <summary>
        /// The parameters shadow the static fields of the same names. One row uses the singular
        /// text, more rows the plural, and zero rows report UP.
        /// </summary>
        public static void PrintStatusCS(int countercs, string resultcs)
        {
            if (countercs == 1)
            {
                Console.WriteLine("DOWN:" + countercs + " neuen MAKO-Eintrag gefunden " + resultcs);
            }
            else if (countercs > 1)
            {
                Console.WriteLine("DOWN:" + countercs + " neue MAKO-Eintraege gefunden " + resultcs);
            }
            else
            {
                Console.WriteLine("UP:Keine neuen MAKO-Eintraege gefunden.");
            }
        }





        /// <summary>
        /// Builds the B4 connection string by the same four cases as MakeConnectionCS, but without
        /// the builder, so no IntegratedSecurity setting is forced. Each call replaces mssqlconnB4
        /// with a new connection.
        /// </summary>
        public static void MakeConnectionInsertB4()
        {
            string connstr = string.Empty;
            if (portb4 == "0")
            {
                if (dbserverb4 != string.Empty && instanzb4 == string.Empty)
                {
                    connstr = "Data Source=" + dbserverb4 + ";Initial Catalog=" + databaseb4 + ";User Id=" + userb4 + ";Password=" + passwordb4;
                }
                else
                {
                    connstr = "Data Source=" + dbserverb4 + @"\" + instanzb4 + ";Initial Catalog=" + databaseb4 + ";User Id=" + userb4 + ";Password=" + passwordb4;
                }
            }
            else
            {
                if (dbserverb4 != string.Empty && instanzb4 == string.Empty)
                {
                    connstr = "Data Source=" + dbserverb4 + "," + portb4 + ";Network Library=DBMSSOCN;Initial Catalog=" + databaseb4 + ";User ID=" + userb4 + ";Password=" + passwordb4;
                }
                else
                {
                    connstr = "Data Source=" + dbserverb4 + @"\" + instanzb4 + "," + portb4 + ";Network Library=DBMSSOCN;Initial Catalog=" + databaseb4 + ";User ID=" + userb4 + ";Password=" + passwordb4;
                }
            }
            mssqlconnB4 = new SqlConnection(connstr);
            try
            {
                mssqlconnB4.Open();
            }
            catch (SqlException)
            {
                // Without the B4 connection no row can be copied: Main reports the error.
                throw;
            }
        }
        /// <summary>
        /// Close and Dispose errors are printed as UNDETERMINED lines and not rethrown.
        /// </summary>
        public static void CloseConnectionB4()
        {
            try
            {
                mssqlconnB4.Close();
                mssqlconnB4.Dispose();
            }
            catch (Exception ex)
            {
                Console.WriteLine("UNDETERMINED:" + ex.Message );
            }
        }
        /// <summary>
        /// Stamps lastcheck with the current time, re-encrypts both passwords and writes every
        /// setting back to config.dat, including SelectstrB4 unchanged.
        /// </summary>
        public static void UpdateConfigFile()
        {
            lastcheck = DateTime.Now.ToString();
            // Password encrypten.
            SecurePassword secpwdCS = new SecurePassword();
            // Crypt draws a new random IV, so the stored text changes each run for the same
            // password. From here on the static fields hold ciphertext, so this must run after
            // both connections have been made.
            passwordcs = secpwdCS.Crypt(passwordcs, "<CS-PASSWORD-KEY>");
            SecurePassword secpwdb4 = new SecurePassword();
            passwordb4 = secpwdb4.Crypt(passwordb4, "<B4-PASSWORD-KEY>");

            //Set the members of the object that you want to seralize and pass that as the root node instead of "this" object.
            ConfigFile ConfigData = new ConfigFile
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

            //Save settings
            FileStream fs = new FileStream(basedir + "config.dat", FileMode.Create, FileAccess.Write);
            XmlSerializer xs = new XmlSerializer(typeof(ConfigFile));
            xs.Serialize(fs, ConfigData);
            fs.Flush();
            fs.Close();
        }
    }
    /// <summary>
    /// XmlSerializer writes and reads the public properties by name, so renaming a property makes
    /// existing config.dat files unreadable for that value.
    /// </summary>
    [Serializable]
    public class ConfigFile
    {
        // Fields
        private string dbservercs;
        private string instanzcs;
        private string databasecs;
        /// <summary>
        /// Port "0" means no port in the connection string.
        /// </summary>
        private string portcs;
        private string usercs;
        private string passwordcs;
        private string selectstrcs;

        private string dbserverb4;
        private string instanzb4;
        private string databaseb4;
        private string portb4;
        private string userb4;
        private string passwordb4;
        private string selectstrinsertb4;
        private string selectstrb4;
        /// <summary>
        /// Maxtime is minutes; Lastcheck is a date and time as text.
        /// </summary>
        private string maxtime;
        private string lastcheck;
        // Properties
        public string DBServerCS
        {
            get { return dbservercs; }
            set { dbservercs = value; }
        }
        public string InstanzCS
        {
            get { return instanzcs; }
            set { instanzcs = value; }
        }
        public string DatabaseCS
        {
            get { return databasecs; }
            set { databasecs = value; }
        }
        public string PortCS
        {
            get { return portcs; }
            set { portcs = value; }
        }
        public string UserCS
        {
            get { return usercs; }
            set { usercs = value; }
        }
        public string PasswordCS
        {
            get { return passwordcs; }
            set { passwordcs = value; }
        }
        public string SelectstrCS
        {
            get { return selectstrcs; }
            set { selectstrcs = value; }
        }
        public string DBServerB4
        {
            get { return dbserverb4; }
            set { dbserverb4 = value; }
        }

        public string InstanzB4
        {
            get { return instanzb4; }
            set { instanzb4 = value; }
        }

        public string DatabaseB4
        {
            get { return databaseb4; }
            set { databaseb4 = value; }
        }

        public string PortB4
        {
            get { return portb4; }
            set { portb4 = value; }
        }

        public string UserB4
        {
            get { return userb4; }
            set { userb4 = value; }
        }

        public string PasswordB4
        {
            get { return passwordb4; }
            set { passwordb4 = value; }
        }

        public string SelectstrinsertB4
        {
            get { return selectstrinsertb4; }
            set { selectstrinsertb4 = value; }
        }

        public string SelectstrB4
        {
            get { return selectstrb4; }
            set { selectstrb4 = value; }
        }

        public string Maxtime
        {
            get { return maxtime; }
            set { maxtime = value; }
        }

        public string Lastcheck
        {
            get { return lastcheck; }
            set { lastcheck = value; }
        }
    }
    /// <summary>
    /// Encrypts and decrypts the stored passwords with Rijndael, using the MD5 hash of a passphrase
    /// as the key and storing the IV in front of the ciphertext.
    /// </summary>
    public class SecurePassword
    {
        // Encrypt.
        public string Crypt(string str, string pw)
        {
            // Defaults are a 128-bit block, CBC mode and PKCS7 padding, which DeCrypt relies on.
            RijndaelManaged cryptAlgo = new RijndaelManaged();
            MD5CryptoServiceProvider hashAlgo = new MD5CryptoServiceProvider();
            // Make them from pw.
            byte[] hash = hashAlgo.ComputeHash(Encoding.UTF8.GetBytes(pw));
            // Free it.
            hashAlgo.Clear();
            // MD5 gives 16 bytes, so the key is 128 bits.
            cryptAlgo.Key = hash;
            // A random 16-byte IV per call; it is written first so DeCrypt can read it back.
            cryptAlgo.GenerateIV();
            byte[] IV = cryptAlgo.IV;
            // The IV prefixes the encrypted bytes.
            MemoryStream bufferStream = new MemoryStream();
            bufferStream.Write(IV, 0, IV.Length);
            // Memory stream to save the encrypted value.
            CryptoStream cs = new CryptoStream(bufferStream, cryptAlgo.CreateEncryptor(), CryptoStreamMode.Write);
            byte[] enc = Encoding.UTF8.GetBytes(str);
            cs.Write(enc, 0, enc.Length);
            // Writes the final padded block. Example: a 5-byte password pads to one 16-byte block,
            // so IV plus ciphertext is 32 bytes, or 44 Base64 characters.
            cs.FlushFinalBlock();
            byte[] bret = bufferStream.ToArray();
            cs.Close();
            cryptAlgo.Clear();
            return Convert.ToBase64String(bret);
        }

        // Decrypt.
        public string DeCrypt(string str, string pw)
        {
            RijndaelManaged cryptAlgo = new RijndaelManaged();

            // Must equal the Rijndael default block size of 16 bytes that Crypt used for its IV.
            int IVBlockSize = 16;
            MD5CryptoServiceProvider hashAlgo = new MD5CryptoServiceProvider();
            byte[] hash = hashAlgo.ComputeHash(Encoding.UTF8.GetBytes(pw));
            // Free it.
            hashAlgo.Clear();

            //Decode.
            byte[] cryptBytes = Convert.FromBase64String(str);
            MemoryStream buffer = new MemoryStream(cryptBytes);
            byte[] IV = new byte[IVBlockSize];
            //Read IV from encrypted.
            buffer.Read(IV, 0, IVBlockSize);
            // Key and IV must both be set before CreateDecryptor, which uses their current values.
            cryptAlgo.IV = IV;
            cryptAlgo.Key = hash;
            CryptoStream cs = new CryptoStream(buffer, cryptAlgo.CreateDecryptor(), CryptoStreamMode.Read);
            // The plaintext is never longer than the ciphertext, since padding only adds bytes, so
            // this buffer is large enough.
            byte[] dec = new byte[buffer.Length - IVBlockSize + 1];
            // A wrong passphrase usually fails here with a CryptographicException on the padding
            // check; decrypts is the real plaintext length.
            int decrypts= cs.Read(dec, 0, dec.Length);
            cs.Close();
            cryptAlgo.Clear();
            return Encoding.UTF8.GetString(dec, 0, decrypts);
        }
    }
}
