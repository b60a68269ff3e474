/*
 * Writes a declaration and its precomputed summary totals to a windows-1251 XML file in one
 * forward pass, and returns the generated file name. MakeXML is the only entry point. It builds
 * the name, opens an XmlTextWriter under the given path, and writes the header, taxpayer and
 * signer parts. It then opens the НДФЛ3 block and adds one section for each kind of data whose
 * totals show it is present. The private CTS_* helpers turn decimal amounts into dot-separated
 * text, either with two decimals under an upper cap of a fixed digit width or rounded to whole
 * units. Elements go out strictly in order, so every attribute of an element must be written
 * before its first child element.
 */
using System;
using System.Xml;
using System.Text;
using System.Linq;
using InputClasses;
using LogicClasses;

namespace Declaration2024.ViewModels
{
    /// <summary>
    /// Класс выгрузки в XML
    /// </summary>
    public static class ExportXML
    {
        /// <summary>
        /// Замена ,на . в числе
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string SemToDot(string value)
        {
            // Swaps every comma for a dot, so a number formatted under a culture whose decimal
            // separator is a comma, such as 12,5, becomes 12.5. MakeXML passes it the output of
            // decimal.ToString(), which has no group separators, so the only comma that can appear
            // is the decimal one. A string with no comma comes back unchanged, and a null value
            // throws NullReferenceException.
            return value.Replace(",", ".");
        }

        /// <summary>
        /// Месяц в строку
        /// </summary>
        /// <param name="month"></param>
        /// <returns></returns>
        private static string MonthToString(int month)
        {
            // Pads a month number to two digits: 5 gives 05, while 10, 11 and 12 are returned as
            // they are, so months 1 to 12 all come out as two characters.
            if (month < 10)
            {
                return "0" + month.ToString();
            }

            return month.ToString();
        }

        /// <summary>
        /// Цифры 12.2
        /// </summary>
        /// <param name="sum"></param>
        /// <returns></returns>
        private static string CTS_RK12(decimal sum)
        {
            // Caps the amount at the largest value with ten integer digits and two decimals, so a
            // sum such as 12345678901.5 is written as 9999999999.99. Only the upper bound is
            // applied, so a negative amount keeps its sign and full length.
            decimal max = 9999999999.99M;
            decimal value = sum;

            if (value > max)
            {
                value = max;
            }

            // F2 always gives exactly two decimals and no group separators, so 7 becomes 7.00 and
            // 12.3 becomes 12.30. The Replace turns the decimal comma of cultures that use one
            // into the dot the output needs.
            return value.ToString("F2").Replace(",", ".");
        }

        /// <summary>
        /// Цифры 10.2
        /// </summary>
        /// <param name="sum"></param>
        /// <returns></returns>
        private static string CTS_RK10(decimal sum)
        {
            // Same scheme with eight integer digits: anything above 99999999.99, such as
            // 150000000, is written as 99999999.99. The property-deduction calculation and the
            // construction-object amounts use this width.
            decimal max = 99999999.99M;
            decimal value = sum;

            if (value > max)
            {
                value = max;
            }

            return value.ToString("F2").Replace(",", ".");
        }

        /// <summary>
        /// Цифры 9.2
        /// </summary>
        /// <param name="sum"></param>
        /// <returns></returns>
        private static string CTS_RK9(decimal sum)
        {
            // Seven integer digits: the cap is 9999999.99, so 12000000 comes out as 9999999.99 and
            // 123.4 as 123.40.
            decimal max = 9999999.99M;
            decimal value = sum;

            if (value > max)
            {
                value = max;
            }

            return value.ToString("F2").Replace(",", ".");
        }

        /// <summary>
        /// Цифры 8.2
        /// </summary>
        /// <param name="sum"></param>
        /// <returns></returns>
        private static string CTS_RK8(decimal sum)
        {
            // Six integer digits. MakeXML uses this width only for the sale deductions on other
            // real estate and other property, so 1500000 is cut to 999999.99.
            decimal max = 999999.99M;
            decimal value = sum;

            if (value > max)
            {
                value = max;
            }

            return value.ToString("F2").Replace(",", ".");
        }

        /// <summary>
        /// Цифры 7.2
        /// </summary>
        /// <param name="sum"></param>
        /// <returns></returns>
        private static string CTS_RK7(decimal sum)
        {
            // Five integer digits. MakeXML uses it only for ДопСВПенс, where 100000 would be
            // written as 99999.99.
            decimal max = 99999.99M;
            decimal value = sum;

            if (value > max)
            {
                value = max;
            }

            return value.ToString("F2").Replace(",", ".");
        }

        /// <summary>
        /// Цифры 6.2
        /// </summary>
        /// <param name="sum"></param>
        /// <returns></returns>
        private static string CTS_RK6(decimal sum)
        {
            // Four integer digits, the narrowest width here. Most ДоходОсвПрев components go
            // through it, so a value of 15000 is written as 9999.99.
            decimal max = 9999.99M;
            decimal value = sum;

            if (value > max)
            {
                value = max;
            }

            return value.ToString("F2").Replace(",", ".");
        }

        /// <summary>
        /// Цифры 15.2
        /// </summary>
        /// <param name="sum"></param>
        /// <returns></returns>
        private static string CTS_RK15(decimal sum)
        {
            // Thirteen integer digits. MakeXML uses this width for dividend income and for the
            // ДохПродОНИ amounts, where anything above 9999999999999.99 is cut to that value.
            decimal max = 9999999999999.99M;
            decimal value = sum;

            if (value > max)
            {
                value = max;
            }

            return value.ToString("F2").Replace(",", ".");
        }

        /// <summary>
        /// Цифры 14.2
        /// </summary>
        /// <param name="sum"></param>
        /// <returns></returns>
        private static string CTS_RK(decimal sum)
        {
            // Twelve integer digits, the default two-decimal width for most amounts in the file.
            // 1500.5 becomes 1500.50, and anything above 999999999999.99 is cut to that value.
            decimal max = 999999999999.99M;
            decimal value = sum;

            if (value > max)
            {
                value = max;
            }

            return value.ToString("F2").Replace(",", ".");
        }

        /// <summary>
        /// Цифры 12
        /// </summary>
        /// <param name="sum"></param>
        /// <returns></returns>
        private static string CTS_R(decimal sum)
        {
            // Rounds to whole units with halves moving away from zero, so 1234.5 becomes 1235 and
            // -2.5 becomes -3. The default banker's rounding would give 1234 and -2.
            var res = Math.Round(sum, 0, MidpointRounding.AwayFromZero);
            decimal max = 999999999999.0M;

            // Only the upper bound is capped, at twelve nines, so a large negative total passes
            // through unchanged.
            if (res > max)
            {
                res = max;
            }

            // F0 after rounding prints only digits and an optional minus sign, so no decimal
            // separator appears and no comma swap is needed, unlike the two-decimal helpers.
            return res.ToString("F0");
        }

        /// <summary>
        /// Записать в тэг
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="att"></param>
        /// <param name="value"></param>
        private static void PutAttrAsAttr(XmlTextWriter xml, string att, string value)
        {
            // Uppercases and then trims the value before writing it, so " abc " is written as ABC.
            // No length limit applies, and a null value throws NullReferenceException before
            // anything is written.
            xml.WriteAttributeString(att, value.ToUpper().Trim());
        }

        /// <summary>
        /// Записать в тэг
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="att"></param>
        /// <param name="value"></param>
        /// <param name="len"></param>
        private static void PutAttrAsAttr(XmlTextWriter xml, string att, string value, int len)
        {
            // Uppercases and trims first, so the length limit applies to the cleaned text. With
            // len 3, " abcdef " becomes ABCDEF and is then cut to ABC.
            var v = value.ToUpper().Trim();
            // Taking the smaller of len and the real length keeps Substring inside the string. A
            // 2-character value with len 255 is written whole instead of throwing
            // ArgumentOutOfRangeException.
            int n = Math.Min(len, v.Length);

            xml.WriteAttributeString(att, v.Substring(0, n));
        }

