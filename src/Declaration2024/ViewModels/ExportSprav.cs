/*
 * Writes one certificate of paid services as a windows-1251 XML file and returns its generated
 * name. MakeXML takes the file prefix, form code and details element from Kinds by SelectedType
 * and builds the file name. It then writes the file element, the document, the issuer
 * (organisation or entrepreneur), the signer and the kind's details. WriteFio and WritePerson
 * write the name and person elements that several parts share, while Sum and Up format amounts and
 * text. The taxpayer is written for every kind, and the service recipient only when it is another
 * person.
 */
using Declaration2024.input_classes;
using System;
using System.Globalization;
using System.Text;
using System.Xml;

namespace Declaration2024.ViewModels
{
    /// <summary>
    /// Класс выгрузки справок в XML
    /// </summary>
    public static class ExportSprav
    {
        /// <summary>
        /// Начало имени файла, КНД и элемент сведений справки по её виду (индекс = SelectedType):
        /// 1 медицинские услуги, 2 пенсионные взносы по договору НПО, 3 образовательные услуги,
        /// 4 страховые взносы, 5 физкультурно-оздоровительные услуги.
        /// </summary>
        private static readonly (string Prefix, string Knd, string Sved)[] Kinds =
        {
            default,
            ("UT_SVOPLMEDUSL", "1184043", "СведРасхУсл"),
            ("UT_SVOPLPENSVZN", "1184046", "СведОплПенсВзн"),
            ("UT_SPROPLOBUCH", "1151158", "СпрОплОбрУсл"),
            ("UT_SVOPLSTRVZN", "1184047", "СведОплСтрВзн"),
            ("UT_SVOPLFIZUSL", "1184045", "СведОплФизУсл"),
        };

