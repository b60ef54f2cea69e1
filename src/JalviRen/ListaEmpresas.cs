/*
 * Plain item holding a name and whether it is selected.
 */
namespace JalviRen
{
    public class ListaEmpresas
    {
        public string Name { get; set; }
        public bool IsSelected { get; set; }
    }
}
