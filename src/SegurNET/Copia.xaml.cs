/*
 * Packs a company's data files into a zip archive, started either by the user's button click or
 * automatically when the program is launched with command-line arguments. On construction it reads
 * the data folders and current company, lists the companies found in *.gnt files, loads the last
 * backup folder from the registry and reads an optional archive password; a destination argument
 * starts the backup at once. The backup picks files by name patterns for each selected company
 * plus shared file types and the whole list subfolder, and compresses them on a worker thread.
 * Progress goes through fields that a timer copies to the bar, and results go to registry values,
 * a message box or a log file.
 */
using FontAwesome.WPF;
using Ionic.Zip;
using JalviRen;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using System.Runtime.InteropServices;
using TELROLIAFileControL;
using NSGUTIL;
using System.Windows.Forms;

namespace SegurNET
{
    /// <summary>
    /// Lógica de interacción para Copia.xaml
    /// </summary>
    public partial class Copia : Page
    {
        /// <summary>
        /// Written by SaveProgress on the zip worker thread and read by Reloj_Tick on the UI
        /// thread, so the progress bar itself is never touched from the worker.
        /// </summary>
        private int BarTotal { get; set; } = 0;
        private int BarMax { get; set; } = 0;
        private int BarMin { get; set; } = 0;

        /// <summary>
        /// Ticks every 0.2 seconds between Start and Stop in SetHacerCopia, copying BarTotal into
        /// BarraP.
        /// </summary>
        private DispatcherTimer Reloj = new DispatcherTimer();

        private int totfiles = 0;
        private int sumfiles = 0;
        private bool TengoelMaxBar { get; set; } = false;

        /// <summary>
        /// One entry per readable, non-empty *.gnt file; it is the ListEmp items source and holds
        /// the IsSelected flags that SetHacerCopia reads.
        /// </summary>
        private List<ListaEmpresas> lista = new List<ListaEmpresas>();
        /// <summary>
        /// Filled by LeerCommand from command-line arguments; IsAutomatic switches SetHacerCopia to
        /// its unattended path.
        /// </summary>
        private class AutomaticSegur
        {
            public bool IsAutomatic { get; set; } = false;
            public string NumEmpresa { get; set; } = "";
            public string Folderorigen { get; set; } = "";
            public string Folderdestino { get; set; } = "";
            public string NameCopy { get; set; } = "";

            /// <summary>
            /// On a failed automatic run, errorLog is written as the whole text of this file inside
            /// Folderorigen.
            /// </summary>
            public string nameFileLog { get; set; } = "autobackup.log";
            public string errorLog { get; set; } = "Error copia";
        };

        private AutomaticSegur automaticSegur = new AutomaticSegur();

        /// <summary>
        /// Empty means the archive is saved without a password; otherwise newzip.Password is set
        /// from it.
        /// </summary>
        private String Pass = "";
        public Copia()
        {
            InitializeComponent();
            ConfiguracionGeneral();
        }

        /// <summary>
        /// The order matters: the folders and company number must be stored before
        /// GetNombreEmpresas reads GB.Direc and GB.Comun.
        /// </summary>
        private void ConfiguracionGeneral()
        {
            Util util = new Util();
            string direcorigen = "", comun = "", direxor = "", namemult = "";
            util.LocalizaEMpresa(0, ref direcorigen, ref direxor, ref comun, ref namemult);
            GB.Direc = direcorigen; GB.Comun = comun; GB.Direx = direxor; GB.Namem = namemult;
            GetNombreEmpresas();
            // Restores the destination folder saved after the last successful backup.
            clFolder.Text = GBbas.ReadRegistry("Backup", "Settings");
            //usuario de copias
            NSFile file = new NSFile();
            // The file name is built from GB.Comun, so it depends on the LocalizaEMpresa call
            // above.
            file.OpenFile(GB.Direc + "\\c0001" + GB.Comun + ".nsd", GB.Direc);
            file.Filter("");
            // GB.Comun is a two-character text, so for example "03" becomes bookmark 3.
            file.set_BookMark(Convert.ToInt32(GB.Comun));
            string CheckUserCopy = file.get_KField(49);
            // Field 49 equal to "1" after trimming enables the password held in field 50; any
            // other value leaves the archive unprotected.
            if (CheckUserCopy.Trim().Equals("1"))
            {
                Pass = file.get_KField(50).Trim();
            }
            else
            {
                Pass = "";
            }
            file.CloseDB();

            BarraP.Maximum = 100;
            Reloj.Tick += Reloj_Tick;
            Reloj.Interval = TimeSpan.FromSeconds(0.2);

            // With a destination argument the backup runs straight from the constructor, with no
            // click needed.
            if (LeerCommand() == 1)
            {
                SetHacerCopia();
            }
        }

