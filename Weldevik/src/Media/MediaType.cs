/*
 * Defines a fixed catalogue of media types and indexes it for lookup by template or by file
 * extension; each entry pairs a type name, a template string such as "text/html" and a set of file
 * extensions. Every instance is created by one of the public static readonly field initializers.
 * The private constructor registers each new instance in two shared static dictionaries while the
 * type is being initialized. GetMediaTypesByTemplate and GetMediaTypesByFileExtension only read
 * those dictionaries and hand back array copies of the matching lists. The equality operators,
 * Equals, GetHashCode and ToString all work from the template string, and equality ignores case.
 */
using System;
using System.Collections.Generic;


namespace Weldevik.Media
{
	/// <summary>
	/// Represents a media type, including standard IANA supported media types,
	/// and allow for the mapping of media types to their template(s) and file extension(s).
	/// </summary>
	public class MediaType : IEquatable<MediaType>
	{
		#region Members

		/// <summary>
		/// Maps each template string to the list of instances registered under it, in the order
		/// their fields were initialized. It has no initializer, so it is null until the first
		/// constructor call creates it. It is built with the default string comparer, which makes
		/// key matching exact and case-sensitive. Because the constructor appends rather than
		/// replaces, two fields passing the same template would share one list, and
		/// GetMediaTypesByTemplate would return both.
		/// </summary>
		private static Dictionary<string, List<MediaType>> _mediaTypesByTemplate;
		/// <summary>
		/// Maps each file extension, stored without a leading period, to every instance that lists
		/// it. One instance can own many keys, and one key can collect many instances: "sub" is
		/// listed by both SubImage and SubText, so its list holds those two in field order. Like
		/// the template map, it starts null, is created on the first constructor call and compares
		/// keys case-sensitively, so "PNG" and "png" are different keys.
		/// </summary>
		private static Dictionary<string, List<MediaType>> _mediaTypesByExtension;

		/// <summary>
		/// Holds the first constructor argument unchanged; the entries below pass values such as
		/// "Application", "Audio" or "Image" that restate the part of the template before the
		/// slash. Only the TypeName getter reads it, so it plays no part in equality, hashing or
		/// either lookup.
		/// </summary>
		private readonly string _typeName;
		/// <summary>
		/// Everything else depends on this value: it is the template-map key, the text compared by
		/// Equals and NotEquals, the source of GetHashCode and what ToString returns. Because it is
		/// readonly, it cannot change after the constructor has used it as a key, so the map entry
		/// keeps matching the instance.
		/// </summary>
		private readonly string _template;
		/// <summary>
		/// Each element becomes its own key in the extension map during construction, and this same
		/// array is what FileExtensions hands out. The extensions are stored exactly as written,
		/// with no trimming or case folding.
		/// </summary>
		private readonly string[] _fileExtensions;
		#endregion

		#region Constructor

