/*
 * Exercises ElaSendClass on application files written under a temporary local application data
 * folder, with ElaService.exe running or not: sending moves accepted files to Gesendet and leaves
 * refused ones waiting, resending keeps files in place, an unreachable service marks entries
 * Fehler, and each delete empties only its own list.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using BTnetElSendenWPF;
using BTnetElSendenWPF.ElaService;
using Xunit;

namespace tests
{
    // One class, so that its tests, which share XDG_DATA_HOME and the service's port, run one after another.
    public class ElSendenTests
    {
        readonly string localAppData = Mono.TempDir();

        public ElSendenTests()
        {
            // Under Mono, LocalApplicationData comes from XDG_DATA_HOME, so the Senden and
            // Gesendet folders of ElaSendClass land inside localAppData, where Antrag writes.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", localAppData);
        }

        string Antrag(string ordner, string datei, string nummer, string name)
        {
            // Mirrors the BTnet/ELA/<ordner> layout that ElaSendClass reads. A null name gives an
            // application that the service refuses with "PolicyholderName fehlt".
            var pfad = Path.Combine(Directory.CreateDirectory(Path.Combine(localAppData, "BTnet", "ELA", ordner)).FullName, datei);
            using (var stream = File.Create(pfad))
            {
                new XmlSerializer(typeof(InsuranceApplicationDto)).Serialize(stream, new InsuranceApplicationDto { ApplicationNumber = nummer, PolicyholderName = name });
            }
            return pfad;
        }

        static void MitDienst(Action action)
        {
            using (var service = Mono.Start("ElaService.exe"))
            {
                try
                {
                    // Blocks until the service prints its listening line, which comes only after
                    // the host is open, so the action does not race the startup.
                    service.StandardOutput.ReadLine();
                    action();
                }
                finally
                {
                    service.Kill();
                    service.WaitForExit();
                }
            }
        }

        [Fact]
        public void SendenMovesAcceptedApplicationAndKeepsRefusedOneWaiting()
        {
            var complete = Antrag("Senden", "a.xml", "4711", "Hans Meier");
            var refused = Antrag("Senden", "b.xml", "4712", null);
            var ela = new ElaSendClass();
            var refreshed = 0;
            ela.RefreshDataGrid += () => refreshed++;
            ela.Aktualisieren();

            MitDienst(() => ela.Senden(false));

            // Once for the Aktualisieren call above and once at the end of Senden.
            Assert.Equal(2, refreshed);
            var sent = Assert.Single(ela.SendedData);
            Assert.Equal("a.xml", sent.Datei);
            Assert.Equal(LogEntryType.Erfolgreich, sent.Status);
            Assert.Contains("4711", sent.Meldung);
            Assert.False(File.Exists(complete));
            var waiting = Assert.Single(ela.SendData);
            Assert.Equal("b.xml", waiting.Datei);
            Assert.Equal(LogEntryType.Fehler, waiting.Status);
            Assert.Equal("PolicyholderName fehlt", waiting.Meldung);
            Assert.True(File.Exists(refused));
        }

        [Fact]
        public void ResendKeepsFileStoppedServiceMovesNothingAndEachDeleteEmptiesItsOwnList()
        {
            var sentFile = Antrag("Gesendet", "a.xml", "4711", "Hans Meier");
            var waitingFile = Antrag("Senden", "b.xml", "4712", "Eva Schmidt");
            var ela = new ElaSendClass();
            ela.Aktualisieren();

            MitDienst(() => ela.Senden(true));
            Assert.Equal(LogEntryType.Erfolgreich, Assert.Single(ela.SendedData).Status);
            Assert.True(File.Exists(sentFile));

            // No service is running now, so the call fails, the catch marks the entry Fehler and
            // the file stays in Senden.
            ela.Senden(false);
            Assert.Equal(LogEntryType.Fehler, Assert.Single(ela.SendData).Status);
            Assert.True(File.Exists(waitingFile));
            Assert.Single(ela.SendedData);

            // Loeschen removes only the waiting files and leaves the sent one.
            ela.Loeschen();
            Assert.Empty(ela.SendData);
            Assert.True(File.Exists(sentFile));
            ela.LoeschenGesendet();
            Assert.Empty(ela.SendedData);
            Assert.False(File.Exists(sentFile));
        }
    }
}