        /// <summary>
        /// Выгрузка декларации в XML
        /// </summary>
        /// <param name="decl"></param>
        /// <param name="sv"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string MakeXML(DeclarationClass decl, SvodSum sv, string path)
        {
            // The name starts with a fixed prefix followed by the inspection number, which is
            // appended twice with an underscore between, before the taxpayer segment is added.
            string fileName = "NO_NDFL3_" + decl.InspectionNumber + "_" + decl.InspectionNumber;

            // A blank INN, including one made only of spaces, makes the segment twelve zeros.
            // Otherwise the INN is inserted as given, without trimming.
            if (String.IsNullOrWhiteSpace(decl.PersonInfo.INN))
            {
                fileName += "_000000000000_";
            }
            else
            {
                fileName += "_" + decl.PersonInfo.INN + "_";
            }
            // strCountry gets a value only on the route where the taxpayer has neither INN nor
            // ERN, which is the only place it is read.
            string strCountry;
            // A new GUID on every call gives each export a distinct name, even when the same
            // declaration is exported twice on the same day.
            var guid = Guid.NewGuid();
            // The date comes from the local clock in yyyyMMdd form, and the GUID uses the
            // hyphenated D form. The name therefore ends with _yyyyMMdd_ followed by 36 GUID
            // characters.
            fileName += DateTime.Now.ToString("yyyyMMdd") + "_" + guid.ToString("D");
            // Guid.ToString gives lowercase hex letters, and uppercasing the whole name turns them
            // into capitals. The same uppercased name is then used both for the file on disk and
            // for the ИдФайл attribute.
            fileName = fileName.ToUpper();

            // Registering the code-page provider lets Encoding.GetEncoding resolve windows-1251 on
            // .NET Core and later. Those runtimes don't offer legacy code pages by default, and
            // the lookup would otherwise throw before the file is created.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // The path and the name are joined directly, so path must already end with a directory
            // separator. Formatting.None writes the document with no indentation or line breaks.
            // The writer is disposed on every way out, so a failed export leaves no file open.
            using var xml = new XmlTextWriter(path + fileName + ".xml", Encoding.GetEncoding("windows-1251"))
            {
                Formatting = Formatting.None
            };
            // The XML declaration comes first and names the writer's encoding, so the header
            // matches the windows-1251 bytes that follow it.
            xml.WriteStartDocument();
            // The root Файл element stays open while the rest of the document is written, and
            // everything below is nested inside it.
            xml.WriteStartElement("Файл");
            // ИдФайл repeats the uppercased file name without the .xml extension, so the
            // identifier inside the document matches the name on disk.
            xml.WriteAttributeString("ИдФайл", fileName);
            // Both version strings are constants, so every export carries the same values whatever
            // the declaration holds.
            xml.WriteAttributeString("ВерсПрог", "2.0.0011");
            xml.WriteAttributeString("ВерсФорм", "5.19");

            // Документ opens right after the root's attributes, so any attribute written from here
            // on belongs to Документ, not to Файл.
            xml.WriteStartElement("Документ");
            xml.WriteAttributeString("КНД", "1151020");
            // ДатаДок is the local date of the export in dd.MM.yyyy form. It comes from a separate
            // DateTime.Now call, not the one used for the file name.
            xml.WriteAttributeString("ДатаДок", DateTime.Now.ToString("dd.MM.yyyy"));
            // Only the NextYear declaration type switches Период and ОтчетГод to the second pair
            // of constants. Every other type, NeRez included, gets the first pair.
            if (decl.DeclType != TypeDeclEnum.NextYear)
            {
                xml.WriteAttributeString("Период", "34");
                xml.WriteAttributeString("ОтчетГод", "2024");

            }
            else
            {
                xml.WriteAttributeString("Период", "86");
                xml.WriteAttributeString("ОтчетГод", "2025");

            }
            // КодНО takes the same inspection number that appears in the file name.
            xml.WriteAttributeString("КодНО", decl.InspectionNumber);
            // НомКорр is the declaration's version number written with its default ToString, with
            // no padding.
            xml.WriteAttributeString("НомКорр", decl.NumberDeclVersion.ToString());

            // СвНП wraps НПФЛ3, and both are closed together after the identification data further
            // down.
            xml.WriteStartElement("СвНП");
            xml.WriteStartElement("НПФЛ3");
            // ДокПредст is the numeric value of the PersonKind enum member, not its name, so
            // renumbering that enum changes the output.
            xml.WriteAttributeString("ДокПредст", ((int)decl.PersonKind).ToString());

            // Only the NeRez type gives Статус 2. Simple, NextYear and every other type give 1.
            if (decl.DeclType == TypeDeclEnum.NeRez)
            {
                xml.WriteAttributeString("Статус", "2");
            }
            else
            {
                xml.WriteAttributeString("Статус", "1");
            }
            // Тлф is optional and left out when the phone is null, empty or whitespace. When
            // present it is uppercased but not trimmed.
            if (!String.IsNullOrWhiteSpace(decl.PersonInfo.Phone))
            {
                xml.WriteAttributeString("Тлф", decl.PersonInfo.Phone.ToUpper());
            }

            // ФИОФЛ is opened and closed before the identification element, because the two are
            // siblings inside НПФЛ3.
            xml.WriteStartElement("ФИОФЛ");
            // Surname and first name are always written, so both must be non-null. ToUpper on a
            // null string throws NullReferenceException, which stops the export and leaves a
            // partly written file at the target path.
            xml.WriteAttributeString("Фамилия", decl.PersonInfo.SurName.ToUpper().Trim());
            xml.WriteAttributeString("Имя", decl.PersonInfo.Name.ToUpper().Trim());
            // The patronymic is optional. A blank one produces no Отчество attribute at all rather
            // than an empty one.
            if (!String.IsNullOrWhiteSpace(decl.PersonInfo.Patronymic))
            {
                xml.WriteAttributeString("Отчество", decl.PersonInfo.Patronymic.ToUpper().Trim());
            }
            xml.WriteEndElement();

            // Identification takes the first available of three routes: the INN alone, else the
            // ERN alone, else the full СведФЛ block with birth date, country and identity
            // document.
            if (!String.IsNullOrWhiteSpace(decl.PersonInfo.INN))
            {
                // ИННФЛ is written as a child element with text content, not as an attribute, and
                // the INN is neither trimmed nor uppercased.
                xml.WriteElementString("ИННФЛ", decl.PersonInfo.INN);
            }
            else if (!String.IsNullOrWhiteSpace(decl.PersonInfo.ERN))
            {
                xml.WriteElementString("ЕРН", decl.PersonInfo.ERN);
            }
            else
            {
                // Если ИНН и ЕРН не указаны, то выгружаем все документы
                // Страна
                xml.WriteStartElement("СведФЛ");
                // ДатаРожд and ОКСМ are attributes of СведФЛ, so both are written before УдЛичн
                // starts. An attribute written after that child element would make XmlTextWriter
                // throw InvalidOperationException.
                xml.WriteAttributeString("ДатаРожд", decl.PersonInfo.BirthDate.ToString("dd.MM.yyyy"));
                // A blank country code falls back to the constant 643, and a filled one is written
                // unchanged.
                if (String.IsNullOrWhiteSpace(decl.PersonInfo.CountryCodId))
                {
                    strCountry = "643";
                }
                else
                {
                    strCountry = decl.PersonInfo.CountryCodId;
                }
                xml.WriteAttributeString("ОКСМ", strCountry);

                // Документ УдЛичн
                xml.WriteStartElement("УдЛичн");
                // КодВидДок takes the first two characters of DocType, and only when DocType has
                // at least two: XY123 gives XY, while a one-character or empty value leaves the
                // attribute out. DocType must be non-null, since its Length is read.
                if (decl.PersonInfo.DocType.Length > 1)
                {
                    xml.WriteAttributeString("КодВидДок", decl.PersonInfo.DocType.Substring(0, 2));
                }
                // СерНомДок is always written on this route, uppercased and trimmed, so SerialNum
                // must be non-null here.
                xml.WriteAttributeString("СерНомДок", decl.PersonInfo.SerialNum.ToUpper().Trim());
                xml.WriteEndElement();

                xml.WriteEndElement();
            }

            // These two calls close НПФЛ3 and then СвНП, whichever identification route was taken,
            // so the signer block becomes a sibling of СвНП.
            xml.WriteEndElement();
            xml.WriteEndElement();

            // подписант
            xml.WriteStartElement("Подписант");
            // Only the Personal type gives the signer flag "1", and any other type gives "2".
            string signerFlag;
            // The flag is kept in a string so the same value both becomes ПрПодп and decides below
            // whether representative details follow.
            if (decl.DeclGrantingType == DeclGrantingTypeEnum.Personal)
            {
                signerFlag = "1";
            }
            else
            {
                signerFlag = "2";
            }
            // ПрПодп is written before any child of Подписант, because the writer accepts no
            // attributes once a child element has started.
            xml.WriteAttributeString("ПрПодп", signerFlag);
            // Representative data is written only for flag 2, so for a Personal declaration the
            // representative fields are never read and may be null.
            if (signerFlag == "2")
            {
                xml.WriteStartElement("ФИО");
                // In this branch the representative's surname, first name and document name are
                // read unconditionally and must be non-null. Only the patronymic may be blank, and
                // then Отчество is left out.
                xml.WriteAttributeString("Фамилия", decl.RepresentativeSurName.ToUpper().Trim());
                xml.WriteAttributeString("Имя", decl.RepresentativeName.ToUpper().Trim());
                if (!String.IsNullOrWhiteSpace(decl.RepresentativePatronymic))
                {
                    xml.WriteAttributeString("Отчество", decl.RepresentativePatronymic.ToUpper().Trim());
                }
                xml.WriteEndElement();

                // СвПред follows ФИО as its sibling and carries only the uppercased, trimmed
                // document name.
                xml.WriteStartElement("СвПред");
                xml.WriteAttributeString("НаимДок", decl.RepresentativeDoc.ToUpper().Trim());
                xml.WriteEndElement();
            }
            // Closes Подписант, so the signer block is complete before the НДФЛ3 data block opens.
            xml.WriteEndElement();

            // начало блока данных
            xml.WriteStartElement("НДФЛ3");

            // сумма по КБК
            xml.WriteStartElement("СумНалПу");

            // не основные ставки
            for (int i = 0; i < sv.svodSumR1.ListP1.Count; i++)
            {
                // Each ListP1 entry becomes one СумНалПуИскл227 element, in list order. An empty
                // list writes none, leaving СумНалПу with only the 227 elements below or with no
                // children at all.
                xml.WriteStartElement("СумНалПуИскл227");
                // КБК and ОКТМО are copied as they are, with no trimming or checks.
                xml.WriteAttributeString("КБК", sv.svodSumR1.ListP1[i].KBK);
                xml.WriteAttributeString("ОКТМО", sv.svodSumR1.ListP1[i].OKTMO);
                // Both amounts go through CTS_R and are written as whole units, so an Uplata of
                // 1500.50 becomes 1501.
                xml.WriteAttributeString("ПодлУпл", CTS_R(sv.svodSumR1.ListP1[i].Uplata));
                xml.WriteAttributeString("ПодлВозв", CTS_R(sv.svodSumR1.ListP1[i].Vozvrat));
                xml.WriteEndElement();
            }

            // The 227 elements appear only when the declaration lists at least one business. The
            // base one is then always written, and the 15, 18, 20 and 22 ones only when their Has_
            // flag is set.
            if (decl.Business.BusinessQuantity > 0)
            {
                // основные ставки
                xml.WriteStartElement("СумНалПу227");
                // The base element shares its quarter, half-year, nine-month and period ОКТМО
                // values with the rate-specific elements below; only КБК and the amounts differ.
                xml.WriteAttributeString("КБК", sv.svodSumR1_P2.KBK);
                // основные - целые деньги
                if (sv.svodSumR1_P2.A80 > 0)
                {
                    xml.WriteAttributeString("АвПУКв", CTS_R(sv.svodSumR1_P2.A80));
                    if (sv.svodSumR1_P2.OKTMO_70 != string.Empty)
                    {
                        xml.WriteAttributeString("ОКТМО_Кв", sv.svodSumR1_P2.OKTMO_70);
                    }
                }

                // For the half-year pair, an empty OKTMO_90 suppresses both attributes. Otherwise
                // a positive A100 is written as is, and when A100 is not positive but V110 is,
                // V110 is written with a leading minus. For example, A100 = 0 and V110 = 250.4
                // give АвПУУменПг of -250.
                if (sv.svodSumR1_P2.OKTMO_90 != string.Empty)
                {
                    // If both A100 and V110 are zero or negative, neither ОКТМО_Пг nor АвПУУменПг
                    // is written, even with OKTMO_90 filled.
                    if (sv.svodSumR1_P2.A100 > 0 || sv.svodSumR1_P2.V110 > 0)
                    {
                        xml.WriteAttributeString("ОКТМО_Пг", sv.svodSumR1_P2.OKTMO_90);
                        if (sv.svodSumR1_P2.A100 > 0)
                        {
                            xml.WriteAttributeString("АвПУУменПг", CTS_R(sv.svodSumR1_P2.A100));
                        }
                        else
                        {
                            xml.WriteAttributeString("АвПУУменПг", "-" + CTS_R(sv.svodSumR1_P2.V110));
                        }
                    }
                }
                // The nine-month pair follows the same rule, using OKTMO_120, A130 and V140.
                if (sv.svodSumR1_P2.OKTMO_120 != string.Empty)
                {
                    if (sv.svodSumR1_P2.A130 > 0 || sv.svodSumR1_P2.V140 > 0)
                    {
                        xml.WriteAttributeString("ОКТМО_9м", sv.svodSumR1_P2.OKTMO_120);
                        if (sv.svodSumR1_P2.A130 > 0)
                        {
                            xml.WriteAttributeString("АвПУУмен9м", CTS_R(sv.svodSumR1_P2.A130));
                        }
                        else
                        {
                            xml.WriteAttributeString("АвПУУмен9м", "-" + CTS_R(sv.svodSumR1_P2.V140));
                        }
                    }
                }
                // ОКТМО_Пер and НалПУУменПер are always written. When A160 is not positive, V170
                // is written with a leading minus whatever its value, so A160 = 0 and V170 = 900
                // give -900.
                xml.WriteAttributeString("ОКТМО_Пер", sv.svodSumR1_P2.OKTMO_150);
                if (sv.svodSumR1_P2.A160 > 0)
                {
                    xml.WriteAttributeString("НалПУУменПер", CTS_R(sv.svodSumR1_P2.A160));
                }
                else
                {
                    xml.WriteAttributeString("НалПУУменПер", "-" + CTS_R(sv.svodSumR1_P2.V170));
                }
                // Closes the base element before any rate-specific one starts, so they all become
                // siblings under СумНалПу.
                xml.WriteEndElement();

                // The 15 % element repeats the base layout with the _15 amounts and KBK_15, while
                // reusing the base ОКТМО values.
                if (sv.svodSumR1_P2.Has_15)
                {
                    // ставка 15% - целые деньги
                    xml.WriteStartElement("СумНалПу227");
                    xml.WriteAttributeString("КБК", sv.svodSumR1_P2.KBK_15);
                    // As in the base element, АвПУКв is skipped when A80_15 is not positive, and
                    // ОКТМО_Кв is skipped with it.
                    if (sv.svodSumR1_P2.A80_15 > 0)
                    {
                        xml.WriteAttributeString("АвПУКв", CTS_R(sv.svodSumR1_P2.A80_15));
                        if (sv.svodSumR1_P2.OKTMO_70 != string.Empty)
                        {
                            xml.WriteAttributeString("ОКТМО_Кв", sv.svodSumR1_P2.OKTMO_70);
                        }
                    }
                    if (sv.svodSumR1_P2.OKTMO_90 != string.Empty)
                    {
                        // The half-year pair needs a positive A100_15 or V110_15, and A100_15
                        // takes priority when both are positive.
                        if (sv.svodSumR1_P2.A100_15 > 0 || sv.svodSumR1_P2.V110_15 > 0)
                        {
                            xml.WriteAttributeString("ОКТМО_Пг", sv.svodSumR1_P2.OKTMO_90);
                            if (sv.svodSumR1_P2.A100_15 > 0)
                            {
                                xml.WriteAttributeString("АвПУУменПг", CTS_R(sv.svodSumR1_P2.A100_15));
                            }
                            else
                            {
                                xml.WriteAttributeString("АвПУУменПг", "-" + CTS_R(sv.svodSumR1_P2.V110_15));
                            }
                        }
                    }
                    if (sv.svodSumR1_P2.OKTMO_120 != string.Empty)
                    {
                        if (sv.svodSumR1_P2.A130_15 > 0 || sv.svodSumR1_P2.V140_15 > 0)
                        {
                            xml.WriteAttributeString("ОКТМО_9м", sv.svodSumR1_P2.OKTMO_120);
                            if (sv.svodSumR1_P2.A130_15 > 0)
                            {
                                xml.WriteAttributeString("АвПУУмен9м", CTS_R(sv.svodSumR1_P2.A130_15));
                            }
                            else
                            {
                                xml.WriteAttributeString("АвПУУмен9м", "-" + CTS_R(sv.svodSumR1_P2.V140_15));
                            }
                        }
                    }
                    // The period pair is always present in this element too, and V170_15 gets a
                    // minus sign when A160_15 is not positive.
                    xml.WriteAttributeString("ОКТМО_Пер", sv.svodSumR1_P2.OKTMO_150);
                    if (sv.svodSumR1_P2.A160_15 > 0)
                    {
                        xml.WriteAttributeString("НалПУУменПер", CTS_R(sv.svodSumR1_P2.A160_15));
                    }
                    else
                    {
                        xml.WriteAttributeString("НалПУУменПер", "-" + CTS_R(sv.svodSumR1_P2.V170_15));
                    }
                    xml.WriteEndElement();
                }

                // Same layout for the _18 amounts and KBK_18. The element is skipped entirely when
                // Has_18 is false.
                if (sv.svodSumR1_P2.Has_18)
                {
                    // ставка 18% - целые деньги
                    xml.WriteStartElement("СумНалПу227");
                    xml.WriteAttributeString("КБК", sv.svodSumR1_P2.KBK_18);
                    if (sv.svodSumR1_P2.A80_18 > 0)
                    {
                        xml.WriteAttributeString("АвПУКв", CTS_R(sv.svodSumR1_P2.A80_18));
                        if (sv.svodSumR1_P2.OKTMO_70 != string.Empty)
                        {
                            xml.WriteAttributeString("ОКТМО_Кв", sv.svodSumR1_P2.OKTMO_70);
                        }
                    }
                    if (sv.svodSumR1_P2.OKTMO_90 != string.Empty)
                    {
                        if (sv.svodSumR1_P2.A100_18 > 0 || sv.svodSumR1_P2.V110_18 > 0)
                        {
                            xml.WriteAttributeString("ОКТМО_Пг", sv.svodSumR1_P2.OKTMO_90);
                            if (sv.svodSumR1_P2.A100_18 > 0)
                            {
                                xml.WriteAttributeString("АвПУУменПг", CTS_R(sv.svodSumR1_P2.A100_18));
                            }
                            else
                            {
                                xml.WriteAttributeString("АвПУУменПг", "-" + CTS_R(sv.svodSumR1_P2.V110_18));
                            }
                        }
                    }
                    if (sv.svodSumR1_P2.OKTMO_120 != string.Empty)
                    {
                        if (sv.svodSumR1_P2.A130_18 > 0 || sv.svodSumR1_P2.V140_18 > 0)
                        {
                            xml.WriteAttributeString("ОКТМО_9м", sv.svodSumR1_P2.OKTMO_120);
                            if (sv.svodSumR1_P2.A130_18 > 0)
                            {
                                xml.WriteAttributeString("АвПУУмен9м", CTS_R(sv.svodSumR1_P2.A130_18));
                            }
                            else
                            {
                                xml.WriteAttributeString("АвПУУмен9м", "-" + CTS_R(sv.svodSumR1_P2.V140_18));
                            }
                        }
                    }
                    xml.WriteAttributeString("ОКТМО_Пер", sv.svodSumR1_P2.OKTMO_150);
                    if (sv.svodSumR1_P2.A160_18 > 0)
                    {
                        xml.WriteAttributeString("НалПУУменПер", CTS_R(sv.svodSumR1_P2.A160_18));
                    }
                    else
                    {
                        xml.WriteAttributeString("НалПУУменПер", "-" + CTS_R(sv.svodSumR1_P2.V170_18));
                    }
                    xml.WriteEndElement();
                }

                // Same layout for the _20 amounts and KBK_20, again reusing the base ОКТМО values.
                if (sv.svodSumR1_P2.Has_20)
                {
                    // ставка 20% - целые деньги
                    xml.WriteStartElement("СумНалПу227");
                    xml.WriteAttributeString("КБК", sv.svodSumR1_P2.KBK_20);
                    if (sv.svodSumR1_P2.A80_20 > 0)
                    {
                        xml.WriteAttributeString("АвПУКв", CTS_R(sv.svodSumR1_P2.A80_20));
                        if (sv.svodSumR1_P2.OKTMO_70 != string.Empty)
                        {
                            xml.WriteAttributeString("ОКТМО_Кв", sv.svodSumR1_P2.OKTMO_70);
                        }
                    }
                    if (sv.svodSumR1_P2.OKTMO_90 != string.Empty)
                    {
                        if (sv.svodSumR1_P2.A100_20 > 0 || sv.svodSumR1_P2.V110_20 > 0)
                        {
                            xml.WriteAttributeString("ОКТМО_Пг", sv.svodSumR1_P2.OKTMO_90);
                            if (sv.svodSumR1_P2.A100_20 > 0)
                            {
                                xml.WriteAttributeString("АвПУУменПг", CTS_R(sv.svodSumR1_P2.A100_20));
                            }
                            else
                            {
                                xml.WriteAttributeString("АвПУУменПг", "-" + CTS_R(sv.svodSumR1_P2.V110_20));
                            }
                        }
                    }
                    if (sv.svodSumR1_P2.OKTMO_120 != string.Empty)
                    {
                        if (sv.svodSumR1_P2.A130_20 > 0 || sv.svodSumR1_P2.V140_20 > 0)
                        {
                            xml.WriteAttributeString("ОКТМО_9м", sv.svodSumR1_P2.OKTMO_120);
                            if (sv.svodSumR1_P2.A130_20 > 0)
                            {
                                xml.WriteAttributeString("АвПУУмен9м", CTS_R(sv.svodSumR1_P2.A130_20));
                            }
                            else
                            {
                                xml.WriteAttributeString("АвПУУмен9м", "-" + CTS_R(sv.svodSumR1_P2.V140_20));
                            }
                        }
                    }
                    xml.WriteAttributeString("ОКТМО_Пер", sv.svodSumR1_P2.OKTMO_150);
                    if (sv.svodSumR1_P2.A160_20 > 0)
                    {
                        xml.WriteAttributeString("НалПУУменПер", CTS_R(sv.svodSumR1_P2.A160_20));
                    }
                    else
                    {
                        xml.WriteAttributeString("НалПУУменПер", "-" + CTS_R(sv.svodSumR1_P2.V170_20));
                    }
                    xml.WriteEndElement();
                }

                // Same layout for the _22 amounts and KBK_22, the last of the rate-specific
                // elements.
                if (sv.svodSumR1_P2.Has_22)
                {
                    // ставка 22% - целые деньги
                    xml.WriteStartElement("СумНалПу227");
                    xml.WriteAttributeString("КБК", sv.svodSumR1_P2.KBK_22);
                    if (sv.svodSumR1_P2.A80_22 > 0)
                    {
                        xml.WriteAttributeString("АвПУКв", CTS_R(sv.svodSumR1_P2.A80_22));
                        if (sv.svodSumR1_P2.OKTMO_70 != string.Empty)
                        {
                            xml.WriteAttributeString("ОКТМО_Кв", sv.svodSumR1_P2.OKTMO_70);
                        }
                    }
                    if (sv.svodSumR1_P2.OKTMO_90 != string.Empty)
                    {
                        if (sv.svodSumR1_P2.A100_22 > 0 || sv.svodSumR1_P2.V110_22 > 0)
                        {
                            xml.WriteAttributeString("ОКТМО_Пг", sv.svodSumR1_P2.OKTMO_90);
                            if (sv.svodSumR1_P2.A100_22 > 0)
                            {
                                xml.WriteAttributeString("АвПУУменПг", CTS_R(sv.svodSumR1_P2.A100_22));
                            }
                            else
                            {
                                xml.WriteAttributeString("АвПУУменПг", "-" + CTS_R(sv.svodSumR1_P2.V110_22));
                            }
                        }
                    }
                    if (sv.svodSumR1_P2.OKTMO_120 != string.Empty)
                    {
                        if (sv.svodSumR1_P2.A130_22 > 0 || sv.svodSumR1_P2.V140_22 > 0)
                        {
                            xml.WriteAttributeString("ОКТМО_9м", sv.svodSumR1_P2.OKTMO_120);
                            if (sv.svodSumR1_P2.A130_22 > 0)
                            {
                                xml.WriteAttributeString("АвПУУмен9м", CTS_R(sv.svodSumR1_P2.A130_22));
                            }
                            else
                            {
                                xml.WriteAttributeString("АвПУУмен9м", "-" + CTS_R(sv.svodSumR1_P2.V140_22));
                            }
                        }
                    }
                    xml.WriteAttributeString("ОКТМО_Пер", sv.svodSumR1_P2.OKTMO_150);
                    if (sv.svodSumR1_P2.A160_22 > 0)
                    {
                        xml.WriteAttributeString("НалПУУменПер", CTS_R(sv.svodSumR1_P2.A160_22));
                    }
                    else
                    {
                        xml.WriteAttributeString("НалПУУменПер", "-" + CTS_R(sv.svodSumR1_P2.V170_22));
                    }
                    xml.WriteEndElement();
                }
            }

            // Closes СумНалПу. It is written even when there are no ListP1 entries and no
            // business, and then it has no children.
            xml.WriteEndElement();

            // реквизиты расчетного счета для возврата
            if (sv.bank.Sum > 0 && decl.ContentSet.HasFlag(ContentTypeEnum.Account))
            {
                // The refund request is written only when the bank sum is positive and the content
                // set has the Account flag; neither condition alone is enough.
                xml.WriteStartElement("ЗаявРаспДС");
                // Сумма must be written before СвСчБанк starts, because attributes cannot follow a
                // child element. It keeps two decimals through CTS_RK.
                xml.WriteAttributeString("Сумма", CTS_RK(sv.bank.Sum));
                xml.WriteStartElement("СвСчБанк");
                xml.WriteAttributeString("БИК", sv.bank.BIK);
                // ВидСч puts a zero in front of the enum's integer value, so a value of 2 becomes
                // 02.
                xml.WriteAttributeString("ВидСч", "0" + ((int)sv.bank.AccountType).ToString());
                // BIK and the account number are written unchanged.
                xml.WriteAttributeString("НомСч", sv.bank.AccountNumber);
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
            // sectionCount counts the НалБаза sections written below. A zero count triggers the
            // fallback section.
            int sectionCount = 0;

            // не основные ставки
            if (sv.svodSumR2_1.N1 > 0)
            {
                // A slot counts only when its N1 is positive. A zero or negative N1 leaves the
                // whole section out and doesn't raise the count.
                sectionCount++;
                // The 25 summary slots are written in slot order, 1 to 25, and each carries its
                // own ВидДоход from VidDoh. The order in the file therefore follows the slot
                // number, not the code.
                var res = sv.svodSumR2_1;
                xml.WriteStartElement("НалБаза");
                // ВидДоход is an attribute of НалБаза, so it must come before the two child
                // elements. VidDoh is copied without checks.
                xml.WriteAttributeString("ВидДоход", res.VidDoh);

                xml.WriteStartElement("РасчНалБаза");
                // РасчНалБаза carries the base figures with two decimals, each capped at
                // 999999999999.99 by CTS_RK; an N1 of 350000 gives 350000.00.
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                // The general НалБаза figure comes from N6, and the two ...224 attributes and
                // СумИное follow from N61, N62 and N63.
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                // РасчНалПУ carries tax amounts in whole units through CTS_R, so an Исчисл of
                // 45500.5 is written as 45501.
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                // The inner children are closed first and then НалБаза itself, so each slot leaves
                // the writer back at the НДФЛ3 level.
                xml.WriteEndElement();
            }

            if (sv.svodSumR2_2.N1 > 0)
            {
                // Slot 2 follows slot 1 and maps its fields to attributes exactly as slot 1 does,
                // counting only when its own N1 is positive.
                sectionCount++;
                var res = sv.svodSumR2_2;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ВидДоход", res.VidDoh);

                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            if (sv.svodSumR2_3.N1 > 0)
            {
                // Slot 3 uses the same layout and the same positive-N1 test, whatever slots 1 and
                // 2 did.
                sectionCount++;
                var res = sv.svodSumR2_3;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ВидДоход", res.VidDoh);

                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            if (sv.svodSumR2_4.N1 > 0)
            {
                // Slot 4. The slots are independent, so any mix of them can appear, always in
                // ascending slot order.
                sectionCount++;
                var res = sv.svodSumR2_4;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ВидДоход", res.VidDoh);

                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            if (sv.svodSumR2_5.N1 > 0)
            {
                // Slot 5, with the same layout and the same positive-N1 rule.
                sectionCount++;
                var res = sv.svodSumR2_5;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ВидДоход", res.VidDoh);

                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            if (sv.svodSumR2_6.N1 > 0)
            {
                // Slot 6; its section follows any of slots 1 to 5 that were written.
                sectionCount++;
                var res = sv.svodSumR2_6;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ВидДоход", res.VidDoh);

                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            if (sv.svodSumR2_7.N1 > 0)
            {
                // Slot 7, same layout. Each written slot adds one to sectionCount.
                sectionCount++;
                var res = sv.svodSumR2_7;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ВидДоход", res.VidDoh);

                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            if (sv.svodSumR2_8.N1 > 0)
            {
                // Slot 8, same layout and rules.
                sectionCount++;
                var res = sv.svodSumR2_8;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ВидДоход", res.VidDoh);

                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            if (sv.svodSumR2_9.N1 > 0)
            {
                // Slot 9, same layout and rules.
                sectionCount++;
                var res = sv.svodSumR2_9;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ВидДоход", res.VidDoh);

                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            if (sv.svodSumR2_10.N1 > 0)
            {
                // Slot 10 also feeds the section written after the slots: when no slot qualifies,
                // its figures are reused there under a code chosen from the declaration type.
                sectionCount++;
                var res = sv.svodSumR2_10;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ВидДоход", res.VidDoh);

                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            if (sv.svodSumR2_11.N1 > 0)
            {
                // Slot 11, same layout and rules.
                sectionCount++;
                var res = sv.svodSumR2_11;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ВидДоход", res.VidDoh);

                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            if (sv.svodSumR2_12.N1 > 0)
            {
                // Slot 12, same layout and rules.
                sectionCount++;
                var res = sv.svodSumR2_12;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ВидДоход", res.VidDoh);

                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            if (sv.svodSumR2_13.N1 > 0)
            {
                // Slot 13, same layout and rules.
                sectionCount++;
                var res = sv.svodSumR2_13;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ВидДоход", res.VidDoh);

                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            if (sv.svodSumR2_14.N1 > 0)
            {
                // Slot 14, same layout and rules.
                sectionCount++;
                var res = sv.svodSumR2_14;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ВидДоход", res.VidDoh);

                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            if (sv.svodSumR2_15.N1 > 0)
            {
                // Slot 15, same layout and rules.
                sectionCount++;
                var res = sv.svodSumR2_15;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ВидДоход", res.VidDoh);

                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            if (sv.svodSumR2_16.N1 > 0)
            {
                // Slot 16, same layout and rules.
                sectionCount++;
                var res = sv.svodSumR2_16;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ВидДоход", res.VidDoh);

                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            if (sv.svodSumR2_17.N1 > 0)
            {
                // Slot 17, same layout and rules.
                sectionCount++;
                var res = sv.svodSumR2_17;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ВидДоход", res.VidDoh);

                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            if (sv.svodSumR2_18.N1 > 0)
            {
                // Slot 18, same layout and rules.
                sectionCount++;
                var res = sv.svodSumR2_18;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ВидДоход", res.VidDoh);

                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            if (sv.svodSumR2_19.N1 > 0)
            {
                // Slot 19, same layout and rules.
                sectionCount++;
                var res = sv.svodSumR2_19;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ВидДоход", res.VidDoh);

                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            if (sv.svodSumR2_20.N1 > 0)
            {
                // Slot 20, same layout and rules.
                sectionCount++;
                var res = sv.svodSumR2_20;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ВидДоход", res.VidDoh);

                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            if (sv.svodSumR2_21.N1 > 0)
            {
                // Slot 21, same layout and rules.
                sectionCount++;
                var res = sv.svodSumR2_21;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ВидДоход", res.VidDoh);

                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            if (sv.svodSumR2_22.N1 > 0)
            {
                // Slot 22, same layout and rules.
                sectionCount++;
                var res = sv.svodSumR2_22;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ВидДоход", res.VidDoh);

                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            if (sv.svodSumR2_23.N1 > 0)
            {
                // Slot 23, same layout and rules.
                sectionCount++;
                var res = sv.svodSumR2_23;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ВидДоход", res.VidDoh);

                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            if (sv.svodSumR2_24.N1 > 0)
            {
                // Slot 24, same layout and rules.
                sectionCount++;
                var res = sv.svodSumR2_24;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ВидДоход", res.VidDoh);

                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            if (sv.svodSumR2_25.N1 > 0)
            {
                // Slot 25, the last slot. After it, sectionCount holds the number of slots with a
                // positive N1, from 0 to 25.
                sectionCount++;
                var res = sv.svodSumR2_25;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ВидДоход", res.VidDoh);

                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
            // This branch runs only when all 25 slots had N1 at or below zero, so the document
            // always gets at least one НалБаза section.
            if (sectionCount == 0)
            {
                string incomeCode;
                // The code depends on the declaration type. Simple gives 07 with a business and 10
                // without, NeRez gives 20, NextYear gives 07, and any other type gives 10.
                switch (decl.DeclType)
                {
                    case TypeDeclEnum.Simple:
                        if (decl.Business.BusinessQuantity > 0)
                        {
                            incomeCode = "07";
                        }
                        else
                        {
                            incomeCode = "10";
                        }
                        break;
                    case TypeDeclEnum.NeRez:
                        incomeCode = "20";
                        break;
                    case TypeDeclEnum.NextYear:
                        incomeCode = "07";
                        break;
                    default:
                        incomeCode = "10";
                        break;
                }
                // The figures come from slot 10 even though its N1 is not positive on this path.
                // ВидДоход takes the chosen code instead of that slot's VidDoh.
                var res = sv.svodSumR2_10;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ВидДоход", incomeCode);

                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(res.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(res.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(res.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(res.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(res.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(res.N6));
                xml.WriteAttributeString("НалБаза2.1.224", CTS_RK(res.N61));
                xml.WriteAttributeString("НалБаза3.1.224", CTS_RK(res.N62));
                xml.WriteAttributeString("СумИное", CTS_RK(res.N63));
                xml.WriteEndElement();

                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(res.N7));
                xml.WriteAttributeString("Удерж", CTS_R(res.N8));
                xml.WriteAttributeString("СумУдержИст224", CTS_R(res.N81));
                xml.WriteAttributeString("СумУдержМат", CTS_R(res.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(res.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(res.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(res.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(res.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(res.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(res.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(res.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            // Дивиденды
            if (sv.svodSumPril1.Arr.Count > 0)
            {
                // Each entry becomes one ДоходИстРФ element as a direct child of НДФЛ3, with no
                // wrapper element around the list.
                foreach (var item in sv.svodSumPril1.Arr)
                {
                    xml.WriteStartElement("ДоходИстРФ");
                    xml.WriteAttributeString("ВидДоход", item.S10);
                    // Ставка and ОКТМО are left out when S20 or S50 is null or empty, while
                    // ВидДоход, Доход and НалУдерж are always written.
                    if (!String.IsNullOrEmpty(item.S20))
                    {
                        xml.WriteAttributeString("Ставка", item.S20);
                    }
                    if (!String.IsNullOrEmpty(item.S50))
                    {
                        xml.WriteAttributeString("ОКТМО", item.S50);
                    }
                    // Income uses the thirteen-digit two-decimal form, while withheld tax is
                    // rounded to whole units: 1200.5 and 156.5 give 1200.50 and 157.
                    xml.WriteAttributeString("Доход", CTS_RK15(item.N70));
                    xml.WriteAttributeString("НалУдерж", CTS_R(item.N80));
                    // A non-empty S40 selects the legal-entity form, where S60, S30 and S40 are
                    // all written and S60 must be non-null. Otherwise the other form is used.
                    if (!String.IsNullOrEmpty(item.S40))
                    {
                        xml.WriteStartElement("ИстЮЛ");
                        xml.WriteAttributeString("Наим", item.S60.ToUpper());
                        xml.WriteAttributeString("ИННЮЛ", item.S30);
                        xml.WriteAttributeString("КПП", item.S40);
                        xml.WriteEndElement();
                    }
                    else
                    {
                        xml.WriteStartElement("ИстФЛИн");
                        // The name is uppercased, trimmed and cut to 255 characters. ИННФЛ appears
                        // only when S30 is neither null nor empty, and this form has no КПП.
                        PutAttrAsAttr(xml, "ФИОИн", item.S60.ToUpper(), 255);
                        if (!String.IsNullOrEmpty(item.S30))
                        {
                            xml.WriteAttributeString("ИННФЛ", item.S30);
                        }
                        xml.WriteEndElement();
                    }
                    // Closes ДоходИстРФ after its single source child.
                    xml.WriteEndElement();
                }
            }

            if (sv.svodSumPril2.SpisDoh.Count > 0)
            {
                // Unlike the dividend list, the foreign-income rows share one ДоходИстИно wrapper,
                // which is opened only when the list has entries.
                xml.WriteStartElement("ДоходИстИно");
                foreach (var item in sv.svodSumPril2.SpisDoh)
                {
                    xml.WriteStartElement("РасчДохНалИно");
                    // Both country codes, the payer name, the currency code and the income type
                    // are written on every row. The payer name is uppercased, so S20_NaimIstVypl
                    // must be non-null.
                    xml.WriteAttributeString("ОКСМИст", item.S10_OKSM);
                    xml.WriteAttributeString("ОКСМЗач", item.S11_OKSM);
                    xml.WriteAttributeString("НаимИстДох", item.S20_NaimIstVypl.ToUpper());
                    xml.WriteAttributeString("КодВалют", item.S30_KodCur);
                    xml.WriteAttributeString("ВидДоход", item.S31_VidDoh);
                    // НомерКИК and Ставка are skipped only when the field equals the empty string
                    // exactly.
                    if (item.S32_KIKNum != "")
                    {
                        xml.WriteAttributeString("НомерКИК", item.S32_KIKNum);
                    }
                    xml.WriteAttributeString("ДатаДох", item.D40_DatePoluch.ToString("dd.MM.yyyy"));
                    if (item.S41_Stavka != "")
                    {
                        xml.WriteAttributeString("Ставка", item.S41_Stavka);
                    }
                    // The exchange rate is rounded to four decimals with halves away from zero,
                    // printed with the current culture and then given a dot, so 92.12345 becomes
                    // 92.1235.
                    xml.WriteAttributeString("КурсВалютДох", SemToDot(Math.Round(item.N50_Kurs1, 4, MidpointRounding.AwayFromZero).ToString()));
                    // The currency and ruble amounts both use the twelve-digit two-decimal form.
                    xml.WriteAttributeString("ДоходИноВал", CTS_RK(item.N60_SumDohCur));
                    xml.WriteAttributeString("ДоходИноРуб", CTS_RK(item.N70_SumDohRubl));


                    // The exempt sum, the exemption code and the КИК income order are each
                    // optional: the sum when positive, the codes when not exactly the empty
                    // string.
                    if (item.N80_DohOsvob > 0)
                    {
                        xml.WriteAttributeString("ДоходОсв", CTS_RK(item.N80_DohOsvob));
                    }
                    if (item.S90_VidOsvob != "")
                    {
                        xml.WriteAttributeString("КодВидОсв", item.S90_VidOsvob);
                    }
                    if (item.S100_KIKIncomeType != "")
                    {
                        xml.WriteAttributeString("ПорядПрибКИК", item.S100_KIKIncomeType);
                    }
                    // The four tax-paid attributes go out together and depend only on N130 being
                    // positive. With no foreign tax in currency, the payment date and second rate
                    // are not written even if they are set, and the second rate is rounded to four
                    // decimals like the first.
                    if (item.N130_SumNalCur > 0)
                    {
                        xml.WriteAttributeString("ДатаУплНал", item.D110_DateUplNal.ToString("dd.MM.yyyy"));
                        xml.WriteAttributeString("КурсВалютНал", SemToDot(Math.Round(item.N120_Kurs2, 4, MidpointRounding.AwayFromZero).ToString()));
                        xml.WriteAttributeString("НалУплИноВал", CTS_RK(item.N130_SumNalCur));
                        xml.WriteAttributeString("НалУплИноРуб", CTS_RK(item.N140_SumNalRubl));
                    }
                    // The last three tax amounts are written in whole units and only when
                    // positive.
                    if (item.N150_SumNalIschislKIKRF > 0)
                    {
                        xml.WriteAttributeString("НалИсчКИК", CTS_R(item.N150_SumNalIschislKIKRF));
                    }
                    if (item.N160_SumNalIschislRF > 0)
                    {
                        xml.WriteAttributeString("НалЗачРФОбщ", CTS_R(item.N160_SumNalIschislRF));
                    }
                    if (item.N170_SumNalPodlZach > 0)
                    {
                        xml.WriteAttributeString("НалогЗачРФОбщ", CTS_R(item.N170_SumNalPodlZach));
                    }
                    xml.WriteEndElement();
                }
                // Closes the wrapper after the last row.
                xml.WriteEndElement();
            }

            // Бизнес
            if (decl.Business.BusinessQuantity > 0 || sv.svodSumGPH.N150 > 0 || sv.svodSumGPH_In.N150 > 0)
            {
                // ДоходПредпр is opened when there is a business or when either contract-expense
                // summary has a positive N150, and all three cases share this one element.
                xml.WriteStartElement("ДоходПредпр");
                // The totals are written as attributes first in both branches, because РасчВидДеят
                // children follow and no attribute can be added after them.
                if (decl.Business.BusinessQuantity > 0)
                {
                    // Totals use the ten-digit cap of CTS_RK12, so 12500000 is written as
                    // 12500000.00.
                    xml.WriteAttributeString("ДоходИт", CTS_RK12(sv.svodSumPril3.SumDohItogo));
                    xml.WriteAttributeString("ВычПрофИт", CTS_RK12(sv.svodSumPril3.SumRashItogo));

                    // УплФактАвИт is added only for a positive advance total, rounded to whole
                    // units.
                    if (sv.svodSumPril3.SumFakUlpAvans > 0)
                    {
                        xml.WriteAttributeString("УплФактАвИт", CTS_R(sv.svodSumPril3.SumFakUlpAvans));
                    }

                    // Each listed business becomes one РасчВидДеят, in list order. The list is
                    // walked as it is, and BusinessQuantity only decides whether this branch runs.
                    foreach (var item in decl.Business.BusinessIncomeList)
                    {
                        xml.WriteStartElement("РасчВидДеят");
                        // The activity code is a zero followed by the enum's integer value, so a
                        // value of 3 gives 03.
                        xml.WriteAttributeString("ВидДеят", "0" + ((int)item.ActivityType).ToString());
                        xml.WriteAttributeString("Доход", CTS_RK12(item.IncomeSum));

                        // Expense attributes appear only when the activity is not marked IsNorm,
                        // and even then each one appears only when positive.
                        if (!item.IsNorm)
                        {
                            if (item.ExpenseSum > 0)
                            {
                                xml.WriteAttributeString("РасхФакт", CTS_RK12(item.ExpenseSum));
                            }
                            if (item.MaterialExpenses > 0)
                            {
                                xml.WriteAttributeString("РасхФМат", CTS_RK12(item.MaterialExpenses));
                            }
                            if (item.Amortization > 0)
                            {
                                xml.WriteAttributeString("РасхФАмНач", CTS_RK12(item.Amortization));
                            }
                            if (item.LabourPayments > 0)
                            {
                                xml.WriteAttributeString("РасхФОплТруд", CTS_RK12(item.LabourPayments));
                            }
                            if (item.MiscellaneousCost > 0)
                            {
                                xml.WriteAttributeString("РасхФПроч", CTS_RK12(item.MiscellaneousCost));
                            }
                        }
                        xml.WriteEndElement();
                    }

                    // СведКФХ is a sibling after all activity rows. YearKFHBegin is printed with
                    // F0, so it appears as a whole number with no decimal separator.
                    if (decl.Business.IsKFH)
                    {
                        xml.WriteStartElement("СведКФХ");
                        xml.WriteAttributeString("ГодРегКФХ", decl.Business.YearKFHBegin.ToString("F0"));
                        xml.WriteEndElement();
                    }

                    // The adjustment element is triggered by the sum of the two amounts, so a
                    // positive income with zero tax still writes both attributes, the tax as 0.
                    if (decl.Business.AdjustedIncomeSum + decl.Business.AdjustedTaxSum > 0)
                    {
                        xml.WriteStartElement("НБКор105.3");
                        xml.WriteAttributeString("НБКорСам", CTS_RK12(decl.Business.AdjustedIncomeSum));
                        xml.WriteAttributeString("НалКорСам", CTS_R(decl.Business.AdjustedTaxSum));
                        xml.WriteEndElement();
                    }
                }
                else
                {
                    // Without a business, the contract-expense case still gets zero totals and one
                    // activity row with code 09 and income 0.00, written before the ПрофНалВыч
                    // elements.
                    xml.WriteAttributeString("ДоходИт", CTS_RK12(0));
                    xml.WriteAttributeString("ВычПрофИт", CTS_RK12(0));
                    xml.WriteStartElement("РасчВидДеят");
                    xml.WriteAttributeString("ВидДеят", "09");
                    xml.WriteAttributeString("Доход", CTS_RK12(0));

                    xml.WriteEndElement();
                }

                // The first contract-expense summary is marked with ИстДоход 1 and the second with
                // 2, and each is written only when its N150 total is positive.
                if (sv.svodSumGPH.N150 > 0)
                {
                    xml.WriteStartElement("ПрофНалВыч");
                    xml.WriteAttributeString("ИстДоход", "1");

                    // The three component amounts are optional and written only when positive,
                    // while ОбщРасхВыч, the N150 total, is always present.
                    if (sv.svodSumGPH.N120 > 0)
                    {
                        xml.WriteAttributeString("РасхФактДогГПХ", CTS_RK12(sv.svodSumGPH.N120));
                    }
                    if (sv.svodSumGPH.N130 > 0)
                    {
                        xml.WriteAttributeString("РасхФактАвтВозн", CTS_RK12(sv.svodSumGPH.N130));
                    }
                    if (sv.svodSumGPH.N140 > 0)
                    {
                        xml.WriteAttributeString("РасхНормАвтВозн", CTS_RK12(sv.svodSumGPH.N140));
                    }
                    xml.WriteAttributeString("ОбщРасхВыч", CTS_RK12(sv.svodSumGPH.N150));
                    xml.WriteEndElement();
                }

                // Same element for svodSumGPH_In, placed after the first one when both are
                // present.
                if (sv.svodSumGPH_In.N150 > 0)
                {
                    xml.WriteStartElement("ПрофНалВыч");
                    xml.WriteAttributeString("ИстДоход", "2");

                    if (sv.svodSumGPH_In.N120 > 0)
                    {
                        xml.WriteAttributeString("РасхФактДогГПХ", CTS_RK12(sv.svodSumGPH_In.N120));
                    }
                    if (sv.svodSumGPH_In.N130 > 0)
                    {
                        xml.WriteAttributeString("РасхФактАвтВозн", CTS_RK12(sv.svodSumGPH_In.N130));
                    }
                    if (sv.svodSumGPH_In.N140 > 0)
                    {
                        xml.WriteAttributeString("РасхНормАвтВозн", CTS_RK12(sv.svodSumGPH_In.N140));
                    }
                    xml.WriteAttributeString("ОбщРасхВыч", CTS_RK12(sv.svodSumGPH_In.N150));
                    xml.WriteEndElement();
                }

                // The advance-payment block is triggered by the sum of the income amounts N11–N13
                // and the professional-deduction amounts N21–N23. Standard deductions N31–N33
                // alone do not trigger it.
                if (sv.svodSumPril3_Dop.N11 + sv.svodSumPril3_Dop.N12 + sv.svodSumPril3_Dop.N13 +
                    sv.svodSumPril3_Dop.N21 + sv.svodSumPril3_Dop.N22 + sv.svodSumPril3_Dop.N23 > 0)
                {
                    xml.WriteStartElement("РасчАвансПлат");

                    // СумПолДох is always written inside the block, as are НалБазаИсч and
                    // СумИсчАванс below. All of them use whole units with one attribute per
                    // period.
                    xml.WriteStartElement("СумПолДох");
                    xml.WriteAttributeString("ЗаКв", CTS_R(sv.svodSumPril3_Dop.N11));
                    xml.WriteAttributeString("ЗаПг", CTS_R(sv.svodSumPril3_Dop.N12));
                    xml.WriteAttributeString("За9м", CTS_R(sv.svodSumPril3_Dop.N13));
                    xml.WriteEndElement();

                    // СумПрофВыч and СумСтандВыч are each included only when their three-period
                    // sum is positive.
                    if (sv.svodSumPril3_Dop.N21 + sv.svodSumPril3_Dop.N22 + sv.svodSumPril3_Dop.N23 > 0)
                    {
                        xml.WriteStartElement("СумПрофВыч");
                        xml.WriteAttributeString("ЗаКв", CTS_R(sv.svodSumPril3_Dop.N21));
                        xml.WriteAttributeString("ЗаПг", CTS_R(sv.svodSumPril3_Dop.N22));
                        xml.WriteAttributeString("За9м", CTS_R(sv.svodSumPril3_Dop.N23));
                        xml.WriteEndElement();
                    }

                    if (sv.svodSumPril3_Dop.N31 + sv.svodSumPril3_Dop.N32 + sv.svodSumPril3_Dop.N33 > 0)
                    {
                        xml.WriteStartElement("СумСтандВыч");
                        xml.WriteAttributeString("ЗаКв", CTS_R(sv.svodSumPril3_Dop.N31));
                        xml.WriteAttributeString("ЗаПг", CTS_R(sv.svodSumPril3_Dop.N32));
                        xml.WriteAttributeString("За9м", CTS_R(sv.svodSumPril3_Dop.N33));
                        xml.WriteEndElement();
                    }

                    xml.WriteStartElement("НалБазаИсч");
                    xml.WriteAttributeString("ЗаКв", CTS_R(sv.svodSumPril3_Dop.N41));
                    xml.WriteAttributeString("ЗаПг", CTS_R(sv.svodSumPril3_Dop.N42));
                    xml.WriteAttributeString("За9м", CTS_R(sv.svodSumPril3_Dop.N43));
                    xml.WriteEndElement();

                    xml.WriteStartElement("СумИсчАванс");
                    xml.WriteAttributeString("ЗаКв", CTS_R(sv.svodSumPril3_Dop.N51));
                    xml.WriteAttributeString("ЗаПг", CTS_R(sv.svodSumPril3_Dop.N52));
                    xml.WriteAttributeString("За9м", CTS_R(sv.svodSumPril3_Dop.N53));
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                }
                // Closes ДоходПредпр after the activity rows, the ПрофНалВыч elements and the
                // advance block, in that order.
                xml.WriteEndElement();
            }

            // Приложение 4
            if (sv.svodSumPril4.S120 > 0)
            {
                // The exempt-income element exists only when the S120 total is positive. Each
                // component is then written only if positive, each through its own width cap.
                xml.WriteStartElement("ДоходОсвПрев");
                if (sv.svodSumPril4.S10 > 0)
                {
                    // S10 uses the seven-digit cap, so it is at most 9999999.99.
                    xml.WriteAttributeString("МатПомРожд", CTS_RK9(sv.svodSumPril4.S10));
                }
                if (sv.svodSumPril4.S20 > 0)
                {
                    // S20 to S90 go through CTS_RK6, so any of them above 9999.99, such as 12000,
                    // is written as 9999.99.
                    xml.WriteAttributeString("СтоимПодар", CTS_RK6(sv.svodSumPril4.S20));
                }
                if (sv.svodSumPril4.S30 > 0)
                {
                    xml.WriteAttributeString("СтоимПриз", CTS_RK6(sv.svodSumPril4.S30));
                }
                if (sv.svodSumPril4.S40 > 0)
                {
                    xml.WriteAttributeString("МатПомРаб", CTS_RK6(sv.svodSumPril4.S40));
                }
                if (sv.svodSumPril4.S50 > 0)
                {
                    xml.WriteAttributeString("ВозмМед", CTS_RK6(sv.svodSumPril4.S50));
                }
                if (sv.svodSumPril4.S60 > 0)
                {
                    xml.WriteAttributeString("ПризРекл", CTS_RK6(sv.svodSumPril4.S60));
                }
                if (sv.svodSumPril4.S70 > 0)
                {
                    xml.WriteAttributeString("МатПомИнв", CTS_RK6(sv.svodSumPril4.S70));
                }
                if (sv.svodSumPril4.S80 > 0)
                {
                    xml.WriteAttributeString("ВыигрЛотер", CTS_RK6(sv.svodSumPril4.S80));
                }
                if (sv.svodSumPril4.S90 > 0)
                {
                    xml.WriteAttributeString("МатПомОбр", CTS_RK6(sv.svodSumPril4.S90));
                }
                if (sv.svodSumPril4.S100 > 0)
                {
                    // S100 uses the five-digit cap and S110 the ten-digit one.
                    xml.WriteAttributeString("ДопСВПенс", CTS_RK7(sv.svodSumPril4.S100));
                }
                if (sv.svodSumPril4.S110 > 0)
                {
                    xml.WriteAttributeString("ДоходИн", CTS_RK12(sv.svodSumPril4.S110));
                }
                // The S120 total is always written in this element and goes through the ten-digit
                // cap.
                xml.WriteAttributeString("ДохНеНалОбщ", CTS_RK12(sv.svodSumPril4.S120));
                xml.WriteEndElement();
            }

            // Приложение 5
            if (decl.DeclType != TypeDeclEnum.NeRez)
            {
                // The deduction part is skipped for NeRez declarations. Otherwise it needs a
                // positive sum of the listed totals and at least one of the Inquiry, Foreign or
                // Business content flags. Components such as S10 to S60 are not in that sum, so
                // they are written only when a listed total is positive.
                if (sv.svodSumPril5.S70 + sv.svodSumPril5.S181 + sv.svodSumPril5.S182 + sv.svodSumPril5.S200 +
                    sv.svodSumPril5.S210 + sv.svodSumPril5.S220 + sv.svodSumPril5.S230 + sv.svodSumPril5.S240 +
                    sv.svodSumPril5.S250 + sv.svodSumPril5.S260 > 0)
                {
                    // HasFlag is true when all bits of the tested flag are set in ContentSet, so
                    // any one of the three flags is enough here.
                    if (decl.ContentSet.HasFlag(ContentTypeEnum.Inquiry) || decl.ContentSet.HasFlag(ContentTypeEnum.Foreign) || decl.ContentSet.HasFlag(ContentTypeEnum.Business))
                    {
                        xml.WriteStartElement("ВычСтандСоц");
                        // The element and its attribute share the name ВычСтандСоц. The value is
                        // S200, written even when zero, and it must come before the РасчВычСтанд
                        // child.
                        xml.WriteAttributeString("ВычСтандСоц", CTS_RK(sv.svodSumPril5.S200));

                        xml.WriteStartElement("РасчВычСтанд");
                        // Each standard-deduction component is written only when positive, while
                        // ОбщВычСтандДекл from S80 is always written, so РасчВычСтанд always has
                        // at least one attribute.
                        if (sv.svodSumPril5.S10 > 0)
                        {
                            xml.WriteAttributeString("ВычСт218.1.1", CTS_RK(sv.svodSumPril5.S10));
                        }
                        if (sv.svodSumPril5.S20 > 0)
                        {
                            xml.WriteAttributeString("ВычСт218.1.2", CTS_RK(sv.svodSumPril5.S20));
                        }
                        if (sv.svodSumPril5.S30 > 0)
                        {
                            xml.WriteAttributeString("ВычСтРеб", CTS_RK(sv.svodSumPril5.S30));
                        }
                        if (sv.svodSumPril5.S40 > 0)
                        {
                            xml.WriteAttributeString("ВычСтРебЕд", CTS_RK(sv.svodSumPril5.S40));
                        }
                        if (sv.svodSumPril5.S50 > 0)
                        {
                            xml.WriteAttributeString("ВычСтРебИнв", CTS_RK(sv.svodSumPril5.S50));
                        }
                        if (sv.svodSumPril5.S60 > 0)
                        {
                            xml.WriteAttributeString("ВычСтРебИнвЕд", CTS_RK(sv.svodSumPril5.S60));
                        }

                        if (sv.svodSumPril5.S70 > 0)
                        {
                            xml.WriteAttributeString("ОбщВычСтандПер", CTS_RK(sv.svodSumPril5.S70));
                        }

                        xml.WriteAttributeString("ОбщВычСтандДекл", CTS_RK(sv.svodSumPril5.S80));

                        xml.WriteEndElement();

                        // The social block without 219.2 appears only when its S120 total is
                        // positive, and ИтогВычСоциал is then always present.
                        if (sv.svodSumPril5.S120 > 0)
                        {
                            xml.WriteStartElement("РасчВычСоцБез219.2");
                            if (sv.svodSumPril5.S90 > 0)
                            {
                                xml.WriteAttributeString("СумБлагЦел", CTS_RK(sv.svodSumPril5.S90));
                            }
                            if (sv.svodSumPril5.S100 > 0)
                            {
                                xml.WriteAttributeString("СумОбуч", CTS_RK(sv.svodSumPril5.S100));
                            }
                            if (sv.svodSumPril5.S105 > 0)
                            {
                                xml.WriteAttributeString("СумОбучИн", CTS_RK(sv.svodSumPril5.S105));
                            }
                            if (sv.svodSumPril5.S110 > 0)
                            {
                                xml.WriteAttributeString("СумЛечен", CTS_RK(sv.svodSumPril5.S110));
                            }
                            xml.WriteAttributeString("ИтогВычСоциал", CTS_RK(sv.svodSumPril5.S120));
                            xml.WriteEndElement();
                        }

                        // The 219.2 social block is triggered by S181, S182 and S190 together, not
                        // by its components S130 to S180.
                        if (sv.svodSumPril5.S181 + sv.svodSumPril5.S182 + sv.svodSumPril5.S190 > 0)
                        {
                            xml.WriteStartElement("РасчВычСоц219.2");
                            if (sv.svodSumPril5.S130 > 0)
                            {
                                xml.WriteAttributeString("СумОбуч", CTS_RK(sv.svodSumPril5.S130));
                            }
                            if (sv.svodSumPril5.S135 > 0)
                            {
                                xml.WriteAttributeString("СумОбучИн", CTS_RK(sv.svodSumPril5.S135));

                            }
                            if (sv.svodSumPril5.S140 > 0)
                            {
                                xml.WriteAttributeString("СумМедУсл", CTS_RK(sv.svodSumPril5.S140));
                            }
                            if (sv.svodSumPril5.S141 > 0)
                            {
                                xml.WriteAttributeString("СумЛекПреп", CTS_RK(sv.svodSumPril5.S141));
                            }
                            if (sv.svodSumPril5.S150 > 0)
                            {
                                xml.WriteAttributeString("СумЛичСтрах", CTS_RK(sv.svodSumPril5.S150));
                            }
                            if (sv.svodSumPril5.S160 > 0)
                            {
                                xml.WriteAttributeString("СумПенсСтрах", CTS_RK(sv.svodSumPril5.S160));
                            }
                            if (sv.svodSumPril5.S161 > 0)
                            {
                                xml.WriteAttributeString("СумНакПенс", CTS_RK(sv.svodSumPril5.S161));
                            }
                            if (sv.svodSumPril5.S170 > 0)
                            {
                                xml.WriteAttributeString("СумОценКвалиф", CTS_RK(sv.svodSumPril5.S170));
                            }
                            if (sv.svodSumPril5.S171 > 0)
                            {
                                xml.WriteAttributeString("СумФиз", CTS_RK(sv.svodSumPril5.S171));
                            }
                            if (sv.svodSumPril5.S180 > 0)
                            {
                                xml.WriteAttributeString("ОбщСумРасх", CTS_RK(sv.svodSumPril5.S180));
                            }
                            if (sv.svodSumPril5.S181 > 0)
                            {
                                xml.WriteAttributeString("ОбщСНВОтчПерНА", CTS_RK(sv.svodSumPril5.S181));
                            }
                            if (sv.svodSumPril5.S182 > 0)
                            {
                                xml.WriteAttributeString("ОбщСНВУпр", CTS_RK(sv.svodSumPril5.S182));
                            }
                            // ОбщВычСоциал is always written inside this block, so when only S181
                            // or S182 triggered it, the value is 0.00.
                            xml.WriteAttributeString("ОбщВычСоциал", CTS_RK(sv.svodSumPril5.S190));
                            xml.WriteEndElement();
                        }

                        // The investment block writes all three attributes whenever their sum is
                        // positive, so zero entries appear as 0.00.
                        if (sv.svodSumPril5.S210 + sv.svodSumPril5.S220 + sv.svodSumPril5.S230 > 0)
                        {
                            xml.WriteStartElement("РасчИнвВыч");
                            xml.WriteAttributeString("СумИнвВыч219", CTS_RK(sv.svodSumPril5.S210));
                            xml.WriteAttributeString("ИнвВычПредВосст", CTS_RK(sv.svodSumPril5.S220));
                            xml.WriteAttributeString("ИнвВычУпр", CTS_RK(sv.svodSumPril5.S230));
                            xml.WriteEndElement();
                        }

                        // The savings block follows the same rule with S240, S250 and S260.
                        if (sv.svodSumPril5.S240 + sv.svodSumPril5.S250 + sv.svodSumPril5.S260 > 0)
                        {
                            xml.WriteStartElement("РасчВычСбер");
                            xml.WriteAttributeString("ВычСбер2.1.219.2", CTS_RK(sv.svodSumPril5.S240));
                            xml.WriteAttributeString("ВычСбер3.1.219.2", CTS_RK(sv.svodSumPril5.S250));
                            xml.WriteAttributeString("ВычСберУпр", CTS_RK(sv.svodSumPril5.S260));
                            xml.WriteEndElement();
                        }
                        // Closes ВычСтандСоц, which wraps all the blocks above as its children.
                        xml.WriteEndElement();
                    }
                }
            }

            // Приложение 6 Имущественные вычеты
            if (sv.svodSumPril6.N160 > 0)
            {
                // The property-deduction element depends only on the N160 total. ОбщИмущВыч is
                // written first, before any child.
                xml.WriteStartElement("ИмущНалВычПр");
                xml.WriteAttributeString("ОбщИмущВыч", CTS_RK(sv.svodSumPril6.N160));
                // Each child block is written when the sum of its amounts is positive, and inside
                // it each amount appears only when positive.
                if (sv.svodSumPril6.N010 + sv.svodSumPril6.N020 + sv.svodSumPril6.N030 + sv.svodSumPril6.N040 > 0)
                {
                    xml.WriteStartElement("ВычДохНедвЖил");
                    if (sv.svodSumPril6.N010 > 0)
                    {
                        // The sale deductions N010 and N030 use the seven-digit cap, and the
                        // purchase costs N020 and N040 the twelve-digit one.
                        xml.WriteAttributeString("ВычПродИмущ", CTS_RK9(sv.svodSumPril6.N010));
                    }

                    if (sv.svodSumPril6.N020 > 0)
                    {
                        xml.WriteAttributeString("РасхПриобИмущ", CTS_RK(sv.svodSumPril6.N020));
                    }

                    if (sv.svodSumPril6.N030 > 0)
                    {
                        xml.WriteAttributeString("ВычПродИмущДол", CTS_RK9(sv.svodSumPril6.N030));
                    }

                    if (sv.svodSumPril6.N040 > 0)
                    {
                        xml.WriteAttributeString("РасхПриобИмущДол", CTS_RK(sv.svodSumPril6.N040));
                    }
                    xml.WriteEndElement();
                }

                if (sv.svodSumPril6.N050 + sv.svodSumPril6.N060 > 0)
                {
                    xml.WriteStartElement("ВычПродНедвИн");
                    if (sv.svodSumPril6.N050 > 0)
                    {
                        // For other real estate and other property, the sale deductions use the
                        // six-digit cap, so 1500000 becomes 999999.99.
                        xml.WriteAttributeString("ВычДохПродИмущ", CTS_RK8(sv.svodSumPril6.N050));
                    }

                    if (sv.svodSumPril6.N060 > 0)
                    {
                        xml.WriteAttributeString("РасхПриобрИмущ", CTS_RK(sv.svodSumPril6.N060));
                    }
                    xml.WriteEndElement();
                }

                if (sv.svodSumPril6.N070 + sv.svodSumPril6.N080 > 0)
                {
                    xml.WriteStartElement("ВычПродИмущИн");
                    if (sv.svodSumPril6.N070 > 0)
                    {
                        xml.WriteAttributeString("ВычДохПродИмущ", CTS_RK8(sv.svodSumPril6.N070));
                    }

                    if (sv.svodSumPril6.N080 > 0)
                    {
                        xml.WriteAttributeString("РасхПриобрИмущ", CTS_RK(sv.svodSumPril6.N080));
                    }

                    xml.WriteEndElement();
                }

                // Each remaining child holds a single amount with the twelve-digit cap and appears
                // only when that amount is positive.
                if (sv.svodSumPril6.N090 > 0)
                {
                    xml.WriteStartElement("ВычИзъятИмущГМН");
                    xml.WriteAttributeString("ВычДохИзъятИмущ", CTS_RK(sv.svodSumPril6.N090));
                    xml.WriteEndElement();
                }

                if (sv.svodSumPril6.N100 + sv.svodSumPril6.N110 + sv.svodSumPril6.N115 > 0)
                {
                    xml.WriteStartElement("ВычЛиквИОиКИК");
                    if (sv.svodSumPril6.N100 > 0)
                    {
                        xml.WriteAttributeString("ВычДохЛиквИО", CTS_RK(sv.svodSumPril6.N100));
                    }

                    if (sv.svodSumPril6.N110 > 0)
                    {
                        xml.WriteAttributeString("ВычДохПравКИК", CTS_RK(sv.svodSumPril6.N110));
                    }

                    if (sv.svodSumPril6.N115 > 0)
                    {
                        xml.WriteAttributeString("ВычДохИООсв", CTS_RK(sv.svodSumPril6.N115));
                    }

                    xml.WriteEndElement();
                }


                if (sv.svodSumPril6.N120 > 0)
                {
                    xml.WriteStartElement("РасхВычПродУК");
                    xml.WriteAttributeString("ВычПдтвРасхПродУК", CTS_RK(sv.svodSumPril6.N120));
                    xml.WriteEndElement();
                }

                if (sv.svodSumPril6.N130 > 0)
                {
                    xml.WriteStartElement("РасхВычПрдСр");
                    xml.WriteAttributeString("ВычПдтвРасхПрдСр", CTS_RK(sv.svodSumPril6.N130));
                    xml.WriteEndElement();
                }

                if (sv.svodSumPril6.N140 > 0)
                {
                    xml.WriteStartElement("РасхВычУмСтУК");
                    xml.WriteAttributeString("ВычПдтвРасхУмСтУК", CTS_RK(sv.svodSumPril6.N140));
                    xml.WriteEndElement();
                }

                if (sv.svodSumPril6.N150 > 0)
                {
                    xml.WriteStartElement("РасхВычУстПрав");
                    xml.WriteAttributeString("ВычПдтвРасхУстПрав", CTS_RK(sv.svodSumPril6.N150));
                    xml.WriteEndElement();
                }

                if (sv.svodSumPril6.N155 > 0)
                {
                    xml.WriteStartElement("РасхВычПродИм");
                    xml.WriteAttributeString("ВычПдтвРасхПродИм", CTS_RK(sv.svodSumPril6.N155));
                    xml.WriteEndElement();
                }
                // Closes ИмущНалВычПр after all its optional children.
                xml.WriteEndElement();
            }


            // Приложение 7 — сведения о расходах на новое строительство или приобретение объектов и на погашение процентов
            if (decl.ContentSet.HasFlag(ContentTypeEnum.Inquiry) || decl.ContentSet.HasFlag(ContentTypeEnum.Foreign) || decl.ContentSet.HasFlag(ContentTypeEnum.Business))
            {
                // The new-construction element needs at least one of the three content flags and a
                // positive object count. The count only opens the block, and the rows come from
                // ConstructionObjectsList.
                if (decl.ConstructionDeduct.ConstructionObjectsQuantity > 0)
                {
                    xml.WriteStartElement("ИмущНалВычНов");

                    xml.WriteStartElement("РасчИмущВыч");
                    // All РасчИмущВыч amounts use the eight-digit cap except S140, which uses the
                    // twelve-digit one. All of them are written even when zero, before any object
                    // row.
                    xml.WriteAttributeString("ВычНовЗачПред", CTS_RK10(sv.svodSumPril7.S100));
                    xml.WriteAttributeString("ВычПроцЗачПред", CTS_RK10(sv.svodSumPril7.S110));
                    xml.WriteAttributeString("ВычНАУвед", CTS_RK10(sv.svodSumPril7.S120));
                    xml.WriteAttributeString("ВычНАУпр", CTS_RK10(sv.svodSumPril7.S121));
                    xml.WriteAttributeString("ПроцНАУвед", CTS_RK10(sv.svodSumPril7.S130));
                    xml.WriteAttributeString("ПроцНАУпр", CTS_RK10(sv.svodSumPril7.S131));
                    xml.WriteAttributeString("НалБаз13БезВыч", CTS_RK(sv.svodSumPril7.S140));
                    xml.WriteAttributeString("РасхНовВычНД", CTS_RK10(sv.svodSumPril7.S150));
                    xml.WriteAttributeString("ПроцВычНД", CTS_RK10(sv.svodSumPril7.S160));
                    xml.WriteAttributeString("ОстИВБезПроц", CTS_RK10(sv.svodSumPril7.S170));
                    xml.WriteAttributeString("ОстИВУплПроц", CTS_RK10(sv.svodSumPril7.S180));

                    // Each object becomes one СвОбъектРасх inside РасчИмущВыч, after the
                    // calculation attributes.
                    foreach (var item in decl.ConstructionDeduct.ConstructionObjectsList)
                    {
                        xml.WriteStartElement("СвОбъектРасх");
                        // КодНаимОб is the enum's integer value for the object kind.
                        xml.WriteAttributeString("КодНаимОб", ((int)item.ObjectName).ToString());

                        // Признак налогоплательщика по отношению к объекту, с учетом признака пенсионера
                        switch (item.RelationToOwner)
                        {
                            // ПризнакНП comes from the relation and the pensioner flag together.
                            // None always gives 01, and for the other relations the pensioner flag
                            // picks the second code of the pair; for example, Spouse gives 12 for
                            // a pensioner and 02 otherwise. A relation value not listed here
                            // writes no ПризнакНП.
                            case RelationToOwnerTypeEnum.None:
                                xml.WriteAttributeString("ПризнакНП", "01");
                                break;

                            case RelationToOwnerTypeEnum.User:
                                if (decl.ConstructionDeduct.IsPensioner)
                                {
                                    xml.WriteAttributeString("ПризнакНП", "11");
                                }
                                else
                                {
                                    xml.WriteAttributeString("ПризнакНП", "01");
                                }
                                break;

                            case RelationToOwnerTypeEnum.Spouse:
                                if (decl.ConstructionDeduct.IsPensioner)
                                {
                                    xml.WriteAttributeString("ПризнакНП", "12");
                                }
                                else
                                {
                                    xml.WriteAttributeString("ПризнакНП", "02");
                                }
                                break;

                            case RelationToOwnerTypeEnum.ParentUnderageUser:
                                if (decl.ConstructionDeduct.IsPensioner)
                                {
                                    xml.WriteAttributeString("ПризнакНП", "04");
                                }
                                else
                                {
                                    xml.WriteAttributeString("ПризнакНП", "03");
                                }
                                break;

                            case RelationToOwnerTypeEnum.UserAndUnderageUser:
                                if (decl.ConstructionDeduct.IsPensioner)
                                {
                                    xml.WriteAttributeString("ПризнакНП", "14");
                                }
                                else
                                {
                                    xml.WriteAttributeString("ПризнакНП", "13");
                                }
                                break;

                            case RelationToOwnerTypeEnum.SpouseAndUnderageUser:
                                if (decl.ConstructionDeduct.IsPensioner)
                                {
                                    xml.WriteAttributeString("ПризнакНП", "24");
                                }
                                else
                                {
                                    xml.WriteAttributeString("ПризнакНП", "23");
                                }
                                break;
                        }
                        // An investment object gets ДатаАкт from ActDate, and any other object
                        // gets ДатаРегОб from RegRightDate, never both.
                        if (item.IsInvestment)
                        {
                            xml.WriteAttributeString("ДатаАкт", item.ActDate.ToString("dd.MM.yyyy"));
                        }
                        else
                        {
                            xml.WriteAttributeString("ДатаРегОб", item.RegRightDate.ToString("dd.MM.yyyy"));
                        }
                        // The cost and interest amounts use the eight-digit cap and are written
                        // even when zero.
                        xml.WriteAttributeString("СумРасхФакт", CTS_RK10(item.PrintPriceSum));
                        xml.WriteAttributeString("СумФактУплПроц", CTS_RK10(item.CreditSum));
                        xml.WriteStartElement("СведОбъект");
                        // СпособПриобр is written only for the House object kind, as the integer
                        // value of HousePurchase.
                        if (item.ObjectName == TypeBuyObjectEnum.House)
                        {
                            xml.WriteAttributeString("СпособПриобр", ((int)item.HousePurchase).ToString());
                        }
                        xml.WriteAttributeString("НомерОб", item.ObjectNumber);
                        // СведМНОб is skipped when ObjectPlace equals the empty string. Otherwise
                        // it is uppercased, so it must be non-null.
                        if (item.ObjectPlace != string.Empty)
                        {
                            xml.WriteAttributeString("СведМНОб", item.ObjectPlace.ToUpper());
                        }
                        xml.WriteEndElement();
                        // Closes СвОбъектРасх. The two calls after the loop close РасчИмущВыч and
                        // then ИмущНалВычНов.
                        xml.WriteEndElement();
                    }
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                }
            }


            // Приложение 8
            for (int i = 0; i < sv.svodSumPril8.Spis.Count; i++)
            {

                // One ДохОперЦБ per list entry, in list order, with ВидОпер and ДохСовОпер always
                // written.
                xml.WriteStartElement("ДохОперЦБ");
                xml.WriteAttributeString("ВидОпер", sv.svodSumPril8.Spis[i].N10);
                xml.WriteAttributeString("ДохСовОпер", CTS_RK(sv.svodSumPril8.Spis[i].N20));
                // The two expense amounts are optional and written only when positive.
                if (sv.svodSumPril8.Spis[i].N30 > 0)
                {
                    xml.WriteAttributeString("РасхРеалЦБ", CTS_RK(sv.svodSumPril8.Spis[i].N30));
                }
                if (sv.svodSumPril8.Spis[i].N40 > 0)
                {
                    xml.WriteAttributeString("РасхУмДохОпер", CTS_RK(sv.svodSumPril8.Spis[i].N40));
                }
                // When N50 is set, loss rows follow as children, so ПризУчетУбыт and the two
                // deduction amounts must be written first. Placing them after a УчетУбыт element
                // would make XmlTextWriter throw.
                if (sv.svodSumPril8.Spis[i].N50)
                {
                    xml.WriteAttributeString("ПризУчетУбыт", "1");
                    if (sv.svodSumPril8.Spis[i].N60 > 0)
                    {
                        xml.WriteAttributeString("ИнвВыч219.1Опер", CTS_RK(sv.svodSumPril8.Spis[i].N60));
                    }
                    if (sv.svodSumPril8.Spis[i].N70 > 0)
                    {
                        xml.WriteAttributeString("ИнвВыч219.3Опер", CTS_RK(sv.svodSumPril8.Spis[i].N70));
                    }

                    // The first loss row is always written in this branch, using N51_1 and N52_1.
                    xml.WriteStartElement("УчетУбыт");
                    xml.WriteAttributeString("ВидОперУбыт", sv.svodSumPril8.Spis[i].N51_1);
                    xml.WriteAttributeString("УбытУмДохОпер", CTS_RK(sv.svodSumPril8.Spis[i].N52_1));
                    xml.WriteEndElement();

                    // A second row needs a non-empty N51_2, and a third needs both N51_2 and N51_3
                    // non-empty, so N51_3 is never looked at when N51_2 is empty.
                    if (sv.svodSumPril8.Spis[i].N51_2 != string.Empty)
                    {
                        xml.WriteStartElement("УчетУбыт");
                        xml.WriteAttributeString("ВидОперУбыт", sv.svodSumPril8.Spis[i].N51_2);
                        xml.WriteAttributeString("УбытУмДохОпер", CTS_RK(sv.svodSumPril8.Spis[i].N52_2));
                        xml.WriteEndElement();

                        if (sv.svodSumPril8.Spis[i].N51_3 != string.Empty)
                        {
                            xml.WriteStartElement("УчетУбыт");
                            xml.WriteAttributeString("ВидОперУбыт", sv.svodSumPril8.Spis[i].N51_3);
                            xml.WriteAttributeString("УбытУмДохОпер", CTS_RK(sv.svodSumPril8.Spis[i].N52_3));
                            xml.WriteEndElement();
                        }
                    }
                }
                else
                {
                    // Without loss carry-over the flag is 0, and only the optional deduction
                    // amounts follow, with no child elements.
                    xml.WriteAttributeString("ПризУчетУбыт", "0");
                    if (sv.svodSumPril8.Spis[i].N60 > 0)
                    {
                        xml.WriteAttributeString("ИнвВыч219.1Опер", CTS_RK(sv.svodSumPril8.Spis[i].N60));
                    }
                    if (sv.svodSumPril8.Spis[i].N70 > 0)
                    {
                        xml.WriteAttributeString("ИнвВыч219.3Опер", CTS_RK(sv.svodSumPril8.Spis[i].N70));
                    }
                }
                xml.WriteEndElement();
            }

            // Доходы от продажи объектов недвижимости
            if (sv.svodSumPril1_Dop.Spis.Count > 0)
            {
                // One ДохПродОНИ per entry, each a direct child of НДФЛ3, with all four amounts
                // capped at thirteen integer digits.
                foreach (var item in sv.svodSumPril1_Dop.Spis)
                {
                    xml.WriteStartElement("ДохПродОНИ");
                    // KNum is copied unchanged, and the four amounts are written even when zero.
                    xml.WriteAttributeString("НомКадОтчуждОНИ", item.KNum);
                    xml.WriteAttributeString("КадСтоимГодРег", CTS_RK15(item.S20));
                    xml.WriteAttributeString("ДохПродЦенаДог", CTS_RK15(item.S30));
                    xml.WriteAttributeString("КадСтоимКоэф", CTS_RK15(item.S40));
                    xml.WriteAttributeString("ДохПродНалОбл", CTS_RK15(item.S50));
                    xml.WriteEndElement();
                }
            }

            // если есть отдельные вычеты
            if (sv.svodSumPril5_Dop.UniList.Count > 0)
            {
                // The wrapper and РасчПенсВзнос are opened whenever UniList has entries, even if
                // none has a pension type from 1 to 4. In that case РасчПенсВзнос holds only the
                // optional РасчДопСВВыч, or nothing.
                xml.WriteStartElement("ВычСоцИнв219");
                xml.WriteStartElement("РасчПенсВзнос");
                // Only entries with TypePension 1 to 4 go here, and entries of 11 and above are
                // handled in the second loop. Values of 0, 5 to 10 or below zero appear in
                // neither.
                foreach (var item in sv.svodSumPril5_Dop.UniList.Where(r => 0 < r.TypePension && r.TypePension < 5))    // 1 – 4
                {
                    xml.WriteStartElement("РасчПСВВыч");
                    xml.WriteAttributeString("СумВзносУпл", CTS_RK(item.DeductSum));
                    // Convert.ToInt32 on the bool gives 1 for true and 0 for false.
                    xml.WriteAttributeString("ПрВыч", Convert.ToInt32(item.IsSimplified).ToString());
                    xml.WriteStartElement("СведДогНПО");
                    // ВидДоговор is the pension type itself, so a type of 3 is written as 3.
                    xml.WriteAttributeString("ВидДоговор", item.TypePension.ToString());
                    xml.WriteAttributeString("ДатаДогНПО", item.ContractDate.ToString("dd.MM.yyyy"));
                    // The contract number and the name are uppercased, so both must be non-null,
                    // while INN and KPP are written as given.
                    xml.WriteAttributeString("НомДогНПО", item.ContractNumber.ToUpper());
                    xml.WriteStartElement("СведИст");
                    xml.WriteAttributeString("Наим", item.Name.ToUpper());
                    xml.WriteAttributeString("ИННЮЛ", item.INN);
                    xml.WriteAttributeString("КПП", item.KPP);
                    // The three closes end СведИст, СведДогНПО and РасчПСВВыч in turn, ready for
                    // the next contract.
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                }

                // РасчДопСВВыч goes last in РасчПенсВзнос, after all contract rows, and only when
                // N70 is positive.
                if (sv.svodSumPril5_Dop.N70 > 0)
                {
                    xml.WriteStartElement("РасчДопСВВыч");
                    xml.WriteAttributeString("СумВзносУпл", CTS_RK(sv.svodSumPril5_Dop.N70));
                    xml.WriteEndElement();
                }

                // Closes РасчПенсВзнос so the investment rows below become its siblings inside
                // ВычСоцИнв219.
                xml.WriteEndElement();

                // признак ОСНВЫЧ
                foreach (var item in sv.svodSumPril5_Dop.UniList.Where(r => r.TypePension > 10))
                {
                    xml.WriteStartElement("РасчСумИнвВыч");
                    // ПрОснВыч is the type minus ten, so a TypePension of 12 is written as 2.
                    xml.WriteAttributeString("ПрОснВыч", (item.TypePension - 10).ToString());
                    xml.WriteAttributeString("ИННЮЛ", item.INN);
                    xml.WriteAttributeString("КПП", item.KPP);
                    xml.WriteAttributeString("НаимУч", item.Name.ToUpper());
                    xml.WriteAttributeString("ДатаДог", item.ContractDate.ToString("dd.MM.yyyy"));
                    xml.WriteAttributeString("НомДог", item.ContractNumber.ToUpper());
                    // Both the contract date and the account opening date use dd.MM.yyyy, and
                    // ОбщСумВыч uses the twelve-digit two-decimal form.
                    xml.WriteAttributeString("ДатаОткр", item.AccountOpenDate.ToString("dd.MM.yyyy"));
                    xml.WriteAttributeString("ОбщСумВыч", CTS_RK(item.Sum));
                    xml.WriteAttributeString("ПрВыч", Convert.ToInt32(item.IsSimplified).ToString());
                    xml.WriteEndElement();
                }

                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            xml.WriteEndElement();
            xml.WriteEndElement();

            // Flush pushes the buffered output to the file, and Close then releases it, so the
            // caller can open the file as soon as the method returns.
            xml.Flush();
            xml.Close();

            // The returned name has neither the directory nor the .xml extension, so the caller
            // has to add both to reach the written file.
            return fileName;
        }
    }
}
