/*
 * Command-line demo: every argument is parsed as a point and folded into one bounding box, then
 * the box, its center and its size are printed, the size also as feet and inches per axis. An
 * argument that fails to parse stops the run before any output, with its message on standard error
 * and exit code 1.
 */
using System;
using Calbedex.Shared.Geometry3D;
using Calbedex.Shared.Util;

namespace Calbedex.Shared.Example {
    /// <summary>
    /// Grows a box around the points given as arguments ("x,y,z") and prints it.
    /// </summary>
    public static class Program {
        public static int Main(string[] args) {
            var box = new AABB();
            try {
                foreach (var arg in args) {
                    box.Update(Double3.Parse(arg));
                }
            } catch (ArgumentException e) {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
            var size = box.Size;
            Console.WriteLine("box: " + box);
            Console.WriteLine("center: " + box.Center);
            Console.WriteLine("size: " + size);
            Console.WriteLine("size in feet and inches: " + UnitConversions.MeterDistanceToImperialFIEString(size.X) + " " +
                UnitConversions.MeterDistanceToImperialFIEString(size.Y) + " " +
                UnitConversions.MeterDistanceToImperialFIEString(size.Z));
            return 0;
        }
    }
}
