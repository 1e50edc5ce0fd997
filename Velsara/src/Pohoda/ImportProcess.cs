/*
 * Starts an external accounting executable at pohodaPath to import prepared documents, reads back
 * its outcome, and loads lookup lists from that application's database. Run prepares the input and
 * output folders, writes an ini settings file and a batch script, then starts the executable with
 * /XML arguments that point at the settings file. When the process exits, proc_Exited validates
 * every response file and passes an ImportCompletedEventArgs to the Complet callback.
 * UpdateListsFromDb separately opens the shared static OleDb connection, refills the static
 * accounting and VAT classification lists and the default currency, then closes it. Each list is
 * reseeded with a placeholder entry whenever it is cleared or read while empty.
 */
using Doklad.PCL.DAL.Models;
using Velsara.Pohoda.XML.Doklad;
using System;
using System.Data.OleDb;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Velsara.Helpers;

namespace Velsara.Pohoda
{
    public class ImportProcess
    {
        /// <summary>
        /// Shared by all instances and filled by UpdateListsFromDb; its first entry is the
        /// placeholder added by ClearAccountingList.
        /// </summary>
        private static List<Accounting> accountingList = new List<Accounting>();
        private static List<ClassificationVAT> classificationVatList = new List<ClassificationVAT>();
        private const string ApplicationDirectory = "IDP Pohoda";
        /// <summary>
        /// Stays null until LoadDefaultCurrency reads a row; DefaultCurrencyPohoda falls back to
        /// CZK while it is null or empty.
        /// </summary>
        private static string defaultCurrencyPohoda;

        private readonly string pohodaPath;

        /// <summary>
        /// Set by the instance Run; CreateRunScript reads it to build the script's arguments.
        /// </summary>
        private string user;

        #region ConnectionString

        /// <summary>
        /// The {0} slot is filled with the database path in UpdateListsFromDb.
        /// </summary>
        private const string ConnectionString = "Provider=Microsoft.ACE.OLEDB.12.0;data source={0};Jet OLEDB:Database Password=";
        /// <summary>
        /// Static connection shared by the Load methods; it is open only between Open and Close in
        /// UpdateListsFromDb, so the loaders only work when called from there.
        /// </summary>
        private static OleDbConnection con;

        #endregion ConnectionString

        #region public properties

        public event CompletEvent Complet;

        public ImportProcess(string pohodaPath)
        {
            this.pohodaPath = pohodaPath;
        }

        public static List<Accounting> AccountingList
        {
            get
            {
                // An empty list is reseeded with the placeholder first, so a caller reading
                // through this property gets a list with at least one entry.
                if (accountingList.Count == 0)
                {
                    ClearAccountingList();
                }
                return accountingList;
            }
            set => accountingList = value;
        }

        public static List<ClassificationVAT> ClassificationVATList
        {
            get
            {
                if (classificationVatList.Count == 0)
                {
                    ClearClassificationVATList();
                }
                return classificationVatList;
            }
            set => classificationVatList = value;
        }

        public static string DefaultCurrencyPohoda
        {
            get
            {
                // Example: a loaded value of EUR is returned unchanged, while null or "" yields
                // CZK.
                if (!string.IsNullOrEmpty(defaultCurrencyPohoda))
                {
                    return defaultCurrencyPohoda;
                }
                return "CZK";
            }
            set => defaultCurrencyPohoda = value;
        }

        public static string PohodaAcounting => new FakturaPohoda().Accounting;

        /// <summary>
        /// The current year is appended, giving (vase_ic)_Y.mdb for year Y.
        /// </summary>
        public static string PohodaDBFileName => string.Format("(vase_ic)_{0}.mdb", DateTime.Now.Year);

        public static string DefaultPohodaPath
        {
            get
            {
                var pohodaRoot = string.Empty;
                // On a 64-bit system the 32-bit Program Files folder is the root; otherwise the
                // regular Program Files folder is used.
                if (Environment.Is64BitOperatingSystem)
                {
                    pohodaRoot = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
                }
                else
                {
                    pohodaRoot = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                }

                return pohodaRoot + @"\VELSARA\Pohoda\Pohoda.exe";
            }
        }

        public static string InputTemporaryFolder => ApplicationDirectoryPath + @"\InputTemp";

        public static string OutputTemporaryFolder => ApplicationDirectoryPath + @"\OutputTemp";

        public static string DefaultUser => "Admin";

        public static string DefaultPassword => "";

