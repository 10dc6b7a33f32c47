/*
 * Keeps a beam's fragments in one ordered list addressed from 1, with Add and Remove keeping each
 * fragment's Index equal to its position. Add numbers a new fragment and its end nodes from the
 * current count, and the lookups scan in list order, so the first match wins. ToString and
 * FromString join and split the fragments' own text with "º".
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BeamAnalysisLibrary
{
    public class Fragments : System.Collections.IEnumerable
    {
        private List<Fragment> _Fragments;

        public Fragments()
        {
            _Fragments = new List<Fragment>();
        }

        internal Fragments(Beam Beam, string DataSource)
        {
            FromString(Beam, DataSource);
        }

        ~Fragments()
        {
            _Fragments = null;
        }

        /// <summary>
        /// 1-based: this[1] is the first fragment; 0 or Count + 1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public Fragment this[int Index]
        {
            get { return _Fragments[Index - 1]; }
        }

        public int Count
        {
            get { return _Fragments.Count; }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return _Fragments.GetEnumerator();
        }

        /// <summary>
        /// List.Remove drops the first entry equal to that reference, then every Index is
        /// renumbered; end Node values keep their old numbers.
        /// </summary>
        public void Remove(int Index)
        {
            _Fragments.Remove(_Fragments[Index - 1]);
            UpdateIndices();
        }

        public void RemoveAll()
        {
            _Fragments.Clear();
        }

        /// <summary>
        /// The passed ends are copied, and their Node values are replaced by Index and Index + 1,
        /// so fragment k runs from node k to k + 1. With two fragments present, the new one gets
        /// Index 3 and nodes 3 and 4. Loading stays the empty Loads from the parameterless
        /// constructor.
        /// </summary>
        public Fragment Add(decimal Start, decimal Length, ref Beam.Segment OnSpan, Fragment.FragmentEnd LeftEnd, Fragment.FragmentEnd RightEnd)
        {
            Fragment F = new Fragment();
            F.StartPoint = Start;
            F.Length = Length;
            F.OnSpan = OnSpan;
            F.SetIndex(_Fragments.Count() + 1);
            F.LeftEnd = new Fragment.FragmentEnd(F.Index, LeftEnd.Type, LeftEnd.Moment, LeftEnd.Shear, LeftEnd.FEF_Moment, LeftEnd.FEF_Shear);
            F.RightEnd = new Fragment.FragmentEnd(F.Index + 1, RightEnd.Type, RightEnd.Moment, RightEnd.Shear, RightEnd.FEF_Moment, RightEnd.FEF_Shear);
            _Fragments.Add(F);
            return F;
        }


        public Fragment FirstFragmentOnSegment(int SegmentIndex)
        {
            Fragment F = null;
            F = null;
            foreach (Fragment R in _Fragments)
            {
                if (R.OnSpan.Index == SegmentIndex)
                {
                    return R;
                }
            }
            return F;
        }

        /// <summary>
        /// Stops at the first non-matching fragment after a match, so it returns the end of the
        /// first consecutive run on that segment; null if none matches.
        /// </summary>
        public Fragment LastFragmentOnSegment(int SegmentIndex)
        {
            Fragment F = null;
            foreach (Fragment R in _Fragments)
            {
                if (R.OnSpan.Index == SegmentIndex)
                {
                    F = R;
                }
                else if (F != null)
                {
                    break;
                }
            }
            return F;
        }

        /// <summary>
        /// Closed-interval test in beam coordinates; at a point shared by two fragments the earlier
        /// one wins, and null means no fragment contains the point.
        /// </summary>
        public Fragment FragmentAtPoint(decimal DistanceFromBeamLeft)
        {
            Fragment F = null;
            F = null;
            foreach (Fragment R in _Fragments)
            {
                if (DistanceFromBeamLeft >= R.StartPoint && DistanceFromBeamLeft <= R.StartPoint + R.Length)
                {
                    return R;
                }
            }
            return F;
        }

        /// <summary>
        /// DistanceFromLeft is measured from the segment's left end; at a point shared by two
        /// fragments the earlier one wins. Returns null if none fits.
        /// </summary>
        public Fragment FragmentAtPoint(int SegmentIndex, decimal DistanceFromLeft)
        {
            Fragment F = null;
            F = null;
            foreach (Fragment R in _Fragments)
            {
                if (R.OnSpan.Index == SegmentIndex && DistanceFromLeft >= R.StartPoint - R.OnSpan.StartPoint && DistanceFromLeft <= R.EndPoint - R.OnSpan.StartPoint)
                {
                    return R;
                }
            }
            return F;
        }

        public string ToString()
        {
            List<string> TransferList = new List<string>();
            foreach (Fragment F in _Fragments)
            {
                TransferList.Add(F.ToString());
            }
            return Utility.ListToString(TransferList, "º");
        }

        /// <summary>
        /// Replaces the whole list; each "º" piece is parsed by the Fragment string constructor
        /// with Beam.
        /// </summary>
        public void FromString(Beam Beam, string DataSource)
        {
            _Fragments = new List<Fragment>();
            foreach (string D in Utility.ListFromString(DataSource, "º"))
            {
                _Fragments.Add(new Fragment(Beam, D));
            }
        }

        private void UpdateIndices()
        {
            int I = 0;
            foreach (Fragment F in _Fragments)
            {
                I += 1;
                F.SetIndex(I);
            }
            return;
        }

        internal List<int> IndexList()
        {
            List<int> TransferList = new List<int>();
            foreach (Fragment F in _Fragments)
            {
                TransferList.Add(F.Index);
            }
            return TransferList;
        }

    }
}
