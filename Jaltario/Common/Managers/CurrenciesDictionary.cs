/*
 * Holds a fixed, process-wide catalogue of Currency objects and three case-insensitive lookup
 * tables built from them. The static constructor first creates the empty tables, then assigns
 * every currency property, and only then walks Values() to index each currency's ISO codes, its
 * numeric ISO codes (only when the currency reports itself identifiable by them) and its
 * non-standard keys, all lowercased. The public Get methods return null for null or empty input
 * and otherwise call private Find methods, which lowercase the input and read the matching table.
 * An unknown ISO code yields a fresh, unregistered Currency, while an unknown numeric or
 * non-standard code throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jaltario.Common.Models;

namespace Jaltario.Common.Managers
{
	public static partial class CurrenciesDictionary
	{
		#region unrestricted

		/// <summary>
		/// Lazily yields the three currencies that the constructor builds with the explicit
		/// priorities First, Second and Third, in that order. Each enumeration reads the properties
		/// again, so it returns the same shared instances that Values() and the lookup tables hold.
		/// </summary>
		public static IEnumerable<Currency> RestrictedValues()
		{
			yield return RUB;
			yield return USD;
			yield return EUR;
		}

        /// <summary>
        /// Decides which currencies the static constructor indexes: a currency can be found through
        /// the Get methods only if this sequence yields it. This is a lazy iterator over the static
        /// properties, so it must not be enumerated before they are assigned. The constructor
        /// enumerates it only at its end, and outside callers always run after the constructor. The
        /// order is not strictly alphabetical, and every key a yielded currency adds must be unique
        /// within its table, because the constructor inserts with Dictionary.Add.
        /// </summary>
        public static IEnumerable<Currency> Values()
        {
            yield return ADP;
            yield return AED;
            yield return AFA;
            yield return AFN;
            yield return ALL;
            yield return AMD;
            yield return ANG;
            yield return AOA;
            yield return AON;
            yield return ARS;
            yield return ATS;
            yield return AUD;
            yield return AWG;
            yield return AZM;
            yield return AZN;
            yield return BAM;
            yield return BBD;
            yield return BDT;
            yield return BEF;
            yield return BGL;
            yield return BGN;
            yield return BHD;
            yield return BIF;
            yield return BMD;
            yield return BND;
            yield return BOB;
            yield return BRL;
            yield return BRR;
            yield return BSD;
            yield return BTN;
            yield return BWP;
            yield return BYB;
            yield return BYR;
            yield return BYN;
            yield return BZD;
            yield return CAD;
            yield return CSD;
            yield return CDF;
            yield return CHF;
            yield return CLP;
            yield return CNY;
            yield return COP;
            yield return COU;
            yield return CRC;
            yield return CUC;
            yield return CUP;
            yield return CVE;
            yield return CYP;
            yield return CZK;
            yield return DEM;
            yield return DJF;
            yield return DKK;
            yield return DOP;
            yield return DZD;
            yield return ECS;
            yield return EEK;
            yield return EGP;
            yield return ERN;
            yield return ESP;
            yield return ETB;
            yield return EUR;
            yield return FIM;
            yield return FJD;
            yield return FKP;
            yield return FRF;
            yield return GBP;
            yield return GEK;
            yield return GEL;
            yield return GHC;
            yield return GHS;
            yield return GIP;
            yield return GMD;
            yield return GNF;
            yield return GRD;
            yield return GTQ;
            yield return GWP;
            yield return GYD;
            yield return HKD;
            yield return HNL;
            yield return HRD;
            yield return HRK;
            yield return HTG;
            yield return HUF;
            yield return IDR;
            yield return IEP;
            yield return ILS;
            yield return INR;
            yield return IQD;
            yield return IRR;
            yield return ISK;
            yield return ITL;
            yield return JMD;
            yield return JOD;
            yield return JPY;
            yield return KES;
            yield return KGS;
            yield return KHR;
            yield return KMF;
            yield return KPW;
            yield return KRW;
            yield return KWD;
            yield return KYD;
            yield return KZT;
            yield return LAK;
            yield return LBP;
            yield return LKR;
            yield return LRD;
            yield return LSL;
            yield return LTL;
            yield return LUF;
            yield return LVL;
            yield return LYD;
            yield return MAD;
            yield return MDL;
            yield return MGA;
            yield return MGF;
            yield return MKD;
            yield return MMK;
            yield return MNT;
            yield return MOP;
            yield return MRO;
            yield return MTL;
            yield return MUR;
            yield return MVR;
            yield return MWK;
            yield return MXN;
            yield return MYR;
            yield return MZM;
            yield return MZN;
            yield return NAD;
            yield return NGN;
            yield return NIO;
            yield return NLG;
            yield return NOK;
            yield return NPR;
            yield return NZD;
            yield return OMR;
            yield return PAB;
            yield return PEN;
            yield return PGK;
            yield return PHP;
            yield return PKR;
            yield return PLN;
            yield return PLZ;
            yield return PTE;
            yield return PYG;
            yield return QAR;
            yield return ROL;
            yield return RON;
            yield return RSD;
            // RUB, USD and EUR appear both here and in RestrictedValues. Yielding any currency
            // twice in this sequence would make the constructor add its keys twice and throw.
            yield return RUB;
            yield return RWF;
            yield return SAR;
            yield return SBD;
            yield return SCR;
            yield return SDD;
            yield return SDG;
            yield return SEK;
            yield return SGD;
            yield return SHP;
            yield return SIT;
            yield return SKK;
            yield return SLL;
            yield return SOS;
            yield return SRD;
            yield return SRG;
            yield return SSP;
            yield return STD;
            yield return SVC;
            yield return SYP;
            yield return SZL;
            yield return THB;
            yield return TJR;
            yield return TJS;
            yield return TMM;
            yield return TMT;
            yield return TND;
            yield return TOP;
            yield return TPE;
            yield return TRL;
            yield return TRY;
            yield return TTD;
            yield return TWD;
            yield return TZS;
            yield return UAH;
            yield return UAK;
            yield return UGX;
            yield return UGS;
            yield return USD;
            yield return UYI;
            yield return UYP;
            yield return UYU;
            yield return UZS;
            yield return VEB;
            yield return VEF;
            yield return VND;
            // YUM and YUN come before VUV here, so code that expects this sequence to be sorted by
            // code must sort it itself.
            yield return YUM;
            yield return YUN;
            yield return VUV;
            yield return WST;
            yield return XAF;
            yield return XCD;
            yield return XDR;
            yield return XEU;
            yield return XOF;
            yield return XPF;
            yield return YER;
            yield return ZAR;
            yield return ZMK;
            yield return ZRN;
            yield return ZWN;
            yield return ZWD;
            yield return ZWL;
            yield return ZWR;
            // The last four entries are the currencies built with an array argument in the first
            // position, so each adds more than one key to the ISO table.
            yield return AUR;
            yield return ARG;
            yield return PTR;
            yield return PDR;
        }
	    #endregion

        /// <summary>
        /// These are get-only auto-properties, so only the static constructor below can assign
        /// them. Each holds the single shared instance that Values(), RestrictedValues() and the
        /// lookup tables return for a known code, so reference equality against these properties
        /// holds for indexed lookups.
        /// </summary>
        public static Currency ADP { get; }
        public static Currency AED { get; }
        public static Currency AFA { get; }
        public static Currency AFN { get; }
        public static Currency ALL { get; }
        public static Currency AMD { get; }
        public static Currency ANG { get; }
        public static Currency AOA { get; }
        public static Currency AON { get; }
        public static Currency ARS { get; }
        public static Currency ATS { get; }
        public static Currency AUD { get; }
        public static Currency AWG { get; }
        public static Currency AZM { get; }
        public static Currency AZN { get; }
        public static Currency BAM { get; }
        public static Currency BBD { get; }
        public static Currency BDT { get; }
        public static Currency BEF { get; }
        public static Currency BGL { get; }
        public static Currency BGN { get; }
        public static Currency BHD { get; }
        public static Currency BIF { get; }
        public static Currency BMD { get; }
        public static Currency BND { get; }
        public static Currency BOB { get; }
        public static Currency BRL { get; }
        public static Currency BRR { get; }
        public static Currency BSD { get; }
        public static Currency BTN { get; }
        public static Currency BWP { get; }
        public static Currency BYB { get; }
        public static Currency BYR { get; }
        public static Currency BYN { get; }
        public static Currency BZD { get; }
        public static Currency CAD { get; }
        public static Currency CSD { get; }
        public static Currency CDF { get; }
        public static Currency CHF { get; }
        public static Currency CLP { get; }
        public static Currency CNY { get; }
        public static Currency COP { get; }
        public static Currency COU { get; }
        public static Currency CRC { get; }
        public static Currency CUC { get; }
        public static Currency CUP { get; }
        public static Currency CVE { get; }
        public static Currency CYP { get; }
        public static Currency CZK { get; }
        public static Currency DEM { get; }
        public static Currency DJF { get; }
        public static Currency DKK { get; }
        public static Currency DOP { get; }
        public static Currency DZD { get; }
        public static Currency ECS { get; }
        public static Currency EEK { get; }
        public static Currency EGP { get; }
        public static Currency ERN { get; }
        public static Currency ESP { get; }
        public static Currency ETB { get; }
        public static Currency EUR { get; }
        public static Currency FIM { get; }
        public static Currency FJD { get; }
        public static Currency FKP { get; }
        public static Currency FRF { get; }
        public static Currency GBP { get; }
        public static Currency GEK { get; }
        public static Currency GEL { get; }
        public static Currency GHC { get; }
        public static Currency GHS { get; }
        public static Currency GIP { get; }
        public static Currency GMD { get; }
        public static Currency GNF { get; }
        public static Currency GRD { get; }
        public static Currency GTQ { get; }
        public static Currency GWP { get; }
        public static Currency GYD { get; }
        public static Currency HKD { get; }
        public static Currency HNL { get; }
        public static Currency HRD { get; }
        public static Currency HRK { get; }
        public static Currency HTG { get; }
        public static Currency HUF { get; }
        public static Currency IDR { get; }
        public static Currency IEP { get; }
        public static Currency ILS { get; }
        public static Currency INR { get; }
        public static Currency IQD { get; }
        public static Currency IRR { get; }
        public static Currency ISK { get; }
        public static Currency ITL { get; }
        public static Currency JMD { get; }
        public static Currency JOD { get; }
        public static Currency JPY { get; }
        public static Currency KES { get; }
        public static Currency KGS { get; }
        public static Currency KHR { get; }
        public static Currency KMF { get; }
        public static Currency KPW { get; }
        public static Currency KRW { get; }
        public static Currency KWD { get; }
        public static Currency KYD { get; }
        public static Currency KZT { get; }
        public static Currency LAK { get; }
        public static Currency LBP { get; }
        public static Currency LKR { get; }
        public static Currency LRD { get; }
        public static Currency LSL { get; }
        public static Currency LTL { get; }
        public static Currency LUF { get; }
        public static Currency LVL { get; }
        public static Currency LYD { get; }
        public static Currency MAD { get; }
        public static Currency MDL { get; }
        public static Currency MGA { get; }
        public static Currency MGF { get; }
        public static Currency MKD { get; }
        public static Currency MMK { get; }
        public static Currency MNT { get; }
        public static Currency MOP { get; }
        public static Currency MRO { get; }
        public static Currency MTL { get; }
        public static Currency MUR { get; }
        public static Currency MVR { get; }
        public static Currency MWK { get; }
        public static Currency MXN { get; }
        public static Currency MYR { get; }
        public static Currency MZM { get; }
        public static Currency MZN { get; }
        public static Currency NAD { get; }
        public static Currency NGN { get; }
        public static Currency NIO { get; }
        public static Currency NLG { get; }
        public static Currency NOK { get; }
        public static Currency NPR { get; }
        public static Currency NZD { get; }
        public static Currency OMR { get; }
        public static Currency PAB { get; }
        public static Currency PEN { get; }
        public static Currency PGK { get; }
        public static Currency PHP { get; }
        public static Currency PKR { get; }
        public static Currency PLN { get; }
        public static Currency PLZ { get; }
        public static Currency PTE { get; }
        public static Currency PYG { get; }
        public static Currency QAR { get; }
        public static Currency ROL { get; }
        public static Currency RON { get; }
        public static Currency RSD { get; }
        public static Currency RUB { get; }
        public static Currency RWF { get; }
        public static Currency SAR { get; }
        public static Currency SBD { get; }
        public static Currency SCR { get; }
        public static Currency SDD { get; }
        public static Currency SDG { get; }
        public static Currency SEK { get; }
        public static Currency SGD { get; }
        public static Currency SHP { get; }
        public static Currency SIT { get; }
        public static Currency SKK { get; }
        public static Currency SLL { get; }
        public static Currency SOS { get; }
        public static Currency SRD { get; }
        public static Currency SRG { get; }
        public static Currency SSP { get; }
        public static Currency STD { get; }
        public static Currency SVC { get; }
        public static Currency SYP { get; }
        public static Currency SZL { get; }
        public static Currency THB { get; }
        public static Currency TJR { get; }
        public static Currency TJS { get; }
        public static Currency TMM { get; }
        public static Currency TMT { get; }
        public static Currency TND { get; }
        public static Currency TOP { get; }
        public static Currency TPE { get; }
        public static Currency TRL { get; }
        public static Currency TRY { get; }
        public static Currency TTD { get; }
        public static Currency TWD { get; }
        public static Currency TZS { get; }
        public static Currency UAH { get; }
        public static Currency UAK { get; }
        public static Currency UGX { get; }
        public static Currency UGS { get; }
        public static Currency USD { get; }
        public static Currency UYI { get; }
        public static Currency UYP { get; }
        public static Currency UYU { get; }
        public static Currency UZS { get; }
        public static Currency VEB { get; }
        public static Currency VEF { get; }
        public static Currency VND { get; }
        public static Currency YUM { get; }
        public static Currency YUN { get; }
        public static Currency VUV { get; }
        public static Currency WST { get; }
        public static Currency XAF { get; }
        public static Currency XCD { get; }
        public static Currency XDR { get; }
        public static Currency XEU { get; }
        public static Currency XOF { get; }
        public static Currency XPF { get; }
        public static Currency YER { get; }
        public static Currency ZAR { get; }
        public static Currency ZMK { get; }
        public static Currency ZRN { get; }
        public static Currency ZWN { get; }
        public static Currency ZWD { get; }
        public static Currency ZWL { get; }
        public static Currency ZWR { get; }
        /// <summary>
        /// IMA has a property and is constructed below, but Values() does not yield it. It
        /// therefore never enters any lookup table and can be reached only through this property.
        /// </summary>
        public static Currency IMA { get; }
        public static Currency AUR { get; }
        public static Currency ARG { get; }
        public static Currency PTR { get; }
        public static Currency PDR { get; }

        /// <summary>
        /// Maps each lowercased alphabetic code to its currency, including extra codes carried by
        /// the array-built currencies. FindByIsoCode reads it.
        /// </summary>
        private static readonly Dictionary<string, Currency> _isoCodeToCurrency;
        /// <summary>
        /// Keys are numeric codes kept as strings, so leading zeros are part of the key: "020"
        /// finds ADP but "20" does not. Only currencies whose IdentifiableByNumericIsoCode is true
        /// are entered.
        /// </summary>
        private static readonly Dictionary<string, Currency> _numericIsoCodeToCurrency;
        /// <summary>
        /// Maps the lowercased keys from each currency's NotStandardCodeKeys. FindByNotStandartCode
        /// reads it.
        /// </summary>
        private static readonly Dictionary<string, Currency> _notStandardCodeToCurrency;

        /// <summary>
        /// Runs once, before the first access to any member, so every public member sees fully
        /// built tables. The order inside matters. The tables must exist before the loop fills
        /// them. Every property must be assigned before Values() is enumerated, because Values()
        /// yields whatever the properties hold at that moment, and a null entry would fail on
        /// currency.IsoCodes. Any exception here, such as a repeated key, surfaces as a
        /// TypeInitializationException and leaves the class unusable for the rest of the process.
        /// </summary>
        static CurrenciesDictionary()
        {
	        // All three tables use the default string comparer, which is case-sensitive.
	        // Case-insensitive matching comes only from lowercasing both on insert and on lookup.
	        _isoCodeToCurrency = new Dictionary<string, Currency>();
	        _numericIsoCodeToCurrency = new Dictionary<string, Currency>();
	        _notStandardCodeToCurrency = new Dictionary<string, Currency>();


            // RUB is built from arrays rather than single strings, so this one instance can answer
            // to several codes of each kind. It also takes the First priority that puts it at the
            // head of RestrictedValues.
            RUB = new Currency(
                new[] { "RUB", "RUR" },
                new[] { "643", "810" },
                new[] { "RUB_dirt_name1", "RUB_dirt_name2", "RUB_dirt_name3", "RUB_dirt_name4"},
                new[] { "₽", "руб." },
                CurrencyPriority.First);
	        // USD and EUR pass a symbol and the Second and Third priorities. Most of the remaining
	        // currencies use the two-string overload with only a code and a numeric code.
	        USD = new Currency("USD" , "840", "$", CurrencyPriority.Second);
	        EUR = new Currency("EUR" , "978", "€", CurrencyPriority.Third);
	        // Numeric codes are written with their leading zeros because they become table keys
	        // verbatim. Writing "20" instead of "020" would change which input finds ADP.
	        ADP = new Currency("ADP" , "020");
	        AED = new Currency("AED" , "784");
	        AFA = new Currency("AFA" , "004");
	        AFN = new Currency("AFN" , "971");
	        ALL = new Currency("ALL" , "008");
	        AMD = new Currency("AMD" , "051");
	        ANG = new Currency("ANG" , "532");
	        AOA = new Currency("AOA" , "973");
	        AON = new Currency("AON" , "024");
	        ARS = new Currency("ARS" , "032");
	        ATS = new Currency("ATS" , "040");
	        AUD = new Currency("AUD" , "036");
	        AWG = new Currency("AWG" , "533");
	        AZM = new Currency("AZM" , "031");
	        AZN = new Currency("AZN" , "944");
	        BAM = new Currency("BAM" , "977");
	        BBD = new Currency("BBD" , "052");
	        BDT = new Currency("BDT" , "050");
	        BEF = new Currency("BEF" , "056");
	        BGL = new Currency("BGL" , "100");
	        BGN = new Currency("BGN" , "975");
	        BHD = new Currency("BHD" , "048");
	        BIF = new Currency("BIF" , "108");
	        BMD = new Currency("BMD" , "060");
	        BND = new Currency("BND" , "096");
	        BOB = new Currency("BOB" , "068");
	        BRL = new Currency("BRL" , "986");
	        BRR = new Currency("BRR" , "987");
	        BSD = new Currency("BSD" , "044");
	        BTN = new Currency("BTN" , "064");
	        BWP = new Currency("BWP" , "072");
	        BYB = new Currency("BYB" , "112");
	        BYR = new Currency("BYR" , "974");
	        BYN = new Currency("BYN" , "933");
	        BZD = new Currency("BZD" , "084");
	        CAD = new Currency("CAD" , "124");
	        CSD = new Currency("CSD" , "891");
	        CDF = new Currency("CDF" , "976");
	        CHF = new Currency("CHF" , "756", "₣");
	        CLP = new Currency("CLP" , "152");
	        CNY = new Currency("CNY" , "156", "¥");
	        COP = new Currency("COP" , "170");
	        COU = new Currency("COU" , "970");
	        CRC = new Currency("CRC" , "188");
	        CUC = new Currency("CUC" , "931");
	        CUP = new Currency("CUP" , "192");
	        CVE = new Currency("CVE" , "132");
	        CYP = new Currency("CYP" , "196");
	        CZK = new Currency("CZK" , "203");
	        DEM = new Currency("DEM" , "276");
	        DJF = new Currency("DJF" , "262");
	        DKK = new Currency("DKK" , "208");
	        DOP = new Currency("DOP" , "214");
	        DZD = new Currency("DZD" , "012");
	        ECS = new Currency("ECS" , "218");
	        EEK = new Currency("EEK" , "233");
	        EGP = new Currency("EGP" , "818", "₤");
	        ERN = new Currency("ERN" , "232");
	        ESP = new Currency("ESP" , "724");
	        ETB = new Currency("ETB" , "230");
	        FIM = new Currency("FIM" , "246");
	        FJD = new Currency("FJD" , "242");
	        FKP = new Currency("FKP" , "238");
	        FRF = new Currency("FRF" , "250", "₣");
	        GBP = new Currency("GBP" , "826", "₤");
	        GEK = new Currency("GEK" , "268");
	        GEL = new Currency("GEL" , "981");
	        GHC = new Currency("GHC" , "288");
	        GHS = new Currency("GHS" , "936");
	        GIP = new Currency("GIP" , "292", "₤");
	        GMD = new Currency("GMD" , "270");
	        GNF = new Currency("GNF" , "324");
	        GRD = new Currency("GRD" , "300", "₯");
	        GTQ = new Currency("GTQ" , "320");
	        GWP = new Currency("GWP" , "624");
	        GYD = new Currency("GYD" , "328");
	        HKD = new Currency("HKD" , "344", "НК$");
	        HNL = new Currency("HNL" , "340");
	        // HRD and HRK both carry "191". The numeric table only takes currencies whose
	        // IdentifiableByNumericIsoCode is true, and Dictionary.Add throws on a repeated key,
	        // so at most one currency per shared numeric code may report true. The extra false
	        // argument appears on the entry of each such pair that is not meant to be found by
	        // number.
	        HRD = new Currency("HRD" , "191", false);
	        HRK = new Currency("HRK" , "191");
	        HTG = new Currency("HTG" , "332");
	        HUF = new Currency("HUF" , "348");
	        IDR = new Currency("IDR" , "360", "₨");
	        IEP = new Currency("IEP" , "372");
	        ILS = new Currency("ILS" , "376", "₪");
	        INR = new Currency("INR" , "356", "₹");
	        IQD = new Currency("IQD" , "368");
	        IRR = new Currency("IRR" , "364");
	        ISK = new Currency("ISK" , "352");
	        ITL = new Currency("ITL" , "380");
	        JMD = new Currency("JMD" , "388");
	        JOD = new Currency("JOD" , "400");
	        JPY = new Currency("JPY" , "392", "¥");
	        KES = new Currency("KES" , "404");
	        KGS = new Currency("KGS" , "417");
	        KHR = new Currency("KHR" , "116");
	        KMF = new Currency("KMF" , "174");
	        KPW = new Currency("KPW" , "408");
	        KRW = new Currency("KRW" , "410");
	        KWD = new Currency("KWD" , "414");
	        KYD = new Currency("KYD" , "136");
	        KZT = new Currency("KZT" , "398", "₸");
	        LAK = new Currency("LAK" , "418");
	        LBP = new Currency("LBP" , "422", "₤");
	        LKR = new Currency("LKR" , "144");
	        LRD = new Currency("LRD" , "430");
	        LSL = new Currency("LSL" , "426");
	        LTL = new Currency("LTL" , "440");
	        LUF = new Currency("LUF" , "442");
	        LVL = new Currency("LVL" , "428");
	        LYD = new Currency("LYD" , "434");
	        MAD = new Currency("MAD" , "504");
	        MDL = new Currency("MDL" , "498");
	        MGA = new Currency("MGA" , "969");
	        MGF = new Currency("MGF" , "450");
	        MKD = new Currency("MKD" , "807");
	        MMK = new Currency("MMK" , "104");
	        MNT = new Currency("MNT" , "496", "₮");
	        MOP = new Currency("MOP" , "446");
	        MRO = new Currency("MRO" , "478");
	        MTL = new Currency("MTL" , "470");
	        MUR = new Currency("MUR" , "480");
	        MVR = new Currency("MVR" , "462");
	        MWK = new Currency("MWK" , "454");
	        MXN = new Currency("MXN" , "484");
	        MYR = new Currency("MYR" , "458");
	        MZM = new Currency("MZM" , "508");
	        MZN = new Currency("MZN" , "943");
	        NAD = new Currency("NAD" , "516");
	        NGN = new Currency("NGN" , "566");
	        NIO = new Currency("NIO" , "558");
	        NLG = new Currency("NLG" , "528");
	        NOK = new Currency("NOK" , "578", "NKr");
	        NPR = new Currency("NPR" , "524");
	        NZD = new Currency("NZD" , "554");
	        OMR = new Currency("OMR" , "512");
	        PAB = new Currency("PAB" , "590");
	        PEN = new Currency("PEN" , "604");
	        PGK = new Currency("PGK" , "598");
	        PHP = new Currency("PHP" , "608");
	        PKR = new Currency("PKR" , "586");
	        PLN = new Currency("PLN" , "985");
	        PLZ = new Currency("PLZ" , "616");
	        PTE = new Currency("PTE" , "620");
	        PYG = new Currency("PYG" , "600");
	        QAR = new Currency("QAR" , "634");
	        ROL = new Currency("ROL" , "642");
	        RON = new Currency("RON" , "946");
	        RSD = new Currency("RSD" , "941");
	        RWF = new Currency("RWF" , "646");
	        SAR = new Currency("SAR" , "682");
	        SBD = new Currency("SBD" , "090");
	        SCR = new Currency("SCR" , "690");
	        SDD = new Currency("SDD" , "736");
	        SDG = new Currency("SDG" , "938");
	        SEK = new Currency("SEK" , "752");
	        SGD = new Currency("SGD" , "702", "S$");
	        SHP = new Currency("SHP" , "654");
	        SIT = new Currency("SIT" , "705");
	        SKK = new Currency("SKK" , "703");
	        SLL = new Currency("SLL" , "694");
	        SOS = new Currency("SOS" , "706");
	        SRD = new Currency("SRD" , "968");
	        SRG = new Currency("SRG" , "740");
	        SSP = new Currency("SSP" , "728");
	        STD = new Currency("STD" , "678");
	        SVC = new Currency("SVC" , "222");
	        SYP = new Currency("SYP" , "760");
	        SZL = new Currency("SZL" , "748");
	        THB = new Currency("THB" , "764");
	        TJR = new Currency("TJR" , "762");
	        TJS = new Currency("TJS" , "972");
	        TMM = new Currency("TMM" , "795");
	        TMT = new Currency("TMT" , "934");
	        TND = new Currency("TND" , "788");
	        TOP = new Currency("TOP" , "776");
	        TPE = new Currency("TPE" , "626");
	        TRL = new Currency("TRL" , "792", "₺");
	        TRY = new Currency("TRY" , "949", "₤");
	        TTD = new Currency("TTD" , "780");
	        TWD = new Currency("TWD" , "901");
	        TZS = new Currency("TZS" , "834");
	        UAH = new Currency("UAH" , "980", "₴");
	        UAK = new Currency("UAK" , "804");
	        UGX = new Currency("UGX" , "800");
	        // This is the same pairing as HRD and HRK: UGS shares "800" with UGX. Further down,
	        // UYP shares "858" with UYU, and YUM shares "891" with CSD. Each of those pairs also
	        // has false on one side only.
	        UGS = new Currency("UGS" , "800", false);
	        UYI = new Currency("UYI" , "940");
	        UYP = new Currency("UYP" , "858", false);
	        UYU = new Currency("UYU" , "858");
	        UZS = new Currency("UZS" , "860");
	        VEB = new Currency("VEB" , "862");
	        VEF = new Currency("VEF" , "937");
	        VND = new Currency("VND" , "704", "₫");
	        YUM = new Currency("YUM" , "891", false);
	        YUN = new Currency("YUN" , "890");
	        VUV = new Currency("VUV" , "548");
	        WST = new Currency("WST" , "882");
	        XAF = new Currency("XAF" , "950");
	        XCD = new Currency("XCD" , "951");
	        XDR = new Currency("XDR" , "960");
	        XEU = new Currency("XEU" , "954");
	        XOF = new Currency("XOF" , "952");
	        XPF = new Currency("XPF" , "953");
	        YER = new Currency("YER" , "886");
	        ZAR = new Currency("ZAR" , "710");
	        ZMK = new Currency("ZMK" , "894");
	        ZRN = new Currency("ZRN" , "180");
	        ZWN = new Currency("ZWN" , "942");
	        ZWD = new Currency("ZWD" , "716");
	        ZWL = new Currency("ZWL" , "932");
	        ZWR = new Currency("ZWR" , "935");
	        // Because Values() leaves IMA out, none of its codes are indexed. For example,
	        // GetByIsoCode("IMA") returns a new Currency instead of this instance, and
	        // GetByNumericCode("000") throws.
	        IMA = new Currency("IMA" , "000", "г");
		    // AUR, ARG, PTR and PDR each take a two-element array in the first position, the
		    // position that holds the alphabetic code in the single-string calls, plus a
		    // one-element numeric array. Each of the two first-position strings becomes its own
		    // lowercased key pointing to the same instance.
		    AUR = new Currency(new[] { "AUR", "A98" }, new[] { "959" }, "г");
		    ARG = new Currency(new[] { "ARG", "A99" }, new[] { "961" }, "г");
		    PTR = new Currency(new[] {"PTR", "A76"}, new[] {"962"}, "г");
		    PDR = new Currency(new[] { "PDR", "A33" }, new[] { "964" }, "г");


            // Indexes every currency that Values() yields. Keys are lowercased on insert, and each
            // Find method lowercases its input the same way, which makes "USD", "usd" and "Usd"
            // equivalent. Add is used instead of the indexer, so a key repeated within one table
            // throws rather than silently replacing the earlier currency. The same string may
            // still appear once in each of the three separate tables.
            foreach (var currency in Values())
            {
                foreach (var isoCode in currency.IsoCodes)
                {
                    // The ISO table has no opt-out flag like the numeric one, so an alphabetic
                    // code shared by two yielded currencies would stop initialisation here.
                    _isoCodeToCurrency.Add(isoCode.ToLower(), currency);
                }
                // Skipping the numeric codes of currencies that are not identifiable by them lets
                // pairs such as HRD and HRK share "191" without a duplicate-key exception. The
                // skipped currency stays reachable by its alphabetic code.
                if (currency.IdentifiableByNumericIsoCode)
                {
                    foreach (var numericIsoCode in currency.NumericIsoCodes)
                    {
                        // Lowercasing does not change digit strings. It only keeps this insert
                        // symmetric with the lookup in FindByNumericCode.
                        _numericIsoCodeToCurrency.Add(numericIsoCode.ToLower(), currency);
                    }
                }
                foreach (var notStandardCodeKey in currency.NotStandardCodeKeys)
                {
                    // Non-standard keys share the duplicate rule: the same key under two yielded
                    // currencies would throw during initialisation.
                    _notStandardCodeToCurrency.Add(notStandardCodeKey.ToLower(), currency);
                }
            }
        }

	    /// <summary>
	    /// Returns null only for null or empty input. Any other input gets a non-null result: a
	    /// known code in any casing returns the shared instance, and an unknown code returns a new
	    /// Currency. For example, "usd" gives USD, while "ABC" gives a fresh Currency built from
	    /// "ABC" and an empty numeric code. Input is not trimmed, so " usd" counts as unknown.
	    /// </summary>
	    public static Currency GetByIsoCode(string input)
	    {
		    if (string.IsNullOrEmpty(input))
		    {
			    return null;
		    }

		    return FindByIsoCode(input);
	    }

	    /// <summary>
	    /// Returns null for null or empty input. Any other string must match a key exactly, with
	    /// leading zeros and without padding, or the lookup throws KeyNotFoundException. For
	    /// example, "978" gives EUR, and "191" gives whichever of HRK and HRD was indexed by
	    /// numeric code.
	    /// </summary>
	    public static Currency GetByNumericCode(string input)
	    {
		    if (string.IsNullOrEmpty(input))
		    {
			    return null;
		    }

		    return FindByNumericCode(input);
	    }

	    /// <summary>
	    /// Follows the same contract as GetByNumericCode, but against the non-standard keys. It
	    /// returns null for null or empty input, the shared instance for a key that matches
	    /// case-insensitively, and throws KeyNotFoundException for anything else.
	    /// </summary>
	    public static Currency GetByNotStandartCode(string input)
	    {
		    if (string.IsNullOrEmpty(input))
		    {
			    return null;
		    }

		    return FindByNotStandartCode(input);
	    }

	    /// <summary>
	    /// Lowercases the input once for the membership test and again for the read. The fallback
	    /// Currency is created on each call and never added to the table, so two lookups of the
	    /// same unknown code return different instances. The fallback keeps the input's original
	    /// casing.
	    /// </summary>
	    private static Currency FindByIsoCode(string isoCode)
	    {
		    if (!_isoCodeToCurrency.ContainsKey(isoCode.ToLower()))
		    {
				return new Currency(isoCode, "");
		    }

		    return _isoCodeToCurrency[isoCode.ToLower()];
	    }

	    /// <summary>
	    /// Uses the indexer with no prior check, so a missing key throws instead of returning null.
	    /// A caller that wants a soft miss has to catch the exception, because no other member
	    /// offers a non-throwing numeric lookup.
	    /// </summary>
	    private static Currency FindByNumericCode(string numericCode)
	    {
		    return _numericIsoCodeToCurrency[numericCode.ToLower()];
	    }

	    /// <summary>
	    /// Behaves like FindByNumericCode for the non-standard table: it lowercases the key, reads
	    /// with the indexer, and throws KeyNotFoundException when the key is absent.
	    /// </summary>
	    private static Currency FindByNotStandartCode(string notStandartCode)
	    {
		    return _notStandardCodeToCurrency[notStandartCode.ToLower()];
	    }
    }
}
