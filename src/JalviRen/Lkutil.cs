/*
 * PantX filters each keystroke in a text box according to a type code: 90 builds a time with ':'
 * separators, 5 a date with '/', 0 limits length, and 80–89 allow numeric input. It returns false
 * for a key the field can still take. It returns true for backspace, for refused keys and once the
 * field is full. Separators are added by writing directly to the TextBox's Text and caret, so the
 * control must be a WPF TextBox.
 */
using Microsoft.VisualBasic;
using System;
using System.Windows;
using System.Windows.Controls;

namespace JalviRen
{
    public class Lkutil
    {
        /// <summary>
        /// Control de entrada de datos en un textbox dependiendo del tipo
        /// pertenece a la clase control de ventanas de ZALTERIO
        /// que puede llamarse tanto tipo teclado, maxlength o wph
        /// debido a las limitaciones  de Windows Form en el control ne entradas de texto
        /// </summary>
        /// <param name="ctrl">Control</param>
        /// <param name="tipo">90=hora con separador ':'
        ///  5=fecha formato ingles y 0=texto numerico
        ///  80 a 89 tipo decimal donde el ultimo numero indica el numero de decimales
        /// a parte del punto, luego tipo 80 no tiene decimales luego tipo 82 tiene
        /// 2 decimales
        /// </param>
        /// <param name="lgth">Longitud del control</param>
        /// <param name="keyascii">caracter pulsado tipo keyascii</param>
        /// <param name="keychar">Caracter tipo keychar</param>
        /// <returns></returns>
        public bool PantX(Control ctrl, int tipo, int lgth, string keyascii, char keychar)
        {
            var longtitulo = 0;
            var lgth_pos = 0;
            var vtitulo = "";

            switch (tipo)
            {
                case 90: //Tipo hora

                    // Asc reads the first character, so keyascii must hold at least one.
                    var tkascii = Strings.Asc(keyascii);
                    // Si es tecla de borrado continua
                    if (tkascii == 8) //Backspace
                    {
                        return true;
                    }

                    // recibido un numero lo guarda
                    if (tkascii >= Strings.Asc("0") && tkascii <= Strings.Asc("9"))
                    {
                        // Only a WPF TextBox sets the caret position and text here; any other
                        // control leaves them at 0 and empty.
                        switch (ctrl.GetType().ToString())
                        {
                            case "System.Windows.Controls.TextBox":
                                lgth_pos = ((TextBox)ctrl).SelectionStart;
                                vtitulo = ((TextBox)ctrl).Text.Trim();
                                break;
                        }

                        // Positions 2 and 5 are the separator slots of hh:mm:ss. E.g. "12" with
                        // the caret at 2 becomes "12:" with the caret at 3, before the typed digit
                        // is added.
                        if (lgth_pos == 2 || lgth_pos == 5)
                        {
                            vtitulo = vtitulo + ":";
                            ((TextBox)ctrl).Text = vtitulo.Trim();
                            ((TextBox)ctrl).SelectionStart = lgth_pos + 1;
                        }

                        // Uses the caret position from before any separator was added; reaching
                        // lgth beeps and returns true.
                        if (lgth_pos == lgth)
                        {
                            Console.Beep();
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else //si no es un número
                    {
                        Console.Beep();
                    }
                    return true;

                case 5: // tipo fecha /
                    var lcontroltext = "";
                    var lkeyascii = Strings.Asc(keyascii);
                    // Si es tecla de borrado continua
                    if (lkeyascii == 8) //Backspace
                    {
                        return true;
                    }

                    // recibido un numero lo guarda
                    if (lkeyascii >= Strings.Asc("0") && lkeyascii <= Strings.Asc("9"))
                    {
                        switch (ctrl.GetType().ToString())
                        {
                            case "System.Windows.Controls.TextBox":
                                lgth_pos = ((TextBox)ctrl).SelectionStart;
                                lcontroltext = ((TextBox)ctrl).Text.Trim();
                                break;
                        }

                        // Same separator slots as the time type, giving two-digit groups split by
                        // '/'; here the method returns false right after adding '/'.
                        if (lgth_pos == 2 || lgth_pos == 5)
                        {
                            lcontroltext = lcontroltext + "/";
                            ((TextBox)ctrl).Text = lcontroltext.Trim();
                            ((TextBox)ctrl).SelectionStart = lgth_pos + 1;
                            return false;
                        }
                        else
                        {
                            // The text checked does not include the key being typed. With 8 or
                            // more characters it is parsed in the current culture, and a failed
                            // parse shows a message and empties the box. Either way true is
                            // returned.
                            if (lcontroltext.Trim().Length >= 8)
                            {
                                try
                                {
                                    var spl = DateTime.Parse(lcontroltext.Trim());
                                }
                                catch
                                {
                                    MessageBox.Show("Fecha no válida");
                                    ((TextBox)ctrl).Text = "";
                                    ((TextBox)ctrl).SelectionStart = 0;
                                }

                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                    else // no es un numero lo bloquea
                    {
                        // A non-digit is always refused. The beep sounds only when the text, less
                        // any selected part that typing would replace, already fills lgth.
                        longtitulo = ((TextBox)ctrl).Text.Trim().Length;
                        var lengthsel = ((TextBox)ctrl).SelectionLength;
                        // copiar-pegar
                        if ((longtitulo - lengthsel) >= lgth)
                        {
                            Console.Beep();
                        }

                        return true;
                    }

                case 0: // Tipo texto
                    // Selected text is subtracted because typing replaces it: 10 characters with 3
                    // selected and lgth 10 gives 7, so the key goes through.
                    longtitulo = ((TextBox)ctrl).Text.Trim().Length;
                    var lextselected = ((TextBox)ctrl).SelectionLength;
                    // copiar-pegar
                    if ((longtitulo - lextselected) >= lgth)
                    {
                        Console.Beep();
                        return true;
                    }

                    return false;
            }

            //Aqui se controla los tipos de entrada 80 es el mas numerico o 89 maximo 9 numeros de enteros.
            //  OJO SOLO ADMITE TEXTBOX
            if (tipo >= 80 && tipo <= 89) //Decimales
            {
                //tipo - 80 es decimales
                int decimales = tipo - 80;
                // Only reached for types 80–89, since every switch case returns. The checks run in
                // order: a second '.' or '-' is refused. Then digits are let through, unless typed
                // after a point that already has decimales digits, and so is '.' when decimales is
                // above 0. Control keys such as backspace and separator characters such as space
                // also go through.
                var lnumeros = "0123456789";
                var vtittext = ((TextBox)ctrl).Text.Trim();

                if (keyascii == "." && vtittext.Contains("."))
                {
                    return true; // solo un punto
                }

                if (keyascii == "-" && vtittext.Contains("-"))
                {
                    return true; // solo un menos
                }

                if (lnumeros.Contains(keyascii))
                {
                    // A digit typed after the point is refused once it holds decimales digits.
                    var lpunto = vtittext.IndexOf(".");
                    return lpunto > -1 && ((TextBox)ctrl).SelectionStart > lpunto
                           && vtittext.Length - lpunto - 1 - ((TextBox)ctrl).SelectionLength >= decimales;
                }

                // For type 80 decimales is 0, so '.' falls through to the end and is refused.
                if (keyascii == "." && decimales > 0)
                {
                    return false;
                }

                if (char.IsNumber(keychar))
                {
                    return false;
                }

                if (char.IsControl(keychar))
                {
                    return false;
                }

                if (char.IsSeparator(keychar))
                {
                    return false;
                }

                // Anything else, including a first '-', reaches here and is refused with true.
                return true;
            }

            // Type codes outside the listed ones refuse every key.
            return true;
        }
    }
}
