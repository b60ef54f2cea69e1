/*
 * Main window that hosts the copy and restore pages in a frame and switches between them from a
 * side menu. At construction it asks a COM-created Util object for the company's folders and name
 * and stores them in GB. Only then are the pages created, and they are kept and reused on every
 * menu choice. On closing, it makes sure BackupResult in the registry reads 0 unless a copy or
 * restore already set it to 100.
 */
using JalviRen;
using NSGUTIL;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SegurNET
{
    public partial class MainWindow : Window
    {
        Page PgCopiar;
        Page PgRestaurar;

        public MainWindow()
        {
            InitializeComponent();
            Configuracion_General();

            // PgCopiar is created in Configuracion_General, so navigation must come after that
            // call.
            Frame.Navigate(PgCopiar);
        }

        private void Configuracion_General()
        {
            string lcarpeta = "", lcarpetacomun = "", lcarpetaej = "", lempresa = "";

            Util util = (Util)Activator.CreateInstance(Type.GetTypeFromCLSID(Guid.Parse("4CFE81FB-3862-48A4-9B91-269208247499")));
            short empresa = 0;
            util.LocalizaEMpresa(ref empresa, ref lcarpeta, ref lcarpetaej, ref lcarpetacomun, ref lempresa);

            JalviRen.GB.Direc = lcarpeta;
            JalviRen.GB.Comun = lcarpetacomun;
            JalviRen.GB.Direx = lcarpetaej;
            JalviRen.GB.Namem = lempresa;

            PgCopiar = new Copia();
            PgRestaurar = new Restaura();
        }

        private void Frame_Initialized(object sender, EventArgs e)
        {

        }

        private void Label_MouseUp(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Keeps a 100 written by a completed restore; any other or missing value becomes 0.
        /// Choosing Salir runs this and then Close fires Window_Closed, which runs it again with
        /// the same result.
        /// </summary>
        private void SalirModulo()
        {
            string res = JalviRen.GBbas.ReadRegistry("BackupResult");
            if (!string.IsNullOrEmpty(res))
            {
                if (res.Equals("100"))
                {
                }
                else
                {
                    GBbas.SaveRegistry("BackupResult", "0");
                }
            }
            else
            {
                GBbas.SaveRegistry("BackupResult", "0");
            }
        }

        void Lista_Selected(object sender, RoutedEventArgs e)
        {
            ListBoxItem lst = (ListBoxItem)sender;
            var identificador = lst.Name.Trim().ToLower();
            switch (identificador)
            {
                case "copiaritem":
                    this.Frame.Navigate(PgCopiar);
                    break;
                case "restauraritem":
                    this.Frame.Navigate(PgRestaurar);
                    break;
                case "saliritem":
                    SalirModulo();
                    Close();
                    break;
                default:
                    break;
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            SalirModulo();
        }
    }

}
