/*
 * Builds a Base64 payload from five invoice fields laid out as tag, length, value. Each field is
 * UTF-8 encoded to hex and prefixed with its tag, 1 to 5 in order, and its byte count as hex. The
 * joined hex string is turned back into bytes and Base64-encoded. NewStruct pairs a hex string
 * with the byte count of the text it came from.
 */
using NPOI.OpenXmlFormats.Dml;
using Stimulsoft.Base.Json.Linq;
using System.Globalization;
using System.Text;

namespace GaldaTra.Common.Helper;

public class NewStruct
{
	public NewStruct(string value, int length)
	{
		Length = length;
		Value = value;
	}
	public int Length { get; set; }
	public string Value { get; set; }
}
public class QrEncodingClass
{


	public static string QrEncoding(string seller_name, string vat_registration_no, DateTime time_stamp, string Invoice_tot_in_vat, string vat_total)
	{
		// The literal "Z" is appended without converting time_stamp, and the invariant culture
		// keeps the digits and separators fixed.
		string timestamp = time_stamp.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) + "Z";

		NewStruct sellerField = ToHexString(seller_name);
		NewStruct vatNumberField = ToHexString2(vat_registration_no);
		NewStruct timestampField = ToHexString2(timestamp);
		NewStruct totalWithVatField = ToHexString2(Invoice_tot_in_vat);
		NewStruct vatTotalField = ToHexString2(vat_total);

		// Example: tag 2 with value "12" gives bytes 0x31 0x32 of length 2, so the field reads
		// "02" "02" "3132".
		string tlvHex = $"{1:X2}{sellerField.Length:X2}{sellerField.Value}{2:X2}{vatNumberField.Length:X2}{vatNumberField.Value}{3:X2}{timestampField.Length:X2}{timestampField.Value}{4:X2}{totalWithVatField.Length:X2}{totalWithVatField.Value}{5:X2}{vatTotalField.Length:X2}{vatTotalField.Value}";

		return Convert.ToBase64String(HexStringToHex(tlvHex.ToLower()));
	}

	
	/// <summary>
	/// Example: "0A1F" gives bytes 0x0A and 0x1F. An odd final character is dropped by the integer
	/// division, and a non-hex pair throws FormatException.
	/// </summary>
	public static byte[] HexStringToHex(String inputHex)
	{
		var resultantArray = new byte[inputHex.Length / 2];
		for (var i = 0; i < resultantArray.Length; i++)
		{
			resultantArray[i] = Convert.ToByte(inputHex.Substring(i * 2, 2), 16);
		}
		return resultantArray;
	}


	public static NewStruct ToHexString(string str)
	{
		StringBuilder builder = new();
		byte[] bytes = Encoding.UTF8.GetBytes(str.ToArray());
		foreach (byte b in bytes)
		{
			builder.Append(b.ToString("X"));
		}

		return new NewStruct(builder.ToString(), bytes.Length);
	}

	/// <summary>
	/// "X2" pads each byte to two digits, so byte 10 becomes "0A" and the string is twice the byte
	/// count.
	/// </summary>
	public static NewStruct ToHexString2(string str)
	{
		StringBuilder builder = new();
		byte[] bytes = Encoding.UTF8.GetBytes(str.ToArray());

		foreach (byte b in bytes)
		{
			builder.Append(b.ToString("X2"));
		}

		return new NewStruct(builder.ToString(), bytes.Length);
	}

	public static string ToHexString(string str, EncodingInfo? e)
	{
		StringBuilder builder = new();
		byte[] bytes = Encoding.UTF8.GetBytes(str);

		foreach (byte b in bytes)
		{
			builder.Append(b.ToString("X"));
		}

		return builder.ToString();
	}
}
