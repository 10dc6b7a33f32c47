/*
 * Builds readable text for the sum of moments about the beam's left end, and turns a load
 * collection into text and back. SumMomentsAtLeftText produces two parallel strings, one of
 * symbols and one of numbers, with one term per load in list order. ToString joins each load's own
 * text with "ß" and ends it with "¥"; FromString splits text in that form and builds one Load per
 * item. UpdateIndices numbers the loads from 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static BeamAnalysisLibrary.Beam;
using static BeamAnalysisLibrary.Beam.Load;
using static BeamAnalysisLibrary.Beam.Loadcase;

namespace BeamAnalysisLibrary
    {
        public partial class Beam
            {
            public partial class Loads : IEnumerable
                {
                #region "Functions"
                public string SumMomentsAtLeftText(out string SymbolText, int Precision = 2, string LoadSymbol = "L", string DistanceSymbol = "d") 
                    {
                    string MomentText = "";
                    // The absolute position where a load starts: its span's start point plus its
                    // distance from that span's left end.
                    decimal PointOfAction;
                    string IndexStr;
                    // Added after each load symbol to mark its vertical component.
                    string VLabel = "ᵛ";
                    SymbolText = "";
                    foreach (Load Load in _Loads) 
                        {
                        IndexStr = Utility.IndexToSubscript(Load.Index);
                        PointOfAction = Load.OnSpan.StartPoint + Load.Orientation.DistanceFromLeft;
                        // A point load's lever arm is its own absolute position. Its vertical
                        // component is negated, so a downward load turns clockwise (positive) and
                        // an upward one the other way.
                        if (Load.Type == Load.Types.PointLoad)
                            {
                            // A distance symbol is written in lower case for loads on span 1 and
                            // in upper case on any other span, so with the defaults span 1 uses
                            // "d" and later spans use "D".
                            SymbolText += (string.IsNullOrEmpty(SymbolText) ? "" : " + ") + "(" + LoadSymbol + IndexStr + VLabel + " x " + (Load.OnSpan.Index == 1 ? DistanceSymbol : DistanceSymbol.ToUpper()) + IndexStr + ")";
                            MomentText += (string.IsNullOrEmpty(MomentText) ? "" : " + ") + "(" + Utility.FormatNumber(-Load.VerticalComponent(), Precision) + " x " + Utility.FormatNumber(Load.OnSpan.StartPoint + Load.Orientation.DistanceFromLeft, Precision) + ")";
                            }
                        else if (Load.Type == Load.Types.UDL || Load.Type == Load.Types.UVL) 
                            {
                            // A UDL or UVL is replaced by its resultant force, placed where that
                            // resultant acts.
                            decimal Resultant = Load.Type == Load.Types.UDL ? Load.UDLResultantValue() : Load.UVLResultantValue();
                            // The resultant's point of action is measured from where the load
                            // starts, so adding PointOfAction gives its distance from the beam's
                            // left end.
                            decimal ResultantPointOfAction = (Load.Type == Load.Types.UDL ? Load.UDLPointOfAction() : Load.UVLPointOfAction()) + PointOfAction;
                            SymbolText += (string.IsNullOrEmpty(SymbolText) ? "" : " + ") + "(" + LoadSymbol + IndexStr + VLabel + " x " + (Load.OnSpan.Index == 1 ? DistanceSymbol : DistanceSymbol.ToUpper()) + IndexStr + ")";
                            MomentText += (string.IsNullOrEmpty(MomentText) ? "" : " + ") + "(" + Utility.FormatNumber(Resultant, Precision) + " x " + Utility.FormatNumber(ResultantPointOfAction, Precision) + ")";
                            }
                        else if (Load.Type == Load.Types.Moment) 
                            {
                            // An applied moment has no lever arm, so only its value is added, with
                            // a + sign when clockwise and a - sign otherwise.
                            SymbolText += (Load.Orientation.Direction == Load.Directions.Clockwise ? " + " + LoadSymbol : " - " + LoadSymbol) + IndexStr;
                            MomentText += (Load.Orientation.Direction == Load.Directions.Clockwise ? " + " + Utility.FormatNumber(Load.Value, Precision) : " - " + Utility.FormatNumber(Load.Value, Precision));
                            }
                        }
                    // Add brackets
                    SymbolText = (string.IsNullOrEmpty(SymbolText) ? "" : (SymbolText.Contains("(") ? "[" : "(") + SymbolText + (SymbolText.Contains("(") ? "]" : ")"));
                    // When there are no loads, or none of the three handled types, the result is
                    // an empty string and SymbolText is empty too.
                    if (!string.IsNullOrEmpty(MomentText)) 
                        {
                        // Square brackets are used when the text already holds round brackets; a
                        // text made only of moment terms such as " + 5" is wrapped as "( + 5)".
                        return (MomentText.Contains("(") ? "[" : "(") + MomentText + (MomentText.Contains("(") ? "]" : ")");
                        }
                    else 
                        {
                        return "";
                        }
                    }

                /// <summary>
                /// Declared with new, so it hides object.ToString: a call through an object
                /// reference gets the default text, not this serialized form.
                /// </summary>
                public new string ToString() 
                    {
                    // Returns a string representation of the object Loads.

                    // Gather properties in a list of strings
                    List<string> PropList = new List<string>();
                    foreach(Load Load in _Loads) 
                        {
                        PropList.Add(Load.ToString());
                        }
                    // Each load's text is separated by "ß" and the whole collection ends with "¥",
                    // the marker FromString splits on.
                    return Utility.ListToString(PropList, "ß") + "¥";
                    }

                public void FromString(Beam Beam, Loadcase Parent, string DataSource) 
                    {
                    // Sets the properties of this Loads class to match the specified 
                    // data string representation. 

                    _Loads = new List<Load>();
                    // Only the text before the first "¥" is read, so anything after the end marker
                    // is ignored.
                    List<string> LData = Utility.ListFromString(DataSource.Split(char.Parse("¥"))[0], "ß");
                    // The parent loadcase is stored and also handed to each new Load together with
                    // the beam.
                    _Loadcase = Parent;
                    foreach (string LoadData in LData) 
                        {
                        _Loads.Add(new Load(Beam, Parent, LoadData));
                        }
                    }
                #endregion

                #region "Procedures"
                /// <summary>
                /// Sets Index values to 1, 2, 3… in list order, so they match each load's position
                /// after loads are removed or reordered.
                /// </summary>
                private void UpdateIndices() 
                    {
                    // Updates this index properties of all the items
                    // in this collection.
                    int LoadIndex = 0;
                    foreach (Load Item in _Loads) 
                        {
                        LoadIndex += 1;
                        Item.SetIndex(LoadIndex);
                        }
                    }
                #endregion
                }
            }
}
