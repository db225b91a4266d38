// Host verbs for part 017 (DATEV import/export): the host program's calls on the LannetraDatev.* COM classes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Lannetra.Common.Datev.ImExport.Interop;

namespace Host
{
    public static partial class Verbs
    {
        private static readonly CultureInfo De = new CultureInfo("de-DE");
        private static readonly string[] BankProps = { "Bankleitzahl", "BankBezeichnung", "BankKontonummer", "LanderKennzeichen", "Iban", "IbanKorrekt", "SwiftCode", "AbwKontoinhaber", "KennzHauptbankverb", "BankverbGultigVon", "BankverbGultigBis" };

        /// <summary>DatevImport &lt;file&gt;: prints the header and every record of a DATEV ASCII file.</summary>
        public static int DatevImport(string[] args)
        {
            try
            {
                var import = new DatevImportCom();
                import.Initialize(2, args[0]);
                var header = import.GetHeader();
                Console.WriteLine("Header: " + Show(header, typeof(IDatevHeader)));
                for (int n = 1; ; n++)
                {
                    object record;
                    string text;
                    switch (header.DatenKategorie)
                    {
                        case 21:
                            record = import.GetBooking();
                            text = Show(record, typeof(IDatevBookingRecord), Walk(8, "Beleginfo", "GetBeleginformationArt", "BeleginfoArt", "GetBeleginformationInhalt", "BeleginfoInhalt"),
                                Walk(20, "Zusatzinfo", "GetZusatzinformationArt", "ZusatzinfoArt", "GetZusatzinformationInhalt", "ZusatzinfoInhalt"));
                            break;
                        case 16:
                            record = import.GetAccount();
                            text = Show(record, typeof(IDatevPersonalAccountRecord), Walk(10, "Bank", new[] { "GetBank" }.Concat(BankProps).ToArray()),
                                Walk(15, "IndivFeld", "GetIndividualFeld", "IndivFeld"));
                            break;
                        default:
                            record = import.GetImpersonalAccount();
                            text = Show(record, typeof(IDatevImpersonalAccountRecord));
                            break;
                    }
                    if (record == null)
                    {
                        return 0;
                    }
                    Console.WriteLine("Record " + n + ": " + text);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + (e.InnerException ?? e).Message);
                return 1;
            }
        }

        /// <summary>
        /// DatevExport &lt;input.txt&gt; &lt;out.csv&gt;: sections [Header], [Booking], [Account], [ImpersonalAccount] of
        /// Property=Value lines (a bare method name such as AddBank is called) fill the *Com records, then Save.
        /// </summary>
        public static int DatevExport(string[] args)
        {
            var export = new DatevExportCom();
            export.Initialize(2);
            object record = null;
            try
            {
                foreach (var raw in File.ReadAllLines(args[0]).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).Concat(new[] { "[End]" }))
                {
                    if (raw.StartsWith("["))
                    {
                        if (record is IDatevHeader h) export.AddHeader(h);
                        if (record is IDatevBookingRecord b) export.AddBooking(b);
                        if (record is IDatevPersonalAccountRecord a) export.AddAccount(a);
                        if (record is IDatevImpersonalAccountRecord i) export.AddImpersonalAccount(i);
                        record = raw == "[Header]" ? new DatevHeaderCom() : raw == "[Booking]" ? new DatevBookingRecordCom()
                            : raw == "[Account]" ? new DatevPersonalAccountRecordCom() : raw == "[ImpersonalAccount]" ? (object)new DatevImpersonalAccountRecordCom() : null;
                        continue;
                    }
                    var eq = raw.IndexOf('=');
                    if (eq < 0)
                    {
                        record.GetType().GetMethod(raw).Invoke(record, null);
                        continue;
                    }
                    var p = record.GetType().GetProperty(raw.Substring(0, eq).Trim());
                    var value = raw.Substring(eq + 1).Trim();
                    p.SetValue(record, p.PropertyType == typeof(DateTime) ? DateTime.Parse(value, De) : Convert.ChangeType(value, p.PropertyType, De));
                }
                export.Save(args[1]);
                Console.WriteLine("Saved " + args[1]);
                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + (e.InnerException ?? e).Message);
                return 1;
            }
        }

        /// <summary>DatevFilename &lt;category&gt;: the file name the export suggests (16, 20, 21, 44).</summary>
        public static int DatevFilename(string[] args)
        {
            var export = new DatevExportCom();
            export.Initialize(2);
            Console.WriteLine(export.GenerateFilename(int.Parse(args[0])));
            return 0;
        }

        private static Tuple<int, string, string[]> Walk(int count, string name, params string[] steps)
        {
            return Tuple.Create(count, name, steps);
        }

        /// <summary>
        /// Name=value of every set property; walked values (Get method, then its properties) follow per index.
        /// </summary>
        private static string Show(object record, Type type, params Tuple<int, string, string[]>[] walks)
        {
            if (record == null)
            {
                return null;
            }
            var walked = walks.SelectMany(w => w.Item3).ToList();
            var parts = type.GetProperties().Where(p => !walked.Contains(p.Name)).Select(p => Value(p.Name, p.GetValue(record))).ToList();
            foreach (var walk in walks)
            {
                for (int i = 1; i <= walk.Item1; i++)
                {
                    var values = new List<string>();
                    foreach (var step in walk.Item3)
                    {
                        var method = record.GetType().GetMethod(step);
                        if (method != null)
                        {
                            method.Invoke(record, null);
                        }
                        else
                        {
                            values.Add(Value(step, record.GetType().GetProperty(step).GetValue(record)));
                        }
                    }
                    values.RemoveAll(v => v == null);
                    if (values.Count > 0)
                    {
                        parts.Add(walk.Item2 + " " + i + " {" + string.Join("; ", values) + "}");
                    }
                }
            }
            return string.Join("; ", parts.Where(v => v != null));
        }

        private static string Value(string name, object value)
        {
            if (value == null || value.Equals("") || value.Equals(0) || value.Equals(0L) || value.Equals(0.0) || value.Equals(DateTime.MinValue))
            {
                return null;
            }
            return name + "=" + (value is DateTime d ? d.ToString("dd.MM.yyyy") : Convert.ToString(value, De));
        }
    }
}
