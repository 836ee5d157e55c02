/*
 * Pulls identifying fragments out of free-text bank transfer descriptions and company names:
 * postal codes, e-mail addresses, a first name with the words beside it, tax-number-like tokens
 * and invoice-number tokens. Every member is static and keeps no state; the shared data are the
 * constant first-name lists and the two legal-form word lists that filter tokens.
 * GetOsobaFizycznaData flattens line breaks, then runs GetImieNazwisko and GetKodPocztowy on the
 * same text. The GetPossible… methods each split a text into candidate tokens and return them as
 * quoted SQL string literals or LIKE conditions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace dorvaRel.Helpers.Classes
{
    /// <summary>
    /// Both name-aware methods lowercase and split IMIONA_DICT_FULL on each call, and the
    /// legal-form lists are compared against lowercased tokens, so their entries must stay
    /// lowercase to ever match.
    /// </summary>
    public class CustomerIdentification
    {
        /// <summary>
        /// Uppercase and comma-separated; it is lowercased and split on commas before use, so an
        /// entry must not itself contain a comma, and a repeated entry changes nothing.
        /// </summary>
        public const string IMIONA_DICT_FULL = "ANNA,JAN,MARIA,ANDRZEJ,KATARZYNA,PIOTR,MAŁGORZATA,KRZYSZTOF,AGNIESZKA,STANISŁAW,KRYSTYNA,TOMASZ,BARBARA,PAWEŁ,EWA,JÓZEF,ELŻBIETA,MARCIN,ZOFIA,MAREK,JANINA,MICHAŁ,TERESA,GRZEGORZ,JOANNA,JERZY,MAGDALENA,TADEUSZ,MONIKA,ADAM,JADWIGA,ŁUKASZ,DANUTA,ZBIGNIEW,IRENA,RYSZARD,HALINA,DARIUSZ,HELENA,HENRYK,BEATA,MARIUSZ,ALEKSANDRA,KAZIMIERZ,MARTA,WOJCIECH,DOROTA,ROBERT,MARIANNA,MATEUSZ,GRAŻYNA,MARIAN,JOLANTA,RAFAŁ,STANISŁAWA,JACEK,IWONA,JANUSZ,KAROLINA,MIROSŁAW,BOŻENA,MACIEJ,URSZULA,SŁAWOMIR,JUSTYNA,JAROSŁAW,RENATA,KAMIL,ALICJA,WIESŁAW,PAULINA,ROMAN,SYLWIA,WŁADYSŁAW,NATALIA,JAKUB,WANDA,ARTUR,AGATA,ZDZISŁAW,ANETA,EDWARD,IZABELA,MIECZYSŁAW,EWELINA,DAMIAN,MARZENA,DAWID,WIESŁAWA,PRZEMYSŁAW,GENOWEFA,SEBASTIAN,PATRYCJA,CZESŁAW,KAZIMIERA,LESZEK,EDYTA,DANIEL,STEFANIA,WALDEMAR,KONRAD,ZENON,ADA,ADAM,ADELA,ADELAJDA,ADRIAN,ADRIANA,ADRIANNA,AGATA,AGNIESZKA,ALAN,ALBERT,ALEKS,ALEKSANDER,ALEKSANDRA,ALEKSY,ALEX,ALEXANDER,ALEXANDRA,ALICJA,ALINA,AMADEUSZ,AMANDA,AMELIA,ANASTAZJA,ANATOL,ANDRZEJ,ANDŻELIKA,ANETA,ANGELIKA,ANIELA,ANIKA,ANITA,ANNA,ANTONI,ANTONIA,ANTONINA,APOLONIA,ARIANNA,ARKADIUSZ,ARON,ARTUR,AUGUST,AURELIA,BARBARA,BARTŁOMIEJ,BARTOSZ,BEATA,BENEDYKT,BENIAMIN,BENJAMIN,BERNARD,BIANKA,BLANKA,BŁAŻEJ,BOGDAN,BOGNA,BOGUSŁAW,BOLESŁAW,BORYS,BRAJAN,BRAYAN,BRONISŁAW,BRUNO,BRUNON,BRYAN,BRYGIDA,CARMEN,CECYLIA,CELINA,CEZARY,CYPRIAN,CYRYL,DAGMARA,DALIA,DAMIAN,DANIEL,DANIELA,DANUTA,DARIA,DARIUSZ,DAVID,DAWID,DENIS,DIANA,DIEGO,DOBRAWA,DOBROCHNA,DOMINIK,DOMINIKA,DONATAN,DORIAN,DOROTA,EDWARD,EDYTA,ELENA,ELIZA,ELŻBIETA,EMANUEL,EMIL,EMILIA,EMILIAN,EMILY,EMMA,ERNEST,ERYK,ESTERA,EWA,EWELINA,FABIAN,FAUSTYNA,FELICJA,FELIKS,FILIP,FLORIAN,FRANCISZEK,FRANCISZKA,FRYDERYK,GABRIEL,GABRIELA,GAJA,GLORIA,GNIEWKO,GNIEWOMIR,GRACJAN,GRETA,GRZEGORZ,GUSTAW,HALINA,HANA,HANNA,HELENA,HENRYK,HONORATA,HUBERT,HUGO,IDA,IDALIA,IGA,IGNACY,IGOR,ILONA,INES,INEZ,INGA,INKA,IRENA,IRENEUSZ,IVO,IWO,IWONA,IZABELA,IZABELLA,JACEK,JADWIGA,JAGNA,JAGODA,JAKUB,JAN,JANA,JANINA,JANUSZ,JAREMA,JAROSŁAW,JAŚMINA,JEREMI,JEREMIASZ,JERZY,JESSICA,JĘDRZEJ,JOACHIM,JOANNA,JOEL,JOLANTA,JONASZ,JONATAN,JOWITA,JÓZEF,JUDYTA,JULIA,JULIAN,JULIANNA,JULITA,JULIUSZ,JUSTYNA,KACPER,KAI,KAJA,KAJETAN,KALINA,KAMIL,KAMILA,KARIM,KARINA,KAROL,KAROLINA,KASJAN,KASPIAN,KATARZYNA,KATIA,KAZIMIERZ,KEVIN,KEWIN,KINGA,KLARA,KLAUDIA,KLAUDIUSZ,KLEMENS,KLEMENTYNA,KONRAD,KONSTANCJA,KONSTANTY,KORDIAN,KORNEL,KORNELIA,KORNELIUSZ,KOSMA,KRYSPIN,KRYSTIAN,KRYSTYNA,KRZYSZTOF,KSAWERY,KSAWIER,KSENIA,KUBA,LARA,LARYSA,LAURA,LEA,LENA,LEO,LEON,LEONARD,LEONARDO,LEOPOLD,LESZEK,LIDIA,LILA,LILIA,LILIANA,LILIANNA,LILLA,LIVIA,LIWIA,LUCJAN,LUCYNA,LUDWIK,LUDWIKA,LUIZA,ŁUCJA,ŁUKASZ,MACIEJ,MAGDA,MAGDALENA,MAJA,MAJKA,MAKS,MAKSYM,MAKSYMILIAN,MALINA,MALWINA,MAŁGORZATA,MARCEL,MARCELA,MARCELI,MARCELINA,MARCIN,MARCJANNA,MAREK,MARIA,MARIANNA,MARIKA,MARIUSZ,MARLENA,MARTA,MARTIN,MARTYNA,MARZENA,MATEUSZ,MATYLDA,MAURYCY,MAX,MAXIMILIAN,MAXYMILIAN,MAYA,MELANIA,MELISA,MIA,MICHAEL,MICHALINA,MICHAŁ,MICHELLE,MIECZYSŁAW,MIESZKO,MIKOŁAJ,MILA,MILAN,MILENA,MIŁOSZ,MIRA,MIRIAM,MIRON,MIROSŁAW,MONIKA,NADIA,NAOMI,NATALIA,NATAN,NATANIEL,NATASZA,NATHAN,NATHANIEL,NEL,NELA,NICOL,NICOLA,NICOLAS,NICOLE,NIKODEM,NIKOLA,NIKOLAS,NINA,NOEMI,NORBERT,OKSANA,OKTAWIA,OKTAWIAN,OLA,OLAF,OLEG,OLGA,OLGIERD,OLIMPIA,OLIVER,OLIVIA,OLIVIER,OLIWER,OLIWIA,OLIWIER,ORIANA,OSCAR,OSKAR,OTYLIA,PASCAL,PATRYCJA,PATRYK,PAULA,PAULINA,PAWEŁ,PHILIP,PIOTR,POLA,PRZEMYSŁAW,RADOSŁAW,RAFAŁ,REMIGIUSZ,RITA,ROBERT,ROCH,ROKSANA,ROMA,ROMAN,ROXANA,ROZALIA,RÓŻA,RYAN,RYSZARD,SABINA,SAMANTA,SAMUEL,SANDRA,SANTIAGO,SARA,SEBASTIAN,SELENA,SERGIUSZ,SEWERYN,SŁAWOMIR,SOFIA,SONIA,SOPHIE,STANISŁAW,STEFAN,STEFANIA,STELLA,SYLWESTER,SYLWIA,SZCZEPAN,SZYMON,TADEUSZ,TAMARA,TATIANA,TEODOR,TEOFIL,TERESA,TOBIASZ,TOLA,TOMASZ,TYMON,TYMOTEUSZ,TYTUS,URSZULA,VANESSA,VICTOR,VICTORIA,VIKTORIA,VINCENT,VIVIANA,WANDA,WANESA,WANESSA,WERONIKA,WIKTOR,WIKTORIA,WILHELM,WILLIAM,WINCENTY,WIOLETTA,WITOLD,WŁADYSŁAW,WOJCIECH,XAVIER,ZACHARY,ZBIGNIEW,ZIEMOWIT,ZOFIA,ZOJA,ZUZANNA,ŻANETA";
        public const string IMIONA_DICT = "ANNA,JAN,MARIA,ANDRZEJ,KATARZYNA,PIOTR,MAŁGORZATA,KRZYSZTOF,AGNIESZKA,STANISŁAW,KRYSTYNA,TOMASZ,BARBARA,PAWEŁ,EWA,JÓZEF,ELŻBIETA,MARCIN,ZOFIA,MAREK,JANINA,MICHAŁ,TERESA,GRZEGORZ,JOANNA,JERZY,MAGDALENA,TADEUSZ,MONIKA,ADAM,JADWIGA,ŁUKASZ,DANUTA,ZBIGNIEW,IRENA,RYSZARD,HALINA,DARIUSZ,HELENA,HENRYK,BEATA,MARIUSZ,ALEKSANDRA,KAZIMIERZ,MARTA,WOJCIECH,DOROTA,ROBERT,MARIANNA,MATEUSZ,GRAŻYNA,MARIAN,JOLANTA,RAFAŁ,STANISŁAWA,JACEK,IWONA,JANUSZ,KAROLINA,MIROSŁAW,BOŻENA,MACIEJ,URSZULA,SŁAWOMIR,JUSTYNA,JAROSŁAW,RENATA,KAMIL,ALICJA,WIESŁAW,PAULINA,ROMAN,SYLWIA,WŁADYSŁAW,NATALIA,JAKUB,WANDA,ARTUR,AGATA,ZDZISŁAW,ANETA,EDWARD,IZABELA,MIECZYSŁAW,EWELINA,DAMIAN,MARZENA,DAWID,WIESŁAWA,PRZEMYSŁAW,GENOWEFA,SEBASTIAN,PATRYCJA,CZESŁAW,KAZIMIERA,LESZEK,EDYTA,DANIEL,STEFANIA,WALDEMAR,KONRAD,ZENON";
        public const string IMIONA_100_DICT = "ADA,ADAM,ADELA,ADELAJDA,ADRIAN,ADRIANA,ADRIANNA,AGATA,AGNIESZKA,ALAN,ALBERT,ALEKS,ALEKSANDER,ALEKSANDRA,ALEKSY,ALEX,ALEXANDER,ALEXANDRA,ALICJA,ALINA,AMADEUSZ,AMANDA,AMELIA,ANASTAZJA,ANATOL,ANDRZEJ,ANDŻELIKA,ANETA,ANGELIKA,ANIELA,ANIKA,ANITA,ANNA,ANTONI,ANTONIA,ANTONINA,APOLONIA,ARIANNA,ARKADIUSZ,ARON,ARTUR,AUGUST,AURELIA,BARBARA,BARTŁOMIEJ,BARTOSZ,BEATA,BENEDYKT,BENIAMIN,BENJAMIN,BERNARD,BIANKA,BLANKA,BŁAŻEJ,BOGDAN,BOGNA,BOGUSŁAW,BOLESŁAW,BORYS,BRAJAN,BRAYAN,BRONISŁAW,BRUNO,BRUNON,BRYAN,BRYGIDA,CARMEN,CECYLIA,CELINA,CEZARY,CYPRIAN,CYRYL,DAGMARA,DALIA,DAMIAN,DANIEL,DANIELA,DANUTA,DARIA,DARIUSZ,DAVID,DAWID,DENIS,DIANA,DIEGO,DOBRAWA,DOBROCHNA,DOMINIK,DOMINIKA,DONATAN,DORIAN,DOROTA,EDWARD,EDYTA,ELENA,ELIZA,ELŻBIETA,EMANUEL,EMIL,EMILIA,EMILIAN,EMILY,EMMA,ERNEST,ERYK,ESTERA,EWA,EWELINA,FABIAN,FAUSTYNA,FELICJA,FELIKS,FILIP,FLORIAN,FRANCISZEK,FRANCISZKA,FRYDERYK,GABRIEL,GABRIELA,GAJA,GLORIA,GNIEWKO,GNIEWOMIR,GRACJAN,GRETA,GRZEGORZ,GUSTAW,HALINA,HANA,HANNA,HELENA,HENRYK,HONORATA,HUBERT,HUGO,IDA,IDALIA,IGA,IGNACY,IGOR,ILONA,INES,INEZ,INGA,INKA,IRENA,IRENEUSZ,IVO,IWO,IWONA,IZABELA,IZABELLA,JACEK,JADWIGA,JAGNA,JAGODA,JAKUB,JAN,JANA,JANINA,JANUSZ,JAREMA,JAROSŁAW,JAŚMINA,JEREMI,JEREMIASZ,JERZY,JESSICA,JĘDRZEJ,JOACHIM,JOANNA,JOEL,JOLANTA,JONASZ,JONATAN,JOWITA,JÓZEF,JUDYTA,JULIA,JULIAN,JULIANNA,JULITA,JULIUSZ,JUSTYNA,KACPER,KAI,KAJA,KAJETAN,KALINA,KAMIL,KAMILA,KARIM,KARINA,KAROL,KAROLINA,KASJAN,KASPIAN,KATARZYNA,KATIA,KAZIMIERZ,KEVIN,KEWIN,KINGA,KLARA,KLAUDIA,KLAUDIUSZ,KLEMENS,KLEMENTYNA,KONRAD,KONSTANCJA,KONSTANTY,KORDIAN,KORNEL,KORNELIA,KORNELIUSZ,KOSMA,KRYSPIN,KRYSTIAN,KRYSTYNA,KRZYSZTOF,KSAWERY,KSAWIER,KSENIA,KUBA,LARA,LARYSA,LAURA,LEA,LENA,LEO,LEON,LEONARD,LEONARDO,LEOPOLD,LESZEK,LIDIA,LILA,LILIA,LILIANA,LILIANNA,LILLA,LIVIA,LIWIA,LUCJAN,LUCYNA,LUDWIK,LUDWIKA,LUIZA,ŁUCJA,ŁUKASZ,MACIEJ,MAGDA,MAGDALENA,MAJA,MAJKA,MAKS,MAKSYM,MAKSYMILIAN,MALINA,MALWINA,MAŁGORZATA,MARCEL,MARCELA,MARCELI,MARCELINA,MARCIN,MARCJANNA,MAREK,MARIA,MARIANNA,MARIKA,MARIUSZ,MARLENA,MARTA,MARTIN,MARTYNA,MARZENA,MATEUSZ,MATYLDA,MAURYCY,MAX,MAXIMILIAN,MAXYMILIAN,MAYA,MELANIA,MELISA,MIA,MICHAEL,MICHALINA,MICHAŁ,MICHELLE,MIECZYSŁAW,MIESZKO,MIKOŁAJ,MILA,MILAN,MILENA,MIŁOSZ,MIRA,MIRIAM,MIRON,MIROSŁAW,MONIKA,NADIA,NAOMI,NATALIA,NATAN,NATANIEL,NATASZA,NATHAN,NATHANIEL,NEL,NELA,NICOL,NICOLA,NICOLAS,NICOLE,NIKODEM,NIKOLA,NIKOLAS,NINA,NOEMI,NORBERT,OKSANA,OKTAWIA,OKTAWIAN,OLA,OLAF,OLEG,OLGA,OLGIERD,OLIMPIA,OLIVER,OLIVIA,OLIVIER,OLIWER,OLIWIA,OLIWIER,ORIANA,OSCAR,OSKAR,OTYLIA,PASCAL,PATRYCJA,PATRYK,PAULA,PAULINA,PAWEŁ,PHILIP,PIOTR,POLA,PRZEMYSŁAW,RADOSŁAW,RAFAŁ,REMIGIUSZ,RITA,ROBERT,ROCH,ROKSANA,ROMA,ROMAN,ROXANA,ROZALIA,RÓŻA,RYAN,RYSZARD,SABINA,SAMANTA,SAMUEL,SANDRA,SANTIAGO,SARA,SEBASTIAN,SELENA,SERGIUSZ,SEWERYN,SŁAWOMIR,SOFIA,SONIA,SOPHIE,STANISŁAW,STEFAN,STEFANIA,STELLA,SYLWESTER,SYLWIA,SZCZEPAN,SZYMON,TADEUSZ,TAMARA,TATIANA,TEODOR,TEOFIL,TERESA,TOBIASZ,TOLA,TOMASZ,TYMON,TYMOTEUSZ,TYTUS,URSZULA,VANESSA,VICTOR,VICTORIA,VIKTORIA,VINCENT,VIVIANA,WANDA,WANESA,WANESSA,WERONIKA,WIKTOR,WIKTORIA,WILHELM,WILLIAM,WINCENTY,WIOLETTA,WITOLD,WŁADYSŁAW,WOJCIECH,XAVIER,ZACHARY,ZBIGNIEW,ZIEMOWIT,ZOFIA,ZOJA,ZUZANNA,ŻANETA";
        /// <summary>
        /// Filter for GetPossibleLIKEFragmentsForCompanyName: legal-form abbreviations plus generic
        /// business words, so these never become LIKE conditions on their own.
        /// </summary>
        protected static readonly string[] COMMON_COMPANY_NAMES = {"s.a.", "sa", "o.o.", "oo", "s.c.", "sc", "sp.", "sp", "sp.j.", "j.", "sp.z", "sp.z.", "spółka", "akcyjna", "cywilna", "komandytowa", "jawna", "ograniczoną", "odpowiedzialnością", "partnerska", "firma", "instytut", "spółdzelnia", "zakład", "sklep", "polska", "poland"};
        /// <summary>
        /// Legal-form words only, used for company-name matching and symbol fragments; a token is
        /// dropped only when its lowercased form equals an entry exactly.
        /// </summary>
        protected static readonly string[] COMMON_COMPANY_FORMS = { "s.a.", "sa", "o.o.", "oo", "s.c.", "sc", "sp.", "sp", "sp.j.", "j.", "sp.z", "sp z.", "spółka", "akcyjna", "cywilna", "komandytowa", "jawna", "ograniczoną", "odpowiedzialnością", "partnerska" };

        /// <summary>
        /// Returns the first standalone NN-NNN token, or "" when none exists; for "ABC 12-345 XYZ"
        /// it gives "12-345", while "123-4567" gives nothing because no word boundary falls inside
        /// the digit runs.
        /// </summary>
        public static string GetKodPocztowy(String transactionDescription)
        {
            var result = "";

            var kodPocztowyMatch = System.Text.RegularExpressions.Regex.Match(transactionDescription, @"\b(?<kodPocztowy>\d{2}\-\d{3})\b");
            if (kodPocztowyMatch.Success)
            {
                result = kodPocztowyMatch.Groups["kodPocztowy"].Value;
            }

            return result;
        }

        public static String GetEmail(String transactionDescription)
        {
            String email = "";

            var emailMatch = Regex.Match(transactionDescription, @"(?<email>[a-zA-Z0-9+\._\-]+@[a-zA-Z0-9\._\-]+\.[a-zA-Z0-9_\-]+)");
            if (emailMatch.Success) email = emailMatch.Groups["email"].Value;

            return email;
        }

        /// <summary>
        /// Resets all three outputs, then takes the first space-separated token (in input order)
        /// that is a known first name of three or more letters; its original casing is kept. Trace
        /// for "ABC JAN XYZ 12": imie = "JAN" at index 4, nazwiskoPrzed = "ABC", nazwiskoPo =
        /// "XYZ". A name at the start leaves nazwiskoPrzed empty, and a name at the end leaves
        /// nazwiskoPo empty.
        /// </summary>
        public static void GetImieNazwisko(String input, ref String nazwiskoPo, ref String nazwiskoPrzed, ref String imie)
        {
            nazwiskoPo = "";
            nazwiskoPrzed = "";
            imie = "";

            String[] sParts = input.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);

            if (sParts.Length > 0)
            {
                // The list comparison is exact after lowercasing, so a token with punctuation
                // attached, such as "JAN,", is not recognised.
                string[] IMIONA = IMIONA_DICT_FULL.ToLower().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                List<string> spImie = sParts.Where(s => IMIONA.Contains(s.ToLower()) && s.Length >= 3).ToList();

                if (spImie.Any())
                {
                    imie = spImie[0];

                    //szukam imienia
                    int wImie = Regex.Match(input, "(?<![^ ])" + Regex.Escape(imie) + "(?![^ ])").Index, wCombi = wImie;

                    // The lookarounds require a space or the text edge on both sides, so "JAN"
                    // inside "JANUSZ" is not taken as the name's position.
                    if (wCombi != -1)
                    {
                        //pełny kontekst
                        if (wCombi > 0)
                        {
                            //szukam nazwiska przed
                            wCombi = input.LastIndexOf(" ", wCombi);

                            // The space found here is the one just before the name; everything
                            // before it is cut down to its last space-separated word.
                            if (wCombi != -1)
                            {
                                nazwiskoPrzed = input.Substring(0, wCombi);
                                wCombi = nazwiskoPrzed.LastIndexOf(" ");
                                if (wCombi != -1)
                                {
                                    nazwiskoPrzed = nazwiskoPrzed.Substring(wCombi + 1);
                                }

                                nazwiskoPrzed = nazwiskoPrzed.Trim();
                            }
                        }
                        

                        //szukam nazwiska po
                        wCombi = input.IndexOf(" ", wImie);
                        // Takes the text after the first space following the name and keeps only
                        // its first word; any CRLF left inside that word is cut off as well.
                        if (wCombi != -1)
                        {
                            //nazwisko po jest
                            nazwiskoPo = input.Substring(wCombi).Trim();
                            wCombi = nazwiskoPo.IndexOf(" ");
                            if (wCombi != -1)
                            {
                                nazwiskoPo = nazwiskoPo.Remove(wCombi);
                            }
                            wCombi = nazwiskoPo.IndexOf("\r\n");
                            if (wCombi != -1)
                            {
                                nazwiskoPo = nazwiskoPo.Remove(wCombi);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when a first name and at least one adjacent word were found; the
        /// missing side is then set to "&lt;NULL&gt;". For "ABC JAN" the result is true with
        /// nazwiskoPrzed "ABC" and nazwiskoPo "&lt;NULL&gt;". The postal code is filled in either
        /// way, and all outputs are assigned even when false is returned.
        /// </summary>
        public static bool GetOsobaFizycznaData(String input, out String nazwiskoPo, out String nazwiskoPrzed, out String imie, out String kodPocztowy)
        {
            nazwiskoPo = "";
            nazwiskoPrzed = "";
            imie = "";
            kodPocztowy = "";

            // CRLF becomes a space first, so a name and a surname on separate lines are still seen
            // as neighbouring words.
            input = input.Replace("\r\n", " ");
            GetImieNazwisko(input, ref nazwiskoPo, ref nazwiskoPrzed, ref imie);
            kodPocztowy = GetKodPocztowy(input);

            if (!String.IsNullOrEmpty(imie) && (!String.IsNullOrEmpty(nazwiskoPo) || !String.IsNullOrEmpty(nazwiskoPrzed)))
            {
                //full name
                if (String.IsNullOrEmpty(nazwiskoPo))
                {
                    nazwiskoPo = "<NULL>";
                }

                if (String.IsNullOrEmpty(nazwiskoPrzed))
                {
                    nazwiskoPrzed = "<NULL>";
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Normalises the company name (lowercase, no quotes, commas to spaces) and keeps words of
        /// two or more characters that are not legal forms. It returns true when every remaining
        /// word appears in partnerName. For "Abc Sp. z o.o." only "abc" remains; "z" is too short,
        /// and "sp." and "o.o." are forms.
        /// </summary>
        public static bool IsPartnerNameContainsAllFragmentsFromCompanyName(String partnerName, String kontrahentNazwa)
        {
            bool r = false;

            kontrahentNazwa = kontrahentNazwa.ToLower().Replace("'", "").Replace("\"", "");
            kontrahentNazwa = kontrahentNazwa.Replace(",", " ");
            var items = kontrahentNazwa.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries).Where(w => w.Length >= 2 && !COMMON_COMPANY_FORMS.Contains(w.ToLower()));

            // A company name reduced to a single first name would match every partner containing
            // that name, so that case returns false at once.
            if (items.Count() == 1)
            {
                //można zwrócić za duże dopasowanie csv contains imie contains nazwisko
                string[] IMIONA = IMIONA_DICT_FULL.ToLower().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                bool isMatchingNameOnly = items.All(s => IMIONA.Contains(s));

                if (isMatchingNameOnly)
                {
                    return false;
                }
            }

            // Words longer than three characters are checked against partnerName after
            // RemoveWhitechars and RemoveSpaces, so spacing differences in the partner name do not
            // block a match. Shorter words are checked against the plain lowercased name. With no
            // words left, the result stays false.
            if (items.Count() > 0)
            {
                r = items.All(s => s.Length > 3
                                  ? partnerName.RemoveWhitechars().RemoveSpaces().ToLower().Contains(s.ToLower())
                                  : partnerName.ToLower().Contains(s.ToLower())
                             );
            }
            return r;
        }

        /// <summary>
        /// The capturing group makes Regex.Split also return each separator as its own
        /// one-character item; the minimum-length filter in the caller discards these.
        /// </summary>
        private static String[] GetTytulemPartsForDokumentFinansowy(String tytulem)
        {
            return Regex.Split(tytulem, @"( |,|;)", RegexOptions.Singleline);
        }
            
        /// <summary>
        /// Tokens shorter than this are ignored as document numbers; this also drops the
        /// one-character separators from the split.
        /// </summary>
        private const int DOKUMENT_FINANSOWY_NUMER_MIN_LENGTH = 3; //FV, F, RE, VIN, .A, D/

        /// <summary>
        /// Removes separators so differently formatted numbers compare equal, for example "FV/12-3"
        /// becomes "FV123".
        /// </summary>
        public static String StripNumerDokumentuFinansowego(String nrDokumentu)
        {
            return nrDokumentu
                        .Replace(" ", "")
                        .Replace("-", "")
                        .Replace("/", "")
                        .Replace("\\", "")
                        .Replace("_", "")
                        ;
        }

        /// <summary>
        /// Builds one LIKE condition per word of the partner name. For "Abc, Xyz Sp. z o.o." with
        /// column NAZWA the result is "(NAZWA LIKE '%abc%')" and "(NAZWA LIKE '%xyz%')"; "sp" is
        /// filtered out, and "z", "o" and "." are too short. With upperCase the column is wrapped
        /// in UPPER and fragments are uppercased to match.
        /// </summary>
        public static List<string> GetPossibleLIKEFragmentsForCompanyName(String partnerName, String companyNameColumn,bool upperCase = false)
        {
            partnerName = partnerName.ToLower().Replace("'", "").Replace("\"", "").Replace(",", " ");

            // Splitting on word boundaries yields alternating word and non-word runs; single
            // separators vanish under the trimmed-length filter below.
            var partNames = Regex.Split(partnerName, @"\b", RegexOptions.Singleline);

            if (upperCase)
            {
                companyNameColumn = "UPPER(" + companyNameColumn + ")";
            }

            return partNames.Where(w => w.Trim().Length >= 2 && !COMMON_COMPANY_NAMES.Contains(w.ToLower())).
                        Select(s => "(" + companyNameColumn + " LIKE '%" 
                                + (upperCase ? s.Replace("'", "").ToUpper() : s.Replace("'", "")) + "%')").ToList();
        }

        /// <summary>
        /// Combines word-boundary pieces with whole space-separated tokens, and Union removes
        /// duplicates. For "ABC-12 X" the result is 'ABC' and 'ABC-12'; "12" and "X" are under
        /// three characters.
        /// </summary>
        public static List<string> GetPossibleFragmentsForCompanySymbol(String paymentDetails, bool upperCase = false)
        {
            var byWord = Regex.Split(paymentDetails, @"\b", RegexOptions.Singleline);
            var bySpaces = Regex.Split(paymentDetails, @" ", RegexOptions.Singleline);

            return byWord.Union(bySpaces).ToArray()
                .Where(w => w.Length >= 3 && !COMMON_COMPANY_FORMS.Contains(w.ToLower()))
                .Select(s => "'"+
                                (upperCase ? s.Replace("'", "").ToUpper() : s.Replace("'", ""))
                            + "'").ToList();
        }

        /// <summary>
        /// Hyphens are removed by default so a grouped number such as 123-456-78-90 becomes one
        /// ten-digit word. The first alternative takes an optional two-letter prefix plus exactly
        /// ten digits. The second accepts 8 to 12 digits, letters, '+' or '*', so some plain words
        /// also qualify. Matches are quoted without de-duplication.
        /// </summary>
        public static List<string> GetPossibleFragmentsForCompanyNIP(String paymentDetails, bool removeSeparators = true)
        {
            if (removeSeparators)
            {
                paymentDetails = paymentDetails.Replace("-", "");
            }

            return Regex.Matches(paymentDetails, @"(\b([A-Z]{2}){0,1}[0-9]{10}\b)|(\b([A-Z]{2}){0,1}(\d|[A-Z]|\+|\*){8,12}\b)", RegexOptions.IgnoreCase | RegexOptions.Singleline)
                       .Cast<Match>()
                       .Select(s =>  "'" + s.Value + "'").ToList();
        }

        /// <summary>
        /// Returns quoted words of the payment details that contain ten digits.
        /// </summary>
        /// <param name="paymentDetails"></param>
        /// <returns></returns>
        public static List<string> GetPossibleFragmentsForIdentyfikatorPodatkowy(String paymentDetails)
        {
            // Word-boundary pieces are kept when they contain ten consecutive digits anywhere, so
            // longer digit words pass too. A hyphenated number splits into short pieces and yields
            // nothing here.
            return Regex.Split(paymentDetails, @"\b", RegexOptions.Singleline)
                        .Where(w => Regex.Match(w, @"\d{10}").Success)
                        .Select(s => "'" + s.Replace("'", "") + "'")
                        .ToList();
        }

        /// <summary>
        /// Each space, comma or semicolon separated token of three or more characters becomes a
        /// quoted candidate. Quotes are removed and the token is uppercased if requested, then
        /// separators are stripped unless stripMaskChars is false.
        /// </summary>
        public static List<string> GetPossibleFragmentsForNumerDokumentu(String paymentDetails, bool upperCase = false, bool stripMaskChars = true)
        {
            List<string> results = GetTytulemPartsForDokumentFinansowy(paymentDetails).Where(w => w.Length >= DOKUMENT_FINANSOWY_NUMER_MIN_LENGTH)
                                        .Select(s => "'" + (stripMaskChars ? StripNumerDokumentuFinansowego(upperCase ? 
                                            s.Replace("'", "").ToUpper() : s.Replace("'", "")) : (upperCase ? 
                                            s.Replace("'", "").ToUpper() : s.Replace("'", ""))) + "'")
                                        .ToList()
                                        ;

            // For a text starting with /VAT/, the INV field is also added. The first pattern stops
            // at /TXT/, and the fallback takes everything to the end. For
            // "/VAT/10,00/IDC/1234567890/INV/FV 7/A/TXT/x" the INV value is "FV 7/A", which
            // becomes 'FV7A' after removing spaces and separators.
            if (paymentDetails.ToUpper().StartsWith("/VAT/"))
            {
                var invoiceMatch = Regex.Match(paymentDetails, @"^/VAT/[^/]+/IDC/[^/]+/INV/(?<INV>.+?)/TXT/");
                if (!invoiceMatch.Success)
                {
                    invoiceMatch = Regex.Match(paymentDetails, @"^/VAT/[^/]+/IDC/[^/]+/INV/(?<INV>.+)");
                }

                if (invoiceMatch.Success)
                {
                    var invoice = invoiceMatch.Groups["INV"].Value.RemoveSpaces();
                    results.Add("'" + (stripMaskChars ? StripNumerDokumentuFinansowego(upperCase ?
                                            invoice.Replace("'", "").ToUpper() : invoice.Replace("'", "")) : (upperCase ?
                                            invoice.Replace("'", "").ToUpper() : invoice.Replace("'", ""))) + "'");
                }
            }

            return results;
        }
    }
}
