/*
 * Supplies BaseConverter with a lambda mapping each UIntPtr to its UInt64 value, whatever the
 * platform's pointer width.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Weldevik.Internal.TypeConverters;

[SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Suppress for all targets.")]
[SuppressMessage("Minor Code Smell", "S2955:Generic parameters not constrained to reference types should not be compared to \"null\"", Justification = "This is required for .NET Framework and .NET Standard 2.0.")]
internal class UIntPtrConverter : BaseConverter<UIntPtr, UInt64>
{
	public UIntPtrConverter() : base(x => x.ToUInt64())
	{
	}
}
