/*
 * Converts the first worksheet of an Excel workbook into a semicolon-separated CSV file with a
 * fixed 48-column layout. Excel is driven through late-bound COM automation. The first row of the
 * sheet's used range maps header texts to column positions. Every later row is rebuilt field by
 * field from those positions, and values are quoted through escapes. Excel is closed in the
 * finally block whether or not the conversion succeeds, and any error is shown in a message box.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace BasisToBestandsaktionLeben
{
    class Program
    {
        /// <summary>
        /// Takes the input workbook path from args[0] and an optional output path from args[1];
        /// extra arguments are ignored.
        /// </summary>
        static void Main(string[] args)
        {
            // Declared outside the try so the finally block can still close a workbook or Excel
            // instance created before a failure.
            dynamic xlApp = null;
            dynamic xlWorkBook = null;
            try
            {
                if (args.Count() < 1)
                {
                    throw new Exception("Bitte mindestens einen Parameter angeben.");
                }
                string inputfile = args[0];
                string outputfile = String.Empty;
                if (args.Count() == 1)
                {
                    int idot;
                    // Without a dot in the file name itself, the whole input name is kept.
                    outputfile = inputfile;
                    // The dot only counts if it comes after the last slash or backslash, so
                    // "C:\data\liste.xlsx" becomes "C:\data\liste".
                    if ((idot = inputfile.LastIndexOf('.')) > inputfile.LastIndexOfAny(@"\/".ToCharArray()))
                    {
                        outputfile = inputfile.Substring(0, idot);
                    }
                    // An input ending in ".csv" would be overwritten by its own output, so
                    // "liste.csv" becomes "liste-out.csv".
                    if ((outputfile + ".csv") == (inputfile))
                    {
                        outputfile += "-out";
                    }
                    outputfile += ".csv";
                }
                else
                {
                    outputfile = args[1];
                }
                // Maps each trimmed header text to its 1-based column; a name with no entry reads
                // back as null, and that field is left empty.
                var fieldids = new Hashtable();

                xlApp = Microsoft.VisualBasic.Interaction.CreateObject("Excel.Application");
                xlWorkBook = xlApp.Workbooks.Open(inputfile);

                //1.Tabellenblatt, 1.Row
                var range = xlWorkBook.Worksheets.Item(1).UsedRange;

                // Column indexes are relative to UsedRange, which the row loop also reads, so they
                // stay aligned even if the used area does not start at A1. Hashtable.Add throws on
                // a repeated header, which aborts the run.
                for (var iCol = 1; iCol <= range.Columns.Count; iCol++)
                {
                    string sfield = range.Cells[1, iCol].Text;
                    if (!String.IsNullOrWhiteSpace(sfield))
                    {
                        fieldids.Add(sfield.Trim(), iCol);
                    }
                }

                // Overwrites any existing file and writes in the system's default encoding.
                using (var writer = new StreamWriter(outputfile, false, Encoding.Default))
                {
                    var sout = string.Empty;
                    for (var row = 1; row <= range.Rows.Count; row++)
                    {
                        // The sheet's own header row is not copied; the fixed target header is
                        // written instead.
                        if (row == 1)
                        {
                            //Kopfzeile
                            sout = "Kundennummer Extern;VP1_Titel;VP1_Anrede;VP1_Name;VP1_Vorname;VP1_Straße;VP1_Hausnummer;VP1_Postleitzahl;VP1_Ort;VP1_Telefonnummer;VP1_Emailadresse;VP1_Geburtsdatum;VP1_Geschlecht;VP1_Beruf;VP1_BereitsKunde;VP1_Steuernummer;VN_Titel;VN_Anrede;VN_Name;VN_Vorname;VN_Straße;VN_Hausnummer;VN_Postleitzahl;VN_Ort;VN_Telefonnummer;VN_Emailadresse;VN_Geburtsdatum;VN_Geschlecht;VN_Beruf;VN_BereitsKunde;VN_Steuernummer;VP2_Titel;VP2_Anrede;VP2_Name;VP2_Vorname;VP2_Straße;VP2_Hausnummer;VP2_Postleitzahl;VP2_Ort;VP2_Telefonnummer;VP2_Emailadresse;VP2_Geburtsdatum;VP2_Geschlecht;VP2_Beruf;VP2_BereitsKunde;VP2_Steuernummer;NuernbergerBestandsaktion;Vorgabewert";
                        }
                        else
                        {
                            // The external customer number is always left empty.
                            sout = ";"; //Kundennummer Extern
                            // The first pass fills the VP1 block and the second fills the VN
                            // block, both from the same source cells. Each pass emits 15 fields,
                            // each followed by a separator.
                            for (var i = 0; i < 2; i++)
                            {
                                int? col;

                                //Titel
                                if ((col = (int?)fieldids["Titel"]).HasValue)
                                    sout += escapes(range.Cells[row, col].Text);

                                sout += ";"; //Anrede
                                if ((col = (int?)fieldids["Anrede"]).HasValue)
                                    sout += escapes(range.Cells[row, col].Text);

                                sout += ";"; //Name
                                if ((col = (int?)fieldids["Name"]).HasValue)
                                    sout += escapes(range.Cells[row, col].Text);

                                sout += ";"; //Vorname
                                if ((col = (int?)fieldids["Vorname"]).HasValue)
                                    sout += escapes(range.Cells[row, col].Text);

                                sout += ";"; //Straße, Hausnummer
                                if ((col = (int?)fieldids["Strasse"]).HasValue)
                                {
                                    string stf = range.Cells[row, col].Text;

                                    //Hausnummer
                                    var strHNr = string.Empty;
                                    // The street is split at its first digit, e.g. "Hauptstraße
                                    // 12a" gives "Hauptstraße " and "12a", and escapes trims the
                                    // trailing space.
                                    var ihnr = stf.IndexOfAny("1234567890".ToCharArray());
                                    if (ihnr > -1)
                                    {
                                        strHNr = stf.Substring(ihnr, stf.Length - ihnr);
                                        stf = stf.Substring(0, ihnr);
                                    }

                                    sout += escapes(stf);
                                    sout += ";"; //Hausnummer
                                    sout += escapes(strHNr);
                                    sout += ";"; //Postleitzahl
                                }
                                else
                                {
                                    // Empty Straße and Hausnummer; this keeps PLZ in the same
                                    // position as the branch above.
                                    sout += ";;";
                                }

                                //Postleitzahl
                                if ((col = (int?)fieldids["PLZ"]).HasValue)
                                    sout += escapes(range.Cells[row, col].Text);

                                sout += ";"; //Ort
                                if ((col = (int?)fieldids["Ort"]).HasValue)
                                    sout += escapes(range.Cells[row, col].Text);

                                // Telefonnummer and Emailadresse have no source column and stay
                                // empty.
                                sout += ";"; //Telefonnummer
                                sout += ";"; //Emailadresse
                                sout += ";"; //Geburtsdatum
                                if ((col = (int?)fieldids["Geburtsdatum"]).HasValue)
                                    sout += escapes(range.Cells[row, col].Text);

                                sout += ";"; //Geschlecht
                                if ((col = (int?)fieldids["Geschlecht"]).HasValue)
                                    sout += escapes(range.Cells[row, col].Text);

                                sout += ";"; //Beruf
                                // The occupation is read from the column headed "Beruf VP".
                                if ((col = (int?)fieldids["Beruf VP"]).HasValue)
                                    sout += escapes(range.Cells[row, col].Text);

                                sout += ";"; //BereitsKunde
                                sout += ";"; //Steuernummer
                                sout += ";";
                            }

                            // Adds the 15 empty VP2 fields: 1 + 15 + 15 + 15 fields, plus
                            // NuernbergerBestandsaktion = "N" and an empty Vorgabewert, matches
                            // the 48 header columns.
                            sout += ";;;;;;;;;;;;;;;"; //weitere Felder
                            sout += "N;"; //Nuernberger Bestandsaktion
                        }

                        // A source row with no values yields only separators and the fixed "N", so
                        // it is skipped. The header row always passes.
                        if (!string.IsNullOrWhiteSpace(sout.Replace(";", "").Replace("N", "")))
                        {
                            writer.WriteLine(sout);
                        }
                    }
                    writer.Close();
                }
            }
            catch (Exception ex)
            {
                // Missing arguments, a workbook that cannot be opened, duplicate headers and write
                // errors all end up here.
                MessageBox.Show(ex.Message, "BasisToBestandsaktionLeben", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (xlWorkBook != null)
                {
                    // Passing false closes the workbook without saving it.
                    xlWorkBook.Close(false);
                }
                if (xlApp != null)
                {
                    xlApp.Quit();
                }
            }
        }

        /// <summary>
        /// Doubles embedded quotes, then wraps the value in quotes if it contains a semicolon,
        /// quote or newline, e.g. Sag "Hi" becomes "Sag ""Hi""".
        /// </summary>
        static string escapes(string csvitem)
        {
            if (csvitem.Contains(@""""))
            {
                csvitem = csvitem.Replace(@"""", @"""""");
            }
            if (csvitem.IndexOfAny(";\"\n".ToCharArray()) > -1)
            {
                csvitem = "\"" + csvitem + "\"";
            }
            // Trim runs after quoting, so a quoted value keeps any spaces inside its quotes.
            return csvitem.Trim();
        }
    }
}
