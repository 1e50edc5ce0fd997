/*
 * Backs the main window of an importer that reads issued invoices from a REST API and hands them
 * to a desktop accounting program as XML files. The user first connects: Connect authenticates,
 * builds the API client and loads the first agenda. The user then picks the program's executable
 * and its database, and the lists of accountings and VAT classifications are rebuilt from that
 * database. Import checks its prerequisites, fetches the invoices of the selected season and calls
 * FakturaPohoda to write XML for each one into a temporary folder, marking each invoice as
 * exported on the server. It then starts the program, and Process_Complet restores the UI when the
 * program ends. Progress, selections and enable flags are bindable properties, and the Can*
 * properties also drive the CanExecute of their RelayCommands.
 */
namespace Doklad2Pohoda
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Diagnostics;
  using System.IO;
  using System.Linq;
  using System.Threading;
  using System.Threading.Tasks;
  using Auth;
  using BRAVIRA.Doklad;
  using BRAVIRA.Enums;
  using BRAVIRA.Observer;
  using BRAVIRA.RESTApi;
  using BRAVIRA.RESTApi.Authorization;
  using Diagnostics;
  using Doklad.PCL.DAL;
  using Doklad.PCL.DAL.Models;
  using GalaSoft.MvvmLight;
  using GalaSoft.MvvmLight.Command;
  using Ionic.Zip;
  using Microsoft.Win32;
  using Properties;
  using Velsara.Helpers;
  using Velsara.Pohoda;
  using Velsara.Pohoda.XML.Doklad;

  public class ViewModel : ViewModelBase
    {
        #region Private fields

        private string ic;
        /// <summary>
        /// Caption bound to the import button; SetApplicationAfterImport sets it to the localized
        /// Import text at the end of every import path.
        /// </summary>
        private string importButtonText = "Importuj";
        /// <summary>
        /// Counts the invoices whose XML was written and flagged in the current PrepareXml run. It
        /// is the first number of the progress text, and StartImportProcessFromCommandLine launches
        /// the program only when it is above zero.
        /// </summary>
        private int pocetXmlSouboru;
        private ObservableCollection<ClassificationVAT> classificationVatList;
        private ObservableCollection<Accounting> accountingList;
        /// <summary>
        /// Invoices of the selected season, fetched by PrepareInvoicesForImport. It is null before
        /// the first import, and ThereAreInvoicesForImport treats null and empty alike.
        /// </summary>
        private List<IssuedInvoiceDTO> invoiceList;
        private string title = "Import z iDokladu do Pohody";
        /// <summary>
        /// Starts at 100 and is replaced by InvoicesCount once invoices are prepared.
        /// </summary>
        private int progressMaximum = 100;
        private int progressMinimum;
        private bool includeExportedRecords;
        /// <summary>
        /// Stops a second import while one runs. SetUiInfoForImport and ShowPaymentRequired clear
        /// it; SetApplicationAfterImport and Connect set it again.
        /// </summary>
        private bool canStartImport = true;
        /// <summary>
        /// Receives the PasswordBox content at each import and is passed on to ImportProcess.Run.
        /// </summary>
        private string pohodaPassword;
        private string pohodaUserName;
        /// <summary>
        /// Path of the database file. An empty value blocks the import both in
        /// IsPohodaApplicationAndDataFileIsKnown and in CanImportEvaluator.
        /// </summary>
        private string ddtabasePath;
        private string pohodaPath;
        /// <summary>
        /// Agenda used for the import, whose Legislation goes into every XML file;
        /// LoadAgendaInfo_Complete copies it from agendaList.
        /// </summary>
        private AgendaDTO agenda;
        /// <summary>
        /// First agenda returned for the current user, filled by LoadAgendaInfo.
        /// </summary>
        private AgendaDTO agendaList;
        private ClassificationVAT classificationVat;
        /// <summary>
        /// Second VAT classification passed to FakturaPohoda next to the ordinary one, and chosen
        /// from the same active list.
        /// </summary>
        private ClassificationVAT rPDPClassificationVAT;
        private bool progressIsIndeterminate;
        private int progressValue;
        private string progressText = Properties.ViewModelTexts.InitialProgressText;
        private int invoicesCount;
        /// <summary>
        /// Set to true only by LoadAgendaInfo_Complete, so it holds only after the agendas were
        /// loaded; Import refuses to run while it is false.
        /// </summary>
        private bool isConnected;
        /// <summary>
        /// Built lazily by the SeasonList getter.
        /// </summary>
        private List<Model.Season> seasonList;
        private Model.Season selectedSeason;
        /// <summary>
        /// Stays false until PohodaPath gets a non-empty value.
        /// </summary>
        private bool canSelectDbCommand = false;
        private bool canConnectCommand = true;
        private bool canOpenPohodaCommand;

        #endregion

        #region Private commands

        /// <summary>
        /// Backs CanImportCommand, the CanExecute of ImportCommand. CanImportEvaluator recomputes
        /// it, and Connect forces it to true at its end.
        /// </summary>
        private bool canImportCommand;
        private RelayCommand openDataFolderCommand;
        private RelayCommand zipDataFolderCommand;
        /// <summary>
        /// Takes the PasswordBox itself as parameter, so the password is read from the control only
        /// when the command executes.
        /// </summary>
        private RelayCommand<System.Windows.Controls.PasswordBox> importCommand;
        private RelayCommand showAboutCommand;
        private RelayCommand exitCommand;
        private RelayCommand selectPohodaDirectoryCommand;
        private RelayCommand showHelpCommand;
        private RelayCommand selectDbCommand;
        private RelayCommand openPohodaCommand;
        private RelayCommand<object> connectCommand;
        private string dokladUserName;
        /// <summary>
        /// Null until InitializeConnection completes. Every API call on the import path goes
        /// through it, and the IsConnected check in CheckPrerequisitiesForImport keeps those calls
        /// from running before a connect.
        /// </summary>
        private IRestApiAccess restApiAccessClient;
        private string dokladPassword;

        #endregion

        #region Constructors

        /// <summary>
        /// Subscribes to the singleton payment-required observer, whose event runs
        /// ShowPaymentRequired. It then loads the saved settings, whose property setters fill the
        /// lists and command flags.
        /// </summary>
        public ViewModel()
        {
            Login = new Login();
            paymentRequiredObserver = BRAVIRA.Observer.PaymentRequiredObserver.Instance;
            paymentRequiredObserver.ShowPaymentRequired += this.ShowPaymentRequired;
            // Runs last, once Login and the observer are ready; its setters already evaluate the
            // command flags.
            this.LoadSettings();
        }
        #endregion

        #region Commands Implementation

        /// <summary>
        /// Import files xml to Pohoda accounting
        /// </summary> 
        public async void Import(string pohodaPasswordLocal)
        {
            // While an import runs, this returns silently, because canStartImport is false. A bad
            // program or database path, or a missing connection, returns after a message box.
            if (!CheckPrerequisitiesForImport())
                return;

            // RunImport restores the UI itself, at once or when the accounting program ends; a
            // failure on the way is shown and restores it here.
            try
            {
                await RunImport(pohodaPasswordLocal);
            }
            catch (Exception exception)
            {
                this.ShowError(exception.Message, Properties.ViewModelTexts.ThereIsAnError);
                SetApplicationAfterImport();
            }
        }

        public void ShowAbout()
        {
            var about = new AboutBox();
            about.Show();
        }

        public void Exit()
        {
            // Shuts down the whole WPF application, not only this window.
            System.Windows.Application.Current.Shutdown();
        }

        public void ShowHelp()
        {
            // Goes through WbrHtmlTagDisplay_Navigating, which shows any failure to start the
            // shell in a message box.
            this.WbrHtmlTagDisplay_Navigating(new Uri(@"https://www.idoklad.cz/pub/Help/1_propojeni_s_pohodou.html"));
        }

        public void SelectPohodaDirectory()
        {
            // Lets the user pick the accounting program's .exe. The dialog opens in the folder of
            // the current path when that file exists.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            if (File.Exists(this.PohodaPath))
            {
                openFileDialog.InitialDirectory = Path.GetDirectoryName(this.PohodaPath);
            }
            openFileDialog.Filter = "Aplikace Pohoda|*.exe";
            bool? dialogResult = openFileDialog.ShowDialog();
            // Cancelling yields false and leaves PohodaPath unchanged. Assigning the path
            // re-enables the database and open commands through the PohodaPath setter.
            if (dialogResult.HasValue)
            {
                if ((dialogResult.Value) && openFileDialog.CheckFileExists)
                {
                    this.PohodaPath = openFileDialog.FileName;
                    
                }
            }
        }

        public void SelectDb()
        {
            // Picks the .mdb database, starting in the program's folder. Setting DdtabasePath
            // rebuilds the accounting and VAT lists from the file and re-evaluates
            // CanImportCommand.
            OpenFileDialog openFileDialog = new OpenFileDialog();
        
            if (File.Exists(this.PohodaPath))
            {
                openFileDialog.InitialDirectory = Path.GetDirectoryName(this.PohodaPath);
            }
            openFileDialog.Filter = "Databáze Pohoda|*.mdb";
            bool? dialogResult = openFileDialog.ShowDialog();
            if (dialogResult != null)
            {
                if ((dialogResult.Value) && openFileDialog.CheckFileExists)
                {
                    this.DdtabasePath = openFileDialog.FileName;
                    
                }
            }
        }

        public void OpenPohodaApplication()
        {
            // Any exception from Open becomes a message box with a fixed text; the exception
            // itself is not shown.
            ImportProcess importer = new ImportProcess(this.PohodaPath);
            try
            {
                importer.Open();
            }
            catch 
            {
                this.ShowError(ErrorMessages.CantOpenPohodaApplication, Properties.ViewModelTexts.ThereIsAnError);
            }
        }

        /// <summary>
        /// Connect calls Authenticate on it, but whether the login succeeded is read from a thread
        /// data slot, not from this object.
        /// </summary>
        public Login Login { get; set; }
        
        /// <summary>
        /// Runs in this order: authenticate, check the result, build the API client, then load the
        /// agendas. CanConnectCommand is cleared during the connection and set again at the end
        /// whether or not the agenda load succeeded. CanImportCommand is forced to true here, and
        /// Import itself checks IsConnected before it runs.
        /// </summary>
        public async void Connect()
        {
            Login.Authenticate();

            // On failure the connect button stays enabled so the user can try again.
            if (!SuccessfullyLogedIn())
            {
                this.ShowError(ErrorMessages.CantLogin, ViewModelTexts.ThereIsAnError);
                this.CanConnectCommand = true;
                return;
            }
            
            this.ProgressText = ViewModelTexts.ConnectingToiDoklad;
            this.CanConnectCommand = false;
            // The client has to exist before LoadAgendaInfo, which calls it.
            await InitializeConnection();
            this.CanStartImport = true;
            this.ProgressIsIndeterminate = true;
            await this.LoadAgendaInfo();
            this.ProgressIsIndeterminate = false;
            // Also after a failed load, so the user can connect again.
            this.CanConnectCommand = true;
            this.CanImportCommand = true;
        }

        /// <summary>
        /// Takes only the first agenda of the current user and fetches its contact separately. A
        /// null response returns early and leaves IsConnected unchanged, so on the first connect
        /// Import stays blocked. Any exception is shown and swallowed, so Connect continues with
        /// its remaining steps.
        /// </summary>
        public async Task LoadAgendaInfo()
        {
            try
            {
                var dataDTO = await this.restApiAccessClient.GetCurrentUserAgendas();
                if (dataDTO == null)
                {
                    return;
                }

                // When there are no agendas, FirstOrDefault gives null. The getter then creates a
                // fresh empty AgendaDTO, so the check below sees that object rather than null.
                this.AgendaList = dataDTO.Data.FirstOrDefault();

                if (this.AgendaList != null && this.AgendaList.ContactId != 0)
                {
                    // GetAgenaContact takes no argument; its result is attached to the agenda
                    // object.
                    this.AgendaList.Contact = await this.restApiAccessClient.GetAgenaContact();
                }

                this.ProgressText = ViewModelTexts.LoadingAgendaInfo;
                await this.LoadAgendaInfo_Complete();
                return;
            }
            catch (Exception ex)
            {
                this.ShowError(ex.Message, Properties.ViewModelTexts.ThereIsAnError);
             
            }

        }

        /// <summary>
        /// The invoices must be fetched before PrepareXml reads invoiceList. The program is started
        /// only when invoices exist; otherwise the UI is restored at once. If PrepareXml stops on
        /// an error, the files already written are still imported. For example, with five invoices
        /// where the third throws, pocetXmlSouboru is 2 and the program is launched.
        /// </summary>
        private async Task RunImport(string pohodaPasswordLocal)
        {
            this.SetUiInfoForImport(pohodaPasswordLocal);
            await this.PrepareInvoicesForImport();
            await this.PrepareXml();
            if (this.ThereAreInvoicesForImport())
            {
                this.StartImportProcessFromCommandLine();
            }
            else
            {
                this.SetApplicationAfterImport();
            }
        }

        private void SetUiInfoForImport(string pohodaPasswordLocal)
        {
            // Cleared first, so that a second Import call returns at once in
            // CheckPrerequisitiesForImport.
            this.CanStartImport = false;
            this.PohodaPassword = pohodaPasswordLocal;
            this.ProgressText = Properties.ViewModelTexts.CheckingItemsForImport;
            this.ProgressIsIndeterminate = true;
        }

        private bool CheckPrerequisitiesForImport()
        {
            // Checks in order: an import already running, which returns without a message, then
            // the paths, then the connection.
            if (!this.canStartImport)
            {
                return false;
            }

            if (!this.IsPohodaApplicationAndDataFileIsKnown())
            {
                this.ShowError(ErrorMessages.BadPohodaPath, Properties.ViewModelTexts.ThereIsAnError);
                return false;
            }

            if (!this.IsConnected)
            {
                this.ShowError(ErrorMessages.NotConnected, Properties.ViewModelTexts.ThereIsAnError);
                return false;
            }

            return true;
        }

        private bool IsPohodaApplicationAndDataFileIsKnown()
        {
            // PohodaPath must name an existing file, but DdtabasePath only needs to be non-empty
            // here; whether it exists is tested only in UpdatePohodaLists.
            return (File.Exists(this.PohodaPath)) && (!string.IsNullOrEmpty(this.DdtabasePath));
        }

        private void OpenDataFolder()
        {
            // Passes the application folder to ImportProcess and calls Open on it. A missing
            // folder and a failing Open both give the same message.
            if (Directory.Exists(ImportProcess.ApplicationDirectoryPath))
            {
                var pohodaMfc = new ImportProcess(ImportProcess.ApplicationDirectoryPath);
                try
                {
                    pohodaMfc.Open();
                }
                catch
                {
                    this.ShowError(ErrorMessages.CantOpenFolderForImport, Properties.ViewModelTexts.ThereIsAnError);
                }
            }
            else
            {
                this.ShowError(ErrorMessages.CantOpenFolderForImport, Properties.ViewModelTexts.ThereIsAnError);
            }
        }

        private void ZipDataFolder()
        {
            // The success box appears only when PrepareData returns without throwing. A failure is
            // written only to Trace and is not shown to the user.
            try
            {
                DiagnosticDataPacker diagnosticDataPacker = new DiagnosticDataPacker();

                diagnosticDataPacker.PrepareData();
                System.Windows.MessageBox.Show("Zip archiv byl vytvořen na ploše", this.Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }
            catch (Exception exception)
            {
                Trace.WriteLine(exception.Message);
            }
        }

        private async Task InitializeConnection()
        {
            // Every Connect builds a new client, which replaces the earlier one.
            this.restApiAccessClient = await this.InitializeApiAccess();
        }

        private async Task<IRestApiAccess> InitializeApiAccess()
        {
            // The factory gets an authorization-code auth object and returns an initialized
            // client.
            DokladApiAccessFactory dokladApiAccessFactory = new DokladApiAccessFactory(new AuthorizationCodeApiAuth());
            return await dokladApiAccessFactory.GetInitializedRestApiClient();
        }

        /// <summary>
        /// Handler for the observer's event. It stops imports and clears the progress display, and
        /// after the user closes the warning it enables Connect again. A later Connect sets
        /// CanStartImport back to true.
        /// </summary>
        private void ShowPaymentRequired(object sender, EventArgs e)
        {
            this.CanStartImport = false;
            this.ProgressText = string.Empty;
            this.ProgressIsIndeterminate = false;
            System.Windows.MessageBox.Show(Doklad.PCL.Shared.Resources.SharedResources.Warning_PaymentRequired, Doklad.PCL.Shared.Resources.SharedResources.Warning, System.Windows.MessageBoxButton.OK);
            this.CanConnectCommand = true;
        }

        private bool SuccessfullyLogedIn()
        {
            // Thread.GetData reads a thread-local slot, so the flag counts only if it was stored
            // on the calling thread.
            var isLoginSuccessfull = Thread.GetData(Thread.GetNamedDataSlot("IsLoginSuccessfull"));

            // as bool? turns a missing or non-bool value into null, and the check below counts
            // that as a failed login.
            var loginIsSuccessfully = isLoginSuccessfull as bool?;
            if (!loginIsSuccessfully.HasValue)
            {
                return false;
            }

            return loginIsSuccessfully.Value;
        }

        #endregion

        #region Private Methods
        private void ReportProgressChange(int countOfPrepared)
        {
            // With 3 of 10 invoices written, the text reads "Hotovo 3 z 10". ProgressValue is not
            // changed here.
            this.ProgressText = string.Format("Hotovo {0} z {1}", countOfPrepared, InvoicesCount);
        }

        /// <summary>
        /// DdtabasePath is set before UpdatePohodaLists, which selects the first item of each list;
        /// the saved keys below then override those selections. The DdtabasePath setter already
        /// calls UpdatePohodaLists when the value changes, so with a saved database the lists are
        /// loaded twice. A saved key that no item carries falls back to the first item.
        /// </summary>
        private void LoadSettings()
        {
            // nacitaní nastavení programu ze souboru Settings
            this.PohodaPath = string.IsNullOrEmpty(Settings.Default.PohodaPath) ? ImportProcess.DefaultPohodaPath : Settings.Default.PohodaPath;
            // Turns a null saved value into an empty string.
            this.DdtabasePath = string.IsNullOrEmpty(Settings.Default.PohodaDBFileName) ? string.Empty : Settings.Default.PohodaDBFileName;
            this.UpdatePohodaLists();
            this.PohodaUserName = string.IsNullOrEmpty(Settings.Default.PohodaUser) ? ImportProcess.DefaultUser : Settings.Default.PohodaUser;
            // IncludeExportedRecords is persisted as the ExportAgain setting.
            this.IncludeExportedRecords = Settings.Default.ExportAgain;

            if (string.IsNullOrEmpty(Settings.Default.Accounting))
            {
                // With no saved key, the first item of ImportProcess's own list is taken, not the
                // first item of the bound list.
                this.Accounting = ImportProcess.AccountingList.FirstOrDefault(); 
            }
            else
                this.Accounting = AccountingList.SingleOrDefault<Accounting>(a => a.Key == Settings.Default.Accounting) ??
                AccountingList.FirstOrDefault();

            if (string.IsNullOrEmpty(Settings.Default.ClassificationVAT))
            {
                // With no saved key, the first entry of ImportProcess's full list is taken, and
                // that list is not filtered by IsActive.
                this.ClassificationVAT = ImportProcess.ClassificationVATList.FirstOrDefault();
            }
            else
                // read only active ClassificationVAT
                this.ClassificationVAT = ClassificationVATList.SingleOrDefault<ClassificationVAT>(a => a.Key == Settings.Default.ClassificationVAT) ??
                ClassificationVATList.FirstOrDefault();

            // Same steps for the reverse-charge classification. SingleOrDefault throws if two
            // items share the saved key.
            if (string.IsNullOrEmpty(Settings.Default.RPDPClassificationVAT))
            {
                this.RPDPClassificationVAT = ImportProcess.ClassificationVATList.FirstOrDefault();
            }
            else
                // read only active ClassificationVAT
                this.RPDPClassificationVAT = ClassificationVATList.SingleOrDefault<ClassificationVAT>(a => a.Key == Settings.Default.RPDPClassificationVAT) ??
                ClassificationVATList.FirstOrDefault();

        }

        /// <summary>
        /// Saves what LoadSettings reads: the paths, the user, ExportAgain and the keys of the
        /// three selections.
        /// </summary>
        public void SaveSettings()
        {
            Settings.Default.PohodaPath = this.PohodaPath;
            Settings.Default.PohodaDBFileName = this.DdtabasePath;
            Settings.Default.PohodaUser = this.PohodaUserName;
            Settings.Default.ExportAgain = this.IncludeExportedRecords;
            // Requires Accounting, ClassificationVAT and RPDPClassificationVAT to be non-null,
            // since their Key is read directly.
            Settings.Default.Accounting = this.Accounting.Key;
            Settings.Default.ClassificationVAT = this.ClassificationVAT.Key;
            Settings.Default.RPDPClassificationVAT = this.RPDPClassificationVAT.Key;
            // Settings.Default.Save writes the user-scoped settings file.
            Settings.Default.Save();
        }

        private void WbrHtmlTagDisplay_Navigating(Uri uri)
        {
            if (uri != null)
            {
                // UseShellExecute lets the shell open the URL in the default browser; a null Uri
                // does nothing.
                ProcessStartInfo sInfo = new ProcessStartInfo(uri.ToString()) { UseShellExecute = true };
                try
                {
                    Process.Start(sInfo);
                }
                catch (Exception exception)
                {
                    this.ShowError(exception.Message, Properties.ViewModelTexts.ThereIsAnError);
                }
            }
        }

        private void ShowError(string message, string progressTextParameter)
        {
            // Blocks on the message box, then puts the second argument into the progress text;
            // callers pass a status text here, not a caption.
            System.Windows.MessageBox.Show(message, this.Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            this.ProgressText = progressTextParameter;
        }

        /// <summary>
        /// Writes the invoices one by one through a single FakturaPohoda built from the selected
        /// accounting and VAT keys and the country list. An invoice not yet marked as exported is
        /// flagged on the server right after its XML is written. Invoices already exported are
        /// written again without a server call. The first exception of any kind shows a message and
        /// ends the loop, keeping the files already written and the count so far.
        /// </summary>
        private async Task PrepareXml()
        {
          this.ProgressText = Properties.ViewModelTexts.StartingXmlCreation;
          // Reset on every run, so the count reflects only this import.
          this.pocetXmlSouboru = 0;
            if (ThereAreInvoicesForImport())
            {
                // Files of an earlier import are removed, so they are not imported again.
                FolderHelper.ClearOrCreateFolder(ImportProcess.InputTemporaryFolder);
                // The null-conditional gives null countries when the API returns no response
                // object, and FakturaPohoda receives that value as it is.
                var countries = (await this.restApiAccessClient.GetCountries())?.Data;
                FakturaPohoda fakturaPohoda = new FakturaPohoda(this.Accounting.Key, this.ClassificationVAT.Key, this.RPDPClassificationVAT.Key, ImportProcess.DefaultCurrencyPohoda, countries);

                foreach (IssuedInvoiceDTO item in this.invoiceList)
                {
                    try
                    {
                        // Agenda.Legislation comes from the agenda loaded when connecting.
                        fakturaPohoda.CreateXmlFile(item, ImportProcess.InputTemporaryFolder, this.Agenda.Legislation);
                        if (item.Exported != (int)ExportedStateEnum.Exported)
                        {
                            // The local flag is set before the server call, so after a failed
                            // update the object still reads as exported.
                            item.Exported = (int)ExportedStateEnum.Exported;
                            try
                            {
                                await this.restApiAccessClient.UpdateExportedFlag(ExportedStateEnum.Exported, item.Id);
                            }
                            catch (Exception exception)
                            {
                                // The inner message is appended directly after the outer one, with
                                // no separator.
                                var message = exception.Message + (exception.InnerException != null ? exception.InnerException.Message : string.Empty);
                                this.ShowError(message, Properties.ViewModelTexts.ThereIsAnError);
                                return;
                            }
                        }

                        // Counted only after both the file and the flag update succeeded.
                        this.pocetXmlSouboru++;
                        this.ReportProgressChange(pocetXmlSouboru);
                    }
                    catch (Exception generalException)
                    {
                        var message = generalException.Message + (generalException.InnerException != null ? generalException.InnerException.Message : string.Empty);
                        this.ShowError(message, Properties.ViewModelTexts.ThereIsAnError);
                        return;
                    }
                }

            }
            else
            {
                // Here ShowError sets the progress text back to the initial text, not to the error
                // text.
                this.ShowError(ViewModelTexts.ThereAreNoInvoicesForImport, ViewModelTexts.InitialProgressText);
                this.ProgressValue = 0;
                this.ProgressIsIndeterminate = false;
            }
        }

        private bool ThereAreInvoicesForImport()
        {
            return this.invoiceList != null && this.invoiceList.Count > 0;
        }

        private async Task FindInvoicesCount()
        {
            try
            {
                // The date range comes from SelectedSeason, which is set by its setter or by the
                // first read of SeasonList. On failure the message is shown and InvoicesCount
                // keeps its previous value, which then feeds the progress text and
                // ProgressMaximum.
                this.InvoicesCount = await this.restApiAccessClient.GetInvoicesCountInSeason(this.SelectedSeason.StartDate, this.SelectedSeason.EndDate);
            }
            catch (Exception exception)
            {
                this.ShowError(exception.Message, Properties.ViewModelTexts.ThereIsAnError);
            }
        }

        /// <summary>
        /// Copies the loaded agenda into Agenda and sets IsConnected; both setters rerun
        /// CanImportEvaluator. The progress text ends as AvailableAgendasCountForImport. Connect
        /// clears the indeterminate state again right after this returns.
        /// </summary>
        private async Task LoadAgendaInfo_Complete()
        {
            this.CanConnectCommand = true;
            this.ProgressIsIndeterminate = false;
            this.Agenda = this.AgendaList;

            this.ProgressIsIndeterminate = true;
            this.ProgressText = ViewModelTexts.LoadingAgendaInfo;
            this.IsConnected = true;
            this.ProgressText = string.Format(ViewModelTexts.AvailableAgendasCountForImport);
        }

        private void StartImportProcessFromCommandLine()
        {
            if (this.pocetXmlSouboru > 0)
            {
                this.ProgressIsIndeterminate = true;
                this.ProgressText = ViewModelTexts.StartingPohodaImport;

                // Passes the credentials, the database and executable paths, and Process_Complet
                // as the callback for when the program ends. The UI stays in import state until
                // that callback runs.
                ImportProcess.Run(this.PohodaUserName, this.PohodaPassword, this.DdtabasePath, this.PohodaPath, this.Process_Complet);
            }
            else
            {
                // Reached when the first invoice already failed; the UI is restored at once with
                // its own text.
                this.ProgressText = ErrorMessages.NoXmlFilesForImport;
                this.SetApplicationAfterImport();
            }
        }

        private async Task PrepareInvoicesForImport()
        {
            // The count and the list both use the start and end dates of the selected season.
            // Exceptions from either fetch reach the catch in Import.
            await this.FindInvoicesCount();
            this.ProgressText = string.Format(ViewModelTexts.AvailableItemsForImport, this.InvoicesCount);
            this.invoiceList = await this.restApiAccessClient.GetAllInvoicesExpanded(this.SelectedSeason.StartDate, this.SelectedSeason.EndDate);
            this.ProgressIsIndeterminate = false;
            this.ProgressMinimum = 0;
            this.ProgressValue = 0;
            // The bar becomes determinate over 0 to InvoicesCount, for example 0 to 12 for twelve
            // invoices. PrepareXml reports progress only through the text, not through
            // ProgressValue.
            this.ProgressMaximum = this.InvoicesCount;
        }

        /// <summary>
        /// Runs when the accounting program ends. The documents it refused are listed in the log
        /// window, on the UI thread.
        /// </summary>
        private Task Process_Complet(ImportCompletedEventArgs eventArgs)
        {
          // ImportErrorMessages maps a document number to its messages, and each entry becomes one
          // LogInfo. Only the window creation goes through the dispatcher; the property changes
          // below are not wrapped in it.
          if (eventArgs.ImportErrorMessages.Any())
          {
              var logs = eventArgs.ImportErrorMessages.Select(error => new LogInfo { DocumentNumber = error.Key, Messages = error.Value.ToList() }).ToList();
              System.Windows.Application.Current.Dispatcher.Invoke(() => new LogsWindow(logs) { Owner = System.Windows.Application.Current.MainWindow }.Show());
          }

          ProgressText = Doklad2Pohoda.Properties.ViewModelTexts.ImportFinished;
          this.SetApplicationAfterImport();
          // Returns a completed task, since all the work here is synchronous.
          return Task.CompletedTask;
        }
    
        /// <summary>
        /// The common end of every import path, success or failure. It leaves ProgressText alone,
        /// so each path sets its own final text.
        /// </summary>
        private void SetApplicationAfterImport()
        {
            this.ImportButtonText = ViewModelTexts.Import;
            this.ProgressValue = 0;
            this.ProgressIsIndeterminate = false;
            this.CanStartImport = true;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Selected accounting; its Key goes into FakturaPohoda and into the saved settings.
        /// </summary>
        public Accounting Accounting
        {
            get { return this.accounting; }
            set
            {
                if (this.accounting != value)
                {
                    this.accounting = value;
                    this.RaisePropertyChanged("Accounting");
                }
            }
        }

        /// <summary>
        /// Reverse-charge VAT classification, chosen from the same active list as
        /// ClassificationVAT.
        /// </summary>
        public ClassificationVAT RPDPClassificationVAT
        {
            get { return this.rPDPClassificationVAT; }
            set
            {
                if (this.rPDPClassificationVAT != value)
                {
                    this.rPDPClassificationVAT = value;
                    this.RaisePropertyChanged("RPDPClassificationVAT");
                }
            }
        }

        public ClassificationVAT ClassificationVAT
        {
            get { return this.classificationVat; }
            set
            {
                if (this.classificationVat != value)
                {
                    this.classificationVat = value;
                    this.RaisePropertyChanged("ClassificationVAT");
                }
            }
        }

        /// <summary>
        /// Built on first read by Model.Season.FillSeasonsList. That first read also selects the
        /// item at index 1, so the fill must yield at least two seasons. The setter raises a change
        /// notification but selects no season.
        /// </summary>
        public List<Model.Season> SeasonList
        {
            get
            {
                if (this.seasonList == null)
                {
                    this.seasonList = new List<Model.Season>();
                    Model.Season.FillSeasonsList(this.seasonList);
                    this.SelectedSeason = this.SeasonList[1];
                }

                return this.seasonList;
            }

            set
            {
                if (this.seasonList != value)
                {
                    this.seasonList = value;
                    this.RaisePropertyChanged("SeasonList");
                }
            }
        }

        /// <summary>
        /// Its start and end dates bound both the count and the invoice fetch.
        /// </summary>
        public Model.Season SelectedSeason
        {
            get { return this.selectedSeason; }
            set
            {
                if (this.selectedSeason != value)
                {
                    this.selectedSeason = value;
                    this.RaisePropertyChanged("SelectedSeason");
                }
            }
        }

        #endregion

        #region Public Commands
        
        /// <summary>
        /// Each command is created on its first read and then reused, so the view always binds the
        /// same instance.
        /// </summary>
        public RelayCommand OpenDataFolderCommand
        {
            get
            {
                return this.openDataFolderCommand
                    ?? (this.openDataFolderCommand = new RelayCommand(
                        () =>
                        {
                            this.OpenDataFolder();
                        }));
            }
        }

        public RelayCommand ZipDataFolderCommand
        {
            get
            {
                return this.zipDataFolderCommand
                    ?? (this.zipDataFolderCommand = new RelayCommand(
                        () =>
                        {
                            this.ZipDataFolder();
                        }));
            }
        }

        /// <summary>
        /// Called from the setters of DdtabasePath, PohodaPath, Agenda and IsConnected. It checks
        /// only that the paths are non-empty, not that the files exist. For example, with
        /// IsConnected true, an agenda and both paths set it gives true, and clearing DdtabasePath
        /// makes it false.
        /// </summary>
        private void CanImportEvaluator()
        {
            this.CanImportCommand = this.IsConnected && this.Agenda != null && !string.IsNullOrEmpty(this.PohodaPath) && !string.IsNullOrEmpty(this.DdtabasePath);
        }

        /// <summary>
        /// The setter always notifies the command, even when the value is unchanged, but raises no
        /// PropertyChanged; the view learns of it only through CanExecuteChanged.
        /// </summary>
        public bool CanImportCommand
        {
            get
            {
                return this.canImportCommand;
            }

            set
            {
                this.canImportCommand = value;

                if (this.ImportCommand != null)
                {
                    this.ImportCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Set from the PohodaPath setter, and true for any non-empty path.
        /// </summary>
        public bool CanSelectDbCommand
        {
            get
            {
                return this.canSelectDbCommand;
            }

            set
            {
                if (this.canSelectDbCommand != value)
                {
                    this.canSelectDbCommand = value;
                    this.RaisePropertyChanged("CanSelectDbCommand");
                    if (this.SelectDbCommand != null)
                        this.SelectDbCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Cleared while Connect runs, so a second connect cannot start, and set again at its end
        /// or on a failed login.
        /// </summary>
        public bool CanConnectCommand
        {
            get
            {
                return this.canConnectCommand;
            }

            set
            {
                if (this.canConnectCommand != value)
                {
                    this.canConnectCommand = value;
                    this.RaisePropertyChanged("CanConnectCommand");
                    if (this.ConnectCommand != null)
                        this.ConnectCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Like CanImportCommand, it only raises CanExecuteChanged; it follows whether PohodaPath
        /// is non-empty.
        /// </summary>
        public bool CanOpenPohodaCommand
        {
            get
            {
                return this.canOpenPohodaCommand;
            }

            set
            {
                this.canOpenPohodaCommand = value;

                if (this.OpenPohodaCommand != null)
                {
                    this.OpenPohodaCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Needs a non-null PasswordBox parameter, since element.Password is read when the command
        /// executes.
        /// </summary>
        public RelayCommand<System.Windows.Controls.PasswordBox> ImportCommand
        {
            get
            {
                return this.importCommand
                    ?? (this.importCommand = new RelayCommand<System.Windows.Controls.PasswordBox>(
                                          (System.Windows.Controls.PasswordBox element) =>
                                          {
                                              // Import is async void, so Execute returns before
                                              // the import finishes.
                                              this.Import(element.Password);
                                          },
                                          (System.Windows.Controls.PasswordBox element) => { return this.CanImportCommand; }));
            }
        }

        public RelayCommand ExitCommand
        {
            get
            {
                return this.exitCommand
                    ?? (this.exitCommand = new RelayCommand(
                        () =>
                        {
                            this.Exit();
                        }));
            }
        }

        public RelayCommand ShowAboutCommand
        {
            get
            {
                return this.showAboutCommand
                    ?? (this.showAboutCommand = new RelayCommand(
                        () =>
                        {
                            this.ShowAbout();
                        }));
            }
        }

        /// <summary>
        /// Enabled only once PohodaPath is non-empty.
        /// </summary>
        public RelayCommand SelectDbCommand
        {
            get
            {
                return this.selectDbCommand
                    ?? (this.selectDbCommand = new RelayCommand(
                        () =>
                        {
                            this.SelectDb();
                        },
                        () =>
                        {
                            return this.CanSelectDbCommand;
                        })
                    );
            }
        }

        public RelayCommand SelectPohodaDirectoryCommand
        {
            get
            {
                return this.selectPohodaDirectoryCommand
                    ?? (this.selectPohodaDirectoryCommand = new RelayCommand(
                        () =>
                        {
                            this.SelectPohodaDirectory();
                        }));
            }
        }

        public RelayCommand ShowHelpCommand
        {
            get
            {
                return this.showHelpCommand
                    ?? (this.showHelpCommand = new RelayCommand(
                        () =>
                        {
                            this.ShowHelp();
                        }));
            }
        }


        /// <summary>
        /// Enabled under the same condition as SelectDbCommand.
        /// </summary>
        public RelayCommand OpenPohodaCommand
        {
            get
            {
                return this.openPohodaCommand
                    ?? (this.openPohodaCommand = new RelayCommand(
                        () =>
                        {
                            this.OpenPohodaApplication();
                        },
                                              () =>
                        {
                            return this.CanOpenPohodaCommand;
                        }));
            }
        }

        /// <summary>
        /// The parameter is ignored.
        /// </summary>
        public RelayCommand<object> ConnectCommand
        {
            get
            {
                return this.connectCommand
                    ?? (this.connectCommand = new RelayCommand<object>(
                                          (object parameter) =>
                                          {
                                              this.Connect();
                                          },
                                          (object parameter) => { return this.CanConnectCommand; }));
            }
        }

        #endregion

        #region Public Fields

        public string IC
        {
            get { return this.ic; }
            set
            {
                if (this.ic != value)
                {
                    this.ic = value;
                    this.RaisePropertyChanged("IC");
                }
            }
        }

        public string ImportButtonText
        {
            get { return this.importButtonText; }
            set
            {
                if (this.importButtonText != value)
                {
                    this.importButtonText = value;
                    this.RaisePropertyChanged("ImportButtonText");
                }
            }
        }

        /// <summary>
        /// Created lazily. Every Clear and Add on the collection raises PropertyChanged for the
        /// list, so UpdatePohodaLists raises one notification per item. A collection assigned
        /// through the setter gets no such handler.
        /// </summary>
        public ObservableCollection<ClassificationVAT> ClassificationVATList
        {
            get
            {
                if (this.classificationVatList == null)
                {
                    this.classificationVatList = new ObservableCollection<ClassificationVAT>();
                    this.classificationVatList.CollectionChanged += (s, e) =>
                        {
                            this.RaisePropertyChanged("ClassificationVATList");
                        };
                }

                return this.classificationVatList;
            }

            set
            {
                this.classificationVatList = value;
                this.RaisePropertyChanged("ClassificationVATList");
            }
        }

        /// <summary>
        /// Same lazy creation and per-change notification as ClassificationVATList.
        /// </summary>
        public ObservableCollection<Accounting> AccountingList
        {
            get
            {
                if (this.accountingList == null)
                {
                    this.accountingList = new ObservableCollection<Accounting>();

                    // Observable kolekce upozorňuje na změny v seznamu a aktualizuje binding elementu GUI
                    accountingList.CollectionChanged += (s, e) =>
                    {
                        this.RaisePropertyChanged("AccountingList");
                    };
                                        
                }
                return accountingList;
            }
            set
            {
                accountingList = value;
                this.RaisePropertyChanged("AccountingList");
            }
        }

        public string Title
        {
            get { return this.title; }
            set
            {
                if (this.title != value)
                {
                    this.title = value;
                    this.RaisePropertyChanged("Title");
                }
            }
        }

        public int ProgressMaximum
        {
            get { return this.progressMaximum; }
            set
            {
                if (this.progressMaximum != value)
                {
                    this.progressMaximum = value;
                    this.RaisePropertyChanged("ProgressMaximum");
                }
            }
        }

        public int ProgressMinimum
        {
            get { return this.progressMinimum; }
            set
            {
                if (this.progressMinimum != value)
                {
                    this.progressMinimum = value;
                    this.RaisePropertyChanged("ProgressMinimum");
                }
            }
        }

        public bool IncludeExportedRecords
        {
            get { return this.includeExportedRecords; }
            set
            {
                if (this.includeExportedRecords != value)
                {
                    this.includeExportedRecords = value;
                    this.RaisePropertyChanged("IncludeExportedRecords");
                }
            }
        }

        public bool CanStartImport
        {
            get { return this.canStartImport; }
            set
            {
                if (this.canStartImport != value)
                {
                    this.canStartImport = value;
                    this.RaisePropertyChanged("CanStartImport");
                }
            }
        }

        /// <summary>
        /// Not saved in the settings; it changes at each import.
        /// </summary>
        public string PohodaPassword
        {
            get { return this.pohodaPassword; }
            set
            {
                if (this.pohodaPassword != value)
                {
                    this.pohodaPassword = value;
                    this.RaisePropertyChanged("PohodaPassword");
                }
            }
        }

        /// <summary>
        /// Saved in the settings and defaults to ImportProcess.DefaultUser.
        /// </summary>
        public string PohodaUserName
        {
            get { return this.pohodaUserName; }
            set
            {
                if (this.pohodaUserName != value)
                {
                    this.pohodaUserName = value;
                    this.RaisePropertyChanged("PohodaUserName");
                }
            }
        }

        /// <summary>
        /// Changing it rebuilds both lists from the new database and resets the three selections to
        /// their first items, so earlier choices are lost.
        /// </summary>
        public string DdtabasePath
        {
            get { return this.ddtabasePath; }
            set
            {
                if (this.ddtabasePath != value)
                {
                    this.ddtabasePath = value;
                    this.RaisePropertyChanged("DdtabasePath");
                    this.CanImportEvaluator();
                    this.UpdatePohodaLists();
                }
            }
        }

        /// <summary>
        /// Aktualizuje nabídky pro Pokladny a daňové klasifikace pro konkrétní databazi
        /// </summary>
        private void UpdatePohodaLists()
        {

            //pokud je zadana databaze, pak se updatuji nabidky relevantní DB
            if (File.Exists(this.DdtabasePath))
            {
                // A missing file skips the reload. A failed reload is shown, and the lists are
                // still rebuilt from the current content of ImportProcess.
                try
                {
                    ImportProcess.UpdateListsFromDb(this.DdtabasePath);
                }
                catch (Exception exception)
                {
                    this.ShowError(exception.Message, Properties.ViewModelTexts.ThereIsAnError);
                }
            }

            // Pokladny
            this.AccountingList.Clear();
            // Every accounting from ImportProcess is offered, and the first one is then selected.
            foreach (var item in ImportProcess.AccountingList)
                this.AccountingList.Add(item);
            //vybere prvni polozku v nabidce
            this.Accounting = AccountingList.FirstOrDefault<Accounting>();

            // Daně
            this.ClassificationVATList.Clear();
            // Only active classifications are offered. Both VAT selections start at the first of
            // them, or at null when none is active.
            foreach (var item in ImportProcess.ClassificationVATList.Where<ClassificationVAT>(p => p.IsActive == true))
                this.ClassificationVATList.Add(item);
            //vybere prvni polozku v nabidce
            this.ClassificationVAT = ClassificationVATList.FirstOrDefault<ClassificationVAT>();
            this.RPDPClassificationVAT = ClassificationVATList.FirstOrDefault<ClassificationVAT>();

        }

        /// <summary>
        /// Needs a non-null value, since its Length is read. Both command flags follow whether the
        /// path is non-empty, not whether the file exists.
        /// </summary>
        public string PohodaPath
        {
            get { return this.pohodaPath; }
            set
            {
                if (this.pohodaPath != value)
                {
                    this.pohodaPath = value;
                    this.CanSelectDbCommand = (value.Length > 0);
                    this.CanOpenPohodaCommand = (value.Length > 0);
                    this.RaisePropertyChanged("PohodaPath");
                    this.CanImportEvaluator();
                }
            }
        }

        /// <summary>
        /// Setting it reruns CanImportEvaluator, so an agenda is required before the import is
        /// enabled.
        /// </summary>
        public AgendaDTO Agenda
        {
            get { return this.agenda; }
            set
            {
                if (this.agenda != value)
                {
                    this.agenda = value;
                    this.RaisePropertyChanged("Agenda");
                    this.CanImportEvaluator();
                }
            }
        }

        /// <summary>
        /// Never returns null: after null is assigned, the next read creates an empty AgendaDTO
        /// whose PropertyChanged is forwarded as AgendaList. An AgendaDTO assigned through the
        /// setter gets no such forwarding.
        /// </summary>
        public AgendaDTO AgendaList
        {
            get
            {
                if (this.agendaList == null)
                {
                    this.agendaList = new AgendaDTO();
                    this.agendaList.PropertyChanged += (s, e) =>
                        {
                            this.RaisePropertyChanged("AgendaList");
                        };
                }

                return this.agendaList;
            }

            set
            {
                this.agendaList = value;
                this.RaisePropertyChanged("AgendaList");
            }
        }

        public bool ProgressIsIndeterminate
        {
            get
            {
                return this.progressIsIndeterminate;
            }

            set
            {
                if (this.progressIsIndeterminate != value)
                {
                    this.progressIsIndeterminate = value;
                    this.RaisePropertyChanged("ProgressIsIndeterminate");
                }
            }
        }

        public int ProgressValue
        {
            get
            {
                return this.progressValue;
            }

            set
            {
                if (this.progressValue != value)
                {
                    this.progressValue = value;
                    this.RaisePropertyChanged("ProgressValue");
                }
            }
        }

        public string ProgressText
        {
            get
            {
                return this.progressText;
            }

            set
            {
                if (this.progressText != value)
                {
                    this.progressText = value;
                    this.RaisePropertyChanged("ProgressText");
                }
            }
        }

        /// <summary>
        /// Count reported by the server for the season. It sets ProgressMaximum and the second
        /// number of the progress text, whatever number of invoices GetAllInvoicesExpanded actually
        /// returns.
        /// </summary>
        public int InvoicesCount
        {
            get
            {
                return this.invoicesCount;
            }

            set
            {
                if (this.invoicesCount != value)
                {
                    this.invoicesCount = value;
                    this.RaisePropertyChanged("InvoicesCount");
                }
            }
        }

        /// <summary>
        /// Nothing in this class sets it back to false, so after a first successful connect it
        /// stays true through later connects.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return this.isConnected;
            }

            set
            {
                if (this.isConnected != value)
                {
                    this.isConnected = value;
                    this.RaisePropertyChanged("IsConnected");
                    this.CanImportEvaluator();
                }
            }
        }
        #endregion

        /// <summary>
        /// Holds the singleton instance the constructor subscribes to.
        /// </summary>
        private PaymentRequiredObserver paymentRequiredObserver;
        /// <summary>
        /// Backing field of Accounting.
        /// </summary>
        private Accounting accounting;
    }
}
