using UnityEngine.Networking;

namespace Unity {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class GeneratedNetworkCode {

    /// <summary>
    /// The count is a 16-bit prefix, so at most 65535 elements come back; zero returns an empty
    /// array, never null.
    /// </summary>
    public static int[] _ReadArrayInt32_None(NetworkReader reader) {
        int num = (int)reader.ReadUInt16();
        if (num == 0) {
            return new int[0];
        }
        int[] source = new int[num];
        for (int i = 0; i < num; i++) {
            source[i] = (int)reader.ReadPackedUInt32();
        }
        return source;
    }

    /// <summary>
    /// A null array is written as count 0, so the reader returns an empty array in its place.
    /// </summary>
    public static void _WriteArrayInt32_None(NetworkWriter writer, int[] value) {
        if (value == null) {
            writer.Write((ushort)0);
            return;
        }
		// Casting the length to ushort wraps above 65535: 70000 elements write a count of 4464.
		ushort num = (ushort)value.Length;
        writer.Write(num);
        for (ushort index = (ushort)0; index < value.Length; index = (ushort)(index + 1)) {
            // Values go out packed as uint, so a negative int is written as a large unsigned value
            // and cast back to int when read.
            writer.WritePackedUInt32((uint)value[(int)index]);
        }
    }

    public static UnityEngine.Vector3[] _ReadArrayVector3_None(NetworkReader reader) {
        int num = (int)reader.ReadUInt16();
        if (num == 0) {
            return new UnityEngine.Vector3[0];
        }
        UnityEngine.Vector3[] source = new UnityEngine.Vector3[num];
        for (int i = 0; i < num; i++) {
            source[i] = reader.ReadVector3();
        }
        return source;
    }

    public static void _WriteArrayVector3_None(NetworkWriter writer, UnityEngine.Vector3[] value) {
        if (value == null) {
            writer.Write((ushort)0);
            return;
        }
		ushort num = (ushort)value.Length;
        writer.Write(num);
        for (ushort index = (ushort)0; index < value.Length; index = (ushort)(index + 1)) {
            writer.Write(value[(int)index]);
        }
    }

    /// <summary>
    /// Writes exactly the same format as _WriteArrayVector3_None.
    /// </summary>
    public static void WriteArrayVector3(NetworkWriter writer, UnityEngine.Vector3[] value) {
        if (value == null) {
            writer.Write((ushort)0);
            return;
        }
		ushort num = (ushort)value.Length;
        writer.Write(num);
        for (ushort index = (ushort)0; index < value.Length; index = (ushort)(index + 1)) {
            writer.Write(value[(int)index]);
        }
    }
}
}
