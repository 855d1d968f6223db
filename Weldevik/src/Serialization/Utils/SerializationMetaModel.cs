/*
 * A metadata model that admits every type and creates a SerializationMetaType for each one. A
 * single shared instance is built on first access to Default.
 */
using System;
using Weldevik.Metadata;

namespace Weldevik.Serialization.Utils
{
    internal class SerializationMetaModel : MetaModel<SerializationMetaModel, SerializationMetaType, SerializationMetaMember>
    {
        private static readonly Lazy<SerializationMetaModel> _default = new Lazy<SerializationMetaModel>(() => new SerializationMetaModel());

        public static SerializationMetaModel Default
        {
            get { return _default.Value; }
        }

        /// <summary>
        /// Returning true means no type is ever rejected.
        /// </summary>
        protected override bool AcceptType(Type type)
        {
            return true;
        }

        protected override SerializationMetaType CreateMetaType(Type type)
        {
            return new SerializationMetaType(this, type);
        }
    }
}
