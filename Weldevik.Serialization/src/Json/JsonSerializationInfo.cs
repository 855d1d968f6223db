/*
 * Carries the per-run state passed to converters: the options, the shared container that tracks
 * instances for $id and $refid, and the member currently being handled. The copying constructors
 * reuse the parent's Options and Container, so nested calls register objects in the same
 * container; the one-argument copy leaves Member null.
 */
using Weldevik.Serialization.Metadata;

namespace Weldevik.Serialization.Json;

internal class JsonSerializationInfo
{
  public JsonSerializationInfo(JsonSerializationOptions options)
  {
    Options = options;
    Container = new JsonSerializationObjectContainer();
    Member = null;
  }

  public JsonSerializationInfo(JsonSerializationInfo info)
  {
    Options = info.Options;
    Container = info.Container;
  }

  public JsonSerializationInfo(JsonSerializationInfo info, SerializationMetaMember member)
  {
    Options = info.Options;
    Container = info.Container;
    Member = member;
  }

  public JsonSerializationOptions Options { get; }

  public JsonSerializationObjectContainer Container { get; }

  public SerializationMetaMember? Member { get; }
}
