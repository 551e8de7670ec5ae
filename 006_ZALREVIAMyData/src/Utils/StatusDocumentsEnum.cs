/*
 * Turns a numeric document status code into a display label. GetStatusName looks the code up in a
 * private table with Romanian, Russian and English labels and picks one by the stored language
 * preference. Codes missing from that table go to GetStatusByCode, a switch that returns Romanian
 * labels or "Unknown". Both cover the same codes, 0 to 62 plus 100, 117, 119, 125 and 999, so the
 * fallback yields "Unknown" for every code the table lacks.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZALREVIA.MyData.Src.Utils;

/// <summary>
/// Static class whose only state is the label table, built once when the class is first used.
/// </summary>
public static class StatusDocumentsEnum
{
    /// <summary>
    /// Called by GetStatusName when a code is missing from the table; it reads no preference and
    /// needs nothing but the code.
    /// </summary>
    public static string GetStatusByCode(int code)
    {
        // Codes 0 to 62 are consecutive; beyond them only 100, 117, 119, 125 and 999 have labels.
        // For example, 63, 500 or -1 drop out of the switch, while 62 returns its label.
        switch (code)
        {
            // Статусы документов
            case 0: return "Valabil";                                     // Действителен
            // Codes 1, 2 and 4 carry "(intern)" inside the label text itself, so that marker is
            // part of what gets displayed.
            case 1: return "Rebut în producţie (intern)";                 // Производственный брак (внутренний)
            case 2: return "Rebut informaţional (intern)";                // Информационный брак (внутренний)
            case 3: return "Deteriorarea documentului";                    // Порча документа
            case 4: return "Refuz pentru tipar (intern)";                 // Отказ в печати (внутренний)
            case 5: return "Anulat";                                      // Аннулирован
            case 6: return "Carnet de paşaport rebutat";                  // Брак паспортной книжки
            case 7: return "Pierdut";                                     // Утерян
            case 8: return "Furat";                                       // Украден
            case 9: return "Expirat";                                     // Просрочен
            case 10: return "Valabil (la cerere)";                        // Действителен (по заявлению)
            case 11: return "Necesar de ridicat";                         // Необходимо изъять
            case 12: return "La control BTD";                             // На контроле ТБД
            case 13: return "Fişă de însoţire rebutată";                  // Брак сопроводительного документа
            case 14: return "Document falsificat";                        // Фальсифицированный документ
            case 15: return "Nimicit prin act";                           // Уничтожен по акту
            case 16: return "Act de pierdere/furt";                       // Акт об утере/краже
            case 17: return "Schimbarea datelor";                         // Изменение данных
            case 18: return "Plecare peste hotare cu domiciliu permanent";// Выезд за рубеж на ПМЖ
            case 19: return "Decedat";                                    // Умер
            case 20: return "Anulare conform documentului anterior prezentat"; // Аннулирование по представленному предыдущему документу
            case 21: return "Document regăsit";                           // Документ найден
            case 22: return "Act de falsificare";                         // Акт о фальсификации
            case 23: return "Înlocuirea documentului";                    // Замена документа
            case 24: return "Schimbarea statutului juridic";              // Изменение юридического статуса
            case 25: return "Necesită a fi schimbat";                     // Необходимо заменить
            case 26: return "Schimbarea posesorului MT";                  // Смена владельца ТС
            case 27: return "Radierea din evidenţă a MT";                 // Снятие ТС с учета
            case 28: return "Obţinerea categoriei (DL)";                  // Получение категории (DL)
            case 29: return "Eliberarea nelegitimă a documentului";       // Незаконная выдача документа
            case 30: return "Tranzit";                                    // Транзит
            case 31: return "Provizoriu nevalabil";                       // Временно недействителен
            case 32: return "Căsătorie desfăcută";                        // Брак расторгнут
            case 33: return "Corectat";                                   // Откорректирован
            case 34: return "Document neeliberat";                        // Документ не вручен
            case 35: return "Renunţare la IDNP";                          // Отказ от IDNP
            case 36: return "Reducerea termenului de şedere";             // Сокращение срока пребывания
            case 37: return "Motivul nimicirii necesită verificare";      // Мотив уничтожения требует проверки
            case 38: return "Absolvirea instituţiei de învăţămînt";       // Окончание учебного заведения
            case 39: return "Exmatriculare";                              // Исключение
            case 40: return "Întreruperea studiilor";                     // Прерывание обучения
            case 41: return "Expirarea termenului contractului de muncă"; // Истечение срока действия трудового договора
            case 42: return "Transfer";                                   // Перевод
            case 43: return "Repatriere";                                 // Репатриация
            case 44: return "Documentul este deteriorat";                 // Документ испорчен
            case 45: return "Expulzare";                                  // Выдворение
            case 46: return "Supus pedepsei administrative";              // Подвержен административному наказанию
            case 47: return "Privaţiune de libertate";                    // Лишение свободы
            case 48: return "Emigrare";                                   // Эмиграция
            case 49: return "Nevalabil, privare/anularea de dreptul de a conduce vehicule"; // Недействительный, лишение/аннулирование ПУТС
            case 50: return "Provizoriu valabil";                         // Временно действителен
            case 51: return "Transmis din alte instituţii";               // Передан из других учреждений
            case 52: return "Retras provizoriu din exploatare";           // Временно снят с эксплуатации
            case 53: return "Document de însoţire";                       // Сопроводительный документ
            case 54: return "Radierea de la domiciliul";                  // Выписка с места жительства
            case 55: return "Nevalabil, restituit titularului";           // Недействителен, возвращен владельцу
            case 56: return "Convertit";                                  // Конвертируемый
            case 57: return "La păstrare";                                // На хранение
            case 58: return "Valabil, urmează a fi restituit titularului"; // Действительный, должен быть возвращен владельцу
            case 59: return "Document neconform (Rebut tehnic)";          // Несоответствующий документ (Технические брак)
            case 60: return "Document neconform (Rebut informaţional)";   // Несоответствующий документ (Информационный брак)
            case 61: return "Persoana cu identitate falsă";               // Лицо с ложной идентичностью
            case 62: return "În proces de distrugere";                    // В процессе уничтожения
            // The numbering jumps from 62 to 100 here; codes 63 to 99 have no case and end at the
            // "Unknown" return.
            case 100: return "Document perfectat";                        // Документ изготовлен
            // Above 100, only 117, 119, 125 and 999 are mapped; 101 to 116, 118, 120 to 124 and
            // 126 to 998 all fall through.
            case 117: return "Nevalabil, schimbarea datelor personale (SSC)"; // Недействительный, изменение перс.данных (СГС)
            case 119: return "Deces (OSC)";                               // Смерть (отдел ЗАГС)
            case 125: return "Necesită a fi schimbat (OSC)";              // Необходимо заменить (отдел ЗАГС)
            // 999 is the highest mapped code; anything above it falls through.
            case 999: return "Tehnologic";                                // Технологический
        }
        // Reached for any code without a case, including negatives. This text is English, while
        // every label in the switch is Romanian.
        return "Unknown";
    }

    /// <summary>
    /// Lookup table read by GetStatusName, one entry per code, with labels in Romanian, Russian and
    /// English constructor order. Ids are unique, so the first match Find returns is the only one.
    /// Entry 100 sits after 125, but the search is linear, so the order has no effect on results.
    /// The field is private and GetStatusName returns only strings, so entries are never handed to
    /// callers.
    /// </summary>
    private static List<StatuModel> statusList = new List<StatuModel>
    {
        new StatuModel(0, "Valabil", "Действителен", "Valid"),
        new StatuModel(1, "Rebut în producţie (intern)", "Производственный брак (внутренний)", "Rejected in production (internal)"),
        new StatuModel(2, "Rebut informaţional (intern)", "Информационный брак (внутренний)", "Informational rejection (internal)"),
        new StatuModel(3, "Deteriorarea documentului", "Порча документа", "Document deterioration"),
        new StatuModel(4, "Refuz pentru tipar (intern)", "Отказ в печати (внутренний)", "Refusal for printing (internal)"),
        new StatuModel(5, "Anulat", "Аннулирован", "Cancelled"),
        new StatuModel(6, "Carnet de paşaport rebutat", "Брак паспортной книжки", "Rejected passport booklet"),
        new StatuModel(7, "Pierdut", "Утерян", "Lost"),
        new StatuModel(8, "Furat", "Украден", "Stolen"),
        new StatuModel(9, "Expirat", "Просрочен", "Expired"),
        new StatuModel(10, "Valabil (la cerere)", "Действителен (по заявлению)", "Valid (on request)"),
        new StatuModel(11, "Necesar de ridicat", "Необходимо изъять", "Necessary to retrieve"),
        new StatuModel(12, "La control BTD", "На контроле ТБД", "At BTD control"),
        new StatuModel(13, "Fişă de însoţire rebutată", "Брак сопроводительного документа", "Rejected accompanying document"),
        new StatuModel(14, "Document falsificat", "Фальсифицированный документ", "Falsified document"),
        new StatuModel(15, "Nimicit prin act", "Уничтожен по акту", "Destroyed by act"),
        new StatuModel(16, "Act de pierdere/furt", "Акт об утере/краже", "Loss/theft act"),
        new StatuModel(17, "Schimbarea datelor", "Изменение данных", "Data change"),
        new StatuModel(18, "Plecare peste hotare cu domiciliu permanent", "Выезд за рубеж на ПМЖ", "Departure abroad with permanent residence"),
        new StatuModel(19, "Decedat", "Умер", "Deceased"),
        new StatuModel(20, "Anulare conform documentului anterior prezentat", "Аннулирование по  представленному предыдущему документу", "Cancellation according to the previously presented document"),
        new StatuModel(21, "Document regăsit", "Документ найден", "Document found"),
        new StatuModel(22, "Act de falsificare", "Акт о фальсификации", "Forgery act"),
        new StatuModel(23, "Înlocuirea documentului", "Замена документа", "Document replacement"),
        new StatuModel(24, "Schimbarea statutului juridic", "Изменение юридического статуса", "Change of legal status"),
        new StatuModel(25, "Necesită a fi schimbat", "Необходимо заменить", "Needs to be replaced"),
        new StatuModel(26, "Schimbarea posesorului MT", "Смена владельца ТС", "Change of vehicle owner"),
        new StatuModel(27, "Radierea din evidenţă a MT", "Снятие ТС с учета", "Removal of vehicle from registration"),
        new StatuModel(28, "Obţinerea categoriei (DL)", "Получение категории (DL)", "Category acquisition (DL)"),
        new StatuModel(29, "Eliberarea nelegitimă a documentului", "Незаконная выдача документа", "Illegal issuance of document"),
        new StatuModel(30, "Tranzit", "Транзит", "Transit"),
        new StatuModel(31, "Provizoriu nevalabil", "Временно недействителен", "Temporarily invalid"),
        new StatuModel(32, "Căsătorie desfăcută", "Брак расторгнут", "Marriage dissolved"),
        new StatuModel(33, "Corectat", "Откорректирован", "Corrected"),
        new StatuModel(34, "Document neeliberat", "Документ не вручен", "Document not handed over"),
        new StatuModel(35, "Renunţare la IDNP", "Отказ от IDNP", "Renunciation of IDNP"),
        new StatuModel(36, "Reducerea termenului de şedere", "Сокращение срока пребывания", "Reducing the term of stay"),
        new StatuModel(37, "Motivul nimicirii necesită verificare", "Мотив уничтожения требует проверки", "The reason for destruction requires verification"),
        new StatuModel(38, "Absolvirea instituţiei de învăţămînt", "Окончание учебного заведения", "Graduation from educational institution"),
        new StatuModel(39, "Exmatriculare", "Исключение", "Exclusion"),
        new StatuModel(40, "Întreruperea studiilor", "Прерывание обучения", "Interrupting studies"),
        new StatuModel(41, "Expirarea termenului contractului de muncă", "Истечение срока действия  трудового договора", "Expiration of the employment contract term"),
        new StatuModel(42, "Transfer", "Перевод", "Transfer"),
        new StatuModel(43, "Repatriere", "Репатриация", "Repatriation"),
        new StatuModel(44, "Documentul este deteriorat", "Документ испорчен", "The document is damaged"),
        new StatuModel(45, "Expulzare", "Выдворение", "Expulsion"),
        new StatuModel(46, "Supus pedepsei administrative", "Подвержен административному наказанию", "Subject to administrative punishment"),
        new StatuModel(47, "Privaţiune de libertate", "Лишение свободы", "Deprivation of liberty"),
        new StatuModel(48, "Emigrare", "Эмиграция", "Emigration"),
        new StatuModel(49, "Nevalabil, privare/anularea de dreptul de a conduce vehicule", "Недействительный, лишение/аннулирование ПУТС", "Invalid, deprivation/cancellation of the right to drive vehicles"),
        new StatuModel(50, "Provizoriu valabil", "Временно действителен", "Temporarily valid"),
        new StatuModel(51, "Transmis din alte instituţii", "Передан из других учреждений", "Transferred from other institutions"),
        new StatuModel(52, "Retras provizoriu din exploatare", "Временно снят с эксплуатации", "Temporarily withdrawn from operation"),
        new StatuModel(53, "Document de însoţire", "Сопроводительный документ", "Accompanying document"),
        new StatuModel(54, "Radierea de la domiciliul", "Выписка с места жительства", "Deregistration from the place of residence"),
        new StatuModel(55, "Nevalabil, restituit titularului", "Недействителен, возвращен владельцу", "Invalid, returned to the owner"),
        new StatuModel(56, "Convertit", "Конвертируемый", "Convertible"),
        new StatuModel(57, "La păstrare", "На хранение", "For storage"),
        new StatuModel(58, "Valabil, urmează a fi restituit titularului", "Действительный, должен быть возвращен владельцу", "Valid, to be returned to the owner"),
        new StatuModel(59, "Document neconform (Rebut tehnic)", "Несоответствующий документ (Технические брак)", "Non-compliant document (Technical rejection)"),
        new StatuModel(60, "Document neconform (Rebut informaţional)", "Несоответствующий документ (Информационный брак)", "Non-compliant document (Informational rejection)"),
        new StatuModel(61, "Persoana cu identitate falsă", "Лицо с ложной идентичностью", "Person with false identity"),
        new StatuModel(62, "În proces de distrugere", "В процессе уничтожения", "In the process of destruction"),
        new StatuModel(117, "Nevalabil, schimbarea datelor personale (SSC)", "Недействительный, изменение перс.данных (СГС)", "Invalid, personal data change (SSC)"),
        new StatuModel(119, "Deces (OSC)", "Смерть (отдел ЗАГС)", "Death (OSC)"),
        new StatuModel(125, "Necesită a fi schimbat (OSC)", "Необходимо заменить (отдел ЗАГС)", "Needs to be replaced (OSC)"),
        new StatuModel(100, "Document perfectat", "Документ изготовлен", "Document processed"),
        new StatuModel(999, "Tehnologic", "Технологический", "Technological"),
    };

    /// <summary>
    /// Returns the label for a status code in the language stored under the "language" preference.
    /// Example: with the preference set to "ru", code 7 gives "Утерян"; with it unset, code 7 gives
    /// "Pierdut". A code outside the table, such as 63, gives "Unknown" whatever the preference.
    /// </summary>
    public static string GetStatusName(int status)
    {
        // Linear scan over the 68 entries; the result is null when no entry has this Id.
        var data = statusList.Find(mod => mod.Id == status);
        // A non-null result means the code is in the table, and only then is the label language
        // decided.
        if (data != null)
        {
            // Read on every call, so a changed preference takes effect on the next lookup; "ro" is
            // used when the key has never been set.
            var lang = Microsoft.Maui.Storage.Preferences.Get("language", "ro");
            // The string comparisons are ordinal and case-sensitive. Only "ro" and "ru" select
            // Romanian and Russian; any other value, such as "en" or "RU", selects English.
            if (lang == "ro")
                return data.NameRo;
            else if (lang == "ru")
                return data.NameRu;
            else
                return data.NameEn;
        }
        else
        {
            // Reached only for codes the table lacks. Since the switch maps the same codes, this
            // returns "Unknown" regardless of the language preference.
            return GetStatusByCode(status);
        }
    }
}

/// <summary>
/// Plain holder for one status code and its three labels; the instances in this file live in the
/// static table above.
/// </summary>
public class StatuModel
{
    /// <summary>
    /// Arguments are stored as given, with no check for null labels or repeated ids, so id
    /// uniqueness rests on the table's contents.
    /// </summary>
    public StatuModel(int id, string nameRo, string nameRu, string nameEn)
    {
        Id = id;
        NameRo = nameRo;
        NameRu = nameRu;
        NameEn = nameEn;
    }

    /// <summary>
    /// Compared with the requested code by GetStatusName.
    /// </summary>
    public int Id { get; set; }
    /// <summary>
    /// Returned when the language preference is "ro" or unset.
    /// </summary>
    public string NameRo { get; set; }
    /// <summary>
    /// Returned when the language preference is exactly "ru".
    /// </summary>
    public string NameRu { get; set; }
    /// <summary>
    /// Returned for every other preference value.
    /// </summary>
    public string NameEn { get; set; }
}