        public static string DefaultDokladUser => "";

        public static string DefaultDokladPassword => "";

        /// <summary>
        /// Root of both temporary folders and of SettingsFile: the per-user local application data
        /// folder plus ApplicationDirectory.
        /// </summary>
        public static string ApplicationDirectoryPath => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\" + ApplicationDirectory;

        public string SettingsFile => ApplicationDirectoryPath + @"\ImportSettings.ini";
        #endregion public properties

        #region Run import

        public static void Run(string pohodaUserName, string pohodaPassword, string dbFileName, string pohodaPath, CompletEvent callback)
        {
            // Complet is assigned before Run starts the process, so the Exited handler can see the
            // callback.
            var importProcess = new ImportProcess(pohodaPath)
            {
                Complet = callback
            };
            importProcess.Run(pohodaUserName, pohodaPassword, dbFileName);
        }

        /// <summary>
        /// Spustí POHODU
        /// </summary>
        /// <param name="user">Uživatel</param>
        /// <param name="password">heslo uživatele</param>
        public void Run(string user, string password, string dbFileName)
        {
            // Stored first because CreateRunScript reads it. The output folder is cleared so
            // ReadImportResultAsync judges only this run's responses, and the settings file must
            // exist before the process starts with arguments that point to it.
            this.user = user;
            // Create temporary input folder
            CreateTempFolders(InputTemporaryFolder);
            // Create temporary output folder, or clear the responses of an earlier import
            FolderHelper.ClearOrCreateFolder(OutputTemporaryFolder);
            // Create settings file
            CreateIniFile(dbFileName);
            //Create runScript
            CreateRunScript(pohodaPath);

            // Start returns without waiting for the process; the result arrives later through
            // proc_Exited and Complet. A failure to start is rethrown with the original message
            // appended.
            try
            {
                //Vytvoříme proces
                Process proc = CreateProcess();
                // Seznam parametrů k předání aplikaci
                proc.StartInfo.Arguments = GetProcessArguments(user, password);
                proc.Start();
            }
            catch (Exception exc)
            {
                throw new Exception("Chyba spouštění importu do pohody." + Environment.NewLine + exc.Message);
            }
        }

        private string GetProcessArguments(string user, string password)
        {
            // Example: user Admin and password pw give /XML "Admin" "pw" "<SettingsFile>", which
            // is then passed through ConvertEncoding.
            return ConvertEncoding(string.Format("/XML \"{0}\" \"{1}\" \"{2}\"", user, password, SettingsFile));
        }

        private string ConvertEncoding(string unicodeString)
        {
            // Round-trips the text from UTF-16 through Encoding.Default, the same encoding used to
            // write the ini and script files; characters that encoding can't represent are
            // replaced by its fallback character.
            Encoding ansiEncoding = Encoding.Default;
            Encoding unicodeEncoding = Encoding.Unicode;

            byte[] unicodeBytes = unicodeEncoding.GetBytes(unicodeString);
            byte[] ansiBytes = Encoding.Convert(unicodeEncoding, ansiEncoding, unicodeBytes);

            // The char count is taken first so the array is sized exactly for the decoded bytes.
            char[] ansiChars = new char[ansiEncoding.GetCharCount(ansiBytes, 0, ansiBytes.Length)];
            ansiEncoding.GetChars(ansiBytes, 0, ansiBytes.Length, ansiChars, 0);
            return new string(ansiChars);
        }

        /// <summary>
        /// Starts the executable with no arguments. CreateProcess still wires proc_Exited, so on
        /// exit a subscribed Complet also receives whatever response files are in
        /// OutputTemporaryFolder.
        /// </summary>
        public void Open()
        {
            try
            {
                //Vytvoříme proces
                Process proc = CreateProcess();
                proc.Start();
            }
            catch (Exception exc)
            {
                throw new Exception("Chyba spouštění Pohody." + Environment.NewLine + exc.Message);
            }
        }

        public static string CreateDbFileName(ContactDTO kontakt)
        {
            // Example: IdentificationNumber 123 in year Y gives <folder of
            // DefaultPohodaPath>\Data\123_Y.mdb.
            return string.Format(@"{0}\{1}\{2}_{3}.mdb", Path.GetDirectoryName(DefaultPohodaPath), "Data", kontakt.IdentificationNumber, DateTime.Now.Year);
        }

