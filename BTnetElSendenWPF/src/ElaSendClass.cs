using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Xml.Serialization;
using BTnetElSendenWPF.ElaService;

namespace BTnetElSendenWPF
{
    /// <summary>
    /// One application file in BTnet\ELA\Senden or BTnet\ELA\Gesendet and what the service last said of it.
    /// </summary>
    public class ElaSendEntry
    {
        public string Datei { get; set; }
        public DateTime Datum { get; set; }
        public LogEntryType Status { get; set; }
        public string Meldung { get; set; }
    }

    /// <summary>
    /// The applications waiting to be sent (SendData) and those sent (SendedData), each an
    /// InsuranceApplicationDto written with XmlSerializer under the user's local application data.
    /// </summary>
    public class ElaSendClass
    {
        public delegate void RefreshDataGridHandler();
        public event RefreshDataGridHandler RefreshDataGrid;

        public List<ElaSendEntry> SendData { get; private set; } = new List<ElaSendEntry>();
        public List<ElaSendEntry> SendedData { get; private set; } = new List<ElaSendEntry>();

        static string Ordner(bool gesendet)
        {
            return Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "BTnet", "ELA", gesendet ? "Gesendet" : "Senden")).FullName;
        }

        public void Aktualisieren()
        {
            // A file that is still listed keeps what the service said of it in this session.
            var bisher = SendData.Concat(SendedData).ToList();
            SendData = Lesen(Ordner(false), bisher);
            SendedData = Lesen(Ordner(true), bisher);
            RefreshDataGrid?.Invoke();
        }

        static List<ElaSendEntry> Lesen(string ordner, List<ElaSendEntry> bisher)
        {
            return new DirectoryInfo(ordner).GetFiles("*.xml").OrderBy(f => f.Name)
                .Select(f => bisher.FirstOrDefault(e => e.Datei == f.Name) ?? new ElaSendEntry { Datei = f.Name, Datum = f.LastWriteTime })
                .ToList();
        }

        public void Anzeigen(bool gesendet)
        {
            Process.Start(Ordner(gesendet));
        }

        public void Loeschen()
        {
            Loeschen(false);
        }

        public void LoeschenGesendet()
        {
            Loeschen(true);
        }

        void Loeschen(bool gesendet)
        {
            var ordner = Ordner(gesendet);
            foreach (var entry in gesendet ? SendedData : SendData)
            {
                File.Delete(Path.Combine(ordner, entry.Datei));
            }
            Aktualisieren();
        }

        /// <summary>
        /// Submits each waiting file (or, with gesendet, each sent file again). A waiting file moves to
        /// Gesendet once the service accepts it; otherwise it stays where it is, marked Fehler.
        /// </summary>
        public void Senden(bool gesendet)
        {
            var ordner = Ordner(gesendet);
            var gesendetOrdner = Ordner(true);
            foreach (var entry in gesendet ? SendedData : SendData)
            {
                var datei = Path.Combine(ordner, entry.Datei);
                var client = new SubmitInsuranceApplicationServiceClient(new BasicHttpBinding(), new EndpointAddress(Properties.Settings.Default.svcendpoint));
                try
                {
                    InsuranceApplicationDto antrag;
                    using (var stream = File.OpenRead(datei))
                    {
                        antrag = (InsuranceApplicationDto)new XmlSerializer(typeof(InsuranceApplicationDto)).Deserialize(stream);
                    }
                    var reply = client.SubmitData(antrag);
                    entry.Status = reply.Success ? LogEntryType.Erfolgreich : LogEntryType.Fehler;
                    entry.Meldung = reply.Message;
                    if (reply.Success && !gesendet)
                    {
                        File.Move(datei, Path.Combine(gesendetOrdner, entry.Datei));
                    }
                }
                catch (Exception ex)
                {
                    entry.Status = LogEntryType.Fehler;
                    entry.Meldung = ex.Message;
                }
                finally
                {
                    client.Abort();
                }
            }
            Aktualisieren();
        }
    }
}
