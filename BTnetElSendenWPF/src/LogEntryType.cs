/*
 * Defines the two log entry outcomes, failure and success, with explicit values 1 and 2.
 */
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using BTnetElSendenWPF.ElaService;
using System.Windows.Threading;
using System.Xml.Serialization;
using System.ServiceModel;

namespace BTnetElSendenWPF
{
    public enum LogEntryType
    {
        Fehler = 1,
        Erfolgreich = 2
    }
}
