// Stand-in for the Unity.Mathematics package: the int2 vector and the math functions the path-finding job uses.
using System;

#pragma warning disable CS8981 // the package's own lower-case type names

namespace Unity.Mathematics
{
    /// <summary>
    /// Unlike the package's int2, this one has no arithmetic or comparison operators, so only
    /// Equals compares two values.
    /// </summary>
    [Serializable]
    public struct int2 : IEquatable<int2>
    {
        public int x;
        public int y;

        public int2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public bool Equals(int2 other)
        {
            return x == other.x && y == other.y;
        }

        public override bool Equals(object other)
        {
            return other is int2 && Equals((int2)other);
        }

        public override int GetHashCode()
        {
            return x * 397 ^ y;
        }

        public override string ToString()
        {
            return "int2(" + x + ", " + y + ")";
        }
    }

    public static class math
    {
        public static int abs(int x)
        {
            return Math.Abs(x);
        }

        public static int min(int x, int y)
        {
            return x < y ? x : y;
        }
    }
}
