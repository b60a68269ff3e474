/*
 * Reads reference lists from XML with LINQ to XML and turns them into "code text" strings or into
 * IncomeXML and DeductionXML objects. There are two sources. Files on disk, checked with
 * File.Exists first, hold inspections, countries and currency rates. Manifest resources of the
 * executing assembly, named by the caller, hold incomes, deductions and the SpDUL list. Every call
 * parses its document anew, with no caching or shared state, so the methods can be called in any
 * order. MaxSum values are parsed with the ru-RU culture.
 */
using Declaration2024.input_classes;
using InputClasses;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using static LogicClasses.Common_Func;

public class XmlDataLoader
{


    public List<string> LoadInspectionNumbersFromXML(string filePath)
    {
        if (!File.Exists(filePath))
        {
            throw new FileNotFoundException($"The file {filePath} does not exist.");
        }

        XDocument doc = XDocument.Load(filePath);

        // A missing Code attribute leaves a leading space, because a null joined to a string adds
        // nothing.
        var numbers = from x in doc.Descendants("Inspection")
                      select x.Attribute("Code")?.Value + " " + x.Value;

        return numbers.ToList();
    }

    public static (string Code, decimal? MaxSum) GetMaxSumAndCode(string filepath, string code)
    {

        var assembly = Assembly.GetExecutingAssembly();
        try
        {

            // An unknown resource name gives a null stream and makes Load throw. That case, a
            // Deduction without Code, and a bad MaxSum all end in the catch below as (null, null),
            // the same as no match.
            XDocument doc = XDocument.Load(assembly.GetManifestResourceStream(filepath));
            var onededuct = from x in doc.Descendants("Deduction")
                            where x.Attribute("Code").Value == code
                            select x;
            if (onededuct != null && onededuct.FirstOrDefault() != null)
            {
                // The first Deduction with the exact Code wins. A missing MaxSum gives 0, and
                // ru-RU takes a comma as the decimal separator, so "1000,50" gives 1000.50.
                return (onededuct.FirstOrDefault().Attribute("Code").Value, Convert.ToDecimal(onededuct.FirstOrDefault().Attribute("MaxSum")?.Value ?? "0", CultureInfo.GetCultureInfo("ru-RU")));
            }
            else
            {
                return (null, null);
            }
        }
        catch (Exception)
        {
            return (null, null);
        }

    }
    public static DeductionXML? GetOneDeduct(string filepath, string code)
    {
        var assembly = Assembly.GetExecutingAssembly();

        // There is no catch here, unlike GetMaxSumAndCode, so a missing resource or bad attribute
        // text throws to the caller; only no match returns null.
        XDocument doc = XDocument.Load(assembly.GetManifestResourceStream(filepath));
        var onededuct = from x in doc.Descendants("Deduction")
                        where x.Attribute("Code")?.Value == code
                        select x;
        if (onededuct != null && onededuct.FirstOrDefault() != null)
        {

            return new DeductionXML
            {
                Code = onededuct.FirstOrDefault().Attribute("Code")?.Value,
                Name = onededuct.FirstOrDefault().Attribute("Name")?.Value,
                Stav = onededuct.FirstOrDefault().Attribute("Stav")?.Value,
                Visible = bool.Parse(onededuct.FirstOrDefault().Attribute("Visible")?.Value ?? "false"),
                Enabled = bool.Parse(onededuct.FirstOrDefault().Attribute("Enabled")?.Value ?? "false"),
                Equivalent = bool.Parse(onededuct.FirstOrDefault().Attribute("Equivalent")?.Value ?? "false"),
                MaxSum = Convert.ToDecimal(onededuct.FirstOrDefault().Attribute("MaxSum")?.Value ?? "0", CultureInfo.GetCultureInfo("ru-RU"))
            };
        }


        else { return null; }
    }




