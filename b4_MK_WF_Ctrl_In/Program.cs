using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using System.Text;
using System.Security;
using System.Security.Cryptography;

namespace b4_MK_WF_Ctrl_In
{
	class Program
	{
		/// <summary>
		/// Base directory of the running program. File names are appended to it directly, so
		/// config.dat is read from, and result.dat written to, the program's own folder.
		/// </summary>
		public static string basedir = Thread.GetDomain().BaseDirectory;
		public static string dbserver = String.Empty;
		public static string instanz = String.Empty;
		public static string user = String.Empty;
		public static string password = String.Empty;
		public static string database = String.Empty;
		public static string port = String.Empty;
		public static Boolean hotfix = true;
		public static string datenaustauschreferenz = String.Empty;
		public static string intervall = String.Empty;
		public static string absender = String.Empty;
		public static string empfaenger = String.Empty;
		public static string selectstr = String.Empty;
		public static string zeitstempel = String.Empty;
		/// <summary>
		/// Number of rows read across all result sets. FillDataSet increments it and PrintStatus
		/// reads it, so FillDataSet must run first.
		/// </summary>
		public static Int32 counter = 0;
		/// <summary>
		/// FillDataSet appends the Datenaustauschreferenz value of every row read, with no
		/// separator. For example, rows "A1" and "B2" give "A1B2". PrintStatus shows this value
		/// instead of the argument when rows were found.
		/// </summary>
		public static String result = String.Empty;
		
		public static string drDatenaustauschreferenz = "Datenaustauschreferenz";
		public static string drAbsender = "Absender";
		public static string drEmpfaenger = "Empfaenger";
		public static string drEdiTime = "An_EDI";		
		
		/// <summary>
		/// MakeConnection opens the reader and leaves it open, so that FillDataSet can walk its
		/// result sets.
		/// </summary>
		public static SqlDataReader dr;
		public static SqlConnection mssqlconn;

		public static DataTable schemaTable = new DataTable();
		public static DataSet dataSet = new DataSet();
		
		static void Main(string[] args)
		{
			// Only one or three arguments are accepted. With three, the order is reference, then
			// receiver, then sender. Any other count prints the usage line and exits with code 0.
			Int32 argsCount = args.Length;
			
			switch(argsCount){
					case 1:
						datenaustauschreferenz = args[0];
						break;
					case 3:
						datenaustauschreferenz = args[0];
						empfaenger = args[1];
						absender = args[2];
						break;
					default:
						Console.WriteLine("UNDETERMINED:Aufruf Programmname [Datenaustauschreferenz] bzw. [Datenaustauschreferenz] [Empfaenger] [Absender]");
						Environment.Exit(0);
					break;
			}

			if (File.Exists(basedir + "config.dat")) {
				// XmlSerializer maps the XML elements to ConfigFile's public properties by name,
				// so renaming a property changes the file format it expects.
				XmlSerializer deserializer = new XmlSerializer(typeof(ConfigFile));
				TextReader reader = new StreamReader(basedir + "config.dat");
				
				ConfigFile config;
				config = (ConfigFile)deserializer.Deserialize(reader);
				reader.Close();
				
				dbserver = config.DBServer;
				instanz  = config.Instanz;
				database = config.Database;
				port     = config.Port;
				user     = config.User;
				
				SecurePassword sp = new SecurePassword();
				// The config holds the password as SecurePassword.Crypt output: Base64 of the IV
				// followed by the ciphertext. It only decrypts if it was encrypted with this same
				// key string.
				password = sp.DeCrypt(config.Password,"CONFIG_PASSWORD_KEY"); 
				
				hotfix   = config.Hotfix;
				intervall= config.Intervall;
				selectstr= config.Selectstr;				
			}  else if(!File.Exists(basedir + "config.dat")) {
				Console.WriteLine("UNDETERMINED:Config muss ueber das Programm \"b4_MK_WF_Ctrl_In_Configuration.exe\" erstellt werden");
				Environment.Exit(0);
			}
			
			// The reference argument is placed into the configured query text. Single quotes are
			// doubled so the value stays inside an SQL string literal; for example, O'Neil becomes
			// O''Neil.
			selectstr = selectstr.Replace("[Datenaustauschreferenz]", datenaustauschreferenz.Replace("'", "''"));
			
			try 
			{
				// MakeConnection must succeed before FillDataSet, because it sets the reader that
				// FillDataSet consumes. Whatever happens, the finally block closes the connection.
				if (MakeConnection()) 
				{
					FillDataSet();
					PrintStatus(counter,result,datenaustauschreferenz,absender,empfaenger);
				} else {
					Console.WriteLine("UNDETERMINED:Datenbank konnte nicht geöffnet werden!");
				}
		
			} catch (SqlException e) {
				Console.WriteLine("UNDETERMINED:" + e.Message);
			} finally {
				CloseConnection();
			}
			
			// This runs even after a failed connection or an SQL error. In that case the XML holds
			// only the tables filled so far, or none.
			WriteDatasetToXml(basedir+"result.dat");
		}
		
