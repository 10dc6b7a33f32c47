/*
 * Keeps an ordered, 1-based list of beam support reactions and derives the equilibrium sums from
 * it: total horizontal force, total vertical force and moment about the left end. Each sum also
 * has a text variant that writes the same terms twice, once as numbers and once as subscripted
 * symbols. Each reaction carries its own index. Add assigns it as count plus one and Remove
 * renumbers, so the indexer, the subscripts in the text and IndexList stay in step. The whole list
 * round-trips through ToString and FromString, with "º" between records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Collections;

namespace BeamAnalysisLibrary
{
    public class Reactions : IEnumerable
    {

        public Reactions()
        {
            _Reactions = new List<Reaction>();
        }

        /// <summary>
        /// The list is not created here because FromString replaces _Reactions with a new list
        /// filled from the serialized records.
        /// </summary>
        internal Reactions(string DataSource)
        {
            this.FromString(DataSource);
        }

        ~Reactions()
        {
            _Reactions = null;
        }

        private List<Reaction> _Reactions;

        /// <summary>
        /// The indexer is 1-based, so Index 1 returns the first reaction, and 0 or anything above
        /// Count throws from the underlying List.
        /// </summary>
        public Reaction this[int Index]
        {
            get { return _Reactions[Index - 1]; }
        }

        public int Count
        {
            get { return _Reactions.Count; }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return _Reactions.GetEnumerator();
        }

        /// <summary>
        /// The new reaction gets index Count + 1, which matches its position after the append. Each
        /// component passes through Utility.ToZero with 10 before it is stored. Nothing checks for
        /// a duplicate Point.
        /// </summary>
        public Reaction Add(decimal Point, Beam.Segment.EndTypes PointType, decimal HorizontalComponent = 0, decimal VerticalComponent = 0, decimal MomentComponent = 0)
        {
            Reaction NewItem = new Reaction();
            NewItem.SetIndex(_Reactions.Count() + 1);
            NewItem.Point = Point;
            NewItem.PointType = PointType;
            NewItem.HorizontalComponent = Utility.ToZero(HorizontalComponent, 10);
            NewItem.VerticalComponent = Utility.ToZero(VerticalComponent, 10);
            NewItem.MomentComponent = Utility.ToZero(MomentComponent, 10);

            _Reactions.Add(NewItem);

            return NewItem;
        }

        /// <summary>
        /// Removing shifts the later reactions down one place, and UpdateIndices then rewrites
        /// their stored indices so they stay contiguous from 1 and match the indexer again.
        /// </summary>
        public void Remove(int Index)
        {
            _Reactions.Remove(_Reactions[Index - 1]);
            this.UpdateIndices();
        }

        public void RemoveAll()
        {
            _Reactions.Clear();
        }

        /// <summary>
        /// Uses exact decimal equality. It returns the first reaction at that point, or null when
        /// none matches.
        /// </summary>
        public Reaction GetReactionAtPoint(decimal Point)
        {
            foreach (Reaction r in _Reactions)
            {
                if ((r.Point == Point))
                {
                    return r;
                }
            }
            return null;
        }

        /// <summary>
        /// Counts the reactions whose support type equals PointType, for example how many Fixed
        /// supports the beam has.
        /// </summary>
        public Int32 PointCount(Beam.Segment.EndTypes PointType)
        {
            Int32 N = 0;
            foreach (Reaction r in _Reactions)
            {
                if ((r.PointType == PointType))
                    N++;
            }
            return N;
        }

        public decimal SumHorizontalReactions()
        {
            decimal Ret = default(decimal);
            foreach (Reaction r in _Reactions)
                Ret += r.HorizontalComponent;
            return Ret;
        }

        public decimal SumVerticalReactions()
        {
            decimal Ret = default(decimal);
            foreach (Reaction r in _Reactions)
                Ret += r.VerticalComponent;
            return Ret;
        }

        /// <summary>
        /// Takes moments about position 0. Each vertical component adds -V × Point, and a moment
        /// component counts only at a Fixed support. Example: V = 10 at Point 4 gives -40, and a
        /// Fixed support with moment 15 adds 15, for a total of -25.
        /// </summary>
        public decimal SumMomentsAtLeft()
        {
            decimal Ret = default(decimal);
            foreach (Reaction r in _Reactions)
            {
                if ((r.VerticalComponent != decimal.Zero))
                    Ret += r.VerticalComponent * decimal.MinusOne * r.Point;
                if ((r.MomentComponent != decimal.Zero && r.PointType == Beam.Segment.EndTypes.Fixed))
                    Ret += r.MomentComponent;
            }
            return Ret;
        }

        /// <summary>
        /// Overload for callers that need only the numeric expression; the symbol text is thrown
        /// away.
        /// </summary>
        public string SumHorizontalReactionsText(Int32 Precision = 2)
        {
            string d = "";
            return SumHorizontalReactionsText(out d, Precision);
        }

        /// <summary>
        /// Builds the numeric expression and the matching symbol expression term by term in
        /// collection order. Each symbol is SupportSymbol, then the subscripted index, then a
        /// horizontal superscript.
        /// </summary>
        public string SumHorizontalReactionsText(out string SymbolText, Int32 Precision = 2, string SupportSymbol = "S")
        {
            string Ret = "";
            string Subscript = "";
            string SupportSuperScript = "ᴴ";

            SymbolText = "";

            foreach (Reaction r in _Reactions)
            {
                Subscript = Utility.IndexToSubscript(r.Index);

                // A negative component is written as "(-symbol)", so the symbolic form shows its
                // sign the same way the numeric form does.
                SymbolText += (String.IsNullOrEmpty(SymbolText) ? "" : " + ") + (r.HorizontalComponent < decimal.Zero ? "(-" + SupportSymbol + Subscript + SupportSuperScript + ")" : "" + SupportSymbol + Subscript + SupportSuperScript + "");

                Ret += (String.IsNullOrEmpty(Ret) ? "" : " + ") + (r.HorizontalComponent < decimal.Zero ? "(" + Utility.FormatNumber(r.HorizontalComponent, Precision) + ")" : Utility.FormatNumber(r.HorizontalComponent, Precision));
            }

            // The outer wrapper is parentheses unless a term is already parenthesised, in which
            // case square brackets are used. With no reactions, SymbolText becomes "()".
            SymbolText = !SymbolText.Contains("(") ? "(" + SymbolText + ")" : "[" + SymbolText + "]";

            // When the components cancel to zero, only the formatted zero is returned, while
            // SymbolText still holds every term.
            if ((SumHorizontalReactions() != decimal.Zero))
            {
                return Ret.Contains("(") ? "[" + Ret + "]" : "(" + Ret + ")";
            }
            else
            {
                return Utility.FormatNumber(decimal.Zero, Precision);
            }

        }

        public string SumVerticalReactionsText(Int32 Precision = 2)
        {
            string d = "";
            return SumVerticalReactionsText(out d, Precision);
        }

        /// <summary>
        /// Same construction as the horizontal version, using vertical components and a vertical
        /// superscript.
        /// </summary>
        public string SumVerticalReactionsText(out string SymbolText, Int32 Precision = 2, string SupportSymbol = "S")
        {
            string Ret = "";
            string Subscript = "";

            string SupportSuperScript = "ᵛ";

            SymbolText = "";

            foreach (Reaction r in _Reactions)
            {
                Subscript = Utility.IndexToSubscript(r.Index);

                SymbolText += (String.IsNullOrEmpty(SymbolText) ? "" : " + ") + (r.VerticalComponent < decimal.Zero ? "(-" + SupportSymbol + Subscript + SupportSuperScript + ")" : "" + SupportSymbol + Subscript + SupportSuperScript + "");

                Ret += (String.IsNullOrEmpty(Ret) ? "" : " + ") + (r.VerticalComponent < decimal.Zero ? "(" + Utility.FormatNumber(r.VerticalComponent, Precision) + ")" : Utility.FormatNumber(r.VerticalComponent, Precision));
            }

            SymbolText = !SymbolText.Contains("(") ? "(" + SymbolText + ")" : "[" + SymbolText + "]";

            if ((SumVerticalReactions() != decimal.Zero))
            {
                return Ret.Contains("(") ? "[" + Ret + "]" : "(" + Ret + ")";
            }
            else
            {
                return Utility.FormatNumber(decimal.Zero, Precision);
            }

        }

        public string SumMomentsAtLeftText(Int32 Precision = 2)
        {
            string d = "";
            return SumMomentsAtLeftText(out d, Precision);
        }

        /// <summary>
        /// Writes the terms in the same order and under the same conditions as SumMomentsAtLeft. A
        /// nonzero vertical component becomes "(-V x Point)", and its symbol pairs the support
        /// symbol with DistanceSymbol. A Fixed support's nonzero moment then follows.
        /// </summary>
        public string SumMomentsAtLeftText(out string SymbolText, Int32 Precision = 2, string SupportSymbol = "S", string DistanceSymbol = "ds")
        {
            string Ret = "";
            string Subscript = "";

            string SupportVerticalSuperscript = "ᵛ";

            string SupportMomentSuperscript = "ᵐ";

            SymbolText = "";

            foreach (Reaction r in _Reactions)
            {
                Subscript = Utility.IndexToSubscript(r.Index);

                if ((r.VerticalComponent != 0))
                {
                    SymbolText += (String.IsNullOrEmpty(SymbolText) ? "" : " + ") + "(-" + SupportSymbol + Subscript + SupportVerticalSuperscript + " x " + DistanceSymbol + Subscript + SupportVerticalSuperscript + ")";

                    // Every vertical term is parenthesised, so any result with a vertical reaction
                    // ends up wrapped in square brackets.
                    Ret += (String.IsNullOrEmpty(Ret) ? "" : " + ") + ("(" + Utility.FormatNumber((r.VerticalComponent * decimal.MinusOne), Precision) + " x " + Utility.FormatNumber(r.Point, Precision) + ")");
                }

                if ((r.MomentComponent != decimal.Zero && r.PointType == Beam.Segment.EndTypes.Fixed))
                {
                    SymbolText += (String.IsNullOrEmpty(SymbolText) ? "" : " + ") + (r.MomentComponent < decimal.Zero ? "(-" + SupportSymbol + Subscript + SupportMomentSuperscript + ")" : "" + SupportSymbol + Subscript + SupportMomentSuperscript + "");

                    Ret += (String.IsNullOrEmpty(Ret) ? "" : " + ") + (r.MomentComponent < decimal.Zero ? "(" + Utility.FormatNumber(r.MomentComponent, Precision) + ")" : Utility.FormatNumber(r.MomentComponent, Precision));
                }
            }

            SymbolText = !SymbolText.Contains("(") ? "(" + SymbolText + ")" : "[" + SymbolText + "]";

            // As with the other sums, a zero total returns only the formatted zero, even when some
            // terms are nonzero.
            if ((SumMomentsAtLeft() != decimal.Zero))
            {
                return !Ret.Contains("(") ? "(" + Ret + ")" : "[" + Ret + "]";
            }
            else
            {
                return Utility.FormatNumber(decimal.Zero, Precision);
            }

        }

        public override string ToString()
        {
            List<string> OutList = new List<string>();
            foreach (Reaction R in _Reactions)
                OutList.Add(R.ToString());
            // Joins each reaction's own serialized form with "º", which is the separator
            // FromString splits on.
            return Utility.ListToString(OutList, "º");
        }

        /// <summary>
        /// Discards the existing list entirely. Each record is parsed by the Reaction constructor,
        /// and this method does not renumber the indices.
        /// </summary>
        public void FromString(string DataSource)
        {
            //*| Take a string such as "xxx,yyy;zzz,..." and loop through to decompose each record
            _Reactions = new List<Reaction>();

            foreach (var S in Utility.ListFromString(DataSource, "º"))
            {
                this._Reactions.Add(new Reaction(S));
            }

        }

        /// <summary>
        /// Numbers the reactions 1..N in list order, so index and position agree after a removal.
        /// </summary>
        private void UpdateIndices()
        {
            Int32 K = 0;
            foreach (Reaction r in _Reactions)
            {
                K++;
                r.SetIndex(K);
            }

        }

        /// <summary>
        /// Returns the stored indices in list order. After Add or Remove this is 1..Count.
        /// </summary>
        internal List<Int32> IndexList()
        {
            List<Int32> Ret = new List<Int32>();

            foreach (var R in _Reactions)
                Ret.Add(R.Index);

            return Ret;

        }

    }
}