    public List<IncomeXML> LoadIncomesFromXml(string filePath, int type)
    {
        List<IncomeXML> incomes = new List<IncomeXML>();
        Assembly assembly = Assembly.GetExecutingAssembly();
        XDocument doc = XDocument.Load(assembly.GetManifestResourceStream(filePath));
        // Only type 1 is handled; any other value returns an empty list after the resource is
        // still loaded.
        if (type == 1)
        {
            // The case-sensitive test keeps only Foreign exactly "True", though "true" would parse
            // as true below. AdditionalPriority is ordered as a string, so "10" sorts before "9".
            incomes = (from x in doc.Descendants("Income")
                       where x.Attribute("Foreign")?.Value == "True"
                       select new IncomeXML
                       {

                           Stav = x.Attribute("Stav")?.Value,
                           Code = x.Attribute("Code")?.Value,
                           RF = bool.Parse(x.Attribute("RF")?.Value ?? "false"),
                           Foreign = bool.Parse(x.Attribute("Foreign")?.Value ?? "false"),
                           NRez = bool.Parse(x.Attribute("NRez")?.Value ?? "false"),
                           Name = x.Attribute("Name")?.Value,
                           BasicPriority = x.Attribute("BasicPriority")?.Value,
                           AdditionalPriority = x.Attribute("AdditionalPriority")?.Value,
                           HasDeduct = bool.Parse(x.Attribute("HasDeduct")?.Value ?? "false"),
                           Free = bool.Parse(x.Attribute("Free")?.Value ?? "false")

                       }).OrderBy(c => c.AdditionalPriority)
                  .ToList();
        }
        return incomes;
    }
    public List<IncomeXML> LoadIncomesFromXml(string filePath, string stav, bool? RF, bool? NRez, TypeDeclEnum typeDeclEnum, bool isIT)
    {
        List<IncomeXML> incomes = new List<IncomeXML>();
        // A null RF or NRez becomes an empty string through ToString, so it matches only an
        // attribute present with empty text.
        Assembly assembly = Assembly.GetExecutingAssembly();
        // Several branches read Stav without a null check, so Income elements reaching them need
        // that attribute. Contains is a substring test, so stav "3" also matches "30" and "35".
        XDocument doc = XDocument.Load(assembly.GetManifestResourceStream(filePath));



        // For NeRez without isIT, stav "30" keeps incomes whose NRez text equals NRez.ToString(),
        // and another stav needs Stav containing it, NRez13 "True" and IT absent or "False". For
        // NeRez with isIT, only stav "30" with IT "True" is kept. Otherwise, an empty stav keeps
        // Stav exactly "9", "35" or "77" with IT text matching isIT. A non-empty stav needs Stav
        // to contain it, plus RF text equal to RF.ToString(), or IT "True" when isIT is set.
        incomes = (from x in doc.Descendants("Income")
                   where (


                                        (typeDeclEnum == TypeDeclEnum.NeRez ? (isIT == false ? (stav == "30" ? x.Attribute("NRez")?.Value == NRez.ToString() :
                                        x.Attribute("Stav").Value.Contains(stav) && x.Attribute("NRez13")?.Value == "True" && isIT.ToString() == (x.Attribute("IT")?.Value == null ? "False" : x.Attribute("IT")?.Value)) :
                                        (x.Attribute("IT")?.Value == null ? false.ToString() : x.Attribute("IT")?.Value) == "True" && stav == "30"
                                        ) :
                                                            (stav == "" ? new string[] { "9", "35", "77" }.Contains(x.Attribute("Stav")?.Value) && isIT.ToString() == (x.Attribute("IT")?.Value == null ? "False" : x.Attribute("IT")?.Value) :
                                                                                                                                (isIT == false ? x.Attribute("Stav").Value.Contains(stav) && x.Attribute("RF")?.Value == RF.ToString() :
                                                                                                                                x.Attribute("Stav").Value.Contains(stav) && (x.Attribute("IT")?.Value == null ? false.ToString() : x.Attribute("IT")?.Value) == "True")))
               )

                   select new IncomeXML
                   {

                       // TryParse turns missing or unreadable text into false instead of throwing,
                       // unlike the first overload.
                       Stav = x.Attribute("Stav")?.Value,
                       Code = x.Attribute("Code")?.Value,
                       RF = bool.TryParse(x.Attribute("RF")?.Value, out var rfValue) ? rfValue : false,
                       Foreign = bool.TryParse(x.Attribute("Foreign")?.Value, out var foreignValue) ? foreignValue : false,
                       NRez = bool.TryParse(x.Attribute("NRez")?.Value, out var nrezValue) ? nrezValue : false,
                       Name = x.Attribute("Name")?.Value,
                       BasicPriority = x.Attribute("BasicPriority")?.Value,
                       AdditionalPriority = x.Attribute("AdditionalPriority")?.Value,
                       HasDeduct = bool.TryParse(x.Attribute("HasDeduct")?.Value, out var hasDeductValue) ? hasDeductValue : false,
                       Free = bool.TryParse(x.Attribute("Free")?.Value, out var freeValue) ? freeValue : false
                   }).OrderBy(c => c.AdditionalPriority).DistinctBy(c => c.Code)
              .ToList();

        // DistinctBy runs after the sort, so a repeated Code keeps the entry with the smallest
        // AdditionalPriority string. More than 12 results get one default IncomeXML appended, so
        // 13 become 14; 12 or fewer are returned as they are.
        if (incomes.Count > 12)
        {
            incomes.Add(new IncomeXML());
        }
        return incomes;
    }

