// Stand-in for the DDBAC IBAN converter (DDBAC.Net.IbanKonverter): the German IBAN from bank code and account number
// (check digits by ISO 7064 MOD 97-10) and the BIC from the bank-code table Bankleitzahlen.txt shipped with it.
// The banks' special rules for IBAN formation are not known to it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace DDBAC.Net.IbanKonverter
{
    public interface IBACIbanKonverterResponse
    {
        bool Success { get; }

        string Iban { get; }

        string Bic { get; }
    }

    public interface IBACIbanKonverter
    {
        IBACIbanKonverterResponse RetrieveIbanAndBic(string bankCode, string accountNumber, object options);
    }

    public class BACIbanKonverterResponse : IBACIbanKonverterResponse
    {
        public bool Success { get; internal set; }

        public string Iban { get; internal set; }

        public string Bic { get; internal set; }
    }

    public class BACIbanKonverter : IBACIbanKonverter
    {
        private static readonly Lazy<Dictionary<string, string>> BicByBankCode = new Lazy<Dictionary<string, string>>(LoadBankCodes);

        /// <summary>
        /// Fails for a bank code other than 8 digits or an account number other than 1 to 10 digits; an unknown bank
        /// code gives the IBAN without BIC.
        /// </summary>
        public IBACIbanKonverterResponse RetrieveIbanAndBic(string bankCode, string accountNumber, object options)
        {
            var response = new BACIbanKonverterResponse();
            if (!IsDigits(bankCode, 8, 8) || !IsDigits(accountNumber, 1, 10))
            {
                return response;
            }

            string bban = bankCode + accountNumber.PadLeft(10, '0');
            // DE = 13 14, check digits 00 at the end; the check digits make the whole number leave 1 modulo 97.
            int checkDigits = 98 - Mod97(bban + "131400");
            string bic;
            BicByBankCode.Value.TryGetValue(bankCode, out bic);

            response.Success = true;
            response.Iban = "DE" + checkDigits.ToString("00", CultureInfo.InvariantCulture) + bban;
            response.Bic = bic ?? string.Empty;
            return response;
        }

        private static bool IsDigits(string text, int minLength, int maxLength)
        {
            return text != null && text.Length >= minLength && text.Length <= maxLength && text.All(c => c >= '0' && c <= '9');
        }

        private static int Mod97(string digits)
        {
            int remainder = 0;
            foreach (char c in digits)
            {
                remainder = (remainder * 10 + (c - '0')) % 97;
            }

            return remainder;
        }

        private static Dictionary<string, string> LoadBankCodes()
        {
            var table = new Dictionary<string, string>(StringComparer.Ordinal);
            using (var stream = typeof(BACIbanKonverter).Assembly.GetManifestResourceStream("DDBAC.Net.IbanKonverter.Bankleitzahlen.txt"))
            using (var reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var fields = line.Split(';');
                    if (!line.StartsWith("#", StringComparison.Ordinal) && fields.Length >= 2)
                    {
                        table[fields[0].Trim()] = fields[1].Trim();
                    }
                }
            }

            return table;
        }
    }
}