        public static void UpdateListsFromDb(string dbPath)
        {
            try
            {
                // A missing file is reported before any connection is created.
                if (!File.Exists(dbPath))
                {
                    throw new Exception(string.Format("Databázový soubor '{0}' systému pohoda nebyl nalezen.", dbPath));
                }

                // Otevření spojení s databází;
                con = new OleDbConnection(string.Format(ConnectionString, dbPath));
                con.Open();
                // The loaders run in this order on the one open connection. Each clears its list
                // first, so repeated calls replace the entries rather than append to them.
                LoadAccountingDanovaEvidence();
                LoadClassificationVAT();
                LoadDefaultCurrency();
            }
            catch (Exception ex)
            {
                // The exception is written to the console and rethrown; the finally block still
                // closes the connection.
                Console.WriteLine("Ex: " + ex);
                throw ex;
            }
            finally
            {
                // con can hold a connection from an earlier call; closing an already closed
                // connection does nothing.
                if (con != null)
                {
                    con.Close();
                }
            }
        }

        private static void LoadAccounting()
        {
            OleDbCommand cmd = new OleDbCommand("SELECT * from pPK", con);
            OleDbDataReader rdr = cmd.ExecuteReader();

            ClearAccountingList();

            while (rdr.Read())
            {
                AccountingList.Add(new Accounting()
                {
                    PokladniAgendaId = (int)rdr.GetValue(3),
                    Key = rdr.GetValue(3).ToString(),
                    Name = rdr.GetValue(4).ToString()
                });
            }
        }

        /// <summary>
        /// Reads the sAnalytika rows, using column 3 as the id, column 4 as the key and column 5 as
        /// the name; the (int) cast throws on DBNull or a non-int value.
        /// </summary>
        private static void LoadAccountingDanovaEvidence()
        {
            using OleDbCommand cmd = new OleDbCommand("SELECT * from sAnalytika", con);
            using OleDbDataReader rdr = cmd.ExecuteReader();

            // Reseeds with the placeholder before reading, so the placeholder stays the first
            // entry.
            ClearAccountingList();

            while (rdr.Read())
            {
                AccountingList.Add(new Accounting()
                {
                    PokladniAgendaId = (int)rdr.GetValue(3),
                    Key = rdr.GetValue(4).ToString(),
                    Name = rdr.GetValue(5).ToString()
                });
            }
        }

        private static void LoadClassificationVAT()
        {
            using OleDbCommand cmd = new OleDbCommand("SELECT * from sDPH", con);
            using OleDbDataReader rdr = cmd.ExecuteReader();

            ClearClassificationVATList();

            while (rdr.Read())
            {
                // Key and Name use as string and become null for DBNull, while the bool and int
                // casts throw InvalidCastException on DBNull.
                ClassificationVATList.Add(new ClassificationVAT
                {
                    IsExpense = (bool)rdr.GetValue(3),
                    Key = rdr.GetValue(4) as string,
                    Name = rdr.GetValue(5) as string,
                    TypeId = (int)rdr.GetValue(6),
                    IsActive = (bool)rdr.GetValue(8)
                });
            }
        }

        private static void LoadDefaultCurrency()
        {
            using OleDbCommand cmd = new OleDbCommand("SELECT * from sPlatidla WHERE Vychozi = -1", con);
            using OleDbDataReader rdr = cmd.ExecuteReader();

            // When several rows match, the last one read wins; when none match, the earlier value
            // is kept.
            while (rdr.Read())
            {
                // as string turns DBNull into null, which DefaultCurrencyPohoda then reports as
                // CZK.
                DefaultCurrencyPohoda = rdr.GetValue(2) as string;
            }
        }

        private static void ClearAccountingList()
        {
            accountingList.Clear();
            // The placeholder has an empty Key, so its ToString is just its Name, and it carries
            // the VydaneFaktury id.
            accountingList.Add(new Accounting() { PokladniAgendaId = (int)Accounting.PokladniAgenda.VydaneFaktury, Key = string.Empty, Name = "Nepoužívat" });
        }

        private static void ClearClassificationVATList()
        {
            classificationVatList.Clear();
            classificationVatList.Add(new ClassificationVAT { IsExpense = false, Key = string.Empty, Name = "Nepoužívat", TypeId = -1, IsActive = true });
        }

        #endregion public Methods

        #region private Methods creating files

        private void CreateTempFolders(string folder)
        {
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
        }