		public static Boolean MakeConnection() 
		{
			string mssqlconnStr = String.Empty;

			// A port of "0" leaves the port out of Data Source. Any other value is appended after
			// a comma, and DBMSSOCN selects TCP/IP. For example, dbserver "srv", instanz "inst"
			// and port "1433" give "srv\inst,1433". An empty server also takes the
			// server-and-instance form.
			if (port == "0") 
			{
				if (dbserver != String.Empty && instanz == String.Empty) {
					mssqlconnStr = "Data Source=" + dbserver + ";Initial Catalog=" + database + ";User Id=" + user + ";Password=" + password;
				}
				else {
					mssqlconnStr = "Data Source=" + dbserver + "\\" + instanz + ";Initial Catalog=" + database + ";User Id=" + user + ";Password=" + password;	
				}
			} 
			else 
			{
				if (dbserver != String.Empty && instanz == String.Empty) {
					mssqlconnStr = "Data Source=" + dbserver + "," + port + ";Network Library=DBMSSOCN;Initial Catalog=" + database + ";User ID=" + user + ";Password=" + password;
				}
				else {
					mssqlconnStr = "Data Source=" + dbserver + "\\" + instanz + "," + port + ";Network Library=DBMSSOCN;Initial Catalog=" + database + ";User ID=" + user + ";Password=" + password;	
				}
			}
			
			// Passing the string through the builder and setting IntegratedSecurity to false makes
			// the login use the SQL user and password, not Windows authentication.
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(mssqlconnStr);
			builder.IntegratedSecurity = false;
			mssqlconn = new SqlConnection(builder.ConnectionString);

			try 
			{
				mssqlconn.Open();

				SqlCommand sqlComm = new SqlCommand(selectstr, mssqlconn);
				
				// The query may return several result sets. The reader opened here stays
				// positioned on the first set for FillDataSet.
				dr = sqlComm.ExecuteReader();
				schemaTable = dr.GetSchemaTable();		
				return true;
			} catch (SqlException e) {
				Console.WriteLine("UNDETERMINED:" + e.Message);
				return false;
			}

		}

		/// <summary>
		/// Exceptions are caught here so that a failure during closing is reported as UNDETERMINED
		/// and does not escape Main's finally block.
		/// </summary>
		public static void CloseConnection() {
			try 
			{
				mssqlconn.Close();
				mssqlconn.Dispose();
			} 
			catch (Exception e) {
				Console.WriteLine("UNDETERMINED:" + e.Message);
			}
					
		}
		
