using System.Security.Claims;
using System.Text.Json;

namespace PointOfSale.Client.Helpers
{
    /// <summary>
    /// Reads the claims from the middle segment of a token; the signature is not checked here.
    /// </summary>
    public static class JwtParser
    {
        public static IEnumerable<Claim> ParseClaimsFromJwt(string jwt)
        {
            // Needs at least two dot-separated segments, or indexing element 1 throws.
            var payload = jwt.Split('.')[1];
            var jsonBytes = ParseBase64WithoutPadding(payload);
            var keyValuePairs = JsonSerializer.Deserialize<Dictionary<string, object>>(jsonBytes);

            return keyValuePairs!.Select(kvp => new Claim(kvp.Key, kvp.Value.ToString()!));
        }

        private static byte[] ParseBase64WithoutPadding(string base64)
        {
            // Restores the padding the token format strips and maps '-' and '_' to '+' and '/'; a
            // length of 1 mod 4 is left as is, and decoding then throws.
            base64 = base64.Replace('-', '+').Replace('_', '/');
            switch (base64.Length % 4)
            {
                case 2: base64 += "=="; break;
                case 3: base64 += "="; break;
            }
            return Convert.FromBase64String(base64);
        }
    }
    
    


}
