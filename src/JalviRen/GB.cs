/*
 * Static holder for values shared across the screen's pages. MainWindow fills Direc, Comun, Direx
 * and Namem from the company lookup at startup, and Restaura later reads Direc as the folder to
 * restore into. The backing fields are public, so writing a field or its property has the same
 * effect.
 */
using System.Windows;
using System.Windows.Controls;

namespace JalviRen
{
    class GB
    {
        #region "Nuevos utilizados de la oficial"
        public static string MsgError { get; set; }
        public static string MsgError2 { get; set; }
        public static int MsgAnswer { get; set; }
        /// <summary>
        /// Set by Restaura's background extraction when a target file is locked; it stops both zip
        /// passes and skips the success step.
        /// </summary>
        public static bool HayError { get; set; }
        public static string LicenciaZalterio { get; set; }
        public static string DBformat = ".nsd";

        public static string _direc = string.Empty;
        public static string Direc
        {
            get { return _direc; }
            set { _direc = value; }
        }
        public static string _comun = string.Empty;
        public static string Comun
        {
            get { return _comun; }
            set { _comun = value; }
        }

        public static string _direx = string.Empty;
        public static string Direx
        {
            get { return _direx; }
            set { _direx = value; }
        }

        public static string _namem = string.Empty;
        public static string Namem
        {
            get { return _namem; }
            set { _namem = value; }
        }

        public static int _doit = 0;
        public static int Doit
        {
            get { return _doit; }
            set { _doit = value; }
        }
        #endregion
    }
}
