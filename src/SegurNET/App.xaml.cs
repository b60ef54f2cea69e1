using System.Windows;

namespace SegurNET
{
    public partial class App : Application
    {
    }
}