    public List<DeductionXML> LoadDeductionsFromXml(string filePath)
    {
        List<DeductionXML> deductions = new List<DeductionXML>();
        Assembly assembly = Assembly.GetExecutingAssembly();
        XDocument doc = XDocument.Load(assembly.GetManifestResourceStream(filePath));

        // Every Deduction is returned in document order, with no filter and the same attribute
        // rules as GetOneDeduct, so one bad bool or MaxSum makes the whole call throw.
        deductions = (from x in doc.Descendants("Deduction")
                      select new DeductionXML
                      {
                          Code = x.Attribute("Code")?.Value,
                          Name = x.Attribute("Name")?.Value,
                          Stav = x.Attribute("Stav")?.Value,
                          Visible = bool.Parse(x.Attribute("Visible")?.Value ?? "false"),
                          Enabled = bool.Parse(x.Attribute("Enabled")?.Value ?? "false"),
                          Equivalent = bool.Parse(x.Attribute("Equivalent")?.Value ?? "false"),
                          MaxSum = Convert.ToDecimal(x.Attribute("MaxSum")?.Value ?? "0", CultureInfo.GetCultureInfo("ru-RU"))

                      })
              .ToList();

        return deductions;
    }

    /// <summary>
    /// Tells LoadOKSMFromXml how to treat the last country entry of the list.
    /// </summary>
    public enum WhatDoWith999Type
    {
        Add = 1,
        Change = 2,
        Del = 3,
    }
    /// <param name="No999">1=Добавить;2=Изменить;3=Удалить</param>
    /// <exception cref="FileNotFoundException"></exception>
    public List<string> LoadOKSMFromXml(string filePath, WhatDoWith999Type No999)
    {
        if (!File.Exists(filePath))
        {
            throw new FileNotFoundException($"The file {filePath} does not exist.");
        }

        List<string> oksm = new List<string>();
        oksm = (from x in XDocument.Load(filePath).Descendants("Country")
                select x.Attribute("Code")?.Value + " " + x.Value).ToList();
        // An empty list skips the switch, so RemoveAt never runs on it; values outside the enum
        // leave the list unchanged.
        if (oksm.Count > 0)
        {
            switch (No999)
            {
                case WhatDoWith999Type.Add:
                    break;

                case WhatDoWith999Type.Change:
                    // Change and Del act on whatever Country is last in the file; Change puts a
                    // fixed entry with code 999 in its place.
                    oksm.RemoveAt(oksm.Count - 1);
                    oksm.Add("999 ВЫПЛАТА ПРОИЗВОДИЛАСЬ В НАТУРАЛЬНОЙ ФОРМЕ");
                    break;

                case WhatDoWith999Type.Del:
                    oksm.RemoveAt(oksm.Count - 1);
                    break;
            }
        }
        return oksm;
    }