		/// <summary>
		/// Each result set becomes its own DataTable in dataSet. Row sets copy the reader's columns
		/// and values. Statements without rows become a one-cell RecordsAffected table. The loop
		/// ends when NextResult reports no further set.
		/// </summary>
		public static void FillDataSet() 
		{
			try 
			{
				do
				{
					DataTable table = new DataTable();
					// GetSchemaTable returns null for a statement that returns no rows, such as an
					// UPDATE; that case records only the affected-row count. Each result set brings
					// its own columns.
					schemaTable = dr.GetSchemaTable();
					if (schemaTable != null)
					{
						// A query returning records was executed.
						
						for (int i = 0; i < schemaTable.Rows.Count; i++)
						{
							DataRow dataRow = schemaTable.Rows[i];
							// Create a column name         
							string columnName = (string)dataRow["ColumnName"];
							// Add the column definition to the DataTable.Columns collection.
							DataColumn column = new DataColumn(columnName,(Type)dataRow["DataType"]);                        
							table.Columns.Add(column);
						}
						dataSet.Tables.Add(table);
						// Fill the DataTable.
						while (dr.Read()) 
						{
							DataRow dataRow = table.NewRow();
							for (int i = 0; i < dr.FieldCount; i++) 
							{
								dataRow[i] = dr.GetValue(i);
							}
							counter = counter + 1;
							
							// The row must have a column named Datenaustauschreferenz. A database
							// NULL arrives as DBNull, which passes this check and appends an empty
							// string.
							if (dataRow[drDatenaustauschreferenz] != null ) {
								result = result + dataRow[drDatenaustauschreferenz];
							}
							table.Rows.Add(dataRow);
						}
					}
					else
					{
						// No records were returned
						
						DataColumn column;
						column = new DataColumn("RecordsAffected");
						table.Columns.Add(column);
						dataSet.Tables.Add(table);
						DataRow row;
						row = table.NewRow();
						row[0] = dr.RecordsAffected;
						table.Rows.Add(row);
					}
				} while(dr.NextResult());
			}
			catch (SqlException) {
				// Main reports the error as UNDETERMINED instead of a status from a partial count.
				throw;
			}
		}
		
		public static void WriteDatasetToXml(string path) 
		{
			// The XML includes the schema, so a reader of result.dat can rebuild the column types
			// of each table.
			StreamWriter sw = new StreamWriter(path);
			dataSet.WriteXml(sw, XmlWriteMode.WriteSchema);
			sw.Close();
		} 
		
		/// <summary>
		/// A found entry is reported as DOWN and a missing entry as UP. When found, the text shows
		/// the collected references from the rows; when missing, it shows the argument passed in.
		/// </summary>
		public static void PrintStatus(Int32 counter,String result, String datenaustauschreferenz, String absender, String empfaenger) {
			if (counter > 0) {
				Console.WriteLine("DOWN:EDI Control Eintrag im Workflow gefunden. Absender: " + absender + ", Empfaenger: " + empfaenger + ", Datenaustauschreferenz: " + result);
			} else {
				Console.WriteLine("UP:EDI Control Eintrag im Workflow nicht gefunden! Absender: " + absender + ", Empfaenger: " + empfaenger + ", Datenaustauschreferenz: " + datenaustauschreferenz);
			}
		}
		
	}
	
	[SerializableAttribute()]
	public class ConfigFile 
	{
		string dbserver;
		string instanz;
		string database;
		string port;
		string user;
		string password;
		Boolean hotfix;
		string intervall;
		string selectstr;

		/// <summary>
		/// XmlSerializer reads and writes the config through these public properties. Each one only
		/// stores and returns its backing field.
		/// </summary>
		public string DBServer {
			get {
				return dbserver;
			}
			set {
				dbserver = value;
			}
		}
		public string Instanz {
			get {
				return instanz;
			}
			set {
				instanz = value;
			}
		}
		public string Database {
			get {
				return database;
			}
			set {
				database = value;
			}
		}		
		public string Port {
			get {
				return port;
			}
			set {
				port = value;
			}
		}
		public string User {
			get {
				return user;
			}
			set {
				user = value;
			}
		}
		public string Password {
			get {
				return password;
			}
			set {
				password = value;
			}
		}
		public Boolean Hotfix {
			get {
				return hotfix;
			}
			set {
				hotfix = value;
			}
		}
		public string Intervall {
			get {
				return intervall;
			}
			set {
				intervall = value;
			}
		}
		public string Selectstr {
			get {
				return selectstr;
			}
			set {
				selectstr = value;
			}
		}
	}
	
