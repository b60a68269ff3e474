/*
 * Maps string income codes to two-digit group codes, and spreads a withheld sum over income groups
 * held in a 2D decimal table. KodToVid is the main lookup and Is8or10Vid builds on it. KodToVidNR
 * is a separate, shorter mapping whose unmatched codes fall to "20" rather than "07". SplitHoldSum
 * works in place on rows 1 to 25 of the caller's array: it reads incomes from column 2, writes
 * shares to column 3 and uses column 4 as scratch space for fractional remainders. No state is
 * kept between calls.
 */
namespace LogicClasses
{
    public static class Common_Func
    {
       
        public static string NumVidToStr(int k)
        {
            // Only a one-character result gets a leading zero, so 5 gives "05" and 12 stays "12";
            // -5 is already two characters and stays "-5".
            string st = k.ToString();
            if (st.Length == 1) st = "0" + st;
            return st;
        }

        public static string KodToVidNR(string value)
        {
            // Codes are matched exactly, with no trimming. The groups differ from KodToVid: "3030"
            // gives "21" here but "09" there, and unlisted codes give "20" instead of "07"; "4800"
            // gives "25" in both.
            return value switch
            {
                "1005" => "22",

                "1010" or "3030" or "3031" => "21",
                "6015" => "15",
                "4800" => "25",
                _ => "20",
            };
        }

        public static bool IsFullNeobl(string val)
        {
            // Each of these four codes maps to "10" in KodToVid, so every value true here is also
            // true for Is8or10Vid.
            return val is "2799" or "2790" or "2650" or "2651"; 
        }

        public static bool Is8or10Vid(string val)
        {
            var q = KodToVid(val);
            // "4800" is tested directly because KodToVid maps it to "25", which would otherwise
            // make this false.
            return (q == "10" || q == "08" || val == "4800"); 
        }
        //Функция для определения Вида Дохода из Кода Дохода
        public static string KodToVid(string value)
        {
            // The arm whose list holds the exact string wins; unlisted, padded or null codes fall
            // to "07", so "1010" gives "01" but " 1010" gives "07".
            return value switch
            {
                //Стяндартные
                "1010" or "1012" or "1014" => "01",
                "3010" or "3011" => "02",
                "1539" or "1541" or "1553" or "1554" or
                "1530" or "1531" or "1532" or "1533" or
                "1535" or "1536" or "1537" or "1538" or
                "1544" or "1545" or "1546" or "1547" or
                "1548" or "1549" or "1551" or "1552" or
                "9537" or "9538" or "9551" or "9552" or
                "5002" or "5005" or "5009" or "5011" or
                "5013" or "5014" or "5017" or "5020" or
                "5024" or "5026" or "5028" or "5029" => "03",
                "3023" or "1011" => "04",
                "1000" => "05",
                "1003" => "06",
                "1400" or "1401" or "1402" or "2400" => "08",
                //Переносим сюда 6009,2540
                "6009" or "2540" or "3030" or "3031" or "3032" or "3033" => "09",
                //Остальные
                "1001" or "1002" or "1004" or "1013" or
                "1540" or "1542" or "1550" or
                "1211" or "1219" or "1220" or "1300" or
                "1301" or "2000" or "2001" or "2002" or
                "2003" or "2004" or "2010" or "2012" or
                "2013" or "2014" or "2015" or "2016" or
                "2017" or "2018" or "2201" or "2202" or
                "2203" or "2204" or "2205" or "2206" or
                "2207" or "2208" or "2209" or "2210" or
                "2300" or "2301" or "2510" or "2520" or
                "2530" or "2611" or "2630" or "2640" or
                "2641" or "2650" or "2651" or "2710" or
                "2721" or "2730" or "2750" or "2760" or
                "2761" or "2762" or "2763" or "2770" or
                "2780" or "2790" or "2799" or "2800" or
                "2900" or "3012" or "3100" or "3110" or
                "4900" or "4920" or "4940" => "10",
                "6011" => "11",
                "6012" => "12",
                "6013" => "13",
                "6014" => "14",
                "1200" or "1201" or "1202" or "1203" or
                "1212" or "1213" or "1215" or "1240" or
                "1241" or "1242" or "2720" => "17",
                "1510" or "1511" or "1512" or "1520" or
                "1521" or "1560" or "1570" or "1580" or
                "4910" or "4930" => "18",
                "2610" or "2620" or "2740" or "3020" or
                "3022" or "3039" => "19",
                "1110" or "1120" => "23",
                "6024" => "24",
                "4800" => "25",
                //По умолчанию
                _ => "07",
            };
        }

        //Функция для распределения удержаний по кодам доходов при формировании Приложения №2
        public static void SplitHoldSum(ref decimal[,] Ar, decimal HS)
        {
            // Ar needs at least 26 rows and 5 columns; row 0 is never touched, and only rows with
            // a positive column 2 count as filled.
            int NVid = 0;     //количество классов доходов для которых заполнены дохода
            int k = 0;       //счетчик
            decimal IncSum = 0; //сумма доходов доходов

            //1. считаем количество заполненных видов дохода и сумму доходов
            for (int i = 1; i < 26; i++)
                if (Ar[i, 2] > 0)
                {
                    NVid++;
                    IncSum += Ar[i, 2];
                }

            //2. В зависимости от их количества выбираем вариант действий
            //NVid=0, удержанную сумму вкладываем в первую строку с заполненным столбцом 0
            if (NVid == 0)
            {
                // With no positive income, the whole sum goes to the first row with a positive
                // column 0; if there is none, nothing is written.
                for (int y = 1; y < 26; y++)
                    if (Ar[y, 0] > 0)
                    {
                        Ar[y, 3] = HS;
                        return;
                    }
            }

            //NVid=1, удержанную сумму вкладываем по заполенному дохода
            if (NVid == 1)
            {
                for (int y = 1; y < 26; y++)
                    if (Ar[y, 2] > 0)
                    {
                        Ar[y, 3] = HS;
                        return;
                    }
            }

            if (NVid > 1)
            {
                for (int i = 1; i < 26; i++)
                    if (Ar[i, 2] > 0)
                    {
                        // Each filled row gets the whole part of its share, and column 4 keeps the
                        // dropped fraction: with HS 10 and three incomes of 1, each row gets 3
                        // with 0.333... left over.
                        Ar[i, 3] = Math.Truncate(HS * Ar[i, 2] / IncSum);
                        Ar[i, 4] = HS * Ar[i, 2] / IncSum - Ar[i, 3];
                        k += (int)Math.Round(Ar[i, 3]);
                    }
                // k becomes the count of whole units still unassigned, 10 minus 9 = 1 in the
                // example; the int cast drops any fraction of HS.
                k = (int)HS - k;

                for (int i = 1; i <= k; i++)
                {
                    // Each pass gives one unit to the row with the largest leftover fraction; the
                    // strict > keeps the lowest row on ties, so the example ends as 4, 3, 3.
                    int max = 1;
                    for (int i1 = 2; i1 < 26; i1++)
                        if (Ar[i1, 4] > Ar[max, 4]) max = i1;
                    Ar[max, 3] = Ar[max, 3] + 1;
                    // Clearing the fraction stops the same row from winning twice, so a row gains
                    // at most one extra unit.
                    Ar[max, 4] = 0;
                }

            }
        }
   
    }
}
