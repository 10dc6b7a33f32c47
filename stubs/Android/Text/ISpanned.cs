// Stands in for Android.Text.ISpanned: styled text; ToString gives the text a person reads.
using Java.Lang;

namespace Android.Text
{
    public interface ISpanned : ICharSequence
    {
    }
}
