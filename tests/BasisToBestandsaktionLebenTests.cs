/*
 * Runs BasisToBestandsaktionLeben.exe through Mono.Run on files in a temporary directory and
 * checks the CSV it writes: the output name derived from the input, the fixed header, and data
 * rows where one person fills both the VP1 and VN blocks, VP2 stays empty and the row ends with N.
 */
using System;
using System.IO;
using Xunit;

namespace tests
{
    public class BasisToBestandsaktionLebenTests
    {
        [Fact]
        public void WorkbookBecomesImportCsvNamedAfterIt()
        {
            var dir = Mono.TempDir();
            var input = Path.Combine(dir, "Basis.xlsx");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "Basis.xlsx"), input);

            Mono.Run("BasisToBestandsaktionLeben.exe", input);

            var lines = File.ReadAllLines(Path.Combine(dir, "Basis.csv"));
            Assert.Equal(3, lines.Length);
            // 1 + 15 + 15 + 15 + 2 fields: Kundennummer Extern, three person blocks, then
            // NuernbergerBestandsaktion and Vorgabewert.
            Assert.Equal(48, lines[0].Split(';').Length);
            Assert.StartsWith("Kundennummer Extern;VP1_Titel;VP1_Anrede;", lines[0]);
            Assert.EndsWith(";VP2_Steuernummer;NuernbergerBestandsaktion;Vorgabewert", lines[0]);
            // "Müller; Sohn" is quoted for its semicolon, and "Hauptstr. 12a" splits at its first
            // digit with the space trimmed.
            var first = "Dr.;Herr;\"Müller; Sohn\";Hans;Hauptstr.;12a;90402;Nürnberg;;;01.01.1970;m;Arzt;;;";
            Assert.Equal(";" + first + first + new string(';', 15) + "N;", lines[1]);
            var second = ";Frau;Schmidt;\"Anna \"\"Ann\"\"\";Am Ring;3;80331;München;;;01.01.1985;w;Lehrerin;;;";
            Assert.Equal(";" + second + second + new string(';', 15) + "N;", lines[2]);
        }

        [Fact]
        public void CsvInputGetsOutSuffixExplicitNameIsKeptAndMissingColumnsStayEmpty()
        {
            var dir = Mono.TempDir();
            var input = Path.Combine(dir, "Basis.csv");
            File.WriteAllText(input, "Name;Vorname\nMeier;Eva\n");
            var explicitOutput = Path.Combine(dir, "Import.csv");

            // With one argument, Basis.csv would become its own output name, so the program writes
            // Basis-out.csv.
            Mono.Run("BasisToBestandsaktionLeben.exe", input);
            Mono.Run("BasisToBestandsaktionLeben.exe", input, explicitOutput);

            // Only Name and Vorname have columns. The 12 separators after Vorname close its 11
            // empty fields and the block.
            var block = ";;Meier;Eva" + new string(';', 12);
            foreach (var output in new[] { Path.Combine(dir, "Basis-out.csv"), explicitOutput })
            {
                Assert.Equal(";" + block + block + new string(';', 15) + "N;", File.ReadAllLines(output)[1]);
            }
        }
    }
}
