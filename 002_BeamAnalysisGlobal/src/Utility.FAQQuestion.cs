namespace BeamAnalysisGlobal
{
    static partial class Utility
    {
        /// <summary>
        /// A numbered question of the FAQ with its answer.
        /// </summary>
        public class FAQQuestion
        {
            public int Number;
            public string Question;
            public string Answer;

            public FAQQuestion(int Number, string Question, string Answer)
            {
                this.Number = Number;
                this.Question = Question;
                this.Answer = Answer;
            }
        }
    }
}
