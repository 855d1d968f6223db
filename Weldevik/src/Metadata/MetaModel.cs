/*
 * Concrete meta model that produces plain MetaType objects, with one shared instance created
 * lazily on first use of Default.
 */
namespace Weldevik.Metadata;

public class MetaModel : MetaModel<MetaModel, MetaType, MetaMember>
{
	public static MetaModel Default => _default.Value;

	protected override MetaType CreateMetaType(Type type) => new MetaType(this, type);

	private static readonly System.Lazy<MetaModel> _default = new System.Lazy<MetaModel>(() => new MetaModel());
}
