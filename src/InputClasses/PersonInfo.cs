using System;

namespace InputClasses
{
    /// <summary>
    /// Сведения о налогоплательщике (декларанте)
    /// </summary>
    public class PersonInfo
    {
        public string SurName { get; set; } // фамилия
        public string Name { get; set; } // имя
        public string Patronymic { get; set; } // отчество
        public string INN { get; set; } // ИНН
        public string ERN { get; set; } // единый регистрационный номер иностранного гражданина
        public string Phone { get; set; } // контактный телефон
        public DateTime BirthDate { get; set; } // дата рождения
        public string CountryCodId { get; set; } // код страны гражданства (ОКСМ)
        public string DocType { get; set; } // код и наименование вида документа, удостоверяющего личность
        public string SerialNum { get; set; } // серия и номер документа
        public string OKTMO { get; set; } // ОКТМО по месту жительства

        public PersonInfo()
        {
            SurName = string.Empty;
            Name = string.Empty;
            Patronymic = string.Empty;
            INN = string.Empty;
            ERN = string.Empty;
            Phone = string.Empty;
            BirthDate = new DateTime(1980, 1, 1);
            CountryCodId = "643";
            DocType = string.Empty;
            SerialNum = string.Empty;
            OKTMO = string.Empty;
        }

        /// <summary>
        /// Метод заполняет сведения о плательщике значениями для тестирования.
        /// </summary>
        public void Fake()
        {
            SurName = "Иванов";
            Name = "Иван";
            Patronymic = "Иванович";
            INN = "500100732259";
            Phone = "+7 999 000-00-00";
            BirthDate = new DateTime(1980, 1, 1);
            CountryCodId = "643";
            DocType = "21 Паспорт гражданина Российской Федерации";
            SerialNum = "45 00 000000";
            OKTMO = "45382000";
        }
    }
}