    public string FindOKSMFromXml(string filePath, string val)
    {
        if (!File.Exists(filePath))
        {
            throw new FileNotFoundException($"The file {filePath} does not exist.");
        }

        // Stored codes are trimmed but val is not, so val must come without spaces. The first
        // match's text is returned, and no match gives "".
        var mycode = from x in XDocument.Load(filePath).Descendants("Country")
                     where x.Attribute("Code")?.Value.Trim() == val
                     select x;
        if (mycode.FirstOrDefault() != null)
        {
            return mycode.FirstOrDefault().Value;
        }
        else return "";
    }

    public string LoadRateAndQuantityIncomeFromXML(string filePath, DateTime date, string currencyCode)
    {
        if (!File.Exists(filePath))
        {
            throw new FileNotFoundException($"The file {filePath} does not exist.");
        }

        XDocument doc = XDocument.Load(filePath);

        // Only the elements scanned need the attributes read here; a missing Code, Date, Rate or
        // Quantity throws NullReferenceException.
        var currency = doc.Descendants("Currency")
                         .FirstOrDefault(c => c.Attribute("Code").Value == currencyCode);
        if (currency != null)
        {
            var rateAndQuantity = currency.Descendants("TendersDateRate")
                                           .FirstOrDefault(t => t.Attribute("Date").Value == date.ToString("dd.MM.yyyy"));
            if (rateAndQuantity != null)
            {
                return (rateAndQuantity.Attribute("Quantity").Value + " " + rateAndQuantity.Attribute("Rate").Value);
            }

            // Without an exact hit, the newest rate on or before the date is used, because among
            // dates not after it the smallest distance is the latest. With rates on days 10 and 15
            // and a request for day 12, day 10 is chosen.
            var closestRateAndQuantity = currency.Descendants("TendersDateRate")
                .Select(t => new
                {
                    Date = DateTime.ParseExact(t.Attribute("Date").Value, "dd.MM.yyyy", null),
                    Rate = t.Attribute("Rate").Value,
                    Quantity = t.Attribute("Quantity").Value
                })
                .Where(r => r.Date <= date) // Filter dates less than or equal to the input date
                .OrderBy(t => Math.Abs((t.Date - date).Ticks))
                .FirstOrDefault();

            if (closestRateAndQuantity != null)
            {
                // The fallback adds the date actually used as a third part, which sets it apart
                // from an exact hit.
                return $"{closestRateAndQuantity.Quantity} {closestRateAndQuantity.Rate} {closestRateAndQuantity.Date:dd.MM.yyyy}";
            }
        }

        // A single space means there is no such currency or no rate on or before the date.
        return " ";
    }


    public List<string> LoadCurrencyCodesFromXML(string filePath)
    {
        if (!File.Exists(filePath))
        {
            throw new FileNotFoundException($"The file {filePath} does not exist.");
        }

        XDocument doc = XDocument.Load(filePath);
        var currencyCodes = from c in doc.Descendants("Currency")
                            select c.Attribute("Code").Value + " " + c.Attribute("Name").Value;

        return currencyCodes.ToList();
    }


    public List<string> LoadDULFromXML(string filePath)
    {
        var assembly = Assembly.GetExecutingAssembly();

        // This loader takes a resource name rather than a file path, so there is no existence
        // check.
        XDocument doc = XDocument.Load(assembly.GetManifestResourceStream(filePath));

        // Each SpDUL becomes "Kod Name$Mask", with the dollar sign separating the mask; a missing
        // attribute leaves its part empty.
        var numbers = from x in doc.Descendants("SpDUL")
                      select x.Attribute("Kod")?.Value + " " + x.Attribute("Name")?.Value + "$" + x.Attribute("Mask")?.Value;
        return numbers.ToList();

    }


}
