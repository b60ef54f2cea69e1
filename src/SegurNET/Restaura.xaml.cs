/*
 * Restore page: once the user confirms the risks and picks a zip, it extracts the backup into the
 * company data folder held in GB.Direc. Entries under a list folder go to its List subfolder.
 * Extraction runs on a worker task in two passes over the archive: the first checks that no
 * destination file is held open, the second writes the files. The worker only writes BarTotal, and
 * a DispatcherTimer copies it into the progress bar on the UI thread. When no file was locked, the
 * page reports the outcome, records 100 as BackupResult and shuts the application down.
 */
using JalviRen;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Ionic.Zip;

namespace SegurNET
{
    public partial class Restaura : Page
    {
        public Restaura()
        {
            InitializeComponent();
            ConfiguracionGeneral();
        }

        private void ConfiguracionGeneral()
        {
            // SetRestaurarCopia starts and stops the timer. Every 0.2 s it shows BarTotal, which
            // holds a percentage, hence Maximum 100.
            Reloj.Tick += Reloj_Tick;
            Reloj.Interval = TimeSpan.FromSeconds(0.2);
            BarraP.Maximum = 100;
        }

        private void Reloj_Tick(object sender, EventArgs e)
        {
            BarraP.Value = BarTotal;
        }

        /// <summary>
        /// async void, started from the Restaurar button. The checks below run on the UI thread
        /// before any work starts. HayError is cleared so that a previous locked-file run does not
        /// stop this one.
        /// </summary>
        private async void SetRestaurarCopia()
        {
            JalviRen.GB.HayError = false;
            if (ChConfirmarRest.IsChecked == false)
            {
                System.Windows.Forms.MessageBox.Show("NO PUEDO RESTAURAR SI NO ADMITE QUE CONOCE LOS RIESGOS", "Atención", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return;
            }
            string namefile = clFolder.Text;
            if (!System.IO.File.Exists(namefile))
            {
                System.Windows.Forms.MessageBox.Show("No existe el fichero a recuperar. Escoja el fichero apropiado", "Atención", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return;
            }
            string carpetadatos = JalviRen.GB.Direc;
            string FolderList = carpetadatos + @"\List";
            // The List folder must exist before extraction, since FileStream does not create
            // folders.
            if (!System.IO.Directory.Exists(FolderList))
            {
                System.IO.Directory.CreateDirectory(FolderList);
            }


            if (namefile.Length > 0)
            {
                spinRueda.Visibility = Visibility.Visible;
                spinRueda.Spin = true;
                PanelAviso.Opacity = 0.4;
                BotRestaurar.Visibility = Visibility.Hidden;
                BarraP.Visibility = Visibility.Visible;
                Reloj.Start();
                TengoelMaxBar = false;
                lblProceso.Content = "COMENZANDO RESTAURACIÓN DE DATOS. POR FAVOR, ESPERE...";


                string erroreszip = "";
                int cantfiles = 0;
                int filestozip = 0;
                string pass = "";
                // The password is read here because controls cannot be touched from the worker
                // task; an empty one means no password is set on the zip object.
                if (ChClave.IsChecked == true)
                {
                    pass = clPass.Password;
                }

                await Task.Run(() =>
                {
                    try
                    {
                        // Pass 0 counts entries and probes targets, and pass 1 extracts. HayError
                        // set in pass 0 ends the loop, so nothing is overwritten. The archive is
                        // reopened for each pass.
                        for (int i = 0; i < 2 && !GB.HayError; i++)
                        {
                            using (ZipFile zip = ZipFile.Read(namefile))
                            {
                                if (!string.IsNullOrEmpty(pass))
                                {
                                    zip.Password = pass;
                                }
                                foreach (ZipEntry entry in zip)
                                {
                                    // Folder entries have no file of their own to write.
                                    if (entry.IsDirectory)
                                    {
                                        continue;
                                    }
                                    string nombrecomp = entry.FileName.ToLower();
                                    string namefile2 = entry.FileName;
                                    string folderdestino = carpetadatos;
                                    // Entries whose lowercase path contains "/list/" go to the
                                    // List folder, and all others to the data folder. Only the
                                    // file name is kept, so "emp/list/a.nsd" becomes List\a.nsd
                                    // and "emp/b.nsd" becomes b.nsd in the data folder. A
                                    // top-level "list/..." entry has no slash before it, so it
                                    // goes to the data folder.
                                    int poslash = nombrecomp.LastIndexOf("/list/");
                                    if (poslash > -1)
                                    {
                                        folderdestino = FolderList;
                                    }
                                    poslash = nombrecomp.LastIndexOf("/");
                                    if (poslash > -1)
                                    {
                                        namefile2 = namefile2.Substring(poslash + 1);
                                    }
                                    namefile2 = Path.GetFileName(namefile2);
                                    if (i == 0)
                                    {
                                        cantfiles++;
                                        //comprobación del fichero
                                        try
                                        {
                                            // Opening an existing target with FileShare.None
                                            // throws IOException while another process has it
                                            // open, which marks the restore as impossible.
                                            if (File.Exists(folderdestino + @"\" + namefile2))
                                            {
                                                using (FileStream fs = new FileStream(folderdestino + @"\" + namefile2,
                                                             FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                                                {

                                                    fs.Close();
                                                }
                                            }
                                        }
                                        catch (IOException)
                                        {
                                            MessageBox.Show("No se puede restaurar porque hay ficheros abiertos. " + namefile2,
                                                            "Nota", MessageBoxButton.OK, MessageBoxImage.Error);
                                            GB.HayError = true;
                                            // Leaves the entry loop; the outer loop condition then
                                            // skips the extraction pass.
                                            break;
                                        }
                                    }

                                    if (i == 1)
                                    {
                                        filestozip++;
                                        // Percentage of entries written, against the count from
                                        // pass 0: the third of four entries gives 75.
                                        double porcentaje = (double)filestozip / cantfiles * 100;
                                        BarTotal = (int)porcentaje;

                                        // The entry is extracted into memory first, so a wrong
                                        // password or a damaged entry leaves the existing file
                                        // as it was; FileMode.Create then replaces it.
                                        using (MemoryStream datos = new MemoryStream())
                                        {
                                            entry.Extract(datos);
                                            using (System.IO.FileStream zipt =
                                                new System.IO.FileStream(folderdestino + @"\" + namefile2,
                                                                         System.IO.FileMode.Create))
                                            {
                                                datos.WriteTo(zipt);
                                            }
                                        }
                                    }
                                    if (GB.HayError)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure, such as a wrong password or a damaged archive, ends both
                        // passes, and its message is kept for the report.
                        erroreszip = "Error al Restaurar. " + ex.Message;
                    }
                });


                if (string.IsNullOrEmpty(erroreszip))
                {
                    erroreszip = "PROCESO FINALIZADO CON EXITO";
                }

                // Back on the UI thread after await, so the controls can be reset; a locked-file
                // run stops here with the page ready for another attempt.
                BarraP.Visibility = Visibility.Hidden;
                BotRestaurar.Visibility = Visibility.Visible;
                Reloj.Stop();
                PanelAviso.Opacity = 1;
                spinRueda.Spin = false;
                spinRueda.Visibility = Visibility.Hidden;
                if (!GB.HayError)
                {
                    // erroreszip holds either the success text or the caught exception's message.
                    // BackupResult 100 is then the value MainWindow's exit handling keeps when
                    // Shutdown closes the window.
                    MessageBox.Show(erroreszip, "Nota", MessageBoxButton.OK, MessageBoxImage.Information);
                    JalviRen.GBbas.SaveRegistry("BackupResult", "100");
                    Application.Current.Shutdown();
                }
            }
        }

        private DispatcherTimer Reloj = new DispatcherTimer();
        private int BarTotal { get; set; } = 0;
        private int BarMax { get; set; } = 0;
        private int BarMin { get; set; } = 0;
        private bool TengoelMaxBar { get; set; } = false;

        private void ExtractProgress(object sender, ExtractProgressEventArgs e)
        {
            if (e.EventType == ZipProgressEventType.Extracting_BeforeExtractEntry)
            {
                BarMax = Convert.ToInt32(e.CurrentEntry.CompressedSize);
            }
            else if (e.EventType == ZipProgressEventType.Extracting_EntryBytesWritten)
            {
                BarMin = 0;
                BarTotal += Convert.ToInt32(e.BytesTransferred);
            }
        }

        /// <summary>
        /// Shared by the folder and Restaurar buttons, told apart by their lowercased x:Name; a
        /// cancelled file dialog empties the path box.
        /// </summary>
        private void bot_Click(object sender, RoutedEventArgs e)
        {
            Button lc = (Button)sender;
            switch (lc.Name.ToLower())
            {
                case "botfolder":
                    clFolder.Text = JalviRen.GBbas.SetBuscarFicheros("Ficheros Copia(*.zip)|*.zip");
                    break;
                case "botrestaurar":
                    SetRestaurarCopia();
                    break;
            }
        }

        private void ChClave_Checked(object sender, RoutedEventArgs e)
        {
            if (ChClave.IsChecked == true)
            {
                clPass.Visibility = Visibility.Visible;
            }
            else
            {
                clPass.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Collapsing the password panel also unticks the option and clears the password, so a
        /// hidden password is never sent to the zip.
        /// </summary>
        private void botMas_Click(object sender, RoutedEventArgs e)
        {
            if (stackClave.Visibility == Visibility.Visible)
            {
                stackClave.Visibility = Visibility.Collapsed;
                clPass.Visibility = Visibility.Hidden;
                ChClave.IsChecked = false;
                clPass.Password = "";
            }
            else
            {
                stackClave.Visibility = Visibility.Visible;
            }
        }
    }
}
