// Stand-in for the Sfs2X client API (SmartFoxServer 2X): a typed value held by SFSObject/SFSArray.

using System;

namespace Sfs2X.Entities.Data
{
    /// <summary>
    /// Only eight value types exist here, while the real SFSDataType also has byte, short, float,
    /// text and typed-array types. Values of those kinds cannot be held by this stub.
    /// </summary>
    internal enum SFSDataType
    {
        Null,
        Bool,
        Int,
        Long,
        Double,
        UtfString,
        SFSObject,
        SFSArray
    }

    internal sealed class SFSDataWrapper
    {
        public static readonly SFSDataWrapper NullValue = new SFSDataWrapper(SFSDataType.Null, null);

        public SFSDataWrapper(SFSDataType type, object data)
        {
            Type = type;
            Data = data;
        }

        public SFSDataType Type { get; }

        public object Data { get; }

        // Wraps a reference value; null becomes the Null element.
        public static SFSDataWrapper Of(SFSDataType type, object data)
        {
            return data == null ? NullValue : new SFSDataWrapper(type, data);
        }

        public static bool ToBool(SFSDataWrapper w, object where)
        {
            if (w == null || w.Type == SFSDataType.Null)
            {
                return false;
            }
            if (w.Type == SFSDataType.Bool)
            {
                return (bool)w.Data;
            }
            throw Mismatch(w, where, SFSDataType.Bool);
        }

        public static int ToInt(SFSDataWrapper w, object where)
        {
            if (w == null || w.Type == SFSDataType.Null)
            {
                return 0;
            }
            switch (w.Type)
            {
                case SFSDataType.Int:
                    return (int)w.Data;
                case SFSDataType.Long:
                    return checked((int)(long)w.Data);
                case SFSDataType.Double:
                    return checked((int)(double)w.Data);
            }
            throw Mismatch(w, where, SFSDataType.Int);
        }

        public static long ToLong(SFSDataWrapper w, object where)
        {
            if (w == null || w.Type == SFSDataType.Null)
            {
                return 0L;
            }
            switch (w.Type)
            {
                case SFSDataType.Int:
                    return (int)w.Data;
                case SFSDataType.Long:
                    return (long)w.Data;
                case SFSDataType.Double:
                    return checked((long)(double)w.Data);
            }
            throw Mismatch(w, where, SFSDataType.Long);
        }

        public static object ToRef(SFSDataWrapper w, object where, SFSDataType wanted)
        {
            if (w == null || w.Type == SFSDataType.Null)
            {
                return null;
            }
            if (w.Type == wanted)
            {
                return w.Data;
            }
            throw Mismatch(w, where, wanted);
        }

        private static InvalidCastException Mismatch(SFSDataWrapper w, object where, SFSDataType wanted)
        {
            return new InvalidCastException(
                "Element " + where + " holds " + w.Type + ", not " + wanted);
        }
    }
}
