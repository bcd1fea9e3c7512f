/*
 * Builds and checks SEPA creditor identifiers, and looks up a BIC from the bank code inside an
 * IBAN. The public methods build a private CreditorIdentifier. Its ToString joins the country
 * code, two mod-97 check digits, the business code, the chamber of commerce number and the
 * location code. Validation rebuilds an identifier from the parts of the input and compares the
 * two strings. The BIC lookup scans a fixed static list of bank code and BIC pairs that is filled
 * once when the type initializes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GaldaRex.Valridor
{
    public static class SepaHelper
    {
        #region van betaalwizard

        /// <summary>
        /// Returns a SEPA Creditor Identifier, with the input provided.
        /// The identifier is the identifier which is normally used for debiting (automatic withdrawal).
        /// </summary>
        /// <param name="chamberOfCommerce">The chamber of commerce id. For example '12345678'</param>
        /// <param name="locationCode">The location code. For example '0000'</param>
        /// <returns>The creditor identifier</returns>
        public static string GetCreditorIdentifier(string chamberOfCommerce, string locationCode)
        {
            // The country code and business code take their defaults, NL and ZZZ. With '12345678'
            // and '0000' the result is 'NL69ZZZ123456780000'. A null or empty argument yields an
            // empty string instead of an exception.
            return new CreditorIdentifier(chamberOfCommerce, locationCode).ToString();
        }

        /// <summary>
        /// Checks if a given creditor identifier has a valid form.
        /// </summary>
        /// <returns>True if it has a valid form, otherwise false.</returns>
        public static bool IsValidCreditorIdentifier(string creditorIdentifier)
        {
            // Only the 19-character shape built with the defaults can pass: 2 country letters, 2
            // check digits, 3 business characters, 8 chamber of commerce digits and 4 location
            // digits. The argument must not be null.
            if (creditorIdentifier.Length != 19) return false;

            // Get the inner data
            string chamberOfCommerce = creditorIdentifier.Substring(7, 8);
            // Positions 7-14 and 15-18 hold the chamber of commerce number and the location code.
            // The input's own country and business codes are not read, so the rebuilt string uses
            // NL and ZZZ, and any other code makes the comparison fail. A wrong check digit, such
            // as 'NL70ZZZ123456780000', also fails, because the rebuild yields 69.
            string locationCode = creditorIdentifier.Substring(15, 4);

            // Create another object and check if it (count be) the same.
            return new CreditorIdentifier(chamberOfCommerce, locationCode).ToString().Equals(creditorIdentifier);
        }

        /// <summary>
        /// Source for non corporate banks: http://www.ertico.nl/bic%20documenten/BIC%20file%20ERTICO.txt
        /// An overview about the BIC-bankcode1 (mapped with two codes in the IBAN)
        /// https://www.ibannl.org/Paginas/banklijst.aspx?abo=0
        /// </summary>
        public static string GetBicFromIban(string fullIban)
        {
            // Removing spaces and uppercasing makes 'nl00 ftsb 0123 4567 89' and
            // 'NL00FTSB0123456789' give the same bank code. fullIban must not be null.
            fullIban = fullIban.ToUpper().Replace(" ", string.Empty);
            // At least 8 characters are needed for the bank code at positions 4-7. Shorter input
            // returns null rather than throwing.
            if (fullIban.Length < 8) return null;

            // The country code and IBAN check digits are skipped and not checked, so any input
            // whose fifth to eighth characters match a table code gets that code's BIC.
            var bankCode = fullIban.Substring(4, 4);
            // A case-sensitive linear scan in which the first matching entry wins, and an unknown
            // code returns null. Several codes can share one BIC; for example, FTSB maps to
            // ABNANL2A, the same BIC as another entry.
            return _ibanToBic.Where(x => x.BankCode == bankCode).Select(x => x.Bic).FirstOrDefault();
        }

        #endregion van betaalwizard

        /// <summary>
        /// Holds the four parts of a creditor identifier, unchanged after construction. The check
        /// digits are derived from these parts again on every ToString call.
        /// </summary>
        private class CreditorIdentifier
        {
            private readonly string _countryCode;
            private readonly string _businessCode;
            private readonly string _chamberOfCommerce;
            private readonly string _locationCode;

            /// <summary>
            /// Turns each country letter into a two-digit number by subtracting 55 from its byte,
            /// so 'A' (65) becomes 10 and 'Z' (90) becomes 35. 'NL' gives '2321'. A byte below 55
            /// gives a minus sign, which makes the parse in CheckDigit fail.
            /// </summary>
            private string CountryCodeAsDecimalString
            {
                get
                {
                    // Only the uppercase characters A-Z are allowed, so we expect just 2 characters here.
                    byte[] encoded = System.Text.Encoding.Default.GetBytes(_countryCode);
                    return string.Join(string.Empty, encoded.Select(b => (b - 55).ToString()));
                }
            }

            /// <summary>
            /// Check digits are computed over the chamber of commerce number, the location code,
            /// the numeric country code and two appended zeros. The business code takes no part, so
            /// changing it leaves the digits unchanged.
            /// </summary>
            private string CheckDigit
            {
                get
                {
                    long longVal;
                    // The joined digits must parse into a long, which holds at most 19 digits. The
                    // defaults give 8 + 4 + 4 + 2 = 18 digits and fit. Longer or non-numeric parts
                    // make the parse fail.
                    if (!long.TryParse($"{_chamberOfCommerce}{_locationCode}{CountryCodeAsDecimalString}00", out longVal))
                    {
                        // With an empty check digit, ToString returns 17 characters.
                        // IsValidCreditorIdentifier can never match that, because it requires 19.
                        return string.Empty;
                    }
                    // The remainder r lies in 0-96, so 98 - r lies in 2-98, and the "00" format
                    // always gives two digits; for example, 2 becomes '02'. For
                    // 123456780000232100, r is 29 and the result is '69'.
                    return (98 - (longVal % 97)).ToString("00");
                }
            }

            /// <summary>
            /// Nothing is validated here. Null or empty parts are handled later by ToString.
            /// </summary>
            public CreditorIdentifier(string chamberOfCommerce, string locationCode, string countryCode = "NL", string businessCode = "ZZZ")
            {
                _countryCode = countryCode;
                _chamberOfCommerce = chamberOfCommerce;
                _locationCode = locationCode;
                _businessCode = businessCode;
            }

            public override string ToString()
            {
                // Any null or empty part makes the whole result empty, rather than an identifier
                // with a missing field.
                if (string.IsNullOrEmpty(_countryCode) || string.IsNullOrEmpty(_businessCode) || string.IsNullOrEmpty(_chamberOfCommerce) || string.IsNullOrEmpty(_locationCode))
                {
                    return string.Empty;
                }

                // The output order is country code, check digits, business code, chamber of
                // commerce number, location code. The check digit calculation places the country
                // code after the numeric parts instead. IsValidCreditorIdentifier depends on this
                // output layout for its fixed substring positions.
                return $"{_countryCode}{CheckDigit}{_businessCode}{_chamberOfCommerce}{_locationCode}";
            }
        }

        // Based on an input parameter, this function will search for BIC from the bank code (input param.)
        #region Converting banks to BIC

        // BIC lookup table for 'banks'
        private class IbanToBic
        {
            public string Bic { get; set; }
            public string BankCode { get; set; }
            public string Description { get; set; }
        }

        /// <summary>
        /// Filled once when the type initializes and only read afterwards. Each BankCode is a
        /// four-letter uppercase code, matched against positions 4-7 of a normalized IBAN. An added
        /// entry with an existing code is never returned, because the earlier entry is found first.
        /// </summary>
        private static readonly List<IbanToBic> _ibanToBic = new List<IbanToBic>()
        {
            new IbanToBic(){ BankCode = "ABNA" ,  Bic = "ABNANL2A" ,  Description = "ABN AMRO BANK" },
            new IbanToBic(){ BankCode = "FTSB" ,  Bic = "ABNANL2A" ,  Description = "ABN AMRO BANK (ex FORTIS)"},
            new IbanToBic(){ BankCode = "AEGO" ,  Bic = "AEGONL2U" ,  Description = "AEGON BANK" },
            new IbanToBic(){ BankCode = "ANAA" ,  Bic = "ANAANL21" ,  Description = "ALLIANZ NEDERLAND ASSET MANAGEMENT" },
            new IbanToBic(){ BankCode = "ANDL" ,  Bic = "ANDLNL2A" ,  Description = "ANADOLUBANK"},
            new IbanToBic(){ BankCode = "ARBN" ,  Bic = "ARBNNL22" ,  Description = "ACHMEA BANK" },
            new IbanToBic(){ BankCode = "ARSN" ,  Bic = "ARSNNL21" ,  Description = "ARGENTA SPAARBANK" },
            new IbanToBic(){ BankCode = "ARTE" ,  Bic = "ARTENL2A" ,  Description = "GE ARTESIA BANK" },
            new IbanToBic(){ BankCode = "ASNB" ,  Bic = "ASNBNL21" ,  Description = "ASN BANK" },
            new IbanToBic(){ BankCode = "ATBA" ,  Bic = "ATBANL2A" ,  Description = "AMSTERDAM TRADE BANK" },
            new IbanToBic(){ BankCode = "BBRU" ,  Bic = "BBRUNL2X" ,  Description = "ING BELGIE, BREDA"},
            new IbanToBic(){ BankCode = "BCDM" ,  Bic = "BCDMNL22" ,  Description = "BANQUE CHAABI DU MAROC"},
            new IbanToBic(){ BankCode = "BCIT" ,  Bic = "BCITNL2A" ,  Description = "INTESA SANPAOLO"},
            new IbanToBic(){ BankCode = "BICK" ,  Bic = "BICKNL2A" ,  Description = "BINCKBANK"},
            new IbanToBic(){ BankCode = "BINK" ,  Bic = "BINKNL21" ,  Description = "BINCKBANK, PROF"},
            new IbanToBic(){ BankCode = "BKCH" ,  Bic = "BKCHNL2R" ,  Description = "BANK OF CHINA" },
            new IbanToBic(){ BankCode = "BKMG" ,  Bic = "BKMGNL2A" ,  Description = "BANK MENDES GANS"},
            new IbanToBic(){ BankCode = "BLGW" ,  Bic = "BLGWNL21" ,  Description = "BLG WONEN" },
            new IbanToBic(){ BankCode = "BMEU" ,  Bic = "BMEUNL21" ,  Description = "BMCE EUROSERVICES"},
            new IbanToBic(){ BankCode = "BNGH" ,  Bic = "BNGHNL2G" ,  Description = "BANK NEDERLANDSE GEMEENTEN"},
            new IbanToBic(){ BankCode = "BNPA" ,  Bic = "BNPANL2A" ,  Description = "BNP PARIBAS"},
            new IbanToBic(){ BankCode = "BOFA" ,  Bic = "BOFANLNX" ,  Description = "BANK OF AMERICA"},
            new IbanToBic(){ BankCode = "BOFS" ,  Bic = "BOFSNL21002" ,  Description = "BANK OF SCOTLAND, AMSTERDAM"},
            new IbanToBic(){ BankCode = "BOTK" ,  Bic = "BOTKNL2X" ,  Description = "BANK OF TOKYO-MITSUBISHI UFJ"},
            new IbanToBic(){ BankCode = "BUNQ" ,  Bic = "BUNQNL2A" ,  Description = "BUNQ" },
            new IbanToBic(){ BankCode = "CHAS" ,  Bic = "CHASNL2X" ,  Description = "JPMORGAN CHASE" },
            new IbanToBic(){ BankCode = "CITC" ,  Bic = "CITCNL2A" ,  Description = "CITCO BANK" },
            new IbanToBic(){ BankCode = "CITI" ,  Bic = "CITINL2X" ,  Description = "CITIBANK INTERNATIONAL" },
            new IbanToBic(){ BankCode = "COBA" ,  Bic = "COBANL2X" ,  Description = "COMMERZBANK"},
            new IbanToBic(){ BankCode = "DEUT" ,  Bic = "DEUTNL2N" ,  Description = "DEUTSCHE BANK (bij alle SEPA transacties)"},
            new IbanToBic(){ BankCode = "DHBN" ,  Bic = "DHBNNL2R" ,  Description = "DEMIR-HALK BANK"},
            new IbanToBic(){ BankCode = "DLBK" ,  Bic = "DLBKNL2A" ,  Description = "DELTA LLOYD BANK"},
            new IbanToBic(){ BankCode = "DNIB" ,  Bic = "DNIBNL2G" ,  Description = "NIBC BANK" },
            new IbanToBic(){ BankCode = "FBHL" ,  Bic = "FBHLNL2A" ,  Description = "CREDIT EUROPE BANK" },
            new IbanToBic(){ BankCode = "FLOR" ,  Bic = "FLORNL2A" ,  Description = "DE NEDERLANDSCHE BANK" },
            new IbanToBic(){ BankCode = "FRBK" ,  Bic = "FRBKNL2L" ,  Description = "FRIESLAND BANK" },
            new IbanToBic(){ BankCode = "FRGH" ,  Bic = "FRGHNL21" ,  Description = "FGH BANK" },
            new IbanToBic(){ BankCode = "FVLB" ,  Bic = "FVLBNL22" ,  Description = "F. VAN LANSCHOT BANKIERS" },
            new IbanToBic(){ BankCode = "GILL" ,  Bic = "GILLNL2A" ,  Description = "THEODOOR GILISSEN" },
            new IbanToBic(){ BankCode = "HAND" ,  Bic = "HANDNL2A" ,  Description = "SVENSKA HANDELSBANKEN"},
            new IbanToBic(){ BankCode = "HHBA" ,  Bic = "HHBANL22" ,  Description = "HOF HOORNEMAN BANKIERS" },
            new IbanToBic(){ BankCode = "HSBC" ,  Bic = "HSBCNL2A" ,  Description = "HSBC BANK"},
            new IbanToBic(){ BankCode = "ICBK" ,  Bic = "ICBKNL2A" ,  Description = "INDUSTRIAL & COMMERCIAL BANK OF CHINA" },
            new IbanToBic(){ BankCode = "INGB" ,  Bic = "INGBNL2A" ,  Description = "ING BANK"},
            new IbanToBic(){ BankCode = "INSI" ,  Bic = "INSINL2A" ,  Description = "INSINGER DE BEAUFORT" },
            new IbanToBic(){ BankCode = "ISBK" ,  Bic = "ISBKNL2A" ,  Description = "ISBANK"},
            new IbanToBic(){ BankCode = "KABA" ,  Bic = "KABANL2A" ,  Description = "YAPI KREDI BANK" },
            new IbanToBic(){ BankCode = "KASA" ,  Bic = "KASANL2A" ,  Description = "KAS BANK" },
            new IbanToBic(){ BankCode = "KNAB" ,  Bic = "KNABNL2H" ,  Description = "KNAB" },
            new IbanToBic(){ BankCode = "KOEX" ,  Bic = "KOEXNL2A" ,  Description = "KOREA EXCHANGE BANK" },
            new IbanToBic(){ BankCode = "KRED" ,  Bic = "KREDNL2X" ,  Description = "KBC BANK" },
            new IbanToBic(){ BankCode = "LOCY" ,  Bic = "LOCYNL2A" ,  Description = "LOMBARD ODIER DARIER HENTSCH & CIE" },
            new IbanToBic(){ BankCode = "LOYD" ,  Bic = "LOYDNL2A" ,  Description = "LLOYDS TSB BANK" },
            new IbanToBic(){ BankCode = "LPLN" ,  Bic = "LPLNNL2F" ,  Description = "LEASEPLAN CORPORATION" },
            new IbanToBic(){ BankCode = "MHCB" ,  Bic = "MHCBNL2A" ,  Description = "MIZUHO CORPORATE BANK"},
            new IbanToBic(){ BankCode = "NNBA" ,  Bic = "NNBANL2G" ,  Description = "NATIONALE-NEDERLANDEN BANK" },
            new IbanToBic(){ BankCode = "NWAB" ,  Bic = "NWABNL2G" ,  Description = "NEDERLANDSE WATERSCHAPSBANK" },
            new IbanToBic(){ BankCode = "PCBC" ,  Bic = "PCBCNL2A" ,  Description = "CHINA CONSTRUCTION BANK, AMSTERDAM BRANCH" },
            new IbanToBic(){ BankCode = "RABO" ,  Bic = "RABONL2U" ,  Description = "RABOBANK" },
            new IbanToBic(){ BankCode = "RBOS" ,  Bic = "RBOSNL2A" ,  Description = "ROYAL BANK OF SCOTLAND" },
            new IbanToBic(){ BankCode = "RBRB" ,  Bic = "RBRBNL21" ,  Description = "REGIOBANK" },
            new IbanToBic(){ BankCode = "SNSB" ,  Bic = "SNSBNL2A" ,  Description = "SNS BANK" },
            new IbanToBic(){ BankCode = "SOGE" ,  Bic = "SOGENL2A" ,  Description = "SOCIETE GENERALE"},
            new IbanToBic(){ BankCode = "STAL" ,  Bic = "STALNL2G" ,  Description = "STAALBANKIERS" },
            new IbanToBic(){ BankCode = "TEBU" ,  Bic = "TEBUNL2A" ,  Description = "THE ECONOMY BANK" },
            new IbanToBic(){ BankCode = "TRIO" ,  Bic = "TRIONL2U" ,  Description = "TRIODOS BANK"},
            new IbanToBic(){ BankCode = "UBSW" ,  Bic = "UBSWNL2A" ,  Description = "UBS BANK" },
            new IbanToBic(){ BankCode = "UGBI" ,  Bic = "UGBINL2A" ,  Description = "GARANTIBANK INTERNATIONAL"},
            new IbanToBic(){ BankCode = "VOWA" ,  Bic = "VOWANL21" ,  Description = "VOLKSWAGEN BANK" },
            new IbanToBic(){ BankCode = "ZWLB" ,  Bic = "ZWLBNL21" ,  Description = "ZWITSERLEVENBANK" }

        };
        #endregion
    }
}
