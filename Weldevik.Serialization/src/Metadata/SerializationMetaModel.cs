/*
 * Supplies one shared, lazily created meta model that accepts every type and builds a
 * SerializationMetaType for each type it is asked to describe.
 */
using System;
using Weldevik.Serialization.Metadata;
using Weldevik.Metadata;

namespace Weldevik.Serialization.Metadata;

internal class SerializationMetaModel : MetaModel<SerializationMetaModel, SerializationMetaType, SerializationMetaMember> {
	private static readonly Lazy<SerializationMetaModel> _default = new Lazy<SerializationMetaModel>(() => {
		return new SerializationMetaModel();
	});
	
	public static SerializationMetaModel Default { get => _default.Value; }

	protected override bool AcceptType(Type type) {
		return true;
	}

	protected override SerializationMetaType CreateMetaType(Type type) {
		return new SerializationMetaType(this, type);
	}
}
