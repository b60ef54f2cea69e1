/*
 * Stand-in for TELROLIA's COM table engine TELROLIAFileControL, which cannot be had here. A table
 * file is read as text (ISO-8859-1): one record a line, fields separated by tabs, records and
 * fields numbered from 1. Copia reads record <company number> of c0001<code>.nsd: field 49 is "1"
 * when copies carry a password, and field 50 is that password.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace TELROLIAFileControL
{
    [ComImport, Guid("6E2FB752-45AC-4B16-BAAB-DE57CD8E1140"), CoClass(typeof(NSFileClass))]
    public interface NSFile : _NSFile
    {
    }

    public class NSFileClass : NSFile
    {
        private List<string[]> registros = new List<string[]>();
        private string[] registro = new string[0];

        /// <summary>
        /// Returns 0 when the table was read and -1 when the file is missing.
        /// </summary>
        public int OpenFile(ref string FileName, ref string TableDirectory)
        {
            CloseDB();
            if (!File.Exists(FileName))
            {
                return -1;
            }
            foreach (string linea in File.ReadAllLines(FileName, Encoding.GetEncoding("ISO-8859-1")))
            {
                registros.Add(linea.Split('\t'));
            }
            return 0;
        }

        /// <summary>
        /// Every record is kept; the callers only ask for Filter("").
        /// </summary>
        public object Filter(string Parameters)
        {
            return registros.Count;
        }

        public void set_BookMark(ref int BookMark)
        {
            registro = BookMark >= 1 && BookMark <= registros.Count ? registros[BookMark - 1] : new string[0];
        }

        public dynamic get_KField(ref short FieldNo, ref short Offset)
        {
            return FieldNo >= 1 && FieldNo <= registro.Length ? registro[FieldNo - 1] : "";
        }

        public void CloseDB()
        {
            registros.Clear();
            registro = new string[0];
        }
    }
}