        private void CreateIniFile(string dbFileName)
        {
            StringBuilder text = new StringBuilder("[XML]" + Environment.NewLine);
            text.AppendLine(string.Format("input_dir={0}", InputTemporaryFolder));
            text.AppendLine(string.Format("response_dir={0}", OutputTemporaryFolder));
            // Only the file name is written, e.g. a path ending in \Data\123_Y.mdb becomes
            // 123_Y.mdb.
            text.AppendLine(string.Format("database={0}", Path.GetFileName(dbFileName)));
            text.AppendLine("check_duplicity=1");
            text.AppendLine("format_output=0");
            text.AppendLine("XSLT_input=");
            text.AppendLine("XSLT_output=");

            // Passing false overwrites any earlier settings file; Encoding.Default matches the
            // encoding applied to the process arguments.
            using (StreamWriter outfile = new StreamWriter(SettingsFile, false, Encoding.Default))
            {
                outfile.Write(text.ToString());
            }
        }

        /// <summary>
        /// The fileName argument is not used; the script always targets pohodaPath and is written
        /// as run.bat beside the settings file. The password is not written: the script takes it as
        /// its first argument.
        /// </summary>
        private void CreateRunScript(string fileName)
        {
            StringBuilder text = new StringBuilder(string.Empty);
            // "%~1" is batch syntax for the script's first argument with surrounding quotes
            // removed, so this line runs pohodaPath with the same /XML argument layout that Run
            // passes.
            text.AppendLine(string.Format("\"{0}\" {1}", pohodaPath, GetProcessArguments(user, "%~1")));
            using (StreamWriter outfile = new StreamWriter(Path.GetDirectoryName(SettingsFile) + "/run.bat", false, Encoding.Default))
            {
                outfile.Write(text.ToString());
            }
        }

        private Process CreateProcess()
        {
            //Create process
            Process proc = new Process
            {
                //Enable raising events
                EnableRaisingEvents = true
            };

            // EnableRaisingEvents must be true, or Exited is never raised and Complet is never
            // called.
            proc.Exited += new EventHandler(proc_Exited);

            // Get the application path and file name
            proc.StartInfo.FileName = pohodaPath;
            return proc;
        }

        private async void proc_Exited(object sender, EventArgs e)
        {
            // With no subscriber, the response files are never read.
            if (Complet != null)
            {
                await Complet(await ReadImportResultAsync());
            }
        }

        /// <summary>
        /// Judges each response file; its document number comes from its file name.
        /// </summary>
        private static async System.Threading.Tasks.Task<ImportCompletedEventArgs> ReadImportResultAsync()
        {
            var result = new ImportCompletedEventArgs();
            var validator = new OutputFileValidator();
            // Every file in OutputTemporaryFolder is judged; Run clears that folder before
            // starting the process.
            foreach (string file in Directory.GetFiles(OutputTemporaryFolder))
            {
                string documentNumber = FileNameHelper.GetDocumentNumberFromInvoice(Path.GetFileName(file));
                var (validationResult, errorMessages) = await validator.ValidateFileAsync(file);
                if (validationResult)
                {
                    result.ExportedInvoiceDocumentNumbers.Add(documentNumber);
                }
                else
                {
                    // A null error list becomes an empty set, and duplicate messages collapse. A
                    // later file with the same document number replaces the earlier entry.
                    result.ImportErrorMessages[documentNumber] = new HashSet<string>(errorMessages ?? new List<string>());
                }
            }

            // Example: three files with two valid and one invalid give PartialSuccess; all invalid
            // gives Failure; no files, or no invalid ones, give Success.
            result.Status = result.ImportErrorMessages.Count == 0 ? ImportResultStatus.Success
                : result.ExportedInvoiceDocumentNumbers.Count == 0 ? ImportResultStatus.Failure
                : ImportResultStatus.PartialSuccess;
            return result;
        }

        #endregion private Methods creating files
    }

    /// <summary>
    /// Holds one VAT classification row as filled by LoadClassificationVAT; ToString joins Key and
    /// Name the same way as Accounting, e.g. Key 19 and Name X give "19 - X".
    /// </summary>
    public class ClassificationVAT
    {
        public string Key { get; set; }

        public string Name { get; set; }

        public int TypeId { get; set; }

        public bool IsExpense { get; set; }

        public bool IsActive { get; set; }

        public override string ToString()
        {
            StringBuilder str = new StringBuilder(Key);

            if (str.Length > 0)
            {
                str.Append(" - ");
            }

            str.Append(Name);

            return str.ToString();
        }
    }
}