    public class SecurePassword
    {
        /// <summary>  
        /// Verschlüsselt den übergebenen String mit dem übergebenen Passwort  
        /// </summary>  
        /// <param name="str">zu verschlüsselnder String</param>  
        /// <param name="pw">Passwort zum verschlüsseln</param>  
        /// <returns></returns>  
        public String Crypt(String str, String pw)
        {
            // The key is the 16-byte MD5 hash of pw, so RijndaelManaged runs with a 128-bit key
            // and its default 16-byte block and IV.
            RijndaelManaged rijndael = new RijndaelManaged();
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            Byte[] hashPW = md5.ComputeHash(Encoding.UTF8.GetBytes(pw));    //PWMD5-Hash 
            md5.Clear();            // löscht alle ressourcen vom provider

            rijndael.Key = hashPW;
            rijndael.GenerateIV();  // zufällige Initialisierungsvektor(IV)

            Byte[] iv = rijndael.IV;
            MemoryStream memstream = new MemoryStream();
            // The random IV is written in front of the ciphertext, so the Base64 result carries
            // both. DeCrypt reads them back in that order.
            memstream.Write(iv, 0, iv.Length);
            CryptoStream cryptstream = new CryptoStream(memstream, rijndael.CreateEncryptor(), CryptoStreamMode.Write);
            Byte[] strData = Encoding.UTF8.GetBytes(str);
            cryptstream.Write(strData, 0, strData.Length);
            // FlushFinalBlock writes the padded last block before the buffer is read. Without it,
            // the final block would be missing from encryptedData.
            cryptstream.FlushFinalBlock();
            Byte[] encryptedData = memstream.ToArray();
            cryptstream.Close();
            rijndael.Clear();       // setzt alle ressourcen vom provider zurück                       

            return Convert.ToBase64String(encryptedData);
        }

        /// <summary>  
        /// Entschlüsselt den übergebenen String mit dem übergebenen Passwort.  
        /// </summary>  
        /// <param name="str">zu entschlüsselnder Sting</param>  
        /// <param name="pw">verwendetes Passwort</param>  
        /// <returns></returns>  
        public String DeCrypt(String str, String pw)
        {
            RijndaelManaged rijndael = new RijndaelManaged();
            // This must match the IV length that Crypt writes in front of the data, which is the
            // 16-byte default block size.
            Int32 lengthIV = 16;
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] hashPW = md5.ComputeHash(Encoding.UTF8.GetBytes(pw));
            md5.Clear();

            Byte[] encryptedData = Convert.FromBase64String(str);
            MemoryStream memStream = new MemoryStream(encryptedData);

            // IV auslesen und dadurch ein Versatz verhindern
            // vor dem eigentlichen Text erwartet .NET immer den IV
            Byte[] iv = new Byte[lengthIV];
            // The stream is left positioned after the IV, so the CryptoStream below decrypts only
            // the ciphertext that follows.
            memStream.Read(iv, 0, lengthIV);    // IV steht am Anfang des Datenstroms

            rijndael.IV = iv;
            rijndael.Key = hashPW;

            CryptoStream cryptStream = new CryptoStream(memStream, rijndael.CreateDecryptor(), CryptoStreamMode.Read);
            // The buffer is one byte longer than the ciphertext. For example, a 5-byte password
            // stored as IV plus one 16-byte block gives a 17-byte buffer, and the Read returns 5.
            Byte[] strData = new Byte[memStream.Length - lengthIV + 1]; // +1 für PADDING                                                   
            Int32 lengthDecStr = cryptStream.Read(strData, 0, strData.Length);
            cryptStream.Close();
            rijndael.Clear();
            // Only the byte count the single Read returned is decoded, so unused buffer bytes
            // never reach the string.
            return Encoding.UTF8.GetString(strData, 0, lengthDecStr);
        }

    }	
}
