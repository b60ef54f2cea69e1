/*
 * Static date and code helpers. GetSemanadelYear and GetFechadeSemana convert between a calendar
 * date and an ISO-style week number whose weeks start on Monday. SetCompletaCodigo builds
 * fixed-width, zero-padded codes from a header and a text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace JalviRen
{
    class GBpr
    {
        public static string resultVisualiza { get; set; }
        public static string codigoCliente { get; set; }
        public static string NumerodeVale { get; set; }
        public static List<string> _Filtercomplete = new List<string>();
        public static List<string> Filtercomplete
        {
            get { return _Filtercomplete; }
            set { _Filtercomplete = value; }
        }
        #region HORAS UTILS
        public static int GetSemanadelYear(int dia, int mes, int year)
        {
            DateTime date = new DateTime(year, mes, dia);
            Calendar cal = CultureInfo.InvariantCulture.Calendar;
            DayOfWeek diaweek = cal.GetDayOfWeek(date);
            // Moves the date to the Thursday of its Monday-based week, with Sunday (0) counted as
            // 7, because the year holding that Thursday owns the week; a Sunday therefore moves
            // back three days.
            date = date.AddDays(4 - (diaweek == DayOfWeek.Sunday ? 7 : (int)diaweek));
            int weekOfYear = cal.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
            return weekOfYear;
        }

        public static DateTime GetFechadeSemana(int year, int weekOfYear)
        {
            DateTime jan1 = new DateTime(year, 1, 1);
            // Offset from 1 January to a nearby Thursday (Sunday gives +4, Friday −1). If that
            // Thursday is in week 1, weeks are counted from it, so week 1 yields that Thursday
            // minus 3 days, which is its Monday.
            int diasajueves = 4 - (int)jan1.DayOfWeek;
            DateTime firstThursday = jan1.AddDays(diasajueves);
            CultureInfo cul = CultureInfo.CurrentCulture;

            int firstWeek = cul.Calendar.GetWeekOfYear(
                firstThursday, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
            var weekNum = weekOfYear;
            if (firstWeek == 1)
            {
                weekNum -= 1;
            }
            DateTime diaInicioSemana = firstThursday.AddDays(weekNum * 7);
            return diaInicioSemana.AddDays(- 3);
        }
        #endregion
        public static string SetCompletaCodigo(int cantidaddigitos, string cabecera, string texto)
        {
            string lceros = "";
            string lcodigo;

            for (int i = 0; i < cantidaddigitos; i++)
            {
                lceros = lceros + "0";
            }

            // The zero string is cut so that header + zeros + text is exactly cantidaddigitos
            // long: (10, "43", "15") keeps 6 zeros and gives "4300000015". A header plus text
            // longer than cantidaddigitos makes Substring throw.
            lcodigo = cabecera + lceros.Substring(cabecera.Length + texto.Length) + texto;

            return lcodigo;
        }
    }
}
