/*
 * Startup finds the device and stops the application if there is none. It then loads the
 * definitions, adds the documentation folder, subscribes to connection loss, starts the model and
 * shows the main window. If the connection is lost, a message is shown and the application shuts
 * down.
 */
using System;
using System.IO;
using System.Windows;
using HERMES.Interface;

namespace VelraLix
{
    /// <summary>
    /// Programmstart: verbindet das Gerät, lädt die Parameterdefinitionen und die Anleitungen
    /// neben dem Programm, startet die Aktualisierung des Models und öffnet das Hauptfenster.
    /// </summary>
    public partial class App : Application
    {
        public static App Instance { get; private set; }

        public App()
        {
            Instance = this;
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            HERMESParaInterface paraInterface = new HERMESParaInterface();
            Device device = paraInterface.FindDevice();
            // Without a device the method returns after Shutdown, so nothing below runs with a
            // null device.
            if (device == null)
            {
                MessageBox.Show("Kein Gerät gefunden");
                Shutdown();
                return;
            }

            string programmOrdner = AppDomain.CurrentDomain.BaseDirectory;
            string dokumentationOrdner = Path.Combine(programmOrdner, "Dokumentation");
            // CreateDirectory does nothing if the folder exists, so the documentation step always
            // gets an existing folder.
            Directory.CreateDirectory(dokumentationOrdner);

            Model.Model model = Model.Model.ReadFromDir(Path.Combine(programmOrdner, "Parameterdefinitionen"));
            model = Model.Model.AddDokumentationParameter(model, dokumentationOrdner);
            // The handler is attached before Initialize, so a loss reported once the updates start
            // still reaches it.
            model.OnDeviceConnectionLost += Model_OnDeviceConnectionLost;
            model.Initialize(paraInterface, device);

            MainWindow = new MainWindow(model);
            MainWindow.Show();
        }

        private void Model_OnDeviceConnectionLost(object sender, EventArgs e)
        {
            // Dispatcher.Invoke runs the message and the shutdown on the application's UI thread,
            // and blocks the caller until they finish.
            Dispatcher.Invoke(() =>
            {
                MessageBox.Show("Verbindung zum Gerät getrennt");
                Shutdown();
            });
        }
    }
}
