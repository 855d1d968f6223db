namespace Weldevik.Text;

using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// Provides shortcuts to .NET's <see cref="Encoding.GetEncoding(int)"/> using
/// code page numbers provided at <see href="http://msdn.microsoft.com/en-us/library/windows/desktop/dd317756.aspx"/>.
/// </summary>
public class CharacterEncodings
{
    #region STATIC

    /// <summary>
    /// Every property resolves its encoding through this call on each access, so nothing is cached
    /// here and repeated reads ask Encoding.GetEncoding again. On .NET the legacy code pages (the
    /// IBM, DOS, Mac, Windows and ISO ones below) are only available after a
    /// CodePagesEncodingProvider has been registered with Encoding.RegisterProvider, which the
    /// static constructor does. An unsupported code page fails at the point of access rather than
    /// at type load, because each property is an expression body and not a stored field.
    /// </summary>
    static CharacterEncodings() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static Encoding Get(int codePage) => Encoding.GetEncoding(codePage);

    #endregion STATIC

    #region INSTANCE

    /// <summary> IBM037 </summary>
    public static Encoding Ibm037  => Get(37);

    /// <summary> IBM437 </summary>
    public static Encoding Ibm437 => Get(437);

    /// <summary> IBM500 </summary>
    public static Encoding Ibm500 => Get(500);

    /// <summary> Arabic (ASMO 708) </summary>
    public static Encoding Asmo_708 => Get(708);

    /// <summary> DOS </summary>
    public static Encoding Dos_720 => Get(720);

    /// <summary> IBM737 </summary>
    public static Encoding Ibm737 => Get(737);

    /// <summary> IBM775 </summary>
    public static Encoding Ibm775 => Get(775);

    /// <summary> IBM850 </summary>
    public static Encoding Ibm850 => Get(850);

    /// <summary> IBM852 </summary>
    public static Encoding Ibm852 => Get(852);

    /// <summary> IBM855 </summary>
    public static Encoding Ibm855 => Get(855);

    /// <summary> IBM857 </summary>
    public static Encoding Ibm857 => Get(857);

    /// <summary> IBM00858 </summary>
    public static Encoding Ibm00858 => Get(858);

    /// <summary> IBM860 </summary>
    public static Encoding Ibm860 => Get(860);

    /// <summary> IBM861 </summary>
    public static Encoding Ibm861 => Get(861);

    /// <summary> DOS </summary>
    public static Encoding Dos_862 => Get(862);

    /// <summary> IBM863 </summary>
    public static Encoding Ibm863 => Get(863);

    /// <summary> IBM864 </summary>
    public static Encoding Ibm864 => Get(864);

    /// <summary> IBM865 </summary>
    public static Encoding Ibm865 => Get(865);

    /// <summary> Cyrillic (DOS) </summary>
    public static Encoding Cp866 => Get(866);

    /// <summary> IBM869 </summary>
    public static Encoding Ibm869 => Get(869);

    /// <summary> IBM870 </summary>
    public static Encoding Ibm870 => Get(870);

    /// <summary> Thai (Windows) </summary>
    public static Encoding Windows_874 => Get(874);

    /// <summary> Greek, Modern </summary>
    public static Encoding Cp875 => Get(875);

    /// <summary> Japanese (Shift-JIS) </summary>
    public static Encoding Shift_jis => Get(932);

    /// <summary> Chinese Simplified (GB2312) </summary>
    public static Encoding Gb2312 => Get(936);

    /// <summary> Korean </summary>
    public static Encoding Ks_c_5601_1987 => Get(949);

    /// <summary> Chinese Traditional (Big5) </summary>
    public static Encoding Big5 => Get(950);

    /// <summary> IBM1026 </summary>
    public static Encoding Ibm1026 => Get(1026);

    /// <summary> IBM01047 </summary>
    public static Encoding Ibm01047 => Get(1047);

    /// <summary> IBM01140 </summary>
    public static Encoding Ibm01140 => Get(1140);

    /// <summary> IBM01141 </summary>
    public static Encoding Ibm01141 => Get(1141);

    /// <summary> IBM01142 </summary>
    public static Encoding Ibm01142 => Get(1142);

    /// <summary> IBM01143 </summary>
    public static Encoding Ibm01143 => Get(1143);

    /// <summary> IBM01144 </summary>
    public static Encoding Ibm01144 => Get(1144);

    /// <summary> IBM01145 </summary>
    public static Encoding Ibm01145 => Get(1145);

    /// <summary> IBM01146 </summary>
    public static Encoding Ibm01146 => Get(1146);

