/*
 * Tests the JalviRen helpers that other code relies on: registry values under the current user's
 * ContaNet_Gestion key, padding of account codes to ten digits, the two-way password conversion,
 * and ISO week numbers. The registry tests use the real current-user hive, so they create and
 * clean up what they touch.
 */
using JalviRen;
using Microsoft.Win32;
using System;
using Xunit;

namespace SegurNET.Tests
{
    public class JalviRenTests
    {
        /// <summary>
        /// Sections such as "Settings" are appended to this base path under HKEY_CURRENT_USER.
        /// </summary>
        private const string Clave = "SOFTWARE\\TELROLIA\\ContaNet_Gestion\\";

        [Fact]
        public void SaveRegistry_guarda_BackupResult_y_ReadRegistry_lo_lee()
        {
            // The Settings key belongs to ContaNet, which creates it; the test plays that part.
            Registry.CurrentUser.CreateSubKey(Clave + "Settings").Dispose();
            try
            {
                GBbas.SaveRegistry("BackupResultPrueba", "100");
                Assert.Equal("100", GBbas.ReadRegistry("BackupResultPrueba"));
                // A name with no stored value reads back as an empty string, not null.
                Assert.Equal("", GBbas.ReadRegistry("ValorQueNoExiste"));
            }
            finally
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Clave + "Settings", true))
                {
                    // Passing false means cleanup does not throw if the save never wrote the
                    // value.
                    key.DeleteValue("BackupResultPrueba", false);
                }
            }
        }

        [Fact]
        public void SaveRegistry_no_crea_una_clave_que_no_existe()
        {
            // The third argument names a section that was never created; saving must not create
            // it, and reading from it gives "".
            GBbas.SaveRegistry("BackupResult", "100", "CarpetaQueNoExiste");

            Assert.Null(Registry.CurrentUser.OpenSubKey(Clave + "CarpetaQueNoExiste"));
            Assert.Equal("", GBbas.ReadRegistry("BackupResult", "CarpetaQueNoExiste"));
        }

        [Fact]
        public void Rellena_codigos_quita_puntos_y_rellena_con_ceros()
        {
            // Dots are dropped and zeros go between 43 and the digits up to ten characters:
            // "12.34" gives 43, 0000, 1234. A code that is already full gives "".
            Assert.Equal("4300001234", GBbas.Rellena_CodigoCliente("12.34"));
            Assert.Equal("", GBbas.Rellena_CodigoCliente("4300001234"));
            Assert.Equal("4300000015", GBbas.Rellena_Codigos("1.5"));
            Assert.Equal("12.4567890", GBbas.Rellena_Codigos("12.4567890"));
            Assert.Equal("4300000015", GBpr.SetCompletaCodigo(10, "43", "15"));
        }

        [Fact]
        public void ConvertToPassword_se_deshace_con_el_flag_contrario()
        {
            string clave = GBbas.ConvertToPassword("abc", true);

            // Each letter moves forward ten places: a to k, b to l, c to m. Passing false moves
            // them back.
            Assert.Equal("klm", clave);
            Assert.Equal("abc", GBbas.ConvertToPassword(clave, false));
        }

        [Fact]
        public void Semana_de_un_uno_de_enero_del_year_anterior()
        {
            // 1 January 2021 is a Friday, in week 53 of 2020; week 1 of 2021 starts on Monday 4.
            Assert.Equal(53, GBpr.GetSemanadelYear(1, 1, 2021));
            Assert.Equal(new DateTime(2021, 1, 4), GBpr.GetFechadeSemana(2021, 1));
            // 1 January 2017 is a Sunday: the Thursday after it is in week 1, which starts on the 2nd.
            Assert.Equal(new DateTime(2017, 1, 2), GBpr.GetFechadeSemana(2017, 1));
        }
    }
}