		/// <summary>
		/// The constructor is private and is called only from the field initializers of this class,
		/// so the set of instances is the set of public static fields. Static field initializers
		/// run once, in textual order, during type initialization. Because registration happens
		/// inside the constructor, both maps are complete by the time initialization ends. Any
		/// lookup reads a static field and therefore waits for initialization, so it sees every
		/// entry.
		/// </summary>
		private MediaType(string typeName, string template, string[] fileExtensions)
		{
			// The three values are assigned before the registry is touched because the
			// registration steps read _template and _fileExtensions. Registering first would pass
			// a null template as a key and iterate a null array.
			_typeName = typeName;
			_template = template;
			_fileExtensions = fileExtensions;

			// Both maps lack initializers, so they are still null when Aab, the first field in
			// textual order, constructs its instance. This check creates the template map on that
			// call and skips it on every later one; without it, the first registration would have
			// no dictionary to add to.
			if (_mediaTypesByTemplate == null)
			{
				// The map is created with no comparer argument, so template lookups are
				// case-sensitive ordinal matches. "text/html" finds Html while "Text/HTML" returns
				// an empty array, even though Equals would treat the two spellings as equal.
				_mediaTypesByTemplate = new Dictionary<string, List<MediaType>>();
			}

			// This map is tested on its own rather than folded into the check above. In the shown
			// flow both maps are created during the same first call, and after that both checks
			// are false.
			if (_mediaTypesByExtension == null)
			{
				// Also built with the default case-sensitive comparer, so the extension lookup
				// matches "jpg" but not "JPG"; GetMediaTypesByFileExtension does not lower-case
				// its input before reading this map.
				_mediaTypesByExtension = new Dictionary<string, List<MediaType>>();
			}

			// The lambda only produces an empty List and ignores its key argument, named with the
			// discard _; the list GetOrAdd hands back for this template then receives the
			// instance. The template key is added once per constructor call however many
			// extensions the entry has. So GetMediaTypesByTemplate("application/octet-stream")
			// yields the single element Bin, although Bin lists twelve extensions.
			_mediaTypesByTemplate.GetOrAdd(_template, _ => new List<MediaType>()).Add(this);

			// Walks every extension of this entry so that each becomes a separate key pointing
			// back to the same instance; Ai, for example, adds "ai", "eps" and "ps". An empty
			// array would add no keys and leave the instance reachable only by its template.
			foreach (var fileExtension in _fileExtensions)
			{
				// Appends rather than replaces, so a key shared by several entries keeps all of
				// them in field-initialization order. "wmz" is listed first by Wmf and later by
				// Wmz, so GetMediaTypesByFileExtension("wmz") returns Wmf followed by Wmz. The
				// same lambda pattern as above supplies the list the first time a key is used.
				_mediaTypesByExtension.GetOrAdd(fileExtension, _ => new List<MediaType>()).Add(this);
			}
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// The type name for the MediaType.
		/// </summary>
		public string TypeName
		{
			// Returns the first constructor argument as stored. Because equality looks only at the
			// template, two instances with the same template and different type names would still
			// compare equal through == and Equals.
			get { return _typeName; }
		}

		/// <summary>
		/// The template string for the MediaType.
		/// </summary>
		public string Template
		{
			// Exposes the key used in the template map and the text ToString returns. For Html,
			// both Template and ToString() give "text/html", and passing either back to
			// GetMediaTypesByTemplate finds Html.
			get { return _template; }
		}

		/// <summary>
		/// An array of file extensions assocated with the MediaType.
		/// </summary>
		public string[] FileExtensions
		{
			// Returns the array supplied to the constructor, whose elements are exactly the keys
			// this instance holds in the extension map. For Jpeg that is "jpeg", "jpg" and "jpe",
			// and GetMediaTypesByFileExtension maps each of them back to Jpeg.
			get { return _fileExtensions; }
		}
		#endregion

		#region Public Equality, Comparison and Hashing

		/// <summary>
		/// Determines if two MediaType instances are equal.
		/// </summary>
		/// <param name="value1">First MediaType instance.</param>
		/// <param name="value2">Second MediaType instance.</param>
		/// <returns>True if equal; otherwise false.</returns>
		public static bool operator ==(MediaType value1, MediaType value2)
		{
			// For MediaType arguments, overload resolution prefers the static MediaType.Equals
			// overload declared below to the inherited object.Equals(object, object). So ==
			// compares templates instead of references: Html == Html is true, and so would be a
			// comparison with any instance whose template is "text/html" in another letter case.
			return Equals(value1, value2);
		}

		/// <summary>
		/// Determines if two MediaType instances are equal.
		/// </summary>
		/// <param name="value1">First MediaType instance.</param>
		/// <param name="value2">Second MediaType instance.</param>
		/// <returns>True if equal; otherwise false.</returns>
		public static bool Equals(MediaType value1, MediaType value2)
		{
			// Null handling uses the is null pattern, which does not call the overloaded ==
			// operator; writing value1 == null here would re-enter operator == and recurse without
			// end. Two nulls are equal, and a null first argument against a non-null second is
			// not.
			if (value1 is null) { return value2 is null; }
			// This line is reached only when value1 is non-null, so a null value2 makes the pair
			// unequal; for example, Equals(Pdf, null) is false.
			if (value2 is null) { return false; }

			// Compares templates under the invariant culture while ignoring case, so an instance
			// whose template was "TEXT/HTML" would equal Html; TypeName and FileExtensions are not
			// compared at all. Mp4 ("video/mp4") and Mp4s ("application/mp4") are therefore
			// unequal, even though both templates end in "mp4".
			return String.Equals(value1._template, value2._template, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Determines if two MediaType instances are not equal.
		/// </summary>
		/// <param name="value1">First MediaType instance.</param>
		/// <param name="value2">Second MediaType instance.</param>
		/// <returns>True if not equal; otherwise false.</returns>
		public static bool operator !=(MediaType value1, MediaType value2)
		{
			// Delegates to NotEquals, which repeats the null checks and then negates the same
			// template comparison. For every pair, nulls included, != returns the opposite of ==.
			return NotEquals(value1, value2);
		}

		/// <summary>
		/// Determines if two MediaType instances are not equal.
		/// </summary>
		/// <param name="value1">First MediaType instance.</param>
		/// <param name="value2">Second MediaType instance.</param>
		/// <returns>True if not equal; otherwise false.</returns>
		public static bool NotEquals(MediaType value1, MediaType value2)
		{
			// With value1 null, the property pattern value2 is { } is true exactly when value2 is
			// non-null. So null != null is false and null != Html is true, matching the negation
			// of Equals.
			if (value1 is null) { return value2 is { }; }
			// value1 is known to be non-null here, so a null value2 counts as different; Html !=
			// null is true.
			if (value2 is null) { return true; }

			// Uses the same invariant, case-insensitive comparison as Equals and negates it, so
			// Pdf != Zip is true and Pdf != Pdf is false.
			return !String.Equals(value1._template, value2._template, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Determines if the instance and a second MediaType instance are equal.
		/// </summary>
		/// <param name="other">Second MediaType instance.</param>
		/// <returns>True if equal; otherwise false.</returns>
		public bool Equals(MediaType other)
		{
			// Implements IEquatable<MediaType> by routing to the static overload with this as the
			// first argument, so a null other returns false and otherwise the templates decide.
			// Because the class implements the interface, EqualityComparer<MediaType>.Default,
			// which List.Contains and Dictionary rely on, calls this method.
			return Equals(this, other);
		}

		/// <summary>
		/// Determines if the instance and an object are equal.
		/// </summary>
		/// <param name="obj">Instance of another object.</param>
		/// <returns>True if equal; otherwise false.</returns>
		public override bool Equals(object obj)
		{
			// The as cast turns anything that is not a MediaType into null, and a null second
			// argument yields false. So comparing with the raw string "text/html" is false even
			// though it matches Html's template, and comparing with null is false too.
			return Equals(this, obj as MediaType);
		}

		/// <summary>
		/// Gets a hash code value for this instance.
		/// </summary>
		/// <returns>Hash code value.</returns>
		public override int GetHashCode()
		{
			// Delegates to the template string's hash, so an instance hashes the same way each
			// time it is looked up in a Dictionary or HashSet. The template is readonly, so the
			// hash cannot change after an instance has been stored.
			return _template.GetHashCode();
		}
		#endregion

		#region Public Conversion Overloads

		/// <summary>
		/// Returns the template rather than the type name. String interpolation of Json therefore
		/// yields "application/json", and the result can be passed straight back to
		/// GetMediaTypesByTemplate.
		/// </summary>
		public override string ToString()
		{
			return _template;
		}
		#endregion
		#region Public Media Type Map Methods

		/// <summary>
		/// Return all media types based upon the media type template.
		/// </summary>
		/// <param name="template">Media type template.</param>
		/// <returns>Media types matching a specified template.</returns>
		public static MediaType[] GetMediaTypesByTemplate(string template)
		{
			// Null and empty input are rejected before TryGetValue because a null key makes a
			// Dictionary throw; the empty string simply counts as no match. The lookup is exact
			// and case-sensitive, so "image/png" finds Png while "image/PNG" or "image/png;q=1"
			// returns an empty array. Reading the static map here also guarantees the type has
			// been initialized, so every field is already registered.
			if (!String.IsNullOrEmpty(template) && _mediaTypesByTemplate.TryGetValue(template, out var mediaTypes))
			{
				// List.ToArray copies the stored list, so a caller may overwrite or sort the
				// returned array without changing the registry; each call builds a new array.
				return mediaTypes.ToArray();
			}

			// The collection expression produces an empty MediaType array. It is returned for
			// null, empty and unknown templates alike, so callers can check Length instead of
			// testing for null.
			return [];
		}

		/// <summary>
		/// Return all media types based upon the media type file extension.
		/// </summary>
		/// <param name="fileExtension">Media type file extension, without leading period (e.g. 'txt').</param>
		/// <returns>Media types matching a specified file extension.</returns>
		public static MediaType[] GetMediaTypesByFileExtension(string fileExtension)
		{
			// The guard comes before TrimStart because calling it on null would throw. Null and
			// empty strings skip the trim, and the check below turns them into an empty result.
			if (!String.IsNullOrEmpty(fileExtension))
			{
				// TrimStart removes every leading period, not just one, so ".txt" and "..txt" both
				// become "txt" and find Txt, while a lone "." becomes the empty string. Periods
				// elsewhere are kept, so "tar.gz" is looked up as it stands and matches nothing.
				fileExtension = fileExtension.TrimStart('.');
			}

			// The emptiness test is repeated because trimming can empty the string: "." passes the
			// first guard, becomes "" and goes to the empty result without a lookup. Matching is
			// then exact and case-sensitive against the extensions the constructor stored, so
			// "jpg" returns Jpeg and "JPG" returns nothing.
			if (!String.IsNullOrEmpty(fileExtension) && _mediaTypesByExtension.TryGetValue(fileExtension, out var mediaTypes))
			{
				// Copies the shared list, so each lookup of "sub" returns a new two-element array
				// holding SubImage then SubText, and the stored list stays untouched.
				return mediaTypes.ToArray();
			}

			// Returned for null, empty, period-only and unknown extensions such as "foo", so none
			// of these inputs makes the lookup itself throw.
			return [];
		}

		#endregion

		#region IANA Currently Defined Media Types

		/// <summary>
		/// Being first in textual order, this initializer makes the first constructor call, which
		/// finds both maps null and creates them; every later field reuses the same two
		/// dictionaries. It also registers four extension keys, "aab", "x32", "u32" and "vox", each
		/// leading back to Aab. So GetMediaTypesByFileExtension("vox") returns an array containing
		/// Aab, while GetMediaTypesByTemplate needs the exact template text.
		/// </summary>
		public static readonly MediaType Aab = new MediaType("Application", "application/x-authorware-bin" , new [] { "aab" , "x32" , "u32" , "vox" } );
		/// <summary>
		/// A single-extension entry adds one template key and one extension key. Both "aac" and
		/// ".aac" give an array containing Aac, while "AAC" gives an empty array because the stored
		/// key is lower-case.
		/// </summary>
		public static readonly MediaType Aac = new MediaType("Audio", "audio/x-aac" , new [] { "aac" } );
		public static readonly MediaType Aam = new MediaType("Application", "application/x-authorware-map" , new [] { "aam" } );
		public static readonly MediaType Aas = new MediaType("Application", "application/x-authorware-seg" , new [] { "aas" } );
		public static readonly MediaType Abw = new MediaType("Application", "application/x-abiword" , new [] { "abw" } );
		public static readonly MediaType Ac = new MediaType("Application", "application/pkix-attr-cert" , new [] { "ac" } );
		public static readonly MediaType Acc = new MediaType("Application", "application/vnd.americandynamics.acc" , new [] { "acc" } );
		public static readonly MediaType Ace = new MediaType("Application", "application/x-ace-compressed" , new [] { "ace" } );
		public static readonly MediaType Acu = new MediaType("Application", "application/vnd.acucobol" , new [] { "acu" } );
		public static readonly MediaType Adp = new MediaType("Audio", "audio/adpcm" , new [] { "adp" } );
		public static readonly MediaType Aep = new MediaType("Application", "application/vnd.audiograph" , new [] { "aep" } );
		public static readonly MediaType Afp = new MediaType("Application", "application/vnd.ibm.modcap" , new [] { "afp" , "listafp" , "list3820" } );
		public static readonly MediaType Ahead = new MediaType("Application", "application/vnd.ahead.space" , new [] { "ahead" } );
		/// <summary>
		/// Three extensions point at one instance, so "ai", "eps" and "ps" each return an array
		/// containing Ai. The template is registered once for the instance, not once per extension.
		/// </summary>
		public static readonly MediaType Ai = new MediaType("Application", "application/postscript" , new [] { "ai" , "eps" , "ps" } );
		public static readonly MediaType Aif = new MediaType("Audio", "audio/x-aiff" , new [] { "aif" , "aiff" , "aifc" } );
		public static readonly MediaType Air = new MediaType("Application", "application/vnd.adobe.air-application-installer-package+zip" , new [] { "air" } );
		public static readonly MediaType Ait = new MediaType("Application", "application/vnd.dvb.ait" , new [] { "ait" } );
		public static readonly MediaType Ami = new MediaType("Application", "application/vnd.amiga.ami" , new [] { "ami" } );
		public static readonly MediaType Apk = new MediaType("Application", "application/vnd.android.package-archive" , new [] { "apk" } );
		/// <summary>
		/// The type name "Text" is stored only in TypeName, and neither lookup reads it.
		/// GetMediaTypesByTemplate("Text") therefore returns an empty array, while
		/// "text/cache-manifest" and the extension "appcache" both find this entry.
		/// </summary>
		public static readonly MediaType Appcache = new MediaType("Text", "text/cache-manifest" , new [] { "appcache" } );
		/// <summary>
		/// The field is named Application and its first argument is the string "Application", but
		/// the two are unrelated: the string is only stored in TypeName. Its single extension
		/// "application" becomes an extension-map key like any other, so
		/// GetMediaTypesByFileExtension("application") returns an array containing this field.
		/// </summary>
		public static readonly MediaType Application = new MediaType("Application", "application/x-ms-application" , new [] { "application" } );
		public static readonly MediaType Apr = new MediaType("Application", "application/vnd.lotus-approach" , new [] { "apr" } );
		public static readonly MediaType Arc = new MediaType("Application", "application/x-freearc" , new [] { "arc" } );
		/// <summary>
		/// The two extensions, "asc" and "sig", become separate keys leading to Asc; a lookup of
		/// either copies the list registered under that key into a new array.
		/// </summary>
		public static readonly MediaType Asc = new MediaType("Application", "application/pgp-signature" , new [] { "asc" , "sig" } );
		public static readonly MediaType Asf = new MediaType("Video", "video/x-ms-asf" , new [] { "asf" , "asx" } );
		public static readonly MediaType Aso = new MediaType("Application", "application/vnd.accpac.simply.aso" , new [] { "aso" } );
		public static readonly MediaType Atc = new MediaType("Application", "application/vnd.acucorp" , new [] { "atc" , "acutc" } );
		public static readonly MediaType Atom = new MediaType("Application", "application/atom+xml" , new [] { "atom" } );
		public static readonly MediaType Atomcat = new MediaType("Application", "application/atomcat+xml" , new [] { "atomcat" } );
		public static readonly MediaType Atomsvc = new MediaType("Application", "application/atomsvc+xml" , new [] { "atomsvc" } );
		public static readonly MediaType Atx = new MediaType("Application", "application/vnd.antix.game-component" , new [] { "atx" } );
		public static readonly MediaType Au = new MediaType("Audio", "audio/basic" , new [] { "au" , "snd" } );
		public static readonly MediaType Autodesk3ds = new MediaType("Image", "image/x-3ds" , new [] { "3ds" } );
		public static readonly MediaType Avi = new MediaType("Video", "video/x-msvideo" , new [] { "avi" } );
		public static readonly MediaType Aw = new MediaType("Application", "application/applixware" , new [] { "aw" } );
		public static readonly MediaType Azf = new MediaType("Application", "application/vnd.airzip.filesecure.azf" , new [] { "azf" } );
		public static readonly MediaType Azs = new MediaType("Application", "application/vnd.airzip.filesecure.azs" , new [] { "azs" } );
		public static readonly MediaType Azw = new MediaType("Application", "application/vnd.amazon.ebook" , new [] { "azw" } );
		public static readonly MediaType Bcpio = new MediaType("Application", "application/x-bcpio" , new [] { "bcpio" } );
		public static readonly MediaType Bdf = new MediaType("Application", "application/x-font-bdf" , new [] { "bdf" } );
		public static readonly MediaType Bdm = new MediaType("Application", "application/vnd.syncml.dm+wbxml" , new [] { "bdm" } );
		public static readonly MediaType Bed = new MediaType("Application", "application/vnd.realvnc.bed" , new [] { "bed" } );
		public static readonly MediaType Bh2 = new MediaType("Application", "application/vnd.fujitsu.oasysprs" , new [] { "bh2" } );
		/// <summary>
		/// Each of these twelve strings becomes its own key in the extension map, all pointing at
		/// Bin, so "bin", "so", "dump" and "deploy" each return an array containing Bin. The
		/// template key "application/octet-stream" is added only once for the instance.
		/// </summary>
		public static readonly MediaType Bin = new MediaType("Application", "application/octet-stream" , new [] { "bin" , "dms" , "lrf" , "mar" , "so" , "dist" , "distz" , "pkg" , "bpk" , "dump" , "elc" , "deploy" } );
		public static readonly MediaType Blb = new MediaType("Application", "application/x-blorb" , new [] { "blb" , "blorb" } );
		public static readonly MediaType Bmi = new MediaType("Application", "application/vnd.bmi" , new [] { "bmi" } );
		public static readonly MediaType Bmp = new MediaType("Image", "image/bmp" , new [] { "bmp" } );
		public static readonly MediaType Box = new MediaType("Application", "application/vnd.previewsystems.box" , new [] { "box" } );
		public static readonly MediaType Btif = new MediaType("Image", "image/prs.btif" , new [] { "btif" } );
		public static readonly MediaType Bz = new MediaType("Application", "application/x-bzip" , new [] { "bz" } );
		public static readonly MediaType Bz2 = new MediaType("Application", "application/x-bzip2" , new [] { "bz2" , "boz" } );
		/// <summary>
		/// Seven extensions, including the single-letter "c" and "h", each become a key.
		/// GetMediaTypesByFileExtension(".h") trims the period and returns an array containing C,
		/// while "H" in upper case matches nothing because extension keys are case-sensitive.
		/// </summary>
		public static readonly MediaType C = new MediaType("Text", "text/x-c" , new [] { "c" , "cc" , "cxx" , "cpp" , "h" , "hh" , "dic" } );
		public static readonly MediaType C11amc = new MediaType("Application", "application/vnd.cluetrust.cartomobile-config" , new [] { "c11amc" } );
		public static readonly MediaType C11amz = new MediaType("Application", "application/vnd.cluetrust.cartomobile-config-pkg" , new [] { "c11amz" } );
		public static readonly MediaType C4g = new MediaType("Application", "application/vnd.clonk.c4group" , new [] { "c4g" , "c4d" , "c4f" , "c4p" , "c4u" } );
		public static readonly MediaType Cab = new MediaType("Application", "application/vnd.ms-cab-compressed" , new [] { "cab" } );
		public static readonly MediaType Caf = new MediaType("Audio", "audio/x-caf" , new [] { "caf" } );
		public static readonly MediaType Car = new MediaType("Application", "application/vnd.curl.car" , new [] { "car" } );
		public static readonly MediaType Cat = new MediaType("Application", "application/vnd.ms-pki.seccat" , new [] { "cat" } );
		public static readonly MediaType Cbr = new MediaType("Application", "application/x-cbr" , new [] { "cbr" , "cba" , "cbt" , "cbz" , "cb7" } );
		public static readonly MediaType Ccxml = new MediaType("Application", "application/ccxml+xml" , new [] { "ccxml" } );
		public static readonly MediaType Cdbcmsg = new MediaType("Application", "application/vnd.contact.cmsg" , new [] { "cdbcmsg" } );
		public static readonly MediaType Cdkey = new MediaType("Application", "application/vnd.mediastation.cdkey" , new [] { "cdkey" } );
		public static readonly MediaType Cdmia = new MediaType("Application", "application/cdmi-capability" , new [] { "cdmia" } );
		public static readonly MediaType Cdmic = new MediaType("Application", "application/cdmi-container" , new [] { "cdmic" } );
		public static readonly MediaType Cdmid = new MediaType("Application", "application/cdmi-domain" , new [] { "cdmid" } );
		public static readonly MediaType Cdmio = new MediaType("Application", "application/cdmi-object" , new [] { "cdmio" } );
		public static readonly MediaType Cdmiq = new MediaType("Application", "application/cdmi-queue" , new [] { "cdmiq" } );
		/// <summary>
		/// The "Chemical" type name is stored like any other. Equality ignores it, so only the
		/// template "chemical/x-cdx" decides whether another instance equals Cdx.
		/// </summary>
		public static readonly MediaType Cdx = new MediaType("Chemical", "chemical/x-cdx" , new [] { "cdx" } );
		public static readonly MediaType Cdxml = new MediaType("Application", "application/vnd.chemdraw+xml" , new [] { "cdxml" } );
		public static readonly MediaType Cdy = new MediaType("Application", "application/vnd.cinderella" , new [] { "cdy" } );
		public static readonly MediaType Cer = new MediaType("Application", "application/pkix-cert" , new [] { "cer" } );
		public static readonly MediaType Cfs = new MediaType("Application", "application/x-cfs-compressed" , new [] { "cfs" } );
		public static readonly MediaType Cgm = new MediaType("Image", "image/cgm" , new [] { "cgm" } );
		public static readonly MediaType Chat = new MediaType("Application", "application/x-chat" , new [] { "chat" } );
		public static readonly MediaType Chm = new MediaType("Application", "application/vnd.ms-htmlhelp" , new [] { "chm" } );
		public static readonly MediaType Chrt = new MediaType("Application", "application/vnd.kde.kchart" , new [] { "chrt" } );
		public static readonly MediaType Cif = new MediaType("Chemical", "chemical/x-cif" , new [] { "cif" } );
		public static readonly MediaType Cii = new MediaType("Application", "application/vnd.anser-web-certificate-issue-initiation" , new [] { "cii" } );
		public static readonly MediaType Cil = new MediaType("Application", "application/vnd.ms-artgalry" , new [] { "cil" } );
		public static readonly MediaType Cla = new MediaType("Application", "application/vnd.claymore" , new [] { "cla" } );
		/// <summary>
		/// The field name Class differs from the keyword class only by case, which C# allows. The
		/// stored extension is the lower-case string "class", and the extension lookup expects that
		/// exact text.
		/// </summary>
		public static readonly MediaType Class = new MediaType("Application", "application/java-vm" , new [] { "class" } );
		public static readonly MediaType Clkk = new MediaType("Application", "application/vnd.crick.clicker.keyboard" , new [] { "clkk" } );
		public static readonly MediaType Clkp = new MediaType("Application", "application/vnd.crick.clicker.palette" , new [] { "clkp" } );
		public static readonly MediaType Clkt = new MediaType("Application", "application/vnd.crick.clicker.template" , new [] { "clkt" } );
		public static readonly MediaType Clkw = new MediaType("Application", "application/vnd.crick.clicker.wordbank" , new [] { "clkw" } );
		public static readonly MediaType Clkx = new MediaType("Application", "application/vnd.crick.clicker" , new [] { "clkx" } );
		public static readonly MediaType Clp = new MediaType("Application", "application/x-msclip" , new [] { "clp" } );
		public static readonly MediaType Cmc = new MediaType("Application", "application/vnd.cosmocaller" , new [] { "cmc" } );
		public static readonly MediaType Cmdf = new MediaType("Chemical", "chemical/x-cmdf" , new [] { "cmdf" } );
		public static readonly MediaType Cml = new MediaType("Chemical", "chemical/x-cml" , new [] { "cml" } );
		public static readonly MediaType Cmp = new MediaType("Application", "application/vnd.yellowriver-custom-menu" , new [] { "cmp" } );
		public static readonly MediaType Cmx = new MediaType("Image", "image/x-cmx" , new [] { "cmx" } );
		public static readonly MediaType Cod = new MediaType("Application", "application/vnd.rim.cod" , new [] { "cod" } );
		public static readonly MediaType Cpio = new MediaType("Application", "application/x-cpio" , new [] { "cpio" } );
		public static readonly MediaType Cpt = new MediaType("Application", "application/mac-compactpro" , new [] { "cpt" } );
		public static readonly MediaType Crd = new MediaType("Application", "application/x-mscardfile" , new [] { "crd" } );
		public static readonly MediaType Crl = new MediaType("Application", "application/pkix-crl" , new [] { "crl" } );
		public static readonly MediaType Cryptonote = new MediaType("Application", "application/vnd.rig.cryptonote" , new [] { "cryptonote" } );
		public static readonly MediaType Csh = new MediaType("Application", "application/x-csh" , new [] { "csh" } );
		public static readonly MediaType Csml = new MediaType("Chemical", "chemical/x-csml" , new [] { "csml" } );
		public static readonly MediaType Csp = new MediaType("Application", "application/vnd.commonspace" , new [] { "csp" } );
		public static readonly MediaType Css = new MediaType("Text", "text/css" , new [] { "css" } );
		public static readonly MediaType Csv = new MediaType("Text", "text/csv" , new [] { "csv" } );
		public static readonly MediaType Cu = new MediaType("Application", "application/cu-seeme" , new [] { "cu" } );
		public static readonly MediaType Curl = new MediaType("Text", "text/vnd.curl" , new [] { "curl" } );
		public static readonly MediaType Cww = new MediaType("Application", "application/prs.cww" , new [] { "cww" } );
		/// <summary>
		/// The template includes the "+xml" suffix, and template keys are matched whole.
		/// GetMediaTypesByTemplate("model/vnd.collada+xml") finds Dae, while the same text without
		/// the suffix finds nothing.
		/// </summary>
		public static readonly MediaType Dae = new MediaType("Model", "model/vnd.collada+xml" , new [] { "dae" } );
		public static readonly MediaType Daf = new MediaType("Application", "application/vnd.mobius.daf" , new [] { "daf" } );
		public static readonly MediaType Dart = new MediaType("Application", "application/vnd.dart" , new [] { "dart" } );
		public static readonly MediaType Davmount = new MediaType("Application", "application/davmount+xml" , new [] { "davmount" } );
		public static readonly MediaType Dbk = new MediaType("Application", "application/docbook+xml" , new [] { "dbk" } );
		public static readonly MediaType Dcurl = new MediaType("Text", "text/vnd.curl.dcurl" , new [] { "dcurl" } );
		public static readonly MediaType Dd2 = new MediaType("Application", "application/vnd.oma.dd2+xml" , new [] { "dd2" } );
		public static readonly MediaType Ddd = new MediaType("Application", "application/vnd.fujixerox.ddd" , new [] { "ddd" } );
		public static readonly MediaType Deb = new MediaType("Application", "application/x-debian-package" , new [] { "deb" , "udeb" } );
		public static readonly MediaType Der = new MediaType("Application", "application/x-x509-ca-cert" , new [] { "der" , "crt" } );
		public static readonly MediaType Dfac = new MediaType("Application", "application/vnd.dreamfactory" , new [] { "dfac" } );
		public static readonly MediaType Dgc = new MediaType("Application", "application/x-dgc-compressed" , new [] { "dgc" } );
		/// <summary>
		/// Nine extension keys are added here, one per array element, all leading to Dir; a lookup
		/// of any of them copies the key's list into a new array on every call.
		/// </summary>
		public static readonly MediaType Dir = new MediaType("Application", "application/x-director" , new [] { "dir" , "dcr" , "dxr" , "cst" , "cct" , "cxt" , "w3d" , "fgd" , "swa" } );
		public static readonly MediaType Dis = new MediaType("Application", "application/vnd.mobius.dis" , new [] { "dis" } );
		public static readonly MediaType Djvu = new MediaType("Image", "image/vnd.djvu" , new [] { "djvu" , "djv" } );
		public static readonly MediaType Dmg = new MediaType("Application", "application/x-apple-diskimage" , new [] { "dmg" } );
		public static readonly MediaType Dna = new MediaType("Application", "application/vnd.dna" , new [] { "dna" } );
		/// <summary>
		/// Doc and Docx carry different templates, so Doc == Docx is false. Extension keys are
		/// matched whole and Docx registers only "docx", so a lookup of "doc" does not pick up
		/// Docx.
		/// </summary>
		public static readonly MediaType Doc = new MediaType("Application", "application/msword" , new [] { "doc" , "dot" } );
		public static readonly MediaType Docm = new MediaType("Application", "application/vnd.ms-word.document.macroenabled.12" , new [] { "docm" } );
		public static readonly MediaType Docx = new MediaType("Application", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" , new [] { "docx" } );
		public static readonly MediaType Dotm = new MediaType("Application", "application/vnd.ms-word.template.macroenabled.12" , new [] { "dotm" } );
		public static readonly MediaType Dotx = new MediaType("Application", "application/vnd.openxmlformats-officedocument.wordprocessingml.template" , new [] { "dotx" } );
		public static readonly MediaType Dp = new MediaType("Application", "application/vnd.osgi.dp" , new [] { "dp" } );
		public static readonly MediaType Dpg = new MediaType("Application", "application/vnd.dpgraph" , new [] { "dpg" } );
		public static readonly MediaType Dra = new MediaType("Audio", "audio/vnd.dra" , new [] { "dra" } );
		public static readonly MediaType Dsc = new MediaType("Text", "text/prs.lines.tag" , new [] { "dsc" } );
		public static readonly MediaType Dssc = new MediaType("Application", "application/dssc+der" , new [] { "dssc" } );
		public static readonly MediaType Dtb = new MediaType("Application", "application/x-dtbook+xml" , new [] { "dtb" } );
		public static readonly MediaType Dtd = new MediaType("Application", "application/xml-dtd" , new [] { "dtd" } );
		public static readonly MediaType Dts = new MediaType("Audio", "audio/vnd.dts" , new [] { "dts" } );
		public static readonly MediaType Dtshd = new MediaType("Audio", "audio/vnd.dts.hd" , new [] { "dtshd" } );
		public static readonly MediaType Dvb = new MediaType("Video", "video/vnd.dvb.file" , new [] { "dvb" } );
		public static readonly MediaType Dvi = new MediaType("Application", "application/x-dvi" , new [] { "dvi" } );
		public static readonly MediaType Dwf = new MediaType("Model", "model/vnd.dwf" , new [] { "dwf" } );
		public static readonly MediaType Dwg = new MediaType("Image", "image/vnd.dwg" , new [] { "dwg" } );
		public static readonly MediaType Dxf = new MediaType("Image", "image/vnd.dxf" , new [] { "dxf" } );
		public static readonly MediaType Dxp = new MediaType("Application", "application/vnd.spotfire.dxp" , new [] { "dxp" } );
		public static readonly MediaType Ecelp4800 = new MediaType("Audio", "audio/vnd.nuera.ecelp4800" , new [] { "ecelp4800" } );
		public static readonly MediaType Ecelp7470 = new MediaType("Audio", "audio/vnd.nuera.ecelp7470" , new [] { "ecelp7470" } );
		public static readonly MediaType Ecelp9600 = new MediaType("Audio", "audio/vnd.nuera.ecelp9600" , new [] { "ecelp9600" } );
		public static readonly MediaType Ecma = new MediaType("Application", "application/ecmascript" , new [] { "ecma" } );
		public static readonly MediaType Edm = new MediaType("Application", "application/vnd.novadigm.edm" , new [] { "edm" } );
		public static readonly MediaType Edx = new MediaType("Application", "application/vnd.novadigm.edx" , new [] { "edx" } );
		public static readonly MediaType Efif = new MediaType("Application", "application/vnd.picsel" , new [] { "efif" } );
		public static readonly MediaType Ei6 = new MediaType("Application", "application/vnd.pg.osasli" , new [] { "ei6" } );
		/// <summary>
		/// The "Message" type name and both extensions, "eml" and "mime", are stored as given. Only
		/// the template "message/rfc822" takes part in equality, and each of the two extensions
		/// becomes its own key.
		/// </summary>
		public static readonly MediaType Eml = new MediaType("Message", "message/rfc822" , new [] { "eml" , "mime" } );
		public static readonly MediaType Emma = new MediaType("Application", "application/emma+xml" , new [] { "emma" } );
		public static readonly MediaType Eol = new MediaType("Audio", "audio/vnd.digital-winds" , new [] { "eol" } );
		public static readonly MediaType Eot = new MediaType("Application", "application/vnd.ms-fontobject" , new [] { "eot" } );
		public static readonly MediaType Epub = new MediaType("Application", "application/epub+zip" , new [] { "epub" } );
		public static readonly MediaType Es3 = new MediaType("Application", "application/vnd.eszigno3+xml" , new [] { "es3" , "et3" } );
		public static readonly MediaType Esa = new MediaType("Application", "application/vnd.osgi.subsystem" , new [] { "esa" } );
		public static readonly MediaType Esf = new MediaType("Application", "application/vnd.epson.esf" , new [] { "esf" } );
		public static readonly MediaType Etx = new MediaType("Text", "text/x-setext" , new [] { "etx" } );
		public static readonly MediaType Eva = new MediaType("Application", "application/x-eva" , new [] { "eva" } );
		public static readonly MediaType Evy = new MediaType("Application", "application/x-envoy" , new [] { "evy" } );
		/// <summary>
		/// Five extensions, "exe", "dll", "com", "bat" and "msi", each get a key leading to Exe.
		/// ".dll" is trimmed to "dll" before the lookup, so it also returns an array containing
		/// Exe.
		/// </summary>
		public static readonly MediaType Exe = new MediaType("Application", "application/x-msdownload" , new [] { "exe" , "dll" , "com" , "bat" , "msi" } );
		public static readonly MediaType Exi = new MediaType("Application", "application/exi" , new [] { "exi" } );
		public static readonly MediaType Ext = new MediaType("Application", "application/vnd.novadigm.ext" , new [] { "ext" } );
		public static readonly MediaType Ez = new MediaType("Application", "application/andrew-inset" , new [] { "ez" } );
		public static readonly MediaType Ez2 = new MediaType("Application", "application/vnd.ezpix-album" , new [] { "ez2" } );
		public static readonly MediaType Ez3 = new MediaType("Application", "application/vnd.ezpix-package" , new [] { "ez3" } );
		/// <summary>
		/// The one-letter extension "f" is a key like any other, so
		/// GetMediaTypesByFileExtension("f") returns an array containing F. All four extensions,
		/// "f", "for", "f77" and "f90", share the one template "text/x-fortran".
		/// </summary>
		public static readonly MediaType F = new MediaType("Text", "text/x-fortran" , new [] { "f" , "for" , "f77" , "f90" } );
		public static readonly MediaType F4v = new MediaType("Video", "video/x-f4v" , new [] { "f4v" } );
		public static readonly MediaType Fbs = new MediaType("Image", "image/vnd.fastbidsheet" , new [] { "fbs" } );
		public static readonly MediaType Fcdt = new MediaType("Application", "application/vnd.adobe.formscentral.fcdt" , new [] { "fcdt" } );
		public static readonly MediaType Fcs = new MediaType("Application", "application/vnd.isac.fcs" , new [] { "fcs" } );
		public static readonly MediaType Fdf = new MediaType("Application", "application/vnd.fdf" , new [] { "fdf" } );
		/// <summary>
		/// The stored extension "fe_launch" is spelled like the field name, underscore included, so
		/// a lookup must pass that underscore form. N_Gage, by contrast, stores a hyphen where its
		/// field name has an underscore.
		/// </summary>
		public static readonly MediaType Fe_launch = new MediaType("Application", "application/vnd.denovo.fcselayout-link" , new [] { "fe_launch" } );
		public static readonly MediaType Fg5 = new MediaType("Application", "application/vnd.fujitsu.oasysgp" , new [] { "fg5" } );
		public static readonly MediaType Fh = new MediaType("Image", "image/x-freehand" , new [] { "fh" , "fhc" , "fh4" , "fh5" , "fh7" } );
		public static readonly MediaType Fig = new MediaType("Application", "application/x-xfig" , new [] { "fig" } );
		public static readonly MediaType Flac = new MediaType("Audio", "audio/x-flac" , new [] { "flac" } );
		public static readonly MediaType Fli = new MediaType("Video", "video/x-fli" , new [] { "fli" } );
		public static readonly MediaType Flo = new MediaType("Application", "application/vnd.micrografx.flo" , new [] { "flo" } );
		public static readonly MediaType Flv = new MediaType("Video", "video/x-flv" , new [] { "flv" } );
		public static readonly MediaType Flw = new MediaType("Application", "application/vnd.kde.kivio" , new [] { "flw" } );
		public static readonly MediaType Flx = new MediaType("Text", "text/vnd.fmi.flexstor" , new [] { "flx" } );
		public static readonly MediaType Fly = new MediaType("Text", "text/vnd.fly" , new [] { "fly" } );
		public static readonly MediaType Fm = new MediaType("Application", "application/vnd.framemaker" , new [] { "fm" , "frame" , "maker" , "book" } );
		public static readonly MediaType Fnc = new MediaType("Application", "application/vnd.frogans.fnc" , new [] { "fnc" } );
		public static readonly MediaType Fpx = new MediaType("Image", "image/vnd.fpx" , new [] { "fpx" } );
		public static readonly MediaType Fsc = new MediaType("Application", "application/vnd.fsc.weblaunch" , new [] { "fsc" } );
		public static readonly MediaType Fst = new MediaType("Image", "image/vnd.fst" , new [] { "fst" } );
		public static readonly MediaType Ftc = new MediaType("Application", "application/vnd.fluxtime.clip" , new [] { "ftc" } );
		public static readonly MediaType Fti = new MediaType("Application", "application/vnd.anser-web-funds-transfer-initiation" , new [] { "fti" } );
		public static readonly MediaType Fvt = new MediaType("Video", "video/vnd.fvt" , new [] { "fvt" } );
		public static readonly MediaType Fxp = new MediaType("Application", "application/vnd.adobe.fxp" , new [] { "fxp" , "fxpl" } );
		public static readonly MediaType Fzs = new MediaType("Application", "application/vnd.fuzzysheet" , new [] { "fzs" } );
		public static readonly MediaType G2w = new MediaType("Application", "application/vnd.geoplan" , new [] { "g2w" } );
		public static readonly MediaType G3 = new MediaType("Image", "image/g3fax" , new [] { "g3" } );
		public static readonly MediaType G3w = new MediaType("Application", "application/vnd.geospace" , new [] { "g3w" } );
		public static readonly MediaType Gac = new MediaType("Application", "application/vnd.groove-account" , new [] { "gac" } );
		public static readonly MediaType Gam = new MediaType("Application", "application/x-tads" , new [] { "gam" } );
		public static readonly MediaType Gbr = new MediaType("Application", "application/rpki-ghostbusters" , new [] { "gbr" } );
		public static readonly MediaType Gca = new MediaType("Application", "application/x-gca-compressed" , new [] { "gca" } );
		public static readonly MediaType Gdl = new MediaType("Model", "model/vnd.gdl" , new [] { "gdl" } );
		public static readonly MediaType Geo = new MediaType("Application", "application/vnd.dynageo" , new [] { "geo" } );
		public static readonly MediaType Gex = new MediaType("Application", "application/vnd.geometry-explorer" , new [] { "gex" , "gre" } );
		public static readonly MediaType Ggb = new MediaType("Application", "application/vnd.geogebra.file" , new [] { "ggb" } );
		public static readonly MediaType Ggt = new MediaType("Application", "application/vnd.geogebra.tool" , new [] { "ggt" } );
		public static readonly MediaType Ghf = new MediaType("Application", "application/vnd.groove-help" , new [] { "ghf" } );
		public static readonly MediaType Gif = new MediaType("Image", "image/gif" , new [] { "gif" } );
		public static readonly MediaType Gim = new MediaType("Application", "application/vnd.groove-identity-message" , new [] { "gim" } );
		public static readonly MediaType Gml = new MediaType("Application", "application/gml+xml" , new [] { "gml" } );
		public static readonly MediaType Gmx = new MediaType("Application", "application/vnd.gmx" , new [] { "gmx" } );
		public static readonly MediaType Gnumeric = new MediaType("Application", "application/x-gnumeric" , new [] { "gnumeric" } );
		public static readonly MediaType Gph = new MediaType("Application", "application/vnd.flographit" , new [] { "gph" } );
		public static readonly MediaType Gpx = new MediaType("Application", "application/gpx+xml" , new [] { "gpx" } );
		public static readonly MediaType Gqf = new MediaType("Application", "application/vnd.grafeq" , new [] { "gqf" , "gqs" } );
		public static readonly MediaType Gram = new MediaType("Application", "application/srgs" , new [] { "gram" } );
		public static readonly MediaType Gramps = new MediaType("Application", "application/x-gramps-xml" , new [] { "gramps" } );
		public static readonly MediaType Grv = new MediaType("Application", "application/vnd.groove-injector" , new [] { "grv" } );
		public static readonly MediaType Grxml = new MediaType("Application", "application/srgs+xml" , new [] { "grxml" } );
		public static readonly MediaType Gsf = new MediaType("Application", "application/x-font-ghostscript" , new [] { "gsf" } );
		public static readonly MediaType Gtar = new MediaType("Application", "application/x-gtar" , new [] { "gtar" } );
		public static readonly MediaType Gtm = new MediaType("Application", "application/vnd.groove-tool-message" , new [] { "gtm" } );
		public static readonly MediaType Gtw = new MediaType("Model", "model/vnd.gtw" , new [] { "gtw" } );
		public static readonly MediaType Gv = new MediaType("Text", "text/vnd.graphviz" , new [] { "gv" } );
		public static readonly MediaType Gxf = new MediaType("Application", "application/gxf" , new [] { "gxf" } );
		public static readonly MediaType Gxt = new MediaType("Application", "application/vnd.geonext" , new [] { "gxt" } );
		public static readonly MediaType H261 = new MediaType("Video", "video/h261" , new [] { "h261" } );
		public static readonly MediaType H263 = new MediaType("Video", "video/h263" , new [] { "h263" } );
		public static readonly MediaType H264 = new MediaType("Video", "video/h264" , new [] { "h264" } );
		public static readonly MediaType Hal = new MediaType("Application", "application/vnd.hal+xml" , new [] { "hal" } );
		public static readonly MediaType Hbci = new MediaType("Application", "application/vnd.hbci" , new [] { "hbci" } );
		public static readonly MediaType Hdf = new MediaType("Application", "application/x-hdf" , new [] { "hdf" } );
		public static readonly MediaType Hlp = new MediaType("Application", "application/winhlp" , new [] { "hlp" } );
		public static readonly MediaType Hpgl = new MediaType("Application", "application/vnd.hp-hpgl" , new [] { "hpgl" } );
		public static readonly MediaType Hpid = new MediaType("Application", "application/vnd.hp-hpid" , new [] { "hpid" } );
		public static readonly MediaType Hps = new MediaType("Application", "application/vnd.hp-hps" , new [] { "hps" } );
		public static readonly MediaType Hqx = new MediaType("Application", "application/mac-binhex40" , new [] { "hqx" } );
		public static readonly MediaType Htke = new MediaType("Application", "application/vnd.kenameaapp" , new [] { "htke" } );
		public static readonly MediaType Html = new MediaType("Text", "text/html" , new [] { "html" , "htm" } );
		public static readonly MediaType Hvd = new MediaType("Application", "application/vnd.yamaha.hv-dic" , new [] { "hvd" } );
		public static readonly MediaType Hvp = new MediaType("Application", "application/vnd.yamaha.hv-voice" , new [] { "hvp" } );
		public static readonly MediaType Hvs = new MediaType("Application", "application/vnd.yamaha.hv-script" , new [] { "hvs" } );
		public static readonly MediaType I2g = new MediaType("Application", "application/vnd.intergeo" , new [] { "i2g" } );
		public static readonly MediaType Icc = new MediaType("Application", "application/vnd.iccprofile" , new [] { "icc" , "icm" } );
		public static readonly MediaType Ico = new MediaType("Image", "image/x-icon" , new [] { "ico" } );
		public static readonly MediaType Ics = new MediaType("Text", "text/calendar" , new [] { "ics" , "ifb" } );
		public static readonly MediaType Ief = new MediaType("Image", "image/ief" , new [] { "ief" } );
		public static readonly MediaType Ifm = new MediaType("Application", "application/vnd.shana.informed.formdata" , new [] { "ifm" } );
		public static readonly MediaType Igl = new MediaType("Application", "application/vnd.igloader" , new [] { "igl" } );
		public static readonly MediaType Igm = new MediaType("Application", "application/vnd.insors.igm" , new [] { "igm" } );
		public static readonly MediaType Igs = new MediaType("Model", "model/iges" , new [] { "igs" , "iges" } );
		public static readonly MediaType Igx = new MediaType("Application", "application/vnd.micrografx.igx" , new [] { "igx" } );
		public static readonly MediaType Iif = new MediaType("Application", "application/vnd.shana.informed.interchange" , new [] { "iif" } );
		public static readonly MediaType Imp = new MediaType("Application", "application/vnd.accpac.simply.imp" , new [] { "imp" } );
		public static readonly MediaType Ims = new MediaType("Application", "application/vnd.ms-ims" , new [] { "ims" } );
		/// <summary>
		/// A C# identifier cannot begin with a digit, so this field name cannot match its extension
		/// "3dml". Lookups go by the key, so GetMediaTypesByFileExtension("3dml") finds In3dml.
		/// </summary>
		public static readonly MediaType In3dml = new MediaType("Text", "text/vnd.in3d.3dml" , new [] { "3dml" } );
		public static readonly MediaType Ink = new MediaType("Application", "application/inkml+xml" , new [] { "ink" , "inkml" } );
		public static readonly MediaType Install = new MediaType("Application", "application/x-install-instructions" , new [] { "install" } );
		public static readonly MediaType Iota = new MediaType("Application", "application/vnd.astraea-software.iota" , new [] { "iota" } );
		public static readonly MediaType Ipfix = new MediaType("Application", "application/ipfix" , new [] { "ipfix" } );
		public static readonly MediaType Ipk = new MediaType("Application", "application/vnd.shana.informed.package" , new [] { "ipk" } );
		public static readonly MediaType Irm = new MediaType("Application", "application/vnd.ibm.rights-management" , new [] { "irm" } );
		public static readonly MediaType Irp = new MediaType("Application", "application/vnd.irepository.package+xml" , new [] { "irp" } );
		public static readonly MediaType Iso = new MediaType("Application", "application/x-iso9660-image" , new [] { "iso" } );
		public static readonly MediaType Itp = new MediaType("Application", "application/vnd.shana.informed.formtemplate" , new [] { "itp" } );
		public static readonly MediaType Ivp = new MediaType("Application", "application/vnd.immervision-ivp" , new [] { "ivp" } );
		public static readonly MediaType Ivu = new MediaType("Application", "application/vnd.immervision-ivu" , new [] { "ivu" } );
		public static readonly MediaType Jad = new MediaType("Text", "text/vnd.sun.j2me.app-descriptor" , new [] { "jad" } );
		public static readonly MediaType Jam = new MediaType("Application", "application/vnd.jam" , new [] { "jam" } );
		public static readonly MediaType Jar = new MediaType("Application", "application/java-archive" , new [] { "jar" } );
		public static readonly MediaType Java = new MediaType("Text", "text/x-java-source" , new [] { "java" } );
		public static readonly MediaType Jisp = new MediaType("Application", "application/vnd.jisp" , new [] { "jisp" } );
		public static readonly MediaType Jlt = new MediaType("Application", "application/vnd.hp-jlyt" , new [] { "jlt" } );
		public static readonly MediaType Jnlp = new MediaType("Application", "application/x-java-jnlp-file" , new [] { "jnlp" } );
		public static readonly MediaType Joda = new MediaType("Application", "application/vnd.joost.joda-archive" , new [] { "joda" } );
		/// <summary>
		/// Three spellings, "jpeg", "jpg" and "jpe", all lead here. An input of ".JPG" loses its
		/// period but keeps its capitals, so it looks up "JPG" and returns an empty array.
		/// </summary>
		public static readonly MediaType Jpeg = new MediaType("Image", "image/jpeg" , new [] { "jpeg" , "jpg" , "jpe" } );
		/// <summary>
		/// Its template "video/jpeg" differs from Jpeg's "image/jpeg", so Jpgv == Jpeg is false.
		/// The two share no extension keys either, since Jpgv registers only "jpgv".
		/// </summary>
		public static readonly MediaType Jpgv = new MediaType("Video", "video/jpeg" , new [] { "jpgv" } );
		public static readonly MediaType Jpm = new MediaType("Video", "video/jpm" , new [] { "jpm" , "jpgm" } );
		/// <summary>
		/// Both "js" and "mjs" are keys for this entry, so either returns an array containing Js;
		/// equality for both goes through the single template "text/javascript".
		/// </summary>
		public static readonly MediaType Js = new MediaType("Text", "text/javascript" , new [] { "js" , "mjs" } );
		/// <summary>
		/// GetMediaTypesByTemplate("application/json") returns an array containing Json.
		/// Json.Equals("application/json") is false, however, because the string argument goes
		/// through the object overload, whose as cast yields null.
		/// </summary>
		public static readonly MediaType Json = new MediaType("Application", "application/json" , new [] { "json" } );
		public static readonly MediaType Jsonml = new MediaType("Application", "application/jsonml+json" , new [] { "jsonml" } );
		public static readonly MediaType Karbon = new MediaType("Application", "application/vnd.kde.karbon" , new [] { "karbon" } );
		public static readonly MediaType Kfo = new MediaType("Application", "application/vnd.kde.kformula" , new [] { "kfo" } );
		public static readonly MediaType Kia = new MediaType("Application", "application/vnd.kidspiration" , new [] { "kia" } );
		public static readonly MediaType Kml = new MediaType("Application", "application/vnd.google-earth.kml+xml" , new [] { "kml" } );
		public static readonly MediaType Kmz = new MediaType("Application", "application/vnd.google-earth.kmz" , new [] { "kmz" } );
		public static readonly MediaType Kne = new MediaType("Application", "application/vnd.kinar" , new [] { "kne" , "knp" } );
		public static readonly MediaType Kon = new MediaType("Application", "application/vnd.kde.kontour" , new [] { "kon" } );
		public static readonly MediaType Kpr = new MediaType("Application", "application/vnd.kde.kpresenter" , new [] { "kpr" , "kpt" } );
		public static readonly MediaType Kpxx = new MediaType("Application", "application/vnd.ds-keypoint" , new [] { "kpxx" } );
		public static readonly MediaType Ksp = new MediaType("Application", "application/vnd.kde.kspread" , new [] { "ksp" } );
		public static readonly MediaType Ktx = new MediaType("Image", "image/ktx" , new [] { "ktx" } );
		public static readonly MediaType Ktz = new MediaType("Application", "application/vnd.kahootz" , new [] { "ktz" , "ktr" } );
		public static readonly MediaType Kwd = new MediaType("Application", "application/vnd.kde.kword" , new [] { "kwd" , "kwt" } );
		public static readonly MediaType Lasxml = new MediaType("Application", "application/vnd.las.las+xml" , new [] { "lasxml" } );
		public static readonly MediaType Latex = new MediaType("Application", "application/x-latex" , new [] { "latex" } );
		public static readonly MediaType Lbd = new MediaType("Application", "application/vnd.llamagraphics.life-balance.desktop" , new [] { "lbd" } );
		public static readonly MediaType Lbe = new MediaType("Application", "application/vnd.llamagraphics.life-balance.exchange+xml" , new [] { "lbe" } );
		public static readonly MediaType Les = new MediaType("Application", "application/vnd.hhe.lesson-player" , new [] { "les" } );
		public static readonly MediaType Link66 = new MediaType("Application", "application/vnd.route66.link66+xml" , new [] { "link66" } );
		public static readonly MediaType Lnk = new MediaType("Application", "application/x-ms-shortcut" , new [] { "lnk" } );
		public static readonly MediaType Lostxml = new MediaType("Application", "application/lost+xml" , new [] { "lostxml" } );
		public static readonly MediaType Lotus123 = new MediaType("Application", "application/vnd.lotus-1-2-3" , new [] { "123" } );
		public static readonly MediaType Lrm = new MediaType("Application", "application/vnd.ms-lrm" , new [] { "lrm" } );
		public static readonly MediaType Ltf = new MediaType("Application", "application/vnd.frogans.ltf" , new [] { "ltf" } );
		public static readonly MediaType Lvp = new MediaType("Audio", "audio/vnd.lucent.voice" , new [] { "lvp" } );
		public static readonly MediaType Lwp = new MediaType("Application", "application/vnd.lotus-wordpro" , new [] { "lwp" } );
		public static readonly MediaType Lzh = new MediaType("Application", "application/x-lzh-compressed" , new [] { "lzh" , "lha" } );
		public static readonly MediaType M21 = new MediaType("Application", "application/mp21" , new [] { "m21" , "mp21" } );
		public static readonly MediaType M3u = new MediaType("Audio", "audio/x-mpegurl" , new [] { "m3u" } );
		public static readonly MediaType M3u8 = new MediaType("Application", "application/vnd.apple.mpegurl" , new [] { "m3u8" } );
		/// <summary>
		/// Its template "audio/mp4" differs from Mp4's "video/mp4" and Mp4s's "application/mp4", so
		/// the three are unequal to each other. "m4a" and "mp4a" become keys for this entry, while
		/// "mp4" is registered by Mp4.
		/// </summary>
		public static readonly MediaType M4a = new MediaType("Audio", "audio/mp4" , new [] { "m4a" , "mp4a" } );
		public static readonly MediaType M4v = new MediaType("Video", "video/x-m4v" , new [] { "m4v" } );
		public static readonly MediaType Ma = new MediaType("Application", "application/mathematica" , new [] { "ma" , "nb" , "mb" } );
		public static readonly MediaType Mads = new MediaType("Application", "application/mads+xml" , new [] { "mads" } );
		public static readonly MediaType Mag = new MediaType("Application", "application/vnd.ecowin.chart" , new [] { "mag" } );
		public static readonly MediaType Mathml = new MediaType("Application", "application/mathml+xml" , new [] { "mathml" } );
		public static readonly MediaType Mbk = new MediaType("Application", "application/vnd.mobius.mbk" , new [] { "mbk" } );
		public static readonly MediaType Mbox = new MediaType("Application", "application/mbox" , new [] { "mbox" } );
		public static readonly MediaType Mc1 = new MediaType("Application", "application/vnd.medcalcdata" , new [] { "mc1" } );
		public static readonly MediaType Mcd = new MediaType("Application", "application/vnd.mcd" , new [] { "mcd" } );
		public static readonly MediaType Mcurl = new MediaType("Text", "text/vnd.curl.mcurl" , new [] { "mcurl" } );
		public static readonly MediaType Mdb = new MediaType("Application", "application/x-msaccess" , new [] { "mdb" } );
		public static readonly MediaType Mdi = new MediaType("Image", "image/vnd.ms-modi" , new [] { "mdi" } );
		public static readonly MediaType Meta4 = new MediaType("Application", "application/metalink4+xml" , new [] { "meta4" } );
		public static readonly MediaType Metalink = new MediaType("Application", "application/metalink+xml" , new [] { "metalink" } );
		public static readonly MediaType Mets = new MediaType("Application", "application/mets+xml" , new [] { "mets" } );
		public static readonly MediaType Mfm = new MediaType("Application", "application/vnd.mfmp" , new [] { "mfm" } );
		public static readonly MediaType Mft = new MediaType("Application", "application/rpki-manifest" , new [] { "mft" } );
		public static readonly MediaType Mgp = new MediaType("Application", "application/vnd.osgeo.mapguide.package" , new [] { "mgp" } );
		public static readonly MediaType Mgz = new MediaType("Application", "application/vnd.proteus.magazine" , new [] { "mgz" } );
		public static readonly MediaType Mid = new MediaType("Audio", "audio/midi" , new [] { "mid" , "midi" , "kar" , "rmi" } );
		public static readonly MediaType Mie = new MediaType("Application", "application/x-mie" , new [] { "mie" } );
		public static readonly MediaType Mif = new MediaType("Application", "application/vnd.mif" , new [] { "mif" } );
		public static readonly MediaType Mj2 = new MediaType("Video", "video/mj2" , new [] { "mj2" , "mjp2" } );
		public static readonly MediaType Mka = new MediaType("Audio", "audio/x-matroska" , new [] { "mka" } );
		public static readonly MediaType Mkv = new MediaType("Video", "video/x-matroska" , new [] { "mkv" , "mk3d" , "mks" } );
		public static readonly MediaType Mlp = new MediaType("Application", "application/vnd.dolby.mlp" , new [] { "mlp" } );
		public static readonly MediaType Mmd = new MediaType("Application", "application/vnd.chipnuts.karaoke-mmd" , new [] { "mmd" } );
		public static readonly MediaType Mmf = new MediaType("Application", "application/vnd.smaf" , new [] { "mmf" } );
		public static readonly MediaType Mmr = new MediaType("Image", "image/vnd.fujixerox.edmics-mmr" , new [] { "mmr" } );
		public static readonly MediaType Mng = new MediaType("Video", "video/x-mng" , new [] { "mng" } );
		public static readonly MediaType Mny = new MediaType("Application", "application/x-msmoney" , new [] { "mny" } );
		public static readonly MediaType Mods = new MediaType("Application", "application/mods+xml" , new [] { "mods" } );
		public static readonly MediaType Movie = new MediaType("Video", "video/x-sgi-movie" , new [] { "movie" } );
		/// <summary>
		/// Registers "mp4", "mp4v" and "mpg4" under "video/mp4". Mp4s lists only "mp4s", so the
		/// "mp4" key does not pick it up, even though its template also ends in mp4.
		/// </summary>
		public static readonly MediaType Mp4 = new MediaType("Video", "video/mp4" , new [] { "mp4" , "mp4v" , "mpg4" } );
		public static readonly MediaType Mp4s = new MediaType("Application", "application/mp4" , new [] { "mp4s" } );
		public static readonly MediaType Mpc = new MediaType("Application", "application/vnd.mophun.certificate" , new [] { "mpc" } );
		public static readonly MediaType Mpeg = new MediaType("Video", "video/mpeg" , new [] { "mpeg" , "mpg" , "mpe" , "m1v" , "m2v" } );
		/// <summary>
		/// Six extensions, including "mp3" and "mp2", are keys for this entry under "audio/mpeg".
		/// That template differs from Mpeg's "video/mpeg", so Mpga != Mpeg is true.
		/// </summary>
		public static readonly MediaType Mpga = new MediaType("Audio", "audio/mpeg" , new [] { "mpga" , "mp2" , "mp2a" , "mp3" , "m2a" , "m3a" } );
		public static readonly MediaType Mpkg = new MediaType("Application", "application/vnd.apple.installer+xml" , new [] { "mpkg" } );
		public static readonly MediaType Mpm = new MediaType("Application", "application/vnd.blueice.multipass" , new [] { "mpm" } );
		public static readonly MediaType Mpn = new MediaType("Application", "application/vnd.mophun.application" , new [] { "mpn" } );
		public static readonly MediaType Mpp = new MediaType("Application", "application/vnd.ms-project" , new [] { "mpp" , "mpt" } );
		public static readonly MediaType Mpy = new MediaType("Application", "application/vnd.ibm.minipay" , new [] { "mpy" } );
		public static readonly MediaType Mqy = new MediaType("Application", "application/vnd.mobius.mqy" , new [] { "mqy" } );
		public static readonly MediaType Mrc = new MediaType("Application", "application/marc" , new [] { "mrc" } );
		public static readonly MediaType Mrcx = new MediaType("Application", "application/marcxml+xml" , new [] { "mrcx" } );
		public static readonly MediaType Mscml = new MediaType("Application", "application/mediaservercontrol+xml" , new [] { "mscml" } );
		public static readonly MediaType Mseed = new MediaType("Application", "application/vnd.fdsn.mseed" , new [] { "mseed" } );
		public static readonly MediaType Mseq = new MediaType("Application", "application/vnd.mseq" , new [] { "mseq" } );
		public static readonly MediaType Msf = new MediaType("Application", "application/vnd.epson.msf" , new [] { "msf" } );
		public static readonly MediaType Msh = new MediaType("Model", "model/mesh" , new [] { "msh" , "mesh" , "silo" } );
		public static readonly MediaType Msl = new MediaType("Application", "application/vnd.mobius.msl" , new [] { "msl" } );
		public static readonly MediaType Msty = new MediaType("Application", "application/vnd.muvee.style" , new [] { "msty" } );
		public static readonly MediaType Mts = new MediaType("Model", "model/vnd.mts" , new [] { "mts" } );
		public static readonly MediaType Mus = new MediaType("Application", "application/vnd.musician" , new [] { "mus" } );
		public static readonly MediaType Musicxml = new MediaType("Application", "application/vnd.recordare.musicxml+xml" , new [] { "musicxml" } );
		public static readonly MediaType Mvb = new MediaType("Application", "application/x-msmediaview" , new [] { "mvb" , "m13" , "m14" } );
		public static readonly MediaType Mwf = new MediaType("Application", "application/vnd.mfer" , new [] { "mwf" } );
		public static readonly MediaType Mxf = new MediaType("Application", "application/mxf" , new [] { "mxf" } );
		public static readonly MediaType Mxl = new MediaType("Application", "application/vnd.recordare.musicxml" , new [] { "mxl" } );
		public static readonly MediaType Mxml = new MediaType("Application", "application/xv+xml" , new [] { "mxml" , "xhvml" , "xvml" , "xvm" } );
		public static readonly MediaType Mxs = new MediaType("Application", "application/vnd.triscape.mxs" , new [] { "mxs" } );
		public static readonly MediaType Mxu = new MediaType("Video", "video/vnd.mpegurl" , new [] { "mxu" , "m4u" } );
		/// <summary>
		/// The extension key is "n-gage" with a hyphen, which a C# identifier cannot contain, while
		/// the field uses an underscore. Callers must pass the hyphenated text, because the lookup
		/// performs no character substitution.
		/// </summary>
		public static readonly MediaType N_Gage = new MediaType("Application", "application/vnd.nokia.n-gage.symbian.install" , new [] { "n-gage" } );
		public static readonly MediaType N3 = new MediaType("Text", "text/n3" , new [] { "n3" } );
		public static readonly MediaType Nbp = new MediaType("Application", "application/vnd.wolfram.player" , new [] { "nbp" } );
		public static readonly MediaType Nc = new MediaType("Application", "application/x-netcdf" , new [] { "nc" , "cdf" } );
		public static readonly MediaType Ncx = new MediaType("Application", "application/x-dtbncx+xml" , new [] { "ncx" } );
		public static readonly MediaType Nfo = new MediaType("Text", "text/x-nfo" , new [] { "nfo" } );
		public static readonly MediaType Ngdat = new MediaType("Application", "application/vnd.nokia.n-gage.data" , new [] { "ngdat" } );
		public static readonly MediaType Nlu = new MediaType("Application", "application/vnd.neurolanguage.nlu" , new [] { "nlu" } );
		public static readonly MediaType Nml = new MediaType("Application", "application/vnd.enliven" , new [] { "nml" } );
		public static readonly MediaType Nnd = new MediaType("Application", "application/vnd.noblenet-directory" , new [] { "nnd" } );
		public static readonly MediaType Nns = new MediaType("Application", "application/vnd.noblenet-sealer" , new [] { "nns" } );
		public static readonly MediaType Nnw = new MediaType("Application", "application/vnd.noblenet-web" , new [] { "nnw" } );
		public static readonly MediaType Npx = new MediaType("Image", "image/vnd.net-fpx" , new [] { "npx" } );
		public static readonly MediaType Nsc = new MediaType("Application", "application/x-conference" , new [] { "nsc" } );
		public static readonly MediaType Nsf = new MediaType("Application", "application/vnd.lotus-notes" , new [] { "nsf" } );
		public static readonly MediaType Ntf = new MediaType("Application", "application/vnd.nitf" , new [] { "ntf" , "nitf" } );
		public static readonly MediaType Nzb = new MediaType("Application", "application/x-nzb" , new [] { "nzb" } );
		public static readonly MediaType Oa2 = new MediaType("Application", "application/vnd.fujitsu.oasys2" , new [] { "oa2" } );
		public static readonly MediaType Oa3 = new MediaType("Application", "application/vnd.fujitsu.oasys3" , new [] { "oa3" } );
		public static readonly MediaType Oas = new MediaType("Application", "application/vnd.fujitsu.oasys" , new [] { "oas" } );
		public static readonly MediaType Obd = new MediaType("Application", "application/x-msbinder" , new [] { "obd" } );
		public static readonly MediaType Obj = new MediaType("Application", "application/x-tgif" , new [] { "obj" } );
		public static readonly MediaType Oda = new MediaType("Application", "application/oda" , new [] { "oda" } );
		public static readonly MediaType Odb = new MediaType("Application", "application/vnd.oasis.opendocument.database" , new [] { "odb" } );
		public static readonly MediaType Odc = new MediaType("Application", "application/vnd.oasis.opendocument.chart" , new [] { "odc" } );
		public static readonly MediaType Odf = new MediaType("Application", "application/vnd.oasis.opendocument.formula" , new [] { "odf" } );
		public static readonly MediaType Odft = new MediaType("Application", "application/vnd.oasis.opendocument.formula-template" , new [] { "odft" } );
		public static readonly MediaType Odg = new MediaType("Application", "application/vnd.oasis.opendocument.graphics" , new [] { "odg" } );
		public static readonly MediaType Odi = new MediaType("Application", "application/vnd.oasis.opendocument.image" , new [] { "odi" } );
		public static readonly MediaType Odm = new MediaType("Application", "application/vnd.oasis.opendocument.text-master" , new [] { "odm" } );
		public static readonly MediaType Odp = new MediaType("Application", "application/vnd.oasis.opendocument.presentation" , new [] { "odp" } );
		public static readonly MediaType Ods = new MediaType("Application", "application/vnd.oasis.opendocument.spreadsheet" , new [] { "ods" } );
		public static readonly MediaType Odt = new MediaType("Application", "application/vnd.oasis.opendocument.text" , new [] { "odt" } );
		/// <summary>
		/// Of the three entries built on ogg templates, only this one lists "ogg" as an extension,
		/// so GetMediaTypesByFileExtension("ogg") returns an array containing Oga. Ogv and Ogx are
		/// reached through "ogv", "ogx" or their own templates.
		/// </summary>
		public static readonly MediaType Oga = new MediaType("Audio", "audio/ogg" , new [] { "oga" , "ogg" , "spx" , "opus" } );
		public static readonly MediaType Ogv = new MediaType("Video", "video/ogg" , new [] { "ogv" } );
		public static readonly MediaType Ogx = new MediaType("Application", "application/ogg" , new [] { "ogx" } );
		public static readonly MediaType Omdoc = new MediaType("Application", "application/omdoc+xml" , new [] { "omdoc" } );
		public static readonly MediaType Onetoc = new MediaType("Application", "application/onenote" , new [] { "onetoc" , "onetoc2" , "onetmp" , "onepkg" } );
		public static readonly MediaType Opf = new MediaType("Application", "application/oebps-package+xml" , new [] { "opf" } );
		public static readonly MediaType Opml = new MediaType("Text", "text/x-opml" , new [] { "opml" } );
		public static readonly MediaType Org = new MediaType("Application", "application/vnd.lotus-organizer" , new [] { "org" } );
		public static readonly MediaType Osf = new MediaType("Application", "application/vnd.yamaha.openscoreformat" , new [] { "osf" } );
		public static readonly MediaType Osfpvg = new MediaType("Application", "application/vnd.yamaha.openscoreformat.osfpvg+xml" , new [] { "osfpvg" } );
		public static readonly MediaType Otc = new MediaType("Application", "application/vnd.oasis.opendocument.chart-template" , new [] { "otc" } );
		/// <summary>
		/// The "Font" type name sits beside the "font/otf" template. Only the template is compared
		/// for equality, so Otf != Ttf because "font/otf" and "font/ttf" differ.
		/// </summary>
		public static readonly MediaType Otf = new MediaType("Font", "font/otf" , new [] { "otf" } );
		public static readonly MediaType Otg = new MediaType("Application", "application/vnd.oasis.opendocument.graphics-template" , new [] { "otg" } );
		public static readonly MediaType Oth = new MediaType("Application", "application/vnd.oasis.opendocument.text-web" , new [] { "oth" } );
		public static readonly MediaType Oti = new MediaType("Application", "application/vnd.oasis.opendocument.image-template" , new [] { "oti" } );
		public static readonly MediaType Otp = new MediaType("Application", "application/vnd.oasis.opendocument.presentation-template" , new [] { "otp" } );
		public static readonly MediaType Ots = new MediaType("Application", "application/vnd.oasis.opendocument.spreadsheet-template" , new [] { "ots" } );
		public static readonly MediaType Ott = new MediaType("Application", "application/vnd.oasis.opendocument.text-template" , new [] { "ott" } );
		public static readonly MediaType Oxps = new MediaType("Application", "application/oxps" , new [] { "oxps" } );
		public static readonly MediaType Oxt = new MediaType("Application", "application/vnd.openofficeorg.extension" , new [] { "oxt" } );
		/// <summary>
		/// The extensions "p" and "pas" both map here. One-letter extensions are ordinary keys, and
		/// the period trimming in the lookup turns ".p" into "p".
		/// </summary>
		public static readonly MediaType P = new MediaType("Text", "text/x-pascal" , new [] { "p" , "pas" } );
		public static readonly MediaType P10 = new MediaType("Application", "application/pkcs10" , new [] { "p10" } );
		public static readonly MediaType P12 = new MediaType("Application", "application/x-pkcs12" , new [] { "p12" , "pfx" } );
		public static readonly MediaType P7b = new MediaType("Application", "application/x-pkcs7-certificates" , new [] { "p7b" , "spc" } );
		public static readonly MediaType P7m = new MediaType("Application", "application/pkcs7-mime" , new [] { "p7m" , "p7c" } );
		public static readonly MediaType P7r = new MediaType("Application", "application/x-pkcs7-certreqresp" , new [] { "p7r" } );
		public static readonly MediaType P7s = new MediaType("Application", "application/pkcs7-signature" , new [] { "p7s" } );
		public static readonly MediaType P8 = new MediaType("Application", "application/pkcs8" , new [] { "p8" } );
		public static readonly MediaType Paw = new MediaType("Application", "application/vnd.pawaafile" , new [] { "paw" } );
		public static readonly MediaType Pbd = new MediaType("Application", "application/vnd.powerbuilder6" , new [] { "pbd" } );
		public static readonly MediaType Pbm = new MediaType("Image", "image/x-portable-bitmap" , new [] { "pbm" } );
		/// <summary>
		/// Three keys, "pcap", "cap" and "dmp", each lead to this entry, and each lookup copies the
		/// stored list into a fresh array.
		/// </summary>
		public static readonly MediaType Pcap = new MediaType("Application", "application/vnd.tcpdump.pcap" , new [] { "pcap" , "cap" , "dmp" } );
		public static readonly MediaType Pcf = new MediaType("Application", "application/x-font-pcf" , new [] { "pcf" } );
		public static readonly MediaType Pcl = new MediaType("Application", "application/vnd.hp-pcl" , new [] { "pcl" } );
		public static readonly MediaType Pclxl = new MediaType("Application", "application/vnd.hp-pclxl" , new [] { "pclxl" } );
		public static readonly MediaType Pcurl = new MediaType("Application", "application/vnd.curl.pcurl" , new [] { "pcurl" } );
		public static readonly MediaType Pcx = new MediaType("Image", "image/x-pcx" , new [] { "pcx" } );
		public static readonly MediaType Pdb = new MediaType("Application", "application/vnd.palm" , new [] { "pdb" , "pqa" , "oprc" } );
		/// <summary>
		/// One extension and one template: "pdf" and "application/pdf" each lead here. "PDF" and
		/// "Application/PDF" return empty arrays because both maps compare keys case-sensitively,
		/// even though Equals would accept the second spelling.
		/// </summary>
		public static readonly MediaType Pdf = new MediaType("Application", "application/pdf" , new [] { "pdf" } );
		public static readonly MediaType Pfa = new MediaType("Application", "application/x-font-type1" , new [] { "pfa" , "pfb" , "pfm" , "afm" } );
		public static readonly MediaType Pfr = new MediaType("Application", "application/font-tdpfr" , new [] { "pfr" } );
		public static readonly MediaType Pgm = new MediaType("Image", "image/x-portable-graymap" , new [] { "pgm" } );
		public static readonly MediaType Pgn = new MediaType("Application", "application/x-chess-pgn" , new [] { "pgn" } );
		public static readonly MediaType Pgp = new MediaType("Application", "application/pgp-encrypted" , new [] { "pgp" } );
		public static readonly MediaType Pic = new MediaType("Image", "image/x-pict" , new [] { "pic" , "pct" } );
		public static readonly MediaType Pki = new MediaType("Application", "application/pkixcmp" , new [] { "pki" } );
		public static readonly MediaType Pkipath = new MediaType("Application", "application/pkix-pkipath" , new [] { "pkipath" } );
		public static readonly MediaType Plb = new MediaType("Application", "application/vnd.3gpp.pic-bw-large" , new [] { "plb" } );
		public static readonly MediaType Plc = new MediaType("Application", "application/vnd.mobius.plc" , new [] { "plc" } );
		public static readonly MediaType Plf = new MediaType("Application", "application/vnd.pocketlearn" , new [] { "plf" } );
		public static readonly MediaType Pls = new MediaType("Application", "application/pls+xml" , new [] { "pls" } );
		public static readonly MediaType Pml = new MediaType("Application", "application/vnd.ctc-posml" , new [] { "pml" } );
		public static readonly MediaType Png = new MediaType("Image", "image/png" , new [] { "png" } );
		public static readonly MediaType Pnm = new MediaType("Image", "image/x-portable-anymap" , new [] { "pnm" } );
		public static readonly MediaType Portpkg = new MediaType("Application", "application/vnd.macports.portpkg" , new [] { "portpkg" } );
		public static readonly MediaType Potm = new MediaType("Application", "application/vnd.ms-powerpoint.template.macroenabled.12" , new [] { "potm" } );
		public static readonly MediaType Potx = new MediaType("Application", "application/vnd.openxmlformats-officedocument.presentationml.template" , new [] { "potx" } );
		public static readonly MediaType Ppam = new MediaType("Application", "application/vnd.ms-powerpoint.addin.macroenabled.12" , new [] { "ppam" } );
		public static readonly MediaType Ppd = new MediaType("Application", "application/vnd.cups-ppd" , new [] { "ppd" } );
		public static readonly MediaType Ppm = new MediaType("Image", "image/x-portable-pixmap" , new [] { "ppm" } );
		public static readonly MediaType Ppsm = new MediaType("Application", "application/vnd.ms-powerpoint.slideshow.macroenabled.12" , new [] { "ppsm" } );
		public static readonly MediaType Ppsx = new MediaType("Application", "application/vnd.openxmlformats-officedocument.presentationml.slideshow" , new [] { "ppsx" } );
		public static readonly MediaType Ppt = new MediaType("Application", "application/vnd.ms-powerpoint" , new [] { "ppt" , "pps" , "pot" } );
		public static readonly MediaType Pptm = new MediaType("Application", "application/vnd.ms-powerpoint.presentation.macroenabled.12" , new [] { "pptm" } );
		public static readonly MediaType Pptx = new MediaType("Application", "application/vnd.openxmlformats-officedocument.presentationml.presentation" , new [] { "pptx" } );
		public static readonly MediaType Prc = new MediaType("Application", "application/x-mobipocket-ebook" , new [] { "prc" , "mobi" } );
		public static readonly MediaType Pre = new MediaType("Application", "application/vnd.lotus-freelance" , new [] { "pre" } );
		public static readonly MediaType Prf = new MediaType("Application", "application/pics-rules" , new [] { "prf" } );
		public static readonly MediaType Psb = new MediaType("Application", "application/vnd.3gpp.pic-bw-small" , new [] { "psb" } );
		public static readonly MediaType Psd = new MediaType("Image", "image/vnd.adobe.photoshop" , new [] { "psd" } );
		public static readonly MediaType Psf = new MediaType("Application", "application/x-font-linux-psf" , new [] { "psf" } );
		public static readonly MediaType Pskcxml = new MediaType("Application", "application/pskc+xml" , new [] { "pskcxml" } );
		public static readonly MediaType Ptid = new MediaType("Application", "application/vnd.pvi.ptid1" , new [] { "ptid" } );
		public static readonly MediaType Pub = new MediaType("Application", "application/x-mspublisher" , new [] { "pub" } );
		public static readonly MediaType Pvb = new MediaType("Application", "application/vnd.3gpp.pic-bw-var" , new [] { "pvb" } );
		public static readonly MediaType Pwn = new MediaType("Application", "application/vnd.3m.post-it-notes" , new [] { "pwn" } );
		public static readonly MediaType Pya = new MediaType("Audio", "audio/vnd.ms-playready.media.pya" , new [] { "pya" } );
		public static readonly MediaType Pyv = new MediaType("Video", "video/vnd.ms-playready.media.pyv" , new [] { "pyv" } );
		public static readonly MediaType Qam = new MediaType("Application", "application/vnd.epson.quickanime" , new [] { "qam" } );
		public static readonly MediaType Qbo = new MediaType("Application", "application/vnd.intu.qbo" , new [] { "qbo" } );
		public static readonly MediaType Qfx = new MediaType("Application", "application/vnd.intu.qfx" , new [] { "qfx" } );
		public static readonly MediaType Qps = new MediaType("Application", "application/vnd.publishare-delta-tree" , new [] { "qps" } );
		/// <summary>
		/// Both "qt" and "mov" become keys for Qt. A caller holding a file name must pass only the
		/// extension: the lookup trims leading periods but does not split off a name, so "clip.mov"
		/// finds nothing.
		/// </summary>
		public static readonly MediaType Qt = new MediaType("Video", "video/quicktime" , new [] { "qt" , "mov" } );
		public static readonly MediaType Qxd = new MediaType("Application", "application/vnd.quark.quarkxpress" , new [] { "qxd" , "qxt" , "qwd" , "qwt" , "qxl" , "qxb" } );
		public static readonly MediaType Ram = new MediaType("Audio", "audio/x-pn-realaudio" , new [] { "ram" , "ra" } );
		public static readonly MediaType Rar = new MediaType("Application", "application/x-rar-compressed" , new [] { "rar" } );
		public static readonly MediaType Ras = new MediaType("Image", "image/x-cmu-raster" , new [] { "ras" } );
		public static readonly MediaType Rcprofile = new MediaType("Application", "application/vnd.ipunplugged.rcprofile" , new [] { "rcprofile" } );
		public static readonly MediaType Rdf = new MediaType("Application", "application/rdf+xml" , new [] { "rdf" } );
		public static readonly MediaType Rdz = new MediaType("Application", "application/vnd.data-vision.rdz" , new [] { "rdz" } );
		public static readonly MediaType Rep = new MediaType("Application", "application/vnd.businessobjects" , new [] { "rep" } );
		public static readonly MediaType Res = new MediaType("Application", "application/x-dtbresource+xml" , new [] { "res" } );
		public static readonly MediaType Rgb = new MediaType("Image", "image/x-rgb" , new [] { "rgb" } );
		public static readonly MediaType Rif = new MediaType("Application", "application/reginfo+xml" , new [] { "rif" } );
		public static readonly MediaType Rip = new MediaType("Audio", "audio/vnd.rip" , new [] { "rip" } );
		public static readonly MediaType Ris = new MediaType("Application", "application/x-research-info-systems" , new [] { "ris" } );
		public static readonly MediaType Rl = new MediaType("Application", "application/resource-lists+xml" , new [] { "rl" } );
		public static readonly MediaType Rlc = new MediaType("Image", "image/vnd.fujixerox.edmics-rlc" , new [] { "rlc" } );
		public static readonly MediaType Rld = new MediaType("Application", "application/resource-lists-diff+xml" , new [] { "rld" } );
		public static readonly MediaType Rm = new MediaType("Application", "application/vnd.rn-realmedia" , new [] { "rm" } );
		public static readonly MediaType Rmp = new MediaType("Audio", "audio/x-pn-realaudio-plugin" , new [] { "rmp" } );
		public static readonly MediaType Rms = new MediaType("Application", "application/vnd.jcp.javame.midlet-rms" , new [] { "rms" } );
		public static readonly MediaType Rmvb = new MediaType("Application", "application/vnd.rn-realmedia-vbr" , new [] { "rmvb" } );
		public static readonly MediaType Rnc = new MediaType("Application", "application/relax-ng-compact-syntax" , new [] { "rnc" } );
		public static readonly MediaType Roa = new MediaType("Application", "application/rpki-roa" , new [] { "roa" } );
		public static readonly MediaType Rp9 = new MediaType("Application", "application/vnd.cloanto.rp9" , new [] { "rp9" } );
		public static readonly MediaType Rpss = new MediaType("Application", "application/vnd.nokia.radio-presets" , new [] { "rpss" } );
		public static readonly MediaType Rpst = new MediaType("Application", "application/vnd.nokia.radio-preset" , new [] { "rpst" } );
		public static readonly MediaType Rq = new MediaType("Application", "application/sparql-query" , new [] { "rq" } );
		public static readonly MediaType Rs = new MediaType("Application", "application/rls-services+xml" , new [] { "rs" } );
		public static readonly MediaType Rsd = new MediaType("Application", "application/rsd+xml" , new [] { "rsd" } );
		public static readonly MediaType Rss = new MediaType("Application", "application/rss+xml" , new [] { "rss" } );
		public static readonly MediaType Rtf = new MediaType("Application", "application/rtf" , new [] { "rtf" } );
		public static readonly MediaType Rtx = new MediaType("Text", "text/richtext" , new [] { "rtx" } );
		/// <summary>
		/// The two extensions, "s" and "asm", map to the template "text/x-asm". As with the other
		/// one-letter fields, the name S plays no part in lookups, which go by these strings.
		/// </summary>
		public static readonly MediaType S = new MediaType("Text", "text/x-asm" , new [] { "s" , "asm" } );
		public static readonly MediaType S3m = new MediaType("Audio", "audio/s3m" , new [] { "s3m" } );
		public static readonly MediaType Saf = new MediaType("Application", "application/vnd.yamaha.smaf-audio" , new [] { "saf" } );
		public static readonly MediaType Sbml = new MediaType("Application", "application/sbml+xml" , new [] { "sbml" } );
		public static readonly MediaType Sc = new MediaType("Application", "application/vnd.ibm.secure-container" , new [] { "sc" } );
		public static readonly MediaType Scd = new MediaType("Application", "application/x-msschedule" , new [] { "scd" } );
		public static readonly MediaType Scm = new MediaType("Application", "application/vnd.lotus-screencam" , new [] { "scm" } );
		public static readonly MediaType Scq = new MediaType("Application", "application/scvp-cv-request" , new [] { "scq" } );
		public static readonly MediaType Scs = new MediaType("Application", "application/scvp-cv-response" , new [] { "scs" } );
		public static readonly MediaType Scurl = new MediaType("Text", "text/vnd.curl.scurl" , new [] { "scurl" } );
		public static readonly MediaType Sda = new MediaType("Application", "application/vnd.stardivision.draw" , new [] { "sda" } );
		public static readonly MediaType Sdc = new MediaType("Application", "application/vnd.stardivision.calc" , new [] { "sdc" } );
		public static readonly MediaType Sdd = new MediaType("Application", "application/vnd.stardivision.impress" , new [] { "sdd" } );
		public static readonly MediaType Sdkm = new MediaType("Application", "application/vnd.solent.sdkm+xml" , new [] { "sdkm" , "sdkd" } );
		public static readonly MediaType Sdp = new MediaType("Application", "application/sdp" , new [] { "sdp" } );
		public static readonly MediaType Sdw = new MediaType("Application", "application/vnd.stardivision.writer" , new [] { "sdw" , "vor" } );
		public static readonly MediaType See = new MediaType("Application", "application/vnd.seemail" , new [] { "see" } );
		public static readonly MediaType Seed = new MediaType("Application", "application/vnd.fdsn.seed" , new [] { "seed" , "dataless" } );
		public static readonly MediaType Sema = new MediaType("Application", "application/vnd.sema" , new [] { "sema" } );
		public static readonly MediaType Semd = new MediaType("Application", "application/vnd.semd" , new [] { "semd" } );
		public static readonly MediaType Semf = new MediaType("Application", "application/vnd.semf" , new [] { "semf" } );
		public static readonly MediaType Ser = new MediaType("Application", "application/java-serialized-object" , new [] { "ser" } );
		public static readonly MediaType Setpay = new MediaType("Application", "application/set-payment-initiation" , new [] { "setpay" } );
		public static readonly MediaType Setreg = new MediaType("Application", "application/set-registration-initiation" , new [] { "setreg" } );
		/// <summary>
		/// The field name differs from the stored extension "7z", and only the extension is a map
		/// key. So "7z" or ".7z" finds this entry, while the text "SevenZip" finds nothing.
		/// </summary>
		public static readonly MediaType SevenZip = new MediaType("Application", "application/x-7z-compressed" , new [] { "7z" } );
		/// <summary>
		/// The extension key is "sfd-hdstx" with a hyphen, while the field uses an underscore.
		/// Callers must pass the hyphenated form, since the lookup does no character substitution.
		/// </summary>
		public static readonly MediaType Sfd_Hdstx = new MediaType("Application", "application/vnd.hydrostatix.sof-data" , new [] { "sfd-hdstx" } );
		public static readonly MediaType Sfs = new MediaType("Application", "application/vnd.spotfire.sfs" , new [] { "sfs" } );
		public static readonly MediaType Sfv = new MediaType("Text", "text/x-sfv" , new [] { "sfv" } );
		public static readonly MediaType Sgi = new MediaType("Image", "image/sgi" , new [] { "sgi" } );
		public static readonly MediaType Sgl = new MediaType("Application", "application/vnd.stardivision.writer-global" , new [] { "sgl" } );
		public static readonly MediaType Sgml = new MediaType("Text", "text/sgml" , new [] { "sgml" , "sgm" } );
		public static readonly MediaType Sh = new MediaType("Application", "application/x-sh" , new [] { "sh" } );
		public static readonly MediaType Shar = new MediaType("Application", "application/x-shar" , new [] { "shar" } );
		public static readonly MediaType Shf = new MediaType("Application", "application/shf+xml" , new [] { "shf" } );
		public static readonly MediaType Sid = new MediaType("Image", "image/x-mrsid-image" , new [] { "sid" } );
		public static readonly MediaType Sil = new MediaType("Audio", "audio/silk" , new [] { "sil" } );
		public static readonly MediaType Sis = new MediaType("Application", "application/vnd.symbian.install" , new [] { "sis" , "sisx" } );
		public static readonly MediaType Sit = new MediaType("Application", "application/x-stuffit" , new [] { "sit" } );
		public static readonly MediaType Sitx = new MediaType("Application", "application/x-stuffitx" , new [] { "sitx" } );
		public static readonly MediaType Skp = new MediaType("Application", "application/vnd.koan" , new [] { "skp" , "skd" , "skt" , "skm" } );
		public static readonly MediaType Sldm = new MediaType("Application", "application/vnd.ms-powerpoint.slide.macroenabled.12" , new [] { "sldm" } );
		public static readonly MediaType Sldx = new MediaType("Application", "application/vnd.openxmlformats-officedocument.presentationml.slide" , new [] { "sldx" } );
		public static readonly MediaType Slt = new MediaType("Application", "application/vnd.epson.salt" , new [] { "slt" } );
		public static readonly MediaType Sm = new MediaType("Application", "application/vnd.stepmania.stepchart" , new [] { "sm" } );
		public static readonly MediaType Smf = new MediaType("Application", "application/vnd.stardivision.math" , new [] { "smf" } );
		public static readonly MediaType Smi = new MediaType("Application", "application/smil+xml" , new [] { "smi" , "smil" } );
		public static readonly MediaType Smv = new MediaType("Video", "video/x-smv" , new [] { "smv" } );
		public static readonly MediaType Smzip = new MediaType("Application", "application/vnd.stepmania.package" , new [] { "smzip" } );
		public static readonly MediaType Snf = new MediaType("Application", "application/x-font-snf" , new [] { "snf" } );
		public static readonly MediaType Spf = new MediaType("Application", "application/vnd.yamaha.smaf-phrase" , new [] { "spf" } );
		public static readonly MediaType Spl = new MediaType("Application", "application/x-futuresplash" , new [] { "spl" } );
		public static readonly MediaType Spot = new MediaType("Text", "text/vnd.in3d.spot" , new [] { "spot" } );
		public static readonly MediaType Spp = new MediaType("Application", "application/scvp-vp-response" , new [] { "spp" } );
		public static readonly MediaType Spq = new MediaType("Application", "application/scvp-vp-request" , new [] { "spq" } );
		public static readonly MediaType Sql = new MediaType("Application", "application/x-sql" , new [] { "sql" } );
		public static readonly MediaType Src = new MediaType("Application", "application/x-wais-source" , new [] { "src" } );
		public static readonly MediaType Srt = new MediaType("Application", "application/x-subrip" , new [] { "srt" } );
		public static readonly MediaType Sru = new MediaType("Application", "application/sru+xml" , new [] { "sru" } );
		public static readonly MediaType Srx = new MediaType("Application", "application/sparql-results+xml" , new [] { "srx" } );
		public static readonly MediaType Ssdl = new MediaType("Application", "application/ssdl+xml" , new [] { "ssdl" } );
		public static readonly MediaType Sse = new MediaType("Application", "application/vnd.kodak-descriptor" , new [] { "sse" } );
		public static readonly MediaType Ssf = new MediaType("Application", "application/vnd.epson.ssf" , new [] { "ssf" } );
		public static readonly MediaType Ssml = new MediaType("Application", "application/ssml+xml" , new [] { "ssml" } );
		public static readonly MediaType St = new MediaType("Application", "application/vnd.sailingtracker.track" , new [] { "st" } );
		public static readonly MediaType Stc = new MediaType("Application", "application/vnd.sun.xml.calc.template" , new [] { "stc" } );
		public static readonly MediaType Std = new MediaType("Application", "application/vnd.sun.xml.draw.template" , new [] { "std" } );
		public static readonly MediaType Stf = new MediaType("Application", "application/vnd.wt.stf" , new [] { "stf" } );
		public static readonly MediaType Sti = new MediaType("Application", "application/vnd.sun.xml.impress.template" , new [] { "sti" } );
		public static readonly MediaType Stk = new MediaType("Application", "application/hyperstudio" , new [] { "stk" } );
		public static readonly MediaType Stl = new MediaType("Application", "application/vnd.ms-pki.stl" , new [] { "stl" } );
		public static readonly MediaType Str = new MediaType("Application", "application/vnd.pg.format" , new [] { "str" } );
		public static readonly MediaType Stw = new MediaType("Application", "application/vnd.sun.xml.writer.template" , new [] { "stw" } );
		/// <summary>
		/// This is the first of two entries listing "sub". It is initialized earlier, so it is
		/// appended to that key's list first and leads the array
		/// GetMediaTypesByFileExtension("sub") returns.
		/// </summary>
		public static readonly MediaType SubImage = new MediaType("Image", "image/vnd.dvb.subtitle" , new [] { "sub" } );
		/// <summary>
		/// Appended second to the "sub" list, after SubImage. The two stay distinct under equality
		/// because their templates, "image/vnd.dvb.subtitle" and "text/vnd.dvb.subtitle", differ,
		/// so a lookup of "sub" returns two unequal results.
		/// </summary>
		public static readonly MediaType SubText = new MediaType("Text", "text/vnd.dvb.subtitle" , new [] { "sub" } );
		public static readonly MediaType Sus = new MediaType("Application", "application/vnd.sus-calendar" , new [] { "sus" , "susp" } );
		public static readonly MediaType Sv4cpio = new MediaType("Application", "application/x-sv4cpio" , new [] { "sv4cpio" } );
		public static readonly MediaType Sv4crc = new MediaType("Application", "application/x-sv4crc" , new [] { "sv4crc" } );
		public static readonly MediaType Svc = new MediaType("Application", "application/vnd.dvb.service" , new [] { "svc" } );
		public static readonly MediaType Svd = new MediaType("Application", "application/vnd.svd" , new [] { "svd" } );
		/// <summary>
		/// Both "svg" and "svgz" lead to the template "image/svg+xml", and GetMediaTypesByTemplate
		/// needs the full text including "+xml".
		/// </summary>
		public static readonly MediaType Svg = new MediaType("Image", "image/svg+xml" , new [] { "svg" , "svgz" } );
		public static readonly MediaType Swf = new MediaType("Application", "application/x-shockwave-flash" , new [] { "swf" } );
		public static readonly MediaType Swi = new MediaType("Application", "application/vnd.aristanetworks.swi" , new [] { "swi" } );
		public static readonly MediaType Sxc = new MediaType("Application", "application/vnd.sun.xml.calc" , new [] { "sxc" } );
		public static readonly MediaType Sxd = new MediaType("Application", "application/vnd.sun.xml.draw" , new [] { "sxd" } );
		public static readonly MediaType Sxg = new MediaType("Application", "application/vnd.sun.xml.writer.global" , new [] { "sxg" } );
		public static readonly MediaType Sxi = new MediaType("Application", "application/vnd.sun.xml.impress" , new [] { "sxi" } );
		public static readonly MediaType Sxm = new MediaType("Application", "application/vnd.sun.xml.math" , new [] { "sxm" } );
		public static readonly MediaType Sxw = new MediaType("Application", "application/vnd.sun.xml.writer" , new [] { "sxw" } );
		/// <summary>
		/// Six extensions, from the one-letter "t" to "roff", become keys for this entry, so a
		/// lookup of "man" or "ms" returns an array containing T.
		/// </summary>
		public static readonly MediaType T = new MediaType("Text", "text/troff" , new [] { "t" , "tr" , "roff" , "man" , "me" , "ms" } );
		public static readonly MediaType T3 = new MediaType("Application", "application/x-t3vm-image" , new [] { "t3" } );
		public static readonly MediaType Taglet = new MediaType("Application", "application/vnd.mynfc" , new [] { "taglet" } );
		public static readonly MediaType Tao = new MediaType("Application", "application/vnd.tao.intent-module-archive" , new [] { "tao" } );
		public static readonly MediaType Tar = new MediaType("Application", "application/x-tar" , new [] { "tar" } );
		public static readonly MediaType Tcap = new MediaType("Application", "application/vnd.3gpp2.tcap" , new [] { "tcap" } );
		public static readonly MediaType Tcl = new MediaType("Application", "application/x-tcl" , new [] { "tcl" } );
		public static readonly MediaType Teacher = new MediaType("Application", "application/vnd.smart.teacher" , new [] { "teacher" } );
		public static readonly MediaType Tei = new MediaType("Application", "application/tei+xml" , new [] { "tei" , "teicorpus" } );
		public static readonly MediaType Tex = new MediaType("Application", "application/x-tex" , new [] { "tex" } );
		public static readonly MediaType Texinfo = new MediaType("Application", "application/x-texinfo" , new [] { "texinfo" , "texi" } );
		public static readonly MediaType Tfi = new MediaType("Application", "application/thraud+xml" , new [] { "tfi" } );
		public static readonly MediaType Tfm = new MediaType("Application", "application/x-tex-tfm" , new [] { "tfm" } );
		public static readonly MediaType Tga = new MediaType("Image", "image/x-tga" , new [] { "tga" } );
		public static readonly MediaType Thmx = new MediaType("Application", "application/vnd.ms-officetheme" , new [] { "thmx" } );
		/// <summary>
		/// A C# identifier cannot begin with a digit, so the field name cannot match its extension
		/// "3g2"; lookups use "3g2". Its template "video/3gpp2" differs from ThreeGp's
		/// "video/3gpp", so the two are unequal.
		/// </summary>
		public static readonly MediaType ThreeG2 = new MediaType("Video", "video/3gpp2" , new [] { "3g2" } );
		public static readonly MediaType ThreeGp = new MediaType("Video", "video/3gpp" , new [] { "3gp" } );
		public static readonly MediaType Tiff = new MediaType("Image", "image/tiff" , new [] { "tiff" , "tif" } );
		public static readonly MediaType Tmo = new MediaType("Application", "application/vnd.tmobile-livetv" , new [] { "tmo" } );
		public static readonly MediaType Torrent = new MediaType("Application", "application/x-bittorrent" , new [] { "torrent" } );
		public static readonly MediaType Tpl = new MediaType("Application", "application/vnd.groove-tool-template" , new [] { "tpl" } );
		public static readonly MediaType Tpt = new MediaType("Application", "application/vnd.trid.tpt" , new [] { "tpt" } );
		public static readonly MediaType Tra = new MediaType("Application", "application/vnd.trueapp" , new [] { "tra" } );
		public static readonly MediaType Trm = new MediaType("Application", "application/x-msterminal" , new [] { "trm" } );
		public static readonly MediaType Tsd = new MediaType("Application", "application/timestamped-data" , new [] { "tsd" } );
		public static readonly MediaType Tsv = new MediaType("Text", "text/tab-separated-values" , new [] { "tsv" } );
		public static readonly MediaType Ttc = new MediaType("Font", "font/collection" , new [] { "ttc" } );
		public static readonly MediaType Ttf = new MediaType("Font", "font/ttf" , new [] { "ttf" } );
		public static readonly MediaType Ttl = new MediaType("Text", "text/turtle" , new [] { "ttl" } );
		public static readonly MediaType Twd = new MediaType("Application", "application/vnd.simtech-mindmapper" , new [] { "twd" , "twds" } );
		public static readonly MediaType Txd = new MediaType("Application", "application/vnd.genomatix.tuxedo" , new [] { "txd" } );
		public static readonly MediaType Txf = new MediaType("Application", "application/vnd.mobius.txf" , new [] { "txf" } );
		/// <summary>
		/// Seven extensions, including short general words such as "in", "list" and "log", are keys
		/// for this entry. A lookup of any of them returns an array containing Txt, and ".log" is
		/// trimmed to "log" first.
		/// </summary>
		public static readonly MediaType Txt = new MediaType("Text", "text/plain" , new [] { "txt" , "text" , "conf" , "def" , "list" , "log" , "in" } );
		public static readonly MediaType Ufd = new MediaType("Application", "application/vnd.ufdl" , new [] { "ufd" , "ufdl" } );
		public static readonly MediaType Ulx = new MediaType("Application", "application/x-glulx" , new [] { "ulx" } );
		public static readonly MediaType Umj = new MediaType("Application", "application/vnd.umajin" , new [] { "umj" } );
		public static readonly MediaType Unityweb = new MediaType("Application", "application/vnd.unity" , new [] { "unityweb" } );
		public static readonly MediaType Uoml = new MediaType("Application", "application/vnd.uoml+xml" , new [] { "uoml" } );
		/// <summary>
		/// Inside this class, the simple name Uri in an expression resolves to this field before
		/// any type from the System namespace. Code here that needs static members of System.Uri
		/// therefore has to write the qualified name. The extensions "uri", "uris" and "urls" map
		/// to "text/uri-list".
		/// </summary>
		public static readonly MediaType Uri = new MediaType("Text", "text/uri-list" , new [] { "uri" , "uris" , "urls" } );
		public static readonly MediaType Ustar = new MediaType("Application", "application/x-ustar" , new [] { "ustar" } );
		public static readonly MediaType Utz = new MediaType("Application", "application/vnd.uiq.theme" , new [] { "utz" } );
		public static readonly MediaType Uu = new MediaType("Text", "text/x-uuencode" , new [] { "uu" } );
		public static readonly MediaType Uva = new MediaType("Audio", "audio/vnd.dece.audio" , new [] { "uva" , "uvva" } );
		public static readonly MediaType Uvf = new MediaType("Application", "application/vnd.dece.data" , new [] { "uvf" , "uvvf" , "uvd" , "uvvd" } );
		public static readonly MediaType Uvh = new MediaType("Video", "video/vnd.dece.hd" , new [] { "uvh" , "uvvh" } );
		public static readonly MediaType Uvi = new MediaType("Image", "image/vnd.dece.graphic" , new [] { "uvi" , "uvvi" , "uvg" , "uvvg" } );
		public static readonly MediaType Uvm = new MediaType("Video", "video/vnd.dece.mobile" , new [] { "uvm" , "uvvm" } );
		public static readonly MediaType Uvp = new MediaType("Video", "video/vnd.dece.pd" , new [] { "uvp" , "uvvp" } );
		public static readonly MediaType Uvs = new MediaType("Video", "video/vnd.dece.sd" , new [] { "uvs" , "uvvs" } );
		public static readonly MediaType Uvt = new MediaType("Application", "application/vnd.dece.ttml+xml" , new [] { "uvt" , "uvvt" } );
		public static readonly MediaType Uvu = new MediaType("Video", "video/vnd.uvvu.mp4" , new [] { "uvu" , "uvvu" } );
		public static readonly MediaType Uvv = new MediaType("Video", "video/vnd.dece.video" , new [] { "uvv" , "uvvv" } );
		public static readonly MediaType Uvx = new MediaType("Application", "application/vnd.dece.unspecified" , new [] { "uvx" , "uvvx" } );
		public static readonly MediaType Uvz = new MediaType("Application", "application/vnd.dece.zip" , new [] { "uvz" , "uvvz" } );
		/// <summary>
		/// Vcard uses "text/vcard" and Vcf below uses "text/x-vcard". The templates differ, so
		/// Vcard != Vcf, and each is reached by its own extension, "vcard" or "vcf".
		/// </summary>
		public static readonly MediaType Vcard = new MediaType("Text", "text/vcard" , new [] { "vcard" } );
		public static readonly MediaType Vcd = new MediaType("Application", "application/x-cdlink" , new [] { "vcd" } );
		public static readonly MediaType Vcf = new MediaType("Text", "text/x-vcard" , new [] { "vcf" } );
		public static readonly MediaType Vcg = new MediaType("Application", "application/vnd.groove-vcard" , new [] { "vcg" } );
		public static readonly MediaType Vcs = new MediaType("Text", "text/x-vcalendar" , new [] { "vcs" } );
		public static readonly MediaType Vcx = new MediaType("Application", "application/vnd.vcx" , new [] { "vcx" } );
		public static readonly MediaType Vis = new MediaType("Application", "application/vnd.visionary" , new [] { "vis" } );
		public static readonly MediaType Viv = new MediaType("Video", "video/vnd.vivo" , new [] { "viv" } );
		public static readonly MediaType Vob = new MediaType("Video", "video/x-ms-vob" , new [] { "vob" } );
		public static readonly MediaType Vsd = new MediaType("Application", "application/vnd.visio" , new [] { "vsd" , "vst" , "vss" , "vsw" } );
		public static readonly MediaType Vsf = new MediaType("Application", "application/vnd.vsf" , new [] { "vsf" } );
		public static readonly MediaType Vtu = new MediaType("Model", "model/vnd.vtu" , new [] { "vtu" } );
		public static readonly MediaType Vxml = new MediaType("Application", "application/voicexml+xml" , new [] { "vxml" } );
		public static readonly MediaType Wad = new MediaType("Application", "application/x-doom" , new [] { "wad" } );
		public static readonly MediaType Wav = new MediaType("Audio", "audio/x-wav" , new [] { "wav" } );
		public static readonly MediaType Wax = new MediaType("Audio", "audio/x-ms-wax" , new [] { "wax" } );
		public static readonly MediaType Wbmp = new MediaType("Image", "image/vnd.wap.wbmp" , new [] { "wbmp" } );
		public static readonly MediaType Wbs = new MediaType("Application", "application/vnd.criticaltools.wbs+xml" , new [] { "wbs" } );
		public static readonly MediaType Wbxml = new MediaType("Application", "application/vnd.wap.wbxml" , new [] { "wbxml" } );
		public static readonly MediaType Wdp = new MediaType("Image", "image/vnd.ms-photo" , new [] { "wdp" } );
		/// <summary>
		/// Weba registers "weba" under "audio/webm", while Webm registers "webm" under
		/// "video/webm". The two are unequal, and each extension leads to its own entry.
		/// </summary>
		public static readonly MediaType Weba = new MediaType("Audio", "audio/webm" , new [] { "weba" } );
		public static readonly MediaType Webm = new MediaType("Video", "video/webm" , new [] { "webm" } );
		public static readonly MediaType Webp = new MediaType("Image", "image/webp" , new [] { "webp" } );
		public static readonly MediaType Wg = new MediaType("Application", "application/vnd.pmi.widget" , new [] { "wg" } );
		public static readonly MediaType Wgt = new MediaType("Application", "application/widget" , new [] { "wgt" } );
		public static readonly MediaType Wm = new MediaType("Video", "video/x-ms-wm" , new [] { "wm" } );
		public static readonly MediaType Wma = new MediaType("Audio", "audio/x-ms-wma" , new [] { "wma" } );
		public static readonly MediaType Wmd = new MediaType("Application", "application/x-ms-wmd" , new [] { "wmd" } );
		/// <summary>
		/// Registers four extensions, including "wmz", and is the first entry to add that key, so
		/// it comes first in the array for "wmz"; Wmz is initialized later and is appended after
		/// it.
		/// </summary>
		public static readonly MediaType Wmf = new MediaType("Application", "application/x-msmetafile" , new [] { "wmf" , "wmz" , "emf" , "emz" } );
		public static readonly MediaType Wml = new MediaType("Text", "text/vnd.wap.wml" , new [] { "wml" } );
		public static readonly MediaType Wmlc = new MediaType("Application", "application/vnd.wap.wmlc" , new [] { "wmlc" } );
		public static readonly MediaType Wmls = new MediaType("Text", "text/vnd.wap.wmlscript" , new [] { "wmls" } );
		public static readonly MediaType Wmlsc = new MediaType("Application", "application/vnd.wap.wmlscriptc" , new [] { "wmlsc" } );
		public static readonly MediaType Wmv = new MediaType("Video", "video/x-ms-wmv" , new [] { "wmv" } );
		public static readonly MediaType Wmx = new MediaType("Video", "video/x-ms-wmx" , new [] { "wmx" } );
		/// <summary>
		/// Adds itself to the existing "wmz" list after Wmf, so GetMediaTypesByFileExtension("wmz")
		/// returns both, Wmf then Wmz. The two are unequal because their templates differ.
		/// </summary>
		public static readonly MediaType Wmz = new MediaType("Application", "application/x-ms-wmz" , new [] { "wmz" } );
		public static readonly MediaType Woff = new MediaType("Font", "font/woff" , new [] { "woff" } );
		public static readonly MediaType Woff2 = new MediaType("Font", "font/woff2" , new [] { "woff2" } );
		public static readonly MediaType Wpd = new MediaType("Application", "application/vnd.wordperfect" , new [] { "wpd" } );
		public static readonly MediaType Wpl = new MediaType("Application", "application/vnd.ms-wpl" , new [] { "wpl" } );
		public static readonly MediaType Wps = new MediaType("Application", "application/vnd.ms-works" , new [] { "wps" , "wks" , "wcm" , "wdb" } );
		public static readonly MediaType Wqd = new MediaType("Application", "application/vnd.wqd" , new [] { "wqd" } );
		public static readonly MediaType Wri = new MediaType("Application", "application/x-mswrite" , new [] { "wri" } );
		public static readonly MediaType Wrl = new MediaType("Model", "model/vrml" , new [] { "wrl" , "vrml" } );
		public static readonly MediaType Wsdl = new MediaType("Application", "application/wsdl+xml" , new [] { "wsdl" } );
		public static readonly MediaType Wspolicy = new MediaType("Application", "application/wspolicy+xml" , new [] { "wspolicy" } );
		public static readonly MediaType Wtb = new MediaType("Application", "application/vnd.webturbo" , new [] { "wtb" } );
		public static readonly MediaType Wvx = new MediaType("Video", "video/x-ms-wvx" , new [] { "wvx" } );
		/// <summary>
		/// Registers "x3d" and "x3dz". X3db and X3dv below follow the same two-key pattern under
		/// their own templates, so each of those keys leads to its own entry.
		/// </summary>
		public static readonly MediaType X3d = new MediaType("Model", "model/x3d+xml" , new [] { "x3d" , "x3dz" } );
		public static readonly MediaType X3db = new MediaType("Model", "model/x3d+binary" , new [] { "x3db" , "x3dbz" } );
		public static readonly MediaType X3dv = new MediaType("Model", "model/x3d+vrml" , new [] { "x3dv" , "x3dvz" } );
		public static readonly MediaType Xaml = new MediaType("Application", "application/xaml+xml" , new [] { "xaml" } );
		public static readonly MediaType Xap = new MediaType("Application", "application/x-silverlight-app" , new [] { "xap" } );
		public static readonly MediaType Xar = new MediaType("Application", "application/vnd.xara" , new [] { "xar" } );
		public static readonly MediaType Xbap = new MediaType("Application", "application/x-ms-xbap" , new [] { "xbap" } );
		public static readonly MediaType Xbd = new MediaType("Application", "application/vnd.fujixerox.docuworks.binder" , new [] { "xbd" } );
		public static readonly MediaType Xbm = new MediaType("Image", "image/x-xbitmap" , new [] { "xbm" } );
		public static readonly MediaType Xdf = new MediaType("Application", "application/xcap-diff+xml" , new [] { "xdf" } );
		public static readonly MediaType Xdm = new MediaType("Application", "application/vnd.syncml.dm+xml" , new [] { "xdm" } );
		public static readonly MediaType Xdp = new MediaType("Application", "application/vnd.adobe.xdp+xml" , new [] { "xdp" } );
		public static readonly MediaType Xdssc = new MediaType("Application", "application/dssc+xml" , new [] { "xdssc" } );
		public static readonly MediaType Xdw = new MediaType("Application", "application/vnd.fujixerox.docuworks" , new [] { "xdw" } );
		public static readonly MediaType Xenc = new MediaType("Application", "application/xenc+xml" , new [] { "xenc" } );
		public static readonly MediaType Xer = new MediaType("Application", "application/patch-ops-error+xml" , new [] { "xer" } );
		public static readonly MediaType Xfdf = new MediaType("Application", "application/vnd.adobe.xfdf" , new [] { "xfdf" } );
		public static readonly MediaType Xfdl = new MediaType("Application", "application/vnd.xfdl" , new [] { "xfdl" } );
		public static readonly MediaType Xhtml = new MediaType("Application", "application/xhtml+xml" , new [] { "xhtml" , "xht" } );
		public static readonly MediaType Xif = new MediaType("Image", "image/vnd.xiff" , new [] { "xif" } );
		public static readonly MediaType Xlam = new MediaType("Application", "application/vnd.ms-excel.addin.macroenabled.12" , new [] { "xlam" } );
		public static readonly MediaType Xlf = new MediaType("Application", "application/x-xliff+xml" , new [] { "xlf" } );
		/// <summary>
		/// Six extensions map here, from "xls" to "xlw", while Xlsx, Xlsm, Xltm and Xltx each
		/// register a single extension of their own. So "xlt" finds Xls and "xltx" finds Xltx.
		/// </summary>
		public static readonly MediaType Xls = new MediaType("Application", "application/vnd.ms-excel" , new [] { "xls" , "xlm" , "xla" , "xlc" , "xlt" , "xlw" } );
		public static readonly MediaType Xlsb = new MediaType("Application", "application/vnd.ms-excel.sheet.binary.macroenabled.12" , new [] { "xlsb" } );
		public static readonly MediaType Xlsm = new MediaType("Application", "application/vnd.ms-excel.sheet.macroenabled.12" , new [] { "xlsm" } );
		public static readonly MediaType Xlsx = new MediaType("Application", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" , new [] { "xlsx" } );
		public static readonly MediaType Xltm = new MediaType("Application", "application/vnd.ms-excel.template.macroenabled.12" , new [] { "xltm" } );
		public static readonly MediaType Xltx = new MediaType("Application", "application/vnd.openxmlformats-officedocument.spreadsheetml.template" , new [] { "xltx" } );
		public static readonly MediaType Xm = new MediaType("Audio", "audio/xm" , new [] { "xm" } );
		/// <summary>
		/// Registers "xml" and also "xsl" under "application/xml", while Xslt below registers
		/// "xslt" under "application/xslt+xml". Extension keys are matched whole, so "xsl" and
		/// "xslt" lead to different entries.
		/// </summary>
		public static readonly MediaType Xml = new MediaType("Application", "application/xml" , new [] { "xml" , "xsl" } );
		public static readonly MediaType Xo = new MediaType("Application", "application/vnd.olpc-sugar" , new [] { "xo" } );
		public static readonly MediaType Xop = new MediaType("Application", "application/xop+xml" , new [] { "xop" } );
		public static readonly MediaType Xpi = new MediaType("Application", "application/x-xpinstall" , new [] { "xpi" } );
		public static readonly MediaType Xpl = new MediaType("Application", "application/xproc+xml" , new [] { "xpl" } );
		public static readonly MediaType Xpm = new MediaType("Image", "image/x-xpixmap" , new [] { "xpm" } );
		public static readonly MediaType Xpr = new MediaType("Application", "application/vnd.is-xpr" , new [] { "xpr" } );
		public static readonly MediaType Xps = new MediaType("Application", "application/vnd.ms-xpsdocument" , new [] { "xps" } );
		public static readonly MediaType Xpw = new MediaType("Application", "application/vnd.intercon.formnet" , new [] { "xpw" , "xpx" } );
		public static readonly MediaType Xslt = new MediaType("Application", "application/xslt+xml" , new [] { "xslt" } );
		public static readonly MediaType Xsm = new MediaType("Application", "application/vnd.syncml+xml" , new [] { "xsm" } );
		public static readonly MediaType Xspf = new MediaType("Application", "application/xspf+xml" , new [] { "xspf" } );
		public static readonly MediaType Xul = new MediaType("Application", "application/vnd.mozilla.xul+xml" , new [] { "xul" } );
		public static readonly MediaType Xwd = new MediaType("Image", "image/x-xwindowdump" , new [] { "xwd" } );
		public static readonly MediaType Xyz = new MediaType("Chemical", "chemical/x-xyz" , new [] { "xyz" } );
		public static readonly MediaType Xz = new MediaType("Application", "application/x-xz" , new [] { "xz" } );
		public static readonly MediaType Yang = new MediaType("Application", "application/yang" , new [] { "yang" } );
		public static readonly MediaType Yin = new MediaType("Application", "application/yin+xml" , new [] { "yin" } );
		/// <summary>
		/// Eight extensions, "z1" through "z8", each become a key leading to Z1, so a lookup of any
		/// of them returns an array containing this entry.
		/// </summary>
		public static readonly MediaType Z1 = new MediaType("Application", "application/x-zmachine" , new [] { "z1" , "z2" , "z3" , "z4" , "z5" , "z6" , "z7" , "z8" } );
		public static readonly MediaType Zaz = new MediaType("Application", "application/vnd.zzazz.deck+xml" , new [] { "zaz" } );
		public static readonly MediaType Zip = new MediaType("Application", "application/zip" , new [] { "zip" } );
		public static readonly MediaType Zir = new MediaType("Application", "application/vnd.zul" , new [] { "zir" , "zirz" } );
		/// <summary>
		/// This is the last initializer in textual order. Once it has registered "zmm", type
		/// initialization ends with both maps complete, and later calls to the lookup methods read
		/// maps that this class no longer changes.
		/// </summary>
		public static readonly MediaType Zmm = new MediaType("Application", "application/vnd.handheld-entertainment+xml" , new [] { "zmm" } );


		#endregion
	}
}
