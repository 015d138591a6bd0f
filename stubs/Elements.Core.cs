/*
 * Stands in for the engine's Elements.Core: the vector and colour types that the plugin's
 * using-aliases name (only float2 is built, the rest stay empty) and the engine log's warning.
 */
namespace Elements.Core;

public readonly record struct float2(float x, float y)
{
    public override string ToString() => $"({x}, {y})";
}

public struct int2 { }
public struct float3 { }
public struct float4 { }
public struct byte2 { }
public struct byte3 { }
public struct byte4 { }
public struct short2 { }
public struct short3 { }
public struct short4 { }
public struct ushort2 { }
public struct ushort3 { }
public struct ushort4 { }
public struct uint2 { }
public struct uint3 { }
public struct uint4 { }
public struct long2 { }
public struct long3 { }
public struct long4 { }
public struct ulong2 { }
public struct ulong3 { }
public struct ulong4 { }
public struct double2 { }
public struct double3 { }
public struct double4 { }
public struct color { }

public static class UniLog
{
    public static void Warning(string message) => Console.WriteLine($"[Warning] {message}");
}
