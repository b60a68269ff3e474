/*
 * Validates identifier strings by length and, for CheckINN and CheckERN, by check digits,
 * returning an int status where 0 means valid and 1 means null or blank input. Each method trims
 * its input first. The two check-digit methods rebuild the expected digits from the leading ones
 * with the weight tables below and compare the result with the input; CheckKPP and CheckOKTMO only
 * test length.
 */
namespace MathFunc
{
    public static class BasicChecks
    {
        /// <summary>
        /// Other results: 7 for non-digits, 2 when Both gets a length other than 10 or 12, 3 when
        /// UInn gets one other than 10, 4 when FInn gets one other than 12, 5 for a check-digit
        /// mismatch, 6 for any other mode.
        /// </summary>
        public static int CheckINN(string value, CheckInnTypeEnum mode)
        {
            if (value == null) return 1;
            value = value.Trim();
            if (value.Length == 0) return 1;
            // NumberStyles.None takes digits only, so a leading sign also gives 7.
            if (!Int64.TryParse(value, System.Globalization.NumberStyles.None, null, out _)) return 7;
            // The digit test comes first, so an unknown mode returns 6 only for all-digit input,
            // and values too large for Int64 give 7 before any length test.
            if (mode == CheckInnTypeEnum.Both || mode == CheckInnTypeEnum.UInn || mode == CheckInnTypeEnum.FInn)
            {
                string _value;
                int sum;
                if (mode == CheckInnTypeEnum.Both)
                {
                    if (value.Length == 10)
                    {
                        _value = value.Substring(0, 9);
                        sum = 0;
                        for (int i = 0; i < 9; i++)
                            sum += Int32.Parse(_value[i].ToString()) * Check10Codes[i];
                        // The check digit is 11 minus the weighted sum mod 11, with 10 and 11
                        // written as "0"; for "100000000" the sum is 31, remainder 9, digit 2, so
                        // "1000000002" passes.
                        sum = 11 - (sum % 11);
                        if (sum < 10) { _value += sum.ToString(); }
                        else { _value += "0"; }
                        if (_value != value) return 5;
                    }
                    else if (value.Length == 12)
                    {
                        // Twelve-digit values carry two check digits: the first weights ten digits
                        // with Check12Codes shifted by one, the second weights eleven digits,
                        // including the first check digit, with the full table. For "1000000000":
                        // 11 − 37 mod 11 = 7, then 11 − (41 + 7·3) mod 11 = 4, giving
                        // "100000000074".
                        _value = value.Substring(0, 10);
                        sum = 0;
                        for (int i = 0; i < 10; i++)
                            sum += Int32.Parse(_value[i].ToString()) * Check12Codes[i + 1];
                        sum = 11 - (sum % 11);
                        if (sum < 10) { _value += sum.ToString(); }
                        else { _value += "0"; }
                        sum = 0;
                        for (int i = 0; i < 11; i++)
                            sum += Int32.Parse(_value[i].ToString()) * Check12Codes[i];
                        sum = 11 - (sum % 11);
                        if (sum < 10) { _value += sum.ToString(); }
                        else { _value += "0"; }
                        if (_value != value) return 5;
                    }
                    else return 2;
                }
                else if (mode == CheckInnTypeEnum.UInn)
                {
                    if (value.Length == 10)
                    {
                        // Same rule as the ten-digit Both branch, but other lengths give 3.
                        _value = value.Substring(0, 9);
                        sum = 0;
                        for (int i = 0; i < 9; i++)
                            sum += Int32.Parse(_value[i].ToString()) * Check10Codes[i];
                        sum = 11 - (sum % 11);
                        if (sum < 10) { _value += sum.ToString(); }
                        else { _value += "0"; }
                        if (_value != value) return 5;
                    }
                    else return 3;
                }
                if (mode == CheckInnTypeEnum.FInn)
                {
                    if (value.Length == 12)
                    {
                        // Same rule as the twelve-digit Both branch, but other lengths give 4.
                        _value = value.Substring(0, 10);
                        sum = 0;
                        for (int i = 0; i < 10; i++)
                            sum += Int32.Parse(_value[i].ToString()) * Check12Codes[i + 1];
                        sum = 11 - (sum % 11);
                        if (sum < 10) { _value += sum.ToString(); }
                        else { _value += "0"; }
                        sum = 0;
                        for (int i = 0; i < 11; i++)
                            sum += Int32.Parse(_value[i].ToString()) * Check12Codes[i];
                        sum = 11 - (sum % 11);
                        if (sum < 10) { _value += sum.ToString(); }
                        else { _value += "0"; }
                        if (_value != value) return 5;
                    }
                    else return 4;
                }
                return 0;
            }
            return 6;
        }

        public static int CheckKPP(string value)
        {
            if (value == null) return 1;
            value = value.Trim();
            if (value.Length == 0) return 1;
            // Only the length is tested, so any nine characters return 0.
            if (value.Length != 9) return 2;
            return 0;
        }

        public static int CheckOKTMO(string value)
        {
            if (value == null) return 1;
            value = value.Trim();
            if (value.Length == 0) return 1;
            // Either 8 or 11 characters passes, with no digit test.
            if (!((value.Length == 11) || (value.Length == 8))) return 2;
            return 0;
        }

        public static int CheckERN(string value)
        {
            if (value == null) return 1;
            value = value.Trim();
            if (value.Length == 0) return 1;
            if (value.Length != 15) return 2;
            // Dashes must sit at positions 3, 7 and 11, splitting the value into four groups of
            // three; otherwise 4 is returned.
            if ((value.Substring(3, 1) != "-") ||
                (value.Substring(7, 1) != "-") ||
                (value.Substring(11, 1) != "-")) return 4;
            value = value.Replace("-", "");
            // Extra dashes elsewhere leave fewer than 12 characters here and give 2.
            if (value.Length != 12) return 2;
            if (!Int64.TryParse(value, System.Globalization.NumberStyles.None, null, out _)) return 4;
            string _value = value.Substring(0, 10);
            int sum = 0;
            for (int i = 0; i < 10; i++)
                sum += Int32.Parse(_value[i].ToString()) * CheckERN11Codes[i];
            // Each check digit is the last decimal digit of a weighted sum, not a remainder by 11:
            // for "1000000000" the eleventh is 4 (1·4) and the twelfth 6 (1·2 + 4·6 = 26), so
            // "100-000-000-046" passes.
            _value += sum.ToString().Last();
            sum = 0;
            for (int i = 0; i < 11; i++)
                sum += Int32.Parse(_value[i].ToString()) * CheckERN12Codes[i];
            _value += sum.ToString().Last();
            if (_value != value) return 3;
            return 0;
        }

        #region static part

        /// <summary>
        /// Check10Codes weights the ten-digit check in CheckINN; Check12Codes serves both
        /// twelve-digit checks.
        /// </summary>
        static readonly int[] Check10Codes = { 31, 29, 23, 19, 17, 13, 7, 5, 3 };
        static readonly int[] Check12Codes = { 41, 37, 31, 29, 23, 19, 17, 13, 7, 5, 3 };
        /// <summary>
        /// CheckERN11Codes weights the first ten digits in CheckERN, CheckERN12Codes those ten plus
        /// the eleventh.
        /// </summary>
        static readonly int[] CheckERN11Codes = { 4, 8, 7, 4, 1, 9, 5, 3, 8, 2 };
        static readonly int[] CheckERN12Codes = { 2, 4, 8, 7, 4, 1, 9, 5, 3, 8, 6 };

        #endregion
    }
}
