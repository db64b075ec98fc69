using System.Linq;
using System.Windows;

namespace Free_AVI_Player
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    { 
        // To get commandline argumets from inside MainWindow
        public static string[] mArgs;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // mArgs stays null when started without arguments, so readers must check for null.
            if (e.Args.Length > 0)
            {
               mArgs = e.Args;
            }
        }
        
    }
}
