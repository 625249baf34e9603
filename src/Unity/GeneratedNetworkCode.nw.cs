/*
 * Reads and writes arrays through NetworkWriter and NetworkReader. Each array is stored as a
 * ushort count followed by its elements: ints as packed unsigned values, Vector3s written
 * directly. Each reader reads the count and then that many elements. A null array is written as
 * count 0 and read back as an empty array, so null comes back as empty.
 */
using UnityEngine.Networking;

namespace Unity {
public class GeneratedNetworkCode {

    public static int[] _ReadArrayInt32_None(NetworkReader reader) {
        // Because the count is a ushort, no more than 65535 elements are read.
        int num = reader.ReadUInt16();
        if (num == 0) {
            return new int[0];
        }
        int[] source = new int[num];
        for (int i = 0; i < num; i++) {
            // The writer casts each int to uint and this cast reverses it, so negative values
            // survive: -1 is written as 4294967295 and read back as -1.
            source[i] = (int)reader.ReadPackedUInt32();
        }
        return source;
    }

    public static void _WriteArrayInt32_None(NetworkWriter writer, int[] value) {
        if (value == null) {
            writer.Write((ushort)0);
            return;
        }
        writer.Write((ushort)value.Length);
        for (ushort index = 0; index < value.Length; index++) {
            writer.WritePackedUInt32((uint)value[index]);
        }
    }

    public static UnityEngine.Vector3[] _ReadArrayVector3_None(NetworkReader reader) {
        int num = reader.ReadUInt16();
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
        writer.Write((ushort)value.Length);
        for (ushort index = 0; index < value.Length; index++) {
            writer.Write(value[index]);
        }
    }

    /// <summary>
    /// Writes the same layout as _WriteArrayVector3_None, so _ReadArrayVector3_None can read its
    /// output.
    /// </summary>
    public static void WriteArrayVector3(NetworkWriter writer, UnityEngine.Vector3[] value) {
        if (value == null) {
            writer.Write((ushort)0);
            return;
        }
        writer.Write((ushort)value.Length);
        for (ushort index = 0; index < value.Length; index++) {
            writer.Write(value[index]);
        }
    }
}
}
