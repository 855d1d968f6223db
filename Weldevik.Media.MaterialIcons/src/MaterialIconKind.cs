// The kinds below are those the embedded MaterialIcon.data holds. The icon art itself is not at hand:
// each kind's geometry in that file is a blank placeholder (a simple, distinct SVG box path), not
// icon data.

namespace Weldevik.Media.MaterialIcons;

/// <summary>
/// The kinds of material icons whose geometry can be looked up.
/// </summary>
public enum MaterialIconKind {
    _None = 0,
    Home = 1,
    Account = 2,
    Settings = 3,
    Delete = 4,
    Magnify = 5,
}
