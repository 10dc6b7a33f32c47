// Stands in for Java.Lang.ICharSequence: readable text (a Java string or styled text); ToString gives the text.
namespace Java.Lang
{
    public interface ICharSequence
    {
    }
}
