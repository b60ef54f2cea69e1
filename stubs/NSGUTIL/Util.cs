/*
 * Stand-in for ContaNet's COM utility library NSGUTIL, which cannot be had here. LocalizaEMpresa
 * locates the current company from settings on this machine, read from environment variables:
 *   NSGUTIL_CARPETA    data folder of the companies
 *   NSGUTIL_CARPETAEJ  exercise folder (the data folder when unset)
 *   NSGUTIL_COMUN      two-digit code of the company, as in c0001<code>.nsd
 *   NSGUTIL_EMPRESA    company name
 * UtilClass carries the library's CLSID with ComVisible, so that registering SegurNET for COM on
 * Windows serves MainWindow's creation by CLSID; Copia creates it with new Util().
 */
using System;
using System.Runtime.InteropServices;

namespace NSGUTIL
{
    [ComImport, Guid("8C1E5F42-7D3A-4B0E-9F6A-2D4C8B1A7E35"), CoClass(typeof(UtilClass))]
    public interface Util
    {
        void LocalizaEMpresa(ref short empresa, ref string carpeta, ref string carpetaej, ref string carpetacomun, ref string nombreempresa);
    }

    [ComVisible(true), Guid("4CFE81FB-3862-48A4-9B91-269208247499"), ClassInterface(ClassInterfaceType.None)]
    public class UtilClass : Util
    {
        /// <summary>
        /// Empresa 0, the only one the callers ask for, is the current company of the settings.
        /// </summary>
        public void LocalizaEMpresa(ref short empresa, ref string carpeta, ref string carpetaej, ref string carpetacomun, ref string nombreempresa)
        {
            carpeta = Environment.GetEnvironmentVariable("NSGUTIL_CARPETA") ?? "";
            carpetaej = Environment.GetEnvironmentVariable("NSGUTIL_CARPETAEJ") ?? carpeta;
            carpetacomun = Environment.GetEnvironmentVariable("NSGUTIL_COMUN") ?? "";
            nombreempresa = Environment.GetEnvironmentVariable("NSGUTIL_EMPRESA") ?? "";
        }
    }
}