    /// <summary> IBM01147 </summary>
    public static Encoding Ibm01147 => Get(1147);

    /// <summary> IBM01148 </summary>
    public static Encoding Ibm01148 => Get(1148);

    /// <summary> IBM01149 </summary>
    public static Encoding Ibm01149 => Get(1149);

    /// <summary> Unicode </summary>
    public static Encoding Utf16 => Get(1200);

    /// <summary> Unicode (Big endian) </summary>
    public static Encoding Utf16BigEndian => Get(1201);

    /// <summary> Central Europe (Windows) </summary>
    public static Encoding WindowsLatin => Get(1250);

    /// <summary> Cyrillic (Windows) </summary>
    public static Encoding WindowsCyrillic => Get(1251);

    /// <summary> Western European (Windows) </summary>
    public static Encoding WindowsWestern => Get(1252);

    /// <summary> Greek (Windows) </summary>
    public static Encoding WindowsGreek => Get(1253);

    /// <summary> Turkish (Windows) </summary>
    public static Encoding WindowsTurkish => Get(1254);

    /// <summary> Hebrew (Windows) </summary>
    public static Encoding WindowsHebrew => Get(1255);

    /// <summary> Arabic (Windows) </summary>
    public static Encoding WindowsArabic => Get(1256);

    /// <summary> Baltic (Windows) </summary>
    public static Encoding WindowsBaltic => Get(1257);

    /// <summary> Vietnamese (Windows) </summary>
    public static Encoding WindowsVietnamese => Get(1258);

    /// <summary> Korean (Johab) </summary>
    public static Encoding Johab => Get(1361);

    /// <summary> Western European (Mac) </summary>
    public static Encoding Macintosh => Get(10000);

    /// <summary> Japanese (Mac) </summary>
    public static Encoding X_Mac_Japanese => Get(10001);

    /// <summary> Chinese Traditional (Mac) </summary>
    public static Encoding X_Mac_Chinesetrad => Get(10002);

    /// <summary> Arabic (Mac) </summary>
    public static Encoding X_Mac_Arabic => Get(10004);

    /// <summary> Hebrew (Mac) </summary>
    public static Encoding X_Mac_Hebrew => Get(10005);

    /// <summary> Greek (Mac) </summary>
    public static Encoding X_Mac_Greek => Get(10006);

    /// <summary> Cyrillic (Mac) </summary>
    public static Encoding X_Mac_Cyrillic => Get(10007);

    /// <summary> Romanian (Mac) </summary>
    public static Encoding X_Mac_Romanian => Get(10010);

    /// <summary> Ukrainian (Mac) </summary>
    public static Encoding X_Mac_Ukrainian => Get(10017);

    /// <summary> Thai (Mac) </summary>
    public static Encoding X_Mac_Thai => Get(10021);

    /// <summary> Central European (Mac) </summary>
    public static Encoding X_Mac_Ce => Get(10029);

    /// <summary> Icelandic (Mac) </summary>
    public static Encoding X_Mac_Icelandic => Get(10079);

    /// <summary> Turkish (Mac) </summary>
    public static Encoding X_Mac_Turkish => Get(10081);

    /// <summary> Croatian (Mac) </summary>
    public static Encoding X_Mac_Croatian => Get(10082);

    /// <summary> Unicode (UTF-32) </summary>
    public static Encoding Utf32 => Get(12000);

    /// <summary> Unicode (UTF-32 Big endian) </summary>
    public static Encoding Utf32BigEndian => Get(12001);

    /// <summary> CNS Taiwan </summary>
    public static Encoding X_Chinese_Cns => Get(20000);

    /// <summary> TCA Taiwan </summary>
    public static Encoding X_Cp20001 => Get(20001);

    /// <summary> Eten Taiwan </summary>
    public static Encoding X_Chinese_Eten => Get(20002);

    /// <summary> IBM5550 Taiwan </summary>
    public static Encoding X_Cp20003 => Get(20003);

    /// <summary> TeleText Taiwan </summary>
    public static Encoding X_Cp20004 => Get(20004);

    /// <summary> Wang Taiwan </summary>
    public static Encoding X_Cp20005 => Get(20005);

    /// <summary> IA5 (IRV International Alphabet No. 5, 7-bit) </summary>
    public static Encoding X_Ia5 => Get(20105);

    /// <summary> IA5 German (7-bit) </summary>
    public static Encoding X_Ia5_German => Get(20106);

    /// <summary> IA5 Swedish (7-bit) </summary>
    public static Encoding X_Ia5_Swedish => Get(20107);