        /// <summary>
        /// Returns 1 and fills automaticSegur only when a non-empty folderdt= value is found;
        /// comun= and folderor= alone return 0.
        /// </summary>
        private int LeerCommand()
        {
            string[] CommandLineArg = Environment.GetCommandLineArgs();
            string empresa = "", folderorigen = "", folderdestino = "";
            foreach (String arg in CommandLineArg)
            {
                // Each argument is lowercased before its prefix is removed, so values come back in
                // lowercase, for example "FolderDT=D:\Copias" yields "d:\copias".
                string checkstr = arg.Trim().ToLower();
                if (checkstr.Contains("comun="))
                {
                    empresa = checkstr.Replace("comun=", "");
                }
                if (checkstr.Contains("folderor="))
                {
                    folderorigen = checkstr.Replace("folderor=", "");
                }
                if (checkstr.Contains("folderdt="))
                {
                    folderdestino = checkstr.Replace("folderdt=", "");
                }

            }

            if (!String.IsNullOrEmpty(folderdestino))
            {
                // DayOfWeek gives the English weekday name, so for comun=03 on a Monday the name
                // is "AutoBackup_Empresa_03_Monday" and repeats for that weekday every week.
                string dayweek = Microsoft.VisualBasic.DateAndTime.Now.DayOfWeek.ToString();
                automaticSegur.IsAutomatic = true;
                automaticSegur.NameCopy = "AutoBackup_Empresa_" + empresa + "_" + dayweek;
                automaticSegur.Folderorigen = folderorigen;
                automaticSegur.Folderdestino = folderdestino;
                automaticSegur.NumEmpresa = empresa;

                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Runs on the UI thread, so it can set BarraP from the value the worker thread last
        /// computed.
        /// </summary>
        private void Reloj_Tick(object sender, EventArgs e)
        {
            BarraP.Value = BarTotal;
        }

        /// <summary>
        /// Directory.Exists returns false for null, empty or missing paths, so each of these is
        /// rejected.
        /// </summary>
        private bool SetTestIsFolderGood(String folder)
        {
            if (Directory.Exists(folder))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Characters 5 and 6 of each *.gnt file name give the company number, for example
        /// "abcde03.gnt" gives "03"; a shorter name throws in Substring and the empty catch skips
        /// that file.
        /// </summary>
        private void GetNombreEmpresas()
        {
            DirectoryInfo dir = new DirectoryInfo(GB.Direc);
            foreach (FileInfo archivo in dir.GetFiles("*.gnt"))
            {
                try
                {
                    Encoding encoding = Encoding.GetEncoding("ISO-8859-1");
                    string str = File.ReadAllText(archivo.FullName, encoding);
                    string comun = archivo.Name.Substring(5, 2);
                    bool seleccionada = false;
                    if (comun.Equals(GB.Comun))
                    {
                        seleccionada = true;
                    }
                    // A file whose text is empty adds no entry; the entry text is the number, a
                    // space, and the file's whole content.
                    if (!String.IsNullOrEmpty(str))
                    {
                        lista.Add(new ListaEmpresas { Name = comun + " " + str, IsSelected = seleccionada });
                    }

                }
                catch
                {
                }

                // Re-assigned on each pass, so after the loop the list shows every entry added.
                ListEmp.ItemsSource = lista;
            }
        }

        /// <summary>
        /// Runs from the button or the constructor; UI work stays on the UI thread and only the zip
        /// building runs inside Task.Run.
        /// </summary>
        private async void SetHacerCopia()
        {
            if (automaticSegur.IsAutomatic)
            {
                clFolder.Text = automaticSegur.Folderdestino;
            }

            if (!SetTestIsFolderGood(clFolder.Text))
            {
                System.Windows.Forms.MessageBox.Show("LA CARPETA DE DESTINO NO ES VÁLIDA", "Atención", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Set to "0" at the start and raised to "100" only after a successful manual run.
            GBbas.SaveRegistry("BackupResult", "0", "Settings");
            int cansel = 0;
            string namefile = "";   //se usa un solo empresa
            string numSel = ""; //se usa como multiempresa
            GB.HayError = false;

            List<string> listEmpSel = new List<string>();
            // numSel is the first two characters of the entry text, the company number placed
            // there by GetNombreEmpresas.
            foreach (ListaEmpresas item in lista)
            {
                if (item.IsSelected)
                {
                    cansel++;
                    namefile = item.Name.Trim();
                    numSel = item.Name.Substring(0, 2);
                    listEmpSel.Add(numSel);
                }
                // With several selections the name becomes "Copia Multiempresa " plus the text of
                // the latest selected entry; with none, namefile stays empty and the manual run
                // does nothing further.
                if (cansel > 1 && item.IsSelected)
                {
                    namefile = "Copia Multiempresa " + item.Name.Trim();
                }
            }


            var ficheros = new string[0];
            var ficheroslist = new string[0];
            string carpetadatos = "";
            String folder = "";

            // Manual runs read GB.Direc and save straight into the chosen folder; automatic runs
            // read the folderor= path and save into a tmp subfolder of the destination.
            if (!automaticSegur.IsAutomatic)
            {
                carpetadatos = GB.Direc + "\\";
                ficheros = Directory.GetFiles(carpetadatos);
                carpetadatos = GB.Direc + "\\list";
                ficheroslist = Directory.GetFiles(carpetadatos);
                folder = clFolder.Text + "\\";
            }
            else
            {
                carpetadatos = automaticSegur.Folderorigen + "\\";
                ficheros = Directory.GetFiles(carpetadatos);
                carpetadatos = automaticSegur.Folderorigen + "\\list";
                ficheroslist = Directory.GetFiles(carpetadatos);
                folder = automaticSegur.Folderdestino + "\\tmp\\";
                Directory.CreateDirectory(folder);
                namefile = automaticSegur.NameCopy;

                try
                {
                    //Comprobamos si los ficheros estan abiertos
                    foreach (String fichero in ficheros)
                    {
                        // Opening each file for read and write with FileShare.None throws
                        // IOException if another process holds it, so a file in use stops the
                        // automatic run before compressing.
                        if (File.Exists(fichero))
                        {
                            using (FileStream fileStream = new FileStream(fichero, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { fileStream.Close(); }

                        }
                    }
                }
                catch (IOException)
                {
                    // Leaves the error text in the source folder's log file and ends the
                    // application without building an archive.
                    File.WriteAllText(automaticSegur.Folderorigen + "\\" + automaticSegur.nameFileLog, automaticSegur.errorLog);
                    System.Windows.Application.Current.Shutdown();
                    return;
                }
            }

            if (namefile.Length > 0)
            {
                if (!automaticSegur.IsAutomatic)
                {
                    DateTime hora = System.DateTime.Now;
                    // The time stamp "dd-MM-yy HH_mm_ss" gives manual archives a new name every
                    // second; automatic names keep their fixed weekday name.
                    namefile = namefile + " " + hora.ToString("dd-MM-yy HH_mm_ss");
                }

                namefile += ".zip";

                spinRueda.Visibility = Visibility.Visible;
                spinRueda.Spin = true;
                BotEjecutarCopia.Visibility = Visibility.Hidden;
                BarraP.Visibility = Visibility.Visible;
                Reloj.Start();
                TengoelMaxBar = false;
                sumfiles = 0;
                lblProceso.Content = "INICIANDO PROCESO DE COPIA DE SEGURIDAD. POR FAVOR, ESPERE...";
                string erroreszip = "";

                // Any exception while building or saving the zip is caught here and turned into
                // the erroreszip text, so the UI steps below always run.
                await Task.Run(() =>
                {
                    try
                    {
                        using (ZipFile newzip = new ZipFile())
                        {
                            // In DotNetZip a ZipFile password applies to entries added after it is
                            // set, so it is set before any AddFile.
                            if (!String.IsNullOrEmpty(Pass))
                            {
                                newzip.Password = Pass;
                            }
                            foreach (string archivo in ficheros)
                            {
                                bool AddFile = false;
                                // Matching is a substring test on the lowercased full path, for
                                // example company "03" takes any path containing "03.nsc",
                                // "03.nsd", "03.nsw" or "total03"; the break keeps a file from
                                // being added twice.
                                foreach (string item in listEmpSel)
                                {
                                    if (!AddFile && GetCoincideFichero(archivo, item + ".nsc"))
                                    {
                                        newzip.AddFile(archivo);
                                        AddFile = true;
                                        break;
                                    }
                                    if (!AddFile && GetCoincideFichero(archivo, item + ".nsd"))
                                    {
                                        newzip.AddFile(archivo);
                                        AddFile = true;
                                        break;
                                    }
                                    if (!AddFile && GetCoincideFichero(archivo, item + ".nsw"))
                                    {
                                        newzip.AddFile(archivo);
                                        AddFile = true;
                                        break;
                                    }
                                    if (!AddFile && GetCoincideFichero(archivo, "total" + item))
                                    {
                                        newzip.AddFile(archivo);
                                        AddFile = true;
                                        break;
                                    }

                                }

                                //ficheros genericos
                                if (!AddFile && GetCoincideFichero(archivo, ".nsa"))
                                {
                                    newzip.AddFile(archivo);
                                    AddFile = true;
                                }
                                // Files that match no company pattern still go in when their path
                                // contains any of these shared extensions or names.
                                if (!AddFile && GetCoincideFichero(archivo, ".con"))
                                {
                                    newzip.AddFile(archivo);
                                    AddFile = true;
                                }
                                if (!AddFile && GetCoincideFichero(archivo, ".ini"))
                                {
                                    newzip.AddFile(archivo);
                                    AddFile = true;
                                }
                                if (!AddFile && GetCoincideFichero(archivo, ".jpg"))
                                {
                                    newzip.AddFile(archivo);
                                    AddFile = true;
                                }
                                if (!AddFile && GetCoincideFichero(archivo, ".bmp"))
                                {
                                    newzip.AddFile(archivo);
                                    AddFile = true;
                                }
                                if (!AddFile && GetCoincideFichero(archivo, ".hed"))
                                {
                                    newzip.AddFile(archivo);
                                    AddFile = true;
                                }
                                if (!AddFile && GetCoincideFichero(archivo, ".pan"))
                                {
                                    newzip.AddFile(archivo);
                                    AddFile = true;
                                }
                                if (!AddFile && GetCoincideFichero(archivo, "list.dat"))
                                {
                                    newzip.AddFile(archivo);
                                    AddFile = true;
                                }
                                if (!AddFile && GetCoincideFichero(archivo, "version"))
                                {
                                    newzip.AddFile(archivo);
                                    AddFile = true;
                                }
                            }

                            // Every file of the list subfolder goes in, whatever the selection.
                            foreach (string archivolist in ficheroslist)
                            {
                                newzip.AddFile(archivolist);
                            }

                            // Hooked just before Save, so progress events come only from writing
                            // the entries.
                            newzip.SaveProgress += this.SaveProgress;
                            newzip.Save(folder + namefile);
                        }
                    }
                    catch (Exception ex)
                    {
                        erroreszip = "Error al comprimir. " + ex.Message;
                        GB.HayError = true;
                    }
                });

                // An empty erroreszip means Task.Run finished without an exception, and the same
                // variable then carries the success text.
                if (string.IsNullOrEmpty(erroreszip))
                {
                    erroreszip = "PROCESO FINALIZADO CON EXITO";
                    GB.HayError = false;
                    // In automatic mode clFolder.Text holds the destination argument, so that path
                    // becomes the saved backup folder.
                    GBbas.SaveRegistry("Backup", clFolder.Text, "Settings");
                }
                else
                {
                    lblProceso.Content = erroreszip;
                }

                Reloj.Stop();
                BarraP.Visibility = Visibility.Hidden;
                BotEjecutarCopia.Visibility = Visibility.Visible;
                spinRueda.Spin = false;
                spinRueda.Visibility = Visibility.Hidden;

                // A manual run shows the result and closes only on success; after an error the
                // page stays open.
                if (!automaticSegur.IsAutomatic)
                {
                    System.Windows.MessageBox.Show(erroreszip, "Nota", MessageBoxButton.OK, MessageBoxImage.Information);
                    if (!GB.HayError)
                    {
                        GBbas.SaveRegistry("BackupResult", "100", "Settings");
                        System.Windows.Application.Current.Shutdown();
                    }
                }


                // An automatic run always ends the application, writing the error log first when
                // compression failed.
                if (automaticSegur.IsAutomatic)
                {
                    if (GB.HayError)
                    {
                        File.WriteAllText(automaticSegur.Folderorigen + "\\" + automaticSegur.nameFileLog, automaticSegur.errorLog);
                    }
                    System.Windows.Application.Current.Shutdown();
                }
            }
        }

        /// <summary>
        /// Only the before-write event of each entry counts, for example the 10th of 40 entries
        /// gives 10 / 40 * 100 = 25; sumfiles is reset to 0 before each run.
        /// </summary>
        private void SaveProgress(object sender, SaveProgressEventArgs e)
        {
            if (e.EventType == ZipProgressEventType.Saving_BeforeWriteEntry)
            {
                BarMin = 0;
                BarMax = e.EntriesTotal;
                totfiles = BarMax;
                sumfiles++;
                Double porcentaje = (Double)sumfiles / BarMax * 100;
                BarTotal = (int)porcentaje;
            }
        }

        void SetFin()
        {

        }

        /// <summary>
        /// The file name is lowercased but the pattern is not, so callers pass lowercase patterns.
        /// </summary>
        private bool GetCoincideFichero(string namefichero, string coincidencia)
        {
            if (namefichero.ToLower().Contains(coincidencia))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Dispatches on the clicked button's lowercased Name, so renaming a button in the XAML
        /// breaks its case here.
        /// </summary>
        private void bot_Click(object sender, RoutedEventArgs e)
        {
            var buton = (System.Windows.Controls.Button)sender;
            switch (buton.Name.ToLower())
            {
                case "botfolder":
                    clFolder.Text = GBbas.SetBuscarCarpeta();
                    break;

                case "botejecutarcopia":
                    SetHacerCopia();
                    break;
            }

        }
    }
}
