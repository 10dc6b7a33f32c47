namespace BeamAnalysisLibrary
{
    public partial class Beam
    {
        public partial class Segment
        {
            /// <summary>
            /// Position of a span in the beam. Saved as int, so the order must stay.
            /// </summary>
            public enum Types
            {
                ExternalLeft,
                Internal,
                ExternalRight,
                Single
            }

            /// <summary>
            /// Fixed to Roller are supports, so "&lt;= Roller" means a supported end. OnMember marks a point inside a span.
            /// </summary>
            public enum EndTypes
            {
                Fixed = 1,
                Pinned = 2,
                Roller = 3,
                Free = 4,
                OnMember
            }

            public enum EndDirections
            {
                Left,
                Right
            }
        }
    }
}
