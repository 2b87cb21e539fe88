using System;
using System.ComponentModel;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.Sql;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Security;
using System.Security.Cryptography;

namespace b4_MK_MK_Msg_Out_Configuration
{
    partial class Config
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelInstanzCS = new System.Windows.Forms.Label();
            this.labelViewErgebnisCS = new System.Windows.Forms.Label();
            this.textBoxInstanzCS = new System.Windows.Forms.TextBox();
            this.labelDatenbankserverCS = new System.Windows.Forms.Label();
            this.labelDatenbankCS = new System.Windows.Forms.Label();
            this.textBoxDatenbankserverCS = new System.Windows.Forms.TextBox();
            this.textBoxDatenbankCS = new System.Windows.Forms.TextBox();
            this.labelPortCS = new System.Windows.Forms.Label();
            this.textBoxPortCS = new System.Windows.Forms.TextBox();
            this.labelBenutzerCS = new System.Windows.Forms.Label();
            this.labelPasswortCS = new System.Windows.Forms.Label();
            this.textBoxBenutzerCS = new System.Windows.Forms.TextBox();
            this.textBoxPasswortCS = new System.Windows.Forms.TextBox();
            this.labelLastCheck = new System.Windows.Forms.Label();
            this.textBoxLastCheck = new System.Windows.Forms.TextBox();
            this.labelSelectStringCS = new System.Windows.Forms.Label();
            this.textBoxSelectStringCS = new System.Windows.Forms.TextBox();
            this.buttonSpeichern = new System.Windows.Forms.Button();
            this.buttonBeenden = new System.Windows.Forms.Button();
            this.buttonTest = new System.Windows.Forms.Button();
            this.comboBoxLocateServerCS = new System.Windows.Forms.ComboBox();
            this.labelLocateServerCS = new System.Windows.Forms.Label();
            this.comboBoxLocateDatabaseCS = new System.Windows.Forms.ComboBox();
            this.labelLocateDatabaseCS = new System.Windows.Forms.Label();
            this.buttonLocateServerCS = new System.Windows.Forms.Button();
            this.buttonLocateDatabaseCS = new System.Windows.Forms.Button();
            this.textBoxAusgabestringCS = new System.Windows.Forms.TextBox();
            this.labelAusgabestringCS = new System.Windows.Forms.Label();
            this.textBoxMaxTime = new System.Windows.Forms.TextBox();
            this.labelMaxTime = new System.Windows.Forms.Label();
            this.groupBoxCsDb = new System.Windows.Forms.GroupBox();
            this.dataGridViewErgebnisCS = new b4_MK_MK_Msg_Out_Configuration.DataGridViewNummer();
            this.groupBoxB4Db = new System.Windows.Forms.GroupBox();
            this.labelLocateServerB4 = new System.Windows.Forms.Label();
            this.buttonLocateServerB4 = new System.Windows.Forms.Button();
            this.comboBoxLocateServerB4 = new System.Windows.Forms.ComboBox();
            this.labelDatenbankserverB4 = new System.Windows.Forms.Label();
            this.textBoxDatenbankserverB4 = new System.Windows.Forms.TextBox();
            this.labelBenutzerB4 = new System.Windows.Forms.Label();
            this.comboBoxLocateDatabaseB4 = new System.Windows.Forms.ComboBox();
            this.buttonLocateDatabaseB4 = new System.Windows.Forms.Button();
            this.textBoxBenutzerB4 = new System.Windows.Forms.TextBox();
            this.labelLocateDatabaseB4 = new System.Windows.Forms.Label();
            this.textBoxInstanzB4 = new System.Windows.Forms.TextBox();
            this.labelInstanzB4 = new System.Windows.Forms.Label();
            this.labelPasswortB4 = new System.Windows.Forms.Label();
            this.textBoxPortB4 = new System.Windows.Forms.TextBox();
            this.textBoxPasswortB4 = new System.Windows.Forms.TextBox();
            this.labelPortB4 = new System.Windows.Forms.Label();
            this.labelDatenbankB4 = new System.Windows.Forms.Label();
            this.textBoxDatenbankB4 = new System.Windows.Forms.TextBox();
            this.dataGridViewErgebnisB4 = new b4_MK_MK_Msg_Out_Configuration.DataGridViewNummer();
            this.labelViewErgebnisB4 = new System.Windows.Forms.Label();
            this.checkBoxDisableDbB4 = new System.Windows.Forms.CheckBox();
            this.textBoxAusgabestringB4 = new System.Windows.Forms.TextBox();
            this.labelAusgabestringB4 = new System.Windows.Forms.Label();
            this.groupBoxCsDb.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewErgebnisCS)).BeginInit();
            this.groupBoxB4Db.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewErgebnisB4)).BeginInit();
            this.SuspendLayout();
            // 
            // labelInstanzCS
            // 
            this.labelInstanzCS.AutoSize = true;
            this.labelInstanzCS.Location = new System.Drawing.Point(194, 68);
            this.labelInstanzCS.Name = "labelInstanzCS";
            this.labelInstanzCS.Size = new System.Drawing.Size(41, 13);
            this.labelInstanzCS.TabIndex = 43;
            this.labelInstanzCS.Text = "Instanz";
            // 
            // labelViewErgebnisCS
            // 
            this.labelViewErgebnisCS.AutoSize = true;
            this.labelViewErgebnisCS.Location = new System.Drawing.Point(405, 9);
            this.labelViewErgebnisCS.Name = "labelViewErgebnisCS";
            this.labelViewErgebnisCS.Size = new System.Drawing.Size(65, 13);
            this.labelViewErgebnisCS.TabIndex = 54;
            this.labelViewErgebnisCS.Text = "Ergebnis CS";
            // 
            // textBoxInstanzCS
            // 
            this.textBoxInstanzCS.Location = new System.Drawing.Point(197, 84);
            this.textBoxInstanzCS.Name = "textBoxInstanzCS";
            this.textBoxInstanzCS.Size = new System.Drawing.Size(168, 20);
            this.textBoxInstanzCS.TabIndex = 4;
            this.textBoxInstanzCS.TextChanged += new System.EventHandler(this.textBoxInstanzCS_TextChanged);
            // 
            // labelDatenbankserverCS
            // 
            this.labelDatenbankserverCS.AutoSize = true;
            this.labelDatenbankserverCS.Location = new System.Drawing.Point(6, 68);
            this.labelDatenbankserverCS.Name = "labelDatenbankserverCS";
            this.labelDatenbankserverCS.Size = new System.Drawing.Size(62, 13);
            this.labelDatenbankserverCS.TabIndex = 42;
            this.labelDatenbankserverCS.Text = "SQL-Server";
            // 
            // labelDatenbankCS
            // 
            this.labelDatenbankCS.AutoSize = true;
            this.labelDatenbankCS.Location = new System.Drawing.Point(6, 188);
            this.labelDatenbankCS.Name = "labelDatenbankCS";
            this.labelDatenbankCS.Size = new System.Drawing.Size(84, 13);
            this.labelDatenbankCS.TabIndex = 47;
            this.labelDatenbankCS.Text = "SQL-Datenbank";
            // 
            // textBoxDatenbankserverCS
            // 
            this.textBoxDatenbankserverCS.Location = new System.Drawing.Point(9, 84);
            this.textBoxDatenbankserverCS.Name = "textBoxDatenbankserverCS";
            this.textBoxDatenbankserverCS.Size = new System.Drawing.Size(169, 20);
            this.textBoxDatenbankserverCS.TabIndex = 3;
            this.textBoxDatenbankserverCS.TextChanged += new System.EventHandler(this.textBoxDatenbankserverCS_TextChanged);
            // 
            // textBoxDatenbankCS
            // 
            this.textBoxDatenbankCS.Location = new System.Drawing.Point(9, 204);
            this.textBoxDatenbankCS.Name = "textBoxDatenbankCS";
            this.textBoxDatenbankCS.Size = new System.Drawing.Size(169, 20);
            this.textBoxDatenbankCS.TabIndex = 9;
            this.textBoxDatenbankCS.TextChanged += new System.EventHandler(this.textBoxDatenbankCS_TextChanged);
            // 
            // labelPortCS
            // 
            this.labelPortCS.AutoSize = true;
            this.labelPortCS.Location = new System.Drawing.Point(194, 188);
            this.labelPortCS.Name = "labelPortCS";
            this.labelPortCS.Size = new System.Drawing.Size(118, 13);
            this.labelPortCS.TabIndex = 48;
            this.labelPortCS.Text = "Port (\"0\" bei dyn. Ports)";
            // 
            // textBoxPortCS
            // 
            this.textBoxPortCS.Location = new System.Drawing.Point(197, 204);
            this.textBoxPortCS.Name = "textBoxPortCS";
            this.textBoxPortCS.Size = new System.Drawing.Size(168, 20);
            this.textBoxPortCS.TabIndex = 10;
            this.textBoxPortCS.TextChanged += new System.EventHandler(this.textBoxPortCS_TextChanged);
            // 
            // labelBenutzerCS
            // 
            this.labelBenutzerCS.AutoSize = true;
            this.labelBenutzerCS.Location = new System.Drawing.Point(6, 107);
            this.labelBenutzerCS.Name = "labelBenutzerCS";
            this.labelBenutzerCS.Size = new System.Drawing.Size(49, 13);
            this.labelBenutzerCS.TabIndex = 44;
            this.labelBenutzerCS.Text = "Benutzer";
            // 
            // labelPasswortCS
            // 
            this.labelPasswortCS.AutoSize = true;
            this.labelPasswortCS.Location = new System.Drawing.Point(194, 107);
            this.labelPasswortCS.Name = "labelPasswortCS";
            this.labelPasswortCS.Size = new System.Drawing.Size(50, 13);
            this.labelPasswortCS.TabIndex = 45;
            this.labelPasswortCS.Text = "Passwort";
            // 
            // textBoxBenutzerCS
            // 
            this.textBoxBenutzerCS.Location = new System.Drawing.Point(9, 123);
            this.textBoxBenutzerCS.Name = "textBoxBenutzerCS";
            this.textBoxBenutzerCS.Size = new System.Drawing.Size(169, 20);
            this.textBoxBenutzerCS.TabIndex = 5;
            this.textBoxBenutzerCS.TextChanged += new System.EventHandler(this.textBoxBenutzerCS_TextChanged);
            // 
            // textBoxPasswortCS
            // 
            this.textBoxPasswortCS.Location = new System.Drawing.Point(197, 123);
            this.textBoxPasswortCS.Name = "textBoxPasswortCS";
            this.textBoxPasswortCS.Size = new System.Drawing.Size(168, 20);
            this.textBoxPasswortCS.TabIndex = 6;
            this.textBoxPasswortCS.TextChanged += new System.EventHandler(this.textBoxPasswortCS_TextChanged);
            // 
            // labelLastCheck
            // 
            this.labelLastCheck.AutoSize = true;
            this.labelLastCheck.Location = new System.Drawing.Point(18, 493);
            this.labelLastCheck.Name = "labelLastCheck";
            this.labelLastCheck.Size = new System.Drawing.Size(139, 13);
            this.labelLastCheck.TabIndex = 51;
            this.labelLastCheck.Text = "Letzte Prüfung (Zeitstempel)";
            // 
            // textBoxLastCheck
            // 
            this.textBoxLastCheck.Location = new System.Drawing.Point(21, 509);
            this.textBoxLastCheck.Name = "textBoxLastCheck";
            this.textBoxLastCheck.Size = new System.Drawing.Size(169, 20);
            this.textBoxLastCheck.TabIndex = 13;
            this.textBoxLastCheck.TextChanged += new System.EventHandler(this.textBoxLastCheck_TextChanged);
            // 
            // labelSelectStringCS
            // 
            this.labelSelectStringCS.AutoSize = true;
            this.labelSelectStringCS.Location = new System.Drawing.Point(18, 532);
            this.labelSelectStringCS.Name = "labelSelectStringCS";
            this.labelSelectStringCS.Size = new System.Drawing.Size(67, 13);
            this.labelSelectStringCS.TabIndex = 55;
            this.labelSelectStringCS.Text = "Select String";
            // 
            // textBoxSelectStringCS
            // 
            this.textBoxSelectStringCS.Location = new System.Drawing.Point(21, 548);
            this.textBoxSelectStringCS.Multiline = true;
            this.textBoxSelectStringCS.Name = "textBoxSelectStringCS";
            this.textBoxSelectStringCS.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxSelectStringCS.Size = new System.Drawing.Size(967, 53);
            this.textBoxSelectStringCS.TabIndex = 17;
            this.textBoxSelectStringCS.TextChanged += new System.EventHandler(this.textBoxSelectStringCS_TextChanged);
            // 
            // buttonSpeichern
            // 
            this.buttonSpeichern.Location = new System.Drawing.Point(21, 679);
            this.buttonSpeichern.Name = "buttonSpeichern";
            this.buttonSpeichern.Size = new System.Drawing.Size(106, 23);
            this.buttonSpeichern.TabIndex = 18;
            this.buttonSpeichern.Text = "Speichern";
            this.buttonSpeichern.UseVisualStyleBackColor = true;
            this.buttonSpeichern.Click += new System.EventHandler(this.buttonSpeichern_Click);
            // 
            // buttonBeenden
            // 
            this.buttonBeenden.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonBeenden.Location = new System.Drawing.Point(882, 679);
            this.buttonBeenden.Name = "buttonBeenden";
            this.buttonBeenden.Size = new System.Drawing.Size(106, 23);
            this.buttonBeenden.TabIndex = 20;
            this.buttonBeenden.Text = "Beenden";
            this.buttonBeenden.UseVisualStyleBackColor = true;
            this.buttonBeenden.Click += new System.EventHandler(this.buttonBeenden_Click);
            // 
            // buttonTest
            // 
            this.buttonTest.Location = new System.Drawing.Point(141, 679);
            this.buttonTest.Name = "buttonTest";
            this.buttonTest.Size = new System.Drawing.Size(106, 23);
            this.buttonTest.TabIndex = 19;
            this.buttonTest.Text = "Test";
            this.buttonTest.UseVisualStyleBackColor = true;
            this.buttonTest.Click += new System.EventHandler(this.buttonTest_Click);
            // 
            // comboBoxLocateServerCS
            // 
            this.comboBoxLocateServerCS.BackColor = System.Drawing.Color.LemonChiffon;
            this.comboBoxLocateServerCS.DropDownHeight = 75;
            this.comboBoxLocateServerCS.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLocateServerCS.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxLocateServerCS.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.comboBoxLocateServerCS.FormattingEnabled = true;
            this.comboBoxLocateServerCS.IntegralHeight = false;
            this.comboBoxLocateServerCS.Location = new System.Drawing.Point(38, 42);
            this.comboBoxLocateServerCS.Name = "comboBoxLocateServerCS";
            this.comboBoxLocateServerCS.Size = new System.Drawing.Size(327, 23);
            this.comboBoxLocateServerCS.TabIndex = 2;
            this.comboBoxLocateServerCS.SelectedIndexChanged += new System.EventHandler(this.comboBoxLocateServerCS_SelectedIndexChanged);
            // 
            // labelLocateServerCS
            // 
            this.labelLocateServerCS.AutoSize = true;
            this.labelLocateServerCS.Location = new System.Drawing.Point(6, 26);
            this.labelLocateServerCS.Name = "labelLocateServerCS";
            this.labelLocateServerCS.Size = new System.Drawing.Size(100, 13);
            this.labelLocateServerCS.TabIndex = 41;
            this.labelLocateServerCS.Text = "SQL-Server suchen";
            // 
            // comboBoxLocateDatabaseCS
            // 
            this.comboBoxLocateDatabaseCS.BackColor = System.Drawing.Color.LemonChiffon;
            this.comboBoxLocateDatabaseCS.DropDownHeight = 75;
            this.comboBoxLocateDatabaseCS.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLocateDatabaseCS.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxLocateDatabaseCS.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.comboBoxLocateDatabaseCS.FormattingEnabled = true;
            this.comboBoxLocateDatabaseCS.IntegralHeight = false;
            this.comboBoxLocateDatabaseCS.Location = new System.Drawing.Point(38, 162);
            this.comboBoxLocateDatabaseCS.Name = "comboBoxLocateDatabaseCS";
            this.comboBoxLocateDatabaseCS.Size = new System.Drawing.Size(327, 23);
            this.comboBoxLocateDatabaseCS.TabIndex = 8;
            this.comboBoxLocateDatabaseCS.SelectedIndexChanged += new System.EventHandler(this.comboBoxLocateDatabaseCS_SelectedIndexChanged);
            // 
            // labelLocateDatabaseCS
            // 
            this.labelLocateDatabaseCS.AutoSize = true;
            this.labelLocateDatabaseCS.Location = new System.Drawing.Point(6, 146);
            this.labelLocateDatabaseCS.Name = "labelLocateDatabaseCS";
            this.labelLocateDatabaseCS.Size = new System.Drawing.Size(122, 13);
            this.labelLocateDatabaseCS.TabIndex = 46;
            this.labelLocateDatabaseCS.Text = "SQL-Datenbank suchen";
            // 
            // buttonLocateServerCS
            // 
            this.buttonLocateServerCS.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonLocateServerCS.Location = new System.Drawing.Point(9, 42);
            this.buttonLocateServerCS.Name = "buttonLocateServerCS";
            this.buttonLocateServerCS.Size = new System.Drawing.Size(23, 23);
            this.buttonLocateServerCS.TabIndex = 1;
            this.buttonLocateServerCS.Text = "S";
            this.buttonLocateServerCS.UseVisualStyleBackColor = true;
            this.buttonLocateServerCS.Click += new System.EventHandler(this.buttonLocateServerCS_Click);
            // 
            // buttonLocateDatabaseCS
            // 
            this.buttonLocateDatabaseCS.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonLocateDatabaseCS.Location = new System.Drawing.Point(9, 162);
            this.buttonLocateDatabaseCS.Name = "buttonLocateDatabaseCS";
            this.buttonLocateDatabaseCS.Size = new System.Drawing.Size(23, 23);
            this.buttonLocateDatabaseCS.TabIndex = 7;
            this.buttonLocateDatabaseCS.Text = "S";
            this.buttonLocateDatabaseCS.UseVisualStyleBackColor = true;
            this.buttonLocateDatabaseCS.Click += new System.EventHandler(this.buttonLocateDatabaseCS_Click);
            // 
            // textBoxAusgabestringCS
            // 
            this.textBoxAusgabestringCS.Location = new System.Drawing.Point(21, 620);
            this.textBoxAusgabestringCS.Multiline = true;
            this.textBoxAusgabestringCS.Name = "textBoxAusgabestringCS";
            this.textBoxAusgabestringCS.ReadOnly = true;
            this.textBoxAusgabestringCS.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxAusgabestringCS.Size = new System.Drawing.Size(967, 53);
            this.textBoxAusgabestringCS.TabIndex = 59;
            // 
            // labelAusgabestringCS
            // 
            this.labelAusgabestringCS.AutoSize = true;
            this.labelAusgabestringCS.Location = new System.Drawing.Point(18, 604);
            this.labelAusgabestringCS.Name = "labelAusgabestringCS";
            this.labelAusgabestringCS.Size = new System.Drawing.Size(66, 13);
            this.labelAusgabestringCS.TabIndex = 60;
            this.labelAusgabestringCS.Text = "Ausgabe CS";
            // 
            // textBoxMaxTime
            // 
            this.textBoxMaxTime.Location = new System.Drawing.Point(209, 509);
            this.textBoxMaxTime.Name = "textBoxMaxTime";
            this.textBoxMaxTime.Size = new System.Drawing.Size(168, 20);
            this.textBoxMaxTime.TabIndex = 61;
            this.textBoxMaxTime.TextChanged += new System.EventHandler(this.textBoxMaxTime_TextChanged);
            // 
            // labelMaxTime
            // 
            this.labelMaxTime.AutoSize = true;
            this.labelMaxTime.Location = new System.Drawing.Point(206, 493);
            this.labelMaxTime.Name = "labelMaxTime";
            this.labelMaxTime.Size = new System.Drawing.Size(176, 13);
            this.labelMaxTime.TabIndex = 62;
            this.labelMaxTime.Text = "Max. Zeit in Minuten (für DB-Suche)";
            // 
            // groupBoxCsDb
            // 
            this.groupBoxCsDb.Controls.Add(this.labelLocateServerCS);
            this.groupBoxCsDb.Controls.Add(this.buttonLocateServerCS);
            this.groupBoxCsDb.Controls.Add(this.comboBoxLocateServerCS);
            this.groupBoxCsDb.Controls.Add(this.labelDatenbankserverCS);
            this.groupBoxCsDb.Controls.Add(this.textBoxDatenbankserverCS);
            this.groupBoxCsDb.Controls.Add(this.labelBenutzerCS);
            this.groupBoxCsDb.Controls.Add(this.comboBoxLocateDatabaseCS);
            this.groupBoxCsDb.Controls.Add(this.buttonLocateDatabaseCS);
            this.groupBoxCsDb.Controls.Add(this.textBoxBenutzerCS);
            this.groupBoxCsDb.Controls.Add(this.labelLocateDatabaseCS);
            this.groupBoxCsDb.Controls.Add(this.textBoxInstanzCS);
            this.groupBoxCsDb.Controls.Add(this.labelInstanzCS);
            this.groupBoxCsDb.Controls.Add(this.labelPasswortCS);
            this.groupBoxCsDb.Controls.Add(this.textBoxPortCS);
            this.groupBoxCsDb.Controls.Add(this.textBoxPasswortCS);
            this.groupBoxCsDb.Controls.Add(this.labelPortCS);
            this.groupBoxCsDb.Controls.Add(this.labelDatenbankCS);
            this.groupBoxCsDb.Controls.Add(this.textBoxDatenbankCS);
            this.groupBoxCsDb.Location = new System.Drawing.Point(12, 12);
            this.groupBoxCsDb.Name = "groupBoxCsDb";
            this.groupBoxCsDb.Size = new System.Drawing.Size(375, 236);
            this.groupBoxCsDb.TabIndex = 63;
            this.groupBoxCsDb.TabStop = false;
            this.groupBoxCsDb.Text = "CS Datenbank";
            // 
            // dataGridViewErgebnisCS
            // 
            this.dataGridViewErgebnisCS.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewErgebnisCS.Location = new System.Drawing.Point(408, 25);
            this.dataGridViewErgebnisCS.Name = "dataGridViewErgebnisCS";
            this.dataGridViewErgebnisCS.Size = new System.Drawing.Size(580, 223);
            this.dataGridViewErgebnisCS.TabIndex = 16;
            // 
            // groupBoxB4Db
            // 
            this.groupBoxB4Db.Controls.Add(this.labelLocateServerB4);
            this.groupBoxB4Db.Controls.Add(this.buttonLocateServerB4);
            this.groupBoxB4Db.Controls.Add(this.comboBoxLocateServerB4);
            this.groupBoxB4Db.Controls.Add(this.labelDatenbankserverB4);
            this.groupBoxB4Db.Controls.Add(this.textBoxDatenbankserverB4);
            this.groupBoxB4Db.Controls.Add(this.labelBenutzerB4);
            this.groupBoxB4Db.Controls.Add(this.comboBoxLocateDatabaseB4);
            this.groupBoxB4Db.Controls.Add(this.buttonLocateDatabaseB4);
            this.groupBoxB4Db.Controls.Add(this.textBoxBenutzerB4);
            this.groupBoxB4Db.Controls.Add(this.labelLocateDatabaseB4);
            this.groupBoxB4Db.Controls.Add(this.textBoxInstanzB4);
            this.groupBoxB4Db.Controls.Add(this.labelInstanzB4);
            this.groupBoxB4Db.Controls.Add(this.labelPasswortB4);
            this.groupBoxB4Db.Controls.Add(this.textBoxPortB4);
            this.groupBoxB4Db.Controls.Add(this.textBoxPasswortB4);
            this.groupBoxB4Db.Controls.Add(this.labelPortB4);
            this.groupBoxB4Db.Controls.Add(this.labelDatenbankB4);
            this.groupBoxB4Db.Controls.Add(this.textBoxDatenbankB4);
            this.groupBoxB4Db.Location = new System.Drawing.Point(12, 254);
            this.groupBoxB4Db.Name = "groupBoxB4Db";
            this.groupBoxB4Db.Size = new System.Drawing.Size(375, 236);
            this.groupBoxB4Db.TabIndex = 64;
            this.groupBoxB4Db.TabStop = false;
            this.groupBoxB4Db.Text = "B4 Datenbank";
            // 
            // labelLocateServerB4
            // 
            this.labelLocateServerB4.AutoSize = true;
            this.labelLocateServerB4.Location = new System.Drawing.Point(6, 26);
            this.labelLocateServerB4.Name = "labelLocateServerB4";
            this.labelLocateServerB4.Size = new System.Drawing.Size(100, 13);
            this.labelLocateServerB4.TabIndex = 41;
            this.labelLocateServerB4.Text = "SQL-Server suchen";
            // 
            // buttonLocateServerB4
            // 
            this.buttonLocateServerB4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonLocateServerB4.Location = new System.Drawing.Point(9, 42);
            this.buttonLocateServerB4.Name = "buttonLocateServerB4";
            this.buttonLocateServerB4.Size = new System.Drawing.Size(23, 23);
            this.buttonLocateServerB4.TabIndex = 1;
            this.buttonLocateServerB4.Text = "S";
            this.buttonLocateServerB4.UseVisualStyleBackColor = true;
            this.buttonLocateServerB4.Click += new System.EventHandler(this.buttonLocateServerB4_Click);
            // 
            // comboBoxLocateServerB4
            // 
            this.comboBoxLocateServerB4.BackColor = System.Drawing.Color.LemonChiffon;
            this.comboBoxLocateServerB4.DropDownHeight = 75;
            this.comboBoxLocateServerB4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLocateServerB4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxLocateServerB4.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.comboBoxLocateServerB4.FormattingEnabled = true;
            this.comboBoxLocateServerB4.IntegralHeight = false;
            this.comboBoxLocateServerB4.Location = new System.Drawing.Point(38, 42);
            this.comboBoxLocateServerB4.Name = "comboBoxLocateServerB4";
            this.comboBoxLocateServerB4.Size = new System.Drawing.Size(327, 23);
            this.comboBoxLocateServerB4.TabIndex = 2;
            this.comboBoxLocateServerB4.SelectedIndexChanged += new System.EventHandler(this.comboBoxLocateServerB4_SelectedIndexChanged);
            // 
            // labelDatenbankserverB4
            // 
            this.labelDatenbankserverB4.AutoSize = true;
            this.labelDatenbankserverB4.Location = new System.Drawing.Point(6, 68);
            this.labelDatenbankserverB4.Name = "labelDatenbankserverB4";
            this.labelDatenbankserverB4.Size = new System.Drawing.Size(62, 13);
            this.labelDatenbankserverB4.TabIndex = 42;
            this.labelDatenbankserverB4.Text = "SQL-Server";
            // 
            // textBoxDatenbankserverB4
            // 
            this.textBoxDatenbankserverB4.Location = new System.Drawing.Point(9, 84);
            this.textBoxDatenbankserverB4.Name = "textBoxDatenbankserverB4";
            this.textBoxDatenbankserverB4.Size = new System.Drawing.Size(169, 20);
            this.textBoxDatenbankserverB4.TabIndex = 3;
            this.textBoxDatenbankserverB4.TextChanged += new System.EventHandler(this.textBoxDatenbankserverB4_TextChanged);
            // 
            // labelBenutzerB4
            // 
            this.labelBenutzerB4.AutoSize = true;
            this.labelBenutzerB4.Location = new System.Drawing.Point(6, 107);
            this.labelBenutzerB4.Name = "labelBenutzerB4";
            this.labelBenutzerB4.Size = new System.Drawing.Size(49, 13);
            this.labelBenutzerB4.TabIndex = 44;
            this.labelBenutzerB4.Text = "Benutzer";
            // 
            // comboBoxLocateDatabaseB4
            // 
            this.comboBoxLocateDatabaseB4.BackColor = System.Drawing.Color.LemonChiffon;
            this.comboBoxLocateDatabaseB4.DropDownHeight = 75;
            this.comboBoxLocateDatabaseB4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLocateDatabaseB4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxLocateDatabaseB4.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.comboBoxLocateDatabaseB4.FormattingEnabled = true;
            this.comboBoxLocateDatabaseB4.IntegralHeight = false;
            this.comboBoxLocateDatabaseB4.Location = new System.Drawing.Point(38, 162);
            this.comboBoxLocateDatabaseB4.Name = "comboBoxLocateDatabaseB4";
            this.comboBoxLocateDatabaseB4.Size = new System.Drawing.Size(327, 23);
            this.comboBoxLocateDatabaseB4.TabIndex = 8;
            this.comboBoxLocateDatabaseB4.SelectedIndexChanged += new System.EventHandler(this.comboBoxLocateDatabaseB4_SelectedIndexChanged);
            // 
            // buttonLocateDatabaseB4
            // 
            this.buttonLocateDatabaseB4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonLocateDatabaseB4.Location = new System.Drawing.Point(9, 162);
            this.buttonLocateDatabaseB4.Name = "buttonLocateDatabaseB4";
            this.buttonLocateDatabaseB4.Size = new System.Drawing.Size(23, 23);
            this.buttonLocateDatabaseB4.TabIndex = 7;
            this.buttonLocateDatabaseB4.Text = "S";
            this.buttonLocateDatabaseB4.UseVisualStyleBackColor = true;
            this.buttonLocateDatabaseB4.Click += new System.EventHandler(this.buttonLocateDatabaseB4_Click);
            // 
            // textBoxBenutzerB4
            // 
            this.textBoxBenutzerB4.Location = new System.Drawing.Point(9, 123);
            this.textBoxBenutzerB4.Name = "textBoxBenutzerB4";
            this.textBoxBenutzerB4.Size = new System.Drawing.Size(169, 20);
            this.textBoxBenutzerB4.TabIndex = 5;
            this.textBoxBenutzerB4.TextChanged += new System.EventHandler(this.textBoxBenutzerB4_TextChanged);
            // 
            // labelLocateDatabaseB4
            // 
            this.labelLocateDatabaseB4.AutoSize = true;
            this.labelLocateDatabaseB4.Location = new System.Drawing.Point(6, 146);
            this.labelLocateDatabaseB4.Name = "labelLocateDatabaseB4";
            this.labelLocateDatabaseB4.Size = new System.Drawing.Size(122, 13);
            this.labelLocateDatabaseB4.TabIndex = 46;
            this.labelLocateDatabaseB4.Text = "SQL-Datenbank suchen";
            // 
            // textBoxInstanzB4
            // 
            this.textBoxInstanzB4.Location = new System.Drawing.Point(197, 84);
            this.textBoxInstanzB4.Name = "textBoxInstanzB4";
            this.textBoxInstanzB4.Size = new System.Drawing.Size(168, 20);
            this.textBoxInstanzB4.TabIndex = 4;
            this.textBoxInstanzB4.TextChanged += new System.EventHandler(this.textBoxInstanzB4_TextChanged);
            // 
            // labelInstanzB4
            // 
            this.labelInstanzB4.AutoSize = true;
            this.labelInstanzB4.Location = new System.Drawing.Point(194, 68);
            this.labelInstanzB4.Name = "labelInstanzB4";
            this.labelInstanzB4.Size = new System.Drawing.Size(41, 13);
            this.labelInstanzB4.TabIndex = 43;
            this.labelInstanzB4.Text = "Instanz";
            // 
            // labelPasswortB4
            // 
            this.labelPasswortB4.AutoSize = true;
            this.labelPasswortB4.Location = new System.Drawing.Point(194, 107);
            this.labelPasswortB4.Name = "labelPasswortB4";
            this.labelPasswortB4.Size = new System.Drawing.Size(50, 13);
            this.labelPasswortB4.TabIndex = 45;
            this.labelPasswortB4.Text = "Passwort";
            // 
            // textBoxPortB4
            // 
            this.textBoxPortB4.Location = new System.Drawing.Point(197, 204);
            this.textBoxPortB4.Name = "textBoxPortB4";
            this.textBoxPortB4.Size = new System.Drawing.Size(168, 20);
            this.textBoxPortB4.TabIndex = 10;
            this.textBoxPortB4.TextChanged += new System.EventHandler(this.textBoxPortB4_TextChanged);
            // 
            // textBoxPasswortB4
            // 
            this.textBoxPasswortB4.Location = new System.Drawing.Point(197, 123);
            this.textBoxPasswortB4.Name = "textBoxPasswortB4";
            this.textBoxPasswortB4.Size = new System.Drawing.Size(168, 20);
            this.textBoxPasswortB4.TabIndex = 6;
            this.textBoxPasswortB4.TextChanged += new System.EventHandler(this.textBoxPasswortB4_TextChanged);
            // 
            // labelPortB4
            // 
            this.labelPortB4.AutoSize = true;
            this.labelPortB4.Location = new System.Drawing.Point(194, 188);
            this.labelPortB4.Name = "labelPortB4";
            this.labelPortB4.Size = new System.Drawing.Size(118, 13);
            this.labelPortB4.TabIndex = 48;
            this.labelPortB4.Text = "Port (\"0\" bei dyn. Ports)";
            // 
            // labelDatenbankB4
            // 
            this.labelDatenbankB4.AutoSize = true;
            this.labelDatenbankB4.Location = new System.Drawing.Point(6, 188);
            this.labelDatenbankB4.Name = "labelDatenbankB4";
            this.labelDatenbankB4.Size = new System.Drawing.Size(84, 13);
            this.labelDatenbankB4.TabIndex = 47;
            this.labelDatenbankB4.Text = "SQL-Datenbank";
            // 
            // textBoxDatenbankB4
            // 
            this.textBoxDatenbankB4.Location = new System.Drawing.Point(9, 204);
            this.textBoxDatenbankB4.Name = "textBoxDatenbankB4";
            this.textBoxDatenbankB4.Size = new System.Drawing.Size(169, 20);
            this.textBoxDatenbankB4.TabIndex = 9;
            this.textBoxDatenbankB4.TextChanged += new System.EventHandler(this.textBoxDatenbankB4_TextChanged);
            // 
            // dataGridViewErgebnisB4
            // 
            this.dataGridViewErgebnisB4.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewErgebnisB4.Location = new System.Drawing.Point(408, 270);
            this.dataGridViewErgebnisB4.Name = "dataGridViewErgebnisB4";
            this.dataGridViewErgebnisB4.Size = new System.Drawing.Size(580, 220);
            this.dataGridViewErgebnisB4.TabIndex = 65;
            // 
            // labelViewErgebnisB4
            // 
            this.labelViewErgebnisB4.AutoSize = true;
            this.labelViewErgebnisB4.Location = new System.Drawing.Point(406, 254);
            this.labelViewErgebnisB4.Name = "labelViewErgebnisB4";
            this.labelViewErgebnisB4.Size = new System.Drawing.Size(64, 13);
            this.labelViewErgebnisB4.TabIndex = 66;
            this.labelViewErgebnisB4.Text = "Ergebnis B4";
            // 
            // checkBoxDisableDbB4
            // 
            this.checkBoxDisableDbB4.AutoSize = true;
            this.checkBoxDisableDbB4.Checked = true;
            this.checkBoxDisableDbB4.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxDisableDbB4.Location = new System.Drawing.Point(829, 511);
            this.checkBoxDisableDbB4.Name = "checkBoxDisableDbB4";
            this.checkBoxDisableDbB4.Size = new System.Drawing.Size(159, 17);
            this.checkBoxDisableDbB4.TabIndex = 67;
            this.checkBoxDisableDbB4.Text = "B4-DB Eintrag unterdrücken";
            this.checkBoxDisableDbB4.UseVisualStyleBackColor = true;
            // 
            // textBoxAusgabestringB4
            // 
            this.textBoxAusgabestringB4.Location = new System.Drawing.Point(409, 509);
            this.textBoxAusgabestringB4.Name = "textBoxAusgabestringB4";
            this.textBoxAusgabestringB4.ReadOnly = true;
            this.textBoxAusgabestringB4.Size = new System.Drawing.Size(402, 20);
            this.textBoxAusgabestringB4.TabIndex = 68;
            // 
            // labelAusgabestringB4
            // 
            this.labelAusgabestringB4.AutoSize = true;
            this.labelAusgabestringB4.Location = new System.Drawing.Point(406, 493);
            this.labelAusgabestringB4.Name = "labelAusgabestringB4";
            this.labelAusgabestringB4.Size = new System.Drawing.Size(65, 13);
            this.labelAusgabestringB4.TabIndex = 69;
            this.labelAusgabestringB4.Text = "Ausgabe B4";
            // 
            // Config
            // 
            this.AcceptButton = this.buttonSpeichern;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonBeenden;
            this.ClientSize = new System.Drawing.Size(1007, 715);
            this.Controls.Add(this.labelAusgabestringB4);
            this.Controls.Add(this.textBoxAusgabestringB4);
            this.Controls.Add(this.checkBoxDisableDbB4);
            this.Controls.Add(this.labelViewErgebnisB4);
            this.Controls.Add(this.dataGridViewErgebnisB4);
            this.Controls.Add(this.groupBoxB4Db);
            this.Controls.Add(this.groupBoxCsDb);
            this.Controls.Add(this.labelMaxTime);
            this.Controls.Add(this.textBoxMaxTime);
            this.Controls.Add(this.dataGridViewErgebnisCS);
            this.Controls.Add(this.labelAusgabestringCS);
            this.Controls.Add(this.textBoxAusgabestringCS);
            this.Controls.Add(this.buttonTest);
            this.Controls.Add(this.buttonBeenden);
            this.Controls.Add(this.buttonSpeichern);
            this.Controls.Add(this.textBoxSelectStringCS);
            this.Controls.Add(this.labelSelectStringCS);
            this.Controls.Add(this.textBoxLastCheck);
            this.Controls.Add(this.labelLastCheck);
            this.Controls.Add(this.labelViewErgebnisCS);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Name = "Config";
            this.Text = "b4_MK_MK_Msg_Out Konfigurationstool";
            this.groupBoxCsDb.ResumeLayout(false);
            this.groupBoxCsDb.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewErgebnisCS)).EndInit();
            this.groupBoxB4Db.ResumeLayout(false);
            this.groupBoxB4Db.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewErgebnisB4)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #region Controls
        private System.Windows.Forms.Label labelInstanzCS;
        private System.Windows.Forms.Label labelViewErgebnisCS;
        private System.Windows.Forms.TextBox textBoxInstanzCS;
        private System.Windows.Forms.Label labelDatenbankserverCS;
        private System.Windows.Forms.Label labelDatenbankCS;
        private System.Windows.Forms.TextBox textBoxDatenbankserverCS;
        private System.Windows.Forms.TextBox textBoxDatenbankCS;
        private System.Windows.Forms.Label labelPortCS;
        private System.Windows.Forms.TextBox textBoxPortCS;
        private System.Windows.Forms.Label labelBenutzerCS;
        private System.Windows.Forms.Label labelPasswortCS;
        private System.Windows.Forms.TextBox textBoxBenutzerCS;
        private System.Windows.Forms.TextBox textBoxPasswortCS;
        private System.Windows.Forms.Label labelLastCheck;
        private System.Windows.Forms.TextBox textBoxLastCheck;
        private System.Windows.Forms.Label labelSelectStringCS;
        private System.Windows.Forms.TextBox textBoxSelectStringCS;
        private System.Windows.Forms.Button buttonSpeichern;
        private System.Windows.Forms.Button buttonBeenden;
        private System.Windows.Forms.Button buttonTest;
        private System.Windows.Forms.ComboBox comboBoxLocateServerCS;
        private System.Windows.Forms.Label labelLocateServerCS;
        private System.Windows.Forms.ComboBox comboBoxLocateDatabaseCS;
        private System.Windows.Forms.Label labelLocateDatabaseCS;
        private System.Windows.Forms.Button buttonLocateServerCS;
        private System.Windows.Forms.Button buttonLocateDatabaseCS;
        private DataGridViewNummer dataGridViewErgebnisCS;
        private System.Windows.Forms.TextBox textBoxAusgabestringCS;
        private System.Windows.Forms.Label labelAusgabestringCS;
        private System.Windows.Forms.TextBox textBoxMaxTime;
        private System.Windows.Forms.Label labelMaxTime;
        private System.Windows.Forms.GroupBox groupBoxCsDb;
        private System.Windows.Forms.GroupBox groupBoxB4Db;
        private System.Windows.Forms.Label labelLocateServerB4;
        private System.Windows.Forms.Button buttonLocateServerB4;
        private System.Windows.Forms.ComboBox comboBoxLocateServerB4;
        private System.Windows.Forms.Label labelDatenbankserverB4;
        private System.Windows.Forms.TextBox textBoxDatenbankserverB4;
        private System.Windows.Forms.Label labelBenutzerB4;
        private System.Windows.Forms.ComboBox comboBoxLocateDatabaseB4;
        private System.Windows.Forms.Button buttonLocateDatabaseB4;
        private System.Windows.Forms.TextBox textBoxBenutzerB4;
        private System.Windows.Forms.Label labelLocateDatabaseB4;
        private System.Windows.Forms.TextBox textBoxInstanzB4;
        private System.Windows.Forms.Label labelInstanzB4;
        private System.Windows.Forms.Label labelPasswortB4;
        private System.Windows.Forms.TextBox textBoxPortB4;
        private System.Windows.Forms.TextBox textBoxPasswortB4;
        private System.Windows.Forms.Label labelPortB4;
        private System.Windows.Forms.Label labelDatenbankB4;
        private System.Windows.Forms.TextBox textBoxDatenbankB4;
        private DataGridViewNummer dataGridViewErgebnisB4;
        private System.Windows.Forms.Label labelViewErgebnisB4;
        private System.Windows.Forms.CheckBox checkBoxDisableDbB4;
        private System.Windows.Forms.TextBox textBoxAusgabestringB4;
        private System.Windows.Forms.Label labelAusgabestringB4;
        #endregion
    }
}
