using System.Windows;

namespace VelraLix
{
    /// <summary>
    /// Zeigt jeden Eintrag des Models mit Name und Wert.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow(Model.Model model)
        {
            InitializeComponent();
            DataContext = model;
        }
    }
}
