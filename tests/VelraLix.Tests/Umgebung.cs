/*
 * Shared helpers: a device read from Geraet.xml beside the test binaries, fresh temporary folders,
 * definitions XML in the layout Model reads, and polling for state the model's cycle sets.
 * LadeModel writes the definitions into a new folder and loads them with ReadFromDir. Verbinde
 * connects through a HERMESParaInterface that holds just the given device.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using HERMES.Interface;
using VelraLix.Model;

namespace VelraLix.Tests
{
    /// <summary>
    /// Das Gerät des Stand-ins aus dem mitgelieferten Datensatz und Models aus Definitionen, wie
    /// das Programm sie verbindet.
    /// </summary>
    static class Umgebung
    {
        public static Device Geraet()
        {
            return Device.ReadFromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Geraet.xml"));
        }

        public static string NeuerOrdner()
        {
            // A GUID without hyphens makes the name unique, so ReadFromDir only sees the files the
            // test itself put there.
            string ordner = Path.Combine(Path.GetTempPath(), "VelraLix-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ordner);
            return ordner;
        }

        /// <summary>
        /// Definitionen im Format von Model.WriteToFile, eintraege sind ParameterBase-Elemente.
        /// </summary>
        public static string Definitionen(string eintraege)
        {
            // The xsi namespace is declared on the root because every entry names its class with
            // xsi:type.
            return "<?xml version=\"1.0\"?><Model xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">"
                + "<CompleteParameterList>" + eintraege + "</CompleteParameterList></Model>";
        }

        public static Model.Model LadeModel(string eintraege)
        {
            string ordner = NeuerOrdner();
            File.WriteAllText(Path.Combine(ordner, "Definitionen.xml"), Definitionen(eintraege));
            return Model.Model.ReadFromDir(ordner);
        }

        /// <summary>
        /// Lädt die Einträge, verbindet das Gerät mit Model.Initialize und gibt das Gerät.
        /// </summary>
        public static Device Verbinde(Model.Model model, Device dev = null)
        {
            // A fresh device from Geraet.xml is used when none is passed in.
            dev = dev ?? Geraet();
            HERMESParaInterface paraInterface = new HERMESParaInterface();
            paraInterface.Devices.Add(dev);
            model.Initialize(paraInterface, dev);
            return dev;
        }

        public static T Eintrag<T>(Model.Model model, string name) where T : ParameterBase
        {
            return (T)model.CompleteParameterList.First(x => x.Name == name);
        }

        /// <summary>
        /// Checks every 50 ms and returns false after about 5 s, so a stuck cycle shows up as a
        /// failed Assert.True rather than a hang.
        /// </summary>
        public static bool WarteBis(Func<bool> bedingung)
        {
            Stopwatch uhr = Stopwatch.StartNew();
            while (!bedingung())
            {
                if (uhr.ElapsedMilliseconds > 5000)
                    return false;
                Thread.Sleep(50);
            }
            return true;
        }
    }
}
