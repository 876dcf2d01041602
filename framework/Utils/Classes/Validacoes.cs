// Validation of CPF and CNPJ (check digits) and of e-mail addresses.
using System.Text.RegularExpressions;

namespace Utils.Classes
{
    public static class Validacoes
    {
        public static bool ValidarCPF(string cpf)
        {
            // Non-digits are stripped, so "123.456.789-09" and "12345678909" are checked the same.
            string d = Regex.Replace(cpf ?? string.Empty, @"\D", "");
            // Rejects wrong lengths and repeated digits such as eleven 1s, which would pass the
            // digit math.
            if (d.Length != 11 || new string(d[0], 11) == d) return false;
            // The first check digit comes from 9 digits with weights 10 to 2. The second comes
            // from 10 digits, including the first, with weights 11 to 2.
            return Digito(d, 9, new[] { 10, 9, 8, 7, 6, 5, 4, 3, 2 }) == d[9] - '0'
                && Digito(d, 10, new[] { 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 }) == d[10] - '0';
        }

        public static bool ValidarCnpj(string cnpj)
        {
            string d = Regex.Replace(cnpj ?? string.Empty, @"\D", "");
            if (d.Length != 14 || new string(d[0], 14) == d) return false;
            return Digito(d, 12, new[] { 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 }) == d[12] - '0'
                && Digito(d, 13, new[] { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 }) == d[13] - '0';
        }

        public static bool ValidarEmail(string email)
        {
            // Needs exactly one @, a dot somewhere after it, and no whitespace.
            return Regex.IsMatch((email ?? string.Empty).Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        // Modulo-11 check digit of the first n digits with the given weights.
        private static int Digito(string d, int n, int[] pesos)
        {
            int soma = 0;
            for (int i = 0; i < n; i++) soma += (d[i] - '0') * pesos[i];
            int resto = soma % 11;
            // A remainder below 2 gives 0. Example: sum 200, 200 % 11 = 2, so the digit is 9.
            return resto < 2 ? 0 : 11 - resto;
        }
    }
}
