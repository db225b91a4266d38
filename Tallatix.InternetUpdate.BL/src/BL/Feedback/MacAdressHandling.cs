/*
 * Turns a MAC address string into a masked six-byte string. The parsed address is folded into a
 * 32-bit hash, whose four bytes are written low byte first and followed by two zero bytes.
 */
using System;
using System.Net.NetworkInformation;

namespace Tallatix.InternetUpdate.BL.Feedback
{
    public class MacAdressHandling
    {

        /// <summary>
        /// Each byte is added after the running value is shifted left by 5 bits, so bits pushed
        /// past bit 31 are lost. For example, 00-00-00-00-00-01 gives 1.
        /// </summary>
        private static UInt32 CalculateHash(byte[] macAdress)
        {
            if (macAdress.Length != 6)
                throw new InvalidOperationException("maxAdress array size must be six bytes");

            uint result = 0;

            for (int i = 0; i < 6; i++)
            {
                result <<= 5;
                result += (uint)macAdress[i];
            }
            return result;
        }

        private static String MacAddressToString(byte[] bytes)
        {
            String result = string.Empty;

            for (int i = 0; i < bytes.Length; i++)
            {
                result += string.Format("{0}", bytes[i].ToString("X2"));

                if (i != bytes.Length - 1)
                    result += ":";
            }

            return result;
        }

        /// <summary>
        /// Builds the hash value of a given mac address.
        /// </summary>
        public static string GetHashedMacAdress(string macAdress)
        {
            // Colons become hyphens and hex letters become upper case, so both separator styles
            // reach PhysicalAddress.Parse in the same form. A string it cannot parse makes it
            // throw.
            macAdress = macAdress.Replace(':', '-').ToUpperInvariant();

            PhysicalAddress physicalAddress = PhysicalAddress.Parse(macAdress);

            UInt32 hash = CalculateHash(physicalAddress.GetAddressBytes());

            byte[] encode = new byte[6] { 0, 0, 0, 0, 0, 0 };

            int index = 0;
            // Only indexes 0 to 3 are filled, so the result always ends in :00:00. A hash of 1
            // gives 01:00:00:00:00:00.
            while (index < 4)
            {
                encode[index] = (byte)(hash & 0xFF);
                hash >>= 8;
                index ++;
            }

            string hashedMacAddress = MacAddressToString(encode);
 

            return hashedMacAddress;
        }
    }
}
