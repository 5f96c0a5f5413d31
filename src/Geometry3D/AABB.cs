/*
 * Keeps an axis-aligned box as a Min and a Max corner, grows it point by point with Update, and
 * answers overlap, containment and intersection queries against other boxes or points. A new empty
 * box starts inverted, with Min at the single-precision maximum and Max at its minimum, so the
 * first Update sets both corners to that point. The text constructor reads the six comma-separated
 * numbers that ToString writes, in Min X, Y, Z then Max X, Y, Z order.
 */
using System;
using System.Collections.Generic;
using Calbedex.Shared;
using Calbedex.Shared.Geometry3D;

namespace Calbedex.Shared.Geometry3D {
    public class AABB {
        public Double3 Center { get { return (Min + Max) * 0.5; } }
        public Double3 Size { get { return new Double3(Max.X - Min.X, Max.Y - Min.Y, Max.Z - Min.Z); } }
        /// <summary>
        /// Until a point is added, the inverted start values make Size negative on every axis and
        /// Contains false for any ordinary point.
        /// </summary>
        public Double3 Min = new Double3(Single.MaxValue, Single.MaxValue, Single.MaxValue);
        public Double3 Max = new Double3(Single.MinValue, Single.MinValue, Single.MinValue);
        public AABB() { }
        public AABB(string txt) {
            // Each space or comma starts a new part, so "1, 2" yields an empty part between the
            // numbers and Double.Parse throws; the text needs exactly one separator between
            // values.
            var parts = txt.Split(new char[] { ' ', ',' });
            Min.X = Double.Parse(parts[0], Globals.nfi);
            Min.Y = Double.Parse(parts[1], Globals.nfi);
            Min.Z = Double.Parse(parts[2], Globals.nfi);
            Max.X = Double.Parse(parts[3], Globals.nfi);
            Max.Y = Double.Parse(parts[4], Globals.nfi);
            Max.Z = Double.Parse(parts[5], Globals.nfi);
        }
        public AABB(Double3 min, Double3 max) {
            Min = new Double3(min.X, min.Y, min.Z);
            Max = new Double3(max.X, max.Y, max.Z);
        }
        public override string ToString() {
            // Format "0.#" keeps at most one decimal, so 2.46 prints as 2.5 and 3.0 as 3; a box
            // read back from this text can differ from the one written.
            return Min.X.ToString("0.#", Globals.nfi) + "," + 
                Min.Y.ToString("0.#", Globals.nfi) + "," + 
                Min.Z.ToString("0.#", Globals.nfi) + "," + 
                Max.X.ToString("0.#", Globals.nfi) + "," + 
                Max.Y.ToString("0.#", Globals.nfi) + "," + 
                Max.Z.ToString("0.#", Globals.nfi);
        }
        public void Update(Double3 v) {
            Min.X = Math.Min(Min.X, v.X);
            Max.X = Math.Max(Max.X, v.X);
            Min.Y = Math.Min(Min.Y, v.Y);
            Max.Y = Math.Max(Max.Y, v.Y);
            Min.Z = Math.Min(Min.Z, v.Z);
            Max.Z = Math.Max(Max.Z, v.Z);
        }

        public void Update(IEnumerable<Double3> points) {
            foreach (var p in points) {
                Update(p);
            }
        }

        //Does this intersect in any direction
        public bool Intersects(AABB a) {
            // The comparisons are strict, so boxes that only touch on a face, such as one with
            // Max.X 1 and another with Min.X 1, do not intersect.
            return a.Min.X < Max.X && a.Max.X > Min.X &&
                a.Min.Y < Max.Y && a.Max.Y > Min.Y &&
                a.Min.Z < Max.Z && a.Max.Z > Min.Z;
        }
        /// <summary>
        /// For boxes that do not overlap, the result has Min above Max on some axis: X ranges 0..1
        /// and 2..3 give Min.X 2 and Max.X 1.
        /// </summary>
        public static AABB Intersection(AABB a, AABB b) {
            return new AABB(
                new Double3(Math.Max(a.Min.X, b.Min.X), Math.Max(a.Min.Y, b.Min.Y), Math.Max(a.Min.Z, b.Min.Z)),
                new Double3(Math.Min(a.Max.X, b.Max.X), Math.Min(a.Max.Y, b.Max.Y), Math.Min(a.Max.Z, b.Max.Z)));
        }

        public bool Includes(AABB a) {
            return (
                Min.X <= a.Min.X && Max.X >= a.Max.X &&
                Min.Y <= a.Min.Y && Max.Y >= a.Max.Y &&
                Min.Z <= a.Min.Z && Max.Z >= a.Max.Z);
        }
        public bool Contains(Double3 p) {
            return (p.X >= Min.X && p.X <= Max.X &&
                    p.Y >= Min.Y && p.Y <= Max.Y &&
                    p.Z >= Min.Z && p.Z <= Max.Z);
        }
        /// <summary>
        /// Double3 is a struct, so assigning Max and Min copies the corners, and later Updates on
        /// the clone leave this box unchanged.
        /// </summary>
        public AABB Clone() {
            return new AABB() {
                Max = Max,
                Min = Min,
            };

        }
    }
}
