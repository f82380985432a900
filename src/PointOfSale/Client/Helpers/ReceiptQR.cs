/*
 * Packs five receipt fields into one Base64 string. Each field becomes a tag byte, a length byte
 * and its UTF-8 bytes, all first written as one hex string and then turned into bytes. QrEncoding
 * drives the flow: it uses ToHexString for the seller name, ToHexString2 for the other four
 * values, and HexStringToHex for the final conversion.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace PointOfSale.Client.Helpers
{
    public class ReceiptQR
    {
        public static string QrEncoding(string seller_name, string vat_registration_no, DateTime time_stamp, string Invoice_tot_in_vat, string vat_total)
        {
            // The value is formatted as given, in invariant culture and to whole seconds, with Z
            // appended after it.
            string str_time_stamp = time_stamp.ToString("yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "Z";

            Tuple<string, int> hex_seller_name = ToHexString(seller_name);
            Tuple<string, int> hex_vat_registration_no = ToHexString2(vat_registration_no);
            Tuple<string, int> hex_time_stamp = ToHexString2(str_time_stamp);
            Tuple<string, int> hex_Invoice_tot_in_vat = ToHexString2(Invoice_tot_in_vat);
            Tuple<string, int> hex_vat_total = ToHexString2(vat_total);



            // Each field is tag, length, value. Tags 1 to 5 and the byte counts go through X2 as
            // two hex digits, so seller name "ABC" starts the string as 01 03 414243. The
            // lowercase result still parses, since base-16 parsing accepts either case.
            string hex_str = string.Format(@"{0:X2}" + //Field Number

                                   @"{1:X2}" + //Length

                                   @"{2}" +    //Hex

                                   @"{3:X2}" +

                                   @"{4:X2}" +

                                   @"{5}" +

                                   @"{6:X2}" +

                                   @"{7:X2}" +

                                   @"{8}" +

                                   @"{9:X2}" +

                                   @"{10:X2}" +

                                   @"{11}" +

                                   @"{12:X2}" +

                                   @"{13:X2}" +

                                   @"{14}",

                                                   1,

                                                   hex_seller_name.Item2,

                                                   hex_seller_name.Item1,



                                                   2,

                                                   hex_vat_registration_no.Item2,

                                                   hex_vat_registration_no.Item1,

                                                   3,



                                                   hex_time_stamp.Item2,

                                                   hex_time_stamp.Item1,



                                                   4,

                                                   hex_Invoice_tot_in_vat.Item2,

                                                   hex_Invoice_tot_in_vat.Item1,



                                                   5,



                                                   hex_vat_total.Item2,

                                                   hex_vat_total.Item1).ToLower();

            var convert = Convert.ToBase64String(HexStringToHex(hex_str));

            return convert;



        }

        /// <summary>
        /// Reads the string two characters at a time as base-16 bytes, so "0a1f" gives {0x0A,
        /// 0x1F}. With an odd length the last character is left out, because the array length
        /// rounds down.
        /// </summary>
        public static byte[] HexStringToHex(string inputHex)

        {

            var resultantArray = new byte[inputHex.Length / 2];

            for (var i = 0; i < resultantArray.Length; i++)

            {

                resultantArray[i] = Convert.ToByte(inputHex.Substring(i * 2, 2), 16);

            }

            return resultantArray;

        }



        /// <summary>
        /// Returns the hex text written with format "X" and the UTF-8 byte count, which QrEncoding
        /// uses as the length byte.
        /// </summary>
        public static Tuple<string, int> ToHexString(string str)

        {

            var sb = new StringBuilder();



            var bytes = Encoding.UTF8.GetBytes(str.ToArray());

            foreach (var t in bytes)

            {

                sb.Append(t.ToString("X"));

            }
            return Tuple.Create(sb.ToString(), bytes.Length);

        }

        /// <summary>
        /// Same as ToHexString but with "X2". Each byte is always two digits, so the hex string is
        /// twice the byte count long, which is what HexStringToHex expects.
        /// </summary>
        public static Tuple<string, int> ToHexString2(string str)

        {

            var sb = new StringBuilder();



            var bytes = Encoding.UTF8.GetBytes(str.ToArray());

            foreach (var t in bytes)

            {

                sb.Append(t.ToString("X2"));

            }
            return Tuple.Create(sb.ToString(), bytes.Length);

        }

        /// <summary>
        /// Returns only the hex text of the UTF-8 bytes, written with format "X" and with no byte
        /// count.
        /// </summary>
        public static string ToHexString(string str, EncodingInfo e)

        {

            var sb = new StringBuilder();



            var bytes = Encoding.UTF8.GetBytes(str);

            foreach (var t in bytes)

            {

                sb.Append(t.ToString("X"));

            }

            return sb.ToString();

        }

    }
}