        /// <summary>
        /// Сумма с двумя знаками после точки
        /// </summary>
        /// <param name="sum"></param>
        /// <returns></returns>
        private static string Sum(decimal sum)
        {
            // The invariant culture keeps a dot as the separator whatever the system locale, so
            // 1234.5 gives "1234.50".
            return sum.ToString("F2", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Текст прописными буквами без крайних пробелов; null записывается пустой строкой.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string Up(string value)
        {
            // ToUpper uses the current culture, so " abc " gives "ABC".
            return (value ?? "").ToUpper().Trim();
        }

        /// <summary>
        /// Записать ФИО; отчество только если оно указано
        /// </summary>
        private static void WriteFio(XmlTextWriter xml, string surName, string name, string patronymic)
        {
            xml.WriteStartElement("ФИО");
            xml.WriteAttributeString("Фамилия", Up(surName));
            xml.WriteAttributeString("Имя", Up(name));
            // Surname and first name are written even when empty, since Up turns null into "".
            // Only the patronymic attribute is optional.
            if (!String.IsNullOrWhiteSpace(patronymic))
            {
                xml.WriteAttributeString("Отчество", Up(patronymic));
            }
            xml.WriteEndElement();
        }

        /// <summary>
        /// Записать сведения о физическом лице: ИНН (если указан), дата рождения, ФИО и, если
        /// выбран вид документа, документ, удостоверяющий личность.
        /// </summary>
        private static void WritePerson(XmlTextWriter xml, string element, FL fl)
        {
            xml.WriteStartElement(element);
            if (!String.IsNullOrWhiteSpace(fl.INN))
            {
                // The INN is trimmed but not upper-cased, unlike the document series and number.
                xml.WriteAttributeString("ИНН", fl.INN.Trim());
            }
            // Dates are written as day.month.year, so 5 March 1990 gives 05.03.1990.
            xml.WriteAttributeString("ДатаРожд", fl.DateOfBirthday.ToString("dd.MM.yyyy"));
            WriteFio(xml, fl.SurName, fl.Name, fl.Patronymic);
            // Without a document kind code the whole СведДок element is left out, together with
            // its series, number and date.
            if (!String.IsNullOrWhiteSpace(fl.CodeDoc))
            {
                xml.WriteStartElement("СведДок");
                xml.WriteAttributeString("КодВидДок", fl.CodeDoc.Trim());
                xml.WriteAttributeString("СерНомДок", Up(fl.SerNumDoc));
                xml.WriteAttributeString("ДатаДок", fl.DateDoc.ToString("dd.MM.yyyy"));
                xml.WriteEndElement();
            }
            xml.WriteEndElement();
        }

        /// <summary>
        /// Выгрузка справки выбранного вида в XML
        /// </summary>
        /// <param name="sprav">данные справки, как они введены на вкладке</param>
        /// <param name="folderPath">папка, оканчивающаяся разделителем</param>
        /// <returns>имя файла без папки и расширения</returns>
        public static string MakeXML(SpravXML sprav, string folderPath)
        {
            // SelectedType indexes Kinds directly. With 3 it gives prefix UT_SPROPLOBUCH, form
            // code 1151158 and element СпрОплОбрУсл.
            var kind = Kinds[sprav.SelectedType];

            // The inspection code stands for both the recipient and the final recipient; the
            // sender is the provider: an organisation's INN and KPP, an entrepreneur's INN.
            string fileName = kind.Prefix + "_" + sprav.Soun + "_" + sprav.Soun + "_" + sprav.INN;
            if (sprav.IsUL)
            {
                // The KPP is appended to the INN with no separator. INN 1234567890 and KPP
                // 123456789 give the part _1234567890123456789.
                fileName += sprav.KPP;
            }
            // Today's date and a fresh GUID make repeated exports get different names, and ToUpper
            // also turns the GUID's hex letters into capitals.
            fileName += "_" + DateTime.Now.ToString("yyyyMMdd") + "_" + Guid.NewGuid().ToString("D");
            fileName = fileName.ToUpper();

            // On .NET Core, windows-1251 cannot be found by GetEncoding until the code-pages
            // provider is registered.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // The using block disposes the writer, closing the file, even when a write throws.
            using (var xml = new XmlTextWriter(folderPath + fileName + ".xml", Encoding.GetEncoding("windows-1251")))
            {
                // No indentation or line breaks are added between elements.
                xml.Formatting = Formatting.None;
                xml.WriteStartDocument();
                xml.WriteStartElement("Файл");
                xml.WriteAttributeString("ИдФайл", fileName);
                xml.WriteAttributeString("ВерсПрог", "2.0.0011");
                xml.WriteAttributeString("ВерсФорм", "5.01");

                xml.WriteStartElement("Документ");
                xml.WriteAttributeString("КНД", kind.Knd);
                xml.WriteAttributeString("ДатаДок", sprav.DateSprav.ToString("dd.MM.yyyy"));
                // The same inspection code fills КодНО and both code parts of the file name.
                xml.WriteAttributeString("КодНО", sprav.Soun);
                // The reporting year is fixed here, not taken from the certificate date.
                xml.WriteAttributeString("ОтчГод", "2024");

                // Организация или индивидуальный предприниматель, выдавшие справку
                xml.WriteStartElement("СвНП");
                // An organisation gets its name, INN and KPP. An entrepreneur gets an INN and a
                // full name, with no KPP.
                if (sprav.IsUL)
                {
                    xml.WriteStartElement("НПЮЛ");
                    xml.WriteAttributeString("НаимОрг", Up(sprav.ULName));
                    xml.WriteAttributeString("ИННЮЛ", sprav.INN);
                    xml.WriteAttributeString("КПП", sprav.KPP);
                    xml.WriteEndElement();
                }
                else
                {
                    xml.WriteStartElement("НПИП");
                    xml.WriteAttributeString("ИННФЛ", sprav.INN);
                    WriteFio(xml, sprav.IPSurName, sprav.IPName, sprav.IPPatronymic);
                    xml.WriteEndElement();
                }
                xml.WriteEndElement();

                // подписант
                xml.WriteStartElement("Подписант");
                // The signer flag is fixed at 1, and the official's full name is written in every
                // case.
                xml.WriteAttributeString("ПрПодп", "1");
                WriteFio(xml, sprav.DLSurName, sprav.DLName, sprav.DLPatronymic);
                xml.WriteEndElement();

                // сведения справки: "1" в признаке, когда налогоплательщик и получатель услуги
                // (пациент, обучаемый, застрахованный, клиент) одно лицо
                string self = sprav.IsSelf ? "1" : "0";
                string client;
                // The element opened here comes from Kinds for the same SelectedType that the
                // switch reads. Any value other than 1 to 4 takes the default branch, which writes
                // kind 5's attributes.
                xml.WriteStartElement(kind.Sved);
                switch (sprav.SelectedType)
                {
                    case 1:
                        xml.WriteAttributeString("НомерСвед", sprav.Num);
                        xml.WriteAttributeString("НомКорр", sprav.NumberCorr.ToString());
                        xml.WriteAttributeString("ПрПациент", self);
                        // Суммы по кодам услуг 1 и 2 пишутся, только если они не нулевые
                        if (sprav.Sum1 > 0)
                        {
                            xml.WriteAttributeString("СуммаКод1", Sum(sprav.Sum1));
                        }
                        if (sprav.Sum2 > 0)
                        {
                            xml.WriteAttributeString("СуммаКод2", Sum(sprav.Sum2));
                        }
                        // The taxpayer element follows the attributes, because XmlTextWriter
                        // accepts attributes only before an element's first child.
                        WritePerson(xml, "НППлатМедУсл", sprav.NP);
                        client = "Пациент";
                        break;
                    case 2:
                        xml.WriteAttributeString("НомерСвед", sprav.Num);
                        xml.WriteAttributeString("НомКорр", sprav.NumberCorr.ToString());
                        xml.WriteAttributeString("ПрУчаст", self);
                        xml.WriteAttributeString("ДатаДоговор", sprav.AgrDate.ToString("dd.MM.yyyy"));
                        xml.WriteAttributeString("НомерДоговор", Up(sprav.AgrName));
                        xml.WriteAttributeString("СуммаРасх", Sum(sprav.Sum1));
                        WritePerson(xml, "НППлатПенсВзн", sprav.NP);
                        client = "Участник";
                        break;
                    case 3:
                        xml.WriteAttributeString("НомерСправ", sprav.Num);
                        xml.WriteAttributeString("НомКорр", sprav.NumberCorr.ToString());
                        // The form-of-study flag is 1 for full-time study and 0 otherwise,
                        // separate from the self flag.
                        xml.WriteAttributeString("ПрФормОбуч", sprav.IsFullTime ? "1" : "0");
                        xml.WriteAttributeString("ПрОбуч", self);
                        xml.WriteAttributeString("СуммаРасх", Sum(sprav.Sum1));
                        WritePerson(xml, "НППлатОбрУсл", sprav.NP);
                        client = "Обучаемый";
                        break;
                    case 4:
                        xml.WriteAttributeString("НомерСвед", sprav.Num);
                        xml.WriteAttributeString("НомКорр", sprav.NumberCorr.ToString());
                        xml.WriteAttributeString("ПрЗастрах", self);
                        // The contract type is written as its ToString() text.
                        xml.WriteAttributeString("ТипДоговор", sprav.AgrType.ToString());
                        xml.WriteAttributeString("ДатаДоговор", sprav.AgrDate.ToString("dd.MM.yyyy"));
                        xml.WriteAttributeString("НомерДоговор", Up(sprav.AgrName));
                        xml.WriteAttributeString("СуммаРасх", Sum(sprav.Sum1));
                        WritePerson(xml, "НППлатСтрахВзн", sprav.NP);
                        client = "ЗастрЛицо";
                        break;
                    default:
                        xml.WriteAttributeString("НомерСвед", sprav.Num);
                        xml.WriteAttributeString("НомКорр", sprav.NumberCorr.ToString());
                        xml.WriteAttributeString("ПрКлиент", self);
                        xml.WriteAttributeString("СуммаРасх", Sum(sprav.Sum1));
                        WritePerson(xml, "НППлатФизУсл", sprav.NP);
                        client = "Клиент";
                        break;
                }
                // Получатель услуги пишется, только если он не сам налогоплательщик
                if (!sprav.IsSelf)
                {
                    // client was set by whichever branch ran, so the recipient element matches the
                    // kind: kind 3 writes Обучаемый.
                    WritePerson(xml, client, sprav.Client);
                }
                // This closes the details element; the next two close Документ and Файл, in
                // reverse of their opening.
                xml.WriteEndElement();

                xml.WriteEndElement();
                xml.WriteEndElement();
                // Flush pushes buffered text into the file before the using block closes it.
                xml.Flush();
            }

            // The returned name has no folder or extension; the file written is folderPath + name
            // + ".xml".
            return fileName;
        }
    }
}
