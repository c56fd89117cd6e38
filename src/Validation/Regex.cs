// Checks of form values; each check returns true when the value is NOT valid.
namespace Garsania.Validation
{
    public class Regex
    {
        // A phone number is 10 to 15 digits; field names the form field the value came from.
        public bool VerifyPhoneNumber(string value, string field)
        {
            return string.IsNullOrWhiteSpace(value) || !System.Text.RegularExpressions.Regex.IsMatch(value, @"^\d{10,15}$");
        }
    }
}
