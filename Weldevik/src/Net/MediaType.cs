/*
 * Builds a fixed catalogue of media types and indexes it for reverse lookup. Each entry pairs a
 * category name, a type/subtype template string and one or more bare file extensions. Every public
 * static field is built through the private constructor. That constructor appends the new instance
 * to two static dictionaries, one keyed by template and one keyed by each extension, so the
 * indexes fill up as the field initializers run in declaration order. The two static lookup
 * methods read those dictionaries and return copies of the matching lists, or empty arrays.
 * Equality, hashing and ToString all go through the template string, and equality ignores letter
 * case.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Weldevik;

namespace Weldevik.Net
{
    /// <summary>
    /// The constructor is private, so the instances in the static readonly fields below make up the
    /// whole set. Two instances count as equal when their templates match ignoring case, whatever
    /// their category or extensions.
    /// </summary>
    public class MediaType : IEquatable<MediaType>
    {
        /// <summary>
        /// Maps each template string to every instance registered under it, in construction order.
        /// It cannot be readonly because the instance constructor assigns it, and a static readonly
        /// field may only be assigned in a static initializer or static constructor. It stays null
        /// until the first constructor call creates it.
        /// </summary>
        private static Dictionary<string, List<MediaType>> _mediaTypesByTemplate;
        /// <summary>
        /// Maps a bare extension (no leading dot) to the instances that list it, in construction
        /// order, so a shared extension such as "sub" holds more than one entry. Like the template
        /// index, it is created by the first constructor call and filled only while the static
        /// field initializers run.
        /// </summary>
        private static Dictionary<string, List<MediaType>> _mediaTypesByExtension;
        /// <summary>
        /// Declared first, so its constructor runs first, finds both indexes null and creates them.
        /// It then registers four extension keys, after which GetMediaTypesByFileExtension("u32")
        /// returns a one-element array holding this instance.
        /// </summary>
        public static readonly MediaType Aab = new MediaType("Application", "application/x-authorware-bin", ["aab", "x32", "u32", "vox"]);
        /// <summary>
        /// Its single key is "aac", and its template "audio/x-aac" is the only key under which
        /// GetMediaTypesByTemplate finds it.
        /// </summary>
        public static readonly MediaType Aac = new MediaType("Audio", "audio/x-aac", ["aac"]);
        public static readonly MediaType Aam = new MediaType("Application", "application/x-authorware-map", ["aam"]);
        public static readonly MediaType Aas = new MediaType("Application", "application/x-authorware-seg", ["aas"]);
        public static readonly MediaType Abw = new MediaType("Application", "application/x-abiword", ["abw"]);
        /// <summary>
        /// Its key "ac" is separate from "acc", which Acc owns, because lookups match whole keys
        /// and never prefixes.
        /// </summary>
        public static readonly MediaType Ac = new MediaType("Application", "application/pkix-attr-cert", ["ac"]);
        public static readonly MediaType Acc = new MediaType("Application", "application/vnd.americandynamics.acc", ["acc"]);
        public static readonly MediaType Ace = new MediaType("Application", "application/x-ace-compressed", ["ace"]);
        public static readonly MediaType Acu = new MediaType("Application", "application/vnd.acucobol", ["acu"]);
        public static readonly MediaType Adp = new MediaType("Audio", "audio/adpcm", ["adp"]);
        public static readonly MediaType Aep = new MediaType("Application", "application/vnd.audiograph", ["aep"]);
        /// <summary>
        /// Three keys resolve here, "afp", "listafp" and "list3820". None of them is the "list" key
        /// that Txt owns, because keys must match exactly.
        /// </summary>
        public static readonly MediaType Afp = new MediaType("Application", "application/vnd.ibm.modcap", ["afp", "listafp", "list3820"]);
        public static readonly MediaType Ahead = new MediaType("Application", "application/vnd.ahead.space", ["ahead"]);
        /// <summary>
        /// Three keys point here, so GetMediaTypesByFileExtension(".eps") and
        /// GetMediaTypesByFileExtension(".ps") both return this one instance, whose ToString() is
        /// "application/postscript".
        /// </summary>
        public static readonly MediaType Ai = new MediaType("Application", "application/postscript", ["ai", "eps", "ps"]);
        /// <summary>
        /// Each spelling variant is its own key: "aif", "aiff" and "aifc" all resolve here, while
        /// "AIFF" resolves to nothing because the index is case-sensitive.
        /// </summary>
        public static readonly MediaType Aif = new MediaType("Audio", "audio/x-aiff", ["aif", "aiff", "aifc"]);
        public static readonly MediaType Air = new MediaType("Application", "application/vnd.adobe.air-application-installer-package+zip", ["air"]);
        public static readonly MediaType Ait = new MediaType("Application", "application/vnd.dvb.ait", ["ait"]);
        public static readonly MediaType Ami = new MediaType("Application", "application/vnd.amiga.ami", ["ami"]);
        public static readonly MediaType Apk = new MediaType("Application", "application/vnd.android.package-archive", ["apk"]);
        /// <summary>
        /// TypeName "Text" matches the "text/" prefix of the template only because both are written
        /// that way. The constructor never derives one from the other.
        /// </summary>
        public static readonly MediaType Appcache = new MediaType("Text", "text/cache-manifest", ["appcache"]);
        /// <summary>
        /// The field name and the TypeName both read "Application", but the only key this registers
        /// is the extension "application". TypeName is never indexed, so this class offers no
        /// lookup by category.
        /// </summary>
        public static readonly MediaType Application = new MediaType("Application", "application/x-ms-application", ["application"]);
        public static readonly MediaType Apr = new MediaType("Application", "application/vnd.lotus-approach", ["apr"]);
        public static readonly MediaType Arc = new MediaType("Application", "application/x-freearc", ["arc"]);
        /// <summary>
        /// Both "asc" and "sig" register this instance, and FileExtensions returns them in that
        /// order.
        /// </summary>
        public static readonly MediaType Asc = new MediaType("Application", "application/pgp-signature", ["asc", "sig"]);
        /// <summary>
        /// The category is "Video" and both "asf" and "asx" lead here;
        /// GetMediaTypesByFileExtension(".asx") returns a one-element array.
        /// </summary>
        public static readonly MediaType Asf = new MediaType("Video", "video/x-ms-asf", ["asf", "asx"]);
        public static readonly MediaType Aso = new MediaType("Application", "application/vnd.accpac.simply.aso", ["aso"]);
        /// <summary>
        /// The keys "atc" and "acutc" both resolve to this instance; a lookup for "acu" reaches Acu
        /// instead, since nothing is matched by prefix.
        /// </summary>
        public static readonly MediaType Atc = new MediaType("Application", "application/vnd.acucorp", ["atc", "acutc"]);
        public static readonly MediaType Atom = new MediaType("Application", "application/atom+xml", ["atom"]);
        public static readonly MediaType Atomcat = new MediaType("Application", "application/atomcat+xml", ["atomcat"]);
        public static readonly MediaType Atomsvc = new MediaType("Application", "application/atomsvc+xml", ["atomsvc"]);
        public static readonly MediaType Atx = new MediaType("Application", "application/vnd.antix.game-component", ["atx"]);
        /// <summary>
        /// The second extension "snd" is indexed exactly like the first. Array order only affects
        /// what FileExtensions returns.
        /// </summary>
        public static readonly MediaType Au = new MediaType("Audio", "audio/basic", ["au", "snd"]);
        /// <summary>
        /// The field name is not a key. The extension index holds "3ds", so a lookup for "3ds" or
        /// ".3ds" reaches this instance, and "Autodesk3ds" finds nothing.
        /// </summary>
        public static readonly MediaType Autodesk3ds = new MediaType("Image", "image/x-3ds", ["3ds"]);
        public static readonly MediaType Avi = new MediaType("Video", "video/x-msvideo", ["avi"]);
        public static readonly MediaType Aw = new MediaType("Application", "application/applixware", ["aw"]);
        public static readonly MediaType Azf = new MediaType("Application", "application/vnd.airzip.filesecure.azf", ["azf"]);
        public static readonly MediaType Azs = new MediaType("Application", "application/vnd.airzip.filesecure.azs", ["azs"]);
        public static readonly MediaType Azw = new MediaType("Application", "application/vnd.amazon.ebook", ["azw"]);
        public static readonly MediaType Bcpio = new MediaType("Application", "application/x-bcpio", ["bcpio"]);
        public static readonly MediaType Bdf = new MediaType("Application", "application/x-font-bdf", ["bdf"]);
        public static readonly MediaType Bdm = new MediaType("Application", "application/vnd.syncml.dm+wbxml", ["bdm"]);
        public static readonly MediaType Bed = new MediaType("Application", "application/vnd.realvnc.bed", ["bed"]);
        public static readonly MediaType Bh2 = new MediaType("Application", "application/vnd.fujitsu.oasysprs", ["bh2"]);
        /// <summary>
        /// Twelve extension keys point to this single instance, so FileExtensions.Length is 12.
        /// GetMediaTypesByFileExtension("so") and GetMediaTypesByFileExtension("deploy") each
        /// return a one-element array holding it.
        /// </summary>
        public static readonly MediaType Bin = new MediaType("Application", "application/octet-stream", ["bin", "dms", "lrf", "mar", "so", "dist", "distz", "pkg", "bpk", "dump", "elc", "deploy"]);
        public static readonly MediaType Blb = new MediaType("Application", "application/x-blorb", ["blb", "blorb"]);
        public static readonly MediaType Bmi = new MediaType("Application", "application/vnd.bmi", ["bmi"]);
        public static readonly MediaType Bmp = new MediaType("Image", "image/bmp", ["bmp"]);
        public static readonly MediaType Box = new MediaType("Application", "application/vnd.previewsystems.box", ["box"]);
        public static readonly MediaType Btif = new MediaType("Image", "image/prs.btif", ["btif"]);
        /// <summary>
        /// Its key "bz" is separate from "bz2", which Bz2 registers together with "boz", so a
        /// lookup for ".bz2" never returns this instance.
        /// </summary>
        public static readonly MediaType Bz = new MediaType("Application", "application/x-bzip", ["bz"]);
        public static readonly MediaType Bz2 = new MediaType("Application", "application/x-bzip2", ["bz2", "boz"]);
        /// <summary>
        /// Seven extensions, including "h", "hh" and "dic", are indexed here. A lookup for "C"
        /// returns empty because the stored key is the lowercase "c".
        /// </summary>
        public static readonly MediaType C = new MediaType("Text", "text/x-c", ["c", "cc", "cxx", "cpp", "h", "hh", "dic"]);
        public static readonly MediaType C11amc = new MediaType("Application", "application/vnd.cluetrust.cartomobile-config", ["c11amc"]);
        public static readonly MediaType C11amz = new MediaType("Application", "application/vnd.cluetrust.cartomobile-config-pkg", ["c11amz"]);
        /// <summary>
        /// Five keys, "c4g" through "c4u", lead to this one template; each must be passed in full
        /// to be found.
        /// </summary>
        public static readonly MediaType C4g = new MediaType("Application", "application/vnd.clonk.c4group", ["c4g", "c4d", "c4f", "c4p", "c4u"]);
        public static readonly MediaType Cab = new MediaType("Application", "application/vnd.ms-cab-compressed", ["cab"]);
        public static readonly MediaType Caf = new MediaType("Audio", "audio/x-caf", ["caf"]);
        public static readonly MediaType Car = new MediaType("Application", "application/vnd.curl.car", ["car"]);
        public static readonly MediaType Cat = new MediaType("Application", "application/vnd.ms-pki.seccat", ["cat"]);
        /// <summary>
        /// Five keys, among them "cbz" and "cb7", map to one template. GetMediaTypesByTemplate on
        /// that template therefore returns one instance while five extensions reach it.
        /// </summary>
        public static readonly MediaType Cbr = new MediaType("Application", "application/x-cbr", ["cbr", "cba", "cbt", "cbz", "cb7"]);
        public static readonly MediaType Ccxml = new MediaType("Application", "application/ccxml+xml", ["ccxml"]);
        public static readonly MediaType Cdbcmsg = new MediaType("Application", "application/vnd.contact.cmsg", ["cdbcmsg"]);
        public static readonly MediaType Cdkey = new MediaType("Application", "application/vnd.mediastation.cdkey", ["cdkey"]);
        public static readonly MediaType Cdmia = new MediaType("Application", "application/cdmi-capability", ["cdmia"]);
        public static readonly MediaType Cdmic = new MediaType("Application", "application/cdmi-container", ["cdmic"]);
        public static readonly MediaType Cdmid = new MediaType("Application", "application/cdmi-domain", ["cdmid"]);
        public static readonly MediaType Cdmio = new MediaType("Application", "application/cdmi-object", ["cdmio"]);
        public static readonly MediaType Cdmiq = new MediaType("Application", "application/cdmi-queue", ["cdmiq"]);
        /// <summary>
        /// The category is "Chemical". Nothing in this class checks TypeName against a list of
        /// allowed categories; it is whatever text the constructor call supplies.
        /// </summary>
        public static readonly MediaType Cdx = new MediaType("Chemical", "chemical/x-cdx", ["cdx"]);
        public static readonly MediaType Cdxml = new MediaType("Application", "application/vnd.chemdraw+xml", ["cdxml"]);
        public static readonly MediaType Cdy = new MediaType("Application", "application/vnd.cinderella", ["cdy"]);
        /// <summary>
        /// This holds "cer", while "crt" is registered by Der under a different template. The two
        /// instances are therefore unequal even though both are certificate files.
        /// </summary>
        public static readonly MediaType Cer = new MediaType("Application", "application/pkix-cert", ["cer"]);
        public static readonly MediaType Cfs = new MediaType("Application", "application/x-cfs-compressed", ["cfs"]);
        public static readonly MediaType Cgm = new MediaType("Image", "image/cgm", ["cgm"]);
        public static readonly MediaType Chat = new MediaType("Application", "application/x-chat", ["chat"]);
        public static readonly MediaType Chm = new MediaType("Application", "application/vnd.ms-htmlhelp", ["chm"]);
        public static readonly MediaType Chrt = new MediaType("Application", "application/vnd.kde.kchart", ["chrt"]);
        public static readonly MediaType Cif = new MediaType("Chemical", "chemical/x-cif", ["cif"]);
        public static readonly MediaType Cii = new MediaType("Application", "application/vnd.anser-web-certificate-issue-initiation", ["cii"]);
        public static readonly MediaType Cil = new MediaType("Application", "application/vnd.ms-artgalry", ["cil"]);
        public static readonly MediaType Cla = new MediaType("Application", "application/vnd.claymore", ["cla"]);
        public static readonly MediaType Class = new MediaType("Application", "application/java-vm", ["class"]);
        public static readonly MediaType Clkk = new MediaType("Application", "application/vnd.crick.clicker.keyboard", ["clkk"]);
        public static readonly MediaType Clkp = new MediaType("Application", "application/vnd.crick.clicker.palette", ["clkp"]);
        public static readonly MediaType Clkt = new MediaType("Application", "application/vnd.crick.clicker.template", ["clkt"]);
        public static readonly MediaType Clkw = new MediaType("Application", "application/vnd.crick.clicker.wordbank", ["clkw"]);
        public static readonly MediaType Clkx = new MediaType("Application", "application/vnd.crick.clicker", ["clkx"]);
        public static readonly MediaType Clp = new MediaType("Application", "application/x-msclip", ["clp"]);
        public static readonly MediaType Cmc = new MediaType("Application", "application/vnd.cosmocaller", ["cmc"]);
        public static readonly MediaType Cmdf = new MediaType("Chemical", "chemical/x-cmdf", ["cmdf"]);
        public static readonly MediaType Cml = new MediaType("Chemical", "chemical/x-cml", ["cml"]);
        public static readonly MediaType Cmp = new MediaType("Application", "application/vnd.yellowriver-custom-menu", ["cmp"]);
        public static readonly MediaType Cmx = new MediaType("Image", "image/x-cmx", ["cmx"]);
        public static readonly MediaType Cod = new MediaType("Application", "application/vnd.rim.cod", ["cod"]);
        public static readonly MediaType Cpio = new MediaType("Application", "application/x-cpio", ["cpio"]);
        public static readonly MediaType Cpt = new MediaType("Application", "application/mac-compactpro", ["cpt"]);
        public static readonly MediaType Crd = new MediaType("Application", "application/x-mscardfile", ["crd"]);
        public static readonly MediaType Crl = new MediaType("Application", "application/pkix-crl", ["crl"]);
        public static readonly MediaType Cryptonote = new MediaType("Application", "application/vnd.rig.cryptonote", ["cryptonote"]);
        public static readonly MediaType Csh = new MediaType("Application", "application/x-csh", ["csh"]);
        public static readonly MediaType Csml = new MediaType("Chemical", "chemical/x-csml", ["csml"]);
        public static readonly MediaType Csp = new MediaType("Application", "application/vnd.commonspace", ["csp"]);
        /// <summary>
        /// A lookup for ".css" trims the dot and returns this instance, and Css.ToString() yields
        /// "text/css".
        /// </summary>
        public static readonly MediaType Css = new MediaType("Text", "text/css", ["css"]);
        /// <summary>
        /// Its template "text/csv" differs from Tsv's "text/tab-separated-values", so Csv == Tsv is
        /// false.
        /// </summary>
        public static readonly MediaType Csv = new MediaType("Text", "text/csv", ["csv"]);
        public static readonly MediaType Cu = new MediaType("Application", "application/cu-seeme", ["cu"]);
        public static readonly MediaType Curl = new MediaType("Text", "text/vnd.curl", ["curl"]);
        public static readonly MediaType Cww = new MediaType("Application", "application/prs.cww", ["cww"]);
        /// <summary>
        /// The category is "Model". The "+xml" suffix is simply part of the template string and is
        /// not parsed by any member here.
        /// </summary>
        public static readonly MediaType Dae = new MediaType("Model", "model/vnd.collada+xml", ["dae"]);
        public static readonly MediaType Daf = new MediaType("Application", "application/vnd.mobius.daf", ["daf"]);
        public static readonly MediaType Dart = new MediaType("Application", "application/vnd.dart", ["dart"]);
        public static readonly MediaType Davmount = new MediaType("Application", "application/davmount+xml", ["davmount"]);
        public static readonly MediaType Dbk = new MediaType("Application", "application/docbook+xml", ["dbk"]);
        public static readonly MediaType Dcurl = new MediaType("Text", "text/vnd.curl.dcurl", ["dcurl"]);
        public static readonly MediaType Dd2 = new MediaType("Application", "application/vnd.oma.dd2+xml", ["dd2"]);
        public static readonly MediaType Ddd = new MediaType("Application", "application/vnd.fujixerox.ddd", ["ddd"]);
        /// <summary>
        /// Both "deb" and "udeb" lead here; the longer key is its own entry, not a variant found by
        /// suffix.
        /// </summary>
        public static readonly MediaType Deb = new MediaType("Application", "application/x-debian-package", ["deb", "udeb"]);
        public static readonly MediaType Der = new MediaType("Application", "application/x-x509-ca-cert", ["der", "crt"]);
        public static readonly MediaType Dfac = new MediaType("Application", "application/vnd.dreamfactory", ["dfac"]);
        public static readonly MediaType Dgc = new MediaType("Application", "application/x-dgc-compressed", ["dgc"]);
        /// <summary>
        /// Nine extensions, including "w3d" and "swa", each become their own key pointing to this
        /// instance.
        /// </summary>
        public static readonly MediaType Dir = new MediaType("Application", "application/x-director", ["dir", "dcr", "dxr", "cst", "cct", "cxt", "w3d", "fgd", "swa"]);
        public static readonly MediaType Dis = new MediaType("Application", "application/vnd.mobius.dis", ["dis"]);
        /// <summary>
        /// Both "djvu" and "djv" are keys. No method in this class treats either one as the primary
        /// extension.
        /// </summary>
        public static readonly MediaType Djvu = new MediaType("Image", "image/vnd.djvu", ["djvu", "djv"]);
        public static readonly MediaType Dmg = new MediaType("Application", "application/x-apple-diskimage", ["dmg"]);
        public static readonly MediaType Dna = new MediaType("Application", "application/vnd.dna", ["dna"]);
        /// <summary>
        /// The key "dot" belongs here, while "dotm" and "dotx" belong to Dotm and Dotx. Whole-key
        /// matching keeps them apart.
        /// </summary>
        public static readonly MediaType Doc = new MediaType("Application", "application/msword", ["doc", "dot"]);
        public static readonly MediaType Docm = new MediaType("Application", "application/vnd.ms-word.document.macroenabled.12", ["docm"]);
        /// <summary>
        /// Long templates are handled like short ones: equality compares the entire string, so this
        /// is not equal to Doc even though both have the category "Application".
        /// </summary>
        public static readonly MediaType Docx = new MediaType("Application", "application/vnd.openxmlformats-officedocument.wordprocessingml.document", ["docx"]);
        public static readonly MediaType Dotm = new MediaType("Application", "application/vnd.ms-word.template.macroenabled.12", ["dotm"]);
        public static readonly MediaType Dotx = new MediaType("Application", "application/vnd.openxmlformats-officedocument.wordprocessingml.template", ["dotx"]);
        public static readonly MediaType Dp = new MediaType("Application", "application/vnd.osgi.dp", ["dp"]);
        public static readonly MediaType Dpg = new MediaType("Application", "application/vnd.dpgraph", ["dpg"]);
        public static readonly MediaType Dra = new MediaType("Audio", "audio/vnd.dra", ["dra"]);
        public static readonly MediaType Dsc = new MediaType("Text", "text/prs.lines.tag", ["dsc"]);
        public static readonly MediaType Dssc = new MediaType("Application", "application/dssc+der", ["dssc"]);
        public static readonly MediaType Dtb = new MediaType("Application", "application/x-dtbook+xml", ["dtb"]);
        public static readonly MediaType Dtd = new MediaType("Application", "application/xml-dtd", ["dtd"]);
        public static readonly MediaType Dts = new MediaType("Audio", "audio/vnd.dts", ["dts"]);
        public static readonly MediaType Dtshd = new MediaType("Audio", "audio/vnd.dts.hd", ["dtshd"]);
        public static readonly MediaType Dvb = new MediaType("Video", "video/vnd.dvb.file", ["dvb"]);
        public static readonly MediaType Dvi = new MediaType("Application", "application/x-dvi", ["dvi"]);
        public static readonly MediaType Dwf = new MediaType("Model", "model/vnd.dwf", ["dwf"]);
        public static readonly MediaType Dwg = new MediaType("Image", "image/vnd.dwg", ["dwg"]);
        public static readonly MediaType Dxf = new MediaType("Image", "image/vnd.dxf", ["dxf"]);
        public static readonly MediaType Dxp = new MediaType("Application", "application/vnd.spotfire.dxp", ["dxp"]);
        public static readonly MediaType Ecelp4800 = new MediaType("Audio", "audio/vnd.nuera.ecelp4800", ["ecelp4800"]);
        public static readonly MediaType Ecelp7470 = new MediaType("Audio", "audio/vnd.nuera.ecelp7470", ["ecelp7470"]);
        public static readonly MediaType Ecelp9600 = new MediaType("Audio", "audio/vnd.nuera.ecelp9600", ["ecelp9600"]);
        public static readonly MediaType Ecma = new MediaType("Application", "application/ecmascript", ["ecma"]);
        public static readonly MediaType Edm = new MediaType("Application", "application/vnd.novadigm.edm", ["edm"]);
        public static readonly MediaType Edx = new MediaType("Application", "application/vnd.novadigm.edx", ["edx"]);
        public static readonly MediaType Efif = new MediaType("Application", "application/vnd.picsel", ["efif"]);
        public static readonly MediaType Ei6 = new MediaType("Application", "application/vnd.pg.osasli", ["ei6"]);
        /// <summary>
        /// The category is "Message", and "mime" is a second key that reaches this instance.
        /// </summary>
        public static readonly MediaType Eml = new MediaType("Message", "message/rfc822", ["eml", "mime"]);
        public static readonly MediaType Emma = new MediaType("Application", "application/emma+xml", ["emma"]);
        public static readonly MediaType Eol = new MediaType("Audio", "audio/vnd.digital-winds", ["eol"]);
        public static readonly MediaType Eot = new MediaType("Application", "application/vnd.ms-fontobject", ["eot"]);
        public static readonly MediaType Epub = new MediaType("Application", "application/epub+zip", ["epub"]);
        /// <summary>
        /// The keys "es3" and "et3" both resolve to this single instance.
        /// </summary>
        public static readonly MediaType Es3 = new MediaType("Application", "application/vnd.eszigno3+xml", ["es3", "et3"]);
        public static readonly MediaType Esa = new MediaType("Application", "application/vnd.osgi.subsystem", ["esa"]);
        public static readonly MediaType Esf = new MediaType("Application", "application/vnd.epson.esf", ["esf"]);
        public static readonly MediaType Etx = new MediaType("Text", "text/x-setext", ["etx"]);
        public static readonly MediaType Eva = new MediaType("Application", "application/x-eva", ["eva"]);
        public static readonly MediaType Evy = new MediaType("Application", "application/x-envoy", ["evy"]);
        /// <summary>
        /// Five keys, including "com", "bat" and "msi", map to one template. A caller looking up
        /// ".dll" gets this instance back.
        /// </summary>
        public static readonly MediaType Exe = new MediaType("Application", "application/x-msdownload", ["exe", "dll", "com", "bat", "msi"]);
        public static readonly MediaType Exi = new MediaType("Application", "application/exi", ["exi"]);
        public static readonly MediaType Ext = new MediaType("Application", "application/vnd.novadigm.ext", ["ext"]);
        public static readonly MediaType Ez = new MediaType("Application", "application/andrew-inset", ["ez"]);
        public static readonly MediaType Ez2 = new MediaType("Application", "application/vnd.ezpix-album", ["ez2"]);
        public static readonly MediaType Ez3 = new MediaType("Application", "application/vnd.ezpix-package", ["ez3"]);
        /// <summary>
        /// Keys such as "f77" and "f90" need no special handling, because the lookup only trims
        /// leading dots before matching.
        /// </summary>
        public static readonly MediaType F = new MediaType("Text", "text/x-fortran", ["f", "for", "f77", "f90"]);
        public static readonly MediaType F4v = new MediaType("Video", "video/x-f4v", ["f4v"]);
        public static readonly MediaType Fbs = new MediaType("Image", "image/vnd.fastbidsheet", ["fbs"]);
        public static readonly MediaType Fcdt = new MediaType("Application", "application/vnd.adobe.formscentral.fcdt", ["fcdt"]);
        public static readonly MediaType Fcs = new MediaType("Application", "application/vnd.isac.fcs", ["fcs"]);
        public static readonly MediaType Fdf = new MediaType("Application", "application/vnd.fdf", ["fdf"]);
        /// <summary>
        /// The underscore is part of the key "fe_launch", so a lookup for "fe-launch" returns
        /// empty.
        /// </summary>
        public static readonly MediaType Fe_launch = new MediaType("Application", "application/vnd.denovo.fcselayout-link", ["fe_launch"]);
        public static readonly MediaType Fg5 = new MediaType("Application", "application/vnd.fujitsu.oasysgp", ["fg5"]);
        /// <summary>
        /// There are five keys beginning with "fh". Each must be looked up in full, for example
        /// "fh7", because there is no prefix match.
        /// </summary>
        public static readonly MediaType Fh = new MediaType("Image", "image/x-freehand", ["fh", "fhc", "fh4", "fh5", "fh7"]);
        public static readonly MediaType Fig = new MediaType("Application", "application/x-xfig", ["fig"]);
        public static readonly MediaType Flac = new MediaType("Audio", "audio/x-flac", ["flac"]);
        public static readonly MediaType Fli = new MediaType("Video", "video/x-fli", ["fli"]);
        public static readonly MediaType Flo = new MediaType("Application", "application/vnd.micrografx.flo", ["flo"]);
        public static readonly MediaType Flv = new MediaType("Video", "video/x-flv", ["flv"]);
        public static readonly MediaType Flw = new MediaType("Application", "application/vnd.kde.kivio", ["flw"]);
        public static readonly MediaType Flx = new MediaType("Text", "text/vnd.fmi.flexstor", ["flx"]);
        public static readonly MediaType Fly = new MediaType("Text", "text/vnd.fly", ["fly"]);
        /// <summary>
        /// The keys include the ordinary word "book", so GetMediaTypesByFileExtension("book")
        /// returns this instance.
        /// </summary>
        public static readonly MediaType Fm = new MediaType("Application", "application/vnd.framemaker", ["fm", "frame", "maker", "book"]);
        public static readonly MediaType Fnc = new MediaType("Application", "application/vnd.frogans.fnc", ["fnc"]);
        public static readonly MediaType Fpx = new MediaType("Image", "image/vnd.fpx", ["fpx"]);
        public static readonly MediaType Fsc = new MediaType("Application", "application/vnd.fsc.weblaunch", ["fsc"]);
        public static readonly MediaType Fst = new MediaType("Image", "image/vnd.fst", ["fst"]);
        public static readonly MediaType Ftc = new MediaType("Application", "application/vnd.fluxtime.clip", ["ftc"]);
        public static readonly MediaType Fti = new MediaType("Application", "application/vnd.anser-web-funds-transfer-initiation", ["fti"]);
        public static readonly MediaType Fvt = new MediaType("Video", "video/vnd.fvt", ["fvt"]);
        public static readonly MediaType Fxp = new MediaType("Application", "application/vnd.adobe.fxp", ["fxp", "fxpl"]);
        public static readonly MediaType Fzs = new MediaType("Application", "application/vnd.fuzzysheet", ["fzs"]);
        public static readonly MediaType G2w = new MediaType("Application", "application/vnd.geoplan", ["g2w"]);
        public static readonly MediaType G3 = new MediaType("Image", "image/g3fax", ["g3"]);
        public static readonly MediaType G3w = new MediaType("Application", "application/vnd.geospace", ["g3w"]);
        public static readonly MediaType Gac = new MediaType("Application", "application/vnd.groove-account", ["gac"]);
        public static readonly MediaType Gam = new MediaType("Application", "application/x-tads", ["gam"]);
        public static readonly MediaType Gbr = new MediaType("Application", "application/rpki-ghostbusters", ["gbr"]);
        public static readonly MediaType Gca = new MediaType("Application", "application/x-gca-compressed", ["gca"]);
        public static readonly MediaType Gdl = new MediaType("Model", "model/vnd.gdl", ["gdl"]);
        public static readonly MediaType Geo = new MediaType("Application", "application/vnd.dynageo", ["geo"]);
        public static readonly MediaType Gex = new MediaType("Application", "application/vnd.geometry-explorer", ["gex", "gre"]);
        public static readonly MediaType Ggb = new MediaType("Application", "application/vnd.geogebra.file", ["ggb"]);
        public static readonly MediaType Ggt = new MediaType("Application", "application/vnd.geogebra.tool", ["ggt"]);
        public static readonly MediaType Ghf = new MediaType("Application", "application/vnd.groove-help", ["ghf"]);
        /// <summary>
        /// GetMediaTypesByTemplate("image/gif") returns a one-element array, and comparing its
        /// element with Gif using == gives true.
        /// </summary>
        public static readonly MediaType Gif = new MediaType("Image", "image/gif", ["gif"]);
        public static readonly MediaType Gim = new MediaType("Application", "application/vnd.groove-identity-message", ["gim"]);
        public static readonly MediaType Gml = new MediaType("Application", "application/gml+xml", ["gml"]);
        public static readonly MediaType Gmx = new MediaType("Application", "application/vnd.gmx", ["gmx"]);
        public static readonly MediaType Gnumeric = new MediaType("Application", "application/x-gnumeric", ["gnumeric"]);
        public static readonly MediaType Gph = new MediaType("Application", "application/vnd.flographit", ["gph"]);
        public static readonly MediaType Gpx = new MediaType("Application", "application/gpx+xml", ["gpx"]);
        public static readonly MediaType Gqf = new MediaType("Application", "application/vnd.grafeq", ["gqf", "gqs"]);
        public static readonly MediaType Gram = new MediaType("Application", "application/srgs", ["gram"]);
        public static readonly MediaType Gramps = new MediaType("Application", "application/x-gramps-xml", ["gramps"]);
        public static readonly MediaType Grv = new MediaType("Application", "application/vnd.groove-injector", ["grv"]);
        public static readonly MediaType Grxml = new MediaType("Application", "application/srgs+xml", ["grxml"]);
        public static readonly MediaType Gsf = new MediaType("Application", "application/x-font-ghostscript", ["gsf"]);
        public static readonly MediaType Gtar = new MediaType("Application", "application/x-gtar", ["gtar"]);
        public static readonly MediaType Gtm = new MediaType("Application", "application/vnd.groove-tool-message", ["gtm"]);
        public static readonly MediaType Gtw = new MediaType("Model", "model/vnd.gtw", ["gtw"]);
        public static readonly MediaType Gv = new MediaType("Text", "text/vnd.graphviz", ["gv"]);
        public static readonly MediaType Gxf = new MediaType("Application", "application/gxf", ["gxf"]);
        public static readonly MediaType Gxt = new MediaType("Application", "application/vnd.geonext", ["gxt"]);
        public static readonly MediaType H261 = new MediaType("Video", "video/h261", ["h261"]);
        public static readonly MediaType H263 = new MediaType("Video", "video/h263", ["h263"]);
        public static readonly MediaType H264 = new MediaType("Video", "video/h264", ["h264"]);
        public static readonly MediaType Hal = new MediaType("Application", "application/vnd.hal+xml", ["hal"]);
        public static readonly MediaType Hbci = new MediaType("Application", "application/vnd.hbci", ["hbci"]);
        public static readonly MediaType Hdf = new MediaType("Application", "application/x-hdf", ["hdf"]);
        public static readonly MediaType Hlp = new MediaType("Application", "application/winhlp", ["hlp"]);
        public static readonly MediaType Hpgl = new MediaType("Application", "application/vnd.hp-hpgl", ["hpgl"]);
        public static readonly MediaType Hpid = new MediaType("Application", "application/vnd.hp-hpid", ["hpid"]);
        public static readonly MediaType Hps = new MediaType("Application", "application/vnd.hp-hps", ["hps"]);
        public static readonly MediaType Hqx = new MediaType("Application", "application/mac-binhex40", ["hqx"]);
        public static readonly MediaType Htke = new MediaType("Application", "application/vnd.kenameaapp", ["htke"]);
        /// <summary>
        /// Both "html" and "htm" lead here. This instance is not equal to Xhtml, whose template
        /// "application/xhtml+xml" is a different string.
        /// </summary>
        public static readonly MediaType Html = new MediaType("Text", "text/html", ["html", "htm"]);
        public static readonly MediaType Hvd = new MediaType("Application", "application/vnd.yamaha.hv-dic", ["hvd"]);
        public static readonly MediaType Hvp = new MediaType("Application", "application/vnd.yamaha.hv-voice", ["hvp"]);
        public static readonly MediaType Hvs = new MediaType("Application", "application/vnd.yamaha.hv-script", ["hvs"]);
        public static readonly MediaType I2g = new MediaType("Application", "application/vnd.intergeo", ["i2g"]);
        /// <summary>
        /// The keys "icc" and "icm" both resolve to this instance.
        /// </summary>
        public static readonly MediaType Icc = new MediaType("Application", "application/vnd.iccprofile", ["icc", "icm"]);
        public static readonly MediaType Ico = new MediaType("Image", "image/x-icon", ["ico"]);
        /// <summary>
        /// The key "ifb" resolves here as well as "ics", and both lookups return the same
        /// single-element array content.
        /// </summary>
        public static readonly MediaType Ics = new MediaType("Text", "text/calendar", ["ics", "ifb"]);
        public static readonly MediaType Ief = new MediaType("Image", "image/ief", ["ief"]);
        public static readonly MediaType Ifm = new MediaType("Application", "application/vnd.shana.informed.formdata", ["ifm"]);
        public static readonly MediaType Igl = new MediaType("Application", "application/vnd.igloader", ["igl"]);
        public static readonly MediaType Igm = new MediaType("Application", "application/vnd.insors.igm", ["igm"]);
        /// <summary>
        /// The category is "Model", and both "igs" and "iges" are keys for it.
        /// </summary>
        public static readonly MediaType Igs = new MediaType("Model", "model/iges", ["igs", "iges"]);
        public static readonly MediaType Igx = new MediaType("Application", "application/vnd.micrografx.igx", ["igx"]);
        public static readonly MediaType Iif = new MediaType("Application", "application/vnd.shana.informed.interchange", ["iif"]);
        public static readonly MediaType Imp = new MediaType("Application", "application/vnd.accpac.simply.imp", ["imp"]);
        public static readonly MediaType Ims = new MediaType("Application", "application/vnd.ms-ims", ["ims"]);
        /// <summary>
        /// As with Autodesk3ds, the field name differs from the key: the extension registered is
        /// "3dml".
        /// </summary>
        public static readonly MediaType In3dml = new MediaType("Text", "text/vnd.in3d.3dml", ["3dml"]);
        public static readonly MediaType Ink = new MediaType("Application", "application/inkml+xml", ["ink", "inkml"]);
        public static readonly MediaType Install = new MediaType("Application", "application/x-install-instructions", ["install"]);
        public static readonly MediaType Iota = new MediaType("Application", "application/vnd.astraea-software.iota", ["iota"]);
        public static readonly MediaType Ipfix = new MediaType("Application", "application/ipfix", ["ipfix"]);
        public static readonly MediaType Ipk = new MediaType("Application", "application/vnd.shana.informed.package", ["ipk"]);
        public static readonly MediaType Irm = new MediaType("Application", "application/vnd.ibm.rights-management", ["irm"]);
        public static readonly MediaType Irp = new MediaType("Application", "application/vnd.irepository.package+xml", ["irp"]);
        public static readonly MediaType Iso = new MediaType("Application", "application/x-iso9660-image", ["iso"]);
        public static readonly MediaType Itp = new MediaType("Application", "application/vnd.shana.informed.formtemplate", ["itp"]);
        public static readonly MediaType Ivp = new MediaType("Application", "application/vnd.immervision-ivp", ["ivp"]);
        public static readonly MediaType Ivu = new MediaType("Application", "application/vnd.immervision-ivu", ["ivu"]);
        public static readonly MediaType Jad = new MediaType("Text", "text/vnd.sun.j2me.app-descriptor", ["jad"]);
        public static readonly MediaType Jam = new MediaType("Application", "application/vnd.jam", ["jam"]);
        public static readonly MediaType Jar = new MediaType("Application", "application/java-archive", ["jar"]);
        /// <summary>
        /// Its key "java" is separate from "jar", which Jar owns; a ".java" lookup returns this
        /// "Text" entry and never the archive one.
        /// </summary>
        public static readonly MediaType Java = new MediaType("Text", "text/x-java-source", ["java"]);
        public static readonly MediaType Jisp = new MediaType("Application", "application/vnd.jisp", ["jisp"]);
        public static readonly MediaType Jlt = new MediaType("Application", "application/vnd.hp-jlyt", ["jlt"]);
        public static readonly MediaType Jnlp = new MediaType("Application", "application/x-java-jnlp-file", ["jnlp"]);
        public static readonly MediaType Joda = new MediaType("Application", "application/vnd.joost.joda-archive", ["joda"]);
        /// <summary>
        /// The keys are the lowercase "jpeg", "jpg" and "jpe". A caller passing ".JPG" taken
        /// straight from a file name gets an empty array unless it lowercases the extension first.
        /// </summary>
        public static readonly MediaType Jpeg = new MediaType("Image", "image/jpeg", ["jpeg", "jpg", "jpe"]);
        /// <summary>
        /// Its template "video/jpeg" differs from Jpeg's "image/jpeg", so the two are unequal and
        /// share no extension key.
        /// </summary>
        public static readonly MediaType Jpgv = new MediaType("Video", "video/jpeg", ["jpgv"]);
        public static readonly MediaType Jpm = new MediaType("Video", "video/jpm", ["jpm", "jpgm"]);
        /// <summary>
        /// Both "js" and "mjs" map here under the category "Text".
        /// </summary>
        public static readonly MediaType Js = new MediaType("Text", "text/javascript", ["js", "mjs"]);
        /// <summary>
        /// GetMediaTypesByTemplate("application/json") returns this instance, but
        /// "Application/JSON" returns empty because the index is case-sensitive, even though Equals
        /// would treat those two templates as equal.
        /// </summary>
        public static readonly MediaType Json = new MediaType("Application", "application/json", ["json"]);
        public static readonly MediaType Jsonml = new MediaType("Application", "application/jsonml+json", ["jsonml"]);
        public static readonly MediaType Karbon = new MediaType("Application", "application/vnd.kde.karbon", ["karbon"]);
        public static readonly MediaType Kfo = new MediaType("Application", "application/vnd.kde.kformula", ["kfo"]);
        public static readonly MediaType Kia = new MediaType("Application", "application/vnd.kidspiration", ["kia"]);
        public static readonly MediaType Kml = new MediaType("Application", "application/vnd.google-earth.kml+xml", ["kml"]);
        public static readonly MediaType Kmz = new MediaType("Application", "application/vnd.google-earth.kmz", ["kmz"]);
        public static readonly MediaType Kne = new MediaType("Application", "application/vnd.kinar", ["kne", "knp"]);
        public static readonly MediaType Kon = new MediaType("Application", "application/vnd.kde.kontour", ["kon"]);
        public static readonly MediaType Kpr = new MediaType("Application", "application/vnd.kde.kpresenter", ["kpr", "kpt"]);
        public static readonly MediaType Kpxx = new MediaType("Application", "application/vnd.ds-keypoint", ["kpxx"]);
        public static readonly MediaType Ksp = new MediaType("Application", "application/vnd.kde.kspread", ["ksp"]);
        public static readonly MediaType Ktx = new MediaType("Image", "image/ktx", ["ktx"]);
        public static readonly MediaType Ktz = new MediaType("Application", "application/vnd.kahootz", ["ktz", "ktr"]);
        public static readonly MediaType Kwd = new MediaType("Application", "application/vnd.kde.kword", ["kwd", "kwt"]);
        public static readonly MediaType Lasxml = new MediaType("Application", "application/vnd.las.las+xml", ["lasxml"]);
        public static readonly MediaType Latex = new MediaType("Application", "application/x-latex", ["latex"]);
        public static readonly MediaType Lbd = new MediaType("Application", "application/vnd.llamagraphics.life-balance.desktop", ["lbd"]);
        public static readonly MediaType Lbe = new MediaType("Application", "application/vnd.llamagraphics.life-balance.exchange+xml", ["lbe"]);
        public static readonly MediaType Les = new MediaType("Application", "application/vnd.hhe.lesson-player", ["les"]);
        public static readonly MediaType Link66 = new MediaType("Application", "application/vnd.route66.link66+xml", ["link66"]);
        public static readonly MediaType Lnk = new MediaType("Application", "application/x-ms-shortcut", ["lnk"]);
        public static readonly MediaType Lostxml = new MediaType("Application", "application/lost+xml", ["lostxml"]);
        public static readonly MediaType Lotus123 = new MediaType("Application", "application/vnd.lotus-1-2-3", ["123"]);
        public static readonly MediaType Lrm = new MediaType("Application", "application/vnd.ms-lrm", ["lrm"]);
        public static readonly MediaType Ltf = new MediaType("Application", "application/vnd.frogans.ltf", ["ltf"]);
        public static readonly MediaType Lvp = new MediaType("Audio", "audio/vnd.lucent.voice", ["lvp"]);
        public static readonly MediaType Lwp = new MediaType("Application", "application/vnd.lotus-wordpro", ["lwp"]);
        /// <summary>
        /// Both "lzh" and "lha" reach this one template.
        /// </summary>
        public static readonly MediaType Lzh = new MediaType("Application", "application/x-lzh-compressed", ["lzh", "lha"]);
        /// <summary>
        /// The key "mp21" is matched as a whole, so it never collides with "mp2", which Mpga
        /// registers.
        /// </summary>
        public static readonly MediaType M21 = new MediaType("Application", "application/mp21", ["m21", "mp21"]);
        public static readonly MediaType M3u = new MediaType("Audio", "audio/x-mpegurl", ["m3u"]);
        public static readonly MediaType M3u8 = new MediaType("Application", "application/vnd.apple.mpegurl", ["m3u8"]);
        /// <summary>
        /// Three instances end in "/mp4": this one under "audio/", Mp4 under "video/" and Mp4s
        /// under "application/". Their templates differ in the prefix, so all three are unequal to
        /// each other.
        /// </summary>
        public static readonly MediaType M4a = new MediaType("Audio", "audio/mp4", ["m4a", "mp4a"]);
        public static readonly MediaType M4v = new MediaType("Video", "video/x-m4v", ["m4v"]);
        /// <summary>
        /// Three keys, "ma", "nb" and "mb", all return this instance from
        /// GetMediaTypesByFileExtension.
        /// </summary>
        public static readonly MediaType Ma = new MediaType("Application", "application/mathematica", ["ma", "nb", "mb"]);
        public static readonly MediaType Mads = new MediaType("Application", "application/mads+xml", ["mads"]);
        public static readonly MediaType Mag = new MediaType("Application", "application/vnd.ecowin.chart", ["mag"]);
        public static readonly MediaType Mathml = new MediaType("Application", "application/mathml+xml", ["mathml"]);
        public static readonly MediaType Mbk = new MediaType("Application", "application/vnd.mobius.mbk", ["mbk"]);
        public static readonly MediaType Mbox = new MediaType("Application", "application/mbox", ["mbox"]);
        public static readonly MediaType Mc1 = new MediaType("Application", "application/vnd.medcalcdata", ["mc1"]);
        public static readonly MediaType Mcd = new MediaType("Application", "application/vnd.mcd", ["mcd"]);
        public static readonly MediaType Mcurl = new MediaType("Text", "text/vnd.curl.mcurl", ["mcurl"]);
        public static readonly MediaType Mdb = new MediaType("Application", "application/x-msaccess", ["mdb"]);
        public static readonly MediaType Mdi = new MediaType("Image", "image/vnd.ms-modi", ["mdi"]);
        public static readonly MediaType Meta4 = new MediaType("Application", "application/metalink4+xml", ["meta4"]);
        public static readonly MediaType Metalink = new MediaType("Application", "application/metalink+xml", ["metalink"]);
        public static readonly MediaType Mets = new MediaType("Application", "application/mets+xml", ["mets"]);
        public static readonly MediaType Mfm = new MediaType("Application", "application/vnd.mfmp", ["mfm"]);
        public static readonly MediaType Mft = new MediaType("Application", "application/rpki-manifest", ["mft"]);
        public static readonly MediaType Mgp = new MediaType("Application", "application/vnd.osgeo.mapguide.package", ["mgp"]);
        public static readonly MediaType Mgz = new MediaType("Application", "application/vnd.proteus.magazine", ["mgz"]);
        /// <summary>
        /// Four keys resolve here, among them "kar" and "rmi".
        /// </summary>
        public static readonly MediaType Mid = new MediaType("Audio", "audio/midi", ["mid", "midi", "kar", "rmi"]);
        public static readonly MediaType Mie = new MediaType("Application", "application/x-mie", ["mie"]);
        public static readonly MediaType Mif = new MediaType("Application", "application/vnd.mif", ["mif"]);
        public static readonly MediaType Mj2 = new MediaType("Video", "video/mj2", ["mj2", "mjp2"]);
        /// <summary>
        /// The audio entry owns "mka" and Mkv owns "mkv", so the extension alone decides which of
        /// the two a lookup returns.
        /// </summary>
        public static readonly MediaType Mka = new MediaType("Audio", "audio/x-matroska", ["mka"]);
        /// <summary>
        /// Three keys, "mkv", "mk3d" and "mks", resolve to the video template.
        /// </summary>
        public static readonly MediaType Mkv = new MediaType("Video", "video/x-matroska", ["mkv", "mk3d", "mks"]);
        public static readonly MediaType Mlp = new MediaType("Application", "application/vnd.dolby.mlp", ["mlp"]);
        public static readonly MediaType Mmd = new MediaType("Application", "application/vnd.chipnuts.karaoke-mmd", ["mmd"]);
        public static readonly MediaType Mmf = new MediaType("Application", "application/vnd.smaf", ["mmf"]);
        public static readonly MediaType Mmr = new MediaType("Image", "image/vnd.fujixerox.edmics-mmr", ["mmr"]);
        public static readonly MediaType Mng = new MediaType("Video", "video/x-mng", ["mng"]);
        public static readonly MediaType Mny = new MediaType("Application", "application/x-msmoney", ["mny"]);
        public static readonly MediaType Mods = new MediaType("Application", "application/mods+xml", ["mods"]);
        public static readonly MediaType Movie = new MediaType("Video", "video/x-sgi-movie", ["movie"]);
        /// <summary>
        /// The keys are "mp4", "mp4v" and "mpg4". The audio entry M4a owns "mp4a", so ".mp4a" does
        /// not reach this instance.
        /// </summary>
        public static readonly MediaType Mp4 = new MediaType("Video", "video/mp4", ["mp4", "mp4v", "mpg4"]);
        public static readonly MediaType Mp4s = new MediaType("Application", "application/mp4", ["mp4s"]);
        public static readonly MediaType Mpc = new MediaType("Application", "application/vnd.mophun.certificate", ["mpc"]);
        /// <summary>
        /// Five keys lead here; "m2v" belongs to this instance while "m2a" belongs to Mpga.
        /// </summary>
        public static readonly MediaType Mpeg = new MediaType("Video", "video/mpeg", ["mpeg", "mpg", "mpe", "m1v", "m2v"]);
        /// <summary>
        /// Six keys, "mp3" among them. FileExtensions returns them with "mpga" first, but nothing
        /// in this class treats the first entry as preferred.
        /// </summary>
        public static readonly MediaType Mpga = new MediaType("Audio", "audio/mpeg", ["mpga", "mp2", "mp2a", "mp3", "m2a", "m3a"]);
        public static readonly MediaType Mpkg = new MediaType("Application", "application/vnd.apple.installer+xml", ["mpkg"]);
        public static readonly MediaType Mpm = new MediaType("Application", "application/vnd.blueice.multipass", ["mpm"]);
        public static readonly MediaType Mpn = new MediaType("Application", "application/vnd.mophun.application", ["mpn"]);
        public static readonly MediaType Mpp = new MediaType("Application", "application/vnd.ms-project", ["mpp", "mpt"]);
        public static readonly MediaType Mpy = new MediaType("Application", "application/vnd.ibm.minipay", ["mpy"]);
        public static readonly MediaType Mqy = new MediaType("Application", "application/vnd.mobius.mqy", ["mqy"]);
        public static readonly MediaType Mrc = new MediaType("Application", "application/marc", ["mrc"]);
        public static readonly MediaType Mrcx = new MediaType("Application", "application/marcxml+xml", ["mrcx"]);
        public static readonly MediaType Mscml = new MediaType("Application", "application/mediaservercontrol+xml", ["mscml"]);
        public static readonly MediaType Mseed = new MediaType("Application", "application/vnd.fdsn.mseed", ["mseed"]);
        public static readonly MediaType Mseq = new MediaType("Application", "application/vnd.mseq", ["mseq"]);
        public static readonly MediaType Msf = new MediaType("Application", "application/vnd.epson.msf", ["msf"]);
        /// <summary>
        /// The keys "msh", "mesh" and "silo" all resolve to this "Model" entry.
        /// </summary>
        public static readonly MediaType Msh = new MediaType("Model", "model/mesh", ["msh", "mesh", "silo"]);
        public static readonly MediaType Msl = new MediaType("Application", "application/vnd.mobius.msl", ["msl"]);
        public static readonly MediaType Msty = new MediaType("Application", "application/vnd.muvee.style", ["msty"]);
        public static readonly MediaType Mts = new MediaType("Model", "model/vnd.mts", ["mts"]);
        public static readonly MediaType Mus = new MediaType("Application", "application/vnd.musician", ["mus"]);
        public static readonly MediaType Musicxml = new MediaType("Application", "application/vnd.recordare.musicxml+xml", ["musicxml"]);
        public static readonly MediaType Mvb = new MediaType("Application", "application/x-msmediaview", ["mvb", "m13", "m14"]);
        public static readonly MediaType Mwf = new MediaType("Application", "application/vnd.mfer", ["mwf"]);
        public static readonly MediaType Mxf = new MediaType("Application", "application/mxf", ["mxf"]);
        public static readonly MediaType Mxl = new MediaType("Application", "application/vnd.recordare.musicxml", ["mxl"]);
        /// <summary>
        /// Four keys, "mxml", "xhvml", "xvml" and "xvm", map to one template.
        /// </summary>
        public static readonly MediaType Mxml = new MediaType("Application", "application/xv+xml", ["mxml", "xhvml", "xvml", "xvm"]);
        public static readonly MediaType Mxs = new MediaType("Application", "application/vnd.triscape.mxs", ["mxs"]);
        public static readonly MediaType Mxu = new MediaType("Video", "video/vnd.mpegurl", ["mxu", "m4u"]);
        /// <summary>
        /// The key keeps its hyphen, "n-gage"; the underscore exists only in the field name.
        /// </summary>
        public static readonly MediaType N_Gage = new MediaType("Application", "application/vnd.nokia.n-gage.symbian.install", ["n-gage"]);
        public static readonly MediaType N3 = new MediaType("Text", "text/n3", ["n3"]);
        public static readonly MediaType Nbp = new MediaType("Application", "application/vnd.wolfram.player", ["nbp"]);
        /// <summary>
        /// The key "cdf" belongs here alongside "nc", so a ".cdf" lookup returns this instance.
        /// </summary>
        public static readonly MediaType Nc = new MediaType("Application", "application/x-netcdf", ["nc", "cdf"]);
        public static readonly MediaType Ncx = new MediaType("Application", "application/x-dtbncx+xml", ["ncx"]);
        public static readonly MediaType Nfo = new MediaType("Text", "text/x-nfo", ["nfo"]);
        public static readonly MediaType Ngdat = new MediaType("Application", "application/vnd.nokia.n-gage.data", ["ngdat"]);
        public static readonly MediaType Nlu = new MediaType("Application", "application/vnd.neurolanguage.nlu", ["nlu"]);
        public static readonly MediaType Nml = new MediaType("Application", "application/vnd.enliven", ["nml"]);
        public static readonly MediaType Nnd = new MediaType("Application", "application/vnd.noblenet-directory", ["nnd"]);
        public static readonly MediaType Nns = new MediaType("Application", "application/vnd.noblenet-sealer", ["nns"]);
        public static readonly MediaType Nnw = new MediaType("Application", "application/vnd.noblenet-web", ["nnw"]);
        public static readonly MediaType Npx = new MediaType("Image", "image/vnd.net-fpx", ["npx"]);
        public static readonly MediaType Nsc = new MediaType("Application", "application/x-conference", ["nsc"]);
        public static readonly MediaType Nsf = new MediaType("Application", "application/vnd.lotus-notes", ["nsf"]);
        public static readonly MediaType Ntf = new MediaType("Application", "application/vnd.nitf", ["ntf", "nitf"]);
        public static readonly MediaType Nzb = new MediaType("Application", "application/x-nzb", ["nzb"]);
        public static readonly MediaType Oa2 = new MediaType("Application", "application/vnd.fujitsu.oasys2", ["oa2"]);
        public static readonly MediaType Oa3 = new MediaType("Application", "application/vnd.fujitsu.oasys3", ["oa3"]);
        public static readonly MediaType Oas = new MediaType("Application", "application/vnd.fujitsu.oasys", ["oas"]);
        public static readonly MediaType Obd = new MediaType("Application", "application/x-msbinder", ["obd"]);
        public static readonly MediaType Obj = new MediaType("Application", "application/x-tgif", ["obj"]);
        public static readonly MediaType Oda = new MediaType("Application", "application/oda", ["oda"]);
        public static readonly MediaType Odb = new MediaType("Application", "application/vnd.oasis.opendocument.database", ["odb"]);
        public static readonly MediaType Odc = new MediaType("Application", "application/vnd.oasis.opendocument.chart", ["odc"]);
        public static readonly MediaType Odf = new MediaType("Application", "application/vnd.oasis.opendocument.formula", ["odf"]);
        public static readonly MediaType Odft = new MediaType("Application", "application/vnd.oasis.opendocument.formula-template", ["odft"]);
        public static readonly MediaType Odg = new MediaType("Application", "application/vnd.oasis.opendocument.graphics", ["odg"]);
        public static readonly MediaType Odi = new MediaType("Application", "application/vnd.oasis.opendocument.image", ["odi"]);
        public static readonly MediaType Odm = new MediaType("Application", "application/vnd.oasis.opendocument.text-master", ["odm"]);
        public static readonly MediaType Odp = new MediaType("Application", "application/vnd.oasis.opendocument.presentation", ["odp"]);
        public static readonly MediaType Ods = new MediaType("Application", "application/vnd.oasis.opendocument.spreadsheet", ["ods"]);
        public static readonly MediaType Odt = new MediaType("Application", "application/vnd.oasis.opendocument.text", ["odt"]);
        /// <summary>
        /// Four keys, including "ogg" and "opus", resolve to the audio template. Ogv and Ogx own
        /// "ogv" and "ogx" under different templates.
        /// </summary>
        public static readonly MediaType Oga = new MediaType("Audio", "audio/ogg", ["oga", "ogg", "spx", "opus"]);
        public static readonly MediaType Ogv = new MediaType("Video", "video/ogg", ["ogv"]);
        public static readonly MediaType Ogx = new MediaType("Application", "application/ogg", ["ogx"]);
        public static readonly MediaType Omdoc = new MediaType("Application", "application/omdoc+xml", ["omdoc"]);
        /// <summary>
        /// Four keys, including "onetoc2", lead to this instance; each variant has to be listed
        /// because there is no pattern matching.
        /// </summary>
        public static readonly MediaType Onetoc = new MediaType("Application", "application/onenote", ["onetoc", "onetoc2", "onetmp", "onepkg"]);
        public static readonly MediaType Opf = new MediaType("Application", "application/oebps-package+xml", ["opf"]);
        public static readonly MediaType Opml = new MediaType("Text", "text/x-opml", ["opml"]);
        public static readonly MediaType Org = new MediaType("Application", "application/vnd.lotus-organizer", ["org"]);
        public static readonly MediaType Osf = new MediaType("Application", "application/vnd.yamaha.openscoreformat", ["osf"]);
        public static readonly MediaType Osfpvg = new MediaType("Application", "application/vnd.yamaha.openscoreformat.osfpvg+xml", ["osfpvg"]);
        public static readonly MediaType Otc = new MediaType("Application", "application/vnd.oasis.opendocument.chart-template", ["otc"]);
        /// <summary>
        /// The category is "Font", the same as for Ttc, Ttf, Woff and Woff2.
        /// </summary>
        public static readonly MediaType Otf = new MediaType("Font", "font/otf", ["otf"]);
        public static readonly MediaType Otg = new MediaType("Application", "application/vnd.oasis.opendocument.graphics-template", ["otg"]);
        public static readonly MediaType Oth = new MediaType("Application", "application/vnd.oasis.opendocument.text-web", ["oth"]);
        public static readonly MediaType Oti = new MediaType("Application", "application/vnd.oasis.opendocument.image-template", ["oti"]);
        public static readonly MediaType Otp = new MediaType("Application", "application/vnd.oasis.opendocument.presentation-template", ["otp"]);
        public static readonly MediaType Ots = new MediaType("Application", "application/vnd.oasis.opendocument.spreadsheet-template", ["ots"]);
        public static readonly MediaType Ott = new MediaType("Application", "application/vnd.oasis.opendocument.text-template", ["ott"]);
        public static readonly MediaType Oxps = new MediaType("Application", "application/oxps", ["oxps"]);
        public static readonly MediaType Oxt = new MediaType("Application", "application/vnd.openofficeorg.extension", ["oxt"]);
        /// <summary>
        /// The single-letter key "p" and the key "pas" both reach this instance.
        /// </summary>
        public static readonly MediaType P = new MediaType("Text", "text/x-pascal", ["p", "pas"]);
        public static readonly MediaType P10 = new MediaType("Application", "application/pkcs10", ["p10"]);
        /// <summary>
        /// Both "p12" and "pfx" resolve here.
        /// </summary>
        public static readonly MediaType P12 = new MediaType("Application", "application/x-pkcs12", ["p12", "pfx"]);
        public static readonly MediaType P7b = new MediaType("Application", "application/x-pkcs7-certificates", ["p7b", "spc"]);
        public static readonly MediaType P7m = new MediaType("Application", "application/pkcs7-mime", ["p7m", "p7c"]);
        public static readonly MediaType P7r = new MediaType("Application", "application/x-pkcs7-certreqresp", ["p7r"]);
        public static readonly MediaType P7s = new MediaType("Application", "application/pkcs7-signature", ["p7s"]);
        public static readonly MediaType P8 = new MediaType("Application", "application/pkcs8", ["p8"]);
        public static readonly MediaType Paw = new MediaType("Application", "application/vnd.pawaafile", ["paw"]);
        public static readonly MediaType Pbd = new MediaType("Application", "application/vnd.powerbuilder6", ["pbd"]);
        public static readonly MediaType Pbm = new MediaType("Image", "image/x-portable-bitmap", ["pbm"]);
        /// <summary>
        /// Its key "dmp" is separate from "dump", which Bin owns, so each returns a different
        /// instance.
        /// </summary>
        public static readonly MediaType Pcap = new MediaType("Application", "application/vnd.tcpdump.pcap", ["pcap", "cap", "dmp"]);
        public static readonly MediaType Pcf = new MediaType("Application", "application/x-font-pcf", ["pcf"]);
        public static readonly MediaType Pcl = new MediaType("Application", "application/vnd.hp-pcl", ["pcl"]);
        public static readonly MediaType Pclxl = new MediaType("Application", "application/vnd.hp-pclxl", ["pclxl"]);
        public static readonly MediaType Pcurl = new MediaType("Application", "application/vnd.curl.pcurl", ["pcurl"]);
        public static readonly MediaType Pcx = new MediaType("Image", "image/x-pcx", ["pcx"]);
        public static readonly MediaType Pdb = new MediaType("Application", "application/vnd.palm", ["pdb", "pqa", "oprc"]);
        /// <summary>
        /// GetMediaTypesByFileExtension(".pdf") trims the dot and returns this instance, whose
        /// ToString() is "application/pdf".
        /// </summary>
        public static readonly MediaType Pdf = new MediaType("Application", "application/pdf", ["pdf"]);
        /// <summary>
        /// Four keys, "pfa", "pfb", "pfm" and "afm", all reach this template.
        /// </summary>
        public static readonly MediaType Pfa = new MediaType("Application", "application/x-font-type1", ["pfa", "pfb", "pfm", "afm"]);
        public static readonly MediaType Pfr = new MediaType("Application", "application/font-tdpfr", ["pfr"]);
        public static readonly MediaType Pgm = new MediaType("Image", "image/x-portable-graymap", ["pgm"]);
        public static readonly MediaType Pgn = new MediaType("Application", "application/x-chess-pgn", ["pgn"]);
        public static readonly MediaType Pgp = new MediaType("Application", "application/pgp-encrypted", ["pgp"]);
        public static readonly MediaType Pic = new MediaType("Image", "image/x-pict", ["pic", "pct"]);
        public static readonly MediaType Pki = new MediaType("Application", "application/pkixcmp", ["pki"]);
        public static readonly MediaType Pkipath = new MediaType("Application", "application/pkix-pkipath", ["pkipath"]);
        public static readonly MediaType Plb = new MediaType("Application", "application/vnd.3gpp.pic-bw-large", ["plb"]);
        public static readonly MediaType Plc = new MediaType("Application", "application/vnd.mobius.plc", ["plc"]);
        public static readonly MediaType Plf = new MediaType("Application", "application/vnd.pocketlearn", ["plf"]);
        public static readonly MediaType Pls = new MediaType("Application", "application/pls+xml", ["pls"]);
        public static readonly MediaType Pml = new MediaType("Application", "application/vnd.ctc-posml", ["pml"]);
        /// <summary>
        /// Worked equality: GetMediaTypesByTemplate("image/png")[0] is this very instance, so ==
        /// and Equals both give true and the hash codes match.
        /// </summary>
        public static readonly MediaType Png = new MediaType("Image", "image/png", ["png"]);
        public static readonly MediaType Pnm = new MediaType("Image", "image/x-portable-anymap", ["pnm"]);
        public static readonly MediaType Portpkg = new MediaType("Application", "application/vnd.macports.portpkg", ["portpkg"]);
        public static readonly MediaType Potm = new MediaType("Application", "application/vnd.ms-powerpoint.template.macroenabled.12", ["potm"]);
        public static readonly MediaType Potx = new MediaType("Application", "application/vnd.openxmlformats-officedocument.presentationml.template", ["potx"]);
        public static readonly MediaType Ppam = new MediaType("Application", "application/vnd.ms-powerpoint.addin.macroenabled.12", ["ppam"]);
        public static readonly MediaType Ppd = new MediaType("Application", "application/vnd.cups-ppd", ["ppd"]);
        public static readonly MediaType Ppm = new MediaType("Image", "image/x-portable-pixmap", ["ppm"]);
        public static readonly MediaType Ppsm = new MediaType("Application", "application/vnd.ms-powerpoint.slideshow.macroenabled.12", ["ppsm"]);
        public static readonly MediaType Ppsx = new MediaType("Application", "application/vnd.openxmlformats-officedocument.presentationml.slideshow", ["ppsx"]);
        /// <summary>
        /// Three keys, "ppt", "pps" and "pot", resolve to one template.
        /// </summary>
        public static readonly MediaType Ppt = new MediaType("Application", "application/vnd.ms-powerpoint", ["ppt", "pps", "pot"]);
        public static readonly MediaType Pptm = new MediaType("Application", "application/vnd.ms-powerpoint.presentation.macroenabled.12", ["pptm"]);
        public static readonly MediaType Pptx = new MediaType("Application", "application/vnd.openxmlformats-officedocument.presentationml.presentation", ["pptx"]);
        /// <summary>
        /// Both "prc" and "mobi" lead here.
        /// </summary>
        public static readonly MediaType Prc = new MediaType("Application", "application/x-mobipocket-ebook", ["prc", "mobi"]);
        public static readonly MediaType Pre = new MediaType("Application", "application/vnd.lotus-freelance", ["pre"]);
        public static readonly MediaType Prf = new MediaType("Application", "application/pics-rules", ["prf"]);
        public static readonly MediaType Psb = new MediaType("Application", "application/vnd.3gpp.pic-bw-small", ["psb"]);
        public static readonly MediaType Psd = new MediaType("Image", "image/vnd.adobe.photoshop", ["psd"]);
        public static readonly MediaType Psf = new MediaType("Application", "application/x-font-linux-psf", ["psf"]);
        public static readonly MediaType Pskcxml = new MediaType("Application", "application/pskc+xml", ["pskcxml"]);
        public static readonly MediaType Ptid = new MediaType("Application", "application/vnd.pvi.ptid1", ["ptid"]);
        public static readonly MediaType Pub = new MediaType("Application", "application/x-mspublisher", ["pub"]);
        public static readonly MediaType Pvb = new MediaType("Application", "application/vnd.3gpp.pic-bw-var", ["pvb"]);
        public static readonly MediaType Pwn = new MediaType("Application", "application/vnd.3m.post-it-notes", ["pwn"]);
        public static readonly MediaType Pya = new MediaType("Audio", "audio/vnd.ms-playready.media.pya", ["pya"]);
        public static readonly MediaType Pyv = new MediaType("Video", "video/vnd.ms-playready.media.pyv", ["pyv"]);
        public static readonly MediaType Qam = new MediaType("Application", "application/vnd.epson.quickanime", ["qam"]);
        public static readonly MediaType Qbo = new MediaType("Application", "application/vnd.intu.qbo", ["qbo"]);
        public static readonly MediaType Qfx = new MediaType("Application", "application/vnd.intu.qfx", ["qfx"]);
        public static readonly MediaType Qps = new MediaType("Application", "application/vnd.publishare-delta-tree", ["qps"]);
        /// <summary>
        /// Both "qt" and "mov" are keys, so looking up ".mov" returns this instance.
        /// </summary>
        public static readonly MediaType Qt = new MediaType("Video", "video/quicktime", ["qt", "mov"]);
        /// <summary>
        /// Six keys resolve to this single template, so FileExtensions.Length is 6.
        /// </summary>
        public static readonly MediaType Qxd = new MediaType("Application", "application/vnd.quark.quarkxpress", ["qxd", "qxt", "qwd", "qwt", "qxl", "qxb"]);
        /// <summary>
        /// Both "ram" and "ra" resolve here.
        /// </summary>
        public static readonly MediaType Ram = new MediaType("Audio", "audio/x-pn-realaudio", ["ram", "ra"]);
        public static readonly MediaType Rar = new MediaType("Application", "application/x-rar-compressed", ["rar"]);
        public static readonly MediaType Ras = new MediaType("Image", "image/x-cmu-raster", ["ras"]);
        public static readonly MediaType Rcprofile = new MediaType("Application", "application/vnd.ipunplugged.rcprofile", ["rcprofile"]);
        public static readonly MediaType Rdf = new MediaType("Application", "application/rdf+xml", ["rdf"]);
        public static readonly MediaType Rdz = new MediaType("Application", "application/vnd.data-vision.rdz", ["rdz"]);
        public static readonly MediaType Rep = new MediaType("Application", "application/vnd.businessobjects", ["rep"]);
        public static readonly MediaType Res = new MediaType("Application", "application/x-dtbresource+xml", ["res"]);
        public static readonly MediaType Rgb = new MediaType("Image", "image/x-rgb", ["rgb"]);
        public static readonly MediaType Rif = new MediaType("Application", "application/reginfo+xml", ["rif"]);
        public static readonly MediaType Rip = new MediaType("Audio", "audio/vnd.rip", ["rip"]);
        public static readonly MediaType Ris = new MediaType("Application", "application/x-research-info-systems", ["ris"]);
        public static readonly MediaType Rl = new MediaType("Application", "application/resource-lists+xml", ["rl"]);
        public static readonly MediaType Rlc = new MediaType("Image", "image/vnd.fujixerox.edmics-rlc", ["rlc"]);
        public static readonly MediaType Rld = new MediaType("Application", "application/resource-lists-diff+xml", ["rld"]);
        public static readonly MediaType Rm = new MediaType("Application", "application/vnd.rn-realmedia", ["rm"]);
        public static readonly MediaType Rmp = new MediaType("Audio", "audio/x-pn-realaudio-plugin", ["rmp"]);
        public static readonly MediaType Rms = new MediaType("Application", "application/vnd.jcp.javame.midlet-rms", ["rms"]);
        public static readonly MediaType Rmvb = new MediaType("Application", "application/vnd.rn-realmedia-vbr", ["rmvb"]);
        public static readonly MediaType Rnc = new MediaType("Application", "application/relax-ng-compact-syntax", ["rnc"]);
        public static readonly MediaType Roa = new MediaType("Application", "application/rpki-roa", ["roa"]);
        public static readonly MediaType Rp9 = new MediaType("Application", "application/vnd.cloanto.rp9", ["rp9"]);
        public static readonly MediaType Rpss = new MediaType("Application", "application/vnd.nokia.radio-presets", ["rpss"]);
        public static readonly MediaType Rpst = new MediaType("Application", "application/vnd.nokia.radio-preset", ["rpst"]);
        public static readonly MediaType Rq = new MediaType("Application", "application/sparql-query", ["rq"]);
        public static readonly MediaType Rs = new MediaType("Application", "application/rls-services+xml", ["rs"]);
        public static readonly MediaType Rsd = new MediaType("Application", "application/rsd+xml", ["rsd"]);
        public static readonly MediaType Rss = new MediaType("Application", "application/rss+xml", ["rss"]);
        public static readonly MediaType Rtf = new MediaType("Application", "application/rtf", ["rtf"]);
        public static readonly MediaType Rtx = new MediaType("Text", "text/richtext", ["rtx"]);
        /// <summary>
        /// The single-letter key "s" and the key "asm" both reach this instance.
        /// </summary>
        public static readonly MediaType S = new MediaType("Text", "text/x-asm", ["s", "asm"]);
        public static readonly MediaType S3m = new MediaType("Audio", "audio/s3m", ["s3m"]);
        public static readonly MediaType Saf = new MediaType("Application", "application/vnd.yamaha.smaf-audio", ["saf"]);
        public static readonly MediaType Sbml = new MediaType("Application", "application/sbml+xml", ["sbml"]);
        public static readonly MediaType Sc = new MediaType("Application", "application/vnd.ibm.secure-container", ["sc"]);
        public static readonly MediaType Scd = new MediaType("Application", "application/x-msschedule", ["scd"]);
        public static readonly MediaType Scm = new MediaType("Application", "application/vnd.lotus-screencam", ["scm"]);
        public static readonly MediaType Scq = new MediaType("Application", "application/scvp-cv-request", ["scq"]);
        public static readonly MediaType Scs = new MediaType("Application", "application/scvp-cv-response", ["scs"]);
        public static readonly MediaType Scurl = new MediaType("Text", "text/vnd.curl.scurl", ["scurl"]);
        public static readonly MediaType Sda = new MediaType("Application", "application/vnd.stardivision.draw", ["sda"]);
        public static readonly MediaType Sdc = new MediaType("Application", "application/vnd.stardivision.calc", ["sdc"]);
        public static readonly MediaType Sdd = new MediaType("Application", "application/vnd.stardivision.impress", ["sdd"]);
        public static readonly MediaType Sdkm = new MediaType("Application", "application/vnd.solent.sdkm+xml", ["sdkm", "sdkd"]);
        public static readonly MediaType Sdp = new MediaType("Application", "application/sdp", ["sdp"]);
        public static readonly MediaType Sdw = new MediaType("Application", "application/vnd.stardivision.writer", ["sdw", "vor"]);
        public static readonly MediaType See = new MediaType("Application", "application/vnd.seemail", ["see"]);
        public static readonly MediaType Seed = new MediaType("Application", "application/vnd.fdsn.seed", ["seed", "dataless"]);
        public static readonly MediaType Sema = new MediaType("Application", "application/vnd.sema", ["sema"]);
        public static readonly MediaType Semd = new MediaType("Application", "application/vnd.semd", ["semd"]);
        public static readonly MediaType Semf = new MediaType("Application", "application/vnd.semf", ["semf"]);
        public static readonly MediaType Ser = new MediaType("Application", "application/java-serialized-object", ["ser"]);
        public static readonly MediaType Setpay = new MediaType("Application", "application/set-payment-initiation", ["setpay"]);
        public static readonly MediaType Setreg = new MediaType("Application", "application/set-registration-initiation", ["setreg"]);
        /// <summary>
        /// The key "7z" starts with a digit, which is fine because only leading dots are trimmed
        /// before lookup.
        /// </summary>
        public static readonly MediaType SevenZip = new MediaType("Application", "application/x-7z-compressed", ["7z"]);
        /// <summary>
        /// The key keeps its hyphen, "sfd-hdstx".
        /// </summary>
        public static readonly MediaType Sfd_Hdstx = new MediaType("Application", "application/vnd.hydrostatix.sof-data", ["sfd-hdstx"]);
        public static readonly MediaType Sfs = new MediaType("Application", "application/vnd.spotfire.sfs", ["sfs"]);
        public static readonly MediaType Sfv = new MediaType("Text", "text/x-sfv", ["sfv"]);
        public static readonly MediaType Sgi = new MediaType("Image", "image/sgi", ["sgi"]);
        public static readonly MediaType Sgl = new MediaType("Application", "application/vnd.stardivision.writer-global", ["sgl"]);
        /// <summary>
        /// Both "sgml" and "sgm" resolve to "text/sgml".
        /// </summary>
        public static readonly MediaType Sgml = new MediaType("Text", "text/sgml", ["sgml", "sgm"]);
        public static readonly MediaType Sh = new MediaType("Application", "application/x-sh", ["sh"]);
        public static readonly MediaType Shar = new MediaType("Application", "application/x-shar", ["shar"]);
        public static readonly MediaType Shf = new MediaType("Application", "application/shf+xml", ["shf"]);
        public static readonly MediaType Sid = new MediaType("Image", "image/x-mrsid-image", ["sid"]);
        public static readonly MediaType Sil = new MediaType("Audio", "audio/silk", ["sil"]);
        public static readonly MediaType Sis = new MediaType("Application", "application/vnd.symbian.install", ["sis", "sisx"]);
        public static readonly MediaType Sit = new MediaType("Application", "application/x-stuffit", ["sit"]);
        public static readonly MediaType Sitx = new MediaType("Application", "application/x-stuffitx", ["sitx"]);
        /// <summary>
        /// Four keys, from "skp" to "skm", point here.
        /// </summary>
        public static readonly MediaType Skp = new MediaType("Application", "application/vnd.koan", ["skp", "skd", "skt", "skm"]);
        public static readonly MediaType Sldm = new MediaType("Application", "application/vnd.ms-powerpoint.slide.macroenabled.12", ["sldm"]);
        public static readonly MediaType Sldx = new MediaType("Application", "application/vnd.openxmlformats-officedocument.presentationml.slide", ["sldx"]);
        public static readonly MediaType Slt = new MediaType("Application", "application/vnd.epson.salt", ["slt"]);
        public static readonly MediaType Sm = new MediaType("Application", "application/vnd.stepmania.stepchart", ["sm"]);
        public static readonly MediaType Smf = new MediaType("Application", "application/vnd.stardivision.math", ["smf"]);
        /// <summary>
        /// Both "smi" and "smil" return this instance.
        /// </summary>
        public static readonly MediaType Smi = new MediaType("Application", "application/smil+xml", ["smi", "smil"]);
        public static readonly MediaType Smv = new MediaType("Video", "video/x-smv", ["smv"]);
        public static readonly MediaType Smzip = new MediaType("Application", "application/vnd.stepmania.package", ["smzip"]);
        public static readonly MediaType Snf = new MediaType("Application", "application/x-font-snf", ["snf"]);
        public static readonly MediaType Spf = new MediaType("Application", "application/vnd.yamaha.smaf-phrase", ["spf"]);
        public static readonly MediaType Spl = new MediaType("Application", "application/x-futuresplash", ["spl"]);
        public static readonly MediaType Spot = new MediaType("Text", "text/vnd.in3d.spot", ["spot"]);
        public static readonly MediaType Spp = new MediaType("Application", "application/scvp-vp-response", ["spp"]);
        public static readonly MediaType Spq = new MediaType("Application", "application/scvp-vp-request", ["spq"]);
        public static readonly MediaType Sql = new MediaType("Application", "application/x-sql", ["sql"]);
        public static readonly MediaType Src = new MediaType("Application", "application/x-wais-source", ["src"]);
        public static readonly MediaType Srt = new MediaType("Application", "application/x-subrip", ["srt"]);
        public static readonly MediaType Sru = new MediaType("Application", "application/sru+xml", ["sru"]);
        public static readonly MediaType Srx = new MediaType("Application", "application/sparql-results+xml", ["srx"]);
        public static readonly MediaType Ssdl = new MediaType("Application", "application/ssdl+xml", ["ssdl"]);
        public static readonly MediaType Sse = new MediaType("Application", "application/vnd.kodak-descriptor", ["sse"]);
        public static readonly MediaType Ssf = new MediaType("Application", "application/vnd.epson.ssf", ["ssf"]);
        public static readonly MediaType Ssml = new MediaType("Application", "application/ssml+xml", ["ssml"]);
        public static readonly MediaType St = new MediaType("Application", "application/vnd.sailingtracker.track", ["st"]);
        public static readonly MediaType Stc = new MediaType("Application", "application/vnd.sun.xml.calc.template", ["stc"]);
        public static readonly MediaType Std = new MediaType("Application", "application/vnd.sun.xml.draw.template", ["std"]);
        public static readonly MediaType Stf = new MediaType("Application", "application/vnd.wt.stf", ["stf"]);
        public static readonly MediaType Sti = new MediaType("Application", "application/vnd.sun.xml.impress.template", ["sti"]);
        public static readonly MediaType Stk = new MediaType("Application", "application/hyperstudio", ["stk"]);
        public static readonly MediaType Stl = new MediaType("Application", "application/vnd.ms-pki.stl", ["stl"]);
        public static readonly MediaType Str = new MediaType("Application", "application/vnd.pg.format", ["str"]);
        public static readonly MediaType Stw = new MediaType("Application", "application/vnd.sun.xml.writer.template", ["stw"]);
        /// <summary>
        /// This shares the key "sub" with SubText. It is declared first, so its constructor runs
        /// first and it is element 0 of the array returned for "sub".
        /// </summary>
        public static readonly MediaType SubImage = new MediaType("Image", "image/vnd.dvb.subtitle", ["sub"]);
        /// <summary>
        /// This is the second instance under "sub", so that lookup returns two elements. The caller
        /// has to choose between them, for example by TypeName or by template.
        /// </summary>
        public static readonly MediaType SubText = new MediaType("Text", "text/vnd.dvb.subtitle", ["sub"]);
        /// <summary>
        /// Both "sus" and "susp" lead here.
        /// </summary>
        public static readonly MediaType Sus = new MediaType("Application", "application/vnd.sus-calendar", ["sus", "susp"]);
        public static readonly MediaType Sv4cpio = new MediaType("Application", "application/x-sv4cpio", ["sv4cpio"]);
        public static readonly MediaType Sv4crc = new MediaType("Application", "application/x-sv4crc", ["sv4crc"]);
        public static readonly MediaType Svc = new MediaType("Application", "application/vnd.dvb.service", ["svc"]);
        public static readonly MediaType Svd = new MediaType("Application", "application/vnd.svd", ["svd"]);
        /// <summary>
        /// Both "svg" and "svgz" resolve to "image/svg+xml"; the compressed variant has no separate
        /// template.
        /// </summary>
        public static readonly MediaType Svg = new MediaType("Image", "image/svg+xml", ["svg", "svgz"]);
        public static readonly MediaType Swf = new MediaType("Application", "application/x-shockwave-flash", ["swf"]);
        public static readonly MediaType Swi = new MediaType("Application", "application/vnd.aristanetworks.swi", ["swi"]);
        public static readonly MediaType Sxc = new MediaType("Application", "application/vnd.sun.xml.calc", ["sxc"]);
        public static readonly MediaType Sxd = new MediaType("Application", "application/vnd.sun.xml.draw", ["sxd"]);
        public static readonly MediaType Sxg = new MediaType("Application", "application/vnd.sun.xml.writer.global", ["sxg"]);
        public static readonly MediaType Sxi = new MediaType("Application", "application/vnd.sun.xml.impress", ["sxi"]);
        public static readonly MediaType Sxm = new MediaType("Application", "application/vnd.sun.xml.math", ["sxm"]);
        public static readonly MediaType Sxw = new MediaType("Application", "application/vnd.sun.xml.writer", ["sxw"]);
        /// <summary>
        /// Six keys, including the short "t", "me" and "ms". Each is a whole key, so "msh" still
        /// reaches Msh and not this instance.
        /// </summary>
        public static readonly MediaType T = new MediaType("Text", "text/troff", ["t", "tr", "roff", "man", "me", "ms"]);
        public static readonly MediaType T3 = new MediaType("Application", "application/x-t3vm-image", ["t3"]);
        public static readonly MediaType Taglet = new MediaType("Application", "application/vnd.mynfc", ["taglet"]);
        public static readonly MediaType Tao = new MediaType("Application", "application/vnd.tao.intent-module-archive", ["tao"]);
        /// <summary>
        /// The key "tar" is distinct from "gtar", which Gtar owns, and from "ustar", which Ustar
        /// owns.
        /// </summary>
        public static readonly MediaType Tar = new MediaType("Application", "application/x-tar", ["tar"]);
        public static readonly MediaType Tcap = new MediaType("Application", "application/vnd.3gpp2.tcap", ["tcap"]);
        public static readonly MediaType Tcl = new MediaType("Application", "application/x-tcl", ["tcl"]);
        public static readonly MediaType Teacher = new MediaType("Application", "application/vnd.smart.teacher", ["teacher"]);
        public static readonly MediaType Tei = new MediaType("Application", "application/tei+xml", ["tei", "teicorpus"]);
        public static readonly MediaType Tex = new MediaType("Application", "application/x-tex", ["tex"]);
        /// <summary>
        /// Both "texinfo" and "texi" resolve here.
        /// </summary>
        public static readonly MediaType Texinfo = new MediaType("Application", "application/x-texinfo", ["texinfo", "texi"]);
        public static readonly MediaType Tfi = new MediaType("Application", "application/thraud+xml", ["tfi"]);
        public static readonly MediaType Tfm = new MediaType("Application", "application/x-tex-tfm", ["tfm"]);
        public static readonly MediaType Tga = new MediaType("Image", "image/x-tga", ["tga"]);
        public static readonly MediaType Thmx = new MediaType("Application", "application/vnd.ms-officetheme", ["thmx"]);
        /// <summary>
        /// The field name spells the number out, while the key is "3g2".
        /// </summary>
        public static readonly MediaType ThreeG2 = new MediaType("Video", "video/3gpp2", ["3g2"]);
        /// <summary>
        /// Like ThreeG2, the field name is not indexed; only "3gp" finds this instance.
        /// </summary>
        public static readonly MediaType ThreeGp = new MediaType("Video", "video/3gpp", ["3gp"]);
        /// <summary>
        /// Both "tiff" and "tif" return this instance from GetMediaTypesByFileExtension.
        /// </summary>
        public static readonly MediaType Tiff = new MediaType("Image", "image/tiff", ["tiff", "tif"]);
        public static readonly MediaType Tmo = new MediaType("Application", "application/vnd.tmobile-livetv", ["tmo"]);
        public static readonly MediaType Torrent = new MediaType("Application", "application/x-bittorrent", ["torrent"]);
        public static readonly MediaType Tpl = new MediaType("Application", "application/vnd.groove-tool-template", ["tpl"]);
        public static readonly MediaType Tpt = new MediaType("Application", "application/vnd.trid.tpt", ["tpt"]);
        public static readonly MediaType Tra = new MediaType("Application", "application/vnd.trueapp", ["tra"]);
        public static readonly MediaType Trm = new MediaType("Application", "application/x-msterminal", ["trm"]);
        public static readonly MediaType Tsd = new MediaType("Application", "application/timestamped-data", ["tsd"]);
        public static readonly MediaType Tsv = new MediaType("Text", "text/tab-separated-values", ["tsv"]);
        public static readonly MediaType Ttc = new MediaType("Font", "font/collection", ["ttc"]);
        public static readonly MediaType Ttf = new MediaType("Font", "font/ttf", ["ttf"]);
        public static readonly MediaType Ttl = new MediaType("Text", "text/turtle", ["ttl"]);
        public static readonly MediaType Twd = new MediaType("Application", "application/vnd.simtech-mindmapper", ["twd", "twds"]);
        public static readonly MediaType Txd = new MediaType("Application", "application/vnd.genomatix.tuxedo", ["txd"]);
        public static readonly MediaType Txf = new MediaType("Application", "application/vnd.mobius.txf", ["txf"]);
        /// <summary>
        /// Seven keys, among them "in", "log" and "conf". A full name such as "notes.txt" does not
        /// reach this instance, because only leading dots are removed.
        /// </summary>
        public static readonly MediaType Txt = new MediaType("Text", "text/plain", ["txt", "text", "conf", "def", "list", "log", "in"]);
        public static readonly MediaType Ufd = new MediaType("Application", "application/vnd.ufdl", ["ufd", "ufdl"]);
        public static readonly MediaType Ulx = new MediaType("Application", "application/x-glulx", ["ulx"]);
        public static readonly MediaType Umj = new MediaType("Application", "application/vnd.umajin", ["umj"]);
        public static readonly MediaType Unityweb = new MediaType("Application", "application/vnd.unity", ["unityweb"]);
        public static readonly MediaType Uoml = new MediaType("Application", "application/vnd.uoml+xml", ["uoml"]);
        /// <summary>
        /// Three keys, "uri", "uris" and "urls", resolve to "text/uri-list".
        /// </summary>
        public static readonly MediaType Uri = new MediaType("Text", "text/uri-list", ["uri", "uris", "urls"]);
        public static readonly MediaType Ustar = new MediaType("Application", "application/x-ustar", ["ustar"]);
        public static readonly MediaType Utz = new MediaType("Application", "application/vnd.uiq.theme", ["utz"]);
        public static readonly MediaType Uu = new MediaType("Text", "text/x-uuencode", ["uu"]);
        public static readonly MediaType Uva = new MediaType("Audio", "audio/vnd.dece.audio", ["uva", "uvva"]);
        /// <summary>
        /// Four keys, doubled with a "uvv" prefix, map to this one template.
        /// </summary>
        public static readonly MediaType Uvf = new MediaType("Application", "application/vnd.dece.data", ["uvf", "uvvf", "uvd", "uvvd"]);
        public static readonly MediaType Uvh = new MediaType("Video", "video/vnd.dece.hd", ["uvh", "uvvh"]);
        /// <summary>
        /// Four keys, "uvi", "uvvi", "uvg" and "uvvg", resolve here.
        /// </summary>
        public static readonly MediaType Uvi = new MediaType("Image", "image/vnd.dece.graphic", ["uvi", "uvvi", "uvg", "uvvg"]);
        public static readonly MediaType Uvm = new MediaType("Video", "video/vnd.dece.mobile", ["uvm", "uvvm"]);
        public static readonly MediaType Uvp = new MediaType("Video", "video/vnd.dece.pd", ["uvp", "uvvp"]);
        public static readonly MediaType Uvs = new MediaType("Video", "video/vnd.dece.sd", ["uvs", "uvvs"]);
        public static readonly MediaType Uvt = new MediaType("Application", "application/vnd.dece.ttml+xml", ["uvt", "uvvt"]);
        public static readonly MediaType Uvu = new MediaType("Video", "video/vnd.uvvu.mp4", ["uvu", "uvvu"]);
        public static readonly MediaType Uvv = new MediaType("Video", "video/vnd.dece.video", ["uvv", "uvvv"]);
        public static readonly MediaType Uvx = new MediaType("Application", "application/vnd.dece.unspecified", ["uvx", "uvvx"]);
        public static readonly MediaType Uvz = new MediaType("Application", "application/vnd.dece.zip", ["uvz", "uvvz"]);
        /// <summary>
        /// Its template "text/vcard" differs from Vcf's "text/x-vcard", so Vcard == Vcf is false
        /// even though both have the category "Text".
        /// </summary>
        public static readonly MediaType Vcard = new MediaType("Text", "text/vcard", ["vcard"]);
        public static readonly MediaType Vcd = new MediaType("Application", "application/x-cdlink", ["vcd"]);
        /// <summary>
        /// Only "vcf" reaches this instance; "vcard" is a separate key owned by Vcard.
        /// </summary>
        public static readonly MediaType Vcf = new MediaType("Text", "text/x-vcard", ["vcf"]);
        public static readonly MediaType Vcg = new MediaType("Application", "application/vnd.groove-vcard", ["vcg"]);
        public static readonly MediaType Vcs = new MediaType("Text", "text/x-vcalendar", ["vcs"]);
        public static readonly MediaType Vcx = new MediaType("Application", "application/vnd.vcx", ["vcx"]);
        public static readonly MediaType Vis = new MediaType("Application", "application/vnd.visionary", ["vis"]);
        public static readonly MediaType Viv = new MediaType("Video", "video/vnd.vivo", ["viv"]);
        public static readonly MediaType Vob = new MediaType("Video", "video/x-ms-vob", ["vob"]);
        /// <summary>
        /// Four keys, "vsd", "vst", "vss" and "vsw", resolve here.
        /// </summary>
        public static readonly MediaType Vsd = new MediaType("Application", "application/vnd.visio", ["vsd", "vst", "vss", "vsw"]);
        public static readonly MediaType Vsf = new MediaType("Application", "application/vnd.vsf", ["vsf"]);
        public static readonly MediaType Vtu = new MediaType("Model", "model/vnd.vtu", ["vtu"]);
        public static readonly MediaType Vxml = new MediaType("Application", "application/voicexml+xml", ["vxml"]);
        public static readonly MediaType Wad = new MediaType("Application", "application/x-doom", ["wad"]);
        public static readonly MediaType Wav = new MediaType("Audio", "audio/x-wav", ["wav"]);
        public static readonly MediaType Wax = new MediaType("Audio", "audio/x-ms-wax", ["wax"]);
        public static readonly MediaType Wbmp = new MediaType("Image", "image/vnd.wap.wbmp", ["wbmp"]);
        public static readonly MediaType Wbs = new MediaType("Application", "application/vnd.criticaltools.wbs+xml", ["wbs"]);
        public static readonly MediaType Wbxml = new MediaType("Application", "application/vnd.wap.wbxml", ["wbxml"]);
        public static readonly MediaType Wdp = new MediaType("Image", "image/vnd.ms-photo", ["wdp"]);
        /// <summary>
        /// The key "weba" reaches the audio template and Webm's "webm" reaches the video one, so
        /// the two instances are unequal.
        /// </summary>
        public static readonly MediaType Weba = new MediaType("Audio", "audio/webm", ["weba"]);
        public static readonly MediaType Webm = new MediaType("Video", "video/webm", ["webm"]);
        /// <summary>
        /// GetMediaTypesByFileExtension(".webp") returns this instance alone.
        /// </summary>
        public static readonly MediaType Webp = new MediaType("Image", "image/webp", ["webp"]);
        public static readonly MediaType Wg = new MediaType("Application", "application/vnd.pmi.widget", ["wg"]);
        public static readonly MediaType Wgt = new MediaType("Application", "application/widget", ["wgt"]);
        public static readonly MediaType Wm = new MediaType("Video", "video/x-ms-wm", ["wm"]);
        public static readonly MediaType Wma = new MediaType("Audio", "audio/x-ms-wma", ["wma"]);
        public static readonly MediaType Wmd = new MediaType("Application", "application/x-ms-wmd", ["wmd"]);
        /// <summary>
        /// Four keys are registered here, and "wmz" is also claimed by Wmz. Because this instance
        /// is constructed first, a lookup for "wmz" returns it first and Wmz second.
        /// </summary>
        public static readonly MediaType Wmf = new MediaType("Application", "application/x-msmetafile", ["wmf", "wmz", "emf", "emz"]);
        public static readonly MediaType Wml = new MediaType("Text", "text/vnd.wap.wml", ["wml"]);
        public static readonly MediaType Wmlc = new MediaType("Application", "application/vnd.wap.wmlc", ["wmlc"]);
        public static readonly MediaType Wmls = new MediaType("Text", "text/vnd.wap.wmlscript", ["wmls"]);
        public static readonly MediaType Wmlsc = new MediaType("Application", "application/vnd.wap.wmlscriptc", ["wmlsc"]);
        public static readonly MediaType Wmv = new MediaType("Video", "video/x-ms-wmv", ["wmv"]);
        public static readonly MediaType Wmx = new MediaType("Video", "video/x-ms-wmx", ["wmx"]);
        /// <summary>
        /// This is the second holder of "wmz". Its own template is the only key under which
        /// GetMediaTypesByTemplate finds it alone.
        /// </summary>
        public static readonly MediaType Wmz = new MediaType("Application", "application/x-ms-wmz", ["wmz"]);
        /// <summary>
        /// The keys "woff" and "woff2" are distinct; whole-key lookups rule out any overlap between
        /// them.
        /// </summary>
        public static readonly MediaType Woff = new MediaType("Font", "font/woff", ["woff"]);
        public static readonly MediaType Woff2 = new MediaType("Font", "font/woff2", ["woff2"]);
        public static readonly MediaType Wpd = new MediaType("Application", "application/vnd.wordperfect", ["wpd"]);
        public static readonly MediaType Wpl = new MediaType("Application", "application/vnd.ms-wpl", ["wpl"]);
        /// <summary>
        /// Four keys, "wps", "wks", "wcm" and "wdb", resolve to one template.
        /// </summary>
        public static readonly MediaType Wps = new MediaType("Application", "application/vnd.ms-works", ["wps", "wks", "wcm", "wdb"]);
        public static readonly MediaType Wqd = new MediaType("Application", "application/vnd.wqd", ["wqd"]);
        public static readonly MediaType Wri = new MediaType("Application", "application/x-mswrite", ["wri"]);
        /// <summary>
        /// Both "wrl" and "vrml" lead here under the category "Model".
        /// </summary>
        public static readonly MediaType Wrl = new MediaType("Model", "model/vrml", ["wrl", "vrml"]);
        public static readonly MediaType Wsdl = new MediaType("Application", "application/wsdl+xml", ["wsdl"]);
        public static readonly MediaType Wspolicy = new MediaType("Application", "application/wspolicy+xml", ["wspolicy"]);
        public static readonly MediaType Wtb = new MediaType("Application", "application/vnd.webturbo", ["wtb"]);
        public static readonly MediaType Wvx = new MediaType("Video", "video/x-ms-wvx", ["wvx"]);
        /// <summary>
        /// Both "x3d" and "x3dz" resolve here, while X3db and X3dv own the binary and text variants
        /// under separate templates.
        /// </summary>
        public static readonly MediaType X3d = new MediaType("Model", "model/x3d+xml", ["x3d", "x3dz"]);
        public static readonly MediaType X3db = new MediaType("Model", "model/x3d+binary", ["x3db", "x3dbz"]);
        public static readonly MediaType X3dv = new MediaType("Model", "model/x3d+vrml", ["x3dv", "x3dvz"]);
        public static readonly MediaType Xaml = new MediaType("Application", "application/xaml+xml", ["xaml"]);
        public static readonly MediaType Xap = new MediaType("Application", "application/x-silverlight-app", ["xap"]);
        public static readonly MediaType Xar = new MediaType("Application", "application/vnd.xara", ["xar"]);
        public static readonly MediaType Xbap = new MediaType("Application", "application/x-ms-xbap", ["xbap"]);
        public static readonly MediaType Xbd = new MediaType("Application", "application/vnd.fujixerox.docuworks.binder", ["xbd"]);
        public static readonly MediaType Xbm = new MediaType("Image", "image/x-xbitmap", ["xbm"]);
        public static readonly MediaType Xdf = new MediaType("Application", "application/xcap-diff+xml", ["xdf"]);
        public static readonly MediaType Xdm = new MediaType("Application", "application/vnd.syncml.dm+xml", ["xdm"]);
        public static readonly MediaType Xdp = new MediaType("Application", "application/vnd.adobe.xdp+xml", ["xdp"]);
        public static readonly MediaType Xdssc = new MediaType("Application", "application/dssc+xml", ["xdssc"]);
        public static readonly MediaType Xdw = new MediaType("Application", "application/vnd.fujixerox.docuworks", ["xdw"]);
        public static readonly MediaType Xenc = new MediaType("Application", "application/xenc+xml", ["xenc"]);
        public static readonly MediaType Xer = new MediaType("Application", "application/patch-ops-error+xml", ["xer"]);
        public static readonly MediaType Xfdf = new MediaType("Application", "application/vnd.adobe.xfdf", ["xfdf"]);
        public static readonly MediaType Xfdl = new MediaType("Application", "application/vnd.xfdl", ["xfdl"]);
        public static readonly MediaType Xhtml = new MediaType("Application", "application/xhtml+xml", ["xhtml", "xht"]);
        public static readonly MediaType Xif = new MediaType("Image", "image/vnd.xiff", ["xif"]);
        public static readonly MediaType Xlam = new MediaType("Application", "application/vnd.ms-excel.addin.macroenabled.12", ["xlam"]);
        public static readonly MediaType Xlf = new MediaType("Application", "application/x-xliff+xml", ["xlf"]);
        /// <summary>
        /// Six keys resolve here; "xla" belongs here, while "xlam" belongs to Xlam.
        /// </summary>
        public static readonly MediaType Xls = new MediaType("Application", "application/vnd.ms-excel", ["xls", "xlm", "xla", "xlc", "xlt", "xlw"]);
        public static readonly MediaType Xlsb = new MediaType("Application", "application/vnd.ms-excel.sheet.binary.macroenabled.12", ["xlsb"]);
        public static readonly MediaType Xlsm = new MediaType("Application", "application/vnd.ms-excel.sheet.macroenabled.12", ["xlsm"]);
        public static readonly MediaType Xlsx = new MediaType("Application", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", ["xlsx"]);
        public static readonly MediaType Xltm = new MediaType("Application", "application/vnd.ms-excel.template.macroenabled.12", ["xltm"]);
        public static readonly MediaType Xltx = new MediaType("Application", "application/vnd.openxmlformats-officedocument.spreadsheetml.template", ["xltx"]);
        public static readonly MediaType Xm = new MediaType("Audio", "audio/xm", ["xm"]);
        /// <summary>
        /// Both "xml" and "xsl" lead here. "xslt" is a separate key owned by Xslt, so ".xsl" and
        /// ".xslt" return different instances.
        /// </summary>
        public static readonly MediaType Xml = new MediaType("Application", "application/xml", ["xml", "xsl"]);
        public static readonly MediaType Xo = new MediaType("Application", "application/vnd.olpc-sugar", ["xo"]);
        public static readonly MediaType Xop = new MediaType("Application", "application/xop+xml", ["xop"]);
        public static readonly MediaType Xpi = new MediaType("Application", "application/x-xpinstall", ["xpi"]);
        public static readonly MediaType Xpl = new MediaType("Application", "application/xproc+xml", ["xpl"]);
        public static readonly MediaType Xpm = new MediaType("Image", "image/x-xpixmap", ["xpm"]);
        public static readonly MediaType Xpr = new MediaType("Application", "application/vnd.is-xpr", ["xpr"]);
        public static readonly MediaType Xps = new MediaType("Application", "application/vnd.ms-xpsdocument", ["xps"]);
        /// <summary>
        /// Both "xpw" and "xpx" resolve here.
        /// </summary>
        public static readonly MediaType Xpw = new MediaType("Application", "application/vnd.intercon.formnet", ["xpw", "xpx"]);
        public static readonly MediaType Xslt = new MediaType("Application", "application/xslt+xml", ["xslt"]);
        public static readonly MediaType Xsm = new MediaType("Application", "application/vnd.syncml+xml", ["xsm"]);
        public static readonly MediaType Xspf = new MediaType("Application", "application/xspf+xml", ["xspf"]);
        public static readonly MediaType Xul = new MediaType("Application", "application/vnd.mozilla.xul+xml", ["xul"]);
        public static readonly MediaType Xwd = new MediaType("Image", "image/x-xwindowdump", ["xwd"]);
        public static readonly MediaType Xyz = new MediaType("Chemical", "chemical/x-xyz", ["xyz"]);
        public static readonly MediaType Xz = new MediaType("Application", "application/x-xz", ["xz"]);
        public static readonly MediaType Yang = new MediaType("Application", "application/yang", ["yang"]);
        public static readonly MediaType Yin = new MediaType("Application", "application/yin+xml", ["yin"]);
        /// <summary>
        /// Eight keys, "z1" to "z8", point to one instance. Field names are never indexed, so "Z1"
        /// (capitalised) finds nothing.
        /// </summary>
        public static readonly MediaType Z1 = new MediaType("Application", "application/x-zmachine", ["z1", "z2", "z3", "z4", "z5", "z6", "z7", "z8"]);
        public static readonly MediaType Zaz = new MediaType("Application", "application/vnd.zzazz.deck+xml", ["zaz"]);
        /// <summary>
        /// GetMediaTypesByTemplate("application/zip")[0] == Zip is true, because it is the same
        /// instance.
        /// </summary>
        public static readonly MediaType Zip = new MediaType("Application", "application/zip", ["zip"]);
        /// <summary>
        /// Both "zir" and "zirz" resolve here.
        /// </summary>
        public static readonly MediaType Zir = new MediaType("Application", "application/vnd.zul", ["zir", "zirz"]);
        /// <summary>
        /// Declared last, so once its constructor returns, both indexes hold every instance and no
        /// further writes to them occur in this class.
        /// </summary>
        public static readonly MediaType Zmm = new MediaType("Application", "application/vnd.handheld-entertainment+xml", ["zmm"]);
        /// <summary>
        /// Holds the category text from the first constructor argument; it is exposed only through
        /// TypeName.
        /// </summary>
        private readonly string _typeName;
        /// <summary>
        /// Serves as the identity of the instance: equality, hashing, ToString and the template
        /// index all use it.
        /// </summary>
        private readonly string _template;
        /// <summary>
        /// Holds bare extensions without leading dots, because lookups strip dots from the argument
        /// before matching against these.
        /// </summary>
        private readonly string[] _fileExtensions;

        /// <summary>
        /// Stores the three arguments and registers the new instance in both static indexes: once
        /// under its template and once under each extension. In this class it is called only from
        /// the static field initializers, so the indexes are built during type initialization and
        /// complete once the last field is set.
        /// </summary>
        private MediaType(string typeName, string template, string[] fileExtensions, [CallerMemberName] string name = null)
        {
            _typeName = typeName;
            _template = template;
            // Stores the array as passed. The extension keys are read from it once, here, so a
            // later change to the array would not be reflected in the extension index.
            _fileExtensions = fileExtensions;
            // These null-coalescing assignments make whichever instance is built first create the
            // dictionaries. Static initializers run in textual order, so that is Aab, and every
            // later instance reuses the same two dictionaries. A static initializer for these
            // fields placed after the instance fields would replace the filled dictionaries and
            // drop all earlier registrations.
            _mediaTypesByTemplate ??= [];
            // The empty collection expression builds a Dictionary with the default string
            // comparer, which is ordinal and case-sensitive. That is why "png" and "PNG" are
            // different keys.
            _mediaTypesByExtension ??= [];
            // GetOrAdd receives a factory that yields an empty list for a template not seen
            // before, and the instance is appended to the list it returns. The lookups can find
            // this instance only if that list is the one kept under the key; for Png this leaves
            // "image/png" mapped to a list holding Png.
            _mediaTypesByTemplate.GetOrAdd(_template, _ => []).Add(this);
            // An instance with N extensions adds itself to N lists, so Bin appears under twelve
            // keys. An extension repeated within one array would add the same instance to that
            // list twice.
            foreach (string fileExtension in _fileExtensions)
            {
                _mediaTypesByExtension.GetOrAdd(fileExtension, _ => []).Add(this);
            }
        }

        /// <summary>
        /// Returns the category passed first, such as "Image" or "Font". Nothing in this class
        /// reads it for equality, hashing or lookup.
        /// </summary>
        public string TypeName => _typeName;
        /// <summary>
        /// Returns the template unchanged. Getting back to the instance from this string goes
        /// through GetMediaTypesByTemplate, which needs the exact same casing.
        /// </summary>
        public string Template => _template;
        /// <summary>
        /// Returns the stored array itself, in the order given at construction; for example Jpeg
        /// yields "jpeg", "jpg", "jpe".
        /// </summary>
        public string[] FileExtensions => _fileExtensions;

        /// <summary>
        /// Routes to the static Equals overload that takes two MediaType arguments. Two null
        /// operands compare equal, and a null against a non-null compares unequal.
        /// </summary>
        public static bool operator ==(MediaType value1, MediaType value2) => Equals(value1, value2);

        /// <summary>
        /// Uses is-null patterns instead of ==, because == on two MediaType operands would call the
        /// operator above and recurse without end. Templates are compared with the invariant
        /// culture ignoring case. Worked: Equals(SubImage, SubText) is false, since
        /// "image/vnd.dvb.subtitle" and "text/vnd.dvb.subtitle" differ even though both list "sub".
        /// </summary>
        public static bool Equals(MediaType value1, MediaType value2)
            => value1 is null ? value2 is null : value2 is not null && string.Equals(value1._template, value2._template, StringComparison.InvariantCultureIgnoreCase);

        /// <summary>
        /// Goes through NotEquals rather than negating ==, but gives the opposite of == for every
        /// pair of operands.
        /// </summary>
        public static bool operator !=(MediaType value1, MediaType value2) => NotEquals(value1, value2);

        /// <summary>
        /// Mirrors Equals case by case: null against null is false, exactly one null is true, and
        /// otherwise the result is the negated case-insensitive template comparison. A change to
        /// the comparison in one method has to be made in the other as well.
        /// </summary>
        public static bool NotEquals(MediaType value1, MediaType value2)
            => value1 is null ? value2 is not null : value2 is null || !string.Equals(value1._template, value2._template, StringComparison.InvariantCultureIgnoreCase);

        /// <summary>
        /// Implements IEquatable by delegating to the static overload; a null argument yields
        /// false, because the receiver here is never null.
        /// </summary>
        public bool Equals(MediaType other) => Equals(this, other);
        /// <summary>
        /// The as-cast turns any argument that is not a MediaType, including a plain string such as
        /// "image/png", into null. Such comparisons therefore return false instead of matching on
        /// the template text.
        /// </summary>
        public override bool Equals(object obj) => Equals(this, obj as MediaType);
        /// <summary>
        /// Hashes the template string, so two references to the same instance give the same hash
        /// and the instances can serve as dictionary or set keys.
        /// </summary>
        public override int GetHashCode() => _template.GetHashCode();
        /// <summary>
        /// Renders the instance as its template; for example Txt.ToString() is "text/plain", so
        /// string interpolation of a MediaType yields the type/subtype text.
        /// </summary>
        public override string ToString() => _template;

        /// <summary>
        /// Looks up a template string and returns every instance registered with it, in declaration
        /// order. No match, null and empty all give an empty array, never null.
        /// </summary>
        public static MediaType[] GetMediaTypesByTemplate(string template)
        {
            // IsNullOrEmpty is checked first, so a null key never reaches TryGetValue, which
            // throws for null. The match is exact and case-sensitive, with no trimming or
            // parameter handling: "image/png" finds Png, while "IMAGE/PNG" or "image/png; q=1"
            // returns empty. ToArray copies the list, so callers cannot alter the index through
            // the result.
            return !string.IsNullOrEmpty(template) && _mediaTypesByTemplate.TryGetValue(template, out List<MediaType> mediaTypes) ? mediaTypes.ToArray() : [];
        }

        /// <summary>
        /// Maps an extension, with or without leading dots, to the instances that list it, in
        /// declaration order. When an extension is shared by several types, all of them come back
        /// and the caller must choose.
        /// </summary>
        public static MediaType[] GetMediaTypesByFileExtension(string fileExtension)
        {
            // A null or empty argument skips straight to the empty result, without touching the
            // dictionary.
            if (!string.IsNullOrEmpty(fileExtension))
            {
                // Removes every leading dot, so ".png" and "..png" both become "png". Dots
                // elsewhere stay, so a full file name such as "photo.png" is looked up as is and
                // matches nothing.
                fileExtension = fileExtension.TrimStart('.');
                // The second emptiness check catches input made only of dots: "." trims to "" and
                // returns empty. The keys declared here are lowercase and compared
                // case-sensitively, so ".PNG" finds nothing, and surrounding whitespace is not
                // trimmed either.
                if (!string.IsNullOrEmpty(fileExtension) && _mediaTypesByExtension.TryGetValue(fileExtension, out List<MediaType> mediaTypes))
                {
                    // Returns a copy of the list. For example ".sub" yields SubImage then SubText,
                    // and ".wmz" yields Wmf then Wmz, following declaration order.
                    return mediaTypes.ToArray();
                }
            }
            // Returns an empty array rather than null for every miss, so callers can test Length
            // without a null check.
            return [];
        }
    }
}
