namespace BeamAnalysisGlobal
{
    static partial class Utility
    {
        /// <summary>
        /// One row of a MessageListAdapter: a title over a subtitle and a date, highlighted (bold)
        /// when new. Tag carries the caller's own key for the row.
        /// </summary>
        public class MessageItem
        {
            public string Title;
            public string Subtitle;
            public string Date;
            public bool IsHighlighted;
            public string Tag;

            public MessageItem(string Title, string Subtitle, string Date, bool IsHighlighted, string Tag = "")
            {
                this.Title = Title;
                this.Subtitle = Subtitle;
                this.Date = Date;
                this.IsHighlighted = IsHighlighted;
                this.Tag = Tag;
            }
        }
    }
}
