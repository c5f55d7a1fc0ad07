using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media.Media3D;

namespace ELRITRA
{
    // Point3d
    // A simple "three 3D coordinate" structure. Used to support locations in
    // 3D space.
    //
    public struct Point3d
    {
        // X - coordinate
        public float X;

        // Y - coordinate
        public float Y;

        // Z - Coordinate
        public float Z;
    }


    /// <summary>
    /// Flags enum, so values may be combined bitwise.
    /// </summary>
    [Flags]
    public enum RegChangeNotifyFilter
    {
        Value = 4
    }
}