    /// <summary> IA5 Norwegian (7-bit) </summary>
    public static Encoding X_Ia5_Norwegian => Get(20108);

    /// <summary> US-ASCII (7-bit) </summary>
    public static Encoding Ascii => Get(20127);

    /// <summary> T.61 </summary>
    public static Encoding X_Cp20261 => Get(20261);

    /// <summary> ISO 6937 Non-Spacing Accent </summary>
    public static Encoding X_Cp20269 => Get(20269);

    /// <summary> IBM273 </summary>
    public static Encoding Ibm273 => Get(20273);

    /// <summary> IBM277 </summary>
    public static Encoding Ibm277 => Get(20277);

    /// <summary> IBM278 </summary>
    public static Encoding Ibm278 => Get(20278);

    /// <summary> IBM280 </summary>
    public static Encoding Ibm280 => Get(20280);

    /// <summary> IBM284 </summary>
    public static Encoding Ibm284 => Get(20284);

    /// <summary> IBM285 </summary>
    public static Encoding Ibm285 => Get(20285);

    /// <summary> IBM290 </summary>
    public static Encoding Ibm290 => Get(20290);

    /// <summary> IBM297 </summary>
    public static Encoding Ibm297 => Get(20297);

    /// <summary> IBM420 </summary>
    public static Encoding Ibm420 => Get(20420);

    /// <summary> IBM423 </summary>
    public static Encoding Ibm423 => Get(20423);

    /// <summary> IBM424 </summary>
    public static Encoding Ibm424 => Get(20424);

    /// <summary> EBCDIC (Korean extended) </summary>
    public static Encoding X_Ebcdic_Koreanextended => Get(20833);

    /// <summary> IBM Thai </summary>
    public static Encoding Ibm_Thai => Get(20838);

    /// <summary> Russian (KOI8-R); Cyrillic (KOI8-R) </summary>
    public static Encoding Koi8_R => Get(20866);

    /// <summary> IBM871 </summary>
    public static Encoding Ibm871 => Get(20871);

    /// <summary> IBM880 </summary>
    public static Encoding Ibm880 => Get(20880);

    /// <summary> IBM905 </summary>
    public static Encoding Ibm905 => Get(20905);

    /// <summary> IBM00924 </summary>
    public static Encoding Ibm00924 => Get(20924);

    /// <summary> Japanese (JIS 0208-1990 and 0212-1990) </summary>
    public static Encoding Euc_Jp => Get(20932);

    /// <summary> Chinese Simplified (GB2312-80) </summary>
    public static Encoding X_Cp20936 => Get(20936);

    /// <summary> Korean Wansung </summary>
    public static Encoding X_Cp20949 => Get(20949);

    /// <summary> IBM1025 </summary>
    public static Encoding Cp1025 => Get(21025);

    /// <summary> Ukrainian (KOI8-U); Cyrillic (KOI8-U) </summary>
    public static Encoding Koi8_U => Get(21866);

    /// <summary> ISO 8859-1 Latin 1; Western European (ISO) </summary>
    public static Encoding Latin1 => Get(28591);

    /// <summary> ISO 8859-2 Central European; Central European (ISO) </summary>
    public static Encoding Latin2 => Get(28592);

    /// <summary> ISO 8859-3 Latin 3 </summary>
    public static Encoding Latin3 => Get(28593);

    /// <summary> ISO 8859-4 Baltic; Baltic (ISO) </summary>
    public static Encoding Latin4 => Get(28594);

    /// <summary> ISO 8859-5 Cyrillic </summary>
    public static Encoding Cyrillic => Get(28595);

    /// <summary> ISO 8859-6 Arabic </summary>
    public static Encoding Arabic => Get(28596);

    /// <summary> ISO 8859-7 Greek </summary>
    public static Encoding Greek => Get(28597);

    /// <summary> ISO 8859-8 Hebrew; Hebrew (ISO-Visual) </summary>
    public static Encoding Hebrew => Get(28598);

    /// <summary> ISO 8859-9 Latin 5 </summary>
    public static Encoding Latin5 => Get(28599);

    /// <summary> ISO 8859-13 Estonian </summary>
    public static Encoding Latin7 => Get(28603);

    /// <summary> ISO 8859-15 Latin 9 </summary>
    public static Encoding Latin9 => Get(28605);

    /// <summary> Europa 3 </summary>
    public static Encoding X_Europa => Get(29001);

    /// <summary> Unicode (UTF-8) </summary>
    public static Encoding Utf8 => Get(65001);

    #endregion INSTANCE
}
