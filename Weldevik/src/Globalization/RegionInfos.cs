/*
 * Gives named shortcuts that each build a System.Globalization.RegionInfo from a fixed region
 * code, so a caller can write RegionInfos.Germany instead of new RegionInfo("DE"). Every public
 * property is an expression-bodied getter that passes its code to the private Get helper, and Get
 * calls the RegionInfo constructor. Nothing is stored, because the class has no static fields.
 * Each read therefore runs the constructor again and returns a new object, and any failure to
 * resolve a code shows up where the property is read, not when the class is first used. The class
 * holds no state and needs no setup or call order.
 */
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Weldevik.Globalization;

public static class RegionInfos
{
    /// <summary>
    /// Every property below builds its RegionInfo here, so a change to how regions are created
    /// applies to all of them at once. AggressiveInlining only asks the JIT to inline the call, and
    /// the result is the same either way. The RegionInfo(string) constructor throws
    /// ArgumentException when the runtime's culture data does not know the name. Get does not catch
    /// that exception, so it reaches whoever read the property.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static RegionInfo Get(string name) => new(name);

    /// <summary>
    /// The properties are sorted by property name, not by code, so a code's place in the list does
    /// not follow its letters; add new entries in name order. Each read returns a new instance, so
    /// ReferenceEquals(Afghanistan, Afghanistan) is false. Compare results with Equals or by their
    /// Name instead.
    /// </summary>
    public static RegionInfo Afghanistan => Get("AF");
    public static RegionInfo AlandIslands => Get("AX");
    public static RegionInfo Albania => Get("AL");
    public static RegionInfo Algeria => Get("DZ");
    public static RegionInfo AmericanSamoa => Get("AS");
    public static RegionInfo Andorra => Get("AD");
    public static RegionInfo Angola => Get("AO");
    public static RegionInfo Anguilla => Get("AI");
    public static RegionInfo AntiguaAndBarbuda => Get("AG");
    public static RegionInfo Argentina => Get("AR");
    public static RegionInfo Armenia => Get("AM");
    public static RegionInfo Aruba => Get("AW");
    public static RegionInfo Australia => Get("AU");
    public static RegionInfo Austria => Get("AT");
    public static RegionInfo Azerbaijan => Get("AZ");
    public static RegionInfo Bahamas => Get("BS");
    public static RegionInfo Bahrain => Get("BH");
    public static RegionInfo Bangladesh => Get("BD");
    public static RegionInfo Barbados => Get("BB");
    public static RegionInfo Belarus => Get("BY");
    public static RegionInfo Belgium => Get("BE");
    public static RegionInfo Belize => Get("BZ");
    public static RegionInfo Benin => Get("BJ");
    public static RegionInfo Bermuda => Get("BM");
    public static RegionInfo Bhutan => Get("BT");
    public static RegionInfo Bolivia => Get("BO");
    public static RegionInfo BonaireSintEustatiusAndSaba => Get("BQ");
    public static RegionInfo BosniaAndHerzegovina => Get("BA");
    public static RegionInfo Botswana => Get("BW");
    public static RegionInfo Brazil => Get("BR");
    public static RegionInfo BritishIndianOceanTerritory => Get("IO");
    public static RegionInfo BritishVirginIslands => Get("VG");
    public static RegionInfo Brunei => Get("BN");
    public static RegionInfo Bulgaria => Get("BG");
    public static RegionInfo BurkinaFaso => Get("BF");
    public static RegionInfo Burundi => Get("BI");
    public static RegionInfo CaboVerde => Get("CV");
    /// <summary>
    /// The code does not need to start with the letter of the property name. Cambodia maps to "KH"
    /// and Comoros maps to "KM", so when you edit an entry, check the string and not the name.
    /// </summary>
    public static RegionInfo Cambodia => Get("KH");
    public static RegionInfo Canada => Get("CA");
    /// <summary>
    /// This entry uses a three-digit string rather than a two-letter one. It still goes through the
    /// same constructor, so whether "029" resolves depends on the culture data of the runtime in
    /// use. If that data does not know it, the ArgumentException is thrown from this getter.
    /// </summary>
    public static RegionInfo Caribbean => Get("029");
    public static RegionInfo CaymanIslands => Get("KY");
    public static RegionInfo CentralAfricanRepublic => Get("CF");
    public static RegionInfo Chad => Get("TD");
    public static RegionInfo Chile => Get("CL");
    public static RegionInfo China => Get("CN");
    public static RegionInfo ChristmasIsland => Get("CX");
    public static RegionInfo CocosKeelingIslands => Get("CC");
    public static RegionInfo Colombia => Get("CO");
    public static RegionInfo Comoros => Get("KM");
    /// <summary>
    /// Congo and CongoDRC have similar names but different codes, "CG" and "CD". Getting one string
    /// wrong still compiles and can still resolve, but it returns the wrong region without any
    /// error.
    /// </summary>
    public static RegionInfo Congo => Get("CG");
    public static RegionInfo CongoDRC => Get("CD");
    public static RegionInfo CookIslands => Get("CK");
    public static RegionInfo CostaRica => Get("CR");
    public static RegionInfo CoteDivoire => Get("CI");
    public static RegionInfo Croatia => Get("HR");
    public static RegionInfo Cuba => Get("CU");
    public static RegionInfo Curacao => Get("CW");
    public static RegionInfo Cyprus => Get("CY");
    public static RegionInfo Czechia => Get("CZ");
    public static RegionInfo Denmark => Get("DK");
    public static RegionInfo Djibouti => Get("DJ");
    public static RegionInfo Dominica => Get("DM");
    public static RegionInfo DominicanRepublic => Get("DO");
    public static RegionInfo Ecuador => Get("EC");
    public static RegionInfo Egypt => Get("EG");
    public static RegionInfo ElSalvador => Get("SV");
    public static RegionInfo EquatorialGuinea => Get("GQ");
    public static RegionInfo Eritrea => Get("ER");
    public static RegionInfo Estonia => Get("EE");
    public static RegionInfo Eswatini => Get("SZ");
    public static RegionInfo Ethiopia => Get("ET");
    /// <summary>
    /// This is the same numeric-string case as Caribbean. Keeping the code as a string keeps "150"
    /// exactly as written. A numeric type would only be safe here by chance, and it would drop the
    /// leading zeros of codes like "001" further down.
    /// </summary>
    public static RegionInfo Europe => Get("150");
    public static RegionInfo FalklandIslands => Get("FK");
    public static RegionInfo FaroeIslands => Get("FO");
    public static RegionInfo Fiji => Get("FJ");
    public static RegionInfo Finland => Get("FI");
    public static RegionInfo France => Get("FR");
    public static RegionInfo FrenchGuiana => Get("GF");
    public static RegionInfo FrenchPolynesia => Get("PF");
    public static RegionInfo Gabon => Get("GA");
    public static RegionInfo Gambia => Get("GM");
    public static RegionInfo Georgia => Get("GE");
    /// <summary>
    /// Worked trace: reading RegionInfos.Germany calls Get("DE"), which runs new RegionInfo("DE").
    /// The caller receives a fresh object whose Name is "DE". A second read repeats both steps and
    /// gives another object.
    /// </summary>
    public static RegionInfo Germany => Get("DE");
    public static RegionInfo Ghana => Get("GH");
    public static RegionInfo Gibraltar => Get("GI");
    public static RegionInfo Greece => Get("GR");
    public static RegionInfo Greenland => Get("GL");
    public static RegionInfo Grenada => Get("GD");
    public static RegionInfo Guadeloupe => Get("GP");
    public static RegionInfo Guam => Get("GU");
    public static RegionInfo Guatemala => Get("GT");
    public static RegionInfo Guernsey => Get("GG");
    public static RegionInfo Guinea => Get("GN");
    public static RegionInfo GuineaBissau => Get("GW");
    public static RegionInfo Guyana => Get("GY");
    public static RegionInfo Haiti => Get("HT");
    public static RegionInfo Honduras => Get("HN");
    public static RegionInfo HongKongSAR => Get("HK");
    public static RegionInfo Hungary => Get("HU");
    public static RegionInfo Iceland => Get("IS");
    public static RegionInfo India => Get("IN");
    public static RegionInfo Indonesia => Get("ID");
    public static RegionInfo Iran => Get("IR");
    public static RegionInfo Iraq => Get("IQ");
    public static RegionInfo Ireland => Get("IE");
    public static RegionInfo IsleOfMan => Get("IM");
    public static RegionInfo Israel => Get("IL");
    public static RegionInfo Italy => Get("IT");
    public static RegionInfo Jamaica => Get("JM");
    public static RegionInfo Japan => Get("JP");
    public static RegionInfo Jersey => Get("JE");
    public static RegionInfo Jordan => Get("JO");
    public static RegionInfo Kazakhstan => Get("KZ");
    public static RegionInfo Kenya => Get("KE");
    public static RegionInfo Kiribati => Get("KI");
    /// <summary>
    /// Korea maps to "KR" while NorthKorea, further down, maps to "KP". The two names differ only
    /// by a prefix, so choose by the code you need and not by a name that merely looks close.
    /// </summary>
    public static RegionInfo Korea => Get("KR");
    public static RegionInfo Kosovo => Get("XK");
    public static RegionInfo Kuwait => Get("KW");
    public static RegionInfo Kyrgyzstan => Get("KG");
    public static RegionInfo Laos => Get("LA");
    /// <summary>
    /// This is another three-digit numeric code sent through the same path. Whether it resolves
    /// depends on the runtime's culture data, just as for Caribbean and Europe. Two-letter entries
    /// elsewhere in the list are unaffected if this one fails, because each getter is evaluated on
    /// its own when it is read.
    /// </summary>
    public static RegionInfo LatinAmerica => Get("419");
    public static RegionInfo Latvia => Get("LV");
    public static RegionInfo Lebanon => Get("LB");
    public static RegionInfo Lesotho => Get("LS");
    public static RegionInfo Liberia => Get("LR");
    public static RegionInfo Libya => Get("LY");
    public static RegionInfo Liechtenstein => Get("LI");
    public static RegionInfo Lithuania => Get("LT");
    public static RegionInfo Luxembourg => Get("LU");
    public static RegionInfo MacaoSAR => Get("MO");
    public static RegionInfo Madagascar => Get("MG");
    public static RegionInfo Malawi => Get("MW");
    public static RegionInfo Malaysia => Get("MY");
    public static RegionInfo Maldives => Get("MV");
    public static RegionInfo Mali => Get("ML");
    public static RegionInfo Malta => Get("MT");
    public static RegionInfo MarshallIslands => Get("MH");
    public static RegionInfo Martinique => Get("MQ");
    public static RegionInfo Mauritania => Get("MR");
    public static RegionInfo Mauritius => Get("MU");
    public static RegionInfo Mayotte => Get("YT");
    public static RegionInfo Mexico => Get("MX");
    public static RegionInfo Micronesia => Get("FM");
    public static RegionInfo Moldova => Get("MD");
    public static RegionInfo Monaco => Get("MC");
    public static RegionInfo Mongolia => Get("MN");
    public static RegionInfo Montenegro => Get("ME");
    public static RegionInfo Montserrat => Get("MS");
    public static RegionInfo Morocco => Get("MA");
    public static RegionInfo Mozambique => Get("MZ");
    public static RegionInfo Myanmar => Get("MM");
    public static RegionInfo Namibia => Get("NA");
    public static RegionInfo Nauru => Get("NR");
    public static RegionInfo Nepal => Get("NP");
    public static RegionInfo Netherlands => Get("NL");
    public static RegionInfo NewCaledonia => Get("NC");
    public static RegionInfo NewZealand => Get("NZ");
    public static RegionInfo Nicaragua => Get("NI");
    public static RegionInfo Niger => Get("NE");
    public static RegionInfo Nigeria => Get("NG");
    public static RegionInfo Niue => Get("NU");
    public static RegionInfo NorfolkIsland => Get("NF");
    public static RegionInfo NorthernMarianaIslands => Get("MP");
    /// <summary>
    /// NorthKorea sits here in name order, away from Korea, because the list is sorted by property
    /// name and not by code.
    /// </summary>
    public static RegionInfo NorthKorea => Get("KP");
    public static RegionInfo NorthMacedonia => Get("MK");
    public static RegionInfo Norway => Get("NO");
    public static RegionInfo Oman => Get("OM");
    public static RegionInfo Pakistan => Get("PK");
    public static RegionInfo Palau => Get("PW");
    public static RegionInfo PalestinianAuthority => Get("PS");
    public static RegionInfo Panama => Get("PA");
    public static RegionInfo PapuaNewGuinea => Get("PG");
    public static RegionInfo Paraguay => Get("PY");
    public static RegionInfo Peru => Get("PE");
    public static RegionInfo Philippines => Get("PH");
    public static RegionInfo PitcairnIslands => Get("PN");
    public static RegionInfo Poland => Get("PL");
    public static RegionInfo Portugal => Get("PT");
    public static RegionInfo PuertoRico => Get("PR");
    public static RegionInfo Qatar => Get("QA");
    public static RegionInfo Reunion => Get("RE");
    public static RegionInfo Romania => Get("RO");
    public static RegionInfo Russia => Get("RU");
    public static RegionInfo Rwanda => Get("RW");
    public static RegionInfo Samoa => Get("WS");
    public static RegionInfo SanMarino => Get("SM");
    public static RegionInfo SaoTomeAndPrincipe => Get("ST");
    public static RegionInfo SaudiArabia => Get("SA");
    public static RegionInfo Senegal => Get("SN");
    public static RegionInfo Serbia => Get("RS");
    public static RegionInfo Seychelles => Get("SC");
    public static RegionInfo SierraLeone => Get("SL");
    public static RegionInfo Singapore => Get("SG");
    public static RegionInfo SintMaarten => Get("SX");
    public static RegionInfo Slovakia => Get("SK");
    public static RegionInfo Slovenia => Get("SI");
    public static RegionInfo SolomonIslands => Get("SB");
    public static RegionInfo Somalia => Get("SO");
    public static RegionInfo SouthAfrica => Get("ZA");
    public static RegionInfo SouthSudan => Get("SS");
    public static RegionInfo Spain => Get("ES");
    public static RegionInfo SriLanka => Get("LK");
    public static RegionInfo StBarthelemy => Get("BL");
    public static RegionInfo StHelenaAscensionTristanDaCunha => Get("SH");
    public static RegionInfo StKittsAndNevis => Get("KN");
    public static RegionInfo StLucia => Get("LC");
    public static RegionInfo StMartin => Get("MF");
    public static RegionInfo StPierreAndMiquelon => Get("PM");
    public static RegionInfo StVincentAndGrenadines => Get("VC");
    public static RegionInfo Sudan => Get("SD");
    public static RegionInfo Suriname => Get("SR");
    public static RegionInfo SvalbardAndJanMayen => Get("SJ");
    public static RegionInfo Sweden => Get("SE");
    /// <summary>
    /// Switzerland uses "CH", which has nothing in common with the English property name. This is
    /// one reason the string, not the name, is what RegionInfo resolves and what has to be correct.
    /// </summary>
    public static RegionInfo Switzerland => Get("CH");
    public static RegionInfo Syria => Get("SY");
    public static RegionInfo Taiwan => Get("TW");
    public static RegionInfo Tajikistan => Get("TJ");
    public static RegionInfo Tanzania => Get("TZ");
    public static RegionInfo Thailand => Get("TH");
    public static RegionInfo TimorLeste => Get("TL");
    public static RegionInfo Togo => Get("TG");
    public static RegionInfo Tokelau => Get("TK");
    public static RegionInfo Tonga => Get("TO");
    public static RegionInfo TrinidadAndTobago => Get("TT");
    public static RegionInfo Tunisia => Get("TN");
    public static RegionInfo Turkey => Get("TR");
    public static RegionInfo Turkmenistan => Get("TM");
    public static RegionInfo TurksAndCaicosIslands => Get("TC");
    public static RegionInfo Tuvalu => Get("TV");
    public static RegionInfo Uganda => Get("UG");
    public static RegionInfo Ukraine => Get("UA");
    public static RegionInfo UnitedArabEmirates => Get("AE");
    /// <summary>
    /// UnitedKingdom maps to "GB". A lookup keyed by the property name would not find this code, so
    /// anything that matches regions by code should compare against the Name of the returned
    /// RegionInfo.
    /// </summary>
    public static RegionInfo UnitedKingdom => Get("GB");
    /// <summary>
    /// Reading this in a loop builds one RegionInfo per iteration, because the getter holds no
    /// cache. When the same region is needed many times, read it once into a local and reuse that.
    /// </summary>
    public static RegionInfo UnitedStates => Get("US");
    public static RegionInfo UnitedStatesOutlyingIslands => Get("UM");
    public static RegionInfo UnitedStatesVirginIslands => Get("VI");
    public static RegionInfo Uruguay => Get("UY");
    public static RegionInfo Uzbekistan => Get("UZ");
    public static RegionInfo Vanuatu => Get("VU");
    public static RegionInfo VaticanCity => Get("VA");
    public static RegionInfo Venezuela => Get("VE");
    public static RegionInfo Vietnam => Get("VN");
    public static RegionInfo WallisAndFutuna => Get("WF");
    /// <summary>
    /// World, like Caribbean, Europe and LatinAmerica, passes a three-digit string. The string form
    /// keeps the two leading zeros of "001" unchanged on their way to the constructor, and
    /// resolving it depends on the runtime's culture data.
    /// </summary>
    public static RegionInfo World => Get("001");
    public static RegionInfo Yemen => Get("YE");
    public static RegionInfo Zambia => Get("ZM");
    /// <summary>
    /// This is the last entry. A region added after it, or anywhere else, needs only another
    /// one-line getter that calls Get with its code. No registration or other list has to change,
    /// because no member enumerates these properties.
    /// </summary>
    public static RegionInfo Zimbabwe => Get("ZW");
}
