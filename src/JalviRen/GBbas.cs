/*
 * Static helpers for the screen: zero-padding of numeric codes, a reversible character shift,
 * per-user registry settings, and file or folder pickers. Restaura picks the backup with
 * SetBuscarFicheros. Restaura and MainWindow both record the outcome as BackupResult through
 * SaveRegistry, and ReadRegistry reads it back. Both registry helpers work under one fixed key in
 * HKEY_CURRENT_USER, in a subfolder that defaults to Settings.
 */
using Microsoft.Win32;
using System;
using System.Windows.Forms;

namespace JalviRen
{
    class GBbas
    {
        #region Codigo Cliente
        /// <summary>
        /// Removes every dot, then prefixes 43 and left-pads with zeros to eight digits; e.g.
        /// "12.34" becomes "1234" and then "4300001234". Null input, and input exactly ten
        /// characters long, give an empty string. After dot removal the text must have at most
        /// eight characters, since 8 minus its length is the pad width.
        /// </summary>
        public static string Rellena_CodigoCliente(string datoscliente)
        {
            if (datoscliente == null)
            {
                return "";
            }
            else
            {
                if (datoscliente.Length == 10)
                {
                    return "";
                }

                datoscliente=  Microsoft.VisualBasic.Strings.Replace(datoscliente, ".", "", 1, -1, Microsoft.VisualBasic.CompareMethod.Binary);
            }

            if (datoscliente == null)
            {
                return "";
            }
            else
            {
                if (datoscliente.Length > 0)
                {
                    Char rellena_caracter = '0';
                    string empresa = "";
                    empresa = "43" + empresa.PadLeft(8 - datoscliente.Length, rellena_caracter) + datoscliente;
                    return empresa;
                }
                return datoscliente;
            }
        }

        /// <summary>
        /// An input already cantDigitos long is returned as is. Otherwise dots are removed, and the
        /// result is codigoSerie plus zeros up to cantDigitos. With the defaults, "1.5" becomes
        /// "15" and gets 10 − 2 − 2 = 6 zeros, giving "4300000015"; series plus cleaned text must
        /// not exceed cantDigitos.
        /// </summary>
        public static string Rellena_Codigos(string datoscliente,string codigoSerie = "43", int cantDigitos = 10 )
        {
            if (datoscliente == null)
            {
                return "";
            }
            else
            {
                if (datoscliente.Length == cantDigitos)
                {
                    return datoscliente;
                }

                datoscliente = Microsoft.VisualBasic.Strings.Replace(datoscliente, ".", "", 1, -1, Microsoft.VisualBasic.CompareMethod.Binary);
            }

            if (datoscliente == null)
            {
                return "";
            }
            else
            {
                if (datoscliente.Length > 0)
                {
                    Char rellena_caracter = '0';
                    string empresa = "";
                    empresa = codigoSerie + empresa.PadLeft( cantDigitos - codigoSerie.Length - datoscliente.Length, rellena_caracter) + datoscliente;
                    return empresa;
                }
                return datoscliente;
            }
        }
        #endregion

        #region PASSWORD


        /// <summary>
        /// Shifts every character code by +10 (true) or −10 (false), so a second call with the
        /// opposite flag restores the text; e.g. 'a' (97) becomes 'k' (107) and back.
        /// </summary>
        public static string ConvertToPassword(string valorsinpass, bool converttopass)
        {
            string sret = "";
            for (int index = 0; index < valorsinpass.Length; index++)
            {
                string letra = valorsinpass.Substring(index, 1);
                int lchar = Convert.ToChar(letra);
                if (converttopass)
                {
                    lchar += 10;
                }
                else
                {
                    lchar -= 10;
                }

                sret += Convert.ToChar(lchar).ToString();
            }
            return sret;
        }
        #endregion

        /// <summary>
        /// Returns the named value as text, or an empty string when the key or value is missing or
        /// any error occurs.
        /// </summary>
        public static string ReadRegistry(string keyReg = "", string folderReg = "Settings")
        {
            string ret = "";
            try
            {
                RegistryKey oMyRegistry = Registry.CurrentUser.OpenSubKey("SOFTWARE\\TELROLIA\\ContaNet_Gestion\\" + folderReg);
                if (oMyRegistry != null)
                {
                    var valor = oMyRegistry.GetValue(keyReg);
                    if (valor != null) ret = valor.ToString();
                    oMyRegistry.Close();
                }
            }
            catch { }
            return ret;
        }

        public static void SaveRegistry(string keyReg = "", string value = "", string folderReg = "Settings")
        {
            try
            {
                // Opened writable; if the subkey does not exist, nothing is written, because the
                // key is not created here.
                RegistryKey oMyRegistry = Registry.CurrentUser.OpenSubKey("SOFTWARE\\TELROLIA\\ContaNet_Gestion\\" + folderReg, true);
                if (oMyRegistry != null)
                {
                    oMyRegistry.SetValue(keyReg, value);
                    oMyRegistry.Close();
                }
            }
            catch { }
        }

        public static string SetBuscarCarpeta()
        {
            var foldr = new FolderBrowserDialog();

            // The dialog result is not checked, so the returned path is whatever SelectedPath
            // holds once the dialog closes.
            foldr.ShowDialog();
            return foldr.SelectedPath;
        }

        public static string SetBuscarFicheros(string extFile = "Todos los Ficheros (*.*)|*.*")
        {
            string sreturn = "";
            System.Windows.Forms.OpenFileDialog fd = new System.Windows.Forms.OpenFileDialog();
            fd.Filter = extFile;
            fd.Title = "Zalterio-Selección";
            fd.FileName = "Seleccione el fichero";
            // Cancelling yields an empty string, which callers treat as no file chosen.
            if (fd.ShowDialog() == DialogResult.OK)
            {
                sreturn = fd.FileName;
            }
            else
            {
                sreturn = "";
            }

            return sreturn;
        }

    }
}
